/*
 * Panel for the BOOT2_DIV set message: the system and peripheral divider boxes are passed, in that
 * order, to Panel_BOOT_DIV.ByteCmd, which builds the packet. The constructor enables Set only
 * after the controls exist, and disposes the base if InitializeComponent throws.
 */
using System;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_BOOT2_DIV : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelSysDivider;
		private System.Windows.Forms.TextBox    textBoxSysDivider;
		private System.Windows.Forms.Label labelPeriDivider;
		private System.Windows.Forms.TextBox    textBoxPeriDivider;

		public Panel_BOOT2_DIV()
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
			this.toolStripLabelMsgName.Text = "BOOT2-DIV (Set DIV system/peripheral divider)";
			// labelSysDivider
			this.labelSysDivider = new System.Windows.Forms.Label();
			this.Controls.Add(labelSysDivider);
			this.labelSysDivider.Name = "labelSysDivider";
			this.labelSysDivider.Location = new System.Drawing.Point(19, 57);
			this.labelSysDivider.AutoSize = true;
			this.labelSysDivider.Text = "System divider:";

			// textBoxSysDivider
			this.textBoxSysDivider = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxSysDivider);
			this.textBoxSysDivider.Name = "textBoxSysDivider";
			this.textBoxSysDivider.Location = new System.Drawing.Point(160, 54);
			this.textBoxSysDivider.Size = new System.Drawing.Size(60, 17);
			this.textBoxSysDivider.TabStop = true;
			this.textBoxSysDivider.TabIndex = 0;
			this.textBoxSysDivider.Text = "2";
			this.textBoxSysDivider.MaxLength = 2;

			// labelPeriDivider
			this.labelPeriDivider = new System.Windows.Forms.Label();
			this.Controls.Add(labelPeriDivider);
			this.labelPeriDivider.Name = "labelPeriDivider";
			this.labelPeriDivider.Location = new System.Drawing.Point(19, 80);
			this.labelPeriDivider.AutoSize = true;
			this.labelPeriDivider.Text = "Peripheral divider:";

			// textBoxPeriDivider
			this.textBoxPeriDivider = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxPeriDivider);
			this.textBoxPeriDivider.Name = "textBoxPeriDivider";
			this.textBoxPeriDivider.Location = new System.Drawing.Point(160, 77);
			this.textBoxPeriDivider.Size = new System.Drawing.Size(60, 17);
			this.textBoxPeriDivider.TabStop = true;
			this.textBoxPeriDivider.TabIndex = 1;
			this.textBoxPeriDivider.Text = "3";
			this.textBoxPeriDivider.MaxLength = 2;
			// Add Events
			this.textBoxSysDivider.TextChanged += new EventHandler(textBoxByte_TextChanged);
			this.textBoxPeriDivider.TextChanged += new EventHandler(textBoxByte_TextChanged);
		}

		/// <summary>
		/// Payload: system divider, peripheral divider, one byte each.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			return Panel_BOOT_DIV.ByteCmd(FUR_CMD_NAME.BOOT2_DIV, textBoxSysDivider, textBoxPeriDivider);
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool b)
		{
			// For b true the finally block still runs, so base.Dispose(true) is called before the
			// method returns.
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
