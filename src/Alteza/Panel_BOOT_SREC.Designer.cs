namespace Alteza
{
	partial class Panel_BOOT_SREC
	{

		public void InitializeComponent()
		{
            this.toolStripLabelMsgName.Text = "BOOT-SREC (Send S-Record file)";

            //
            // labelFilePath 
            //
            this.labelFilePath = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelFilePath);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Location = new System.Drawing.Point(19, 57);
            this.labelFilePath.AutoSize = true;
            this.labelFilePath.Text = "Path: ";

            //
            // textBoxFilePath
            //
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxFilePath);
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.Location = new System.Drawing.Point(19, 80);
            this.textBoxFilePath.Size = new System.Drawing.Size(280, 17);
            this.textBoxFilePath.TabStop = true;
            this.textBoxFilePath.TabIndex = 0;
            this.textBoxFilePath.Text = "";
            this.textBoxFilePath.ReadOnly = true;
            this.textBoxFilePath.BackColor = System.Drawing.SystemColors.Window;

            //
            // buttonBrowse 
            //
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.Controls.Add(this.buttonBrowse);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Location = new System.Drawing.Point(59, 50);
            this.buttonBrowse.Size = new System.Drawing.Size(60, 25);
            this.buttonBrowse.TabStop = true;
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);

            
        }
	}
}
