/*
 * A set-only panel for sleep, deep sleep or power down with a sleep time. Choosing a mode raises
 * the packet event at once with the payload from GetSetMsg.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_SLEEP : Panel_Binary_Message
    {
		private System.Windows.Forms.TextBox textBoxSleepTime;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
		private System.Windows.Forms.RadioButton radioButtonSleep;
		private System.Windows.Forms.RadioButton radioButtonDsleep;
		private System.Windows.Forms.RadioButton radioButtonPowerdown;

		public Panel_CFG_SLEEP()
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
			// Only the newly checked button acts, so a change of mode sends one packet, not two.
			if (((RadioButton)sender).Checked)
			{
				base.raise_PacketChangedEvent(this.GetSetMsg(), true);
			}
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-SLEEP (Sleep)";
			EventHandler changed = new EventHandler(this.radioButtons_CheckedChanged);
			this.flowLayoutPanel = this.AddFlow("Mode:", "flowLayoutPanel");
			this.radioButtonSleep = flowLayoutPanel.AddRadio("radioButtonSleep", "Sleep", null);
			this.radioButtonDsleep = flowLayoutPanel.AddRadio("radioButtonDsleep", "Deep sleep", changed);
			this.radioButtonPowerdown = flowLayoutPanel.AddRadio("radioButtonPowerdown", "Power down", changed);
			this.radioButtonSleep.Checked = true;
			this.radioButtonSleep.CheckedChanged += changed;
			this.textBoxSleepTime = this.AddBox("Sleep time (s):", "textBoxSleepTime", this.textBoxUInt32_TextChanged);
		}

		/// <summary>[mode (0 sleep, 1 deep sleep, 2 power down), 3 reserved bytes, sleep time u32].</summary>
		public override byte[] GetSetMsg()
		{
			// Sleep is the fallback: 0 unless Deep sleep (1) or Power down (2) is checked.
			byte mode = (byte)(radioButtonDsleep.Checked ? 1 : radioButtonPowerdown.Checked ? 2 : 0);
			return PanelFields.Build(FUR_CMD_NAME.CFG_SLEEP, w => { w.Write(mode); w.Write(new byte[3]); w.Write(PanelFields.UInt32(textBoxSleepTime)); });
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
