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

        #region Event_Handlers
            /// <summary>
            /// Picks an S-record file and builds one packet per record; Send is enabled once the
            /// file gave packets.
            /// </summary>
            private void buttonBrowse_Click(System.Object sender, System.EventArgs e)
            {
                OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
                OpenFileDialog1.Filter = "S-Record files|*.srec;*.s19;*.s28;*.s37;*.mot;*.hex|All files|*.*";
                if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    LoadFile(OpenFileDialog1.FileName);
                }
            }

            private void LoadFile(string path)
            {
                textBoxFilePath.Text = path;
                srec_packets = ReadSRecPackets(FUR_CMD_NAME.BOOT_SREC, path);
                p_CanSet = srec_packets != null;
                raise_PacketChangedEvent(GetSetMsg(), true);
            }

            /// <summary>
            /// One packet of cmd per record of the file, the record's text as payload. Null (after
            /// a message) when the file cannot be read or holds a line that is not a valid record.
            /// </summary>
            public static byte[][] ReadSRecPackets(FUR_CMD_NAME cmd, string path)
            {
                System.Collections.Generic.List<byte[]> list = new System.Collections.Generic.List<byte[]>();
                try
                {
                    foreach (string line in System.IO.File.ReadAllLines(path))
                    {
                        string rec = line.Trim();
                        if (rec.Length == 0)
                            continue;
                        if (!IsSRecord(rec))
                            throw new System.FormatException("Not an S-record: " + rec);
                        list.Add(FurPacket.Build(cmd, System.Text.Encoding.ASCII.GetBytes(rec)));
                    }
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return null;
                }
                return list.Count == 0 ? null : list.ToArray();
            }

            /// <summary>
            /// "S", the type digit, then hex pairs: count, address, data and the ones' complement of
            /// the sum of the count..data bytes.
            /// </summary>
            static bool IsSRecord(string rec)
            {
                if (rec.Length < 10 || rec[0] != 'S' || !char.IsDigit(rec[1]) || rec.Length % 2 != 0)
                    return false;
                int sum = 0;
                try
                {
                    for (int i = 2; i < rec.Length; i += 2)
                        sum += System.Convert.ToByte(rec.Substring(i, 2), 16);
                }
                catch (System.FormatException)
                {
                    return false;
                }
                return System.Convert.ToByte(rec.Substring(2, 2), 16) == rec.Length / 2 - 2 && (sum & 0xFF) == 0xFF;
            }
        #endregion
        #region Windows Form Designer generated fields
        private System.Windows.Forms.Label labelFilePath;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.Button buttonBrowse;
        #endregion

    }
}
