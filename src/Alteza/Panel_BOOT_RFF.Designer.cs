namespace Alteza
{
	partial class Panel_BOOT_RFF
	{
        #region Windows Form Designer generated fields
        private System.Windows.Forms.TextBox textBoxRF;
        #endregion
	}
}
