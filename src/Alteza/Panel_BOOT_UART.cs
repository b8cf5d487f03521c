using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_UART : Panel_Binary_Message
    {
        public Panel_BOOT_UART()
        {
            // Stays false unless setup finishes; on a throw the finally disposes the panel before
            // the exception propagates.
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
        /// Payload: the baud rate, 32-bit.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.BOOT_UART, System.BitConverter.GetBytes(uint.Parse(comboBoxBaudrate.Text)));
        }
    }
}
