using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// Summary description for Panel_FIX_FLASH.
	/// "FIX-FLASH"
	/// </summary>
	public class Panel_FIX_FLASH : Panel_Binary_Message
	{
		public Panel_FIX_FLASH()
		{
		}
	}

	public class Panel_FIX_POWER : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelTarget;
		private System.Windows.Forms.Label labelPower;
		private System.Windows.Forms.Label labelMD0;
		private System.Windows.Forms.TextBox textBoxTarget;
		private System.Windows.Forms.ComboBox comboBoxPower;
		private System.Windows.Forms.ComboBox comboBoxMD0;

		public Panel_FIX_POWER()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Fairly Static
			p_CanSet = true;

			//set up the comboBoxes
			for (int i=0;i<2;i++)
			{
				// Both lists hold only 0 and 1, so each selected index equals the value it shows.
				int entity=i;

				comboBoxPower.Items.Add(entity.ToString());
				comboBoxMD0.Items.Add(entity.ToString());
				
			}

			// Items must exist before SelectedIndex is set. The handlers were attached in
			// InitializeComponent, so this already calls Control_ValueChanged.
			comboBoxPower.SelectedIndex = 0;
			comboBoxMD0.SelectedIndex = 0; // default
		}

		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!

			this.toolStripLabelMsgName.Text = "FIX-POWER";
			
			// for Target
			labelTarget = new Label();
			this.Controls.Add(labelTarget);
			labelTarget.Name = "labelTarget";
			labelTarget.Location = new System.Drawing.Point(19, 57);
			labelTarget.AutoSize = true;
			labelTarget.Text = "Target: "; 
			
			
			// for Power
			labelPower  = new Label();
			this.Controls.Add(labelPower);
			labelPower.Name = "labelPower";
			labelPower.Location = new System.Drawing.Point(19, 84);
			labelPower.AutoSize = true;
			labelPower.Text = "Power: ";


			// for MD0
			labelMD0  = new Label();
			this.Controls.Add(labelMD0);
			labelMD0.Name = "labelMD0";
			labelMD0.Location = new System.Drawing.Point(19, 111);
			labelMD0.AutoSize = true;
			labelMD0.Text = "MD0: ";

			
			textBoxTarget = new TextBox();
			this.Controls.Add(textBoxTarget);
			textBoxTarget.Name = "textBoxTarget";
			textBoxTarget.Location = new System.Drawing.Point(90, 54);
			textBoxTarget.Size = new System.Drawing.Size(70, 20);
			textBoxTarget.TabStop = true;
			textBoxTarget.TabIndex = 0;
			textBoxTarget.Text = "0";

			comboBoxPower = new ComboBox();
			this.Controls.Add(comboBoxPower);
			comboBoxPower.Name = "comboBoxPower";
			comboBoxPower.Location = new System.Drawing.Point(90, 81);
			comboBoxPower.Size = new System.Drawing.Size(58, 17);
			comboBoxPower.TabStop = true;
			comboBoxPower.TabIndex = 1;
			comboBoxPower.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;


			comboBoxMD0 = new ComboBox();
			this.Controls.Add(comboBoxMD0);
			comboBoxMD0.Name = "comboBoxMD0";
			comboBoxMD0.Location = new System.Drawing.Point(90, 108);
			comboBoxMD0.Size = new System.Drawing.Size(58, 17);
			comboBoxMD0.TabStop = true;
			comboBoxMD0.TabIndex = 2;
			comboBoxMD0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

			
			textBoxTarget.TextChanged += new EventHandler(Control_ValueChanged);
			comboBoxPower.SelectedIndexChanged += new EventHandler(Control_ValueChanged);
			comboBoxMD0.SelectedIndexChanged += new EventHandler(Control_ValueChanged);
		}

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion		
	}
	/// <summary>
	/// Summary description for Panel_FIX_CFG.
	/// "FIX-CFG"
	/// </summary>
	public class Panel_FIX_CFG : Panel_Binary_Message
	{
		public Panel_FIX_CFG()
		{
		}
	}
	/// <summary>
	/// Summary description for Panel_FIX_STATUS.
	/// "FIX-STATUS"
	/// </summary>
	public class Panel_FIX_STATUS : Panel_Binary_Message
	{
		public Panel_FIX_STATUS()
		{
		}
	}
	/// <summary>
	/// Summary description for Panel_FIX_RSLIO.
	/// "FIX-RSLIO"
	/// </summary>
	public class Panel_FIX_RSLIO : Panel_Binary_Message
	{
		public Panel_FIX_RSLIO()
		{
		}
	}

	/// <summary>
	/// Summary description for Panel_FIX_RSLSIGNAL.
	///"FIX-RSLSIGNAL"
	/// </summary>
	public class Panel_FIX_RSLSIGNAL : Panel_Binary_Message
	{
		public Panel_FIX_RSLSIGNAL()
		{
		}
	}

	/// <summary>
	/// Summary description for Panel_FIX_FWUPDATE.
	///"FIX-FWUPDATE"
	/// </summary>
	public class Panel_FIX_FWUPDATE : Panel_Binary_Message
	{
		public Panel_FIX_FWUPDATE()
		{
		}
	}

	/// <summary>
	/// Summary description for Panel_TEMP_RECEIVE.
	///"TEMP-RECEIVE"
	/// </summary>
	public class Panel_TEMP_RECEIVE : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelTime;

		public Panel_TEMP_RECEIVE()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Highly Dynamic
		}


		/// <summary>
		/// The payload is ignored; only the local time of arrival is shown.
		/// </summary>
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// There's no point in having a payload for TEMP-RECEIVE; you 
			// know when you got it!

			DateTime datenow	= DateTime.Now;
			// Day and month print without leading zeros, then 24-hour time and milliseconds after
			// " . ".
			labelTime.Text = "Last message received time: " + datenow.ToString("d/M/yyyy HH:mm:ss . fff");
		}

		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!

			this.toolStripLabelMsgName.Text = "Temporary panel";
			
			// for Time
			labelTime = new Label();
			this.Controls.Add(labelTime);
			labelTime.AutoSize = true;
			labelTime.Location = new System.Drawing.Point(19, 57);
			labelTime.Name = "labelTime";
			labelTime.Text = "Last message received time:";
		}


		#region Dispose
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion		
	}

	/// <summary>
	/// Summary description for Panel_TEMP_ADD.
	///"TEMP-ADD (ADD 0-3)"
	/// </summary>
	public class Panel_TEMP_ADD : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelADD0;
		private System.Windows.Forms.Label labelADD1;
		private System.Windows.Forms.Label labelADD2;
		private System.Windows.Forms.Label labelADD3;
		
		private System.Windows.Forms.Label labelADD0Val;
		private System.Windows.Forms.Label labelADD1Val;
		private System.Windows.Forms.Label labelADD2Val;
		private System.Windows.Forms.Label labelADD3Val;


		public Panel_TEMP_ADD()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Pretty static.
			p_CanPoll = true;
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.TEMP_ADD, null);
		}

		
		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!
			
			toolStripLabelMsgName.Text = "TMP-ADD (ADD 0-3)";

			// for ADD0 Label
			labelADD0 = new Label();
			this.Controls.Add(labelADD0);
			labelADD0.Name = "labelADD0";
			labelADD0.Location = new System.Drawing.Point(19, 57);
			labelADD0.AutoSize = true;
			labelADD0.Text = "ADD0: "; 
			
			// for ADD1 Label
			labelADD1  = new Label();
			this.Controls.Add(labelADD1);
			labelADD1.Name = "labelADD1";
			labelADD1.Location = new System.Drawing.Point(19, 84);
			labelADD1.AutoSize = true;
			labelADD1.Text = "ADD1: ";
			
			// for ADD2 Label
			labelADD2  = new Label();
			this.Controls.Add(labelADD2);
			labelADD2.Name = "labelADD2";
			labelADD2.Location = new System.Drawing.Point(19, 111);
			labelADD2.AutoSize = true;
			labelADD2.Text = "ADD2: ";
			
			// for ADD3 Label
			labelADD3  = new Label();
			this.Controls.Add(labelADD3);
			labelADD3.Name = "labelADD3";
			labelADD3.Location = new System.Drawing.Point(19, 138);
			labelADD3.AutoSize = true;
			labelADD3.Text = "ADD3: ";
		

			// for ADD0 Value Label
			labelADD0Val = new Label();
			this.Controls.Add(labelADD0Val);
			labelADD0Val.Name = "labelADD0Val";
			labelADD0Val.Location = new System.Drawing.Point(190, 57);
			labelADD0Val.AutoSize = true;
			labelADD0Val.Text = ""; 

			// for ADD1 Value Label
			labelADD1Val = new Label();
			this.Controls.Add(labelADD1Val);
			labelADD1Val.Name = "labelADD1Val";
			labelADD1Val.Location = new System.Drawing.Point(190, 84);
			labelADD1Val.AutoSize = true;
			labelADD1Val.Text = ""; 

			// for ADD2 Value Label
			labelADD2Val = new Label();
			this.Controls.Add(labelADD2Val);
			labelADD2Val.Name = "labelADD2Val";
			labelADD2Val.Location = new System.Drawing.Point(190, 111);
			labelADD2Val.AutoSize = true;
			labelADD2Val.Text = ""; 

			// for ADD3 Value Label
			labelADD3Val = new Label();
			this.Controls.Add(labelADD3Val);
			labelADD3Val.Name = "labelADD3Val";
			labelADD3Val.Location = new System.Drawing.Point(190, 138);
			labelADD3Val.AutoSize = true;
			labelADD3Val.Text = ""; 
		}

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Four 32-bit values need 16 bytes; a shorter payload leaves all four labels
			// unchanged, and extra bytes are ignored.
			if( payloadLen >= sizeof(Int32)*4)
			{
				// Values are read in the machine's byte order from offsets 0, 4, 8 and 12.
				uint ADD0Val = *((uint*)payload);
				labelADD0Val.Text = ADD0Val.ToString();
				
				uint ADD1Val = *((uint*)payload + 1);
				labelADD1Val.Text = ADD1Val.ToString();
				
				uint ADD2Val = *((uint*)payload + 2);
				labelADD2Val.Text = ADD2Val.ToString();

				uint ADD3Val = *((uint*)payload + 3);
				labelADD3Val.Text = ADD3Val.ToString();
			}
		}

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion		
	}
	/// <summary>
	/// Summary description for Panel_TEMP_SWAPUART.
	///"TEMP-SWAPUART"
	/// </summary>
	public class Panel_TEMP_SWAPUART : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.TextBox textBoxType;

		public Panel_TEMP_SWAPUART()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Pretty static. Initialized to zero.
			p_CanSet = true;
		}

		
		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!

			this.toolStripLabelMsgName.Text = "TMP-SWAPUART";

			// for Type
			labelType = new Label();
			this.Controls.Add(labelType);
			labelType.Name = "labelType";
			labelType.Location = new System.Drawing.Point(19, 57);
			labelType.AutoSize = true;
			labelType.Text = "Type: "; 

			textBoxType = new TextBox();
			this.Controls.Add(textBoxType);
			textBoxType.Name = "textBoxType";
			textBoxType.Location = new System.Drawing.Point(170, 54);
			textBoxType.Size = new System.Drawing.Size(70, 20);
			textBoxType.TabStop = true;
			textBoxType.TabIndex = 0;
			textBoxType.Text = "0";

			textBoxType.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
		}

		/// <summary>
		/// Payload: the type, 32-bit.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.TEMP_SWAPUART, BitConverter.GetBytes(PanelFields.UInt32(textBoxType)));
		}
 
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion		
	}


	/// <summary>
	/// Summary description for Panel_TEMP_MAXIM.
	///"TEMP-MAXIM"
	/// </summary>
	public class Panel_TEMP_MAXIM : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelAddr;
		private System.Windows.Forms.Label labelValue;
		private System.Windows.Forms.TextBox textBoxAddr;
		private System.Windows.Forms.TextBox textBoxValue;


		public Panel_TEMP_MAXIM()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Pretty static. Initialized to zero.
			p_CanSet = true;
			p_CanPoll = true;
		}

		
		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!
			
			toolStripLabelMsgName.Text = "TMP-MAXIM";

			// for Addr
			labelAddr = new Label();
			this.Controls.Add(labelAddr);
			labelAddr.Name = "labelAddr";
			labelAddr.Location = new System.Drawing.Point(19, 57);
			labelAddr.AutoSize = true;
			labelAddr.Text = "Addr: (HEX)"; 
			
			
			// for Value
			labelValue  = new Label();
			this.Controls.Add(labelValue);
			labelValue.Name = "labelValue";
			labelValue.Location = new System.Drawing.Point(19, 80);
			labelValue.AutoSize = true;
			labelValue.Text = "Value: (HEX)";

			
			textBoxAddr = new TextBox();
			this.Controls.Add(textBoxAddr);
			textBoxAddr.Name = "textBoxAddr";
			textBoxAddr.Location = new System.Drawing.Point(120, 54);
			textBoxAddr.Size = new System.Drawing.Size(70, 20);
			textBoxAddr.TabStop = true;
			textBoxAddr.TabIndex = 0;
			textBoxAddr.Text = "0";

			textBoxValue = new TextBox();
			this.Controls.Add(textBoxValue);
			textBoxValue.Name = "textBoxValue";
			textBoxValue.Location = new System.Drawing.Point(120, 77);
			textBoxValue.Size = new System.Drawing.Size(70, 20);
			textBoxValue.TabStop = true;
			textBoxValue.TabIndex = 1;
			textBoxValue.Text = "0";

			
			textBoxAddr.TextChanged += new EventHandler(textBoxByteHex_TextChanged);
			textBoxValue.TextChanged += new EventHandler(textBoxUInt32Hex_TextChanged);
		}

		/// <summary>
		/// Payload: the register address byte.
		/// </summary>
		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.TEMP_MAXIM, new byte[] { PanelFields.ByteHex(textBoxAddr) });
		}

		/// <summary>
		/// Payload: the address byte, then the 32-bit value, as the reply.
		/// </summary>
		public override byte[] GetSetMsg()
		{
			byte[] payload = new byte[5];
			payload[0] = PanelFields.ByteHex(textBoxAddr);
			BitConverter.GetBytes(PanelFields.UInt32Hex(textBoxValue)).CopyTo(payload, 1);
			return FurPacket.Build(FUR_CMD_NAME.TEMP_MAXIM, payload);
		}
	
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// The reply is one address byte followed by a 32-bit value, so at least 5 bytes are
			// needed; shorter replies change nothing.
			if( payloadLen >= sizeof(byte) + sizeof(Int32) )
			{
				byte Addr = *(byte*)payload;
				// Setting Text raises TextChanged, so the reply goes through the same hex handlers
				// as typed input.
				textBoxAddr.Text = Addr.ToString("x2"); //make sure lowercase
				
				uint Value = *(uint*)(payload + 1);
				// "x2" pads to at least two digits, so 0x5 shows as 05 while 0x1234 keeps all
				// four.
				textBoxValue.Text = Value.ToString("x2"); //make sure lowercase
			}
		}

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#endregion		
	}

	/// <summary>
	/// Summary description for Panel_TEMP_CLICMD.
	///"TEMP-CLICMD"
	/// </summary>
	public class Panel_TEMP_CLICMD : Panel_Binary_Message
	{
		private System.Windows.Forms.Label labelCmd;
		private System.Windows.Forms.TextBox textBoxCmd;
		private System.Windows.Forms.TextBox textBoxReply;


		private void textBoxCmd_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}


		public Panel_TEMP_CLICMD()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Variable dynamic
			p_CanPoll = true;
		}

		/// <summary>
		/// Payload: the command text.
		/// </summary>
		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.TEMP_CLICMD, System.Text.Encoding.ASCII.GetBytes(textBoxCmd.Text));
		}

		
		public void InitializeComponent()
		{
			// because we don't have a designer, it all has to be in here!

			textBoxReply = new TextBox();
			this.Controls.Add(textBoxReply);
			textBoxReply.Name = "textBoxReply";
			textBoxReply.Location = new System.Drawing.Point(19, 40);
			textBoxReply.Size = new System.Drawing.Size(400, 200);
			textBoxReply.TabStop = true;
			textBoxReply.TabIndex = 1;
			textBoxReply.Text = "";
			//Sort the multiline thing out!
			textBoxReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			textBoxReply.Multiline = true;
			textBoxReply.ReadOnly = true;
			textBoxReply.AcceptsReturn = true;
			textBoxReply.AcceptsTab = true;
			textBoxReply.WordWrap = true;
			textBoxReply.Dock = System.Windows.Forms.DockStyle.Fill;

			
			// for CLI Command
			labelCmd = new Label();
			this.Controls.Add(labelCmd);
			labelCmd.Name = "labelCmd";
			labelCmd.Location = new System.Drawing.Point(19, 250);
			labelCmd.AutoSize = true;
			labelCmd.Text = "CLI Command:"; 
			labelCmd.Dock = System.Windows.Forms.DockStyle.Bottom;
			
			textBoxCmd = new TextBox();
			this.Controls.Add(textBoxCmd);
			textBoxCmd.Name = "textBoxCmd";
			textBoxCmd.Location = new System.Drawing.Point(100, 250);
			textBoxCmd.Size = new System.Drawing.Size(220, 20);
			textBoxCmd.TabStop = true;
			textBoxCmd.TabIndex = 0;
			textBoxCmd.Text = "";
			textBoxCmd.TextChanged += new EventHandler(poll_TextChanged);
			textBoxCmd.Dock = System.Windows.Forms.DockStyle.Bottom;
			textBoxCmd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCmd_KeyPress);
		}
	
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			int replyLen = 0;
			// Copying stops at the first zero byte or at payloadLen, whichever comes first.
			while (replyLen < payloadLen && payload[replyLen] != 0)
				replyLen++;
			// Bytes are decoded with the system default code page.
			string reply = new string((sbyte*)payload, 0, replyLen);
			// Replies are appended, so output split over several packets reads as one stream.
			textBoxReply.Text = textBoxReply.Text + reply;

			// The caret moves to the end before scrolling, so the latest output stays visible.
			textBoxReply.Select(textBoxReply.TextLength, 1);
			textBoxReply.ScrollToCaret();

			textBoxReply.Focus();
		}

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion
	}
}
