namespace Alteza
{
    partial class TestSerialPort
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
            this.components = new System.ComponentModel.Container();
            this.labelRIVal = new System.Windows.Forms.Label();
            this.labelRI = new System.Windows.Forms.Label();
            this.labelDCDVal = new System.Windows.Forms.Label();
            this.labelDCD = new System.Windows.Forms.Label();
            this.labelCTSVal = new System.Windows.Forms.Label();
            this.labelCTS = new System.Windows.Forms.Label();
            this.labelDSRVal = new System.Windows.Forms.Label();
            this.labelDSR = new System.Windows.Forms.Label();
            this.buttonDTRLow = new System.Windows.Forms.Button();
            this.buttonDTRHigh = new System.Windows.Forms.Button();
            this.buttonDTRFlip = new System.Windows.Forms.Button();
            this.labelDTRVal = new System.Windows.Forms.Label();
            this.labelDTR = new System.Windows.Forms.Label();
            this.labelStatusVal = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.labelRTSVal = new System.Windows.Forms.Label();
            this.labelRTS = new System.Windows.Forms.Label();
            this.buttonRTSLow = new System.Windows.Forms.Button();
            this.buttonRTSHigh = new System.Windows.Forms.Button();
            this.buttonRTSFlip = new System.Windows.Forms.Button();
            this.labelCOM = new System.Windows.Forms.Label();
            this.comboBoxCOM = new System.Windows.Forms.ComboBox();
            this.timerUpdateStatus = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelRIVal
            // 
            this.labelRIVal.AutoSize = true;
            this.labelRIVal.Location = new System.Drawing.Point(221, 186);
            this.labelRIVal.Name = "labelRIVal";
            this.labelRIVal.Size = new System.Drawing.Size(33, 13);
            this.labelRIVal.TabIndex = 44;
            this.labelRIVal.Text = "RIVal";
            // 
            // labelRI
            // 
            this.labelRI.AutoSize = true;
            this.labelRI.Location = new System.Drawing.Point(174, 186);
            this.labelRI.Name = "labelRI";
            this.labelRI.Size = new System.Drawing.Size(21, 13);
            this.labelRI.TabIndex = 43;
            this.labelRI.Text = "RI:";
            // 
            // labelDCDVal
            // 
            this.labelDCDVal.AutoSize = true;
            this.labelDCDVal.Location = new System.Drawing.Point(56, 186);
            this.labelDCDVal.Name = "labelDCDVal";
            this.labelDCDVal.Size = new System.Drawing.Size(45, 13);
            this.labelDCDVal.TabIndex = 42;
            this.labelDCDVal.Text = "DCDVal";
            // 
            // labelDCD
            // 
            this.labelDCD.AutoSize = true;
            this.labelDCD.Location = new System.Drawing.Point(9, 186);
            this.labelDCD.Name = "labelDCD";
            this.labelDCD.Size = new System.Drawing.Size(33, 13);
            this.labelDCD.TabIndex = 41;
            this.labelDCD.Text = "DCD:";
            // 
            // labelCTSVal
            // 
            this.labelCTSVal.AutoSize = true;
            this.labelCTSVal.Location = new System.Drawing.Point(221, 241);
            this.labelCTSVal.Name = "labelCTSVal";
            this.labelCTSVal.Size = new System.Drawing.Size(43, 13);
            this.labelCTSVal.TabIndex = 40;
            this.labelCTSVal.Text = "CTSVal";
            // 
            // labelCTS
            // 
            this.labelCTS.AutoSize = true;
            this.labelCTS.Location = new System.Drawing.Point(174, 241);
            this.labelCTS.Name = "labelCTS";
            this.labelCTS.Size = new System.Drawing.Size(31, 13);
            this.labelCTS.TabIndex = 39;
            this.labelCTS.Text = "CTS:";
            // 
            // labelDSRVal
            // 
            this.labelDSRVal.AutoSize = true;
            this.labelDSRVal.Location = new System.Drawing.Point(221, 215);
            this.labelDSRVal.Name = "labelDSRVal";
            this.labelDSRVal.Size = new System.Drawing.Size(45, 13);
            this.labelDSRVal.TabIndex = 38;
            this.labelDSRVal.Text = "DSRVal";
            // 
            // labelDSR
            // 
            this.labelDSR.AutoSize = true;
            this.labelDSR.Location = new System.Drawing.Point(174, 215);
            this.labelDSR.Name = "labelDSR";
            this.labelDSR.Size = new System.Drawing.Size(33, 13);
            this.labelDSR.TabIndex = 37;
            this.labelDSR.Text = "DSR:";
            // 
            // buttonDTRLow
            // 
            this.buttonDTRLow.Location = new System.Drawing.Point(108, 55);
            this.buttonDTRLow.Name = "buttonDTRLow";
            this.buttonDTRLow.Size = new System.Drawing.Size(90, 44);
            this.buttonDTRLow.TabIndex = 36;
            this.buttonDTRLow.Text = "DTR Low";
            this.buttonDTRLow.UseVisualStyleBackColor = true;
            this.buttonDTRLow.Click += new System.EventHandler(this.buttonDTRRTS_Click);
            // 
            // buttonDTRHigh
            // 
            this.buttonDTRHigh.Location = new System.Drawing.Point(12, 55);
            this.buttonDTRHigh.Name = "buttonDTRHigh";
            this.buttonDTRHigh.Size = new System.Drawing.Size(90, 44);
            this.buttonDTRHigh.TabIndex = 35;
            this.buttonDTRHigh.Text = "DTR High";
            this.buttonDTRHigh.UseVisualStyleBackColor = true;
            this.buttonDTRHigh.Click += new System.EventHandler(this.buttonDTRRTS_Click);
            // 
            // buttonDTRFlip
            // 
            this.buttonDTRFlip.Location = new System.Drawing.Point(204, 55);
            this.buttonDTRFlip.Name = "buttonDTRFlip";
            this.buttonDTRFlip.Size = new System.Drawing.Size(90, 44);
            this.buttonDTRFlip.TabIndex = 34;
            this.buttonDTRFlip.Text = "Flip DTR";
            this.buttonDTRFlip.UseVisualStyleBackColor = true;
            this.buttonDTRFlip.Click += new System.EventHandler(this.buttonDTRRTS_Click);
            // 
            // labelDTRVal
            // 
            this.labelDTRVal.AutoSize = true;
            this.labelDTRVal.Location = new System.Drawing.Point(56, 215);
            this.labelDTRVal.Name = "labelDTRVal";
            this.labelDTRVal.Size = new System.Drawing.Size(45, 13);
            this.labelDTRVal.TabIndex = 33;
            this.labelDTRVal.Text = "DTRVal";
            // 
            // labelDTR
            // 
            this.labelDTR.AutoSize = true;
            this.labelDTR.Location = new System.Drawing.Point(9, 215);
            this.labelDTR.Name = "labelDTR";
            this.labelDTR.Size = new System.Drawing.Size(33, 13);
            this.labelDTR.TabIndex = 32;
            this.labelDTR.Text = "DTR:";
            // 
            // labelStatusVal
            // 
            this.labelStatusVal.AutoSize = true;
            this.labelStatusVal.Location = new System.Drawing.Point(56, 160);
            this.labelStatusVal.Name = "labelStatusVal";
            this.labelStatusVal.Size = new System.Drawing.Size(37, 13);
            this.labelStatusVal.TabIndex = 31;
            this.labelStatusVal.Text = "Status";
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(9, 160);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(40, 13);
            this.labelStatus.TabIndex = 30;
            this.labelStatus.Text = "Status:";
            // 
            // labelRTSVal
            // 
            this.labelRTSVal.AutoSize = true;
            this.labelRTSVal.Location = new System.Drawing.Point(56, 241);
            this.labelRTSVal.Name = "labelRTSVal";
            this.labelRTSVal.Size = new System.Drawing.Size(44, 13);
            this.labelRTSVal.TabIndex = 29;
            this.labelRTSVal.Text = "RTSVal";
            // 
            // labelRTS
            // 
            this.labelRTS.AutoSize = true;
            this.labelRTS.Location = new System.Drawing.Point(9, 241);
            this.labelRTS.Name = "labelRTS";
            this.labelRTS.Size = new System.Drawing.Size(32, 13);
            this.labelRTS.TabIndex = 28;
            this.labelRTS.Text = "RTS:";
            // 
            // buttonRTSLow
            // 
            this.buttonRTSLow.Location = new System.Drawing.Point(108, 105);
            this.buttonRTSLow.Name = "buttonRTSLow";
            this.buttonRTSLow.Size = new System.Drawing.Size(90, 44);
            this.buttonRTSLow.TabIndex = 27;
            this.buttonRTSLow.Text = "RTS Low";
            this.buttonRTSLow.UseVisualStyleBackColor = true;
            this.buttonRTSLow.Click += new System.EventHandler(this.buttonDTRRTS_Click);
            // 
            // buttonRTSHigh
            // 
            this.buttonRTSHigh.Location = new System.Drawing.Point(12, 105);
            this.buttonRTSHigh.Name = "buttonRTSHigh";
            this.buttonRTSHigh.Size = new System.Drawing.Size(90, 44);
            this.buttonRTSHigh.TabIndex = 26;
            this.buttonRTSHigh.Text = "RTS High";
            this.buttonRTSHigh.UseVisualStyleBackColor = true;
            this.buttonRTSHigh.Click += new System.EventHandler(this.buttonDTRRTS_Click);
            // 
            // buttonRTSFlip
            // 
            this.buttonRTSFlip.Location = new System.Drawing.Point(204, 105);
            this.buttonRTSFlip.Name = "buttonRTSFlip";
            this.buttonRTSFlip.Size = new System.Drawing.Size(90, 44);
            this.buttonRTSFlip.TabIndex = 25;
            this.buttonRTSFlip.Text = "Flip RTS";
            this.buttonRTSFlip.UseVisualStyleBackColor = true;
            this.buttonRTSFlip.Click += new System.EventHandler(this.buttonDTRRTS_Click);
            // 
            // labelCOM
            // 
            this.labelCOM.AutoSize = true;
            this.labelCOM.Location = new System.Drawing.Point(18, 22);
            this.labelCOM.Name = "labelCOM";
            this.labelCOM.Size = new System.Drawing.Size(34, 13);
            this.labelCOM.TabIndex = 46;
            this.labelCOM.Text = "COM:";
            // 
            // comboBoxCOM
            // 
            this.comboBoxCOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCOM.FormattingEnabled = true;
            this.comboBoxCOM.Location = new System.Drawing.Point(59, 19);
            this.comboBoxCOM.Name = "comboBoxCOM";
            this.comboBoxCOM.Size = new System.Drawing.Size(108, 21);
            this.comboBoxCOM.TabIndex = 45;
            this.comboBoxCOM.SelectedIndexChanged += new System.EventHandler(this.comboBoxCOM_SelectedIndexChanged);
            // 
            // timerUpdateStatus
            // 
            this.timerUpdateStatus.Interval = 30;
            this.timerUpdateStatus.Tick += new System.EventHandler(this.timerUpdateStatus_Tick);
            // 
            // TestSerialPort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(301, 274);
            this.Controls.Add(this.labelCOM);
            this.Controls.Add(this.comboBoxCOM);
            this.Controls.Add(this.labelRIVal);
            this.Controls.Add(this.labelRI);
            this.Controls.Add(this.labelDCDVal);
            this.Controls.Add(this.labelDCD);
            this.Controls.Add(this.labelCTSVal);
            this.Controls.Add(this.labelCTS);
            this.Controls.Add(this.labelDSRVal);
            this.Controls.Add(this.labelDSR);
            this.Controls.Add(this.buttonDTRLow);
            this.Controls.Add(this.buttonDTRHigh);
            this.Controls.Add(this.buttonDTRFlip);
            this.Controls.Add(this.labelDTRVal);
            this.Controls.Add(this.labelDTR);
            this.Controls.Add(this.labelStatusVal);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelRTSVal);
            this.Controls.Add(this.labelRTS);
            this.Controls.Add(this.buttonRTSLow);
            this.Controls.Add(this.buttonRTSHigh);
            this.Controls.Add(this.buttonRTSFlip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TestSerialPort";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TestSerialPort";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelRIVal;
        private System.Windows.Forms.Label labelRI;
        private System.Windows.Forms.Label labelDCDVal;
        private System.Windows.Forms.Label labelDCD;
        private System.Windows.Forms.Label labelCTSVal;
        private System.Windows.Forms.Label labelCTS;
        private System.Windows.Forms.Label labelDSRVal;
        private System.Windows.Forms.Label labelDSR;
        private System.Windows.Forms.Button buttonDTRLow;
        private System.Windows.Forms.Button buttonDTRHigh;
        private System.Windows.Forms.Button buttonDTRFlip;
        private System.Windows.Forms.Label labelDTRVal;
        private System.Windows.Forms.Label labelDTR;
        private System.Windows.Forms.Label labelStatusVal;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelRTSVal;
        private System.Windows.Forms.Label labelRTS;
        private System.Windows.Forms.Button buttonRTSLow;
        private System.Windows.Forms.Button buttonRTSHigh;
        private System.Windows.Forms.Button buttonRTSFlip;
        private System.Windows.Forms.Label labelCOM;
        private System.Windows.Forms.ComboBox comboBoxCOM;
        private System.Windows.Forms.Timer timerUpdateStatus;
    }
}
