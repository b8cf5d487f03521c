namespace Alteza
{
    partial class SetSeedAge
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxSeedAge = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxForceSeedUpdate = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(30, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "Age:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(135, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "Days";
            // 
            // comboBoxSeedAge
            // 
            this.comboBoxSeedAge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSeedAge.FormattingEnabled = true;
            this.comboBoxSeedAge.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.comboBoxSeedAge.Location = new System.Drawing.Point(74, 38);
            this.comboBoxSeedAge.Name = "comboBoxSeedAge";
            this.comboBoxSeedAge.Size = new System.Drawing.Size(55, 20);
            this.comboBoxSeedAge.TabIndex = 2;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(12, 85);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 21);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(126, 85);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 21);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxForceSeedUpdate
            // 
            this.checkBoxForceSeedUpdate.AutoSize = true;
            this.checkBoxForceSeedUpdate.Checked = true;
            this.checkBoxForceSeedUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxForceSeedUpdate.Location = new System.Drawing.Point(12, 11);
            this.checkBoxForceSeedUpdate.Name = "checkBoxForceSeedUpdate";
            this.checkBoxForceSeedUpdate.Size = new System.Drawing.Size(126, 16);
            this.checkBoxForceSeedUpdate.TabIndex = 5;
            this.checkBoxForceSeedUpdate.Text = "Force Seed Update";
            this.checkBoxForceSeedUpdate.UseVisualStyleBackColor = true;
            this.checkBoxForceSeedUpdate.CheckStateChanged += new System.EventHandler(this.checkBoxForceSeedUpdate_CheckStateChanged);
            // 
            // SetSeedAge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(213, 117);
            this.Controls.Add(this.checkBoxForceSeedUpdate);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.comboBoxSeedAge);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "SetSeedAge";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SetSeedAge";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxSeedAge;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxForceSeedUpdate;
    }
}
