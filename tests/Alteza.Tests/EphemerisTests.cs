/*
 * Tests the Ephemeris window and the RINEX navigation parser behind it. Record and Values write
 * GPS records in fixed-width RINEX layout. The window reads such a file from a path set by
 * reflection, and the parser takes the text line by line. The window tests connect a main form to
 * one or two StandIn ports, press Update All or Refresh, and compare listViewData rows column by
 * column and by colour.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	public unsafe class EphemerisTests
	{
		/// <summary>One GPS record: the start line (version 2 or 3 form) and its seven lines of values.</summary>
		private static string Record(bool v3, int prn, string epoch, params double[] v)
		{
			// Each value is written 19 characters wide with twelve mantissa digits and a D
			// exponent. The invariant culture keeps the decimal point a dot.
			Func<int, int, string> fields = (from, count) => string.Concat(v.Skip(from).Take(count)
				.Select(x => string.Format("{0,19}", x.ToString("0.000000000000E+00", CultureInfo.InvariantCulture).Replace('E', 'D'))));
			// The first line holds the satellite (G plus two digits in version 3, a right-aligned
			// number in version 2), the epoch and the first three values; later lines each hold up
			// to four values after a 3 or 4 space indent.
			string text = (v3 ? string.Format("G{0:00} {1}", prn, epoch) : string.Format("{0,2} {1}", prn, epoch)) + fields(0, 3) + "\n";
			// For the 29 values of Values this gives seven continuation lines: six of four values,
			// then one with the two values at index 27 and 28.
			for (int i = 3; i < v.Length; i += 4)
				text += (v3 ? "    " : "   ") + fields(i, 4) + "\n";
			return text;
		}

		// af0 af1 af2 / iode crs dn m0 / cuc e cus sqrtA / toe cic OMEGA0 cis / i0 crc omega OMEGADOT /
		// IDOT codes week L2P / accuracy health TGD IODC / tx fit
		private static double[] Values(double crs, double crc, double sqrta, double accuracy, double health)
		{
			// Only crs, crc, sqrtA, accuracy and health vary per call; fixed entries such as e
			// 0.01, week 2449 and IODC 13 are checked by the parser test below.
			return new double[] { 1e-4, 2e-12, 0, 13, crs, 4.4e-9, 0.5, 1e-6, 0.01, 2e-6, sqrta, 57600, 1e-7, 1.5, 2e-8,
				0.97, crc, -1.7, -8e-9, 1e-10, 0, 2449, 0, accuracy, health, -4.5e-9, 13, 57600, 4 };
		}

		private static Ephemeris Open(MainForm main, string rinex)
		{
			main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().First(i => i.Text == "&View").DropDownItems
				.Cast<ToolStripItem>().First(i => i.Text == "&Ephemeris").PerformClick();
			Ephemeris eph = main.MdiChildren.OfType<Ephemeris>().Single();
			// RinexFilePath is private and is set through reflection. A null path leaves the
			// window with no RINEX data, which shows as 0 in the Rinex column.
			typeof(Ephemeris).GetField("RinexFilePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(eph, rinex);
			return eph;
		}

		private static string[] Row(ListView list, string field)
		{
			// Returns the row's texts from the first column on: index 0 is the field name, 1 is
			// the Rinex value, and 2 onward are the board and difference columns.
			return list.Items.Cast<ListViewItem>().First(i => i.Text == field).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		[Fact]
		public void UpdateAllShowsRinexBoardAndDifferenceAndRefreshAsksForOneSatellite()
		{
			using (StandIn rx = new StandIn())
			using (TestSettings settings = new TestSettings(TaskTests.Settings(rx)))
			using (MainForm main = new MainForm())
			{
				string file = settings.File_("brdc.26n");
				File.WriteAllText(file, "     2.11           N: GPS NAV DATA                         RINEX VERSION / TYPE\n"
					+ "                                                            END OF HEADER\n"
					+ Record(false, 5, "26 12 13 16  0  0.0", Values(-40.5, 231.375, 5153.7, 4.0, 0)));
				main.Show();
				main.Connect();
				Ephemeris eph = Open(main, file);
				ListView list = TaskTests.Find<ListView>(eph, "listViewData");
				// Index 4 selects PRN 5, the satellite the file holds; index 11 below is PRN 12,
				// which the StandIn logs as 0c.
				TaskTests.Find<ComboBox>(eph, "comboBoxSVID").SelectedIndex = 4;
				TaskTests.Find<Button>(eph, "buttonUpdateAll").PerformClick();
				// Update All is complete once all 25 rows exist and the board column shows a
				// non-zero sqrta, which means the device's reply has arrived.
				Assert.True(ReceivingTests.Pump(() => list.Items.Count == 25 && Row(list, "sqrta")[2] != "0"));
				Assert.Equal(new[] { "Field", "Rinex", "Board 1", "Rinex - Dev1" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
				Assert.Equal(new[] { "crs", "-40.5", "-40.5", "0" }, Row(list, "crs"));
				// The RINEX crc 231.375 and the board's 231.25 differ by 0.125, so that row is
				// red. The equal crs values give 0 and a green row.
				Assert.Equal(new[] { "crc", "231.375", "231.25", "0.125" }, Row(list, "crc"));
				Assert.Equal(new[] { "toc", "57600" }, Row(list, "toc").Take(2));
				// The accuracy 4.0 written in the file appears as ura 2.
				Assert.Equal(new[] { "ura", "2" }, Row(list, "ura").Take(2));
				Assert.Equal(Color.Green, list.Items.Cast<ListViewItem>().First(i => i.Text == "crs").ForeColor);
				Assert.Equal(Color.Red, list.Items.Cast<ListViewItem>().First(i => i.Text == "crc").ForeColor);

				TaskTests.Find<ComboBox>(eph, "comboBoxSVID").SelectedIndex = 11;
				TaskTests.Find<Button>(eph, "buttonRefresh").PerformClick();
				// Refresh polls only the chosen satellite, so the log shows payload 0c for PRN 12.
				// The Rinex column reads 0 because the file has no record for that PRN.
				Assert.True(ReceivingTests.Pump(() => rx.Log.Contains("packet AID_PEPH_GPS 0c\n") && Row(list, "sqrta")[2] != "0"));
				Assert.Equal("0", Row(list, "sqrta")[1]);
				main.Disconnect();
			}
		}

		[Fact]
		public void SecondBoardAddsItsColumnUntilCom2IsUnticked()
		{
			using (StandIn rx1 = new StandIn())
			using (StandIn rx2 = new StandIn())
			using (TestSettings settings = new TestSettings(
				"Device=2\tLightGreen\t" + rx1.PortName + "\t-7278960\t6\t" + rx1.PortName + "\t115200",
				"Device=2\tLightCoral\t" + rx2.PortName + "\t-1015680\t6\t" + rx2.PortName + "\t115200"))
			using (MainForm main = new MainForm())
			{
				main.Show();
				main.Connect();
				Ephemeris eph = Open(main, null);
				ListView list = TaskTests.Find<ListView>(eph, "listViewData");
				TaskTests.Find<ComboBox>(eph, "comboBoxSVID").SelectedIndex = 4;
				TaskTests.Find<CheckBox>(eph, "checkBoxCOM2").Checked = true;
				TaskTests.Find<Button>(eph, "buttonUpdateAll").PerformClick();
				// The sqrta check is on column 3, Board 2, so the wait lasts until the second
				// device has answered as well.
				Assert.True(ReceivingTests.Pump(() => list.Items.Count == 25 && Row(list, "sqrta")[3] != "0"));
				Assert.Equal(new[] { "Field", "Rinex", "Board 1", "Board 2", "Dev1 - Dev2" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
				// With no RINEX file the Rinex column is 0. Both boards report -40.5, so their
				// difference is 0 and the row is dark orange.
				Assert.Equal(new[] { "crs", "0", "-40.5", "-40.5", "0" }, Row(list, "crs"));
				Assert.Equal(Color.DarkOrange, list.Items.Cast<ListViewItem>().First(i => i.Text == "crs").ForeColor);
				// The second board is also polled, with an empty payload rather than a single
				// satellite.
				Assert.Contains("packet AID_PEPH_GPS \n", rx2.Log);

				TaskTests.Find<CheckBox>(eph, "checkBoxCOM2").Checked = false;
				TaskTests.Find<Button>(eph, "buttonUpdateAll").PerformClick();
				// Unticking COM2 drops back to four columns at once, before any reply. The last
				// column becomes Rinex minus the first board, 0 - (-40.5) = 40.5, shown in red.
				Assert.Equal(4, list.Columns.Count);
				ReceivingTests.Pump(() => Row(list, "crs").Length == 4);
				Assert.Equal(new[] { "crs", "0", "-40.5", "40.5" }, Row(list, "crs"));
				Assert.Equal(Color.Red, list.Items.Cast<ListViewItem>().First(i => i.Text == "crs").ForeColor);
				main.Disconnect();
			}
		}

		[Fact]
		public void RinexParserTakesGpsRecordsOfBothVersions()
		{
			// true selects the version 2 parser and false the version 3 one, matching the Record
			// form fed to each.
			RinexFileParser v2 = new RinexFileParser(true);
			string text = "header line\n" + "                                                            END OF HEADER\n"
				+ Record(false, 3, " 5  1  1  1 30 15.0", Values(1, 2, 5153.5, 2.0, 1))
				+ Record(false, 3, " 5  1  2  0  0  0.0", Values(10.25, 2, 5153.25, 100, 0));
			// TrimEnd removes the last newline so Split yields no empty final line; Parse then
			// gets each line in order.
			foreach (string line in text.TrimEnd('\n').Split('\n'))
				v2.Parse(line);
			// data is read as a NaviRecord array indexed by PRN minus one, so PRN 3 is slot 2.
			// Slot 2 holds the second record for PRN 3, whose crs 10.25 and accuracy 100 give ura
			// 9.
			NaviRecord r = ((NaviRecord*)v2.data)[2];
			Assert.Equal(10.25, r.crs);
			Assert.Equal(5153.25, r.sqrta);
			Assert.Equal(0.01, r.e);
			Assert.Equal(2449, r.wn);
			Assert.Equal(9, r.ura);
			Assert.Equal(13, r.idoc);
			Assert.Equal(0 * 86400, r.toc);

			RinexFileParser v3 = new RinexFileParser(false);
			// The R04 record and its continuation line come before the GPS record; only the G04
			// record may end up in slot 3.
			text = "R04 2026 12 14 10 30 00 1.000000000000D-04 0.000000000000D+00 4.000000000000D+04\n"
				+ "     1.000000000000D+00 2.000000000000D+00 3.000000000000D+00 4.000000000000D+00\n"
				+ Record(true, 4, "2026 12 14 10 30 15", Values(-7.5, 2, 5153.5, 3.0, 0));
			foreach (string line in text.TrimEnd('\n').Split('\n'))
				v3.Parse(line);
			r = ((NaviRecord*)v3.data)[3];
			Assert.Equal(-7.5, r.crs);
			// toc is counted in seconds: one day plus 10:30:15 gives 86400 + 37815 = 124215.
			Assert.Equal(86400 + 10 * 3600 + 30 * 60 + 15, r.toc);
			Assert.Equal(1, r.ura);
			Assert.Equal(1e-4, r.af0);
		}
	}
}
