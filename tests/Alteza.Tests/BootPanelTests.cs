/*
 * Drives the boot loader, TEMP and RXM dump panels of the Messages window and checks both the
 * packets they build and what they show from replies. Private panel members are reached by name
 * through Get and Call, and replies go straight into PacketReceived through Feed with the packet
 * header stripped, so the panel-only tests need no device. Tests that need a receiver open a
 * Session: a MainForm on a StandIn device with Messages open, whose Log lines Count tallies by
 * packet name. SRecord builds the S-record lines that the upload tests write to files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	/// <summary>The boot loader, TEMP and RXM dump panels of the Messages window.</summary>
	public unsafe class BootPanelTests
	{
		private static T Get<T>(object o, string name)
		{
			return MessagesTests.Field<T>(o, name);
		}

		private static object Call(object o, string name, params object[] args)
		{
			// Methods are found by name alone among public and non-public instance methods: an
			// overloaded name throws AmbiguousMatchException, a missing one makes Invoke throw
			// NullReferenceException on the null MethodInfo, and an exception inside the method
			// arrives wrapped in TargetInvocationException.
			return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		/// <summary>Gives a packet to a panel as Messages does: its type and its payload.</summary>
		private static void Feed(Panel_Binary_Message panel, byte[] packet)
		{
			FUR_CMD_NAME type;
			// Bytes 2 and 3 of a packet are its class and id; the assertion fails the test at once
			// on a pair the name table does not know.
			Assert.True(FurPacket.TryGetName(packet[2], packet[3], out type));
			// The array is pinned only for the call; the pointer skips FurPacket.HeaderLength
			// bytes and the length drops FurPacket.Overhead, so the panel sees just the payload.
			fixed (byte* p = packet)
				panel.PacketReceived(type, p + FurPacket.HeaderLength, (uint)(packet.Length - FurPacket.Overhead));
		}

		/// <summary>
		/// Builds one S-record line: S, the type digit, then in hex a count byte, the address in
		/// width bytes, the data and a checksum. For SRecord(9, 0x1000, 2, empty) the body is 03 10
		/// 00 EC, giving "S9031000EC".
		/// </summary>
		private static string SRecord(int type, uint addr, int width, byte[] data)
		{
			byte[] body = new byte[2 + width + data.Length];
			// The count covers the address, data and checksum bytes but not itself: width 2 with
			// 16 data bytes gives 0x13.
			body[0] = (byte)(width + data.Length + 1);
			// Address bytes go most significant first, so 0x1010 at width 2 gives 10 10.
			for (int i = 0; i < width; i++)
				body[1 + i] = (byte)(addr >> (8 * (width - 1 - i)));
			data.CopyTo(body, 1 + width);
			// Subtraction binds tighter than &, so this is the low byte of 0xFF minus the sum, the
			// ones' complement of the summed bytes: 3 plus 0x10 plus 0 is 0x13, giving 0xEC.
			body[body.Length - 1] = (byte)(0xFF - body.Take(body.Length - 1).Sum(b => b) & 0xFF);
			return "S" + type + BitConverter.ToString(body).Replace("-", "");
		}

		/// <summary>Selects the node and gives the panel Messages shows for it.</summary>
		private static Panel_Binary_Message Shown(Messages messages, string node)
		{
			MessagesTests.Select(messages, node);
			// First throws InvalidOperationException when the right-hand panel holds no
			// Panel_Binary_Message, so a node that shows no panel fails here.
			return Get<SplitContainer>(messages, "splitContainerRight").Panel1.Controls.OfType<Panel_Binary_Message>().First();
		}

		/// <summary>A main window on the stand-in with its Messages window open.</summary>
		private sealed class Session : IDisposable
		{
			public readonly StandIn Rx = new StandIn();
			public readonly TestSettings Settings;
			public readonly MainForm Main;
			public readonly Messages Messages;

			public Session()
			{
				Settings = new TestSettings("Device=2\tLightGreen\t" + Rx.PortName + "\t-7278960\t0\t" + Rx.PortName + "\t115200");
				Main = new MainForm();
				Messages = MessagesTests.Open(Main);
			}

			public Panel_Binary_Message Select(string node)
			{
				return Shown(Messages, node);
			}

			public void Click(string button)
			{
				Get<ToolStripButton>(Messages, button).PerformClick();
			}

			/// <summary>Sends the panel's set message(s) and waits until a queued upload is done.</summary>
			public void Send()
			{
				Click("toolStripButtonSend");
				// Clicking only starts the send; the test then waits up to 20000 ms for the
				// sendingPackets field of Messages to be null again.
				Assert.True(ReceivingTests.Pump(() => Get<byte[][]>(Messages, "sendingPackets") == null, 20000));
			}

			public int Count(string packet)
			{
				// The space after the name keeps a name from also counting lines of a longer name
				// that starts with it, such as BOOT_SREC against a BOOT_SREC2.
				return Rx.Log.Split('\n').Count(l => l.Contains("packet " + packet + " "));
			}

			public void Dispose()
			{
				Main.Disconnect();
				Main.Dispose();
				Settings.Dispose();
				Rx.Dispose();
			}
		}

		[Fact]
		public void SRecordUploadGoesOutOnePacketPerAckAndLandsInFlash()
		{
			using (Session s = new Session())
			{
				string file = s.Settings.File_("a.srec");
				// Twenty S1 records of 16 bytes at 0x1000, 0x1010 up to 0x1130, holding bytes 0 to
				// 319 in order, then an S9 end record: 21 lines in all.
				File.WriteAllLines(file, Enumerable.Range(0, 20).Select(i => SRecord(1, (uint)(0x1000 + 16 * i), 2, Enumerable.Range(16 * i, 16).Select(b => (byte)b).ToArray()))
					.Concat(new[] { SRecord(9, 0x1000, 2, new byte[0]) }));
				Panel_Binary_Message srec = s.Select("NodeBOOT_SREC");
				Assert.False(srec.CanSet);
				Call(srec, "LoadFile", file);
				Assert.True(srec.CanSet);
				s.Send();
				// One BOOT_SREC packet per line, the end record included.
				Assert.Equal(21, s.Count("BOOT_SREC"));

				Panel_Binary_Message read = s.Select("NodeBOOT_VALIFLASHREAD");
				Get<TextBox>(read, "textBoxAddress").Text = "1012";
				s.Click("toolStripButtonPoll");
				// Address 0x1012 is byte 2 of the second record, so it holds 0x12 and 0x1013 holds
				// 0x13; the word reads back as "1312", the byte of the higher address first.
				Assert.True(ReceivingTests.Pump(() => Get<TextBox>(read, "textBoxWord").Text == "1312"));
			}
		}

		[Fact]
		public void YmodemUploadSwitchesToTheFastRateAfterTheLoaderAndEndsWithTheMeta()
		{
			using (Session s = new Session())
			{
				string master = s.Settings.File_("loader.srec"), image = s.Settings.File_("image.bin");
				// The loader is one S1 record of 4 bytes and its S9 end record, two lines; the
				// image is 3000 bytes of i*7 mod 256.
				File.WriteAllLines(master, new[] { SRecord(1, 0x2000, 2, new byte[] { 1, 2, 3, 4 }), SRecord(9, 0x2000, 2, new byte[0]) });
				File.WriteAllBytes(image, Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray());
				Panel_Binary_Message ymodem = s.Select("NodeBOOT_YMODEM");
				Get<TextBox>(ymodem, "textBoxFilePathMaster").Text = master;
				Get<TextBox>(ymodem, "textBoxFilePath").Text = image;
				Get<CheckBox>(ymodem, "checkBoxCynoBoot2").Checked = true;
				Get<CheckBox>(ymodem, "checkBoxWriteMeta").Checked = true;
				var bauds = new System.Collections.Generic.List<string>();
				// Each port rate change is noted with the number of packets sent at that moment,
				// and the handler returns true.
				s.Messages.ConfigPortEvent += (dev, baud) => { bauds.Add(baud + "@" + Get<int>(s.Messages, "sendingPacketCnt")); return true; };
				s.Send();
				// The rate goes up to 460800 once two packets, the loader's two lines, are out,
				// and back to 115200 at six, which is those two plus the four
				// FIRMWARE_UPDATE_REQUEST packets counted next.
				Assert.Equal(new[] { "460800@2", "115200@6" }, bauds);
				Assert.Equal(4, s.Count("FIRMWARE_UPDATE_REQUEST"));
				// META at 3F000: magic word, image length, crc32x of the image.
				uint crc = ((Panel_BOOT_YMODEM)ymodem).crc32x(File.ReadAllBytes(image), 3000);
				// BitConverter gives the CRC's bytes in machine order, little-endian on the usual
				// platforms, lower-cased to match the log; in the fixed part 00f00300 is 0x3F000
				// and b80b0000 is 3000, both little-endian.
				string meta = "00f00300efbeaaaab80b0000" + BitConverter.ToString(BitConverter.GetBytes(crc)).Replace("-", "").ToLower();
				Assert.Contains("packet FIRMWARE_UPDATE_REQUEST " + meta, s.Rx.Log);
			}
		}

		[Fact]
		public void FirmwareImageIsCutIntoFlashWritesFromTheHexAddress()
		{
			using (TestSettings settings = new TestSettings())
			using (Panel_BOOT2_FIRMWARE panel = new Panel_BOOT2_FIRMWARE())
			{
				string image = settings.File_("fw.bin");
				File.WriteAllBytes(image, Enumerable.Range(0, 2050).Select(i => (byte)i).ToArray());
				Get<TextBox>(panel, "textBoxFilePath").Text = image;
				// The click handler is called through reflection with a null sender and the flash
				// address box left as the panel sets it.
				Call(panel, "buttonLoad_Click", null, EventArgs.Empty);
				Assert.True(panel.CanSet);
				byte[][] packets = panel.GetSetMsgs();
				// 2050 bytes make two full 1024-byte writes and a third of 2 bytes, at 0x90000000
				// and steps of 0x400, each address read as a little-endian u32 at byte 6; the last
				// two bytes are 2048 and 2049 mod 256, that is 0 and 1.
				Assert.Equal(3, packets.Length);
				Assert.Equal(new uint[] { 0x90000000, 0x90000400, 0x90000800 }, packets.Select(p => BitConverter.ToUInt32(p, 6)));
				// 2 bytes left: one word, padded with FF.
				Assert.Equal(new byte[] { 0, 1, 0xFF, 0xFF }, packets[2].Skip(10).Take(4));
				Assert.Equal(FUR_CMD_NAME.FIRMWARE_UPDATE_REQUEST, Name(packets[0]));

				// G is not a hex digit, so loading with this address is refused: CanSet goes false
				// and GetSetMsg gives null.
				Get<TextBox>(panel, "textBoxFlashAddr").Text = "9000000G";
				Call(panel, "buttonLoad_Click", null, EventArgs.Empty);
				Assert.False(panel.CanSet);
				Assert.Null(panel.GetSetMsg());
			}
		}

		private static FUR_CMD_NAME Name(byte[] packet)
		{
			FUR_CMD_NAME name;
			FurPacket.TryGetName(packet[2], packet[3], out name);
			return name;
		}

		[Fact]
		public void OtpWritesReadBackEraseAndStayAfterALock()
		{
			using (Session s = new Session())
			{
				Panel_Binary_Message write = s.Select("NodeBOOT2_FLSOTPWRITE");
				Get<TextBox>(write, "textBoxAddr").Text = "110";
				TextBox[] data = Get<TextBox[]>(write, "textBoxData");
				data[0].Text = "11223344";
				data[1].Text = "55667788";
				s.Click("toolStripButtonSend");

				Panel_Binary_Message read = s.Select("NodeBOOT2_FLSOTPREAD");
				TextBox[] words = Get<TextBox[]>(read, "textBoxData");
				Get<TextBox>(read, "textBoxAddr").Text = "110";
				// Three words are read from 0x110: the two written and an unwritten one, which
				// reads FFFFFFFF.
				Get<TextBox>(read, "textBoxSize").Text = "3";
				Func<string> shown = () => string.Join(" ", words.Select(w => w.Text)).Trim();
				s.Click("toolStripButtonPoll");
				Assert.True(ReceivingTests.Pump(() => shown() == "11223344 55667788 FFFFFFFF"));

				Panel_Binary_Message erase = s.Select("NodeBOOT2_FLSOTPERASE");
				// Erasing at 0x100 also clears the words at 0x110, so all three read FFFFFFFF
				// afterwards.
				Get<TextBox>(erase, "textBoxAddress").Text = "100";
				s.Click("toolStripButtonSend");
				s.Select("NodeBOOT2_FLSOTPREAD");
				s.Click("toolStripButtonPoll");
				Assert.True(ReceivingTests.Pump(() => shown() == "FFFFFFFF FFFFFFFF FFFFFFFF"));

				// The lock itself (its Send asks first); then the same write is refused.
				Panel_Binary_Message lockPanel = new Panel_BOOT2_FLSOTPLOCK();
				Get<TextBox>(lockPanel, "textBoxAddress").Text = "100";
				// The lock packet is written straight to the connection, bypassing the Messages
				// window.
				s.Main.FindConnection("LightGreen").Write(lockPanel.GetSetMsg());
				s.Select("NodeBOOT2_FLSOTPWRITE");
				s.Click("toolStripButtonSend");
				s.Select("NodeBOOT2_FLSOTPREAD");
				// The boxes already show FFFFFFFF from the read before, so clearing the first one
				// lets the check below pass only on a fresh reply.
				words[0].Text = "";
				s.Click("toolStripButtonPoll");
				Assert.True(ReceivingTests.Pump(() => shown() == "FFFFFFFF FFFFFFFF FFFFFFFF"));
				Assert.Equal(2, s.Count("FLSOTPWRITE_SEND"));
			}
		}

		[Theory]
		[InlineData("NodeBOOT2_FLSOTPWRITE", "FLSOTPWRITE_SEND")]
		[InlineData("NodeBOOT2_WRITE", "FIRMWARE_UPDATE_REQUEST")]
		public void WriteWithTextThatIsNotHexIsRefusedNotSentToZero(string node, string packet)
		{
			using (Session s = new Session())
			{
				Panel_Binary_Message write = s.Select(node);
				TextBox addr = Get<TextBox>(write, "textBoxAddr");
				TextBox[] data = Get<TextBox[]>(write, "textBoxData");
				// G makes the address not hex; the click must show an error box and send nothing.
				addr.Text = "12G4";
				data[0].Text = "11223344";
				Assert.StartsWith("Error: ", TaskTests.CloseMessageBox(() => s.Click("toolStripButtonSend"), 2000));
				addr.Text = "110";
				// X makes the second data word not hex, refused the same way.
				data[1].Text = "5566778X";
				Assert.StartsWith("Error: ", TaskTests.CloseMessageBox(() => s.Click("toolStripButtonSend"), 2000));
				// An empty word box is left out, so only the first word is sent.
				data[1].Text = "";
				s.Click("toolStripButtonSend");
				Assert.True(ReceivingTests.Pump(() => s.Count(packet) > 0));
				// The payload is the address 0x110 then 0x11223344, each a little-endian u32: 10
				// 01 00 00 44 33 22 11.
				Assert.Contains("packet " + packet + " 1001000044332211", s.Rx.Log);
				// Exactly one packet shows the two refused clicks sent nothing, not a write with a
				// zero address or word.
				Assert.Equal(1, s.Count(packet));
			}
		}

		[Fact]
		public void PanelsReadBackTheLayoutTheyBuild()
		{
			// TEMP-MAXIM: register address and value.
			Panel_TEMP_MAXIM maxim = new Panel_TEMP_MAXIM();
			Get<TextBox>(maxim, "textBoxAddr").Text = "3c";
			Get<TextBox>(maxim, "textBoxValue").Text = "deadbeef";
			byte[] set = maxim.GetSetMsg();
			// Byte 6 of the poll is the register address 0x3C.
			Assert.Equal(new byte[] { 0x3C }, maxim.GetPollMsg().Skip(6).Take(1));
			// The address box is reset so the check below passes only if feeding the set message
			// puts "3c" back.
			Get<TextBox>(maxim, "textBoxAddr").Text = "0";
			Feed(maxim, set);
			Assert.Equal("3c", Get<TextBox>(maxim, "textBoxAddr").Text);
			Assert.Equal("deadbeef", Get<TextBox>(maxim, "textBoxValue").Text);

			// BOOT-VALIFLASHWRITE builds what BOOT-VALIFLASHREAD shows.
			Panel_BOOT_VALIFLASHWRITE flashWrite = new Panel_BOOT_VALIFLASHWRITE();
			Get<TextBox>(flashWrite, "textBoxAddress").Text = "3F000";
			Get<TextBox>(flashWrite, "textBoxWord").Text = "BEEF";
			Panel_BOOT_VALIFLASHREAD flashRead = new Panel_BOOT_VALIFLASHREAD();
			Feed(flashRead, flashWrite.GetSetMsg());
			// The read panel shows the address as eight hex digits, 3F000 becoming 0003F000.
			Assert.Equal("0003F000", Get<TextBox>(flashRead, "textBoxAddress").Text);
			Assert.Equal("BEEF", Get<TextBox>(flashRead, "textBoxWord").Text);

			// BOOT2-WRITE's words, as BOOT2-READ's reply, fill the read boxes; the rest are cleared.
			Panel_BOOT2_WRITE memWrite = new Panel_BOOT2_WRITE();
			Get<TextBox[]>(memWrite, "textBoxData")[1].Text = "CAFEBABE";
			// The SPIFLSRD panel is held as its Panel_BOOT2_READ base, and its poll still carries
			// BOOT2_SPIFLSRD.
			Panel_BOOT2_READ memRead = new Panel_BOOT2_SPIFLSRD();
			Assert.Equal(FUR_CMD_NAME.BOOT2_SPIFLSRD, Name(memRead.GetPollMsg()));
			Feed(memRead, memWrite.GetSetMsg());
			// Only the second write box was filled: the first comes back as 00000000, a zero word,
			// and the third box is empty.
			Assert.Equal(new[] { "00000000", "CAFEBABE", "" }, Get<TextBox[]>(memRead, "textBoxData").Take(3).Select(t => t.Text));

			// BOOT-VALIGPIO: pin and level.
			Panel_BOOT_VALIGPIO gpio = new Panel_BOOT_VALIGPIO();
			Get<ComboBox>(gpio, "comboBoxGPIONum").SelectedIndex = 7;
			Get<RadioButton>(gpio, "radioButtonOff").Checked = true;
			byte[] gpioSet = gpio.GetSetMsg();
			// The controls are moved away from the set message's values, so feeding it must
			// restore index 7 and Off.
			Get<ComboBox>(gpio, "comboBoxGPIONum").SelectedIndex = 0;
			Get<RadioButton>(gpio, "radioButtonOn").Checked = true;
			Feed(gpio, gpioSet);
			Assert.Equal(7, Get<ComboBox>(gpio, "comboBoxGPIONum").SelectedIndex);
			Assert.True(Get<RadioButton>(gpio, "radioButtonOff").Checked);
		}

		[Fact]
		public void RepliesUnderTheirTableNamesReachTheirBranches()
		{
			Panel_BOOT2_SPIFLSID id = new Panel_BOOT2_SPIFLSID();
			// The reply is three bytes; the test checks the first as manufacturer and the third as
			// capacity, not the second.
			Feed(id, FurPacket.Build(FUR_CMD_NAME.BOOT2_SPIFLSID, new byte[] { 0xEF, 0x40, 0x14 }));
			Assert.Equal("EF", Get<TextBox>(id, "textBoxManuID").Text);
			Assert.Equal("14", Get<TextBox>(id, "textBoxCapacity").Text);

			// The accelerometer dump gives the tilt, the compass dump the heading.
			byte[] level = new byte[60];
			// Ten six-byte groups, each with 1000 as the s16 at offset 4 and zeros elsewhere; the
			// same 60 bytes go to both panels under different packet names.
			for (int i = 0; i < 10; i++)
				BitConverter.GetBytes((short)1000).CopyTo(level, 6 * i + 4);
			Panel_RXM_DUMPINS3D acc = new Panel_RXM_DUMPINS3D(), compass = new Panel_RXM_DUMPINS3D();
			Feed(acc, FurPacket.Build(FUR_CMD_NAME.RXM_DUMPINSACC, level));
			Assert.StartsWith("X-Tilt: 0", Get<Label>(acc, "labelXVal").Text);
			Feed(compass, FurPacket.Build(FUR_CMD_NAME.RXM_DUMPINSCOMPASS, level));
			Assert.StartsWith("Heading:", Get<Label>(compass, "labelXVal").Text);

			// BOOT2-SIMPLERST has its two radio buttons once.
			Panel_BOOT2_SIMPLERST reset = new Panel_BOOT2_SIMPLERST();
			Assert.Equal(2, reset.Controls.OfType<RadioButton>().Count());
			Get<RadioButton>(reset, "radioButtonHard").Checked = true;
			// Choosing hard reset puts 1 in byte 6, the first payload byte.
			Assert.Equal(1, reset.GetSetMsg()[6]);
		}

		[Fact]
		public void DumpDataTakesItsFieldsFromTheDescriptor()
		{
			using (TestSettings settings = new TestSettings())
			{
				Panel_RXM_DUMPDATA panel = new Panel_RXM_DUMPDATA();
				// Two fields: U32-sized and S16-sized; two records.
				byte[] payload = new byte[] { 2, 2, 1, 5, 0, 0, 0, 0xFE, 0xFF, 6, 0, 0, 0, 3, 0 };
				// The records decode little-endian: 05 00 00 00 is 5, FE FF as an s16 is -2, then
				// 06 00 00 00 is 6 and 03 00 is 3.
				Feed(panel, FurPacket.Build(FUR_CMD_NAME.RXM_DUMPDATA + 2, payload));
				Assert.Equal("Type: 2", Get<Label>(panel, "labelType").Text);
				Assert.Equal(2u, Get<uint>(panel, "fieldCount"));
				string csv = settings.File_("d.csv");
				Get<TextBox>(panel, "textBoxFilePath").Text = csv;
				Call(panel, "buttonToCSV_Click", null, EventArgs.Empty);
				Assert.Equal(new[] { "5,-2", "6,3" }, File.ReadAllLines(csv));

				// A field group past 8 bytes is no descriptor.
				Feed(panel, FurPacket.Build(FUR_CMD_NAME.RXM_DUMPDATA, new byte[] { 1, 7, 0 }));
				// fieldCount drops to 0, so a bad descriptor also clears the two fields taken from
				// the packet before.
				Assert.Equal(0u, Get<uint>(panel, "fieldCount"));
			}
		}

		[Fact]
		public void DumpDataCsvKeepsADoubleInOneColumnWhereTheDecimalSeparatorIsAComma()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// Under de-DE the decimal separator is a comma, so a double written with the current
			// culture would become -976,75 and split the CSV line into three columns.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				using (TestSettings settings = new TestSettings())
				{
					Panel_RXM_DUMPDATA panel = new Panel_RXM_DUMPDATA();
					// An 8-byte field (Double, the first of its set) and a 1-byte one.
					byte[] payload = new byte[] { 2, 3, 0 }.Concat(BitConverter.GetBytes(-976.75)).Concat(new byte[] { 5 }).ToArray();
					Feed(panel, FurPacket.Build(FUR_CMD_NAME.RXM_DUMPDATA + 1, payload));
					string csv = settings.File_("d.csv");
					Get<TextBox>(panel, "textBoxFilePath").Text = csv;
					Call(panel, "buttonToCSV_Click", null, EventArgs.Empty);
					// The double keeps a point as its separator whatever the thread's culture.
					Assert.Equal(new[] { "-976.75,5" }, File.ReadAllLines(csv));
				}
			}
			finally
			{
				// The finally puts the thread's culture back even when an assertion fails, so
				// later tests on this thread run under their own culture.
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ReplayedLogFillsTheDumpPanels()
		{
			using (TestSettings settings = new TestSettings())
			{
				string log = settings.File_("dumps.bin");
				byte[] meas = new byte[8 + 24];
				BitConverter.GetBytes(123000u).CopyTo(meas, 0);
				meas[6] = 1;
				BitConverter.GetBytes(21000000.0).CopyTo(meas, 16);
				meas[28] = 12;
				meas[30] = 45;
				// The log holds an RXM_DUMPINSTEMP packet and then the RXM_DUMPMEAS one, so the
				// meas panel must pick its packet out of a mixed stream.
				File.WriteAllBytes(log, FurPacket.Build(FUR_CMD_NAME.RXM_DUMPINSTEMP, new byte[] { 31 }).Concat(FurPacket.Build(FUR_CMD_NAME.RXM_DUMPMEAS, meas)).ToArray());
				// The settings file is written directly: offline mode on and one device whose
				// source is the log file.
				File.WriteAllLines(ApplicationSettings.FilePath, new[] { "OfflineMode=True", "Device=1\tLightGreen\tdumps.bin\t-7278960\t0\t" + log + "\t0" });
				// ReplayInterval is static, so the 50 applies to every DeviceConnection made after
				// this line.
				DeviceConnection.ReplayInterval = 50;
				using (MainForm main = new MainForm())
				{
					main.Show();
					ToolStripMenuItem view = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "&View");
					view.DropDownItems.Find("menuMessages", false)[0].PerformClick();
					// The panel is shown before Connect, so the replayed packets already find it
					// on screen.
					Panel_Binary_Message panel = Shown(main.MdiChildren.OfType<Messages>().First(), "NodeRXM_DUMPMEAS");
					main.Connect();
					ListView list = Get<ListView>(panel, "listViewMeas");
					// One list row for the one RXM_DUMPMEAS packet.
					Assert.True(ReceivingTests.Pump(() => list.Items.Count == 1));
					// The first three columns come from byte 28, byte 30 and the double at 16,
					// shown with two decimals.
					Assert.Equal(new[] { "12", "45", "21000000.00" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(i => i.Text));
					main.Disconnect();
				}
			}
		}
	}
}
