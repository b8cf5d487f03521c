namespace Alteza
{
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_FWUP : Panel_Binary_Message
    {
		private System.Windows.Forms.RadioButton radioButtonZero;
		private System.Windows.Forms.RadioButton radioButtonOne;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelFreq;

		/// <summary>
		/// Firmware-update command with a single two-way choice; it can only be set, not polled.
		/// </summary>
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
