/*
 * Panel that only queries: its poll message asks for the flash ID, and PacketReceived writes the
 * reply's two 16-bit values into the read-only manufacturer and device ID boxes as four uppercase
 * hex digits.
 */
using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_VALIFLASHID : Panel_Binary_Message
    {
        public Panel_BOOT_VALIFLASHID()
        {
            bool _initSucceeded = false;

            try
            {
                InitializeComponent();

                p_CanPoll = true;
                p_AutoPoll = false;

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
        public override byte[] GetPollMsg()
        {
            // The query carries no payload; a reply shorter than four bytes leaves both ID boxes
            // unchanged.
            return FurPacket.Build(FUR_CMD_NAME.BOOT_VALIFLASHID, null);
        }

        #region Windows Form Designer generated fields

        private System.Windows.Forms.Label labelManID;
        private System.Windows.Forms.TextBox textBoxManID;
        private System.Windows.Forms.Label labelDevID;
        private System.Windows.Forms.TextBox textBoxDevID;

        #endregion
    }
}
