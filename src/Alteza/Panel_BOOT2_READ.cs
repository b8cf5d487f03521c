/*
 * Panel that polls memory with the command in CmdSend and shows the words of the reply. It reuses
 * the address row and the eight read-only word boxes that Panel_BOOT2_WRITE builds, and edits to
 * the address or size run poll_TextChanged. The constructor enables polling but leaves automatic
 * polling off.
 */
using System;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_BOOT2_READ : Panel_Binary_Message
	{
		/// <summary>
		/// Public so the command can be changed after construction; GetPollMsg reads it on each
		/// call.
		/// </summary>
		public FUR_CMD_NAME CmdSend;
		private System.Windows.Forms.TextBox    textBoxAddr;
		private System.Windows.Forms.TextBox    textBoxSize;
		private System.Windows.Forms.TextBox[]  textBoxData;

		public Panel_BOOT2_READ()
		{
			bool initialized = false;
			try {
				InitializeComponent();
				CmdSend = FUR_CMD_NAME.BOOT2_READ;
				p_CanPoll = true;
				p_AutoPoll = false;
				initialized = true;
			} finally {
				if (!initialized) {
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Payload: the hex address and the number of 32-bit words to read (0 when a box does not
		/// parse).
		/// </summary>
		public override byte[] GetPollMsg()
		{
			return CreateCmd(CmdSend, PanelFields.UInt32Hex(textBoxAddr), BitConverter.GetBytes(PanelFields.UInt32(textBoxSize)));
		}

		/// <summary>
		/// The reply is the address, then the words read; they fill the data boxes in order and
		/// the boxes past them are cleared.
		/// </summary>
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			if (payloadLen < 4)
				return;
			for (int i = 0; i < textBoxData.Length; i++) {
				// Word i starts after the 4-byte address. For a 12-byte reply, word 0 uses bytes 4
				// to 7 and word 1 uses bytes 8 to 11, so two boxes are filled and the rest are
				// cleared.
				uint at = 4 + (uint)i * 4;
				textBoxData[i].Text = at + 4 <= payloadLen ? (*(uint*)(payload + at)).ToString("X8") : "";
			}
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT2-READ (Read Memory)";
			this.textBoxAddr = Panel_BOOT2_WRITE.AddAddressBox(this, poll_TextChanged);

			Label labelSize = new Label();
			this.Controls.Add(labelSize);
			labelSize.Name = "labelSize";
			labelSize.Location = new System.Drawing.Point(19, 80);
			labelSize.AutoSize = true;
			labelSize.Text = "Size(words):";

			this.textBoxSize = new TextBox();
			this.Controls.Add(textBoxSize);
			this.textBoxSize.Name = "textBoxSize";
			this.textBoxSize.Location = new System.Drawing.Point(130, 77);
			this.textBoxSize.Size = new System.Drawing.Size(40, 20);
			this.textBoxSize.MaxLength = 1;
			this.textBoxSize.TabIndex = 1;
			this.textBoxSize.Text = "8";
			this.textBoxSize.TextChanged += new EventHandler(poll_TextChanged);

			this.textBoxData = Panel_BOOT2_WRITE.AddWordBoxes(this, true, null);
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
