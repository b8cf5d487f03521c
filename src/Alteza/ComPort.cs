using System;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace Alteza
{
	/// <summary>
	/// Drives the modem lines of one of the program's own open serial ports. The test window knows
	/// a port by a handle, hCom: a GCHandle of the port's SerialPort (ToHandle, FromHandle,
	/// FreeHandle), made by the main window while the port is open.
	/// </summary>
	public unsafe class ComPort : IDisposable
	{
		public static void* ToHandle(SerialPort port)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(port)).ToPointer();
		}

		public static SerialPort FromHandle(void* hCom)
		{
			return hCom == null ? null : GCHandle.FromIntPtr((IntPtr)hCom).Target as SerialPort;
		}

		public static void FreeHandle(void* hCom)
		{
			GCHandle.FromIntPtr((IntPtr)hCom).Free();
		}

		/// <summary>Sets DTR and RTS of the port that hCom stands for.</summary>
		public void SetTestCom(void* hCom, bool dtrEnable, bool rtsEnable)
		{
			SerialPort port = FromHandle(hCom);
			if (port == null)
				return;
			port.DtrEnable = dtrEnable;
			port.RtsEnable = rtsEnable;
		}

		public void Dispose()
		{
		}
	}
}
