/*
 * Builds a BOOT2_FLSOTPERASE command for one flash sector or the whole chip. It goes through the
 * shared Panel_BOOT_VALIFLASHERASE.EraseCmd, passing the address box and the chip-erase box.
 * Ticking the box greys out the address and republishes the rebuilt message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
    {
    unsafe public class Panel_BOOT2_FLSOTPERASE: Panel_Binary_Message
        {		
        Label labelAddress;
        TextBox textBoxAddress;
        CheckBox checkBoxChipErase;

		//--------------------------------
		// Constructor
		public Panel_BOOT2_FLSOTPERASE()
			{
			bool success = false;

			try {
				InitializeComponent();
				// Send is offered from construction, with the address box preset to 0.
				p_CanSet = true;
				success = true; }

			finally
				{ if (!success) { this.Dispose(true); } }
			}

		//--------------------------------
		//-------------------------------- 
		public new void InitializeComponent()
			{
    
			toolStripLabelMsgName.Text = "BOOT-FLSOTPERASE (Validate Flash erase)";
	  
			//
			// labelAddress
			//
			this.labelAddress = new System.Windows.Forms.Label();
			this.Controls.Add(this.labelAddress);
			labelAddress.Name = "labelAddress";
			labelAddress.Location = new System.Drawing.Point(19, 80);
			labelAddress.AutoSize = true;
			labelAddress.Text = "Sector address on flash(HEX):";
			//
			// textBoxAddress
			//
			textBoxAddress = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxAddress);
			textBoxAddress.Name = "textBoxAddress";
			textBoxAddress.Location = new System.Drawing.Point(200, 77);
			textBoxAddress.Size = new System.Drawing.Size(70, 20);
			textBoxAddress.TabStop = true;
			textBoxAddress.TabIndex = 0;
			textBoxAddress.Text = "0";
			textBoxAddress.MaxLength = 8;

			textBoxAddress.TextChanged += textBoxUInt32Hex_TextChanged;
			//
			// checkBoxChipErase
			//
			checkBoxChipErase = new System.Windows.Forms.CheckBox();
			this.Controls.Add(checkBoxChipErase);
			checkBoxChipErase.Name = "checkBoxChipErase";
			checkBoxChipErase.Location = new System.Drawing.Point(19, 54);
			checkBoxChipErase.AutoSize = true;
			checkBoxChipErase.TabStop = true;
			checkBoxChipErase.TabIndex = 1;
			checkBoxChipErase.Text = "Chip erase";
			checkBoxChipErase.Checked = false;
			checkBoxChipErase.CheckStateChanged += checkBoxChipErase_CheckStateChanged;

			}

		//-------------------
		public override byte[] GetSetMsg()
			{
			return Panel_BOOT_VALIFLASHERASE.EraseCmd(FUR_CMD_NAME.BOOT2_FLSOTPERASE, textBoxAddress, checkBoxChipErase);
			}

		//-------------------
		public void checkBoxChipErase_CheckStateChanged(Object sender, EventArgs e)
			{
			// Address entry is disabled while chip erase is ticked and re-enabled when it is
			// cleared; the packet-changed event then carries the message built for the new state.
			labelAddress.Enabled = (checkBoxChipErase.Checked == true) ? false : true;
			textBoxAddress.Enabled = (checkBoxChipErase.Checked == true) ? false : true;
			raise_PacketChangedEvent(GetSetMsg(), true);
			}

        //-----------------------------------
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

        } // End of class Panel_BOOT2_FLSOTPERASE

    }// End of namespace
