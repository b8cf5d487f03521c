/*
 * Lays out one Windows Forms panel per receiver message and converts between the panel's controls
 * and that message's binary payload. Each constructor builds its rows in InitializeComponent
 * through the PanelFields helpers, then sets the base class flags for polling, setting and text.
 * GetPollMsg and GetSetMsg turn the controls into a payload and hand it, with the message's
 * command, to FurPacket.Build. PacketReceived first checks that the length covers every field it
 * reads, then reads the payload at fixed byte offsets through a raw pointer. Multi-byte fields are
 * read in host byte order, which is little-endian on x86 and x64.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using System.Globalization;

namespace Alteza
{
    public partial class Panel_CFG_ENG : Panel_Binary_Message
    {
		/// <summary>
		/// The item index is the value sent: 0 for Off, 1 for On.
		/// </summary>
		private ComboBox comboBoxMode;
        public Panel_CFG_ENG()
        {
            // Stays false until InitializeComponent and the flags are done, so the finally block
            // can tell a throw from a normal finish.
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanSet = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    // Releases what InitializeComponent had already built before the exception
                    // leaves the constructor; the exception still propagates to the caller.
                    base.Dispose(true);
                }
            }
        }

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-ENG (Engineering mode)";
			this.comboBoxMode = this.AddCombo("Mode:", "comboBoxMode", "Off", "On");
		}

		public override byte[] GetSetMsg()
		{
			// A one-byte payload holding the chosen index, 0 for Off or 1 for On.
			return FurPacket.Build(FUR_CMD_NAME.CFG_ENG, new byte[] { (byte)comboBoxMode.SelectedIndex });
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
		{
			// When disposing, the return inside the try still runs the finally, so
			// base.Dispose(true) is called and the base.Dispose(false) below is skipped; when not
			// disposing, only base.Dispose(false) runs.
			if (b)
			{
				try
				{
					return;
				}
				finally
				{
                    base.Dispose(true);
				}
			}
            base.Dispose(false);
		}
    }

    public partial class Panel_CFG_ENG_FILTER : Panel_Binary_Message
    {
		/// <summary>
		/// Its index, 0 for Off or 1 for On, is the first payload byte.
		/// </summary>
		private ComboBox comboBoxKalFlt;

		/// <summary>
		/// Its index is the second payload byte.
		/// </summary>
		private ComboBox comboBoxPreFlt;
        public Panel_CFG_ENG_FILTER()
        {
            // Same guard as the other constructors: if anything before the flag is set throws, the
            // finally disposes the base.
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanSet = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-ENG-FILTER (Filter settings)";
			this.comboBoxKalFlt = this.AddCombo("Kalman filter:", "comboBoxKalFlt", "Off", "On");
			this.comboBoxPreFlt = this.AddCombo("Pre-filter:", "comboBoxPreFlt", "Off", "On");
		}

		public override byte[] GetSetMsg()
		{
			// Two bytes in row order, Kalman filter first and pre-filter second; Kalman on with
			// pre-filter off gives 01 00.
			return FurPacket.Build(FUR_CMD_NAME.CFG_ENG_FILTER, new byte[] { (byte)comboBoxKalFlt.SelectedIndex, (byte)comboBoxPreFlt.SelectedIndex });
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
		{
			// True reaches base.Dispose(true) through the finally, while false falls through to
			// base.Dispose(false).
			if (b)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
    }

    public partial class Panel_CFG_ENG_RF : Panel_Binary_Message
    {
    	private ComboBox comboBoxMode;
        public Panel_CFG_ENG_RF()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanSet = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-ENG-RF (RF mode)";
			this.comboBoxMode = this.AddCombo("Mode:", "comboBoxMode", "Mode 0", "Mode 1", "Mode 2");
		}

		public override byte[] GetSetMsg()
		{
			// The index 0, 1 or 2 of the three modes goes out as the single payload byte.
			return FurPacket.Build(FUR_CMD_NAME.CFG_ENG_RF, new byte[] { (byte)comboBoxMode.SelectedIndex });
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
		{
			// Same disposal split as the other panels: one base call either way.
			if (b)
			{
				try
				{
					return;
				}
				finally
				{
                    base.Dispose(true);
				}
			}
            base.Dispose(false);
		}
    }

    public partial class Panel_CFG_NMEAVER : Panel_Binary_Message
    {
    	/// <summary>
    	/// Checked when the receiver reports any value other than 1 to 3; when it is selected,
    	/// GetSetMsg sends version 0.
    	/// </summary>
    	private RadioButton radioButtonNosupport;

        private RadioButton radioButtonV1;

        private RadioButton radioButtonV2;

        private RadioButton radioButtonV3;

        private FlowLayoutPanel flowLayoutPanel;
        public Panel_CFG_NMEAVER()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanSet = true;
                // Unlike the CFG-ENG panels, this one can also poll the current version.
                p_CanPoll = true;
                p_TxtEn = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		/// <summary>
		/// Checking a radio in the flow panel also clears the one checked before, so CheckedChanged
		/// fires for both; acting only on the newly checked button sends one set message per
		/// change. It fires too when PacketReceived checks a button in code.
		/// </summary>
		public void radioButtons_CheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked)
			{
				raise_PacketChangedEvent(GetSetMsg(), true);
			}
		}

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Any first byte other than 1, 2 or 3, including 0, selects No support; a payload
			// starting 02 checks V2, and the group clears the rest. Setting a button that is
			// already checked raises no event.
			if (payloadLen >= 1)
			{
				byte b = *payload;
				if (b != 1)
				{
					if (b != 2)
					{
						if (b != 3)
						{
							radioButtonNosupport.Checked = true;
						}
						else
						{
							radioButtonV3.Checked = true;
						}
					}
					else
					{
						radioButtonV2.Checked = true;
					}
				}
				else
				{
					radioButtonV1.Checked = true;
				}
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-NMEAVER (NMEA version)";
			this.flowLayoutPanel = this.AddFlow("Version:", "flowLayoutPanel");
			EventHandler changed = new EventHandler(this.radioButtons_CheckedChanged);
			this.radioButtonNosupport = flowLayoutPanel.AddRadio("radioButtonNosupport", "No support", changed);
			this.radioButtonV1 = flowLayoutPanel.AddRadio("radioButtonV1", "V1", changed);
			this.radioButtonV2 = flowLayoutPanel.AddRadio("radioButtonV2", "V2", changed);
			this.radioButtonV3 = flowLayoutPanel.AddRadio("radioButtonV3", "V3", changed);
		}

		public override byte[] GetPollMsg()
		{
			// The poll has no payload, only the command.
			return FurPacket.Build(FUR_CMD_NAME.CFG_NMEAVER, null);
		}

		/// <summary>One byte: 1, 2 or 3 for the version, 0 for "no support".</summary>
		public override byte[] GetSetMsg()
		{
			byte version = (byte)(radioButtonV1.Checked ? 1 : radioButtonV2.Checked ? 2 : radioButtonV3.Checked ? 3 : 0);
			return FurPacket.Build(FUR_CMD_NAME.CFG_NMEAVER, new byte[] { version });
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_CFG_SPDHOLD : Panel_Binary_Message
    {
    	/// <summary>
    	/// GetSetMsg reads this box as a 16-bit value, so only 0 to 65535 is sent as typed.
    	/// </summary>
    	private TextBox textBoxSpeed;
        public Panel_CFG_SPDHOLD()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanSet = true;
                p_CanPoll = true;
                p_TxtEn = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			if (payloadLen >= 2)
			{
				// Two bytes in host order; on a little-endian host, payload 2C 01 reads as 300.
				ushort num = (ushort)(*(ushort*)payload);
				textBoxSpeed.Text = num.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-SPDHOLD (Speed hold)";
			this.textBoxSpeed = this.AddBox("Speed threshold:", "textBoxSpeed", this.textBoxUInt32_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_SPDHOLD, null);
		}

		public override byte[] GetSetMsg()
		{
			// PanelFields.UInt16 gives 0 for text that is not a number in 0..65535, so "70000"
			// sends 00 00. BitConverter writes the two bytes in host order, the same order
			// PacketReceived reads.
			return FurPacket.Build(FUR_CMD_NAME.CFG_SPDHOLD, BitConverter.GetBytes(PanelFields.UInt16(textBoxSpeed)));
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
		{
			// Disposing runs base.Dispose(true) through the finally; otherwise only
			// base.Dispose(false).
			if (b)
			{
				try
				{
					return;
				}
				finally
				{
                    base.Dispose(true);
				}
			}
            base.Dispose(false);
		}
    }

    public partial class Panel_MON_VER : Panel_Binary_Message
    {
    	private TextBox textBoxSWVersionVal;

        private TextBox textBoxHWVersionVal;
        public Panel_MON_VER()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();
                p_TxtEn = true;
                p_CanPoll = true;
                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }

        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 32 bytes: two 16-byte fields, software version at offset 0 and hardware
			// version at 16. One buffer serves both, which works because GetString has built its
			// string before the second loop overwrites the bytes.
			if (payloadLen >= 32)
			{
				byte[] array = new byte[16];
				int num = 0;
				do
				{
					array[num] = (byte)(*((sbyte*)(payload + num)));
					num++;
				}
				while (num < 16);
				// Encoding.ASCII turns bytes above 127 into '?'.
				textBoxSWVersionVal.Text = Encoding.ASCII.GetString(array, 0, 16);
				int num2 = 0;
				byte* ptr = payload + 16;
				do
				{
					array[num2] = (byte)(*((sbyte*)(ptr + num2)));
					num2++;
				}
				while (num2 < 16);
				textBoxHWVersionVal.Text = Encoding.ASCII.GetString(array, 0, 16);
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "MON-VER (Receiver version)";
			this.textBoxSWVersionVal = this.AddBox("Software version:", "textBoxSWVersionVal", null);
			this.textBoxHWVersionVal = this.AddBox("Hardware version:", "textBoxHWVersionVal", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.MON_VER, null);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
		{
			// Same split: true goes through the finally to base.Dispose(true).
			if (b)
			{
				try
				{
					return;
				}
				finally
				{
                    base.Dispose(true);
				}
			}
            base.Dispose(false);
		}
    }

    public partial class Panel_MON_INFO : Panel_Binary_Message
    {
    	private TextBox textBoxStr1;
        public Panel_MON_INFO()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanPoll = true;
                p_CanSet = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			string s = string.Empty;
			// The whole payload is the text; a zero-length payload clears the box instead of
			// leaving the old text.
			if (payloadLen > 0)
			{
				s = new string((sbyte*)payload, 0, (int)payloadLen);
			}
			textBoxStr1.Text = s;
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "MON-INFO (Receiver information)";
			this.textBoxStr1 = this.AddBox("Information:", "textBoxStr1", this.Control_ValueChanged);
			this.textBoxStr1.Text = string.Empty;
			this.textBoxStr1.Width = 400;
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.MON_INFO, null);
		}

		/// <summary>The text, in the code page that PacketReceived decodes it with.</summary>
		public override byte[] GetSetMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.MON_INFO, Encoding.Default.GetBytes(textBoxStr1.Text));
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }

    }

    public partial class Panel_MON_BIT : Panel_Binary_Message
    {
    	private TextBox textBoxMask;

        private TextBox textBoxResult;
        public Panel_MON_BIT()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanPoll = true;
                p_AutoPoll = false;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			if (payloadLen >= 4)
			{
				uint num = (uint)(*(int*)payload);
				// Lower-case hex with at least two digits: 5 shows as "05", 0x1A3 as "1a3".
				textBoxResult.Text = num.ToString("x2");
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "MON-BIT (Built-in test)";
			this.textBoxMask = this.AddBox("Test mask (HEX):", "textBoxMask", this.poll_TextChanged);
			this.textBoxResult = this.AddBox("Result (HEX):", "textBoxResult", null);
		}

		/// <summary>The poll carries the 32-bit mask of the tests to run.</summary>
		public override byte[] GetPollMsg()
		{
			// The mask is read by the base class's checkTextBoxUInt32Hex, and BitConverter lays
			// its four bytes out in host order.
			return FurPacket.Build(FUR_CMD_NAME.MON_BIT, BitConverter.GetBytes(checkTextBoxUInt32Hex(textBoxMask)));
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_MON_TRKCHAN : Panel_Binary_Message
    {
		private TextBox textBoxNmeaprn;

		private TextBox textBoxCn0;

		private TextBox textBoxWaitime;

		private RadioButton radioButtonAbnormal;

        private RadioButton radioButtonNormal;

		private FlowLayoutPanel flowLayoutPanelStatus;
        public Panel_MON_TRKCHAN()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();
                p_TxtEn = true;
                p_CanPoll = true;
                p_AutoPoll = false;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			if (payloadLen >= 1)
			{
				// Any non-zero first byte counts as Normal and only 0 as Abnormal; each branch
				// sets both buttons explicitly.
				if (*(byte*)payload != 0)
				{
					radioButtonAbnormal.Checked = false;
					radioButtonNormal.Checked = true;
				}
				else
				{
					radioButtonAbnormal.Checked = true;
					radioButtonNormal.Checked = false;
				}
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "MON-TRKCHAN (Tracking channel test)";
			this.textBoxNmeaprn = this.AddBox("NMEA PRN:", "textBoxNmeaprn", this.poll_TextChanged);
			this.textBoxCn0 = this.AddBox("Min. C/N0 (dBHz):", "textBoxCn0", this.poll_TextChanged);
			this.textBoxWaitime = this.AddBox("Wait time (s):", "textBoxWaitime", this.poll_TextChanged);
			this.flowLayoutPanelStatus = this.AddFlow("Status:", "flowLayoutPanelStatus");
			this.radioButtonNormal = flowLayoutPanelStatus.AddRadio("radioButtonNormal", "Normal", null);
			this.radioButtonAbnormal = flowLayoutPanelStatus.AddRadio("radioButtonAbnormal", "Abnormal", null);
		}

		/// <summary>The poll carries the channel's PRN, the C/N0 it must reach and how long to wait: [prn, cn0, wait u16].</summary>
		public override byte[] GetPollMsg()
		{
			byte prn, cn0;
			ushort wait;
			// TryParse leaves the out value at 0 when it fails, and Mark colours that box yellow,
			// so a bad field goes out as 0 and the poll is still built. For example, "256" fails
			// the byte parse and sends PRN 0.
			PanelFields.Mark(textBoxNmeaprn, byte.TryParse(textBoxNmeaprn.Text, out prn));
			PanelFields.Mark(textBoxCn0, byte.TryParse(textBoxCn0.Text, out cn0));
			PanelFields.Mark(textBoxWaitime, ushort.TryParse(textBoxWaitime.Text, out wait));
			// The wait goes low byte first: 300 (0x012C) gives 2C 01, making a four-byte payload.
			return FurPacket.Build(FUR_CMD_NAME.MON_TRKCHAN, new byte[] { prn, cn0, (byte)wait, (byte)(wait >> 8) });
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            // Disposing runs base.Dispose(true) through the finally; otherwise only
            // base.Dispose(false).
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_MON_CLIENT : Panel_Binary_Message
    {
    	private TextBox textBoxOption;
        public Panel_MON_CLIENT()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanPoll = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			string s = string.Empty;
			// Same decoding as MON-INFO: the whole payload is the text, and a zero-length payload
			// empties the box.
			if (payloadLen > 0)
			{
				s = new string((sbyte*)payload, 0, (int)payloadLen);
			}
			textBoxOption.Text = s;
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "MON-CLIENT (Client option)";
			this.textBoxOption = this.AddBox("Option:", "textBoxOption", null);
			this.textBoxOption.Width = 400;
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_NAV_POSECEF : Panel_Binary_Message
    {
    	private TextBox textBoxiTowVal;

		private TextBox textBoxECEF_X;

		private TextBox textBoxECEF_Y;

		private TextBox textBoxECEF_Z;

		private TextBox textBoxPAccuracyVal;
        public Panel_NAV_POSECEF()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_TxtEn = true;
                p_CanPoll = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 20 bytes: time of week, then X, Y and Z as signed 32-bit values at offsets 4,
			// 8 and 12, and the accuracy at 16.
			if (payloadLen >= 20)
			{
				// The first four bytes times 0.001 give the seconds shown: 123456789 shows as
				// 123456.789.
				double num = (double)(*(uint*)payload) * 0.001;
				textBoxiTowVal.Text = num.ToString();
				int num2 = (int)(*(int*)(payload + 4));
				textBoxECEF_X.Text = num2.ToString();
				int num3 = (int)(*(int*)(payload + 8));
				textBoxECEF_Y.Text = num3.ToString();
				int num4 = (int)(*(int*)(payload + 12));
				textBoxECEF_Z.Text = num4.ToString();
				// Read as int and cast to uint, so all 32 bits count as unsigned: FF FF FF FF
				// shows as 4294967295, not -1.
				uint num5 = (uint)(*(int*)(payload + 16));
				textBoxPAccuracyVal.Text = num5.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "NAV-POSECEF (Position, ECEF)";
			this.textBoxiTowVal = this.AddBox("Time of week (s):", "textBoxiTowVal", null);
			this.textBoxECEF_X = this.AddBox("ECEF X (cm):", "textBoxECEF_X", null);
			this.textBoxECEF_Y = this.AddBox("ECEF Y (cm):", "textBoxECEF_Y", null);
			this.textBoxECEF_Z = this.AddBox("ECEF Z (cm):", "textBoxECEF_Z", null);
			this.textBoxPAccuracyVal = this.AddBox("Position accuracy (cm):", "textBoxPAccuracyVal", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.NAV_POSECEF, null);
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
            
        }
    }

    public partial class Panel_NAV_POSLLH : Panel_Binary_Message
    {
    	private TextBox textBoxiTowVal;

		private TextBox textBoxLongitudeVal;

		private TextBox textBoxLatitudeVal;

		private TextBox textBoxHeightVal;

		private TextBox textBoxHeightMSLVal;

		private TextBox textBoxHorizontalAccuracyVal;

		private TextBox textBoxVerticalAccuracyVal;
        public Panel_NAV_POSLLH()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_TxtEn = true;
                p_CanPoll = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 28 bytes: time of week, longitude, latitude, two heights and two accuracies,
			// four bytes each; longitude comes before latitude.
			if (payloadLen >= 28)
			{
				double num = (double)(*(uint*)payload) * 0.001;
				textBoxiTowVal.Text = num.ToString();
				// Degrees are stored times 10^7, so a raw 1234567890 is about 123.456789 degrees.
				double num2 = Math.Pow(10.0, -7.0) * (double)(*(int*)(payload + 4));
				textBoxLongitudeVal.Text = num2.ToString();
				double num3 = Math.Pow(10.0, -7.0) * (double)(*(int*)(payload + 8));
				textBoxLatitudeVal.Text = num3.ToString();
				int num4 = (int)(*(int*)(payload + 12));
				textBoxHeightVal.Text = num4.ToString();
				int num5 = (int)(*(int*)(payload + 16));
				textBoxHeightMSLVal.Text = num5.ToString();
				uint num6 = (uint)(*(int*)(payload + 20));
				textBoxHorizontalAccuracyVal.Text = num6.ToString();
				uint num7 = (uint)(*(int*)(payload + 24));
				textBoxVerticalAccuracyVal.Text = num7.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "NAV-POSLLH (Geodetic position)";
			this.textBoxiTowVal = this.AddBox("Time of week (s):", "textBoxiTowVal", null);
			this.textBoxLongitudeVal = this.AddBox("Longitude (deg):", "textBoxLongitudeVal", null);
			this.textBoxLatitudeVal = this.AddBox("Latitude (deg):", "textBoxLatitudeVal", null);
			this.textBoxHeightVal = this.AddBox("Height above ellipsoid (mm):", "textBoxHeightVal", null);
			this.textBoxHeightMSLVal = this.AddBox("Height above MSL (mm):", "textBoxHeightMSLVal", null);
			this.textBoxHorizontalAccuracyVal = this.AddBox("Horizontal accuracy (mm):", "textBoxHorizontalAccuracyVal", null);
			this.textBoxVerticalAccuracyVal = this.AddBox("Vertical accuracy (mm):", "textBoxVerticalAccuracyVal", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.NAV_POSLLH, null);
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_NAV_STATUS : Panel_Binary_Message
    {
    	private TextBox textBoxiTowVal;

		private TextBox textBoxGPSFixTypeVal;

		private TextBox textBoxFlagsVal;

		private TextBox textBoxDiffStatVal;

		private TextBox textBoxTTFFVal;

		private TextBox textBoxMSSSVal;
        public Panel_NAV_STATUS()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_CanPoll = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 16 bytes: time of week, three single bytes at offsets 4 to 6, byte 7 unread,
			// then two unsigned 32-bit times at 8 and 12.
			if (payloadLen >= 16)
			{
				double num = (double)(*(uint*)payload) * 0.001;
				textBoxiTowVal.Text = num.ToString();
				byte b = (byte)(*(byte*)(payload + 4));
				textBoxGPSFixTypeVal.Text = b.ToString();
				sbyte b2 = (sbyte)(*(byte*)(payload + 5));
				textBoxFlagsVal.Text = b2.ToString();
				sbyte b3 = (sbyte)(*(byte*)(payload + 6));
				textBoxDiffStatVal.Text = b3.ToString();
				uint num2 = (uint)(*(int*)(payload + 8));
				textBoxTTFFVal.Text = num2.ToString();
				uint num3 = (uint)(*(int*)(payload + 12));
				textBoxMSSSVal.Text = num3.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "NAV-STATUS (Receiver navigation status)";
			this.textBoxiTowVal = this.AddBox("Time of week (s):", "textBoxiTowVal", null);
			this.textBoxGPSFixTypeVal = this.AddBox("Fix type:", "textBoxGPSFixTypeVal", null);
			this.textBoxFlagsVal = this.AddBox("Flags:", "textBoxFlagsVal", null);
			this.textBoxDiffStatVal = this.AddBox("Differential status:", "textBoxDiffStatVal", null);
			this.textBoxTTFFVal = this.AddBox("Time to first fix (ms):", "textBoxTTFFVal", null);
			this.textBoxMSSSVal = this.AddBox("Time since startup (ms):", "textBoxMSSSVal", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.NAV_STATUS, null);
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_NAV_DOP : Panel_Binary_Message
    {
    	private TextBox textBoxiTowVal;

		private TextBox textBoxGDOPVal;

		private TextBox textBoxPDOPVal;

		private TextBox textBoxTDOPVal;

		private TextBox textBoxVDOPVal;

		private TextBox textBoxHDOPVal;

		private TextBox textBoxNDOPVal;

		private TextBox textBoxEDOPVal;
        public Panel_NAV_DOP()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                p_TxtEn = true;
                p_CanPoll = true;

                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 18 bytes: time of week, then seven unsigned 16-bit values at offsets 4 to 16
			// in GDOP, PDOP, TDOP, VDOP, HDOP, NDOP, EDOP order.
			if (payloadLen >= 18)
			{
				double num = (double)(*(uint*)payload) * 0.001;
				textBoxiTowVal.Text = num.ToString();
				// Each value is stored times 100: 150 shows as 1.5.
				double num2 = (double)(*(ushort*)(payload + 4)) * 0.01;
				textBoxGDOPVal.Text = num2.ToString();
				double num3 = (double)(*(ushort*)(payload + 6)) * 0.01;
				textBoxPDOPVal.Text = num3.ToString();
				double num4 = (double)(*(ushort*)(payload + 8)) * 0.01;
				textBoxTDOPVal.Text = num4.ToString();
				double num5 = (double)(*(ushort*)(payload + 10)) * 0.01;
				textBoxVDOPVal.Text = num5.ToString();
				double num6 = (double)(*(ushort*)(payload + 12)) * 0.01;
				textBoxHDOPVal.Text = num6.ToString();
				double num7 = (double)(*(ushort*)(payload + 14)) * 0.01;
				textBoxNDOPVal.Text = num7.ToString();
				double num8 = (double)(*(ushort*)(payload + 16)) * 0.01;
				textBoxEDOPVal.Text = num8.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "NAV-DOP (Dilution of precision)";
			this.textBoxiTowVal = this.AddBox("Time of week (s):", "textBoxiTowVal", null);
			this.textBoxGDOPVal = this.AddBox("GDOP:", "textBoxGDOPVal", null);
			this.textBoxPDOPVal = this.AddBox("PDOP:", "textBoxPDOPVal", null);
			this.textBoxTDOPVal = this.AddBox("TDOP:", "textBoxTDOPVal", null);
			this.textBoxVDOPVal = this.AddBox("VDOP:", "textBoxVDOPVal", null);
			this.textBoxHDOPVal = this.AddBox("HDOP:", "textBoxHDOPVal", null);
			this.textBoxNDOPVal = this.AddBox("NDOP:", "textBoxNDOPVal", null);
			this.textBoxEDOPVal = this.AddBox("EDOP:", "textBoxEDOPVal", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.NAV_DOP, null);
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_NAV_TIME : Panel_Binary_Message
    {
		private FlowLayoutPanel flowLayoutPanelType;

		private RadioButton radioButtonGps;

		private RadioButton radioButtonBd;

		private TextBox textBoxWeek;

		private TextBox textBoxRefTow;

		private TextBox textBoxFracTow;

		private TextBox textBoxLeapSec;

		private TextBox textBoxTimeErr;

		private FlowLayoutPanel flowLayoutPanelGroup;

		private CheckBox checkBoxWeek;

		private CheckBox checkBoxSecond;

		private CheckBox checkBoxLeapSecond;
        public Panel_NAV_TIME()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();

                // Poll only; this panel sets no text flag, unlike NAV-CLOCK.
                p_CanPoll = true;
                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 16 bytes: system byte, validity bits, fraction at 2, time of week at 4, week
			// at 8, leap seconds at 10 and time error at 12. The code fills the boxes in a
			// different order from these offsets.
			if (payloadLen >= 16)
			{
				// Only 1 selects BD; 0 and every other value select GPS.
				if (*payload != 1)
				{
					radioButtonBd.Checked = false;
					radioButtonGps.Checked = true;
				}
				else
				{
					radioButtonBd.Checked = true;
					radioButtonGps.Checked = false;
				}
				// Bit 0 marks the week valid, bit 1 the second and bit 2 the leap second: 0x05
				// checks Week and Leap second and clears Second.
				if ((byte)(*(byte*)(payload + 1) & 1) != 0)
				{
					checkBoxWeek.Checked = true;
				}
				else
				{
					checkBoxWeek.Checked = false;
				}
				if ((byte)(*(byte*)(payload + 1) & 2) != 0)
				{
					checkBoxSecond.Checked = true;
				}
				else
				{
					checkBoxSecond.Checked = false;
				}
				if ((byte)(*(byte*)(payload + 1) & 4) != 0)
				{
					checkBoxLeapSecond.Checked = true;
				}
				else
				{
					checkBoxLeapSecond.Checked = false;
				}
				uint num = (uint)(*(ushort*)(payload + 8));
				textBoxWeek.Text = num.ToString();
				uint num2 = (uint)(*(int*)(payload + 4));
				textBoxRefTow.Text = num2.ToString();
				// A signed 16-bit read: FF FF shows as -1.
				short num3 = (short)(*(short*)(payload + 2));
				textBoxFracTow.Text = num3.ToString();
				short num4 = (short)(*(short*)(payload + 10));
				textBoxLeapSec.Text = num4.ToString();
				uint num5 = (uint)(*(int*)(payload + 12));
				textBoxTimeErr.Text = num5.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "NAV-TIME (Receiver time)";
			this.flowLayoutPanelType = this.AddFlow("Time system:", "flowLayoutPanelType");
			this.radioButtonGps = flowLayoutPanelType.AddRadio("radioButtonGps", "GPS", null);
			this.radioButtonBd = flowLayoutPanelType.AddRadio("radioButtonBd", "BD", null);
			this.textBoxWeek = this.AddBox("Week:", "textBoxWeek", null);
			this.textBoxRefTow = this.AddBox("Time of week (s):", "textBoxRefTow", null);
			this.textBoxFracTow = this.AddBox("Fraction (ms):", "textBoxFracTow", null);
			this.textBoxLeapSec = this.AddBox("Leap seconds:", "textBoxLeapSec", null);
			this.textBoxTimeErr = this.AddBox("Time error (ns):", "textBoxTimeErr", null);
			this.flowLayoutPanelGroup = this.AddFlow("Valid:", "flowLayoutPanelGroup");
			this.checkBoxWeek = flowLayoutPanelGroup.AddCheck("checkBoxWeek", "Week", null);
			this.checkBoxSecond = flowLayoutPanelGroup.AddCheck("checkBoxSecond", "Second", null);
			this.checkBoxLeapSecond = flowLayoutPanelGroup.AddCheck("checkBoxLeapSecond", "Leap second", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.NAV_TIME, null);
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

    public partial class Panel_NAV_CLOCK : Panel_Binary_Message
    {
    	private TextBox textBoxiTowVal;

		private TextBox textBoxClkBiasVal;

		private TextBox textBoxClkDriftVal;

		private TextBox textBoxTimeAccuracyVal;

		private TextBox textBoxFreqAccuracyVal;
        public Panel_NAV_CLOCK()
        {
            bool InitSuccess = false;
            try
            {
                InitializeComponent();
                p_TxtEn = true;
                p_CanPoll = true;
                InitSuccess = true;
            }
            finally
            {
                if (!InitSuccess)
                {
                    base.Dispose(true);
                }
            }
        }

		public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
			// Needs 20 bytes: time of week, signed bias and drift at offsets 4 and 8, unsigned
			// accuracies at 12 and 16.
			if (payloadLen >= 20)
			{
				double num = (double)(*(uint*)payload) * 0.001;
				textBoxiTowVal.Text = num.ToString();
				int num2 = (int)(*(int*)(payload + 4));
				textBoxClkBiasVal.Text = num2.ToString();
				int num3 = (int)(*(int*)(payload + 8));
				textBoxClkDriftVal.Text = num3.ToString();
				uint num4 = (uint)(*(int*)(payload + 12));
				textBoxTimeAccuracyVal.Text = num4.ToString();
				uint num5 = (uint)(*(int*)(payload + 16));
				textBoxFreqAccuracyVal.Text = num5.ToString();
			}
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "NAV-CLOCK (Clock solution)";
			this.textBoxiTowVal = this.AddBox("Time of week (s):", "textBoxiTowVal", null);
			this.textBoxClkBiasVal = this.AddBox("Clock bias (ns):", "textBoxClkBiasVal", null);
			this.textBoxClkDriftVal = this.AddBox("Clock drift (ns/s):", "textBoxClkDriftVal", null);
			this.textBoxTimeAccuracyVal = this.AddBox("Time accuracy (ns):", "textBoxTimeAccuracyVal", null);
			this.textBoxFreqAccuracyVal = this.AddBox("Frequency accuracy (ps/s):", "textBoxFreqAccuracyVal", null);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.NAV_CLOCK, null);
		}

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (b)
            {
                try
                {
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }

	/// <summary>
	/// Rows of a panel's table, made with the base class's AddControlRow, and the colour of a
	/// box whose text the builder could not read.
	/// </summary>
	internal static class PanelFields
	{
		public static unsafe Label AddRow(this Panel_Binary_Message panel, string text, Control value)
		{
			// The base's AddControlRow takes the label as a pointer to an ANSI string, so the text
			// is first copied into unmanaged memory. The finally frees it once the call returns or
			// throws.
			IntPtr label = Marshal.StringToHGlobalAnsi(text);
			try
			{
				return panel.AddControlRow((sbyte*)label, value);
			}
			finally
			{
				Marshal.FreeHGlobal(label);
			}
		}

		/// <summary>A text box row. A box with a handler starts at "0"; one without is read-only.</summary>
		public static TextBox AddBox(this Panel_Binary_Message panel, string text, string name, EventHandler changed)
		{
			TextBox box = new TextBox();
			box.Name = name;
			box.Width = 140;
			// With no handler, nothing reacts to edits, so the box is made read-only.
			if (changed == null)
			{
				box.ReadOnly = true;
			}
			else
			{
				// Set before the handler is attached, so building the panel does not call it.
				box.Text = "0";
				box.TextChanged += changed;
			}
			panel.AddRow(text, box);
			return box;
		}

		/// <summary>A drop-down row showing its first item; a change raises the set message.</summary>
		public static ComboBox AddCombo(this Panel_Binary_Message panel, string text, string name, params object[] items)
		{
			ComboBox combo = new ComboBox();
			combo.Name = name;
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.Items.AddRange(items);
			// Selected before SelectedIndexChanged is hooked, so building the panel raises no
			// value-changed event. DropDownList lets the user pick only listed items.
			combo.SelectedIndex = 0;
			combo.SelectedIndexChanged += new EventHandler(panel.Control_ValueChanged);
			panel.AddRow(text, combo);
			return combo;
		}

		public static FlowLayoutPanel AddFlow(this Panel_Binary_Message panel, string text, string name)
		{
			FlowLayoutPanel flow = new FlowLayoutPanel();
			flow.Name = name;
			// Sizes itself to its buttons, keeps them on one line and has no margin of its own.
			flow.AutoSize = true;
			flow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flow.WrapContents = false;
			flow.Margin = new Padding(0);
			panel.AddRow(text, flow);
			return flow;
		}

		public static RadioButton AddRadio(this FlowLayoutPanel flow, string name, string text, EventHandler changed)
		{
			RadioButton radio = new RadioButton();
			radio.Name = name;
			radio.Text = text;
			radio.AutoSize = true;
			// Without a handler the button has no CheckedChanged subscriber, as for display-only
			// status buttons.
			if (changed != null)
				radio.CheckedChanged += changed;
			// Radio buttons in the same flow panel form one group: checking one clears the others.
			flow.Controls.Add(radio);
			return radio;
		}

		public static CheckBox AddCheck(this FlowLayoutPanel flow, string name, string text, EventHandler changed)
		{
			CheckBox check = new CheckBox();
			check.Name = name;
			check.Text = text;
			check.AutoSize = true;
			if (changed != null)
				check.CheckedChanged += changed;
			flow.Controls.Add(check);
			return check;
		}

		/// <summary>The payload that write puts down (little-endian), framed as cmd.</summary>
		public static byte[] Build(FUR_CMD_NAME cmd, Action<BinaryWriter> write)
		{
			// BinaryWriter always writes little-endian, whatever the host: write = w =>
			// w.Write((ushort)300) gives the payload 2C 01.
			MemoryStream payload = new MemoryStream();
			write(new BinaryWriter(payload));
			return FurPacket.Build(cmd, payload.ToArray());
		}

		// The value of a box, or 0 when its text is not one (the box's handler colours it).
		public static byte Byte(TextBox box) { byte v; byte.TryParse(box.Text, out v); return v; }
		/// <summary>
		/// HexNumber accepts digits only, with no "0x" prefix: "1F" gives 31, while "0x1F" fails
		/// and gives 0.
		/// </summary>
		public static byte ByteHex(TextBox box) { byte v; byte.TryParse(box.Text, NumberStyles.HexNumber, Application.CurrentCulture, out v); return v; }
		public static uint UInt32Hex(TextBox box) { uint v; uint.TryParse(box.Text, NumberStyles.HexNumber, Application.CurrentCulture, out v); return v; }
		/// <summary>
		/// Out-of-range text also fails: "65536" gives 0.
		/// </summary>
		public static ushort UInt16(TextBox box) { ushort v; ushort.TryParse(box.Text, out v); return v; }
		public static uint UInt32(TextBox box) { uint v; uint.TryParse(box.Text, out v); return v; }
		public static int Int32(TextBox box) { int v; int.TryParse(box.Text, out v); return v; }
		/// <summary>
		/// Without a provider these parse in the current culture, so the decimal separator follows
		/// the user's settings.
		/// </summary>
		public static float Single(TextBox box) { float v; float.TryParse(box.Text, out v); return v; }
		public static double Double(TextBox box) { double v; double.TryParse(box.Text, out v); return v; }

		/// <summary>The raw value that, multiplied by scale, gives the box's value.</summary>
		public static long Scaled(TextBox box, double scale) { return (long)Math.Round(Double(box) / scale); }

		/// <summary>White when the builder could read the box, yellow when not.</summary>
		public static void Mark(TextBox box, bool ok)
		{
			box.BackColor = ok ? System.Drawing.Color.White : System.Drawing.Color.Yellow;
		}
	}
}
