/*
 * Panel for the BOOT2_SPIFLSERASE set message: a hex sector address box and a Chip erase check box
 * both go to Panel_BOOT_VALIFLASHERASE.EraseCmd, which builds the packet. Ticking Chip erase greys
 * out the address row and announces the message again.
 */
using System;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_BOOT2_SPIFLSERASE : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.TextBox textBoxAddress;
		private System.Windows.Forms.CheckBox checkBoxChipErase;

		public Panel_BOOT2_SPIFLSERASE()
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

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT-VALIFLASHERASE (Validate Flash erase)";
			// labelAddress
			this.labelAddress = new System.Windows.Forms.Label();
			this.Controls.Add(labelAddress);
			this.labelAddress.Name = "labelAddress";
			this.labelAddress.Location = new System.Drawing.Point(19, 80);
			this.labelAddress.AutoSize = true;
			this.labelAddress.Text = "Sector address on flash(HEX):";

			// textBoxAddress
			this.textBoxAddress = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxAddress);
			this.textBoxAddress.Name = "textBoxAddress";
			this.textBoxAddress.Location = new System.Drawing.Point(200, 77);
			this.textBoxAddress.Size = new System.Drawing.Size(70, 20);
			this.textBoxAddress.TabStop = true;
			this.textBoxAddress.TabIndex = 0;
			this.textBoxAddress.Text = "0000";
			this.textBoxAddress.MaxLength = 8;
			// checkBoxChipErase
			this.checkBoxChipErase = new System.Windows.Forms.CheckBox();
			this.Controls.Add(checkBoxChipErase);
			this.checkBoxChipErase.Name = "checkBoxChipErase";
			this.checkBoxChipErase.Location = new System.Drawing.Point(19, 54);
			this.checkBoxChipErase.AutoSize = true;
			this.checkBoxChipErase.TabStop = true;
			this.checkBoxChipErase.TabIndex = 1;
			this.checkBoxChipErase.Text = "Chip erase";
			this.checkBoxChipErase.Checked = false;
			// Add Events
			this.textBoxAddress.TextChanged += new EventHandler(textBoxUInt32Hex_TextChanged);
			this.checkBoxChipErase.CheckStateChanged += new EventHandler(checkBoxChipErase_CheckStateChanged);
		}

		/// <summary>
		/// Runs on each check change. The address row is enabled only while Chip erase is clear,
		/// and the rebuilt message is raised at once so listeners see the new payload.
		/// </summary>
		public void checkBoxChipErase_CheckStateChanged(object sender, EventArgs e)
		{
			var flag = !this.checkBoxChipErase.Checked;
			this.labelAddress.Enabled = flag;
			flag = !this.checkBoxChipErase.Checked;
			this.textBoxAddress.Enabled = flag;
			this.raise_PacketChangedEvent(GetSetMsg(), true);
		}

		public override byte[] GetSetMsg()
		{
			return Panel_BOOT_VALIFLASHERASE.EraseCmd(FUR_CMD_NAME.BOOT2_SPIFLSERASE, textBoxAddress, checkBoxChipErase);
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
