using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_RFF : Panel_Binary_Message
    {
        public Panel_BOOT_RFF()
        {
            // Stays false unless setup finishes, so the finally block disposes this panel whenever
            // construction throws.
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
        /// Payload: the RF frequency in MHz, one byte.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return Panel_BOOT_DIV.ByteCmd(FUR_CMD_NAME.BOOT_RFF, textBoxRF);
        }
    }
}
