/*
 * Reads a SPI flash's identity. Polling sends BOOT2_SPIFLSID with the address picked from a fixed
 * two-entry list. The first three payload bytes of the reply are shown as manufacturer ID, device
 * ID and capacity. It polls on demand only, with auto-poll off, and AddIdBox builds the three
 * read-only result rows.
 */
using System.Windows.Forms;

namespace Alteza
    {
    public unsafe class Panel_BOOT2_SPIFLSID : Panel_Binary_Message
        {
		/// <summary>
		/// Drop-down list only, so SelectedItem is always one of the two hex strings.
		/// </summary>
		ComboBox comboBoxAddress;

		TextBox textBoxManuID;
		TextBox textBoxDeviceID;
		TextBox textBoxCapacity;

        //-------------------------------------------
        // Constructor
        public Panel_BOOT2_SPIFLSID()
            {
            bool success = false;

            try {
                InitializeComponent();
                // Chosen after the items exist; this also fires the change handler wired in
                // InitializeComponent.
                comboBoxAddress.SelectedIndex = 0;
                p_CanPoll = true;
                p_AutoPoll = false;
                success = true; }

            finally
                { if (!success) { this.Dispose(true); } }
            }

        //-------------------------------------------
        // Payload: the ID read address chosen in the combo.
        public override byte[] GetPollMsg()
            {
            // Parses the selected string as hex: "000001" gives 1.
            return CreateCmd(FUR_CMD_NAME.BOOT2_SPIFLSID, System.Convert.ToUInt32((string)comboBoxAddress.SelectedItem, 16), null);
            }

        //-------------------------------------------
        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
            {
            // Replies to other commands leave the boxes unchanged.
            if (packettype != FUR_CMD_NAME.BOOT2_SPIFLSID)
				return ;
			
			int data;
			
			data = *(payload + 0);
			
			// Shown in uppercase hex without padding, so 0x0F reads F and 0xC2 reads C2.
			textBoxManuID.Text = data.ToString ("X");		
			
			data = *(payload + 1);
			
			textBoxDeviceID.Text = data.ToString ("X");			
			
			data = *(payload + 2);
			
			textBoxCapacity.Text = data.ToString ("X");
			
			}

        //--------------------------------------
        //--------------------------------------
        //--------------------------------------
        public new void InitializeComponent()
            {
            toolStripLabelMsgName.Text = "BOOT2-SPIFLSID (Read SPI flash ID)";

            Label labelAddress = new Label();
            this.Controls.Add(labelAddress);
            labelAddress.Name = "labelAddress";
            labelAddress.Location = new System.Drawing.Point(19, 57);
            labelAddress.AutoSize = true;
            labelAddress.Text = "Address(HEX):";

            comboBoxAddress = new ComboBox();
            this.Controls.Add(comboBoxAddress);
            comboBoxAddress.Name = "comboBoxAddress";
            comboBoxAddress.Location = new System.Drawing.Point(160, 54);
            comboBoxAddress.Size = new System.Drawing.Size(80, 21);
            comboBoxAddress.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAddress.Items.AddRange(new object[] { "000000", "000001" });
            comboBoxAddress.TabIndex = 0;
            comboBoxAddress.SelectedIndexChanged += poll_TextChanged;

            textBoxManuID = AddIdBox("Manufacturer ID(HEX):", 84);
            textBoxDeviceID = AddIdBox("Device ID(HEX):", 111);
            textBoxCapacity = AddIdBox("Capacity(HEX):", 138);
			}

        //--------------------------------------
        // A read-only result row.
        TextBox AddIdBox(string text, int y)
            {
            Label label = new Label();
            this.Controls.Add(label);
            label.Location = new System.Drawing.Point(19, y + 3);
            label.AutoSize = true;
            label.Text = text;

            TextBox box = new TextBox();
            this.Controls.Add(box);
            box.Location = new System.Drawing.Point(160, y);
            box.Size = new System.Drawing.Size(50, 20);
            // Read-only, but kept on the Window background rather than the grey read-only look.
            box.ReadOnly = true;
            box.BackColor = System.Drawing.SystemColors.Window;
            return box;
            }

        //--------------------------------------
        //--------------------------------------
         [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
         [System.Security.SecurityCritical]
        protected override void Dispose(bool b)
            {
            if (b)
                {
                try { }
                finally
                    {
                    base.Dispose(true);
                    }
                }
            else base.Dispose(false);
            }
        } // End of class Panel_BOOT2_SPIFLSID
    } // End of namespace Alteza
