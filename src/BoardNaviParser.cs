using System;
using System.Runtime.InteropServices;

/// <summary>
/// One satellite's ephemeris as the Ephemeris window reads it: 208 bytes per satellite, 32
/// satellites, in unmanaged memory (RinexFileParser.data, BoardNaviParser.naviData).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 208)]
public struct NaviRecord
{
	public const int Count = 32;

	[FieldOffset(8)] public int idoc;
	[FieldOffset(12)] public int health;
	[FieldOffset(16)] public int wn;
	[FieldOffset(24)] public double tgd;
	[FieldOffset(32)] public double toc;
	[FieldOffset(40)] public double af2;
	[FieldOffset(48)] public double af1;
	[FieldOffset(56)] public double af0;
	[FieldOffset(64)] public double toe;
	[FieldOffset(72)] public double m0;
	[FieldOffset(80)] public double dn;
	[FieldOffset(88)] public double e;
	[FieldOffset(96)] public double sqrta;
	[FieldOffset(104)] public double i0;
	[FieldOffset(112)] public double idot;
	[FieldOffset(120)] public double omega0;
	[FieldOffset(128)] public double omega;
	[FieldOffset(136)] public double omegadot;
	[FieldOffset(144)] public double cuc;
	[FieldOffset(152)] public double cus;
	[FieldOffset(160)] public double cic;
	[FieldOffset(168)] public double cis;
	[FieldOffset(176)] public double crc;
	[FieldOffset(184)] public double crs;
	[FieldOffset(192)] public int ura;

	/// <summary>A zeroed table of Count records.</summary>
	public static unsafe IntPtr Allocate()
	{
		IntPtr p = Marshal.AllocHGlobal(Count * sizeof(NaviRecord));
		for (int i = 0; i < Count; i++)
			((NaviRecord*)p)[i] = new NaviRecord();
		return p;
	}
}

/// <summary>
/// The ephemerides a board sent (AID_PEPH_GPS replies, payload as Panel_AID_PEPH_GPS reads it),
/// one record per satellite in naviData. Each reply raises DataUpdatedEvent with its satellite.
/// </summary>
public unsafe class BoardNaviParser
{
	public delegate void DataUpdated(Int32 svid);

	public event DataUpdated DataUpdatedEvent;

	public readonly IntPtr naviData = NaviRecord.Allocate();

	// The GPS semicircle-to-radian factor of the ephemeris message.
	private const double Pi = 3.1415926535898;

	~BoardNaviParser()
	{
		Marshal.FreeHGlobal(naviData);
	}

	/// <summary>
	/// Takes one reply. A reply shorter than a whole ephemeris (64 bytes) says the board holds
	/// none for that satellite: its record is cleared.
	/// </summary>
	public void Parse(byte* p, uint len)
	{
		if (p == null || len < 2 || p[1] < 1 || p[1] > NaviRecord.Count)
			return;
		int svid = p[1];
		NaviRecord r = new NaviRecord();
		if (len >= 64)
		{
			r.sqrta = Math.Pow(2, -19) * *(uint*)(p + 2);
			r.e = Math.Pow(2, -33) * *(uint*)(p + 6);
			r.m0 = Math.Pow(2, -31) * *(int*)(p + 10) * Pi;
			r.dn = Math.Pow(2, -43) * *(short*)(p + 14) * Pi;
			r.toe = Math.Pow(2, 4) * *(ushort*)(p + 16);
			r.i0 = Math.Pow(2, -31) * *(int*)(p + 18) * Pi;
			r.idot = Math.Pow(2, -43) * *(short*)(p + 22) * Pi;
			r.omega0 = Math.Pow(2, -31) * *(int*)(p + 24) * Pi;
			r.omegadot = Math.Pow(2, -43) * *(int*)(p + 28) * Pi;
			r.omega = Math.Pow(2, -31) * *(int*)(p + 32) * Pi;
			r.cuc = Math.Pow(2, -29) * *(short*)(p + 36);
			r.cus = Math.Pow(2, -29) * *(short*)(p + 38);
			r.crs = Math.Pow(2, -5) * *(short*)(p + 40);
			r.crc = Math.Pow(2, -5) * *(short*)(p + 42);
			r.cic = Math.Pow(2, -29) * *(short*)(p + 44);
			r.cis = Math.Pow(2, -29) * *(short*)(p + 46);
			r.toc = Math.Pow(2, 4) * *(ushort*)(p + 48);
			r.af0 = Math.Pow(2, -31) * *(int*)(p + 50);
			r.af1 = Math.Pow(2, -43) * *(short*)(p + 54);
			r.af2 = Math.Pow(2, -55) * *(sbyte*)(p + 56);
			r.tgd = Math.Pow(2, -31) * *(sbyte*)(p + 57);
			short week = *(short*)(p + 58);
			r.wn = week + (week >= -1548 ? 1024 : 2048);
			r.idoc = *(ushort*)(p + 60);
			r.ura = p[63];
		}
		((NaviRecord*)naviData)[svid - 1] = r;
		if (DataUpdatedEvent != null)
			DataUpdatedEvent(svid);
	}
}
