/*
 * Exercises the Board menu commands and the SetBoardSysData dialog against a StandIn whose log
 * records each command it receives. Connected builds, shows and connects a MainForm and forwards
 * each line from LightGreen to the test's handler. ClickMenu and Find reach menu items and
 * controls by their text and name. CloseMessageBox runs an action and closes the message box it
 * raises, so a modal box neither blocks the test nor hides its text.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	public unsafe class TaskTests
	{
		/// <summary>Runs action; the message box it opens (within waitMs) is closed and its caption and text returned.</summary>
		public static string CloseMessageBox(Action action, int waitMs = 0)
		{
			string text = null;
			// A WinForms timer ticks on the UI thread, so it still fires while a modal box runs
			// its own loop inside action.
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				// The forms are copied with ToArray because closing one changes OpenForms during
				// the loop; a form counts as a message box only if its type has a private
				// msgbox_text field.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				{
					FieldInfo field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (field == null)
						continue;
					text = f.Text + ": " + field.GetValue(f);
					timer.Stop();
					f.Close();
				}
			};
			timer.Start();
			action();
			// With waitMs 0, Pump checks once without pumping, which suits a box raised
			// synchronously inside action; text stays null if no box appeared.
			ReceivingTests.Pump(() => text != null, waitMs);
			timer.Dispose();
			return text;
		}

		private static void ClickMenu(MainForm main, string menu, string item)
		{
			// Menu texts are compared with their & mnemonic markers removed; First throws if no
			// such menu or item exists.
			ToolStripMenuItem top = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == menu);
			top.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == item).PerformClick();
		}

		public static T Find<T>(Form form, string name) where T : Control
		{
			// Searches all nested controls; indexing [0] throws when no control has the name.
			return (T)form.Controls.Find(name, true)[0];
		}

		private static MainForm Connected(Action<string, string> line)
		{
			MainForm main = new MainForm();
			main.Show();
			main.Connect();
			// Wraps the caller's handler in a lambda; the caller owns the returned form and must
			// dispose it.
			main.FindConnection("LightGreen").LineReceived += (n, l) => line(n, l);
			return main;
		}

		public static string Settings(StandIn rx)
		{
			return "Device=2\tLightGreen\t" + rx.PortName + "\t-7278960\t6\t" + rx.PortName + "\t115200";
		}

		[Fact]
		public void BoardCommandsStopTheOutputAndRestartTheFix()
		{
			using (StandIn rx = new StandIn())
			using (new TestSettings(Settings(rx)))
			{
				DateTime lastGga = DateTime.MinValue;
				string gga = null;
				using (MainForm main = Connected((n, l) => { if (l.StartsWith("$GPGGA")) { gga = l; lastGga = DateTime.Now; } }))
				{
					Assert.True(ReceivingTests.Pump(() => gga != null));
					ClickMenu(main, "Board", "Stop");
					Assert.True(ReceivingTests.Pump(() => rx.Log.Contains("command 'task stop'")));
					// Runs the UI loop for the full 2.5 s, then requires the last GGA to be more
					// than 1.5 s old, which shows that the output stopped.
					ReceivingTests.Pump(() => false, 2500);
					Assert.True(DateTime.Now - lastGga > TimeSpan.FromSeconds(1.5));
					ClickMenu(main, "Board", "Cold start");
					Assert.True(ReceivingTests.Pump(() => DateTime.Now - lastGga < TimeSpan.FromSeconds(0.5)));
					// Field 6 of a GGA is the fix quality: 0 right after a cold start, and 1 once
					// the hot start gets its fix, which it must do within 5 s.
					Assert.Equal("0", gga.Split(',')[6]);
					ClickMenu(main, "Board", "Hot start");
					Assert.True(ReceivingTests.Pump(() => gga.Split(',')[6] == "1", 5000));
					Assert.Contains("command 'task hotx; wfix 30'", rx.Log);
					main.Disconnect();
				}
			}
		}

		[Fact]
		public void VersionShowsTheBoardsDetails()
		{
			using (StandIn rx = new StandIn())
			using (new TestSettings(Settings(rx)))
			using (MainForm main = Connected((n, l) => { }))
			{
				// Waits up to 10 s because the version box appears only after the board's reply
				// arrives.
				string shown = CloseMessageBox(() => ClickMenu(main, "Board", "Version"), 10000);
				main.Disconnect();
				Assert.StartsWith("Version of LightGreen: RF: MAX2769, 16.368 MHz\nCPU: 100 MHz\nChannels: 16 acquisition, 32 tracking\nBuild: 20", shown);
			}
		}

		[Fact]
		public void StartAndAidingSetsTheBoardsTimeAndPosition()
		{
			using (StandIn rx = new StandIn())
			using (new TestSettings(Settings(rx)))
			{
				string gga = null, zda = null;
				using (MainForm main = Connected((n, l) => { if (l.StartsWith("$GPGGA")) gga = l; if (l.StartsWith("$GPZDA")) zda = l; }))
				using (SetBoardSysData dlg = new SetBoardSysData { utc_mode = 1, pos_mode = 1, start_mode = 0 })
				{
					dlg.Show();
					Find<CheckBox>(dlg, "checkBoxUseSystemTime").Checked = false;
					Find<DateTimePicker>(dlg, "dateTimePickerTimeUTC").Value = new DateTime(2020, 6, 1, 12, 0, 0);
					Find<TextBox>(dlg, "textBoxLatitude").Text = "0.6";
					// Index 1 picks radians, the unit the theory below ties to the Pi/2 limit; 0.6
					// rad is 34.3775°, or 34°22.6481', which the GGA must show with S, while
					// 68.75° W is 068°45.0000'.
					Find<ComboBox>(dlg, "comboBoxLatDegRad").SelectedIndex = 1;
					Find<ComboBox>(dlg, "comboBoxLatNS").SelectedIndex = 1;
					Find<TextBox>(dlg, "textBoxLongitude").Text = "68.75";
					Find<ComboBox>(dlg, "comboBoxLongEW").SelectedIndex = 1;
					Find<TextBox>(dlg, "textBoxHeight").Text = "123.4";
					Find<Button>(dlg, "buttonOK").PerformClick();
					Assert.Equal(DialogResult.OK, dlg.DialogResult);
					main.RunStartAndAiding("LightGreen", dlg);
					Assert.True(ReceivingTests.Pump(() => zda != null && zda.Contains(",01,06,2020,")));
					// start_mode 0 is expected to send 'task warmx'.
					Assert.Contains("command 'task warmx'", rx.Log);
					ReceivingTests.Pump(() => gga.Contains(",3422.6481,S,06845.0000,W,"));
					// 131.9 is the typed 123.4 m height minus the -8.5 separation that follows it
					// in the sentence.
					Assert.Contains(",3422.6481,S,06845.0000,W,0,00,6.8,131.9,M,-8.5,M,", gga);
					main.Disconnect();
				}
			}
		}

		[Fact]
		public void UntickedOrbitDataStaysUntickedWhenTheDialogOpensAgain()
		{
			int agps;
			using (SetBoardSysData dlg = new SetBoardSysData())
			{
				dlg.Show();
				Find<CheckBox>(dlg, "checkBoxEphemeris").Checked = false;
				Find<Button>(dlg, "buttonOK").PerformClick();
				// agps_mode carries the unticked ephemeris box over to a new dialog.
				agps = dlg.agps_mode;
			}
			using (SetBoardSysData again = new SetBoardSysData { agps_mode = agps })
			{
				again.Show();
				Assert.False(Find<CheckBox>(again, "checkBoxEphemeris").Checked);
			}
		}

		[Theory]
		[InlineData("95", 0, "10", "ERROR: Invalid Latitude: Latitude ranged from 0 to 90 Degrees")]
		[InlineData("1.6", 1, "10", "ERROR: Invalid Latitude: Latitude ranged from 0 to Pi/2 in Radians")]
		[InlineData("45", 0, "ten", "ERROR: Invalid Height")]
		public void BadPositionIsRefusedAndNothingReturned(string lat, int unit, string height, string message)
		{
			using (SetBoardSysData dlg = new SetBoardSysData { utc_mode = 1, pos_mode = 1 })
			{
				dlg.Show();
				Find<TextBox>(dlg, "textBoxLatitude").Text = lat;
				Find<ComboBox>(dlg, "comboBoxLatDegRad").SelectedIndex = unit;
				Find<TextBox>(dlg, "textBoxLongitude").Text = "10";
				Find<TextBox>(dlg, "textBoxHeight").Text = height;
				// The dialog raises the error box modally inside the click, so no wait is needed;
				// 95° is past 90, 1.6 rad is past Pi/2 (about 1.5708), and 'ten' is not a number.
				Assert.Equal(message, CloseMessageBox(() => Find<Button>(dlg, "buttonOK").PerformClick()));
				Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
				// The dialog stays open and has no OK result.
				Assert.True(dlg.Visible);
			}
		}
	}
}
