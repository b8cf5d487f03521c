/*
 * Panel for the BOOT2_RFF set message: one box holds the RF frequency in MHz, default 16, and
 * GetSetMsg passes it alone to Panel_BOOT_DIV.ByteCmd. Edits run textBoxByte_TextChanged, and Set
 * is enabled once the controls are built.
 */
using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_RFF : Panel_Binary_Message
	{
		private System.Windows.Forms.TextBox    textBoxRF;

		public Panel_BOOT2_RFF()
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
			this.toolStripLabelMsgName.Text = "BOOT2-RFF (Set RF frequency)";
			// labelRF
			System.Windows.Forms.Label labelRF = new System.Windows.Forms.Label();
			this.Controls.Add(labelRF);
			labelRF.Name = "labelRF";
			labelRF.Location = new System.Drawing.Point(19, 57);
			labelRF.AutoSize = true;
			labelRF.Text = "RF frequency (MHz):";

			// textBoxRF
			this.textBoxRF = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxRF);
			this.textBoxRF.Name = "textBoxRF";
			this.textBoxRF.Location = new System.Drawing.Point(160, 54);
			this.textBoxRF.Size = new System.Drawing.Size(60, 17);
			this.textBoxRF.TabStop = true;
			this.textBoxRF.TabIndex = 0;
			this.textBoxRF.Text = "16";
			this.textBoxRF.MaxLength = 3;
			// Add Events
			this.textBoxRF.TextChanged += new System.EventHandler(textBoxByte_TextChanged);
		}

		/// <summary>
		/// Payload: the RF frequency in MHz, one byte.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			return Panel_BOOT_DIV.ByteCmd(FUR_CMD_NAME.BOOT2_RFF, textBoxRF);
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
