namespace Alteza
{
    partial class Panel_BOOT_UART
    {
        #region Windows Form Designer generated fields
        private System.Windows.Forms.ComboBox comboBoxBaudrate;
        #endregion
    }
}
