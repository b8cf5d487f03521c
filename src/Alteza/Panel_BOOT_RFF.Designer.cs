namespace Alteza
{
	partial class Panel_BOOT_RFF
	{
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-RFF (Set RF frequency)";

            //
            // labelRF
            //
            System.Windows.Forms.Label labelRF = new System.Windows.Forms.Label();
            this.Controls.Add(labelRF);
            labelRF.Name = "labelRF";
            labelRF.Location = new System.Drawing.Point(19, 57);
            labelRF.AutoSize = true;
            labelRF.Text = "RF frequency (MHz):";

            //
            // textBoxRF
            //
            this.textBoxRF = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxRF);
            this.textBoxRF.Name = "textBoxRF";
            this.textBoxRF.Location = new System.Drawing.Point(140, 54);
            this.textBoxRF.Size = new System.Drawing.Size(60, 17);
            this.textBoxRF.TabStop = true;
            this.textBoxRF.TabIndex = 0;
            this.textBoxRF.Text = "16";
            this.textBoxRF.MaxLength = 3;
            this.textBoxRF.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
        }

        #region Windows Form Designer generated fields
        private System.Windows.Forms.TextBox textBoxRF;
        #endregion
	}
}
