/*
 * A set-only panel with one choice, mode 0 or 1, sent as a single byte in CFG_FWUP.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_FWUP : Panel_Binary_Message
    {
		private System.Windows.Forms.RadioButton radioButtonZero;
		private System.Windows.Forms.RadioButton radioButtonOne;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelFreq;

		public Panel_CFG_FWUP()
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

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-FWUP (Firmware update mode)";
			this.flowLayoutPanelFreq = this.AddFlow("Mode:", "flowLayoutPanelFreq");
			this.radioButtonZero = flowLayoutPanelFreq.AddRadio("radioButtonZero", "0", null);
			this.radioButtonOne = flowLayoutPanelFreq.AddRadio("radioButtonOne", "1", new System.EventHandler(this.Control_ValueChanged));
			this.radioButtonZero.Checked = true;
		}

		public override byte[] GetSetMsg()
		{
			// Zero is checked at start, so the payload is 0 unless One is chosen.
			return FurPacket.Build(FUR_CMD_NAME.CFG_FWUP, new byte[] { (byte)(radioButtonOne.Checked ? 1 : 0) });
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
