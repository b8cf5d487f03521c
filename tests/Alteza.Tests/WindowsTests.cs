/*
 * Replays generated NMEA and binary logs as offline devices and checks what the display windows
 * show: position info, sky plot, signal strength, speed dial, map and real-time KML. Epoch and Log
 * build checksummed sentences whose numbers the tests trace. Rig writes the logs and settings and
 * shows a MainForm, and Show attaches a window to a device index before Connect starts the replay.
 * Values are read from private fields through MessagesTests.Field and pictures through Shot and
 * Pixels, while BoxCloser closes any message boxes that appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	public unsafe class WindowsTests
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		private static string Nmea(string body)
		{
			// The checksum is the XOR of every character between $ and *, written as two hex
			// digits; changing the body afterwards, as one test does, makes the checksum wrong.
			int sum = 0;
			foreach (char c in body)
				sum ^= c;
			return "$" + body + "*" + sum.ToString("X2") + "\r\n";
		}

		private static double Latitude(int second)
		{
			// Decimal degrees of the latitude that Epoch writes: second 3 gives 3954.0300, which
			// is 39° 54.03', so 39 + 54.03 / 60 = 39.9005.
			return 39 + (54 + second * 0.01) / 60;
		}

		/// <summary>One epoch at 12:00:ss: 4 satellites in view (3 used), heading east.</summary>
		private static string Epoch(int second, string lon, double knots)
		{
			string t = "1200" + second.ToString("00") + ".00";
			// The latitude moves north by 0.01 minute per second; Inv keeps a dot as the decimal
			// separator whatever the current culture is.
			string lat = (3954 + second * 0.01).ToString("0000.0000", Inv) + ",N," + lon + ",E,";
			// Each GGA gives altitude 50.0 and separation -8.0, which is the 42 m the tests
			// expect. The GSA uses 02, 05 and 12 of the GSV's four satellites, leaving 25 unused.
			// RMC and VTG carry the speed in knots and course 90.
			return Nmea("GPGGA," + t + "," + lat + "1,03,1.5,50.0,M,-8.0,M,,")
				+ Nmea("GPGSA,A,3,02,05,12,,,,,,,,,,2.5,1.5,2.0")
				+ Nmea("GPGSV,1,1,04,02,40,020,35,05,75,110,40,12,60,250,30,25,10,080,20")
				+ Nmea("GPRMC," + t + ",A," + lat + knots.ToString(Inv) + ",90.0,131224,,,A")
				+ Nmea("GPVTG,90.0,T,,M," + knots.ToString(Inv) + ",N,0,K,A");
		}

		private static string Log(int epochs, string lon, double knots)
		{
			StringBuilder b = new StringBuilder();
			// Seconds start at 1, so Log(4, ...) covers 12:00:01 to 12:00:04.
			for (int s = 1; s <= epochs; s++)
				b.Append(Epoch(s, lon, knots));
			return b.ToString();
		}

		private static object Field(object o, string name)
		{
			return MessagesTests.Field<object>(o, name);
		}

		private static void Pump(Func<bool> done)
		{
			Assert.True(ReceivingTests.Pump(done));
		}

		/// <summary>A shown main window whose devices are log files (LightGreen, LightCoral).</summary>
		private sealed class Rig : IDisposable
		{
			public readonly TestSettings Settings = new TestSettings();
			public readonly MainForm Main;

			public Rig(params byte[][] logs)
			{
				// Every rig sets SyncLogs and points the real-time KML folder at the test's own
				// temporary folder.
				List<string> lines = new List<string> { "OfflineMode=True", "SyncLogs=True", "GoogleEarthRealTimeDir=" + Settings.Folder };
				string[] names = { "LightGreen", "LightCoral" };
				int[] colours = { -7278960, -1015680 };
				for (int i = 0; i < logs.Length; i++)
				{
					string path = Settings.File_(names[i] + ".log");
					File.WriteAllBytes(path, logs[i]);
					// Device i reads its own log file from the settings folder; at most two logs
					// fit, since there are two names and two colours.
					lines.Add("Device=1\t" + names[i] + "\t" + names[i] + ".log\t" + colours[i] + "\t0\t" + path + "\t0");
				}
				// Overwrites the empty file that TestSettings just wrote, so MainForm reads these
				// lines.
				File.WriteAllLines(ApplicationSettings.FilePath, lines);
				// ReplayInterval is static: 10 speeds up the replay here, and Dispose sets it back
				// to 1000 so that later tests are not affected.
				DeviceConnection.ReplayInterval = 10;
				Main = new MainForm();
				Main.Show();
			}

			public static byte[] Text(string log)
			{
				return Encoding.ASCII.GetBytes(log);
			}

			/// <summary>Shows the window for device index (past the devices: all of them).</summary>
			public T Show<T>(T window, int device) where T : Form
			{
				Main.ShowChild(window);
				((ICommonMDI)window).DeviceIndex = device;
				((ICommonMDI)window).Configs = Main.Configs;
				return window;
			}

			public void Dispose()
			{
				Main.Disconnect();
				Main.Dispose();
				DeviceConnection.ReplayInterval = 1000;
				Settings.Dispose();
			}
		}

		/// <summary>Closes each message box that opens while it lives and keeps its caption.</summary>
		private sealed class BoxCloser : IDisposable
		{
			public readonly List<string> Captions = new List<string>();
			private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

			public BoxCloser()
			{
				timer.Interval = 50;
				// Ticks every 50 ms on the UI thread, so it also fires inside a modal box's loop;
				// a form counts as a box when its type is named MessageBoxForm.
				timer.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
						if (f.GetType().Name == "MessageBoxForm")
						{
							Captions.Add(f.Text);
							f.Close();
						}
				};
				timer.Start();
			}

			public void Dispose()
			{
				timer.Dispose();
			}
		}

		private static string[] PositionValues(PositionInfoS window)
		{
			// Reads the Values array of the position info control; index 10 holds the date and
			// time that the tests wait on.
			return (string[])Field(Field(window, "positionInfoControl"), "Values");
		}

		/// <summary>The control as it paints itself.</summary>
		private static Bitmap Shot(Control control)
		{
			Bitmap shot = new Bitmap(control.Width, control.Height);
			// DrawToBitmap renders the control through its own painting into the bitmap, over the
			// control's whole size.
			control.DrawToBitmap(shot, new Rectangle(Point.Empty, control.Size));
			return shot;
		}

		/// <summary>The pixels of the shot's part that are of the colour.</summary>
		private static List<Point> Pixels(Bitmap shot, Rectangle part, Color colour)
		{
			List<Point> found = new List<Point>();
			for (int y = part.Top; y < part.Bottom; y++)
				for (int x = part.Left; x < part.Right; x++)
					if (shot.GetPixel(x, y).ToArgb() == colour.ToArgb())
						found.Add(new Point(x, y));
			return found;
		}

		[Fact]
		public void PositionInfoShowsTheReplayedFix()
		{
			using (Rig rig = new Rig(Rig.Text(Log(4, "11624.0000", 10))))
			{
				PositionInfoS info = rig.Show(new PositionInfoS(), 0);
				rig.Main.Connect();
				// The last epoch of a log closes only when a next one begins, so epoch 3 shows.
				Pump(() => PositionValues(info)[10] == "13/12/2024 12:00:03");
				string[] v = PositionValues(info);
				// Second 3 gives 39.9005, rounded to six places; 11624.0000 is 116° 24', which is
				// 116.4.
				Assert.Equal(Math.Round(Latitude(3), 6).ToString("0.##########"), v[0]);
				Assert.Equal("116.4", v[1]);
				// Height 50.0 plus -8.0, then PDOP, HDOP and VDOP from the GSA, then four
				// satellites in view and three used.
				Assert.Equal(new[] { "42 m ", "2.5", "1.5", "2", "4", "3" }, v.Skip(2).Take(6));
				// 10 knots is 18.52 km/h (10 × 1.852) and 5.14 m/s (18.52 / 3.6), written in the
				// current culture.
				Assert.Equal(18.52.ToString() + " km/h(" + 5.14.ToString() + " m/s)", v[8]);
				Assert.Equal("90", v[9]);
				Assert.Equal("LightGreen - Position info", info.Text);
			}
		}

		[Fact]
		public void PositionInfoPassesOverADeviceNotInItsList()
		{
			using (Rig rig = new Rig(Rig.Text(Log(4, "11624.0000", 10)), Rig.Text(Log(4, "11625.0000", 20))))
			{
				PositionInfoS info = rig.Show(new PositionInfoS(), 0);
				((ICommonMDI)info).Configs = new ArrayList { rig.Main.Configs[0] };
				rig.Main.Connect();
				// A handler added after the windows' runs only when they let the update through.
				int coral = 0;
				rig.Main.FindConnection("LightCoral").NmeaUpdated += (name, nmea) => coral++;
				// Four epochs give LightCoral three updates.
				Pump(() => PositionValues(info)[10] == "13/12/2024 12:00:03" && coral == 3);
				Assert.Equal("116.4", PositionValues(info)[1]);
			}
		}

		[Fact]
		public void SpeedSwitchesBetweenKmhAndMs()
		{
			using (Rig rig = new Rig(Rig.Text(Log(3, "11624.0000", 10))))
			{
				MultiMeter meter = rig.Show(new MultiMeter(), 0);
				CustomControls.Speedometer dial = (CustomControls.Speedometer)Field(meter, "speedometer");
				rig.Main.Connect();
				// 10 knots is 18.52 km/h; the menu item divides the shown speed by 3.6, and a
				// second click turns it back into km/h.
				Pump(() => dial.Speed > 0);
				Assert.Equal(18.52, dial.Speed, 6);
				ToolStripMenuItem kmToMs = (ToolStripMenuItem)Field(meter, "toolStripMenuItemKmToMs");
				kmToMs.PerformClick();
				Assert.Equal(18.52 / 3.6, dial.Speed, 6);
				Assert.Equal(80u, dial.MaxSpeed);
				kmToMs.PerformClick();
				Assert.Equal(18.52, dial.Speed, 6);
				Assert.Equal(CustomControls.Speedometer.SpeedUnit.KmPerHour, dial.Unit);
			}
		}

		[Fact]
		public void SkyPlotMarksUsedSatellitesAndTurnsInCompassMode()
		{
			using (Rig rig = new Rig(Rig.Text(Log(3, "11624.0000", 10))))
			{
				SkyPlotS sky = rig.Show(new SkyPlotS(), 0);
				CustomControls.SkyPlotControl plot = (CustomControls.SkyPlotControl)Field(sky, "skyPlotControl");
				ArrayList sats = (ArrayList)Field(plot, "Data");
				rig.Main.Connect();
				// Waits for the four GSV satellites and a rotation of 270; compass mode then sets
				// the rotation to 0 and stops highlighting north.
				Pump(() => sats.Count == 4 && plot.Rotation == 270);
				// In use follows the GSA list: 02, 05 and 12 are in use, and 25 is not.
				Assert.Equal(new[] { "2 True", "5 True", "12 True", "25 False" }, sats.Cast<CustomControls.SkyPlotControl.SatellitePosData>().Select(s => s.svid + " " + s.InUse));
				((ToolStripMenuItem)Field(sky, "compassToolStripMenuItem")).PerformClick();
				Assert.Equal(0, plot.Rotation);
				Assert.False(plot.HighlightNorth);
			}
		}

		[Fact]
		public void SignalWindowsShowOneDeviceOrAll()
		{
			using (Rig rig = new Rig(Rig.Text(Log(3, "11624.0000", 10)), Rig.Text(Log(3, "11625.0000", 20))))
			{
				// Index 2 is past the two devices, so this window and the bars show all devices;
				// index 1 shows LightCoral only.
				SignalStrengthS all = rig.Show(new SignalStrengthS(), 2);
				SignalStrengthS coral = rig.Show(new SignalStrengthS(), 1);
				SignalStrength bars = rig.Show(new SignalStrength(), 2);
				rig.Main.Connect();
				Func<SignalStrengthS, CustomControls.SignalStrength.ConfigDevData[]> cfg = w => (CustomControls.SignalStrength.ConfigDevData[])Field(Field(w, "signalStrength"), "CfgData");
				Func<SignalStrengthS, int> sats = w => (int)Field(Field(w, "signalStrength"), "DataLength");
				// Both logs carry the same four GSV satellites in each epoch.
				Pump(() => sats(all) == 4 && sats(coral) == 4 && ((Array)Field(bars, "bars")).Length == 4);
				Assert.Equal("All devices - Signal strength", all.Text);
				Assert.Equal(new[] { true, true }, cfg(all).Select(c => c.Visible));
				// CfgData holds one entry per device in configuration order; in the single-device
				// window only the chosen device's entry is visible.
				Assert.Equal(new[] { false, true }, cfg(coral).Select(c => c.Visible));
				Assert.Equal(new[] { "LightGreen", "LightCoral" }, cfg(all).Select(c => c.DevName));
				Assert.Equal("All Devices - Signal bars", bars.Text);
				Panel panel = (Panel)Field(bars, "panelSignal");
				Assert.Equal(4, panel.Controls.Cast<Control>().Count(c => c.Visible));
				// File > Device settings, left with Exit, keeps All.
				SettingDevice dlg = (SettingDevice)Field(rig.Main, "settingDevice");
				// The settings dialog is modal, so Exit is queued from Shown to run inside it;
				// leaving this way must not drop the all-devices choice.
				dlg.Shown += (s, e) => dlg.BeginInvoke(new Action(() => ((Button)Field(dlg, "buttonExit")).PerformClick()));
				((ToolStripMenuItem)rig.Main.MainMenuStrip.Items[0]).DropDownItems.Find("menuDeviceSettings", false)[0].PerformClick();
				Assert.Equal("All devices - Signal strength", all.Text);
				Assert.Equal("All Devices - Signal bars", bars.Text);
			}
		}

		[Fact]
		public void SignalBarsOpenedWithoutDevicesWaitForOneToBeChosen()
		{
			using (Rig rig = new Rig(Rig.Text(Log(6, "11624.0000", 10))))
			{
				// Opened with no devices its index is -1, which the device settings keep for a new list.
				SignalStrength bars = rig.Show(new SignalStrength(), -1);
				rig.Main.Connect();
				int updates = 0;
				rig.Main.FindConnection("LightGreen").NmeaUpdated += (name, nmea) => updates++;
				// Two updates show that data is flowing before any device is chosen; choosing
				// index 0 must then fill in the four bars.
				Pump(() => updates == 2);
				bars.Width += 40;
				((ToolStripComboBox)Field(bars, "toolStripComboBoxDev")).SelectedIndex = 0;
				Pump(() => ((Array)Field(bars, "bars")).Length == 4);
				Assert.Equal("LightGreen - Signal bars", bars.Text);
			}
		}

		[Fact]
		public void SignalBarsLabelBeiDouByItsPrn()
		{
			// Inserts a BDGSV sentence with one satellite, PRN 03, before each RMC, making five
			// bars in all; that satellite's label must read 3.
			string log = Log(3, "11624.0000", 10).Replace("$GPRMC", Nmea("BDGSV,1,1,01,03,50,100,33") + "$GPRMC");
			using (Rig rig = new Rig(Rig.Text(log)))
			{
				SignalStrength bars = rig.Show(new SignalStrength(), 0);
				rig.Main.Connect();
				Pump(() => ((Array)Field(bars, "bars")).Length == 5);
				Assert.Contains("3", ((Array)Field(bars, "bars")).Cast<object>().Select(b => ((Label)Field(b, "labelSVID")).Text));
			}
		}

		[Fact]
		public void SyncLogsLinesTheLogsUpByTheirTime()
		{
			// The second log holds epochs 4 to 6, so it starts at 12:00:04, three seconds after
			// the first.
			string late = string.Concat(Enumerable.Range(4, 3).Select(s => Epoch(s, "11625.0000", 20)));
			foreach (bool sync in new[] { true, false })
				using (Rig rig = new Rig(Rig.Text(Log(6, "11624.0000", 10)), Rig.Text(late)))
				{
					((CheckBox)Field(Field(rig.Main, "settingDevice"), "checkBoxSyncLogs")).Checked = sync;
					// Overrides the 10 that Rig set; Rig.Dispose still puts back 1000.
					DeviceConnection.ReplayInterval = 100;
					PositionInfoS a = rig.Show(new PositionInfoS(), 0), b = rig.Show(new PositionInfoS(), 1);
					rig.Main.Connect();
					string aWhenB = null;
					// Records what window a shows at LightCoral's first update only; later updates
					// leave the value as it is.
					rig.Main.FindConnection("LightCoral").NmeaUpdated += (name, nmea) => { if (aWhenB == null) aWhenB = PositionValues(a)[10] ?? ""; };
					Pump(() => aWhenB != null);
					// Ticked, the earlier log has come to the later one's first time; unticked, each starts at its own.
					Assert.Equal("13/12/2024 12:00:04", PositionValues(b)[10]);
					Assert.Equal(sync, aWhenB == PositionValues(b)[10]);
				}
		}

		[Fact]
		public void MapPlotsOneFixPerEpochAndItsSettingsApply()
		{
			using (Rig rig = new Rig(Rig.Text(Log(4, "11624.0000", 10))))
			using (BoxCloser boxes = new BoxCloser())
			{
				PositionMap map = rig.Show(new PositionMap(), 0);
				CustomControls.PositionMap ctl = (CustomControls.PositionMap)Field(map, "positionMapCtl");
				rig.Main.Connect();
				Func<ArrayList> nodes = () => (ArrayList)Field(((ArrayList)Field(ctl, "Data"))[0], "Nodes");
				// Four epochs give three closed ones, each adding one node, and every node's
				// height is 42.
				Pump(() => nodes().Count == 3);
				Assert.All(nodes().Cast<CustomControls.PositionMap.Position>(), p => Assert.Equal(42.0, p.Height));

				PositionMapSetting dialog = new PositionMapSetting(ctl);
				dialog.Show();
				((RadioButton)Field(dialog, "radioButtonFixed")).Checked = true;
				((TextBox)Field(dialog, "textBoxLatitude")).Text = (95.0).ToString();
				((TextBox)Field(dialog, "textBoxLongitude")).Text = (116.4).ToString();
				Button ok = (Button)Field(dialog, "buttonOK");
				// Latitude 95 is out of range: BoxCloser takes the Error box, and the centring
				// stays Average.
				ok.PerformClick();
				Pump(() => boxes.Captions.Count == 1);
				Assert.Equal("Error", boxes.Captions[0]);
				Assert.Equal(CustomControls.PositionMap.CenterPosition.Average, ctl.CenterAt);
				((TextBox)Field(dialog, "textBoxLatitude")).Text = (39.9).ToString();
				((RadioButton)Field(dialog, "radioButtonFixedRange")).Checked = true;
				((TextBox)Field(dialog, "textBoxHorizontal")).Text = "200";
				// With a valid latitude and a fixed horizontal range of 200, the second OK applies
				// the fixed centre and the range.
				ok.PerformClick();
				Assert.Equal(CustomControls.PositionMap.CenterPosition.Fixed, ctl.CenterAt);
				Assert.Equal(39.9, ctl.CenterLatitude);
				Assert.Equal(200.0, ctl.HorizontalRange);

				((ToolStripButton)Field(map, "toolStripButtonAllAverage")).PerformClick();
				Assert.True(ctl.ShowAverage);
				((ToolStripButton)Field(map, "toolStripButtonClearAll")).PerformClick();
				// Clear all empties the device's node list.
				Assert.Empty(nodes());
			}
		}

		[Fact]
		public void MapDeviceButtonsDoNothingWithoutADevice()
		{
			using (Rig rig = new Rig())
			{
				PositionMap map = rig.Show(new PositionMap(), -1);
				ToolStripButton showHide = (ToolStripButton)Field(map, "toolStripButtonShowHide");
				ToolStripButton average = (ToolStripButton)Field(map, "toolStripButtonDevAverage");
				bool shown = showHide.Checked, averaged = average.Checked;
				// With index -1 there is no device, so the clicks must leave both toggles as they
				// were.
				showHide.PerformClick();
				average.PerformClick();
				((ToolStripButton)Field(map, "toolStripButtonCleanData")).PerformClick();
				Assert.Equal(new[] { shown, averaged }, new[] { showHide.Checked, average.Checked });
			}
		}

		[Fact]
		public void MapOpenedWithoutDevicesTakesTheListThatFollows()
		{
			using (Rig rig = new Rig(Rig.Text(Log(4, "11624.0000", 10))))
			{
				// Opened with no devices its index is -1, which the device settings keep for a new list.
				PositionMap map = rig.Show(new PositionMap(), -1);
				CustomControls.PositionMap ctl = (CustomControls.PositionMap)Field(map, "positionMapCtl");
				rig.Main.Connect();
				// Three nodes show that the window receives LightGreen's fixes even though it
				// opened with index -1.
				Pump(() => ((ArrayList)Field(((ArrayList)Field(ctl, "Data"))[0], "Nodes")).Count == 3);
			}
		}

		[Fact]
		public void RealTimeKmlFilesFollowTheDevice()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// ru-RU uses a comma as the decimal separator, yet the KML must still contain dots;
			// the finally block restores the culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
			try
			{
				using (Rig rig = new Rig(Rig.Text(Log(4, "11624.0000", 10))))
				using (BoxCloser boxes = new BoxCloser())
				{
					rig.Main.SetRealTimeKml(true);
					string[] kml = Directory.GetFiles(rig.Settings.Folder, "*.kml");
					// Turning KML on writes two files: a link file whose NetworkLink href names
					// the data file.
					Assert.Equal(2, kml.Length);
					string link = kml.Single(f => File.ReadAllText(f).Contains("NetworkLink"));
					string data = kml.Single(f => f != link);
					Assert.Contains("<href>" + data + "</href>", File.ReadAllText(link));
					rig.Main.Connect();
					// Epoch 3, the last closed one, is at longitude 116.4 and height 42 m.
					string where = "<coordinates>116.4," + Latitude(3).ToString(Inv) + ",42</coordinates>";
					Pump(() => File.ReadAllText(data).Contains(where));
					Assert.Contains("<longitude>116.4</longitude>", File.ReadAllText(data));
					rig.Main.SetRealTimeKml(false);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void RealTimeKmlAsksForAFolderWhenItsFolderIsMissing()
		{
			using (TestSettings settings = new TestSettings())
			using (BoxCloser boxes = new BoxCloser())
			using (System.Windows.Forms.Timer chooser = new System.Windows.Forms.Timer { Interval = 50 })
			{
				// Overwrites the settings with a folder that does not exist, so turning KML on
				// raises an error box, which BoxCloser closes, and then a folder dialog.
				File.WriteAllLines(ApplicationSettings.FilePath, new[] { "GoogleEarthRealTimeDir=" + settings.File_("missing") });
				// The folder dialog that follows the error box is given the settings folder.
				chooser.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
						if (f.GetType().Name == "DialogForm" && Field(f, "owner") is FolderBrowserDialog)
						{
							((FolderBrowserDialog)Field(f, "owner")).SelectedPath = settings.Folder;
							f.DialogResult = DialogResult.OK;
						}
				};
				chooser.Start();
				using (MainForm main = new MainForm())
				{
					main.Show();
					main.SetRealTimeKml(true);
					Assert.Single(Directory.GetFiles(settings.Folder, "*.kml"));
					main.SetRealTimeKml(false);
				}
			}
		}

		[Fact]
		public void EpochsEndAtANewTimeAndBadChecksumsChangeNothing()
		{
			using (NmeaParser parser = new NmeaParser())
			{
				string[] one = Epoch(1, "11624.0000", 10).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
				// None of the five sentences of one epoch ends that epoch, so each Parse returns
				// false.
				Assert.All(one, s => Assert.False(parser.Parse(s)));
				// The checksum is computed for 1000.0000 and the body is changed afterwards, so
				// the check fails and Parse returns false.
				string bad = Nmea("GPGGA,120002.00,1000.0000,N,11624.0000,E,1,03,1.5,50.0,M,-8.0,M,,").Replace("1000.0000", "2000.0000");
				Assert.False(parser.Parse(bad));
				// A GGA with a new time, 12:00:02, closes epoch 1: Parse returns true, and Data
				// holds epoch 1's latitude and all five sentence types.
				Assert.True(parser.Parse(Nmea("GPGGA,120002.00,3954.0200,N,11624.0000,E,1,03,1.5,50.0,M,-8.0,M,,")));
				Assert.Equal(Latitude(1), Module1.nf(parser.Data), 9);
				foreach (NMEA.MsgType t in new[] { NMEA.MsgType.GGA, NMEA.MsgType.GSA, NMEA.MsgType.GSV, NMEA.MsgType.RMC, NMEA.MsgType.VTG })
					Assert.True(Module1.ml(parser.Data, t));
				// Without a time, a second GGA ends the epoch.
				string noFix = Nmea("GPGGA,,,,,,0,00,,,M,,M,,");
				// Having no time, this GGA closes the 12:00:02 epoch, which holds only a GGA; the
				// next call also returns true and holds this sentence's invalid fix.
				Assert.True(parser.Parse(noFix));
				Assert.Equal(Latitude(2), Module1.nf(parser.Data), 9);
				Assert.False(Module1.ml(parser.Data, NMEA.MsgType.RMC));
				Assert.True(parser.Parse(noFix));
				Assert.Equal(GGA.GGAQuality.INVALID_FIX, Module1.nh(parser.Data));
			}
		}

		[Fact]
		public void BinaryNavDataShowsInTheWindows()
		{
			// The expected values trace the scaling: drLon 1164000000 gives 116.4, drLat 399000000
			// gives 39.9, alt 42500 gives 42.5 m, drSog 1000 gives 10 m/s or 36 km/h, drCog -9000
			// gives 270, and the DOPs 250, 150 and 200 give 2.5, 1.5 and 2.
			FUR_PACKET_NAV_AUTO auto = new FUR_PACKET_NAV_AUTO { valid = 1, year = 2024, month = 12, day = 13, hour = 12, sec = 5, drLon = 1164000000, drLat = 399000000, alt = 42500, drSog = 1000, drCog = -9000, gPDOP = 250, gHDOP = 150, gVDOP = 200, svUsed = 7, svInView = 9 };
			// Eight header bytes with the count 2 at offset 4, followed by two 24-byte items at
			// offsets 8 and 32.
			byte[] svinfo = new byte[8 + 2 * 24];
			svinfo[4] = 2;
			// Flags 8 is expected to show as in use; the second item's flags stay 0, which shows
			// as not in use.
			Bytes(new FUR_PACKET_NAV_SVINFO_ITEM { svid = 5, flags = 8, snr = 40, elev = 60, azim = 120 }, 24).CopyTo(svinfo, 8);
			Bytes(new FUR_PACKET_NAV_SVINFO_ITEM { svid = 201, snr = 30, elev = 20, azim = 300 }, 24).CopyTo(svinfo, 32);
			// The log is the two framed packets back to back, with no NMEA.
			byte[] log = FurPacket.Build(FUR_CMD_NAME.NAV_AUTO, Bytes(auto, sizeof(FUR_PACKET_NAV_AUTO))).Concat(FurPacket.Build(FUR_CMD_NAME.NAV_SVINFO, svinfo)).ToArray();
			using (Rig rig = new Rig(log))
			{
				PositionInfoS info = rig.Show(new PositionInfoS(), 0);
				SkyPlotS sky = rig.Show(new SkyPlotS(), 0);
				SignalStrengthS signal = rig.Show(new SignalStrengthS(), 0);
				ArrayList sats = (ArrayList)Field(Field(sky, "skyPlotControl"), "Data");
				rig.Main.Connect();
				Pump(() => PositionValues(info)[10] == "13/12/2024 12:00:05" && sats.Count == 2 && (int)Field(Field(signal, "signalStrength"), "DataLength") == 2);
				Assert.Equal(new[] { "39.9", "116.4", "42.5 m (2D fix)", "2.5", "1.5", "2", "9", "7", "36 km/h(10 m/s)", "270" }, PositionValues(info).Take(10));
				Assert.Equal(new[] { "5 60 120 True", "201 20 300 False" }, sats.Cast<CustomControls.SkyPlotControl.SatellitePosData>().Select(s => s.svid + " " + s.Elev + " " + s.Azi + " " + s.InUse));
			}
		}

		[Fact]
		public void PositionInfoShowsTheBrandOfAReceiverWithoutLogo()
		{
			using (Rig rig = new Rig(Rig.Text(Log(1, "11624.0000", 10))))
			{
				((DevConfigsWrapper)rig.Main.Configs[0]).devConfigs->brandInd = (int)DevConfigs.ReceiverBrand.NV08C_CSM;
				PositionInfoS info = rig.Show(new PositionInfoS(), 0);
				Control control = (Control)Field(info, "positionInfoControl");
				// The title is written in the device's colour (LightGreen) in the top right corner.
				using (Bitmap shot = Shot(control))
					Assert.NotEmpty(Pixels(shot, new Rectangle(control.Width / 2, 0, control.Width / 2, control.Height / 4), Color.LightGreen));
			}
		}

		[Fact]
		public void ResizedControlsRaiseTheirResizeEvent()
		{
			using (Rig rig = new Rig(Rig.Text(Log(1, "11624.0000", 10))))
			{
				Form[] windows = { rig.Show(new PositionInfoS(), 0), rig.Show(new PositionMap(), 0), rig.Show(new SkyPlotS(), 0), rig.Show(new MultiMeter(), 0) };
				string[] controls = { "positionInfoControl", "positionMapCtl", "skyPlotControl", "speedometer" };
				for (int i = 0; i < windows.Length; i++)
				{
					Control control = (Control)Field(windows[i], controls[i]);
					int resized = 0;
					control.Resize += (s, e) => resized++;
					// Grows each window by 40 by 30 and runs one round of UI events before
					// checking that the control's Resize fired.
					windows[i].Size = new Size(windows[i].Width + 40, windows[i].Height + 30);
					Application.DoEvents();
					Assert.True(resized > 0, controls[i]);
				}
			}
		}

		[Fact]
		public void SpeedDialPaintsWithAZeroIntervalOrMaximum()
		{
			using (Rig rig = new Rig(Rig.Text(Log(1, "11624.0000", 10))))
			{
				MultiMeter meter = rig.Show(new MultiMeter(), 0);
				CustomControls.Speedometer dial = (CustomControls.Speedometer)Field(meter, "speedometer");
				// A zero interval, and then a zero maximum, must each paint without throwing; the
				// shots are thrown away.
				dial.SpeedInterval = 0;
				Shot(dial).Dispose();
				dial.MaxSpeed = 0;
				Shot(dial).Dispose();
			}
		}

		[Fact]
		public void MapNearTheAntimeridianScalesByMetres()
		{
			// Heading east up to 180°E: the span past the centre's longitude wraps to the west.
			string log = Epoch(1, "17959.9000", 10) + Epoch(2, "17959.9500", 10) + Epoch(3, "18000.0000", 10) + Epoch(4, "18000.0000", 10);
			using (Rig rig = new Rig(Rig.Text(log)))
			{
				PositionMap map = rig.Show(new PositionMap(), 0);
				CustomControls.PositionMap ctl = (CustomControls.PositionMap)Field(map, "positionMapCtl");
				rig.Main.Connect();
				Pump(() => ((ArrayList)Field(((ArrayList)Field(ctl, "Data"))[0], "Nodes")).Count == 3);
				// The latest fix (red), 18 m north of the average and 71 m east of it, is drawn a quarter of the map's radius up.
				int width = Math.Min(ctl.Width * 8 / 10, ctl.Height), radius = Math.Min(width / 2, ctl.Height / 2) * 85 / 100;
				using (Bitmap shot = Shot(ctl))
				{
					List<Point> latest = Pixels(shot, new Rectangle(0, 0, width, ctl.Height), Color.Red);
					Assert.NotEmpty(latest);
					Assert.InRange(ctl.Height / 2 - latest.Average(p => p.Y), radius / 8.0, radius / 2.0);
				}
			}
		}

		private static byte[] Bytes<T>(T value, int size) where T : struct
		{
			byte[] b = new byte[size];
			// Pins the array so StructureToPtr can write the struct's bytes into it, then frees
			// the handle; size must be at least the struct's marshalled size.
			GCHandle h = GCHandle.Alloc(b, GCHandleType.Pinned);
			Marshal.StructureToPtr(value, h.AddrOfPinnedObject(), false);
			h.Free();
			return b;
		}
	}
}
