/*
 * Adds the View menu items that open child windows for the toolbar's device, and the Real-time KML
 * toggle under Tools. Switching KML on creates one RealTimekml and registers every listed device
 * with its name and colour. Each opened device's NMEA updates then pass through FeedRealTimeKml.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// The windows that show the devices' data (View menu) and real-time KML (Tools menu).
	/// </summary>
	public unsafe partial class MainForm
	{
		private RealTimekml realTimeKml;
		private ToolStripMenuItem realTimeKmlMenuItem;

		partial void InitializeWindowMenus()
		{
			AddMenuItem(viewMenu, "&Position info", (s, e) => ShowChild(new PositionInfoS())).Name = "menuPositionInfo";
			AddMenuItem(viewMenu, "Signal s&trength", (s, e) => ShowChild(new SignalStrengthS())).Name = "menuSignalStrength";
			AddMenuItem(viewMenu, "Signal strength, &all devices", menuSignalStrengthAll_Click).Name = "menuSignalStrengthAll";
			AddMenuItem(viewMenu, "Signal &bars", (s, e) => ShowChild(new SignalStrength())).Name = "menuSignalBars";
			AddMenuItem(viewMenu, "S&ky plot", (s, e) => ShowChild(new SkyPlotS())).Name = "menuSkyPlot";
			AddMenuItem(viewMenu, "&Map", (s, e) => ShowChild(new PositionMap())).Name = "menuMap";
			AddMenuItem(viewMenu, "&Speed", (s, e) => ShowChild(new MultiMeter())).Name = "menuSpeed";
			realTimeKmlMenuItem = AddMenuItem(toolsMenu, "&Real-time KML", menuRealTimeKml_Click);
			realTimeKmlMenuItem.Name = "menuRealTimeKml";
			// Every opened device stays subscribed; FeedRealTimeKml ignores updates while KML is
			// off.
			DeviceOpened += c => c.NmeaUpdated += FeedRealTimeKml;
			FormClosed += (s, e) => SetRealTimeKml(false);
		}

		/// <summary>The signal strength window's combo ends with all devices, after the devices.</summary>
		private void menuSignalStrengthAll_Click(object sender, EventArgs e)
		{
			int count = Configs.Count;
			// With three devices, index 3 lies past the last device and selects the all-devices
			// entry; with one device or none, index 0 is used.
			ShowChild(new SignalStrengthS(), count > 1 ? count : 0);
		}

		private void menuRealTimeKml_Click(object sender, EventArgs e)
		{
			SetRealTimeKml(realTimeKml == null);
		}

		/// <summary>Starts real-time KML for every device of the list, or stops it.</summary>
		public void SetRealTimeKml(bool on)
		{
			// The current object is always disposed first, so switching on while already on
			// restarts with a fresh one.
			if (realTimeKml != null)
			{
				realTimeKml.Dispose();
				realTimeKml = null;
			}
			if (on)
			{
				try
				{
					realTimeKml = new RealTimekml();
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, "Real-time KML: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// If the constructor threw, realTimeKml is still null here, so no devices are
				// added.
				if (realTimeKml != null)
					foreach (DevConfigsWrapper config in Configs)
						realTimeKml.AddDev(new string(config.devConfigs->Name.c_str()), Color.FromArgb(config.devConfigs->Color));
			}
			// The check mark follows whether the object exists, so a failed start stays unchecked
			// and the next click tries again.
			realTimeKmlMenuItem.Checked = realTimeKml != null;
		}

		private void FeedRealTimeKml(string name, NMEA* nmea)
		{
			// Only updates whose epoch includes a GGA sentence are passed on.
			if (realTimeKml != null && Module1.ml(nmea, NMEA.MsgType.GGA))
				realTimeKml.OnGGADataUpdate(name, nmea);
		}
	}
}
