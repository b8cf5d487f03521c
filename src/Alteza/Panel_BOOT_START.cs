using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_START : Panel_Binary_Message
    {
        public Panel_BOOT_START()
        {
            // Stays false unless setup finishes, so a throw disposes the panel.
            bool _initSucceeded = false;

            try
            {
                InitializeComponent();

                //Panel must have "CanSet" be true to set the value at run time.
                p_CanSet = true;
                _initSucceeded = true;
            }
            finally
            {
                if (!_initSucceeded)
                {
                    this.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Payload: the start address, 32-bit.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return CreateCmd(FUR_CMD_NAME.BOOT_START, PanelFields.UInt32Hex(textBoxStartAddr), null);
        }

        #region Windows Form Designer generated fields
        /// <summary>
        /// The start address box defaults to 0 and is validated by the hexadecimal UInt32 handler.
        /// </summary>
        private System.Windows.Forms.Label labelStartAddr;
        private System.Windows.Forms.TextBox textBoxStartAddr;
        #endregion
    }
}
