/*
 * Three panels build bootloader flash-check packets from hex text boxes: erase sends an address
 * and a chip flag, write sends an address and a 16-bit word, and read sends an address and is
 * polled. In read, the reply is written back into the boxes. On each text change,
 * checkTextBoxUInt32Hex checks the box, and unless it returns uint.MaxValue, the rebuilt packet is
 * passed to raise_PacketChangedEvent. Erase and write set p_CanSet, while read sets p_CanPoll with
 * auto-polling off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
	public class Panel_BOOT_VALIFLASHERASE : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.TextBox textBoxAddress;
		private System.Windows.Forms.CheckBox checkBoxChipErase;

		public Panel_BOOT_VALIFLASHERASE()
		{
			InitializeComponent();

			p_CanSet = true;
		}

		void textBoxUInt32Hex_TextChanged(object sender, System.EventArgs e)
		{
			uint i32Value = checkTextBoxUInt32Hex(sender as TextBox);
			// A result of uint.MaxValue counts as rejected input, so no packet event is raised for
			// it.
			if( i32Value == uint.MaxValue ) return;
			raise_PacketChangedEvent(GetSetMsg(),true);
		}

		public void InitializeComponent()
		{
			toolStripLabelMsgName.Text = "BOOT-VALIFLASHERASE (Validate Flash erase)";

			labelAddress = new System.Windows.Forms.Label();
			this.Controls.Add(labelAddress);
			labelAddress.Name = "labelAddress";
			labelAddress.Location = new System.Drawing.Point(19, 80);
			labelAddress.AutoSize = true;
			labelAddress.Text = "Sector address on flash(HEX):";

			textBoxAddress = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxAddress);
			textBoxAddress.Name = "textBoxAddress";
			textBoxAddress.Location = new System.Drawing.Point(200, 77);
			textBoxAddress.Size = new System.Drawing.Size(70, 20);
			textBoxAddress.TabStop = true;
			textBoxAddress.TabIndex = 0;
			textBoxAddress.Text = "0";
			textBoxAddress.MaxLength = 8;
			textBoxAddress.TextChanged += new System.EventHandler(this.textBoxUInt32Hex_TextChanged);


			checkBoxChipErase = new System.Windows.Forms.CheckBox();
			this.Controls.Add(checkBoxChipErase);
			checkBoxChipErase.Name = "checkBoxChipErase";
			checkBoxChipErase.Location = new System.Drawing.Point(19, 54);
			checkBoxChipErase.AutoSize = true;
			checkBoxChipErase.TabStop = true;
			checkBoxChipErase.TabIndex = 1;
			checkBoxChipErase.Text = "Chip erase";
			checkBoxChipErase.Checked = false;

			checkBoxChipErase.CheckStateChanged += new System.EventHandler(this.checkBoxChipErase_CheckStateChanged);
		}

		public void checkBoxChipErase_CheckStateChanged(object sender, System.EventArgs e)
		{
			// With Chip erase checked, the address controls are disabled, but EraseCmd still puts
			// the address in the packet.
			labelAddress.Enabled = checkBoxChipErase.Checked == false;
			textBoxAddress.Enabled = checkBoxChipErase.Checked == false;
			raise_PacketChangedEvent(GetSetMsg(),true);
		}

		/// <summary>
		/// Payload: the sector address, then 1 for a chip erase or 0 for a sector erase.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			return EraseCmd(FUR_CMD_NAME.BOOT_VALIFLASHERASE, textBoxAddress, checkBoxChipErase);
		}

		/// <summary>
		/// The erase or lock packet of cmd: the hex address (0 when it is not one), then the
		/// whole-chip flag byte.
		/// </summary>
		public static byte[] EraseCmd(FUR_CMD_NAME cmd, TextBox address, CheckBox chip)
		{
			// For example, address "1000" with Chip erase checked gives the parsed address
			// followed by one byte of 1.
			return CreateCmd(cmd, PanelFields.UInt32Hex(address), new byte[] { (byte)(chip.Checked ? 1 : 0) });
		}

	}

	public class Panel_BOOT_VALIFLASHWRITE : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.TextBox textBoxAddress;
		private System.Windows.Forms.Label labelWord;
		private System.Windows.Forms.TextBox textBoxWord;

		public Panel_BOOT_VALIFLASHWRITE()
		{
			InitializeComponent();

			p_CanSet = true;
		}

		void textBoxUInt32Hex_TextChanged(object sender, System.EventArgs e)
		{
			uint i32Value = checkTextBoxUInt32Hex(sender as TextBox);
			if( i32Value == uint.MaxValue ) return;
			raise_PacketChangedEvent(GetSetMsg(),true);
		}

		public void InitializeComponent()
		{
			toolStripLabelMsgName.Text = "BOOT-VALIFLASHWRITE (Validate Flash write)";

			labelAddress = new System.Windows.Forms.Label();
			this.Controls.Add(labelAddress);
			labelAddress.Name = "labelAddress";
			labelAddress.Location = new System.Drawing.Point(19, 57);
			labelAddress.AutoSize = true;
			labelAddress.Text = "Sector address on flash(HEX):";

			textBoxAddress = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxAddress);
			textBoxAddress.Name = "textBoxAddress";
			textBoxAddress.Location = new System.Drawing.Point(200, 54);
			textBoxAddress.Size = new System.Drawing.Size(70, 20);
			textBoxAddress.TabStop = true;
			textBoxAddress.TabIndex = 0;
			textBoxAddress.Text = "0";

			labelWord = new System.Windows.Forms.Label();
			this.Controls.Add(labelWord);
			labelWord.Name = "labelWord";
			labelWord.Location = new System.Drawing.Point(19, 80);
			labelWord.AutoSize = true;
			labelWord.Text = "Word to write (16-bit HEX):";

			textBoxWord = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxWord);
			textBoxWord.Name = "textBoxWord";
			textBoxWord.Location = new System.Drawing.Point(200, 77);
			textBoxWord.Size = new System.Drawing.Size(50, 20);
			textBoxWord.TabStop = true;
			textBoxWord.TabIndex = 1;
			textBoxWord.Text = "0";

			textBoxAddress.TextChanged += new System.EventHandler(this.textBoxUInt32Hex_TextChanged);
			textBoxWord.TextChanged += new System.EventHandler(this.textBoxUInt32Hex_TextChanged);
		}

		/// <summary>
		/// Payload: address, then the 16-bit word, as VALIFLASHREAD's reply.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			// The ushort cast keeps only the low 16 bits, so "12345" becomes 0x2345, and
			// BitConverter writes those bits in host byte order.
			return CreateCmd(FUR_CMD_NAME.BOOT_VALIFLASHWRITE, PanelFields.UInt32Hex(textBoxAddress), BitConverter.GetBytes((ushort)PanelFields.UInt32Hex(textBoxWord)));
		}
	}

	public class Panel_BOOT_VALIFLASHREAD : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.TextBox textBoxAddress;
		private System.Windows.Forms.Label labelWord;
		private System.Windows.Forms.TextBox textBoxWord;

		public Panel_BOOT_VALIFLASHREAD()
		{
			InitializeComponent();

			p_CanPoll = true;
			p_AutoPoll = false;
		}

		void textBoxUInt32Hex_TextChanged(object sender, System.EventArgs e)
		{
			uint i32Value = checkTextBoxUInt32Hex(sender as TextBox);
			if( i32Value == uint.MaxValue ) return;
			// Read raises its poll message with false, where the set panels pass true.
			raise_PacketChangedEvent(GetPollMsg(),false);
		}

		/// <summary>
		/// Payload: the address to read.
		/// </summary>
		public override byte[] GetPollMsg()
		{
			return CreateCmd(FUR_CMD_NAME.BOOT_VALIFLASHREAD, PanelFields.UInt32Hex(textBoxAddress), null);
		}

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype,byte* payload,uint payloadLen)
		{
			// A reply needs 4 address bytes at offset 0 and a 16-bit word at offset 4; anything
			// shorter is ignored and leaves both boxes unchanged.
			if( payloadLen<6 ) return;

			// Setting this text fires TextChanged, which raises a poll packet for the received
			// address. For example, 0x1A shows as "0000001A".
			textBoxAddress.Text = Convert.ToString(*((int*)(payload+0)),16).ToUpper().PadLeft(8,'0');
			textBoxWord.Text = Convert.ToString(*((ushort*)(payload+4)),16).ToUpper().PadLeft(4,'0');
		}

		public void InitializeComponent()
		{
			toolStripLabelMsgName.Text = "BOOT-VALIFLASHREAD (Validate Flash read)";

			labelAddress = new System.Windows.Forms.Label();
			this.Controls.Add(labelAddress);
			labelAddress.Name = "labelAddress";
			labelAddress.Location = new System.Drawing.Point(19, 57);
			labelAddress.AutoSize = true;
			labelAddress.Text = "Sector address on flash(HEX):";

			textBoxAddress = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxAddress);
			textBoxAddress.Name = "textBoxAddress";
			textBoxAddress.Location = new System.Drawing.Point(200, 54);
			textBoxAddress.Size = new System.Drawing.Size(70, 20);
			textBoxAddress.TabStop = true;
			textBoxAddress.TabIndex = 0;
			textBoxAddress.Text = "0";

			labelWord = new System.Windows.Forms.Label();
			this.Controls.Add(labelWord);
			labelWord.Name = "labelWord";
			labelWord.Location = new System.Drawing.Point(19, 80);
			labelWord.AutoSize = true;
			labelWord.Text = "Word value (16-bit HEX):";

			textBoxWord = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxWord);
			textBoxWord.Name = "textBoxWord";
			textBoxWord.Location = new System.Drawing.Point(200, 77);
			textBoxWord.Size = new System.Drawing.Size(50, 20);
			textBoxWord.TabStop = true;
			textBoxWord.TabIndex = 1;
			textBoxWord.Text = "0";
			textBoxWord.ReadOnly = true;
			textBoxWord.BackColor = System.Drawing.SystemColors.Window;
			
			textBoxAddress.TextChanged += new System.EventHandler(this.textBoxUInt32Hex_TextChanged);
		}
	}
}
