/*
 * Checks the main window's menu bar and the SettingDevice dialog that keeps the list of devices.
 * Each test writes Device lines through TestSettings, builds the dialog, and reads back its
 * Configs list, which holds one wrapper per line in file order. Dialog buttons are pressed from a
 * BeginInvoke queued in Shown, so they run inside ShowDialog's modal loop and end it.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	public unsafe class DeviceListTests
	{
		[Fact]
		public void MainWindowOpensWithItsMenus()
		{
			using (new TestSettings())
			using (MainForm main = new MainForm())
			{
				// Ampersands mark access keys in menu texts, so they are removed before the names
				// are compared.
				string[] menus = main.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "")).ToArray();
				Assert.Equal(new[] { "File", "View", "Tools", "Board", "Window" }, menus);
				ToolStripMenuItem file = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
				Assert.Contains(file.DropDownItems.Cast<ToolStripItem>(), i => i.Name == "menuDeviceSettings");
			}
		}

		[Fact]
		public void DeviceListIsKeptBetweenRuns()
		{
			// Each Device line is tab separated. Its first field picks the wrapper: 1 gives
			// LogConfigsWrapper and 2 gives ComConfigsWrapper, as the casts below show. The fifth
			// field selects the brand that GetBrandName returns.
			using (TestSettings settings = new TestSettings(
				"OfflineMode=True", "SyncLogs=True",
				"Device=1\tLightGreen\ta.nmea\t-7278960\t0\t/logs/a.nmea\t0",
				"Device=1\tLightCoral\tb.nmea\t-1015680\t2\t/logs/b.nmea\t0",
				"Device=2\tLightBlue\t/dev/ttyS1\t-5383962\t6\t/dev/ttyS1\t9600"))
			{
				using (SettingDevice dlg = new SettingDevice())
				{
					Assert.True(dlg.OfflineMode);
					Assert.True(dlg.SyncAllLog);
					Assert.Equal(3, dlg.Configs.Count);
					ComConfigsWrapper com = (ComConfigsWrapper)dlg.Configs[2];
					Assert.Equal("LightBlue", new string(com.devConfigs->Name.c_str()));
					Assert.Equal(9600, com.comConfigs->baudRate);
					Assert.Equal("NV08C_CSM", com.GetBrandName());
					// SaveSettings writes the list back, and the second dialog below reads it
					// afresh, so the path and colour checked there must have survived a new
					// instance.
					dlg.SaveSettings();
				}
				using (SettingDevice again = new SettingDevice())
				{
					LogConfigsWrapper log = (LogConfigsWrapper)again.Configs[1];
					Assert.Equal("/logs/b.nmea", new string(log.logConfigs->file_name.c_str()));
					Assert.Equal(-1015680, log.devConfigs->Color);
					Assert.Equal("UBlox", log.GetBrandName());
				}
			}
		}

		[Fact]
		public void SamePortOrFileIsFoundTwice()
		{
			using (new TestSettings(
				"Device=2\tLightGreen\t/dev/ttyS1\t-7278960\t0\t/dev/ttyS1\t115200",
				"Device=4\tLightCoral\t/dev/ttyUSB0\t-1015680\t0\t/dev/ttyUSB0\t0",
				"Device=1\tLightBlue\ta.nmea\t-5383962\t0\t/logs/a.nmea\t0"))
			using (SettingDevice dlg = new SettingDevice())
			{
				// ConfigExist matches the port or file path within the given type. A device name
				// does not match, and the ttyS1 path does not match under UsbPort. For a log, the
				// last path field /logs/a.nmea is the one compared.
				Assert.True(dlg.ConfigExist(DevType.ComPort, "/dev/ttyS1"));
				Assert.False(dlg.ConfigExist(DevType.ComPort, "LightGreen"));
				Assert.True(dlg.ConfigExist(DevType.UsbPort, "/dev/ttyUSB0"));
				Assert.False(dlg.ConfigExist(DevType.UsbPort, "/dev/ttyS1"));
				Assert.True(dlg.ConfigExist(DevType.OfflineMode, "/logs/a.nmea"));
			}
		}

		[Fact]
		public void ExitKeepsARemovalAndQuitRestoresIt()
		{
			using (new TestSettings(
				"Device=2\tLightGreen\t/dev/ttyS1\t-7278960\t0\t/dev/ttyS1\t115200",
				"Device=4\tLightCoral\t/dev/ttyUSB0\t-1015680\t0\t/dev/ttyUSB0\t0"))
			using (SettingDevice dlg = new SettingDevice())
			{
				// Quit runs first, so the Exit pass still starts from both rows. Quit must bring
				// back the removed row and return Cancel; Exit must keep the removal and return
				// OK.
				foreach (string button in new[] { "buttonQuit", "buttonExit" })
				{
					// BeginInvoke defers the clicks until Shown has returned, so they run inside
					// the dialog's modal loop, and the closing button ends ShowDialog.
					System.EventHandler shown = (s, e) => dlg.BeginInvoke(new System.Action(() =>
					{
						MessagesTests.Field<ListView>(dlg, "listViewDevice").Items[0].Selected = true;
						MessagesTests.Field<Button>(dlg, "buttonRemove").PerformClick();
						MessagesTests.Field<Button>(dlg, button).PerformClick();
					}));
					dlg.Shown += shown;
					DialogResult result = dlg.ShowDialog();
					// The handler is removed so the next pass does not run both sets of clicks.
					dlg.Shown -= shown;
					Assert.Equal(button == "buttonExit" ? DialogResult.OK : DialogResult.Cancel, result);
					Assert.Equal(button == "buttonExit" ? 1 : 2, dlg.Configs.Count);
				}
			}
		}

		[Fact]
		public void RefusedEditLeavesTheRowAsItWas()
		{
			using (new TestSettings(
				"Device=2\tLightGreen\t/dev/ttyS1\t-7278960\t0\t/dev/ttyS1\t115200",
				"Device=2\tLightCoral\t/dev/ttyS2\t-1015680\t0\t/dev/ttyS2\t115200"))
			using (SettingDevice dlg = new SettingDevice())
			using (Timer timer = new Timer { Interval = 50 })
			{
				// The port dialog that Edit opens is given the other row's port and another baud.
				timer.Tick += (s, e) =>
				{
					// ToArray copies the open forms first, because accepting closes the port
					// dialog and so changes Application.OpenForms during the loop.
					foreach (SettingPort port in Application.OpenForms.OfType<SettingPort>().ToArray())
					{
						MessagesTests.Field<ComboBox>(port, "comboBoxPort").Text = "/dev/ttyS2";
						MessagesTests.Field<ComboBox>(port, "comboBoxBaud").SelectedItem = "19200";
						port.AcceptButton.PerformClick();
					}
				};
				// This is a Windows Forms timer, so its ticks run on the UI thread's message loop
				// and keep firing while the port dialog that Edit opens is shown.
				timer.Start();
				dlg.Shown += (s, e) => dlg.BeginInvoke(new System.Action(() =>
				{
					MessagesTests.Field<ListView>(dlg, "listViewDevice").Items[0].Selected = true;
					MessagesTests.Field<Button>(dlg, "buttonEdit").PerformClick();
					MessagesTests.Field<Button>(dlg, "buttonExit").PerformClick();
				}));
				Assert.Equal(DialogResult.OK, dlg.ShowDialog());
				// Editing the first row to a port the other row already uses is refused, so the
				// row keeps its own port and 115200 baud rather than 19200.
				ComConfigsWrapper com = (ComConfigsWrapper)dlg.Configs[0];
				Assert.Equal("/dev/ttyS1", new string(com.comConfigs->devName.c_str()));
				Assert.Equal(115200, com.comConfigs->baudRate);
			}
		}
}
}
