/*
 * Builds a BOOT2_FLSOTPLOCK command for one flash sector or the whole chip. It reuses
 * Panel_BOOT_VALIFLASHERASE.EraseCmd, passing the lock command, the address box and the chip-lock
 * box. Ticking chip lock greys out the address and republishes the rebuilt message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
    {
    unsafe public class Panel_BOOT2_FLSOTPLOCK : Panel_Binary_Message
        {        
        Label labelAddress;
        TextBox textBoxAddress;
        CheckBox checkBoxChipLock;

		//--------------------------------
		// Constructor
		public Panel_BOOT2_FLSOTPLOCK()
			{
			bool success = false;

			try {
				InitializeComponent();
				// Send is offered at once, with the address preset to 0000.
				p_CanSet = true;
				success = true; }

			finally
				{ if (!success) { this.Dispose(true); } }
		}
		
		//--------------------------------
        //-------------------------------- 
        public new void InitializeComponent()
            {
    
			toolStripLabelMsgName.Text = "BOOT-FLSOTPLOCK (Validate Flash lock)";
	  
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
			textBoxAddress.Text = "0000";
			textBoxAddress.MaxLength = 8;

			textBoxAddress.TextChanged += textBoxUInt32Hex_TextChanged;

			//
			// checkBoxChipLock
			//
			checkBoxChipLock = new System.Windows.Forms.CheckBox();
			this.Controls.Add(checkBoxChipLock);
			checkBoxChipLock.Name = "checkBoxChipLock";
			checkBoxChipLock.Location = new System.Drawing.Point(19, 54);
			checkBoxChipLock.AutoSize = true;
			checkBoxChipLock.TabStop = true;
			checkBoxChipLock.TabIndex = 1;
			checkBoxChipLock.Text = "Chip lock";
			checkBoxChipLock.Checked = false;
			checkBoxChipLock.CheckStateChanged += checkBoxChipLock_CheckStateChanged;      
           
			}


		
		//-------------------
		public override byte[] GetSetMsg()
			{
			return Panel_BOOT_VALIFLASHERASE.EraseCmd(FUR_CMD_NAME.BOOT2_FLSOTPLOCK, textBoxAddress, checkBoxChipLock);
			}

		//-------------------
		public void checkBoxChipLock_CheckStateChanged(Object sender, EventArgs e)
			{
			// Address entry is disabled while chip lock is ticked and re-enabled when it is
			// cleared; the event then carries the message built for that state.
			labelAddress.Enabled = (checkBoxChipLock.Checked == true) ? false : true;
			textBoxAddress.Enabled = (checkBoxChipLock.Checked == true) ? false : true;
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
        } // End of class Panel_BOOT2_FLSOTPLOCK
    } // End of namespace
