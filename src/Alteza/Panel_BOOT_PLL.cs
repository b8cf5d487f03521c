using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_PLL : Panel_Binary_Message
    {
        public Panel_BOOT_PLL()
        {
            // Stays false unless setup finishes; any exception before that makes the finally block
            // dispose the panel.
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
        /// Payload: multiplier, divider, one byte each.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return Panel_BOOT_DIV.ByteCmd(FUR_CMD_NAME.BOOT_PLL, textBoxMultiplier, textBoxDivider);
        }
    }
}
