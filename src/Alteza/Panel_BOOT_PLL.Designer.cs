namespace Alteza
{
    partial class Panel_BOOT_PLL
    {
        #region Windows Form Designer generated fields
        private System.Windows.Forms.TextBox textBoxMultiplier;
        private System.Windows.Forms.TextBox textBoxDivider;
        #endregion
    }
}
