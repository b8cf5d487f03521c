using System;

namespace Alteza
{
	/// <summary>The Messages window: its menu entry, and its packets and baud changes to the devices.</summary>
	public partial class MainForm
	{
		partial void InitializeMessagesMenus()
		{
			AddMenuItem(viewMenu, "&Messages", (s, e) =>
			{
				Messages messages = new Messages();
				messages.SendPacketEvent += SendPacket;
				messages.ConfigPortEvent += ConfigPort;
				ShowChild(messages);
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
