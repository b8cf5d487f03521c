namespace Alteza
{
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_CFG : Panel_Binary_Message
    {
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelAction;
		private System.Windows.Forms.RadioButton radioButtonSave;
		private System.Windows.Forms.RadioButton radioButtonLoad;
		private System.Windows.Forms.RadioButton radioButtonClear;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelCfgGroup;
		private System.Windows.Forms.CheckBox checkBoxPrt;
		private System.Windows.Forms.CheckBox checkBoxMsg;
		private System.Windows.Forms.CheckBox checkBoxNav;
		private System.Windows.Forms.CheckBox checkBoxFreqOffset;
		private System.Windows.Forms.CheckBox checkBoxInfo;
		private System.Windows.Forms.CheckBox checkBoxReset;

		/// <summary>
		/// Save, load or clear of configuration groups on the receiver; it can only be set, not
		/// polled.
		/// </summary>
		public Panel_CFG_CFG()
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
