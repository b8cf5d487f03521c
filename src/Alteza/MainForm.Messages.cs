using System;
using System.Collections;

namespace Alteza
{
	/// <summary>The Messages window: its menu entry, and its packets and baud changes to the devices.</summary>
	public unsafe partial class MainForm
	{
		partial void InitializeMessagesMenus()
		{
			AddMenuItem(viewMenu, "&Messages", (s, e) =>
			{
				Messages messages = new Messages();
				messages.SendPacketEvent += SendPacket;
				messages.ConfigPortEvent += ConfigPort;
				// Messages lists only the HD (brand 0) devices: its DeviceIndex is the chosen one's place there, else the first.
				ArrayList configs = Configs;
				int index = 0, hd = 0;
				for (int i = 0; i < configs.Count; i++)
				{
					if (((DevConfigsWrapper)configs[i]).devConfigs->brandInd != 0)
						continue;
					if (i == SelectedDeviceIndex)
						index = hd;
					hd++;
				}
				ShowChild(messages, index);
			}).Name = "menuMessages";
		}

		/// <summary>Writes the bytes to the named device's port; false when that is not possible.</summary>
		private bool SendPacket(string devName, byte[] packet)
		{
			DeviceConnection c = FindConnection(devName);
			return c != null && c.Write(packet);
		}

		private bool ConfigPort(string devName, uint baud)
		{
			DeviceConnection c = FindConnection(devName);
			return c != null && c.SetBaud(baud);
		}
	}
}
