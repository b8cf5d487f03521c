namespace Alteza
{
	partial class Panel_BOOT2_SIMPLERST
	{
		public void InitializeComponent()
		{
            this.toolStripLabelMsgName.Text = "BOOT2-SIMPLERST (Soft/hard reset)";
            this.radioButtonSoft = new System.Windows.Forms.RadioButton();
            this.Controls.Add(this.radioButtonSoft);

            //
            // radioButtonSoft
            //
            this.radioButtonSoft.Name = "radioButtonSoft";
            this.radioButtonSoft.Location = new System.Drawing.Point(30, 60);
            this.radioButtonSoft.AutoSize = true;
            this.radioButtonSoft.TabStop = true;
            this.radioButtonSoft.TabIndex = 1;
            this.radioButtonSoft.Text = "Software reset";
            this.radioButtonSoft.Checked = false;

            //
            // radioButtonHard
            //
            this.radioButtonHard = new System.Windows.Forms.RadioButton();
            this.Controls.Add(this.radioButtonHard);
            this.radioButtonHard.Name = "radioButtonHard";
            this.radioButtonHard.Location = new System.Drawing.Point(150, 60);
            this.radioButtonHard.AutoSize = true;
            this.radioButtonHard.TabStop = true;
            this.radioButtonHard.TabIndex = 2;
            this.radioButtonHard.Text = "Hardware reset";
            this.radioButtonHard.Checked = true;
      
            this.radioButtonSoft.Checked = true;
            this.radioButtonSoft.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            this.radioButtonHard.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);


		}
        #region Windows Form Designer generated fields
        private System.Windows.Forms.RadioButton radioButtonHard;
        private System.Windows.Forms.RadioButton radioButtonSoft;
        #endregion
	}
}
