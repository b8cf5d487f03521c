using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// Reads a RINEX navigation file (version 2 GPS, or version 3 whose GPS records it takes), line by
/// line, into one NaviRecord per satellite (data). A record starts with a line holding the
/// satellite (a system letter first in version 3), its clock epoch (toc) and three values; the
/// lines after it are indented (3 characters, 4 in version 3) and hold four values each. A later record of the same satellite replaces the earlier one.
/// </summary>
public unsafe class RinexFileParser
{
	public readonly IntPtr data = NaviRecord.Allocate();

	// URA index n is the first whose upper bound (m) is not below the accuracy (IS-GPS-200).
	private static readonly double[] uraBounds = { 2.4, 3.4, 4.85, 6.85, 9.65, 13.65, 24, 48, 96, 192, 384, 768, 1536, 3072, 6144 };

	private bool inHeader;
	private bool v3;
	private int svid;
	private double toc;
	private int lineCount;
	private readonly double[] values = new double[31];

	/// <param name="withHeader">The text starts with a header that ends at "END OF HEADER".</param>
	public RinexFileParser(bool withHeader)
	{
		inHeader = withHeader;
	}

	~RinexFileParser()
	{
		Marshal.FreeHGlobal(data);
	}

	public void Parse(string line)
	{
		if (inHeader)
		{
			inHeader = !line.Contains("END OF HEADER");
			return;
		}
		if (line.Trim().Length == 0)
			return;
		if (line.StartsWith("   "))
		{
			if (svid == 0 || lineCount >= 7)
				return;
			Values(line, v3 ? 4 : 3, 4, 3 + 4 * (lineCount - 1));
			if (++lineCount == 7)
				Store();
			return;
		}
		svid = 0;
		lineCount = 1;
		v3 = char.IsLetter(line[0]);
		if (v3 && line[0] != 'G')
			return;
		int rest = v3 ? 23 : 22;
		string[] f = line.Substring(0, Math.Min(rest, line.Length)).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int year = (int)Number(f[1]);
		if (!v3)
			year += year < 80 ? 2000 : 1900;
		DateTime day = new DateTime(year, (int)Number(f[2]), (int)Number(f[3]));
		toc = (int)day.DayOfWeek * 86400 + Number(f[4]) * 3600 + Number(f[5]) * 60 + Number(f[6]);
		svid = (int)Number(v3 ? f[0].Substring(1) : f[0]);
		Values(line, rest, 3, 0);
	}

	private void Values(string line, int start, int count, int first)
	{
		for (int i = 0; i < count; i++)
			values[first + i] = start + 19 * i < line.Length ? Number(line.Substring(start + 19 * i, Math.Min(19, line.Length - start - 19 * i))) : 0;
	}

	/// <summary>The record's values in file order: af0 af1 af2 / IODE crs dn m0 / cuc e cus sqrtA /
	/// toe cic OMEGA0 cis / i0 crc omega OMEGADOT / IDOT codes week L2P / accuracy health TGD IODC.</summary>
	private void Store()
	{
		if (svid < 1 || svid > NaviRecord.Count)
			return;
		double[] v = values;
		NaviRecord r = new NaviRecord();
		r.af0 = v[0]; r.af1 = v[1]; r.af2 = v[2];
		r.crs = v[4]; r.dn = v[5]; r.m0 = v[6];
		r.cuc = v[7]; r.e = v[8]; r.cus = v[9]; r.sqrta = v[10];
		r.toe = v[11]; r.cic = v[12]; r.omega0 = v[13]; r.cis = v[14];
		r.i0 = v[15]; r.crc = v[16]; r.omega = v[17]; r.omegadot = v[18];
		r.idot = v[19]; r.wn = (int)v[21];
		r.ura = Array.FindIndex(uraBounds, b => v[23] <= b);
		if (r.ura < 0)
			r.ura = uraBounds.Length;
		r.health = (int)v[24]; r.tgd = v[25]; r.idoc = (int)v[26];
		r.toc = toc;
		((NaviRecord*)data)[svid - 1] = r;
	}

	private static double Number(string field)
	{
		field = field.Trim().Replace('D', 'E').Replace('d', 'e');
		return field.Length == 0 ? 0 : double.Parse(field, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
