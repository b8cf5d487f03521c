using System;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// Tools menu: the two firmware dialogs, run modally on the device chosen in the toolbar. While
	/// a dialog runs it owns the device's stream; the device's reader leaves the bytes alone.
	/// </summary>
	public partial class MainForm
	{
		partial void InitializeFirmwareMenus()
		{
			AddMenuItem(toolsMenu, "&Firmware update...", menuFirmUpdate_Click).Name = "menuFirmUpdate";
			AddMenuItem(toolsMenu, "Firmware &patch...", menuFirmwarePatch_Click).Name = "menuFirmwarePatch";
		}

		/// <summary>Asks for the file, then for the download baud rate, and runs FirmUpdate.</summary>
		private void menuFirmUpdate_Click(object sender, EventArgs e)
		{
			DeviceConnection device = FirmwareDevice();
			string file = device == null ? null : AskFirmwareFile();
			if (file == null)
				return;
			int baud;
			using (DownSet downSet = new DownSet())
			{
				downSet.Rate = device.Stream.BaudRate;
				if (downSet.ShowDialog(this) != DialogResult.OK)
					return;
				baud = downSet.Rate;
			}
			FirmUpdate dialog = new FirmUpdate(file, device.Stream, baud);
			dialog.AutoMode = false;
			RunFirmwareDialog(device, dialog);
		}

		/// <summary>Asks for the file and runs FirmwareUpdate.</summary>
		private void menuFirmwarePatch_Click(object sender, EventArgs e)
		{
			DeviceConnection device = FirmwareDevice();
			string file = device == null ? null : AskFirmwareFile();
			if (file != null)
				RunFirmwareDialog(device, new FirmwareUpdate(file, device.Stream));
		}

		/// <summary>The toolbar's device when it is a connected port; otherwise says so and gives null.</summary>
		private DeviceConnection FirmwareDevice()
		{
			DeviceConnection device = SelectedDeviceName == null ? null : FindConnection(SelectedDeviceName);
			if (device == null || device.IsOffline || device.Stream == null || !device.Stream.IsOpen)
			{
				MessageBox.Show(this, "Choose a receiver in the toolbar and connect it first (a port, not a log).", "Firmware update", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return null;
			}
			return device;
		}

		private string AskFirmwareFile()
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Title = "Firmware file";
				return dlg.ShowDialog(this) == DialogResult.OK ? dlg.FileName : null;
			}
		}

		private void RunFirmwareDialog(DeviceConnection device, Form dialog)
		{
			device.Stream.Held = true;
			try
			{
				dialog.ShowDialog(this);
			}
			finally
			{
				device.Stream.Held = false;
				dialog.Dispose();
			}
		}
	}
}
