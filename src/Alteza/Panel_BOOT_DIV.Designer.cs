namespace Alteza
{
    partial class Panel_BOOT_DIV
    {
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-DIV (Set DIV system/peripheral divider)";

            //
            // labelSysDivider 
            //
            this.labelSysDivider = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelSysDivider);
            this.labelSysDivider.Name = "labelSysDivider";
            this.labelSysDivider.Location = new System.Drawing.Point(19, 57);
            this.labelSysDivider.AutoSize = true;
            this.labelSysDivider.Text = "System divider:";

            //
            // textBoxSysDivider
            //
            this.textBoxSysDivider = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxSysDivider);
            this.textBoxSysDivider.Name = "textBoxSysDivider";
            this.textBoxSysDivider.Location = new System.Drawing.Point(140, 54);
            this.textBoxSysDivider.Size = new System.Drawing.Size(60, 17);
            this.textBoxSysDivider.TabStop = true;
            this.textBoxSysDivider.TabIndex = 0;
            this.textBoxSysDivider.Text = "2";
            this.textBoxSysDivider.MaxLength = 2;


            //
            // labelPeriDivider 
            //
            this.labelPeriDivider = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelPeriDivider);
            this.labelPeriDivider.Name = "labelPeriDivider";
            this.labelPeriDivider.Location = new System.Drawing.Point(19, 80);
            this.labelPeriDivider.AutoSize = true;
            this.labelPeriDivider.Text = "Peripheral divider:";

            //
            // textBoxPeriDivider
            //
            this.textBoxPeriDivider = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxPeriDivider);
            this.textBoxPeriDivider.Name = "textBoxPeriDivider";
            this.textBoxPeriDivider.Location = new System.Drawing.Point(140, 77);
            this.textBoxPeriDivider.Size = new System.Drawing.Size(60, 17);
            this.textBoxPeriDivider.TabStop = true;
            this.textBoxPeriDivider.TabIndex = 1;
            this.textBoxPeriDivider.Text = "3";
            this.textBoxPeriDivider.MaxLength = 2;

            //
            // TextChanged
            //

            this.textBoxSysDivider.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxPeriDivider.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            
        }
    }
}
