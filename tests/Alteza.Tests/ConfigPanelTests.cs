/*
 * Drives single message panels directly, and through the Messages window, to check how each one
 * builds, parses and validates its binary messages. Panels are created by type from the TheoryData
 * tables and their named controls are filled through Set. Payload checks the packet frame and
 * command of the bytes from GetSetMsg or GetPollMsg and strips them down to the payload. Set
 * messages are fed back through Receive into a second panel of the same type to prove a round
 * trip. The WithStandIn tests open a main window on a StandIn port, so node selection, Send and
 * Poll travel over a real connection, and ACK_ACK replies are collected for the acked check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	/// <summary>The CFG, NAV, MON and AID panels of the Messages window: their builders and parsers.</summary>
	public unsafe class ConfigPanelTests
	{
		static Control Find(Panel_Binary_Message panel, string name)
		{
			// Searches nested child controls too and takes the first match; a name that no control
			// has throws IndexOutOfRangeException instead of returning null.
			return panel.Controls.Find(name, true)[0];
		}

		static void Set(Panel_Binary_Message panel, string name, object value)
		{
			Control c = Find(panel, name);
			// The value must be boxed as the type the control expects: int for a ComboBox index or
			// a NumericUpDown, bool for a CheckBox or RadioButton, and string for anything else
			// such as a TextBox. Any other pairing throws InvalidCastException.
			if (c is ComboBox) ((ComboBox)c).SelectedIndex = (int)value;
			else if (c is NumericUpDown) ((NumericUpDown)c).Value = (int)value;
			else if (c is CheckBox) ((CheckBox)c).Checked = (bool)value;
			else if (c is RadioButton) ((RadioButton)c).Checked = (bool)value;
			else c.Text = (string)value;
		}

		/// <summary>The payload of a whole packet, checked to be the message cmd.</summary>
		static byte[] Payload(byte[] packet, FUR_CMD_NAME cmd)
		{
			FUR_CMD_NAME name;
			// The whole frame must pass FurPacket.IsValid before the name is read from bytes 2 and
			// 3, so a malformed packet fails here rather than in the command comparison.
			Assert.True(FurPacket.IsValid(packet, 0, packet.Length));
			Assert.True(FurPacket.TryGetName(packet[2], packet[3], out name));
			Assert.Equal(cmd, name);
			// The copy starts at HeaderLength and takes the length minus Overhead, so the Overhead
			// minus HeaderLength bytes at the end are left out; a packet with no payload gives a
			// zero-length array.
			byte[] payload = new byte[packet.Length - FurPacket.Overhead];
			Array.Copy(packet, FurPacket.HeaderLength, payload, 0, payload.Length);
			return payload;
		}

		static void Receive(Panel_Binary_Message panel, FUR_CMD_NAME cmd, byte[] payload)
		{
			// The array is pinned so the pointer handed to PacketReceived stays valid for the
			// whole call, together with the byte count as a uint.
			fixed (byte* p = payload)
				panel.PacketReceived(cmd, p, (uint)payload.Length);
		}

		/// <summary>
		/// Each row gives a panel type, the command its packet must carry, and pairs of control
		/// name and value for Set; the values must change the message from the panel's defaults,
		/// which the round-trip test asserts.
		/// </summary>
		public static TheoryData<Type, FUR_CMD_NAME, object[]> SetPanels = new TheoryData<Type, FUR_CMD_NAME, object[]>
		{
			{ typeof(Panel_CFG_PRT), FUR_CMD_NAME.CFG_PRT, new object[] { "comboBoxPorts", 1, "textBoxBaudrate", "460800" } },
			{ typeof(Panel_CFG_MSG), FUR_CMD_NAME.CFG_MSG, new object[] { "textBoxClassID", "1", "textBoxMsgID", "A", "numericUpDownRate", 5 } },
			{ typeof(Panel_CFG_PWRCTL), FUR_CMD_NAME.CFG_PWRCTL, new object[] { "comboBoxMode", 2, "textBoxFixCnt", "3", "textBoxSatCnt", "6", "textBoxSleepSecMs", "1000", "textBoxTimeout", "2000", "textBoxTimeoutOffSecMs", "3000", "textBoxTrackingMs", "4000" } },
			{ typeof(Panel_CFG_PPS), FUR_CMD_NAME.CFG_PPS, new object[] { "textBoxPeriod", "1000000", "textBoxOffset", "-50", "textBoxdutycyc", "100000", "radioButtonLow", true, "textBoxGpio", "7" } },
			{ typeof(Panel_CFG_DOP), FUR_CMD_NAME.CFG_DOP, new object[] { "textBoxPDOP", "2.5", "textBoxTDOP", "12.75" } },
			{ typeof(Panel_CFG_ELEV), FUR_CMD_NAME.CFG_ELEV, new object[] { "textBoxTrkMask", "5", "textBoxNaviMask", "12.5" } },
			{ typeof(Panel_CFG_NAVSAT), FUR_CMD_NAME.CFG_NAVSAT, new object[] { "checkBoxGPS", true, "checkBoxGALILEO", true, "checkBoxSBAS", true } },
			{ typeof(Panel_CFG_HEIGHT), FUR_CMD_NAME.CFG_HEIGHT, new object[] { "textBoxUpperLimit", "18000.5", "textBoxLowerLimit", "-420.125" } },
			{ typeof(Panel_CFG_SBAS), FUR_CMD_NAME.CFG_SBAS, new object[] { "checkBoxARTEMIS", true, "checkBoxMTSAT2", true, "checkBoxINMARSAT4F3", true } },
			{ typeof(Panel_CFG_NMEAVER), FUR_CMD_NAME.CFG_NMEAVER, new object[] { "radioButtonV2", true } },
			{ typeof(Panel_CFG_SPDHOLD), FUR_CMD_NAME.CFG_SPDHOLD, new object[] { "textBoxSpeed", "65000" } },
			{ typeof(Panel_MON_INFO), FUR_CMD_NAME.MON_INFO, new object[] { "textBoxStr1", "site 7" } },
			{ typeof(Panel_AID_PEPH_GPS), FUR_CMD_NAME.AID_PEPH_GPS, new object[] { "textBoxSvid", "12", "textBoxSqrta", "5153.6", "textBoxE", "0.0123",
				"textBoxM0", "-1.2", "textBoxToe", "302400", "textBoxOmegaDot", "-8.1e-9", "textBoxCrs", "-41.5", "textBoxAf0", "1.2e-4",
				"textBoxAf2", "0", "textBoxWeeknum", "2380", "textBoxIodc", "200", "textBoxIode", "200", "textBoxUra", "2" } },
			{ typeof(Panel_AID_PEPH_BD), FUR_CMD_NAME.AID_PEPH_BD, new object[] { "textBoxSvid", "6", "textBoxSqrta", "6493.4", "textBoxToe", "86400",
				"textBoxI0", "0.95", "textBoxCuc", "1.5e-6", "textBoxAf1", "3e-12", "textBoxTgd", "5e-9", "textBoxAlpha2", "7.450580596923828e-9",
				"textBoxBeta3", "196608", "textBoxWeeknum", "1100", "textBoxIode", "1" } },
		};

		[Theory]
		[MemberData(nameof(SetPanels))]
		public void SetMessageReadsBackThroughThePanelsOwnParser(Type type, FUR_CMD_NAME cmd, object[] values)
		{
			// Two fresh panels of one type: sender is edited, and receiver keeps its defaults
			// until it parses what sender built.
			using (Panel_Binary_Message sender = (Panel_Binary_Message)Activator.CreateInstance(type))
			using (Panel_Binary_Message receiver = (Panel_Binary_Message)Activator.CreateInstance(type))
			{
				// before is read ahead of any edit so the assertion below can show the edits
				// reached the message.
				byte[] before = receiver.GetSetMsg(), shown = null;
				// Each PacketChangedEvent overwrites shown, with null when the flag is false, so
				// after the edits it holds whatever the last event announced.
				sender.PacketChangedEvent += (packet, set) => shown = set ? packet : null;
				for (int i = 0; i < values.Length; i += 2)
					Set(sender, (string)values[i], values[i + 1]);
				byte[] sent = sender.GetSetMsg();
				Assert.NotEqual(before, sent);
				Assert.Equal(sent, shown);
				// Only the payload goes to the receiver, so its parser must restore every edited
				// field for the rebuilt message to match sent byte for byte; a value the panel
				// formats and reads back differently fails here.
				Receive(receiver, cmd, Payload(sent, cmd));
				Assert.Equal(sent, receiver.GetSetMsg());
			}
		}

		/// <summary>
		/// Poll rows list the controls that choose what to poll and the expected payload as hex
		/// without dashes, where an empty string means no payload. For example textBoxMask
		/// "8000001f" must come out as 1F000080, its four bytes in reverse order.
		/// </summary>
		public static TheoryData<Type, FUR_CMD_NAME, object[], string> PollPanels = new TheoryData<Type, FUR_CMD_NAME, object[], string>
		{
			{ typeof(Panel_CFG_PRT), FUR_CMD_NAME.CFG_PRT, new object[0], "" },
			{ typeof(Panel_CFG_MSG), FUR_CMD_NAME.CFG_MSG, new object[] { "textBoxClassID", "1", "textBoxMsgID", "17" }, "0117" },
			{ typeof(Panel_CFG_PWRCTL), FUR_CMD_NAME.CFG_PWRCTL, new object[0], "" },
			{ typeof(Panel_CFG_PPS), FUR_CMD_NAME.CFG_PPS, new object[0], "" },
			{ typeof(Panel_CFG_DOP), FUR_CMD_NAME.CFG_DOP, new object[0], "" },
			{ typeof(Panel_CFG_ELEV), FUR_CMD_NAME.CFG_ELEV, new object[0], "" },
			{ typeof(Panel_CFG_NAVSAT), FUR_CMD_NAME.CFG_NAVSAT, new object[0], "" },
			{ typeof(Panel_CFG_HEIGHT), FUR_CMD_NAME.CFG_HEIGHT, new object[0], "" },
			{ typeof(Panel_CFG_SBAS), FUR_CMD_NAME.CFG_SBAS, new object[0], "" },
			{ typeof(Panel_CFG_NMEAVER), FUR_CMD_NAME.CFG_NMEAVER, new object[0], "" },
			{ typeof(Panel_CFG_SPDHOLD), FUR_CMD_NAME.CFG_SPDHOLD, new object[0], "" },
			{ typeof(Panel_MON_VER), FUR_CMD_NAME.MON_VER, new object[0], "" },
			{ typeof(Panel_MON_INFO), FUR_CMD_NAME.MON_INFO, new object[0], "" },
			{ typeof(Panel_MON_BIT), FUR_CMD_NAME.MON_BIT, new object[] { "textBoxMask", "8000001f" }, "1F000080" },
			{ typeof(Panel_MON_TRKCHAN), FUR_CMD_NAME.MON_TRKCHAN, new object[] { "textBoxNmeaprn", "206", "textBoxCn0", "30", "textBoxWaitime", "300" }, "CE1E2C01" },
			{ typeof(Panel_NAV_POSECEF), FUR_CMD_NAME.NAV_POSECEF, new object[0], "" },
			{ typeof(Panel_NAV_POSLLH), FUR_CMD_NAME.NAV_POSLLH, new object[0], "" },
			{ typeof(Panel_NAV_STATUS), FUR_CMD_NAME.NAV_STATUS, new object[0], "" },
			{ typeof(Panel_NAV_DOP), FUR_CMD_NAME.NAV_DOP, new object[0], "" },
			{ typeof(Panel_NAV_TIME), FUR_CMD_NAME.NAV_TIME, new object[0], "" },
			{ typeof(Panel_NAV_CLOCK), FUR_CMD_NAME.NAV_CLOCK, new object[0], "" },
			{ typeof(Panel_NAV_SVINFO), FUR_CMD_NAME.NAV_SVINFO, new object[0], "" },
			{ typeof(Panel_NAV_AUTO), FUR_CMD_NAME.NAV_AUTO, new object[0], "" },
			{ typeof(Panel_NAV_AHTS), FUR_CMD_NAME.NAV_AHTS, new object[0], "" },
			{ typeof(Panel_AID_PEPH_GPS), FUR_CMD_NAME.AID_PEPH_GPS, new object[0], "" },
			{ typeof(Panel_AID_PEPH_GPS), FUR_CMD_NAME.AID_PEPH_GPS, new object[] { "textBoxSvid", "12" }, "0C" },
			{ typeof(Panel_AID_PEPH_BD), FUR_CMD_NAME.AID_PEPH_BD, new object[] { "textBoxSvid", "6" }, "06" },
		};

		[Theory]
		[MemberData(nameof(PollPanels))]
		public void PollIsThePanelsMessageCarryingItsPollBoxes(Type type, FUR_CMD_NAME cmd, object[] values, string payload)
		{
			using (Panel_Binary_Message panel = (Panel_Binary_Message)Activator.CreateInstance(type))
			{
				// Every panel in the table must report that it can poll before its poll message is
				// checked.
				Assert.True(panel.CanPoll);
				for (int i = 0; i < values.Length; i += 2)
					Set(panel, (string)values[i], values[i + 1]);
				// BitConverter writes dash-separated upper-case hex, so removing the dashes gives
				// the table's form, such as CE1E2C01 for textBoxNmeaprn 206, textBoxCn0 30 and
				// textBoxWaitime 300.
				Assert.Equal(payload, BitConverter.ToString(Payload(panel.GetPollMsg(), cmd)).Replace("-", ""));
			}
		}

		/// <summary>
		/// Panels that only send a command; rows follow the PollPanels form, but the bytes are read
		/// from GetSetMsg.
		/// </summary>
		public static TheoryData<Type, FUR_CMD_NAME, object[], string> SendOnlyPanels = new TheoryData<Type, FUR_CMD_NAME, object[], string>
		{
			{ typeof(Panel_CFG_SIMPLERST), FUR_CMD_NAME.CFG_SIMPLERST, new object[] { "radioButtonGPSStop", true }, "03" },
			{ typeof(Panel_CFG_SLEEP), FUR_CMD_NAME.CFG_SLEEP, new object[] { "radioButtonPowerdown", true, "textBoxSleepTime", "300" }, "020000002C010000" },
			{ typeof(Panel_CFG_FWUP), FUR_CMD_NAME.CFG_FWUP, new object[] { "radioButtonOne", true }, "01" },
			{ typeof(Panel_CFG_CFG), FUR_CMD_NAME.CFG_CFG, new object[] { "radioButtonClear", true, "checkBoxPrt", true, "checkBoxNav", true }, "0205" },
			{ typeof(Panel_CFG_BYPASSCOM), FUR_CMD_NAME.CFG_BYPASSCOM, new object[0], "" },
			{ typeof(Panel_CFG_ENG), FUR_CMD_NAME.CFG_ENG, new object[] { "comboBoxMode", 1 }, "01" },
			{ typeof(Panel_CFG_ENG_FILTER), FUR_CMD_NAME.CFG_ENG_FILTER, new object[] { "comboBoxPreFlt", 1 }, "0001" },
			{ typeof(Panel_CFG_ENG_RF), FUR_CMD_NAME.CFG_ENG_RF, new object[] { "comboBoxMode", 2 }, "02" },
		};

		[Theory]
		[MemberData(nameof(SendOnlyPanels))]
		public void SendOnlyPanelSendsTheChosenCommand(Type type, FUR_CMD_NAME cmd, object[] values, string payload)
		{
			using (Panel_Binary_Message panel = (Panel_Binary_Message)Activator.CreateInstance(type))
			{
				// These panels must offer sending and not polling, which sets them apart from the
				// set-and-poll panels above.
				Assert.True(panel.CanSet && !panel.CanPoll);
				for (int i = 0; i < values.Length; i += 2)
					Set(panel, (string)values[i], values[i + 1]);
				// An empty expected string, as for CFG_BYPASSCOM, means the command goes out with
				// no payload.
				Assert.Equal(payload, BitConverter.ToString(Payload(panel.GetSetMsg(), cmd)).Replace("-", ""));
			}
		}

		[Fact]
		public void RejectedTextTurnsTheBoxYellowAndSendsZero()
		{
			using (Panel_CFG_DOP dop = new Panel_CFG_DOP())
			using (Panel_MON_TRKCHAN trk = new Panel_MON_TRKCHAN())
			{
				// The trailing letter makes the text rejected whatever the comma means. The box
				// turns yellow, and the whole CFG_DOP set payload comes out as four zero bytes.
				Set(dop, "textBoxPDOP", "2,5x");
				Assert.Equal(Color.Yellow, Find(dop, "textBoxPDOP").BackColor);
				Assert.Equal(new byte[] { 0, 0, 0, 0 }, Payload(dop.GetSetMsg(), FUR_CMD_NAME.CFG_DOP));
				// Valid text must bring the white background back, so the yellow mark does not
				// stay once the box holds a number.
				Set(dop, "textBoxPDOP", "3");
				Assert.Equal(Color.White, Find(dop, "textBoxPDOP").BackColor);

				// 300 is rejected in this box, although 206 is accepted for it in the poll table.
				Set(trk, "textBoxNmeaprn", "300");
				Assert.Equal(Color.Yellow, Find(trk, "textBoxNmeaprn").BackColor);
			}
		}

		/// <summary>
		/// Runs test on Messages in a main window connected to the stand-in; its second argument
		/// tells whether the device has sent an ACK_ACK of a message.
		/// </summary>
		static void WithStandIn(Action<Messages, Func<FUR_CMD_NAME, bool>> test)
		{
			// Holds an ACK_ACK key for each acknowledgement the connection reports; the acked
			// predicate searches it while the test runs.
			List<int> acks = new List<int>();
			// The settings line opens the StandIn port as a device named LightGreen at 115200
			// baud, which FindConnection looks up below.
			using (StandIn rx = new StandIn())
			using (new TestSettings("Device=2\tLightGreen\t" + rx.PortName + "\t-7278960\t0\t" + rx.PortName + "\t115200"))
			using (MainForm main = new MainForm())
			{
				Messages messages = MessagesTests.Open(main);
				main.FindConnection("LightGreen").PacketReceived += (name, buf, info) =>
				{
					// An ACK_ACK payload starts with the class and id of the acknowledged message,
					// packed here as class shifted left 8 bits OR id. acks is locked both here and
					// in the predicate, so a lookup never overlaps an Add.
					if (info->PacketID == (int)FUR_CMD_NAME.ACK_ACK)
						lock (acks) acks.Add(buf[info->Offset] << 8 | buf[info->Offset + 1]);
				};
				// The predicate builds the same class and id key from ClassOf and IdOf, so
				// acked(cmd) is true once the device has acknowledged that command.
				test(messages, cmd => { lock (acks) return acks.Contains(FurPacket.ClassOf(cmd) << 8 | FurPacket.IdOf(cmd)); });
				// The connection is closed while the main form and the StandIn are still alive,
				// before the usings dispose them.
				main.Disconnect();
			}
		}

		static Panel_Binary_Message Shown(Messages messages)
		{
			// The selected message's panel is the first control in the top pane of
			// splitContainerRight; the cast throws if some other control is there.
			return (Panel_Binary_Message)MessagesTests.Field<SplitContainer>(messages, "splitContainerRight").Panel1.Controls[0];
		}

		static void Click(Messages messages, string button)
		{
			// PerformClick raises the button's Click handler as a user click would, so Send and
			// Poll go through the window's own handlers.
			MessagesTests.Field<ToolStripButton>(messages, button).PerformClick();
		}

		[Fact]
		public void CfgPanelPollsOnSelectSendsIsAckedAndPollsBackTheNewValue()
		{
			WithStandIn((messages, acked) =>
			{
				// Selecting the node alone must poll the device: the box fills with the StandIn's
				// current upper limit without any Poll click.
				MessagesTests.Select(messages, "NodeCFG_HEIGHT");
				Control upper = Find(Shown(messages), "textBoxUpperLimit");
				Assert.True(ReceivingTests.Pump(() => upper.Text == "18000"));
				// Editing the box rebuilds the message shown in the window at once, which the hex
				// check on the next line reads.
				upper.Text = "9000.5";
				Assert.Contains("06 07 10 00 00 00 00 00 40 94 C1 40", MessagesTests.Shown(messages));
				Click(messages, "toolStripButtonSend");
				// The send counts as done only once WithStandIn has collected an ACK_ACK for
				// CFG_HEIGHT.
				Assert.True(ReceivingTests.Pump(() => acked(FUR_CMD_NAME.CFG_HEIGHT)));
				// The box is overwritten before polling, so reading 9000.5 afterwards proves the
				// value came back from the device and not from the old text.
				upper.Text = "1";
				Click(messages, "toolStripButtonPoll");
				Assert.True(ReceivingTests.Pump(() => upper.Text == "9000.5"));
			});
		}

		[Fact]
		public void NavAndMonPollsFillFromTheStandInsState()
		{
			WithStandIn((messages, acked) =>
			{
				MessagesTests.Select(messages, "NodeNAV_POSLLH");
				Control lat = Find(Shown(messages), "textBoxLatitudeVal");
				// Only the start of the latitude is compared, so the digits after 39.9 may differ.
				Assert.True(ReceivingTests.Pump(() => lat.Text.StartsWith("39.9")));
				MessagesTests.Select(messages, "NodeMON_TRKCHAN");
				Panel_Binary_Message trk = Shown(messages);
				// The poll carries these two boxes, and the device's reply must end with
				// radioButtonNormal checked.
				Set(trk, "textBoxNmeaprn", "206");
				Set(trk, "textBoxCn0", "10");
				Click(messages, "toolStripButtonPoll");
				Assert.True(ReceivingTests.Pump(() => ((RadioButton)Find(trk, "radioButtonNormal")).Checked));
			});
		}

		[Fact]
		public void AidEphemerisIsAcknowledgedAndPolledBackBySvid()
		{
			WithStandIn((messages, acked) =>
			{
				MessagesTests.Select(messages, "NodeAID_PEPH_BD");
				Panel_Binary_Message bd = Shown(messages);
				Set(bd, "textBoxSvid", "6");
				Set(bd, "textBoxToe", "86400");
				// A negative ionosphere term, as satellites often broadcast, comes back negative.
				string alpha = (-Math.Pow(2, -30)).ToString();
				// The same ToString builds both the text sent and the text expected back, so the
				// final comparison works in any culture.
				Set(bd, "textBoxAlpha1", alpha);
				Click(messages, "toolStripButtonSend");
				Assert.True(ReceivingTests.Pump(() => acked(FUR_CMD_NAME.AID_PEPH_BD)));
				// Toe and Alpha1 are cleared before polling by svid 6, so the values checked on
				// the last two lines must come from the device's reply.
				Set(bd, "textBoxToe", "0");
				Set(bd, "textBoxAlpha1", "0");
				Click(messages, "toolStripButtonPoll");
				Assert.True(ReceivingTests.Pump(() => Find(bd, "textBoxToe").Text == "86400"));
				// Compared as text, so the reply must restore both the sign and the exact value.
				Assert.Equal(alpha, Find(bd, "textBoxAlpha1").Text);
			});
		}
	}
}
