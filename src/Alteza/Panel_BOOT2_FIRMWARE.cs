/*
 * Turns a binary image file into flash-write packets and offers them as one acknowledged
 * multi-packet transfer. The Load button reads the file at the typed path and the hex flash
 * address. ImagePackets then cuts the file into 1024-byte chunks, each built by
 * Panel_BOOT2_WRITE.CreateCmd. The result is kept in packets: GetSetMsgs hands it out whole, and
 * GetSetMsg previews its first entry. Send is enabled only while packets is non-null, so Load must
 * run before a transfer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace Alteza
{
    public partial class Panel_BOOT2_FIRMWARE : Panel_Binary_Message
    {
        int m_srecLengthMaster;

        Label labelFilePath;
        TextBox textBoxFilePath;

        Label labelFlashAddr;
        TextBox textBoxFlashAddr;

        Button buttonBrowse;
        Button buttonLoad;

        /// <summary>
        /// Null until a Load succeeds; replaced on each Load.
        /// </summary>
        byte[][] packets;
        //---------------------------------
        // Constructor
        public Panel_BOOT2_FIRMWARE()
        {
            // If InitializeComponent throws, the finally block disposes the partly built panel
            // before the exception leaves the constructor.
            bool success = false;
            try
            {
                InitializeComponent();
                success = true;
            }
            finally { if (!success) { this.Dispose(true); } }
        }
        
        //---------------------------------
        public override byte[] GetSetMsg()
        {
            // Null before a successful Load, so the preview then carries nothing.
            if(packets == null) { return null; }
            return packets[0];
        }

        public override PacketSendType TypeToSend { get { return PacketSendType.MultiPacketRequireACK; } }

        public override byte[][] GetSetMsgs()
        {
            return packets;
        }
        public new void InitializeComponent()
        {
            toolStripLabelMsgName.Text = "FIRMWARE (Update Firmware Image)";

            this.labelFilePath = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelFilePath);
            labelFilePath.Name = "labelFilePath";
            labelFilePath.Location = new System.Drawing.Point(19, 57);
            labelFilePath.AutoSize = true;
            labelFilePath.Text = "Path: ";

            textBoxFilePath = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxFilePath);
            textBoxFilePath.Name = "textBoxFilePath";
            textBoxFilePath.Location = new System.Drawing.Point(19, 80);
            textBoxFilePath.Size = new System.Drawing.Size(300, 17);
            textBoxFilePath.TabStop = true;
            textBoxFilePath.TabIndex = 0;
            textBoxFilePath.Text = "";
            textBoxFilePath.BackColor = System.Drawing.SystemColors.Window;

            this.labelFlashAddr = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelFlashAddr);
            labelFlashAddr.Name = "labelFlashAddr";
            labelFlashAddr.Location = new System.Drawing.Point(19, 110);
            labelFlashAddr.AutoSize = true;
            labelFlashAddr.Text = "Flash Addr(HEX): ";

            textBoxFlashAddr = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxFlashAddr);
            textBoxFlashAddr.Name = "textBoxFlashAddr";
            textBoxFlashAddr.Location = new System.Drawing.Point(19, 130);
            textBoxFlashAddr.Size = new System.Drawing.Size(120, 17);
            textBoxFlashAddr.TabStop = true;
            textBoxFlashAddr.TabIndex = 0;
            textBoxFlashAddr.Text = "90000000";
            textBoxFlashAddr.BackColor = System.Drawing.SystemColors.Window;
            textBoxFlashAddr.MaxLength = 8;
            
            buttonBrowse = new System.Windows.Forms.Button();
            this.Controls.Add(buttonBrowse);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Location = new System.Drawing.Point(59, 50);
            buttonBrowse.Size = new System.Drawing.Size(60, 25);
            buttonBrowse.TabStop = true;
            buttonBrowse.TabIndex = 1;
            buttonBrowse.Text = "Browse...";
            buttonBrowse.Click += new EventHandler(buttonBrowse_Click);

            buttonLoad = new System.Windows.Forms.Button();
            this.Controls.Add(buttonLoad);
            buttonLoad.Name = "buttonLoad";
            buttonLoad.Location = new System.Drawing.Point(140, 50);
            buttonLoad.Size = new System.Drawing.Size(60, 25);
            buttonLoad.TabStop = true;
            buttonLoad.TabIndex = 1;
            buttonLoad.Text = "Load";
            buttonLoad.Click += new EventHandler(buttonLoad_Click);
        }

        void buttonBrowse_Click(Object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                textBoxFilePath.Text = dlg.FileName;
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Cuts the image into flash-write packets from the hex flash address on; Send is enabled
        /// once packets exist.
        /// </summary>
        void buttonLoad_Click(Object sender, EventArgs e)
        {
            packets = null;
            // uint.MaxValue is treated as a rejected address, so no file is read; an address typed
            // as FFFFFFFF is handled the same way.
            uint addr = checkTextBoxUInt32Hex(textBoxFlashAddr);
            if (addr != uint.MaxValue)
            {
                // A missing file, bad path or read error is shown in a message box and leaves
                // packets null.
                try { packets = ImagePackets(File.ReadAllBytes(textBoxFilePath.Text), addr); }
                catch (Exception ex) { MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand); }
            }
            p_CanSet = packets != null;
            raise_PacketChangedEvent(GetSetMsg(), true);
        }

        /// <summary>
        /// One flash-write packet per 1024 bytes of the image, at addr and on; the last one is
        /// padded with FF to whole words. Null for an empty image.
        /// </summary>
        public static byte[][] ImagePackets(byte[] image, uint addr)
        {
            const int chunk = 1024;
            if (image.Length == 0) { return null; }
            // Ceiling division: 2501 bytes give (2501 + 1023) / 1024 = 3 packets, at addr, addr +
            // 0x400 and addr + 0x800.
            byte[][] list = new byte[(image.Length + chunk - 1) / chunk][];
            for (int i = 0; i < list.Length; i++)
            {
                int len = Math.Min(chunk, image.Length - i * chunk);
                // Rounds the chunk up to whole 32-bit words: a last chunk of 453 bytes becomes
                // 456.
                byte[] data = new byte[(len + 3) & ~3];
                // Pads first; the copy below overwrites only the first len bytes, so bytes 453 to
                // 455 stay FF.
                for (int j = len; j < data.Length; j++) { data[j] = 0xFF; }
                Array.Copy(image, i * chunk, data, 0, len);
                list[i] = Panel_BOOT2_WRITE.CreateCmd(addr + (uint)(i * chunk), data);
            }
            return list;
        }
		    
		
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        protected override void Dispose(bool b)
        {
            if (b)
            {
                try { }
                finally { base.Dispose(true);}
            }
            else 
            base.Dispose(false);
        }
    } // End of class Panel_BOOT2_FIRMWARE
} // End of namespace Alteza
