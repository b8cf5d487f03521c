/*
 * Checks the Test serial port window against a COM device that is the slave end of a
 * pseudo-terminal opened through libc. Device owns the master end, the settings that name the
 * slave path, and the MainForm. OpenWindow opens the window from the Tools menu, and Label, Lines
 * and Press read its labels and click its buttons by control name. Dispose takes everything down
 * in reverse order: owned windows, connection, form, settings, then the master descriptor.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	/// <summary>
	/// Tools > Test serial port on a COM device that is one end of a pseudo-terminal (the test
	/// holds the other end). Its modem lines come from stubs/ptyshim.c, which run.sh preloads.
	/// </summary>
	public class TestSerialPortTests
	{
		[DllImport("libc")] private static extern int posix_openpt(int flags);
		[DllImport("libc")] private static extern int grantpt(int fd);
		[DllImport("libc")] private static extern int unlockpt(int fd);
		[DllImport("libc")] private static extern IntPtr ptsname(int fd);
		[DllImport("libc")] private static extern int close(int fd);

		private sealed class Device : IDisposable
		{
			/// <summary>
			/// Field initialisers run before the constructor body, so master is already open when
			/// grantpt and unlockpt make the slave side usable and ptsname gives its path.
			/// </summary>
			private readonly int master = posix_openpt(2 | 0x100);	// O_RDWR | O_NOCTTY
			private readonly TestSettings settings;
			public readonly MainForm Main;
			public readonly string Port;

			public Device()
			{
				grantpt(master);
				unlockpt(master);
				// ptsname returns a pointer to a C string, which is read here as ANSI text.
				Port = Marshal.PtrToStringAnsi(ptsname(master));
				settings = new TestSettings("Device=2\tLightGreen\t" + Port + "\t-7278960\t0\t" + Port + "\t115200");
				Main = new MainForm();
			}

			public TestSerialPort OpenWindow()
			{
				// Items[2] is taken as the Tools menu by its position; Single requires exactly one
				// menuTestSerialPort item and exactly one owned TestSerialPort window.
				ToolStripMenuItem tools = (ToolStripMenuItem)Main.MainMenuStrip.Items[2];
				tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Name == "menuTestSerialPort").PerformClick();
				return Main.OwnedForms.OfType<TestSerialPort>().Single();
			}

			public void Dispose()
			{
				foreach (Form f in Main.OwnedForms)
					f.Close();
				Main.Disconnect();
				Main.Dispose();
				settings.Dispose();
				close(master);
			}
		}

		private static string Label(Form window, string name)
		{
			// Looks up only the window's direct child controls by name.
			return window.Controls[name].Text;
		}

		private static string[] Lines(Form window, params string[] names)
		{
			// Maps each short name such as DTR to the label named labelDTRVal.
			return names.Select(n => Label(window, "label" + n + "Val")).ToArray();
		}

		private static void Press(Form window, string button)
		{
			((Button)window.Controls[button]).PerformClick();
		}

		private static void Pump()
		{
			// Runs a fixed ten rounds of about 10 ms each, for label updates that need the UI loop
			// rather than a condition.
			for (int i = 0; i < 10; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		[Fact]
		public void WindowListsTheOpenPortsAndDropsAClosedOne()
		{
			using (Device dev = new Device())
			{
				TestSerialPort window = dev.OpenWindow();
				ComboBox ports = (ComboBox)window.Controls["comboBoxCOM"];
				// The port list is empty before Connect; Connect fills it with the slave path and
				// Disconnect empties it, both without pumping, while the status label needs Pump
				// to update.
				Assert.Empty(ports.Items);

				dev.Main.Connect();
				Assert.Equal(new object[] { dev.Port }, ports.Items.Cast<object>().ToArray());
				Pump();
				Assert.Equal("Open", Label(window, "labelStatusVal"));

				dev.Main.Disconnect();
				Assert.Empty(ports.Items);
				Pump();
				Assert.Equal("No port", Label(window, "labelStatusVal"));

				// Opened while the device is connected, the window lists it at once.
				dev.Main.Connect();
				window.Close();
				window = dev.OpenWindow();
				Assert.Equal(new object[] { dev.Port }, ((ComboBox)window.Controls["comboBoxCOM"]).Items.Cast<object>().ToArray());
			}
		}

		[Fact]
		public void ButtonsSetAndFlipDtrAndRtsAndTheLinesFollow()
		{
			using (Device dev = new Device())
			{
				dev.Main.Connect();
				TestSerialPort window = dev.OpenWindow();

				Press(window, "buttonDTRLow");
				// The modem lines come from the preloaded shim: as the assertions show, DSR and
				// DCD follow DTR and CTS follows RTS.
				Assert.Equal(new[] { "Low", "High", "Low", "Low", "High" }, Lines(window, "DTR", "RTS", "DSR", "DCD", "CTS"));
				Assert.True(dev.Main.FindConnection("LightGreen").Stream.Port.DtrEnable);
				Press(window, "buttonRTSLow");
				Assert.Equal(new[] { "Low", "Low" }, Lines(window, "RTS", "CTS"));
				Press(window, "buttonDTRFlip");
				Assert.Equal(new[] { "High", "High", "High" }, Lines(window, "DTR", "DSR", "DCD"));
				Press(window, "buttonRTSHigh");
				Assert.Equal(new[] { "High", "High" }, Lines(window, "RTS", "CTS"));
				Press(window, "buttonRTSFlip");
				Assert.Equal(new[] { "Low", "Low" }, Lines(window, "RTS", "CTS"));

				// A window opened later starts from the port's lines: its first Flip flips them.
				window.Close();
				window = dev.OpenWindow();
				// The new window's first RTS Flip takes the port from Low to High, so the window
				// starts from the port's state rather than from a default.
				Press(window, "buttonRTSFlip");
				Press(window, "buttonDTRHigh");
				Assert.Equal(new[] { "High", "High", "High" }, Lines(window, "RTS", "CTS", "DTR"));
			}
		}
	}
}
