/*
 * Assembles a firmware-loading transfer as an array of packets: an optional master loader read as
 * S-records, the binary image in flash-write packets, and an optional META record. Refresh
 * rebuilds the array from the current boxes and raises the packet-changed event. GetSetMsg and
 * GetSetMsgs read that array, and srecLength says how many leading packets are master S-records.
 */
using System;
using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_YMODEM : Panel_Binary_Message
    {
        #region Overwritten_Functions
            /// <summary>
            /// Packets in send order, master S-records first; null until ReadFileUpdatePackets
            /// finds something to send.
            /// </summary>
            byte[][] packets;

                /// <summary>
                /// Count of leading packets that are master S-records; 0 when the master path is
                /// off or empty.
                /// </summary>
                public int srecLength
                {
                    get { return m_srecLengthMaster; }
                }

        /// <summary>
        /// Only resets the counters; packets stays null, so GetSetMsg returns null until Refresh
        /// builds them.
        /// </summary>
        public Panel_BOOT_YMODEM()
        {
            bool _initSucceeded = false;

            try
            {
                InitializeComponent();

                m_srecLengthMaster = 0;

                AccumulatedTotalPacketsLen = 0;

                curFilePathMaster = "";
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
            //for YModem pacakets, we overwrote this function to return the first packet here, save time
            // for calculating all packets here.
            return packets == null ? null : packets[0];
        }

        public override PacketSendType TypeToSend
        {
            get { return Panel_Binary_Message.PacketSendType.MultiPacketRequireACK; }
        }

        public override byte[][] GetSetMsgs()
        {
            //Return all packets in this function for YMODEM
            return packets;
        }

        /// <summary>
        /// Reflected CRC-32 over the first len bytes with polynomial 0xEDB88320, starting at 0 with
        /// no final inversion; empty input or a single zero byte gives 0. A len above p.Length
        /// throws IndexOutOfRangeException.
        /// </summary>
        public uint crc32x(byte[] p, uint len)
        {
            uint crc = 0u;
            for (uint index = 0u; index < len; index += 1u)
            {
                crc ^= p[index];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc >> 1) ^ (((crc & 1u) == 0u) ? 0u : 0xEDB88320u);
                }
            }
            return crc;
        }

        /// <summary>
        /// Builds the packets: the master loader's S-records (BOOT_SREC, sent at 115200; their
        /// count is srecLength, after which the port goes to 460800), then the image in flash-write
        /// packets from address 0, then, for CynoBoot2 with "Write META after", the META record
        /// (magic word, image length, crc32x of the image) at the META address. Packets stay null
        /// when a file cannot be read or nothing is chosen.
        /// </summary>
        public void ReadFileUpdatePackets()
        {
            System.Collections.Generic.List<byte[]> list = new System.Collections.Generic.List<byte[]>();
            // Clears the previous result first, so any early return below leaves packets null.
            packets = null;
            m_srecLengthMaster = 0;
            AccumulatedTotalPacketsLen = 0;
            // The master file is used only while its checkbox is checked; otherwise the recorded
            // path is empty.
            curFilePathMaster = checkBoxCynoBootMaster.Checked ? textBoxFilePathMaster.Text : "";
            if (curFilePathMaster != "")
            {
                byte[][] master = Panel_BOOT_SREC.ReadSRecPackets(FUR_CMD_NAME.BOOT_SREC, curFilePathMaster);
                // When ReadSRecPackets returns null (unreadable, invalid or empty file), the whole
                // build is abandoned, image included.
                if (master == null)
                    return;
                list.AddRange(master);
                m_srecLengthMaster = master.Length;
            }
            if (textBoxFilePath.Text != "")
            {
                byte[] image;
                try
                {
                    image = System.IO.File.ReadAllBytes(textBoxFilePath.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // A null result from ImagePackets adds nothing, yet the length and META record
                // still follow.
                byte[][] imagePackets = Panel_BOOT2_FIRMWARE.ImagePackets(image, 0);
                if (imagePackets != null)
                    list.AddRange(imagePackets);
                // This byte count is both the META length field and the span the CRC covers.
                AccumulatedTotalPacketsLen = (uint)image.Length;
                if (checkBoxCynoBoot2.Checked && checkBoxWriteMeta.Checked)
                {
                    uint metaAddr = checkTextBoxUInt32Hex(textBoxMetaAddr);
                    uint magic = checkTextBoxUInt32Hex(textBoxMagicWord);
                    // A result of uint.MaxValue from either box stops the build here, so not even
                    // the packets already listed are kept.
                    if (metaAddr == uint.MaxValue || magic == uint.MaxValue)
                        return;
                    // META is 12 bytes in BitConverter's host byte order: magic at 0, image length
                    // at 4, CRC at 8; a 1000-byte image on a little-endian host gives E8 03 00 00
                    // at bytes 4..7.
                    byte[] meta = new byte[12];
                    BitConverter.GetBytes(magic).CopyTo(meta, 0);
                    BitConverter.GetBytes(AccumulatedTotalPacketsLen).CopyTo(meta, 4);
                    BitConverter.GetBytes(crc32x(image, AccumulatedTotalPacketsLen)).CopyTo(meta, 8);
                    list.Add(Panel_BOOT2_WRITE.CreateCmd(metaAddr, meta));
                }
            }
            // With neither file chosen the list is empty and packets stays null.
            if (list.Count > 0)
                packets = list.ToArray();
        }
        #endregion

        #region Event_Handlers
            string curFilePathMaster;
            /// <summary>
            /// Fills only the master path box; the packets change only on the next Refresh.
            /// </summary>
            private void buttonBrowseMaster_Click(System.Object sender, System.EventArgs e)
            {
                OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
                if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    textBoxFilePathMaster.Text = OpenFileDialog1.FileName;
                }
                OpenFileDialog1.Dispose();
            }

            /// <summary>
            /// Only fills the image path box; cancelling the dialog keeps the previous path.
            /// </summary>
            private void buttonBrowse_Click(System.Object sender, System.EventArgs e)
            {
                OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
                if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    textBoxFilePath.Text = OpenFileDialog1.FileName;
                }
                OpenFileDialog1.Dispose();
            }

            private void buttonRefresh_Click(System.Object sender, System.EventArgs e)
            {
                // Rebuilds from the current boxes and announces the first packet, which is null if
                // the build failed.
                this.ReadFileUpdatePackets();
                raise_PacketChangedEvent(GetSetMsg(), true);
            }

            /// <summary>
            /// Enables the master browse button and setting when checked; unchecking leaves both as
            /// they are.
            /// </summary>
            private void checkBoxCynoBootMaster_Click(System.Object sender, System.EventArgs e)
            {
                if (checkBoxCynoBootMaster.Checked == true)
                {
                    buttonBrowseMaster.Enabled = true;

                    p_CanSet = true;
                }
            }
        #endregion

        #region Windows Form Designer generated fields
        private int m_srecLengthMaster;
        /// <summary>
        /// Byte length of the image from the last build, 0 if none was read.
        /// </summary>
        uint AccumulatedTotalPacketsLen;
        private System.Windows.Forms.CheckBox checkBoxCynoBootMaster;
        private System.Windows.Forms.TextBox textBoxFilePathMaster;
        private System.Windows.Forms.Button buttonBrowseMaster;
        private System.Windows.Forms.Label labelFilePath;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.CheckBox checkBoxCynoBoot2;
        private System.Windows.Forms.CheckBox checkBoxWriteMeta;
        private System.Windows.Forms.Label labelMetaAddr;
        private System.Windows.Forms.TextBox textBoxMetaAddr;
        private System.Windows.Forms.Label labelMagicWord;
        private System.Windows.Forms.TextBox textBoxMagicWord;
        #endregion
    }
}
