using System;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// The native string: a zero-terminated ANSI copy on the unmanaged heap. It takes 32 bytes, so
	/// the fields behind a name inside DevConfigs keep their offsets (name at +4, colour at +36).
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 32)]
	public unsafe struct af
	{
		[FieldOffset(0)]
		private sbyte* text;

		private static readonly sbyte* empty = (sbyte*)Marshal.AllocHGlobal(1);

		static af()
		{
			*empty = 0;
		}

		public sbyte* c_str()
		{
			return text != null ? text : empty;
		}

		/// <summary>Replaces the text with len characters of src.</summary>
		public void Assign(sbyte* src, uint len)
		{
			sbyte* copy = (sbyte*)Marshal.AllocHGlobal((int)len + 1);
			for (uint i = 0; i < len; i++)
				copy[i] = src[i];
			copy[len] = 0;
			if (text != null)
				Marshal.FreeHGlobal((IntPtr)text);
			text = copy;
		}

		public uint Length
		{
			get
			{
				uint n = 0;
				if (text != null)
					while (text[n] != 0) n++;
				return n;
			}
		}
	}
}

/// <summary>
/// One device's configuration, kept in unmanaged memory. The windows read the name at +4 and the
/// colour at +36 by raw offset, so the layout is explicit.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct DevConfigs
{
	/// <summary>The brands of the device list's brand combo, in combo order.</summary>
	public enum ReceiverBrand
	{
		HD = 0,
		SiRF = 1,
		UBlox = 2,
		MStar = 3,
		MTK = 4,
		STM = 5,
		NV08C_CSM = 6
	}

	/// <summary>1 = log file (offline), 2 = COM port, 4 = USB port.</summary>
	[FieldOffset(0)]
	public int device_type;

	/// <summary>The device name; the windows match devices by it.</summary>
	[FieldOffset(4)]
	public std.af Name;

	/// <summary>ARGB colour of the device.</summary>
	[FieldOffset(36)]
	public int Color;

	/// <summary>The log file name or the port name, shown in the device list.</summary>
	[FieldOffset(40)]
	public std.af LogName;

	/// <summary>Index into ReceiverBrand.</summary>
	[FieldOffset(72)]
	public int brandInd;

	[FieldOffset(76)]
	public int isCloned;
}

public enum DevType
{
	OfflineMode = 1,
	ComPort = 2,
	UsbPort = 4
}

[StructLayout(LayoutKind.Sequential)]
public struct LogConfigs
{
	public DevConfigs dev;
	/// <summary>Full path of the log file.</summary>
	public std.af file_name;
}

[StructLayout(LayoutKind.Sequential)]
public struct ComConfigs
{
	public DevConfigs dev;
	public std.af devName;
	public int baudRate;
}

[StructLayout(LayoutKind.Sequential)]
public struct UsbConfigs
{
	public DevConfigs dev;
	public std.af devName;
}

/// <summary>
/// Managed handle of a device's configuration. The subclasses allocate their native block, whose
/// first part is the DevConfigs that devConfigs points at.
/// </summary>
public unsafe abstract class DevConfigsWrapper
{
	public DevConfigs* devConfigs;

	/// <summary>The device's source: a log's file name, a COM or USB device's port name.</summary>
	public std.af* Source;

	protected static void* Allocate(int size, int deviceType)
	{
		byte* p = (byte*)Marshal.AllocHGlobal(size);
		for (int i = 0; i < size; i++)
			p[i] = 0;
		((DevConfigs*)p)->device_type = deviceType;
		return p;
	}

	/// <summary>The brand's name, or null for an index outside ReceiverBrand.</summary>
	public string GetBrandName()
	{
		int brand = devConfigs->brandInd;
		if (!Enum.IsDefined(typeof(DevConfigs.ReceiverBrand), brand))
			return null;
		return ((DevConfigs.ReceiverBrand)brand).ToString();
	}
}

public unsafe class LogConfigsWrapper : DevConfigsWrapper
{
	public LogConfigs* logConfigs;

	public LogConfigsWrapper()
	{
		logConfigs = (LogConfigs*)Allocate(sizeof(LogConfigs), 1);
		devConfigs = &logConfigs->dev;
		Source = &logConfigs->file_name;
	}
}

public unsafe class ComConfigsWrapper : DevConfigsWrapper
{
	public static int[] Baudlist = new int[] { 4800, 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };

	public ComConfigs* comConfigs;

	public ComConfigsWrapper()
	{
		comConfigs = (ComConfigs*)Allocate(sizeof(ComConfigs), 2);
		devConfigs = &comConfigs->dev;
		Source = &comConfigs->devName;
		comConfigs->baudRate = 115200;
	}
}

public unsafe class UsbConfigsWrapper : DevConfigsWrapper
{
	public UsbConfigs* usbConfigs;

	public UsbConfigsWrapper()
	{
		usbConfigs = (UsbConfigs*)Allocate(sizeof(UsbConfigs), 4);
		devConfigs = &usbConfigs->dev;
		Source = &usbConfigs->devName;
	}
}

public static unsafe class UTGLOBAL
{
	public static sbyte* GetDeviceName(std.af* name)
	{
		return name->c_str();
	}
}
