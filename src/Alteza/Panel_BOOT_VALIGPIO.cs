/*
 * Message panel for the BOOT_VALIGPIO command. The constructor builds the controls and offers pin
 * numbers 0 to 32. A poll sends the chosen pin, and a set sends the pin plus an on/off byte. A
 * reply of at least two bytes selects that pin and sets the radio buttons. Changes to the pin box
 * or either button call Control_ValueChanged.
 */
using System;
using System.Windows.Forms;

namespace Alteza
{
    public class Panel_BOOT_VALIGPIO : Panel_Binary_Message
    {
        Label labelGPIONum;
        ComboBox comboBoxGPIONum;
        RadioButton radioButtonOn;
        RadioButton radioButtonOff;

        public Panel_BOOT_VALIGPIO()
        {
            InitializeComponent();
            
            // Add items in the number boxes
            for (int i = 0; i <= 32; i++)
            {
                // The items are the integers 0 to 32, 33 in all, so SelectedIndex equals the pin
                // number; both message builders rely on this when they cast SelectedIndex to a
                // byte.
                comboBoxGPIONum.Items.Add(i);
            }            
            comboBoxGPIONum.SelectedIndex = 0;

            p_CanPoll = true;
            p_CanSet = true;
            p_AutoPoll = false;
        }

        /// <summary>
        /// Payload: the pin number.
        /// </summary>
        public override byte[] GetPollMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.BOOT_VALIGPIO, new byte[] { (byte)comboBoxGPIONum.SelectedIndex });
        }

        /// <summary>
        /// Payload: the pin number, then 1 for On or 0 for Off, as the reply.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.BOOT_VALIGPIO, new byte[] { (byte)comboBoxGPIONum.SelectedIndex, (byte)(radioButtonOn.Checked ? 1 : 0) });
        }

        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {

            // Replies shorter than two bytes are ignored, and the controls keep their values.
            if (payloadLen >= 2 * sizeof(Byte))
            {
                Byte GPIONum;
                Byte Value;

                GPIONum = *(Byte*)payload;
                // A pin number of 33 or more is not in the list, so the whole reply is dropped;
                // for example, a first byte of 40 changes nothing.
                if (GPIONum < comboBoxGPIONum.Items.Count)
                {
                    // Setting SelectedIndex raises SelectedIndexChanged, which goes to
                    // Control_ValueChanged as wired in InitializeComponent.
                    comboBoxGPIONum.SelectedIndex = GPIONum;

                    // Any nonzero second byte counts as On, and Off is then written as the
                    // opposite, so both buttons always match the reply.
                    Value = (byte)(*(Byte*)(payload + 1 * sizeof(Byte)) == 0 ? 0 : 1);
                    radioButtonOn.Checked = (Value != 0);

                    Value = (byte)(*(Byte*)(payload + 1 * sizeof(Byte)) == 0 ? 1 : 0);
                    radioButtonOff.Checked = (Value != 0);
                }

            }
        }

        public void InitializeComponent()
        {
          this.toolStripLabelMsgName.Text = "BOOT-VALIGPIO (Validate GPIO)";
          
          labelGPIONum = new Label();
          comboBoxGPIONum = new ComboBox();
          this.Controls.Add(labelGPIONum);
          this.Controls.Add(comboBoxGPIONum);

          // 
          // labelGPIONum
          // 
          this.labelGPIONum.AutoSize = true;
          this.labelGPIONum.Location = new System.Drawing.Point(19, 57);
          this.labelGPIONum.Name = "labelGPIONum";
          this.labelGPIONum.Text = "GPIO Number:";

          // 
          // comboBoxGPIONum
          // 
          this.comboBoxGPIONum.Location = new System.Drawing.Point(100, 54);
          this.comboBoxGPIONum.Size = new System.Drawing.Size(50, 20);
          this.comboBoxGPIONum.Name = "comboBoxGPIONum";
          this.comboBoxGPIONum.TabStop = true;
          this.comboBoxGPIONum.TabIndex = 0;
          this.comboBoxGPIONum.DropDownStyle = ComboBoxStyle.DropDownList;

          // 
          // radioButtonOn
          // 
          radioButtonOn = new RadioButton();
          this.Controls.Add(radioButtonOn);
          this.radioButtonOn.AutoSize = true;
          this.radioButtonOn.Location = new System.Drawing.Point(30, 90);
          this.radioButtonOn.Name = "radioButtonOn";
          this.radioButtonOn.Text = "On";
          this.radioButtonOn.TabStop = true;
          this.radioButtonOn.TabIndex = 1;
          this.radioButtonOn.Checked = true;

          // 
          // radioButtonOff
          // 
          radioButtonOff = new RadioButton();
          this.Controls.Add(radioButtonOff);
          this.radioButtonOff.AutoSize = true;
          this.radioButtonOff.Location = new System.Drawing.Point(30, 120);
          this.radioButtonOff.Name = "radioButtonOff";
          this.radioButtonOff.Text = "Off";
          this.radioButtonOff.TabStop = true;
          this.radioButtonOff.TabIndex = 2;
          this.radioButtonOff.Checked = false;

          this.comboBoxGPIONum.SelectedIndexChanged += new EventHandler(this.Control_ValueChanged);

          this.radioButtonOn.CheckedChanged += new EventHandler(this.Control_ValueChanged);
          this.radioButtonOff.CheckedChanged += new EventHandler(this.Control_ValueChanged);
        }

    }
}
