using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Alteza
{
	public struct GGA
	{
		public enum GGAQuality
		{
			INVALID_FIX = 0,
			GPS_FIX = 1,
			DGPS_FIX = 2
		}

		public GGAQuality Quality;
		public double Latitude;
		public double Longitude;
		/// <summary>Height above mean sea level, metres.</summary>
		public double AntennaAltitude;
		public double GeoidalSeparation;
		public double HDOP;
		public int SatsUsed;
	}

	public struct RMC
	{
		public enum RMCQuality
		{
			NOT_VALID = 0,
			FIXED = 1
		}

		public RMCQuality Status;
		public double Latitude;
		public double Longitude;
		/// <summary>Speed over ground, km/h.</summary>
		public double Speed;
		public double Course;
	}

	public struct GSA
	{
		public enum GSAFix
		{
			NO_FIX = 1,
			FIX_2D = 2,
			FIX_3D = 3
		}

		public GSAFix Fix;
		public double PDOP;
		public double HDOP;
		public double VDOP;
	}

	public struct GNS
	{
		public double Latitude;
		public double Longitude;
	}

	/// <summary>
	/// One device's NMEA state, in unmanaged memory: the latest value of every field, and the
	/// sentence types of the current update.
	/// </summary>
	public unsafe struct NMEA
	{
		public const int MaxSatellites = 80;
		public const int TimeLength = 24;

		public enum MsgType
		{
			GGA,
			GLL,
			GSA,
			GSV,
			RMC,
			VTG,
			ZDA,
			GNS,
			GPGSV,
			BDGSV,
			GPRMC,
			GPVTG
		}

		public uint types;

		public GGA* gga;
		public RMC* rmc;
		public GNS* gns;

		public GGA ggaData;
		public RMC rmcData;
		public GNS gnsData;
		public GSA gsa;

		public double gllLatitude;
		public double gllLongitude;
		public double vtgCourse;
		/// <summary>km/h.</summary>
		public double vtgSpeed;

		/// <summary>UTC text of GGA, GLL, ZDA, RMC and GNS, TimeLength chars each.</summary>
		public fixed char ggaTime[TimeLength];
		public fixed char gllTime[TimeLength];
		public fixed char zdaTime[TimeLength];
		public fixed char rmcTime[TimeLength];
		public fixed char gnsTime[TimeLength];

		/// <summary>Ids used in the fix, from the GSA sentences of the last fix.</summary>
		public int usedCount;
		public fixed int usedIds[MaxSatellites];

		/// <summary>Satellites in view, from the complete GSV groups of every talker.</summary>
		public int svCount;
		public fixed int svId[MaxSatellites];
		public fixed int svElev[MaxSatellites];
		public fixed int svAzim[MaxSatellites];
		public fixed int svSnr[MaxSatellites];

		public bool IsTypeValid(MsgType type)
		{
			return (types & (1u << (int)type)) != 0;
		}
	}

	/// <summary>
	/// Parses NMEA sentences into one NMEA record. An update is one epoch: the sentences of one
	/// UTC time, so the record's types name every sentence of that epoch (the windows pick each
	/// value's source among them). An epoch ends when a sentence of the next one arrives (another
	/// time, or a second GGA, GLL, RMC, VTG, ZDA or GNS). A GSV group counts with its last part.
	/// </summary>
	public unsafe sealed class NmeaParser : IDisposable
	{
		private class Satellite
		{
			public int Id, Elev, Azim, Snr;
		}

		public NMEA* Data;

		private readonly Dictionary<string, List<Satellite>> pendingGsv = new Dictionary<string, List<Satellite>>();
		private readonly Dictionary<string, List<Satellite>> gsvByTalker = new Dictionary<string, List<Satellite>>();
		private bool lastWasGsa;
		/// <summary>The hhmmss of the epoch being gathered, and the fields of the next one's first sentence.</summary>
		private string epochTime;
		private string[] held;

		public NmeaParser()
		{
			Data = (NMEA*)Marshal.AllocHGlobal(sizeof(NMEA));
			byte* p = (byte*)Data;
			for (int i = 0; i < sizeof(NMEA); i++)
				p[i] = 0;
			Data->gga = &Data->ggaData;
			Data->rmc = &Data->rmcData;
			Data->gns = &Data->gnsData;
		}

		public void Dispose()
		{
			if (Data != null)
				Marshal.FreeHGlobal((IntPtr)Data);
			Data = null;
		}

		/// <summary>True when "$...*HH" carries the XOR of the characters between $ and *.</summary>
		public static bool ChecksumOk(string sentence)
		{
			int star = sentence.LastIndexOf('*');
			if (sentence.Length < 4 || sentence[0] != '$' || star < 0 || star + 3 > sentence.Length)
				return false;
			int sum = 0;
			for (int i = 1; i < star; i++)
				sum ^= sentence[i];
			int given;
			return int.TryParse(sentence.Substring(star + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out given) && given == sum;
		}

		/// <summary>
		/// Takes one sentence. Returns true when an epoch is complete in the record (the windows
		/// are then told); the sentence that showed it, the next epoch's first, is taken in at the
		/// next call. A sentence with a bad checksum is dropped.
		/// </summary>
		public bool Parse(string sentence)
		{
			sentence = sentence.Trim();
			if (!ChecksumOk(sentence) || sentence.Length < 7)
				return false;
			if (held != null)
			{
				Data->types = 0;
				epochTime = null;
				Apply(held);
				held = null;
			}
			string[] f = Fields(sentence);
			string type = f[0].Substring(2);
			string time = EpochTime(type, f);
			bool once = type == "GGA" || type == "GLL" || type == "RMC" || type == "VTG" || type == "ZDA" || type == "GNS";
			if (Data->types != 0 && ((once && Data->IsTypeValid((NMEA.MsgType)Enum.Parse(typeof(NMEA.MsgType), type))) || (time != null && epochTime != null && time != epochTime)))
			{
				held = f;
				return true;
			}
			Apply(f);
			return false;
		}

		private static string[] Fields(string sentence)
		{
			return sentence.Substring(1, sentence.LastIndexOf('*') - 1).Split(',');
		}

		/// <summary>The hhmmss of a sentence that carries the time, else null.</summary>
		private static string EpochTime(string type, string[] f)
		{
			int i = type == "GLL" ? 5 : (type == "GGA" || type == "RMC" || type == "ZDA" || type == "GNS") ? 1 : -1;
			return i > 0 && i < f.Length && f[i].Length >= 6 ? f[i].Substring(0, 6) : null;
		}

		/// <summary>Puts the fields of one checked sentence into the record and adds its type to the epoch's.</summary>
		private void Apply(string[] f)
		{
			string talker = f[0].Substring(0, 2);
			string type = f[0].Substring(2);
			if (epochTime == null)
				epochTime = EpochTime(type, f);
			bool gsa = type == "GSA";
			if (!gsa)
				lastWasGsa = false;
			uint types;
			switch (type)
			{
				case "GGA":
					if (f.Length < 12) return;
					SetTime(Data->ggaTime, FormatTime(f[1]));
					Data->ggaData.Latitude = Coordinate(f[2], f[3]);
					Data->ggaData.Longitude = Coordinate(f[4], f[5]);
					Data->ggaData.Quality = (GGA.GGAQuality)Int(f[6]);
					Data->ggaData.SatsUsed = Int(f[7]);
					Data->ggaData.HDOP = Number(f[8]);
					Data->ggaData.AntennaAltitude = Number(f[9]);
					Data->ggaData.GeoidalSeparation = Number(f[11]);
					types = Flag(NMEA.MsgType.GGA);
					break;
				case "GLL":
					if (f.Length < 6) return;
					Data->gllLatitude = Coordinate(f[1], f[2]);
					Data->gllLongitude = Coordinate(f[3], f[4]);
					SetTime(Data->gllTime, FormatTime(f[5]));
					types = Flag(NMEA.MsgType.GLL);
					break;
				case "ZDA":
					if (f.Length < 5) return;
					SetTime(Data->zdaTime, FormatDate(f[2], f[3], f[4]) + " " + FormatTime(f[1]));
					types = Flag(NMEA.MsgType.ZDA);
					break;
				case "GSA":
					if (f.Length < 18) return;
					if (!lastWasGsa)
						Data->usedCount = 0;
					lastWasGsa = true;
					Data->gsa.Fix = (GSA.GSAFix)Int(f[2]);
					for (int i = 3; i < 15; i++)
					{
						if (f[i].Length > 0 && Data->usedCount < NMEA.MaxSatellites)
							Data->usedIds[Data->usedCount++] = SatelliteId(talker, Int(f[i]));
					}
					Data->gsa.PDOP = Number(f[15]);
					Data->gsa.HDOP = Number(f[16]);
					Data->gsa.VDOP = Number(f[17]);
					types = Flag(NMEA.MsgType.GSA);
					break;
				case "GSV":
					if (!ParseGsv(talker, f)) return;
					types = Flag(NMEA.MsgType.GSV);
					if (talker == "GP") types |= Flag(NMEA.MsgType.GPGSV);
					if (talker == "BD") types |= Flag(NMEA.MsgType.BDGSV);
					break;
				case "RMC":
					if (f.Length < 10) return;
					string date = f[9].Length == 6 ? FormatDate(f[9].Substring(0, 2), f[9].Substring(2, 2), "20" + f[9].Substring(4, 2)) : "";
					SetTime(Data->rmcTime, date + " " + FormatTime(f[1]));
					Data->rmcData.Status = f[2] == "A" ? RMC.RMCQuality.FIXED : RMC.RMCQuality.NOT_VALID;
					Data->rmcData.Latitude = Coordinate(f[3], f[4]);
					Data->rmcData.Longitude = Coordinate(f[5], f[6]);
					Data->rmcData.Speed = Number(f[7]) * 1.852;
					Data->rmcData.Course = Number(f[8]);
					types = Flag(NMEA.MsgType.RMC);
					if (talker == "GP") types |= Flag(NMEA.MsgType.GPRMC);
					break;
				case "VTG":
					if (f.Length < 8) return;
					Data->vtgCourse = Number(f[1]);
					Data->vtgSpeed = Number(f[7]);
					types = Flag(NMEA.MsgType.VTG);
					if (talker == "GP") types |= Flag(NMEA.MsgType.GPVTG);
					break;
				case "GNS":
					if (f.Length < 6) return;
					SetTime(Data->gnsTime, FormatTime(f[1]));
					Data->gnsData.Latitude = Coordinate(f[2], f[3]);
					Data->gnsData.Longitude = Coordinate(f[4], f[5]);
					types = Flag(NMEA.MsgType.GNS);
					break;
				default:
					return;
			}
			Data->types |= types;
		}

		private bool ParseGsv(string talker, string[] f)
		{
			if (f.Length < 4) return false;
			int total = Int(f[1]), part = Int(f[2]);
			List<Satellite> list;
			if (part == 1 || !pendingGsv.TryGetValue(talker, out list))
			{
				list = new List<Satellite>();
				pendingGsv[talker] = list;
			}
			for (int i = 4; i < f.Length; i += 4)
			{
				if (f[i].Length == 0) continue;
				list.Add(new Satellite
				{
					Id = SatelliteId(talker, Int(f[i])),
					Elev = i + 1 < f.Length ? Int(f[i + 1]) : 0,
					Azim = i + 2 < f.Length ? Int(f[i + 2]) : 0,
					Snr = i + 3 < f.Length ? Int(f[i + 3]) : 0
				});
			}
			if (part < total)
				return false;
			pendingGsv.Remove(talker);
			gsvByTalker[talker] = list;
			int n = 0;
			foreach (List<Satellite> sats in gsvByTalker.Values)
			{
				foreach (Satellite s in sats)
				{
					if (n == NMEA.MaxSatellites) break;
					Data->svId[n] = s.Id;
					Data->svElev[n] = s.Elev;
					Data->svAzim[n] = s.Azim;
					Data->svSnr[n] = s.Snr;
					n++;
				}
			}
			Data->svCount = n;
			return true;
		}

		/// <summary>BeiDou ids are kept as 1000 + PRN and GLONASS ids as 2000 + slot.</summary>
		private static int SatelliteId(string talker, int prn)
		{
			if (talker == "BD" || talker == "GB") return 1000 + prn;
			if (talker == "GL") return 2000 + prn;
			return prn;
		}

		private static uint Flag(NMEA.MsgType type)
		{
			return 1u << (int)type;
		}

		private static double Number(string s)
		{
			double d;
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
		}

		private static int Int(string s)
		{
			return (int)Number(s);
		}

		/// <summary>"ddmm.mmmm" with its hemisphere to signed degrees.</summary>
		private static double Coordinate(string value, string hemisphere)
		{
			double v = Number(value);
			double deg = Math.Floor(v / 100.0);
			deg += (v - deg * 100.0) / 60.0;
			return (hemisphere == "S" || hemisphere == "W") ? -deg : deg;
		}

		private static string FormatTime(string hhmmss)
		{
			if (hhmmss.Length < 6)
				return "";
			return hhmmss.Substring(0, 2) + ":" + hhmmss.Substring(2, 2) + ":" + hhmmss.Substring(4, 2);
		}

		private static string FormatDate(string day, string month, string year)
		{
			if (day.Length == 0)
				return "";
			return day + "/" + month + "/" + year;
		}

		private static void SetTime(char* dest, string text)
		{
			int n = Math.Min(text.Length, NMEA.TimeLength - 1);
			for (int i = 0; i < n; i++)
				dest[i] = text[i];
			dest[n] = '\0';
		}
	}
}
