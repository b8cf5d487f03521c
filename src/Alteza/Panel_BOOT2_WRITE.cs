/*
 * Panel for the memory write message, plus two static helpers, AddAddressBox and AddWordBoxes,
 * which the read panel also uses to lay out its address row and word boxes. GetSetMsg turns the
 * address and the filled word boxes into bytes and hands them to CreateBootCmd. By default that
 * builds a FIRMWARE_UPDATE_REQUEST through the three-argument CreateCmd, and a subclass can
 * override it to choose another command.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_BOOT2_WRITE : Panel_Binary_Message
	{
		private System.Windows.Forms.TextBox textBoxAddr;
		private System.Windows.Forms.TextBox[] textBoxData;

		public Panel_BOOT2_WRITE()
		{
			bool initialized = false;
			try {
				InitializeComponent();
				p_CanSet = true;
				initialized = true;
			} finally {
				if (!initialized) {
					base.Dispose(true);
				}
			}
		}

		public static byte[] CreateCmd(uint addr, byte[] data)
		{
			return CreateCmd(FUR_CMD_NAME.FIRMWARE_UPDATE_REQUEST, addr, data);
		}

		public virtual byte[] CreateBootCmd(uint addr, byte[] data)
		{
			return CreateCmd(addr, data);
		}

		/// <summary>
		/// Data boxes are read in order up to the first empty one, and each adds 4 bytes. Hex that
		/// fails to parse, in the address or a filled data box, gives no message (null).
		/// </summary>
		public override byte[] GetSetMsg()
		{
			int i;
			byte[] data;
			uint u;
			uint uiPacketSize = 0;

			// The first pass only sizes the buffer. With boxes "1", "2", then a blank one, the
			// count stops at the blank box and gives 8 bytes, even if later boxes are filled.
			foreach(System.Windows.Forms.TextBox tb in this.textBoxData)
			{
				if (tb.Text == "") {
					break;
				}

				uiPacketSize += 4;
			}

			data = new byte[uiPacketSize];

			var addrBox = this.textBoxAddr;

			uint addrInt;
			if (!uint.TryParse(addrBox.Text, System.Globalization.NumberStyles.HexNumber, Application.CurrentCulture, out addrInt)) { return null; }
			i = 0;

			foreach(System.Windows.Forms.TextBox tb in this.textBoxData)
			{
				if(tb.Text == "") {
					break;
				}

				if (!uint.TryParse(tb.Text, System.Globalization.NumberStyles.HexNumber, Application.CurrentCulture, out u)) { return null; }
				// Each word is stored least significant byte first, so 12AB becomes AB 12 00 00.
				data[i] = (byte)(u >> 0);
				data[i+1] = (byte)(u >> 8);
				data[i+2] = (byte)(u >> 16);
				data[i+3] = (byte)(u >> 24);
				i = i+4;
			}

			return CreateBootCmd(addrInt, data);
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT2-WRITE (Write Memory)";
			this.textBoxAddr = AddAddressBox(this, textBoxUInt32Hex_TextChanged);
			this.textBoxData = AddWordBoxes(this, false, textBoxUInt32Hex_TextChanged);
			this.textBoxData[0].Text = "0";
		}

		/// <summary>
		/// The "Address(HEX):" row at the top of a write or read panel.
		/// </summary>
		public static TextBox AddAddressBox(Panel_Binary_Message panel, EventHandler changed)
		{
			Label label = new Label();
			panel.Controls.Add(label);
			label.Name = "labelAddr";
			label.Location = new System.Drawing.Point(19, 57);
			label.AutoSize = true;
			label.Text = "Address(HEX):";

			TextBox box = new TextBox();
			panel.Controls.Add(box);
			box.Name = "textBoxAddr";
			box.Location = new System.Drawing.Point(130, 54);
			box.Size = new System.Drawing.Size(80, 20);
			box.MaxLength = 8;
			box.TabIndex = 0;
			box.Text = "0";
			box.TextChanged += changed;
			return box;
		}

		/// <summary>
		/// Eight 32-bit hex word boxes, four to a row, under a "Data(HEX):" label.
		/// </summary>
		public static TextBox[] AddWordBoxes(Panel_Binary_Message panel, bool readOnly, EventHandler changed)
		{
			Label label = new Label();
			panel.Controls.Add(label);
			label.Name = "labelData";
			label.Location = new System.Drawing.Point(19, 110);
			label.AutoSize = true;
			label.Text = "Data(HEX):";

			TextBox[] boxes = new TextBox[8];
			for (int i = 0; i < boxes.Length; i++) {
				boxes[i] = new TextBox();
				panel.Controls.Add(boxes[i]);
				boxes[i].Name = "textBoxData" + i;
				// Four boxes go in each row, 85 pixels apart, with rows 27 pixels apart. Box 5
				// sits in column 1, row 1, at (104, 157).
				boxes[i].Location = new System.Drawing.Point(19 + (i % 4) * 85, 130 + (i / 4) * 27);
				boxes[i].Size = new System.Drawing.Size(80, 20);
				boxes[i].MaxLength = 8;
				// Tab order continues after the address box (0) and the read panel's size box (1).
				boxes[i].TabIndex = 2 + i;
				boxes[i].ReadOnly = readOnly;
				// The read panel passes null because its boxes are filled only from replies.
				if (changed != null)
					boxes[i].TextChanged += changed;
			}
			return boxes;
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool b)
		{
			if (b) {
				try{
					return;
				}finally{
					base.Dispose(true);
				}
			}

			base.Dispose(b);
		}
	}
}
