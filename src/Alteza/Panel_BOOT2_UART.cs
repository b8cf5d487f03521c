/*
 * Panel for the BOOT2_UART set message: a drop-down list of fixed baud rates, with 115200 selected
 * at start. GetSetMsg parses the selected text and sends it through FurPacket.Build as a 32-bit
 * value in host byte order. The list style keeps the text one of the listed numbers.
 */
using System;
using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_UART : Panel_Binary_Message
	{
		private System.Windows.Forms.ComboBox   comboBoxBaudrate;

		public Panel_BOOT2_UART()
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
			this.toolStripLabelMsgName.Text = "BOOT2-UART (Set UART baud rate)";
			// labelBaudrate
			System.Windows.Forms.Label labelBaudrate = new System.Windows.Forms.Label();
			this.Controls.Add(labelBaudrate);
			labelBaudrate.Name = "labelBaudrate";
			labelBaudrate.Location = new System.Drawing.Point(19, 57);
			labelBaudrate.AutoSize = true;
			labelBaudrate.Text = "Baud rate:";

			// comboBoxBaudrate
			this.comboBoxBaudrate = new System.Windows.Forms.ComboBox();
			this.Controls.Add(comboBoxBaudrate);
			this.comboBoxBaudrate.Name = "comboBoxBaudrate";
			this.comboBoxBaudrate.Location = new System.Drawing.Point(160, 54);
			this.comboBoxBaudrate.Size = new System.Drawing.Size(90, 21);
			this.comboBoxBaudrate.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxBaudrate.Items.AddRange(new object[] { "9600", "19200", "38400", "57600", "115200", "230400", "460800", "921600" });
			this.comboBoxBaudrate.TabStop = true;
			this.comboBoxBaudrate.TabIndex = 0;
			this.comboBoxBaudrate.SelectedIndex = 4;
			// Add Events
			this.comboBoxBaudrate.SelectedIndexChanged += new System.EventHandler(Control_ValueChanged);
		}

		/// <summary>
		/// Payload: the baud rate, 32-bit.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.BOOT2_UART, BitConverter.GetBytes(uint.Parse(comboBoxBaudrate.Text)));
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
