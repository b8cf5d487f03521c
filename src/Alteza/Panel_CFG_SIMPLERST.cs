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

		/// <summary>
		/// Sends a restart or start/stop command chosen by radio button; it can only be set, never
		/// polled.
		/// </summary>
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

		/// <summary>
		/// Both the button being cleared and the one being checked raise this event, so only the
		/// checked one sends, and each choice is sent once.
		/// </summary>
		public void radioButtons_CheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked)
			{
				base.raise_PacketChangedEvent(this.GetSetMsg(), true);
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
