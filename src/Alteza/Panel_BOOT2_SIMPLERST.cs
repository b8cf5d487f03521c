using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT2_SIMPLERST : Panel_Binary_Message
    {
        public Panel_BOOT2_SIMPLERST()
        {
            // Stays false unless every step below completes, so a throw during setup disposes the
            // half-built panel.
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
        /// Payload: 0 for a software reset, 1 for a hardware reset.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.BOOT2_SIMPLERST, new byte[] { (byte)(radioButtonHard.Checked ? 1 : 0) });
        }
    }
}
