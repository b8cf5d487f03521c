using System.Windows.Forms;

namespace Alteza
    {
    public unsafe class Panel_BOOT2_SPIFLSID : Panel_Binary_Message
        {
		ComboBox comboBoxAddress;

		TextBox textBoxManuID;
		TextBox textBoxDeviceID;
		TextBox textBoxCapacity;

        //-------------------------------------------
        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
            {
            // Only the SPI flash ID reply is decoded; other packet types return early so replies
            // meant for other panels never overwrite these boxes.
            if (packettype != FUR_CMD_NAME.SPIFLSID_REC)
				return ;
			
			int data;
			
			// Payload bytes 0, 1 and 2 fill the manufacturer, device and capacity boxes in
			// uppercase hex with no padding, so 0x0E shows as "E".
			data = *(payload + 0);
			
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
                    // Base disposal sits in a finally block so a thread abort cannot interrupt it
                    // partway.
                    base.Dispose(true);
                    }
                }
            else base.Dispose(false);
            }
        } // End of class Panel_BOOT2_SPIFLSID
    } // End of namespace Alteza
