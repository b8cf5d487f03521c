/*
 * Sends BOOT2_RUN with a start address typed in hex and no data block; Send is enabled from
 * construction.
 */
using System.Windows.Forms;

namespace Alteza
    {
    unsafe public partial class Panel_BOOT2_RUN : Panel_Binary_Message
        {
		Label labelStartAddr;
        /// <summary>
        /// Preset to 90000000, the same default as the firmware panel's flash address; hex, at most
        /// 8 digits.
        /// </summary>
        TextBox textBoxStartAddr;
		


		 //--------------------------------       
			 // Constructor
			 public Panel_BOOT2_RUN()	
				 {		
				 bool success = false;

				 try {
						 InitializeComponent();
						 p_CanSet = true;
						 success = true;
					 }

				 finally
					 { if(!success) { this.Dispose(true); } }
				 }

        //-----------------------------------
        // Payload: the start address, 32-bit.
        public override byte[] GetSetMsg()
            {
            // The parsed start address is passed as the address argument of CreateCmd, with null
            // for data.
            return CreateCmd(FUR_CMD_NAME.BOOT2_RUN, PanelFields.UInt32Hex(textBoxStartAddr), null);
            }

        //-----------------------------------
        public void InitializeComponent()
            {
            toolStripLabelMsgName.Text = "BOOT2-RUN (Run from address)";

            labelStartAddr = new Label();
            this.Controls.Add(labelStartAddr);
            labelStartAddr.Name = "labelStartAddr";
            labelStartAddr.Location = new System.Drawing.Point(19, 57);
            labelStartAddr.AutoSize = true;
            labelStartAddr.Text = "Start Address(HEX):";

            textBoxStartAddr = new TextBox();
            this.Controls.Add(textBoxStartAddr);
            textBoxStartAddr.Name = "textBoxStartAddr";
            textBoxStartAddr.Location = new System.Drawing.Point(145, 54);
            textBoxStartAddr.Size = new System.Drawing.Size(70, 20);
            textBoxStartAddr.TabStop = true;
            textBoxStartAddr.TabIndex = 0;
            textBoxStartAddr.Text = "90000000";
            textBoxStartAddr.MaxLength = 8;
            textBoxStartAddr.TextChanged += new System.EventHandler(textBoxUInt32Hex_TextChanged);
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
        		
        }

    }
