namespace Alteza
{
    partial class Panel_BOOT_UART
    {
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-UART (Set UART baud rate)";

            //
            // labelBaudrate
            //
            System.Windows.Forms.Label labelBaudrate = new System.Windows.Forms.Label();
            this.Controls.Add(labelBaudrate);
            labelBaudrate.Name = "labelBaudrate";
            labelBaudrate.Location = new System.Drawing.Point(19, 57);
            labelBaudrate.AutoSize = true;
            labelBaudrate.Text = "Baud rate:";

            //
            // comboBoxBaudrate
            //
            this.comboBoxBaudrate = new System.Windows.Forms.ComboBox();
            this.Controls.Add(this.comboBoxBaudrate);
            this.comboBoxBaudrate.Name = "comboBoxBaudrate";
            this.comboBoxBaudrate.Location = new System.Drawing.Point(140, 54);
            this.comboBoxBaudrate.Size = new System.Drawing.Size(90, 21);
            this.comboBoxBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBaudrate.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200", "230400", "460800", "921600" });
            this.comboBoxBaudrate.TabStop = true;
            this.comboBoxBaudrate.TabIndex = 0;
            this.comboBoxBaudrate.SelectedIndex = 4;
            this.comboBoxBaudrate.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
        }

        #region Windows Form Designer generated fields
        private System.Windows.Forms.ComboBox comboBoxBaudrate;
        #endregion
    }
}
