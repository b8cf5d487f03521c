/*
 * Panel for the BOOT2_HOSTBASE command, which has no fields: it can be set as soon as it is built,
 * and it is disposed if initialization throws.
 */
using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT2_HOSTBASE : Panel_Binary_Message
    {
        public Panel_BOOT2_HOSTBASE()
        {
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

        public override byte[] GetSetMsg()
        {
            // No control feeds this message, so the payload argument is null.
            return FurPacket.Build(FUR_CMD_NAME.BOOT2_HOSTBASE, null);
        }
    }
}
