/*
 * A set-only panel that sends a restart, start or stop command as soon as a command button becomes
 * checked. radioButtons_CheckedChanged takes the one-byte payload from GetSetMsg and raises the
 * packet event. The byte is the checked button's position in the list.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_SIMPLERST : Panel_Binary_Message
    {
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
		private System.Windows.Forms.RadioButton radioButtonColdStart;
		private System.Windows.Forms.RadioButton radioButtonWarmStart;
		private System.Windows.Forms.RadioButton radioButtonHotStart;
		private System.Windows.Forms.RadioButton radioButtonGPSStop;
		private System.Windows.Forms.RadioButton radioButtonGPSStart;
		private System.Windows.Forms.RadioButton radioButtonReset;
		private System.Windows.Forms.RadioButton radioButtonResetTrkChannel;

		public Panel_CFG_SIMPLERST()
		{
            try
            {
                this.InitializeComponent();
                this.p_TxtEn = true;
                this.p_CanSet = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		public void radioButtons_CheckedChanged(object sender, EventArgs e)
		{
			// A change of choice fires CheckedChanged on both the old and the new button. Acting
			// only on the newly checked one sends a single packet.
			if (((RadioButton)sender).Checked)
			{
				base.raise_PacketChangedEvent(this.GetSetMsg(), true);
			}
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-SIMPLERST (Restart, start or stop)";
			EventHandler changed = new EventHandler(this.radioButtons_CheckedChanged);
			this.flowLayoutPanel = this.AddFlow("Command:", "flowLayoutPanel");
			this.flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
			this.radioButtonColdStart = flowLayoutPanel.AddRadio("radioButtonColdStart", "Cold start", changed);
			this.radioButtonWarmStart = flowLayoutPanel.AddRadio("radioButtonWarmStart", "Warm start", changed);
			this.radioButtonHotStart = flowLayoutPanel.AddRadio("radioButtonHotStart", "Hot start", null);
			this.radioButtonGPSStop = flowLayoutPanel.AddRadio("radioButtonGPSStop", "GPS stop", changed);
			this.radioButtonGPSStart = flowLayoutPanel.AddRadio("radioButtonGPSStart", "GPS start", changed);
			this.radioButtonReset = flowLayoutPanel.AddRadio("radioButtonReset", "Reset", changed);
			this.radioButtonResetTrkChannel = flowLayoutPanel.AddRadio("radioButtonResetTrkChannel", "Reset tracking channels", changed);
			this.radioButtonHotStart.Checked = true;
			this.radioButtonHotStart.CheckedChanged += changed;
		}

		/// <summary>One byte, the command in the order of the buttons: 0 cold start .. 6 reset tracking channels.</summary>
		public override byte[] GetSetMsg()
		{
			RadioButton[] commands = { radioButtonColdStart, radioButtonWarmStart, radioButtonHotStart, radioButtonGPSStop,
				radioButtonGPSStart, radioButtonReset, radioButtonResetTrkChannel };
			// The position in this array is the command byte, e.g. GPS stop is 3. The array must
			// keep the same order as the buttons.
			byte command = (byte)Array.FindIndex(commands, r => r.Checked);
			return FurPacket.Build(FUR_CMD_NAME.CFG_SIMPLERST, new byte[] { command });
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
