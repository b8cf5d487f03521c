using System;

namespace Alteza
{
    partial class Panel_BOOT_VALIFLASHID
    {
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-VALIDFLASHID (Validate Flash ID)";

            //
            // labelManID 
            //
            this.labelManID = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelManID);
            this.labelManID.Name = "labelManID";
            this.labelManID.Location = new System.Drawing.Point(19, 57);
            this.labelManID.AutoSize = true;
            this.labelManID.Text = "Manufacturer ID(HEX):";

            //
            // textBoxManID
            //
            this.textBoxManID = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxManID);
            this.textBoxManID.Name = "textBoxManID";
            this.textBoxManID.Location = new System.Drawing.Point(155, 54);
            this.textBoxManID.Size = new System.Drawing.Size(50, 20);
            this.textBoxManID.TabStop = true;
            this.textBoxManID.TabIndex = 0;
            this.textBoxManID.Text = "0";
            this.textBoxManID.MaxLength = 4;
            this.textBoxManID.ReadOnly = true;
            this.textBoxManID.BackColor = System.Drawing.SystemColors.Window;

            //
            // labelDevID 
            //
            this.labelDevID = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelDevID);
            this.labelDevID.Name = "labelDevID";
            this.labelDevID.Location = new System.Drawing.Point(19, 80);
            this.labelDevID.AutoSize = true;
            this.labelDevID.Text = "Device ID(HEX):";

            //
            // textBoxDevID
            //
            this.textBoxDevID = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxDevID);
            this.textBoxDevID.Name = "textBoxDevID";
            this.textBoxDevID.Location = new System.Drawing.Point(155, 77);
            this.textBoxDevID.Size = new System.Drawing.Size(50, 20);
            this.textBoxDevID.TabStop = true;
            this.textBoxDevID.TabIndex = 1;
            this.textBoxDevID.Text = "0";
            this.textBoxDevID.MaxLength = 4;
            this.textBoxDevID.ReadOnly = true;
            this.textBoxDevID.BackColor = System.Drawing.SystemColors.Window;

        }

        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            if (payloadLen >= 4)
            {
                uint ManID = *(ushort*)(payload) & 0xffffU;
                uint DevID = *(ushort*)(payload + 2) & 0xffffU;

                this.textBoxManID.Text = Convert.ToString(ManID, 16).ToUpper().PadLeft(4, '0');
                this.textBoxDevID.Text = Convert.ToString(DevID, 16).ToUpper().PadLeft(4, '0');
            }
        }
    }
}
