using System;
using System.Globalization;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_BOOT2_WRITE : Panel_Binary_Message
	{
		private System.Windows.Forms.TextBox textBoxAddr;
		private System.Windows.Forms.TextBox[] textBoxData;

		public static byte[] CreateCmd(uint addr, byte[] data)
		{
			return CreateCmd(FUR_CMD_NAME.FIRMWARE_UPDATE_REQUEST, addr, data);
		}

		/// <summary>
		/// Virtual so a derived panel can build another command. By default this is
		/// FIRMWARE_UPDATE_REQUEST.
		/// </summary>
		public virtual byte[] CreateBootCmd(uint addr, byte[] data)
		{
			return CreateCmd(addr, data);
		}

		/// <summary>
		/// Data boxes are read in order up to the first empty one, and each adds 4 bytes. Hex that
		/// fails to parse, including the address, becomes 0.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			int i;
			byte[] data;
			uint u;
			uint uiPacketSize = 0;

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
			uint.TryParse(addrBox.Text, System.Globalization.NumberStyles.HexNumber, Application.CurrentCulture, out addrInt);
			i = 0;

			foreach(System.Windows.Forms.TextBox tb in this.textBoxData)
			{
				if(tb.Text == "") {
					break;
				}

				uint.TryParse(tb.Text, System.Globalization.NumberStyles.HexNumber, Application.CurrentCulture, out u);
				// Little-endian order: "12345678" becomes 78 56 34 12.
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
