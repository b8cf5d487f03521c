using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_SREC : Panel_Binary_Message
    {
        #region Overwritten_Functions
            /// <summary>
            /// Null until packets are built; GetSetMsg and GetSetMsgs both read this one array.
            /// </summary>
            byte[][] srec_packets;

            public Panel_BOOT_SREC()
            {
                bool _initSucceeded = false;
                try
                {
                    InitializeComponent();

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
            /// Null while nothing is loaded; otherwise only element 0 is returned.
            /// </summary>
            public override byte[] GetSetMsg()
            {
                //for multipacket, just return the first packet here
                // use GetSetMsgs() for further packets
                return srec_packets == null ? null : srec_packets[0];
            }

            /// <summary>
            /// The whole array goes out as a multi-packet transfer that needs acknowledgement.
            /// </summary>
            public override PacketSendType TypeToSend
            {
                get { return Panel_Binary_Message.PacketSendType.MultiPacketRequireACK; }
            }

            public override byte[][] GetSetMsgs()
            {
                return srec_packets;
            }

        #endregion
        #region Windows Form Designer generated fields
        private System.Windows.Forms.Label labelFilePath;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.Button buttonBrowse;
        #endregion

    }
}
