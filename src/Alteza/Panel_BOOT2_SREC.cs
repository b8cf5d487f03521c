/*
 * Panel that sends an S-record file as a series of BOOT2_SREC packets. Browse picks a file,
 * Panel_BOOT_SREC.ReadSRecPackets turns it into the packets held in srec_packets, and TypeToSend
 * asks for all of them to be sent, each one needing an acknowledgement. The constructor leaves
 * p_CanSet alone; LoadFile sets it.
 */
using System;
using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_SREC : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelFilePath;
		private System.Windows.Forms.TextBox    textBoxFilePath;
		private System.Windows.Forms.Button    	buttonBrowse;
		/// <summary>
		/// Null until a file loads, or when the last file gave no packets; GetSetMsgs returns it as
		/// is.
		/// </summary>
		private byte[][] srec_packets;

		public Panel_BOOT2_SREC()
		{
			bool initialized = false;
			try {
				InitializeComponent();
				initialized = true;
			} finally {
				if (!initialized) {
					base.Dispose(true);
				}
			}
		}

		public override byte[] GetSetMsg()
		{
			// The field is read once so the null check and the indexing see the same array; only
			// the first packet is returned here.
			byte[][] m=srec_packets;
			if(m==null)
				return null;
			return m[0];
		}

		public override Panel_Binary_Message.PacketSendType TypeToSend
		{
			get { return Panel_Binary_Message.PacketSendType.MultiPacketRequireACK; }
		}

		public override byte[][] GetSetMsgs()
		{
			return srec_packets;
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT2-SREC (Send S-Record file)";
			// labelFilePath
			this.labelFilePath = new System.Windows.Forms.Label();
			this.Controls.Add(labelFilePath);
			this.labelFilePath.Name = "labelFilePath";
			this.labelFilePath.Location = new System.Drawing.Point(19, 57);
			this.labelFilePath.AutoSize = true;
			this.labelFilePath.Text = "Path: ";

			// textBoxFilePath
			this.textBoxFilePath = new System.Windows.Forms.TextBox();
			this.Controls.Add(textBoxFilePath);
			this.textBoxFilePath.Name = "textBoxFilePath";
			this.textBoxFilePath.Location = new System.Drawing.Point(19, 80);
			this.textBoxFilePath.Size = new System.Drawing.Size(280, 17);
			this.textBoxFilePath.TabStop = true;
			this.textBoxFilePath.TabIndex = 0;
			this.textBoxFilePath.Text = "";
			this.textBoxFilePath.ReadOnly = true;
			this.textBoxFilePath.BackColor = System.Drawing.SystemColors.Window;

			// buttonBrowse
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.Controls.Add(buttonBrowse);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Location = new System.Drawing.Point(59, 50);
			this.buttonBrowse.Size = new System.Drawing.Size(60, 25);
			this.buttonBrowse.TabStop = true;
			this.buttonBrowse.TabIndex = 1;
			this.buttonBrowse.Text = "Browse...";
			// Button Event Handling
			this.buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
		}

		/// <summary>
		/// Picks an S-record file and builds one BOOT2_SREC packet per record; Send is enabled
		/// once the file gave packets.
		/// </summary>
		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "S-Record files|*.srec;*.s19;*.s28;*.s37;*.mot;*.hex|All files|*.*";
			if (dlg.ShowDialog() == DialogResult.OK)
				LoadFile(dlg.FileName);
		}

		private void LoadFile(string path)
		{
			textBoxFilePath.Text = path;
			srec_packets = Panel_BOOT_SREC.ReadSRecPackets(FUR_CMD_NAME.BOOT2_SREC, path);
			p_CanSet = srec_packets != null;
			raise_PacketChangedEvent(GetSetMsg(), true);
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
