namespace Alteza
{
    partial class Panel_BOOT_YMODEM
    {
        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "BOOT-YMODEM (Send file image to flash)";

            //
            // checkBoxCynoBootMaster 
            //
            this.checkBoxCynoBootMaster = new System.Windows.Forms.CheckBox();
            this.Controls.Add(this.checkBoxCynoBootMaster);
            this.checkBoxCynoBootMaster.Name = "checkBoxCynoBootMaster";
            this.checkBoxCynoBootMaster.Location = new System.Drawing.Point(20, 57);
            this.checkBoxCynoBootMaster.AutoSize = true;
            this.checkBoxCynoBootMaster.TabStop = true;
            this.checkBoxCynoBootMaster.TabIndex = 0;
            this.checkBoxCynoBootMaster.Text = "Master Path: ";
            this.checkBoxCynoBootMaster.Checked = false;
            this.checkBoxCynoBootMaster.Click += new System.EventHandler(this.checkBoxCynoBootMaster_Click);

            //
            // buttonBrowseMaster 
            //
            this.buttonBrowseMaster = new System.Windows.Forms.Button();
            this.Controls.Add(this.buttonBrowseMaster);
            this.buttonBrowseMaster.Name = "buttonBrowseMaster";
            this.buttonBrowseMaster.Location = new System.Drawing.Point(130, 53);
            this.buttonBrowseMaster.Size = new System.Drawing.Size(60, 25);
            this.buttonBrowseMaster.TabStop = true;
            this.buttonBrowseMaster.TabIndex = 1;
            this.buttonBrowseMaster.Text = "Browse...";
            this.buttonBrowseMaster.Click += new System.EventHandler(this.buttonBrowseMaster_Click);
            this.buttonBrowseMaster.Enabled = false;

            //
            // textBoxFilePathMaster
            //
            this.textBoxFilePathMaster = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxFilePathMaster);
            this.textBoxFilePathMaster.Name = "textBoxFilePathMaster";
            this.textBoxFilePathMaster.Location = new System.Drawing.Point(20, 80);
            this.textBoxFilePathMaster.Size = new System.Drawing.Size(280, 17);
            this.textBoxFilePathMaster.TabStop = true;
            this.textBoxFilePathMaster.TabIndex = 2;
            this.textBoxFilePathMaster.Text = "";
            this.textBoxFilePathMaster.ReadOnly = true;
            this.textBoxFilePathMaster.BackColor = System.Drawing.SystemColors.Window;

            //
            // labelFilePath
            //
            this.labelFilePath = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelFilePath);
            this.labelFilePath.Name = "labelFilePath";
            this.labelFilePath.Location = new System.Drawing.Point(20, 117);
            this.labelFilePath.AutoSize = true;
            this.labelFilePath.Text = "Image Path: ";

            //
            // buttonBrowse
            //
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.Controls.Add(this.buttonBrowse);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Location = new System.Drawing.Point(130, 113);
            this.buttonBrowse.Size = new System.Drawing.Size(60, 25);
            this.buttonBrowse.TabStop = true;
            this.buttonBrowse.TabIndex = 3;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);

            //
            // buttonRefresh
            //
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.Controls.Add(this.buttonRefresh);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Location = new System.Drawing.Point(195, 113);
            this.buttonRefresh.Size = new System.Drawing.Size(60, 25);
            this.buttonRefresh.TabStop = true;
            this.buttonRefresh.TabIndex = 4;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);

            //
            // textBoxFilePath
            //
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxFilePath);
            this.textBoxFilePath.Name = "textBoxFilePath";
            this.textBoxFilePath.Location = new System.Drawing.Point(20, 140);
            this.textBoxFilePath.Size = new System.Drawing.Size(280, 17);
            this.textBoxFilePath.TabStop = true;
            this.textBoxFilePath.TabIndex = 5;
            this.textBoxFilePath.Text = "";
            this.textBoxFilePath.ReadOnly = true;
            this.textBoxFilePath.BackColor = System.Drawing.SystemColors.Window;

            //
            // checkBoxCynoBoot2 
            //
            this.checkBoxCynoBoot2 = new System.Windows.Forms.CheckBox();
            this.Controls.Add(this.checkBoxCynoBoot2);
            this.checkBoxCynoBoot2.Name = "checkBoxCynoBoot2";
            this.checkBoxCynoBoot2.Location = new System.Drawing.Point(20, 177);
            this.checkBoxCynoBoot2.AutoSize = true;
            this.checkBoxCynoBoot2.TabStop = true;
            this.checkBoxCynoBoot2.TabIndex = 6;
            this.checkBoxCynoBoot2.Text = "CynoBoot2";
            this.checkBoxCynoBoot2.Checked = false;

            //
            // checkBoxWriteMeta
            //
            this.checkBoxWriteMeta = new System.Windows.Forms.CheckBox();
            this.Controls.Add(this.checkBoxWriteMeta);
            this.checkBoxWriteMeta.Name = "checkBoxWriteMeta";
            this.checkBoxWriteMeta.Location = new System.Drawing.Point(30, 207);
            this.checkBoxWriteMeta.AutoSize = true;
            this.checkBoxWriteMeta.TabStop = true;
            this.checkBoxWriteMeta.TabIndex = 7;
            this.checkBoxWriteMeta.Text = "Write META after";
            this.checkBoxWriteMeta.Checked = false;

            //
            // labelMetaAddr 
            //
            this.labelMetaAddr = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelMetaAddr);
            this.labelMetaAddr.Name = "labelMetaAddr";
            this.labelMetaAddr.Location = new System.Drawing.Point(50, 240);
            this.labelMetaAddr.AutoSize = true;
            this.labelMetaAddr.Text = "META addr:";

            //
            // textBoxMetaAddr
            //
            this.textBoxMetaAddr = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxMetaAddr);
            this.textBoxMetaAddr.Name = "textBoxMetaAddr";
            this.textBoxMetaAddr.Location = new System.Drawing.Point(130, 237);
            this.textBoxMetaAddr.Size = new System.Drawing.Size(80, 17);
            this.textBoxMetaAddr.TabStop = true;
            this.textBoxMetaAddr.TabIndex = 8;
            this.textBoxMetaAddr.Text = "3F000";

            //
            // labelMagicWord
            //
            this.labelMagicWord = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelMagicWord);
            this.labelMagicWord.Name = "labelMagicWord";
            this.labelMagicWord.Location = new System.Drawing.Point(50, 270);
            this.labelMagicWord.AutoSize = true;
            this.labelMagicWord.Text = "Magic word:";

            //
            // textBoxMagicWord
            //
            this.textBoxMagicWord = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxMagicWord);
            this.textBoxMagicWord.Name = "textBoxMagicWord";
            this.textBoxMagicWord.Location = new System.Drawing.Point(130, 267);
            this.textBoxMagicWord.Size = new System.Drawing.Size(80, 17);
            this.textBoxMagicWord.TabStop = true;
            this.textBoxMagicWord.TabIndex = 9;
            this.textBoxMagicWord.Text = "AAAABEEF";

            this.checkBoxCynoBootMaster.Checked = true;
            this.buttonBrowseMaster.Enabled = true;
            this.checkBoxCynoBootMaster.Enabled = false;

            this.p_CanSet = true;
        }
    }
}
