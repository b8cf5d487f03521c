using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// The device list's storage between runs, and the edit and colour-drawing handlers.
	/// </summary>
	public unsafe partial class SettingDevice
	{
		/// <summary>
		/// Fills the list and the three choices from the settings file. One "Device" line per
		/// device: type, name, shown name, colour, brand, port or log path, baud (tab-separated).
		/// </summary>
		private void LoadSettings()
		{
			ApplicationSettings settings = new ApplicationSettings();
			checkBoxOffline.Checked = settings.Get("OfflineMode") == "True";
			checkBoxUsbPort.Checked = settings.Get("UsbPort") == "True";
			checkBoxSyncLogs.Checked = settings.Get("SyncLogs") == "True";
			foreach (string line in settings.GetAll("Device"))
			{
				string[] f = line.Split('\t');
				if (f.Length < 7)
					continue;
				DevConfigsWrapper config;
				switch ((DevType)int.Parse(f[0]))
				{
					case DevType.OfflineMode:
						config = new LogConfigsWrapper();
						break;
					case DevType.ComPort:
						ComConfigsWrapper com = new ComConfigsWrapper();
						com.comConfigs->baudRate = int.Parse(f[6]);
						config = com;
						break;
					case DevType.UsbPort:
						config = new UsbConfigsWrapper();
						break;
					default:
						continue;
				}
				Module1.StrCpy(&config.devConfigs->Name, (sbyte*)Marshal.StringToHGlobalAnsi(f[1]));
				Module1.StrCpy(&config.devConfigs->LogName, (sbyte*)Marshal.StringToHGlobalAnsi(f[2]));
				config.devConfigs->Color = int.Parse(f[3]);
				config.devConfigs->brandInd = int.Parse(f[4]);
				Module1.StrCpy(config.Source, (sbyte*)Marshal.StringToHGlobalAnsi(f[5]));
				configs_al_.Add(config);
			}
		}

		/// <summary>Writes the list and the three choices to the settings file.</summary>
		public void SaveSettings()
		{
			ApplicationSettings settings = new ApplicationSettings();
			settings.Set("OfflineMode", OfflineMode.ToString());
			settings.Set("UsbPort", UsbPort.ToString());
			settings.Set("SyncLogs", SyncAllLog.ToString());
			List<string> devices = new List<string>();
			foreach (DevConfigsWrapper config in configs_al_)
			{
				DevConfigs* dev = config.devConfigs;
				string source = new string(config.Source->c_str());
				int baud = config is ComConfigsWrapper ? ((ComConfigsWrapper)config).comConfigs->baudRate : 0;
				devices.Add(string.Join("\t", new string[] {
					dev->device_type.ToString(), new string(dev->Name.c_str()), new string(dev->LogName.c_str()),
					dev->Color.ToString(), dev->brandInd.ToString(), source, baud.ToString() }));
			}
			settings.Set("Device", devices.ToArray());
			settings.Save();
		}

		/// <summary>
		/// Edits the selected row: a log gets another file, a COM or USB device another port (and
		/// baud). A choice that another row already uses is refused.
		/// </summary>
		void buttonEdit_Click(object sender, EventArgs e)
		{
			if (listViewDevice.SelectedItems.Count == 0)
				return;
			ListViewItem item = listViewDevice.SelectedItems[0];
			DevConfigsWrapper config = (DevConfigsWrapper)configs_al_[SeekPosition(item.Index)];
			string newSource;
			if (config is LogConfigsWrapper)
			{
				OpenFileDialog dlg = new OpenFileDialog();
				if (dlg.ShowDialog(this) != DialogResult.OK || ConfigExist(DevType.OfflineMode, dlg.FileName))
					return;
				Module1.StrCpy(&((LogConfigsWrapper)config).logConfigs->file_name, (sbyte*)Marshal.StringToHGlobalAnsi(dlg.FileName));
				newSource = System.IO.Path.GetFileName(dlg.FileName);
			}
			else
			{
				bool isUsb = config is UsbConfigsWrapper;
				std.af* devName = config.Source;
				string oldName = new string(devName->c_str());
				int oldBaud = isUsb ? 0 : ((ComConfigsWrapper)config).comConfigs->baudRate;
				if (new SettingPort(config, isUsb).ShowDialog(this) != DialogResult.OK)
					return;
				newSource = new string(devName->c_str());
				if (!string.Equals(newSource, oldName, StringComparison.OrdinalIgnoreCase) && ConfigExist(isUsb ? DevType.UsbPort : DevType.ComPort, newSource))
				{
					Module1.StrCpy(devName, (sbyte*)Marshal.StringToHGlobalAnsi(oldName));
					if (!isUsb)
						((ComConfigsWrapper)config).comConfigs->baudRate = oldBaud;
					return;
				}
			}
			Module1.StrCpy(&config.devConfigs->LogName, (sbyte*)Marshal.StringToHGlobalAnsi(newSource));
			item.SubItems[1].Text = newSource;
		}

		/// <summary>Draws a colour item: its swatch, then its name.</summary>
		void comboBoxColor_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				string name = comboBoxColor.Items[e.Index].ToString();
				Rectangle swatch = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, e.Bounds.Height * 2, e.Bounds.Height - 4);
				using (SolidBrush brush = new SolidBrush(Color.FromName(name)))
					e.Graphics.FillRectangle(brush, swatch);
				e.Graphics.DrawRectangle(Pens.Black, swatch);
				using (SolidBrush text = new SolidBrush(e.ForeColor))
					e.Graphics.DrawString(name, e.Font, text, swatch.Right + 4, e.Bounds.Top + 1);
			}
			e.DrawFocusRectangle();
		}
	}
}
