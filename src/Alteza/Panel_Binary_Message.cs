/*
 * Serves as the base panel for editing and showing one binary message: a top tool strip shows the
 * message name, elapsed seconds and payload length, and a two-column table holds rows that
 * subclasses add. Edits in the text boxes run a type-specific parse check and tint the box. They
 * then ask the subclass for a fresh set or poll message through the virtual builders and pass it
 * out through PacketChangedEvent. Three flags say whether the panel can poll, can set, or uses
 * text mode, and each raises its own change event only when its value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Alteza
{
	public abstract class Panel_Binary_Message : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Carries a built packet and whether it came from the set builder (true) or the poll
		/// builder (false), as raised by the change handlers.
		/// </summary>
		public delegate void PacketChanged(byte[] p0, bool p1);

		/// <summary>
		/// Returned by TypeToSend; the base always answers OnePacket, and subclasses override it to
		/// pick another mode.
		/// </summary>
		public enum PacketSendType
		{
			OnePacket = 0,
			MultiPacket = 1,
			MultiPacketRequireACK = 2,
			MultiPoll = 3
		}

		public Panel_Binary_Message()
		{
			bool fail = true;
			try
			{
				// The backing fields are written directly, not through the p_ properties, so
				// construction raises none of the change events.
				this.m_CanPoll = false;
				this.m_CanSet = false;
				this.m_TxtEn = false;
				this.p_AutoPoll = true;

				//
				// toolStripTop
				//
				this.toolStripTop = new System.Windows.Forms.ToolStrip();
				this.toolStripLabelMsgName = new System.Windows.Forms.ToolStripLabel();
				this.toolStripLabelElpsedSecs = new System.Windows.Forms.ToolStripLabel();
				this.toolStripLabelPayloadLen = new System.Windows.Forms.ToolStripLabel();
				this.toolStripTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				this.toolStripTop.Name = "toolStripTop";
				this.toolStripTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripLabelMsgName,
				this.toolStripLabelElpsedSecs,
				this.toolStripLabelPayloadLen});
				this.toolStripTop.Location = new System.Drawing.Point(0, 0);
				this.toolStripTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
				this.toolStripTop.Size = new System.Drawing.Size(344, 34);
				this.toolStripTop.TabIndex = 0;
				this.toolStripTop.Text = "toolStripTop";
				this.toolStripLabelMsgName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
				this.toolStripLabelMsgName.Margin = new System.Windows.Forms.Padding(5, 10, 0, 10);
				this.toolStripLabelMsgName.Name = "toolStripLabelMsgName";
				this.toolStripLabelMsgName.Size = new System.Drawing.Size(68, 14);
				this.toolStripLabelMsgName.Text = "Packet Description";
				this.toolStripLabelElpsedSecs.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.toolStripLabelElpsedSecs.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
				this.toolStripLabelElpsedSecs.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
				this.toolStripLabelElpsedSecs.Name = "toolStripLabelElpsedSecs";
				this.toolStripLabelElpsedSecs.Size = new System.Drawing.Size(23, 31);
				// Elapsed seconds starts at "0 s" and payload length stays blank until
				// UpdateElapsedSecs and UpdatePayloadLen set them.
				this.toolStripLabelElpsedSecs.Text = "0 s";
				this.toolStripLabelPayloadLen.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
				this.toolStripLabelPayloadLen.Name = "toolStripLabelPayloadLen";
				this.toolStripLabelPayloadLen.Text = "";

				//
				// tableLayoutPanel
				//
				this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
				// The table grows and shrinks with its rows; it starts with no rows, and
				// AddControlRow raises RowCount one at a time, with both columns on their default
				// style.
				this.tableLayoutPanel.AutoSize = true;
				this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this.tableLayoutPanel.ColumnCount = 2;
				this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tableLayoutPanel.Location = new System.Drawing.Point(10, 50);
				this.tableLayoutPanel.Name = "tableLayoutPanel";
				this.tableLayoutPanel.RowCount = 0;
				this.tableLayoutPanel.TabIndex = 0;
				this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());

				//
				// Panel_Binary_Message
				//
				this.Controls.Add(this.toolStripTop);
				this.Controls.Add(this.tableLayoutPanel);
				// Fills its parent and scrolls when the table rows run past the visible area.
				this.Dock = System.Windows.Forms.DockStyle.Fill;
				this.Size = new System.Drawing.Size(640, 480);
				this.AutoScroll = true;
				this.TabStop = true;
				this.TabIndex = 0;
				fail = false;
			}
			finally
			{
				// If any setup above throws, the partly built panel is disposed before the
				// exception leaves the constructor.
				if (fail) base.Dispose(true);
			}
		}

		public event PacketChanged PacketChangedEvent;

		protected void raise_PacketChangedEvent(byte[] value0, bool value1)
		{
			// The delegate is copied to a local first so that a handler removed on another thread
			// between the null check and the call cannot cause a null reference; with no
			// subscribers nothing happens. The other raise_ methods follow the same pattern.
			Panel_Binary_Message.PacketChanged b = this.PacketChangedEvent;
			if (b != null)
			{
				b(value0, value1);
			}
		}

		public event System.EventHandler CanPollChanged;

		protected void raise_CanPollChanged(object value0, System.EventArgs value1)
		{
			System.EventHandler b = this.CanPollChanged;
			if (b != null)
			{
				b(value0, value1);
			}
		}

		public event System.EventHandler CanSetChanged;

		protected void raise_CanSetChanged(object value0, System.EventArgs value1)
		{
			System.EventHandler b = this.CanSetChanged;
			if (b != null)
			{
				b(value0, value1);
			}
		}

		public event System.EventHandler CheckTxtChanged;

		protected void raise_CheckTxtChanged(object value0, System.EventArgs value1)
		{
			System.EventHandler b = this.CheckTxtChanged;
			if (b != null)
			{
				b(value0, value1);
			}
		}

		public bool p_CanPoll
		{
			get
			{
				return this.m_CanPoll;
			}
			set
			{
				// Raises CanPollChanged only on a real change, so setting the same value again
				// fires nothing.
				if ((value != this.m_CanPoll))
				{
					this.m_CanPoll = value;
					this.raise_CanPollChanged(this, new System.EventArgs());
				}
			}
		}

		public bool p_CanSet
		{
			get
			{
				return this.m_CanSet;
			}
			set
			{
				if ((value != this.m_CanSet))
				{
					this.m_CanSet = value;
					this.raise_CanSetChanged(this, new System.EventArgs());
				}
			}
		}

		public bool p_TxtEn
		{
			get
			{
				return this.m_TxtEn;
			}
			set
			{
				if ((value != this.m_TxtEn))
				{
					this.m_TxtEn = value;
					this.raise_CheckTxtChanged(this, new System.EventArgs());
				}
			}
		}

		/// <summary>
		/// Handler for controls other than text boxes: rebuilds the set message and raises it with
		/// no validation.
		/// </summary>
		public virtual void Control_ValueChanged(object sender, System.EventArgs e)
		{
			byte[] tempByteArray = GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		/// <summary>
		/// A failed parse only tints the box yellow; the set message is still rebuilt and raised,
		/// so GetSetMsg must cope with text that does not parse.
		/// </summary>
		public virtual void textBoxByte_TextChanged(object sender, System.EventArgs e)
		{
			byte dummyByte;
			// Uses the current culture's integer rules; "255" passes, while "256" and "-1" fail
			// and turn the box yellow.
			if (byte.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, out dummyByte)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void textBoxByteHex_TextChanged(object sender, System.EventArgs e)
		{
			byte dummyByte;
			// HexNumber takes bare digits only: "ff" and "FF" give 255, while "0xFF" and "100"
			// fail.
			if (byte.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, System.Globalization.NumberStyles.HexNumber, System.Windows.Forms.Application.CurrentCulture, out dummyByte)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void textBoxSInt32_TextChanged(object sender, System.EventArgs e)
		{
			int dummyInt32;
			// Same check for a signed 32-bit value, so "-5" passes and "2147483648" fails.
			if (int.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, out dummyInt32)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void textBoxUInt32_TextChanged(object sender, System.EventArgs e)
		{
			uint dummyUInt32;
            if (uint.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, out dummyUInt32)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void textBoxUInt32Hex_TextChanged(object sender, System.EventArgs e)
		{
			uint dummyUInt32;
			// Hex form of the 32-bit check; "FFFFFFFF" passes and nine hex digits fail.
			if (uint.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, System.Globalization.NumberStyles.HexNumber, System.Windows.Forms.Application.CurrentCulture, out dummyUInt32)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void textBoxSingle_TextChanged(object sender, System.EventArgs e)
		{
			float dummySingle;
			// The float and double checks accept what the current culture parses, so the decimal
			// separator follows the user's locale.
			if (float.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, out dummySingle)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void textBoxDouble_TextChanged(object sender, System.EventArgs e)
		{
			double dummyDouble;
			if (double.TryParse(((System.Windows.Forms.TextBox)(sender)).Text, out dummyDouble)) { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.White; }
			else { ((System.Windows.Forms.TextBoxBase)(sender)).BackColor = System.Drawing.Color.Yellow; }

			byte[] tempByteArray = this.GetSetMsg();
			this.raise_PacketChangedEvent(tempByteArray, true);
		}

		public virtual void poll_TextChanged(object sender, System.EventArgs e)
		{
			// Poll edits rebuild the poll message instead and raise it with false.
			byte[] tempByteArray = this.GetPollMsg();
			this.raise_PacketChangedEvent(tempByteArray, false);
		}

		/// <summary>
		/// Read-only views of the three flags and AutoPoll; only subclasses change them, through
		/// the p_ setters or the field.
		/// </summary>
		public bool CanPoll
		{
			get
			{
				return this.m_CanPoll;
			}
		}

		public bool CanSet
		{
			get
			{
				return this.m_CanSet;
			}
		}

		public bool TxtEn
		{
			get
			{
				return this.m_TxtEn;
			}
		}

		public bool AutoPoll
		{
			get
			{
				return this.p_AutoPoll;
			}
		}
		/// <summary>
		/// The default builders return null; subclasses that can poll or set override them, and
		/// listeners of PacketChangedEvent get null from any panel that does not.
		/// </summary>
		public virtual byte[] GetPollMsg()
		{
			return null;
		}

		public virtual byte[] GetSetMsg()
		{
			return null;
		}

		public virtual PacketSendType TypeToSend
		{
			get
			{
				return PacketSendType.OnePacket;
			}
		}

		/// <summary>
		/// Multi-message counterpart of GetSetMsg, null by default.
		/// </summary>
		public virtual byte[][] GetSetMsgs()
		{
			return null;
		}

		public virtual void UpdateElapsedSecs(int elapsedSec)
		{
			// Zero or negative counts are ignored and the label keeps its last text; 7 shows as "7
			// s".
			if (elapsedSec > 0)
			{
				toolStripLabelElpsedSecs.Text = elapsedSec.ToString() + " s";
			}
		}

		public virtual void UpdatePayloadLen(int Length)
		{
			// Length 12 shows as "(PL: 12 B)".
			toolStripLabelPayloadLen.Text = "(PL: " + Length.ToString() + " B)";
		}

		public virtual unsafe System.Windows.Forms.Label AddControlRow(sbyte* labeltext, System.Windows.Forms.Control value)
		{
			// The new row index is the old RowCount, so the first call fills row 0 and leaves
			// RowCount at 1.
			int newrow = tableLayoutPanel.RowCount;
			tableLayoutPanel.RowCount = newrow + 1;

			System.Windows.Forms.Label label = new System.Windows.Forms.Label();
			// labeltext must point to a zero-terminated byte string; characters are read up to the
			// first zero byte.
			label.Text = new string(labeltext);
			label.AutoSize = true;
			label.Dock = System.Windows.Forms.DockStyle.Fill;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			label.TabStop = false;

			tableLayoutPanel.Controls.Add(label, 0, newrow);
			// A null value leaves the right cell empty, giving a label-only row; the label is
			// returned so the caller can change it later.
			if (value != null) tableLayoutPanel.Controls.Add(value, 1, newrow);

			return label;
		}
		/// <summary>
		/// Builds the whole packet of cmd: the payload is addr, then data, little-endian.
		/// </summary>
		public static byte[] CreateCmd(FUR_CMD_NAME cmd, uint addr, byte[] data)
		{
			// The payload holds 4 address bytes plus the data, so null data gives a 4-byte
			// payload.
			byte[] payload = new byte[4 + (data == null ? 0 : data.Length)];
			// BitConverter follows host byte order, which is little-endian on usual Windows
			// hardware: address 0x12345678 with data {0xAA} gives 78 56 34 12 AA.
			BitConverter.GetBytes(addr).CopyTo(payload, 0);
			if (data != null) data.CopyTo(payload, 4);
			return FurPacket.Build(cmd, payload);
		}

		/// <summary>
		/// The hex value of the box, or uint.MaxValue when its text is not one. The box turns
		/// white or yellow as in textBoxUInt32Hex_TextChanged.
		/// </summary>
		protected uint checkTextBoxUInt32Hex(System.Windows.Forms.TextBox box)
		{
			uint value;
			if (uint.TryParse(box.Text, System.Globalization.NumberStyles.HexNumber, System.Windows.Forms.Application.CurrentCulture, out value))
			{
				box.BackColor = System.Drawing.Color.White;
				return value;
			}
			box.BackColor = System.Drawing.Color.Yellow;
			return uint.MaxValue;
		}

        /// <summary>
        /// The default ignores incoming packets; overrides read payloadLen bytes from payload, as
        /// the ACK/NAK panel reads its first two.
        /// </summary>
        public virtual unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
        }
		private bool m_CanPoll;
		private bool m_CanSet;
		private bool m_TxtEn;
		/// <summary>
		/// Protected so subclasses can switch auto polling directly; the constructor starts it true
		/// and AutoPoll exposes it.
		/// </summary>
		protected bool p_AutoPoll;

		/// <summary>
		/// Public so the owner can set the message name and other strip text directly.
		/// </summary>
		public System.Windows.Forms.ToolStrip toolStripTop;
		public System.Windows.Forms.ToolStripLabel toolStripLabelMsgName;
		public System.Windows.Forms.ToolStripLabel toolStripLabelElpsedSecs;
		public System.Windows.Forms.ToolStripLabel toolStripLabelPayloadLen;
		public System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
	}
}
