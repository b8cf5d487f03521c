/*
 * Keeps a native handle for each opened device that has a serial port, taken when the device opens
 * and released when it closes, and mirrors that set into the Test serial port window while it is
 * shown. Opening the window lists every port already held, and later opens and closes add or
 * remove one port by name.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace Alteza
{
	/// <summary>Tools > Test serial port: the window that drives and watches the open ports' modem lines.</summary>
	public unsafe partial class MainForm
	{
		private TestSerialPort testSerialPort;

		/// <summary>The handle (see ComPort) of each open COM/USB device's port.</summary>
		private readonly Dictionary<DeviceConnection, IntPtr> portHandles = new Dictionary<DeviceConnection, IntPtr>();

		partial void InitializeTestPortMenus()
		{
			AddMenuItem(toolsMenu, "Test serial &port", menuTestSerialPort_Click).Name = "menuTestSerialPort";
			DeviceOpened += TestPort_DeviceOpened;
			DeviceClosing += TestPort_DeviceClosing;
		}

		private bool TestPortShown
		{
			get { return testSerialPort != null && !testSerialPort.IsDisposed; }
		}

		private void menuTestSerialPort_Click(object sender, EventArgs e)
		{
			if (TestPortShown)
			{
				testSerialPort.Activate();
				return;
			}
			testSerialPort = new TestSerialPort();
			testSerialPort.TopMost = true;
			testSerialPort.Show(this);
			// The window only learns of ports opened before it exists through this loop; later
			// ones arrive through TestPort_DeviceOpened.
			foreach (KeyValuePair<DeviceConnection, IntPtr> h in portHandles)
				testSerialPort.AddPort(h.Value.ToPointer(), h.Key.Stream.Port.PortName);
		}

		private void TestPort_DeviceOpened(DeviceConnection c)
		{
			// A device with no stream or no port gets no handle, so it never appears in the window
			// and its close is skipped below.
			SerialPort port = c.Stream == null ? null : c.Stream.Port;
			if (port == null)
				return;
			void* hCom = ComPort.ToHandle(port);
			portHandles[c] = (IntPtr)hCom;
			if (TestPortShown)
				testSerialPort.AddPort(hCom, port.PortName);
		}

		private void TestPort_DeviceClosing(DeviceConnection c)
		{
			IntPtr hCom;
			if (!portHandles.TryGetValue(c, out hCom))
				return;
			// The window drops the port by name before its handle is freed.
			if (TestPortShown)
				testSerialPort.RemovePort(c.Stream.Port.PortName);
			portHandles.Remove(c);
			ComPort.FreeHandle(hCom.ToPointer());
		}
	}
}
