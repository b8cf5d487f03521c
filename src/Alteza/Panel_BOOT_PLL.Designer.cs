namespace Alteza
{
    partial class Panel_BOOT_PLL
    {
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-PLL (Set PLL multiplier/divider)";

            //
            // labelMultiplier
            //
            System.Windows.Forms.Label labelMultiplier = new System.Windows.Forms.Label();
            this.Controls.Add(labelMultiplier);
            labelMultiplier.Name = "labelMultiplier";
            labelMultiplier.Location = new System.Drawing.Point(19, 57);
            labelMultiplier.AutoSize = true;
            labelMultiplier.Text = "Multiplier:";

            //
            // textBoxMultiplier
            //
            this.textBoxMultiplier = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxMultiplier);
            this.textBoxMultiplier.Name = "textBoxMultiplier";
            this.textBoxMultiplier.Location = new System.Drawing.Point(140, 54);
            this.textBoxMultiplier.Size = new System.Drawing.Size(60, 17);
            this.textBoxMultiplier.TabStop = true;
            this.textBoxMultiplier.TabIndex = 0;
            this.textBoxMultiplier.Text = "10";
            this.textBoxMultiplier.MaxLength = 3;

            //
            // labelDivider
            //
            System.Windows.Forms.Label labelDivider = new System.Windows.Forms.Label();
            this.Controls.Add(labelDivider);
            labelDivider.Name = "labelDivider";
            labelDivider.Location = new System.Drawing.Point(19, 80);
            labelDivider.AutoSize = true;
            labelDivider.Text = "Divider:";

            //
            // textBoxDivider
            //
            this.textBoxDivider = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxDivider);
            this.textBoxDivider.Name = "textBoxDivider";
            this.textBoxDivider.Location = new System.Drawing.Point(140, 77);
            this.textBoxDivider.Size = new System.Drawing.Size(60, 17);
            this.textBoxDivider.TabStop = true;
            this.textBoxDivider.TabIndex = 1;
            this.textBoxDivider.Text = "1";
            this.textBoxDivider.MaxLength = 3;

            this.textBoxMultiplier.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxDivider.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
        }

        #region Windows Form Designer generated fields
        private System.Windows.Forms.TextBox textBoxMultiplier;
        private System.Windows.Forms.TextBox textBoxDivider;
        #endregion
    }
}
