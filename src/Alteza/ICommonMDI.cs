using System.Collections;

namespace Alteza
{
	/// <summary>
	/// A child window of the main window. The main window sets DeviceIndex, then Configs (again
	/// whenever the device list changes), and hands every device's data to every child.
	/// </summary>
	public unsafe interface ICommonMDI
	{
		void ReloadResource();

		void UpdateNMEA(string name, NMEA* nmea);

		void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info);

		ArrayList Configs { set; }

		int Status { get; set; }

		int DeviceIndex { get; set; }
	}
}

public class CommonTypes
{
	public enum STATUS_TYPE
	{
		STATUS_NONE = 255
	}
}
