namespace Alteza
{
    partial class Panel_BOOT_START
    {
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-START (Start from internal memory or NOR Flash)";

            //
            // labelStartAddr 
            //
            this.labelStartAddr = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelStartAddr);
            this.labelStartAddr.Name = "labelStartAddr";
            this.labelStartAddr.Location = new System.Drawing.Point(19, 57);
            this.labelStartAddr.AutoSize = true;
            this.labelStartAddr.Text = "Start Address(HEX):";

            //
            // textBoxStartAddr
            //
            this.textBoxStartAddr = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxStartAddr);
            this.textBoxStartAddr.Name = "textBoxStartAddr";
            this.textBoxStartAddr.Location = new System.Drawing.Point(145, 54);
            this.textBoxStartAddr.Size = new System.Drawing.Size(70, 20);
            this.textBoxStartAddr.TabStop = true;
            this.textBoxStartAddr.TabIndex = 0;
            this.textBoxStartAddr.Text = "0";
            this.textBoxStartAddr.TextChanged += new System.EventHandler(this.textBoxUInt32Hex_TextChanged);
        }
    }
}
