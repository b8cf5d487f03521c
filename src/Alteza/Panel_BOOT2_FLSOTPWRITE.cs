using System.Windows.Forms;

namespace Alteza
    {
    unsafe public class Panel_BOOT2_FLSOTPWRITE : Panel_Binary_Message
        {
        TextBox textBoxAddr;
        TextBox[] textBoxData;

		//--------------------------------
		// Constructor
		public Panel_BOOT2_FLSOTPWRITE()
			{
			bool success = false;

			try {
				InitializeComponent();
				p_CanSet = true;
				success = true; }

			finally
				{ if (!success) { this.Dispose(true); } }
			}

		public static byte[] CreateCmd(uint addr, byte[] data)
		{
			byte[] MsgToSend = CreateCmd(FUR_CMD_NAME.FLSOTPWRITE_SEND, addr, data);
			return MsgToSend;
		}


		/// <summary>
		/// Virtual so a subclass can change the command while reusing the data packing in
		/// GetSetMsg.
		/// </summary>
		public virtual byte[] CreateBootCmd(uint addr, byte[] data)
		{
			return CreateCmd(addr, data);
		}

		public override byte[] GetSetMsg()
			{
				uint temp;

				// First evaluate the size of the Data block
				uint dataBlockSize = 0;
				// Boxes are read in order up to the first empty one, and later filled boxes are
				// ignored; each filled box adds four bytes.
				foreach (TextBox tbox in textBoxData)
				{
					if (tbox.Text == "") { break; }
					dataBlockSize += 4;
				}

				// With no filled boxes the data array is empty, not null.
				byte[] data = new byte[(int)dataBlockSize];
				TextBox tbox1;
				// Fill the data block, from the array of Text boxes.
				uint addr;
				// Text that is not valid hex, in the address or a filled data box, gives no
				// message (null), so nothing is written to address 0 or as zero words; the box
				// shows yellow and Send reports that the packet could not be sent.
				if (!uint.TryParse(textBoxAddr.Text, System.Globalization.NumberStyles.HexNumber, Application.CurrentCulture, out addr)) { return null; }
				int j2 = 0;
				foreach (TextBox tbox in textBoxData)
					{
					tbox1 = tbox;

					if (tbox1.Text == "") { break; }
					if (!uint.TryParse(tbox1.Text, System.Globalization.NumberStyles.HexNumber, Application.CurrentCulture, out temp)) { return null; }
					// Each word is stored little-endian: 0x12345678 becomes bytes 78 56 34 12.
					data[j2 + 0] = (byte)temp;
					data[j2 + 1] = (byte)(temp >> 8);
					data[j2 + 2] = (byte)(temp >> 16);
					data[j2 + 3] = (byte)(temp >> 24);
					j2 += 4;
					}

				byte[] MsgToSend = CreateBootCmd(addr, data);

				return MsgToSend;
			}
    

        //----------------------------------
        public new void InitializeComponent()
            {
            toolStripLabelMsgName.Text = "BOOT2-FLSOTPWRITE";
            textBoxAddr = Panel_BOOT2_WRITE.AddAddressBox(this, textBoxUInt32Hex_TextChanged);
            textBoxData = Panel_BOOT2_WRITE.AddWordBoxes(this, false, textBoxUInt32Hex_TextChanged);
            textBoxData[0].Text = "0";
			}

        //----------------------------------
        //-----------------------------------
        // Destructor
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        protected override void Dispose(bool b)
            {
            if (b)
                {
                try { }
                    finally { base.Dispose(true); }
                }
            else base.Dispose(false);
            }

        } // End of class Panel_BOOT2_FLSOTPWRITE

    }  // End of namespace
