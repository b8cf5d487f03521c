/*
 * Reads and sets the level of one GPIO pin, 0 to 55, reached through a hex ccport address.
 * GetPollMsg sends the pin and ccport, and GetSetMsg adds the chosen level and a hex attribute.
 * PacketReceived copies a reply's pin and level back into the combo and the On/Off buttons. Every
 * input control is wired to a change handler, so edits and received values both raise it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
    {
    public unsafe class Panel_BOOT2_VALIGPIO : Panel_Binary_Message
        {
        Label labelTextCcport;
         TextBox textCcport;
		 
		Label labelGPIONum;
		ComboBox comboBoxGPIONum;
		
		RadioButton radioButtonOn;
        RadioButton radioButtonOff;
        
		
		Label labelTextAttribute;
         TextBox textAttribute;

		//--------------------------------
        // Constructor
        public Panel_BOOT2_VALIGPIO()
            {
			bool success = false;

            try {
            InitializeComponent();
			// Fills the list with 0 to 55 inclusive, 56 entries, so SelectedIndex equals the pin
			// number.
			int i = 0;
            do
                {
                comboBoxGPIONum.Items.Add(i);
				i++;
                } while (i <= 55);

           // Selecting after filling also fires Control_ValueChanged, wired in
           // InitializeComponent.
           comboBoxGPIONum.SelectedIndex = 0;
            p_CanPoll = true;
            p_CanSet = true;
            p_AutoPoll = false;
                success = true; }

            finally
                { if (!success) { this.Dispose(true); } }
            }

        //-------------------------------
		// Payload: the pin number, then the ccport address.
		public override byte[] GetPollMsg()
            {
            // Five bytes: pin at 0, ccport at 1 to 4 in BitConverter's host byte order.
            byte[] payload = new byte[5];
            payload[0] = (byte)comboBoxGPIONum.SelectedIndex;
            BitConverter.GetBytes(PanelFields.UInt32Hex(textCcport)).CopyTo(payload, 1);
            return FurPacket.Build(FUR_CMD_NAME.BOOT2_VALIGPIO, payload);
            }

        //-------------------------------
		// Payload: pin number and level (1 On, 0 Off) as the reply, then ccport and attribute.
		public override byte[] GetSetMsg()
            {
            // Ten bytes: pin, level, then ccport at 2 to 5 and attribute at 6 to 9, both in host
            // byte order.
            byte[] payload = new byte[10];
            payload[0] = (byte)comboBoxGPIONum.SelectedIndex;
            payload[1] = (byte)(radioButtonOn.Checked ? 1 : 0);
            BitConverter.GetBytes(PanelFields.UInt32Hex(textCcport)).CopyTo(payload, 2);
            BitConverter.GetBytes(PanelFields.UInt32Hex(textAttribute)).CopyTo(payload, 6);
            return FurPacket.Build(FUR_CMD_NAME.BOOT2_VALIGPIO, payload);
            }

        //------------------------------- 
		// This method receives a Telemetry response message - 
		//    if the command was a Report message.
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
            {
            // Any packet type is accepted; only the first two bytes are read.
            if (payloadLen < 2)
                return;
				
				byte data;
                

                data = *(payload + 0);
                // A pin of 56 or more is ignored, level included.
                if (data < comboBoxGPIONum.Items.Count)
                    {
                  comboBoxGPIONum.SelectedIndex = data;
                    int value_base;
                    // Any non-zero level counts as On: {3, 7} selects pin 3 and On, and {3, 0}
                    // selects pin 3 and Off.
                    data = *(payload + 1);
                 value_base = (data == 0) ? 0 : 1;
                     byte value;
                     value = (byte)value_base;
                     radioButtonOn.Checked = (value != 0) ? true : false;                   
					
					data = *(payload + 1);
                     value = (byte)((data == 0) ? 1 : 0);
                     radioButtonOff.Checked = (value != 0) ? true : false;
					
					}
				
				}

        //----------------------------------
        public new void InitializeComponent()
            {
            toolStripLabelMsgName.Text = "BOOT2-VALIGPIO (Validate GPIO)";
			
			labelTextCcport = new System.Windows.Forms.Label();
            textCcport = new System.Windows.Forms.TextBox();
			
			labelGPIONum = new System.Windows.Forms.Label();
            comboBoxGPIONum = new System.Windows.Forms.ComboBox();
			
			radioButtonOn = new System.Windows.Forms.RadioButton();
            radioButtonOff = new System.Windows.Forms.RadioButton();
			
			labelTextAttribute = new System.Windows.Forms.Label();
            textAttribute = new System.Windows.Forms.TextBox();


            this.Controls.Add(labelTextCcport);
            this.Controls.Add(textCcport);

            this.Controls.Add(labelGPIONum);
            this.Controls.Add(comboBoxGPIONum);

            // Off first, so it lies above On: mono keeps an AutoSize radio button at its default
            // width, and On's would cover Off.
            this.Controls.Add(radioButtonOff);
            this.Controls.Add(radioButtonOn);
			
			this.Controls.Add(labelTextAttribute);
            this.Controls.Add(textAttribute);



            labelTextCcport.Name = "labelTextCcport";
            labelTextCcport.Location = new System.Drawing.Point(19, 57);
            labelTextCcport.AutoSize = true;
            labelTextCcport.Text = "Ccport:(H)";
			
			textCcport.Name = "textCcport";
            textCcport.Location = new System.Drawing.Point(105, 57);
            textCcport.Size = new System.Drawing.Size(100, 20);
            textCcport.TabStop = true;
            textCcport.TabIndex = 0;
            textCcport.Text = "C0000000";
			
			labelGPIONum.Name = "labelGPIONum";
            labelGPIONum.Location = new System.Drawing.Point(19, 90);
            labelGPIONum.AutoSize = true;
            labelGPIONum.Text = "GPIO Number:";
			
			comboBoxGPIONum.Name = "comboBoxGPIONum";
            comboBoxGPIONum.Location = new System.Drawing.Point(105, 90);
            comboBoxGPIONum.Size = new System.Drawing.Size(50, 20);
            comboBoxGPIONum.TabStop = true;
            comboBoxGPIONum.TabIndex = 0;
            comboBoxGPIONum.DropDownStyle = ComboBoxStyle.DropDownList;
			
			radioButtonOn.Name = "radioButtonOn";
            radioButtonOn.Location = new System.Drawing.Point(30, 120);
            radioButtonOn.AutoSize = true;
            radioButtonOn.TabStop = true;
            radioButtonOn.TabIndex = 1;
            radioButtonOn.Text = "On";
            radioButtonOn.Checked = true;
			
			radioButtonOff.Name = "radioButtonOff";
            radioButtonOff.Location = new System.Drawing.Point(105, 120);
            radioButtonOff.AutoSize = true;
            radioButtonOff.TabStop = true;
            radioButtonOff.TabIndex = 2;
            radioButtonOff.Text = "Off";
            radioButtonOff.Checked = false;
			
			labelTextAttribute.Name = "labelTextAttribute";
            labelTextAttribute.Location = new System.Drawing.Point(19, 150);
            labelTextAttribute.AutoSize = true;
            labelTextAttribute.Text = "Attribute:(H)";
			
			textAttribute.Name = "textAttribute";
            textAttribute.Location = new System.Drawing.Point(105, 150);
            textAttribute.Size = new System.Drawing.Size(50, 20);
            textAttribute.TabStop = true;
            textAttribute.TabIndex = 0;
            textAttribute.Text = "00";
			
       
			textCcport.MaxLength = 8;
            textAttribute.MaxLength = 8;
			
			 comboBoxGPIONum.SelectedIndexChanged += Control_ValueChanged ;
            radioButtonOn.CheckedChanged += Control_ValueChanged ;
            radioButtonOff.CheckedChanged += Control_ValueChanged ;
            textCcport.TextChanged += textBoxUInt32Hex_TextChanged ;
            textAttribute.TextChanged += Control_ValueChanged ;
				
			}

        //-------------------------------------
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

        } // End of class Panel_BOOT2_VALIGPIO

    } // End of namespace
