/*
 * Panel for the BOOT2_PLL set message, built like the divider panel: a multiplier box and a
 * divider box, defaulting to 10 and 1, are passed in that order to Panel_BOOT_DIV.ByteCmd. The
 * labels are locals because only the two boxes are read later.
 */
using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_PLL : Panel_Binary_Message
	{
		private System.Windows.Forms.TextBox    textBoxMultiplier;
		private System.Windows.Forms.TextBox    textBoxDivider;

		public Panel_BOOT2_PLL()
		{
			bool initialized = false;
			try {
				InitializeComponent();
				p_CanSet = true;
				initialized = true;
			} finally {
				if (!initialized) {
					base.Dispose(true);
				}
			}
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT2-PLL (Set PLL multiplier/divider)";
			// labelMultiplier
			System.Windows.Forms.Label labelMultiplier = new System.Windows.Forms.Label();
			this.Controls.Add(labelMultiplier);
			labelMultiplier.Name = "labelMultiplier";
			labelMultiplier.Location = new System.Drawing.Point(19, 57);
			labelMultiplier.AutoSize = true;
			labelMultiplier.Text = "Multiplier:";

			// textBoxMultiplier
			this.textBoxMultiplier = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxMultiplier);
			this.textBoxMultiplier.Name = "textBoxMultiplier";
			this.textBoxMultiplier.Location = new System.Drawing.Point(160, 54);
			this.textBoxMultiplier.Size = new System.Drawing.Size(60, 17);
			this.textBoxMultiplier.TabStop = true;
			this.textBoxMultiplier.TabIndex = 0;
			this.textBoxMultiplier.Text = "10";
			this.textBoxMultiplier.MaxLength = 3;

			// labelDivider
			System.Windows.Forms.Label labelDivider = new System.Windows.Forms.Label();
			this.Controls.Add(labelDivider);
			labelDivider.Name = "labelDivider";
			labelDivider.Location = new System.Drawing.Point(19, 80);
			labelDivider.AutoSize = true;
			labelDivider.Text = "Divider:";

			// textBoxDivider
			this.textBoxDivider = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxDivider);
			this.textBoxDivider.Name = "textBoxDivider";
			this.textBoxDivider.Location = new System.Drawing.Point(160, 77);
			this.textBoxDivider.Size = new System.Drawing.Size(60, 17);
			this.textBoxDivider.TabStop = true;
			this.textBoxDivider.TabIndex = 1;
			this.textBoxDivider.Text = "1";
			this.textBoxDivider.MaxLength = 3;
			// Add Events
			this.textBoxMultiplier.TextChanged += new System.EventHandler(textBoxByte_TextChanged);
			this.textBoxDivider.TextChanged += new System.EventHandler(textBoxByte_TextChanged);
		}

		/// <summary>
		/// Payload: multiplier, divider, one byte each.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			return Panel_BOOT_DIV.ByteCmd(FUR_CMD_NAME.BOOT2_PLL, textBoxMultiplier, textBoxDivider);
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool b)
		{
			if (b) {
				try{
					return;
				}finally{
					base.Dispose(true);
				}
			}

			base.Dispose(b);
		}
	}
}
