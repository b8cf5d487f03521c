/*
 * Polls, shows and sets power control: a mode, two byte counts and four u32 times in milliseconds.
 * In the 20-byte layout, mode is at 0, fix count at 1, satellite count at 2, a reserved byte at 3
 * and the times at 4, 8, 12 and 16. PacketReceived and GetSetMsg both follow this order.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_PWRCTL : Panel_Binary_Message
    {
		private System.Windows.Forms.ComboBox comboBoxMode;
		private System.Windows.Forms.TextBox textBoxFixCnt;
		private System.Windows.Forms.TextBox textBoxSatCnt;
		private System.Windows.Forms.TextBox textBoxSleepSecMs;
		private System.Windows.Forms.TextBox textBoxTimeout;
		private System.Windows.Forms.TextBox textBoxTimeoutOffSecMs;
		private System.Windows.Forms.TextBox textBoxTrackingMs;

		public Panel_CFG_PWRCTL()
		{
            try
            {
                this.InitializeComponent();
                this.p_CanPoll = true;
                this.p_CanSet = true;
                this.p_TxtEn = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    // Needs the full 20 bytes; a shorter payload leaves every control unchanged.
		    if (payloadLen >= 20u)
		    {
		        var b = *payload;
		        // Wire modes are 1..3 while the combo is 0-based, so mode 3 selects index 2. A
		        // mode of 0 or above 3 falls back to index 0 (Mode 1).
		        this.comboBoxMode.SelectedIndex = b > 0u & b < 4u ? b - 1 : 0;
		        var b2 = *(payload + 1);
		        this.textBoxFixCnt.Text = b2.ToString();
		        var b3 = *(payload + 2);
		        this.textBoxSatCnt.Text = b3.ToString();
		        var num = *(uint*)(payload + 4);
		        this.textBoxSleepSecMs.Text = num.ToString();
		        var num2 = *(uint*)(payload + 8);
		        this.textBoxTimeout.Text = num2.ToString();
		        var num3 = *(uint*)(payload + 12);
		        this.textBoxTimeoutOffSecMs.Text = num3.ToString();
		        var num4 = *(uint*)(payload + 16);
		        this.textBoxTrackingMs.Text = num4.ToString();
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-PWRCTL (Power control)";
			this.comboBoxMode = this.AddCombo("Mode:", "comboBoxMode", "Mode 1", "Mode 2", "Mode 3");
			this.textBoxFixCnt = this.AddBox("Fix count:", "textBoxFixCnt", this.textBoxByte_TextChanged);
			this.textBoxSatCnt = this.AddBox("Satellite count:", "textBoxSatCnt", this.textBoxByte_TextChanged);
			this.textBoxSleepSecMs = this.AddBox("Sleep (ms):", "textBoxSleepSecMs", this.textBoxUInt32_TextChanged);
			this.textBoxTimeout = this.AddBox("Timeout (ms):", "textBoxTimeout", this.textBoxUInt32_TextChanged);
			this.textBoxTimeoutOffSecMs = this.AddBox("Off after timeout (ms):", "textBoxTimeoutOffSecMs", this.textBoxUInt32_TextChanged);
			this.textBoxTrackingMs = this.AddBox("Tracking (ms):", "textBoxTrackingMs", this.textBoxUInt32_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_PWRCTL, null);
		}

		public override byte[] GetSetMsg()
		{
			return PanelFields.Build(FUR_CMD_NAME.CFG_PWRCTL, w =>
			{
				// The index plus one gives the wire mode, so Mode 1 sends 1.
				w.Write((byte)(comboBoxMode.SelectedIndex + 1));
				w.Write(PanelFields.Byte(textBoxFixCnt));
				w.Write(PanelFields.Byte(textBoxSatCnt));
				// The reserved byte keeps the times at offset 4, as PacketReceived expects.
				w.Write((byte)0);
				w.Write(PanelFields.UInt32(textBoxSleepSecMs));
				w.Write(PanelFields.UInt32(textBoxTimeout));
				w.Write(PanelFields.UInt32(textBoxTimeoutOffSecMs));
				w.Write(PanelFields.UInt32(textBoxTrackingMs));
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
