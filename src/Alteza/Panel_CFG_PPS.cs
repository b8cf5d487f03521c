/*
 * Polls, shows and sets the time pulse: period, offset, pulse length, polarity and GPIO. In the
 * 14-byte layout, period is a u32 at 0, offset an i32 at 4, length a u32 at 8, polarity a byte at
 * 12 and GPIO a byte at 13. PacketReceived reads by those offsets, and GetSetMsg writes the fields
 * in the same order.
 */
namespace Alteza
{
	using System;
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

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    // All five fields, 14 bytes in all, must be present before anything is shown.
		    if (payloadLen >= 14u)
		    {
		        var num = *(uint*)(payload + 8);
		        this.textBoxdutycyc.Text = num.ToString();
		        byte b;
		        int b2;
		        // Any nonzero polarity byte selects High and zero selects Low, so exactly one
		        // button ends up checked.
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

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-PPS (Time pulse)";
			this.textBoxPeriod = this.AddBox("Period (us):", "textBoxPeriod", this.textBoxUInt32_TextChanged);
			this.textBoxOffset = this.AddBox("Offset (ns):", "textBoxOffset", this.textBoxSInt32_TextChanged);
			this.textBoxdutycyc = this.AddBox("Pulse length (us):", "textBoxdutycyc", this.textBoxUInt32_TextChanged);
			this.flowLayoutPanelPolarity = this.AddFlow("Polarity:", "flowLayoutPanelPolarity");
			this.radioButtonHigh = flowLayoutPanelPolarity.AddRadio("radioButtonHigh", "High", null);
			this.radioButtonLow = flowLayoutPanelPolarity.AddRadio("radioButtonLow", "Low", null);
			this.radioButtonHigh.Checked = true;
			this.radioButtonHigh.CheckedChanged += new EventHandler(this.Control_ValueChanged);
			this.textBoxGpio = this.AddBox("GPIO:", "textBoxGpio", this.textBoxByte_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_PPS, null);
		}

		public override byte[] GetSetMsg()
		{
			return PanelFields.Build(FUR_CMD_NAME.CFG_PPS, w =>
			{
				w.Write(PanelFields.UInt32(textBoxPeriod));
				w.Write(PanelFields.Int32(textBoxOffset));
				w.Write(PanelFields.UInt32(textBoxdutycyc));
				// Polarity goes out as 1 for High and 0 for Low, matching the nonzero test in
				// PacketReceived.
				w.Write((byte)(radioButtonHigh.Checked ? 1 : 0));
				w.Write(PanelFields.Byte(textBoxGpio));
			});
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
