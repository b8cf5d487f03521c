namespace Alteza
{
	partial class Panel_BOOT2_HOSTBASE
	{
		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT2-HOSTBASE";
		}
	}
}
