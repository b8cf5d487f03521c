namespace Alteza
{
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_PPS : Panel_Binary_Message
    {
		private System.Windows.Forms.TextBox textBoxdutycyc;
		private System.Windows.Forms.TextBox textBoxGpio;
		private System.Windows.Forms.TextBox textBoxOffset;
		private System.Windows.Forms.TextBox textBoxPeriod;
		private System.Windows.Forms.TextBox textBoxwidth;
		private System.Windows.Forms.RadioButton radioButtonHigh;
		private System.Windows.Forms.RadioButton radioButtonLow;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelPolarity;

		public Panel_CFG_PPS()
		{
            try
            {
                this.InitializeComponent();
                this.p_TxtEn = true;
                this.p_CanPoll = true;
                this.p_CanSet = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		/// <summary>
		/// Payload: period as unsigned at 0, offset as signed at 4, duty cycle as unsigned at 8, a
		/// polarity byte at 12 and the GPIO byte at 13.
		/// </summary>
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    if (payloadLen >= 14u)
		    {
		        var num = *(uint*)(payload + 8);
		        this.textBoxdutycyc.Text = num.ToString();
		        byte b;
		        int b2;
		        // Any nonzero polarity byte selects High and zero selects Low, so exactly one
		        // radio button ends up checked.
		        if (*(payload + 12) != 0)
		        {
		            b2 = 1;
		        }
		        else
		        {
		            b2 = 0;
		        }
		        b = (byte)b2;
		        this.radioButtonHigh.Checked = b != 0;
		        b = (byte)((*(payload + 12) == 0) ? 1 : 0);
		        this.radioButtonLow.Checked = b != 0;
		        var b3 = *(payload + 13);
		        this.textBoxGpio.Text = b3.ToString();
		        var num2 = *(int*)(payload + 4);
		        this.textBoxOffset.Text = num2.ToString();
		        var num3 = *(uint*)payload;
		        this.textBoxPeriod.Text = num3.ToString();
		    }
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
    }
}
