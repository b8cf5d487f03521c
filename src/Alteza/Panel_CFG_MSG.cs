namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_MSG : Panel_Binary_Message
    {
		private System.Windows.Forms.TextBox textBoxClassID;
		private System.Windows.Forms.TextBox textBoxMsgID;
		private System.Windows.Forms.NumericUpDown numericUpDownRate;

		public Panel_CFG_MSG()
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
		/// Payload bytes: message class, message id, output rate.
		/// </summary>
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    if (payloadLen >= 3u)
		    {
		        // The ids are shown as upper-case hex with no padding, so 0x0A shows as "A" and
		        // 0xF0 as "F0".
		        textBoxClassID.Text = Convert.ToString(*payload, 16).ToUpper();
		        textBoxMsgID.Text = Convert.ToString(*(payload + 1), 16).ToUpper();
		        var b = *(payload + 2);
		        numericUpDownRate.Text = b.ToString();
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-MSG (Message output rate)";
			this.textBoxClassID = this.AddBox("Class ID (HEX):", "textBoxClassID", this.textBoxByteHex_TextChanged);
			this.textBoxMsgID = this.AddBox("Message ID (HEX):", "textBoxMsgID", this.textBoxByteHex_TextChanged);
			this.numericUpDownRate = new NumericUpDown();
			this.numericUpDownRate.Name = "numericUpDownRate";
			this.numericUpDownRate.Maximum = 255;
			this.numericUpDownRate.ValueChanged += new EventHandler(this.Control_ValueChanged);
			this.AddRow("Rate (s):", this.numericUpDownRate);
		}

		/// <summary>The poll names the message: [class, id].</summary>
		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_MSG, new byte[] { PanelFields.ByteHex(textBoxClassID), PanelFields.ByteHex(textBoxMsgID) });
		}

		public override byte[] GetSetMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_MSG, new byte[] { PanelFields.ByteHex(textBoxClassID), PanelFields.ByteHex(textBoxMsgID), (byte)numericUpDownRate.Value });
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
