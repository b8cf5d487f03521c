using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Alteza
{
	/// <summary>
	/// The receiver's binary messages, sent and received. The windows compare the numbers of
	/// NAV_SVINFO (21) and NAV_AUTO (23); RXM_DUMPDATA..RXM_DUMPDATA_END is one block of ids.
	/// </summary>
	public enum FUR_CMD_NAME
	{
		ACK_NAK = 0,
		ACK_ACK = 1,

		AID_INI = 2,
		AID_POSTIME = 3,
		AID_POS = 4,
		AID_TIME = 5,
		AID_PEPH_GPS = 6,
		AID_PEPH_BD = 7,

		MON_VER = 8,
		MON_INFO = 9,
		MON_BIT = 10,
		MON_TRKCHAN = 11,

		NAV_POSECEF = 15,
		NAV_POSLLH = 16,
		NAV_STATUS = 17,
		NAV_DOP = 18,
		NAV_TIME = 19,
		NAV_CLOCK = 20,
		NAV_SVINFO = 21,
		NAV_AHTS = 22,
		NAV_AUTO = 23,

		CFG_PRT = 24,
		CFG_MSG = 25,
		CFG_PWRCTL = 26,
		CFG_PPS = 27,
		CFG_DOP = 28,
		CFG_ELEV = 29,
		CFG_NAVSAT = 30,
		CFG_HEIGHT = 31,
		CFG_NMEAVER = 32,
		CFG_SBAS = 33,
		CFG_SPDHOLD = 34,
		CFG_SIMPLERST = 35,
		CFG_SLEEP = 36,
		CFG_FWUP = 37,
		CFG_CFG = 38,
		CFG_BYPASSCOM = 39,
		CFG_ENG = 40,
		CFG_ENG_FILTER = 41,
		CFG_ENG_RF = 42,

		RXM_DUMPSBAS = 43,
		RXM_DUMPTIME = 44,
		RXM_DUMPTRK = 45,
		RXM_DUMPINSACC = 46,
		RXM_DUMPINSGYRO = 47,
		RXM_DUMPINSCOMPASS = 48,
		RXM_DUMPINSTEMP = 49,
		RXM_DUMPMEAS = 50,
		RXM_DUMPBPS = 51,
		RXM_DUMPRAW = 52,
		RXM_DUMPDATA = 64,
		RXM_DUMPDATA_END = 79,

		BOOT_RFF = 80,
		BOOT_PLL = 81,
		BOOT_DIV = 82,
		BOOT_UART = 83,
		BOOT_SREC = 84,
		BOOT_START = 85,
		BOOT_VALIFLASHID = 86,
		BOOT_VALIFLASHERASE = 87,
		BOOT_VALIFLASHWRITE = 88,
		BOOT_VALIFLASHREAD = 89,
		BOOT_VALIRFACQ = 90,
		BOOT_VALIRFSIN = 91,
		BOOT_VALIGPIO = 92,

		BOOT2_RFF = 96,
		BOOT2_PLL = 97,
		BOOT2_DIV = 98,
		BOOT2_UART = 99,
		BOOT2_SREC = 100,
		BOOT2_RUN = 101,
		BOOT2_SPIFLSID = 102,
		BOOT2_SPIFLSERASE = 103,
		BOOT2_SPIFLSRD = 104,
		BOOT2_READ = 105,
		BOOT2_VALIGPIO = 106,
		BOOT2_FLSOTPREAD = 107,
		BOOT2_FLSOTPERASE = 108,
		BOOT2_FLSOTPLOCK = 109,
		BOOT2_SIMPLERST = 110,
		BOOT2_HOSTBASE = 111,
		BOOT2_IFCAP = 112,
		BOOT2_VALIRFACQ = 113,
		FIRMWARE_UPDATE_REQUEST = 114,
		SPIFLSWR_SEND = 115,
		FLSOTPWRITE_SEND = 118,

		TEMP_ADD = 128,
		TEMP_SWAPUART = 129,
		TEMP_MAXIM = 130,
		TEMP_CLICMD = 131
	}

	/// <summary>
	/// Where one received packet lies in the receive buffer: its id at +4, the payload's offset at
	/// +8 and the payload's length at +12.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct FUR_DATA
	{
		/// <summary>Length of the whole packet, sync bytes to checksum.</summary>
		[FieldOffset(0)]
		public int PacketLength;

		[FieldOffset(4)]
		public int PacketID;

		[FieldOffset(8)]
		public int Offset;

		[FieldOffset(12)]
		public int PayloadLength;
	}

	/// <summary>One 24-byte channel record of NAV_SVINFO.</summary>
	[StructLayout(LayoutKind.Explicit, Size = 24)]
	public struct FUR_PACKET_NAV_SVINFO_ITEM
	{
		[FieldOffset(0)]
		public byte chn;
		[FieldOffset(1)]
		public byte svid;
		/// <summary>Bit 3: used in the fix.</summary>
		[FieldOffset(2)]
		public byte flags;
		[FieldOffset(3)]
		public byte quality;
		[FieldOffset(4)]
		public byte snr;
		[FieldOffset(5)]
		public sbyte elev;
		[FieldOffset(6)]
		public short azim;
		[FieldOffset(8)]
		public int prRes;
	}

	/// <summary>NAV_SVINFO payload: time of week, channel count, then the channel records.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public unsafe struct FUR_PACKET_NAV_SVINFO
	{
		[FieldOffset(0)]
		public int iTOW;
		[FieldOffset(4)]
		public int count;
		[FieldOffset(8)]
		private FUR_PACKET_NAV_SVINFO_ITEM first;

		public FUR_PACKET_NAV_SVINFO_ITEM* info
		{
			get
			{
				fixed (FUR_PACKET_NAV_SVINFO_ITEM* p = &first)
					return p;
			}
		}
	}

	/// <summary>NAV_AUTO payload, packed as the NAV_AUTO panel reads it.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FUR_PACKET_NAV_AUTO
	{
		/// <summary>0 no fix, 1 2-D fix, 2 3-D fix.</summary>
		public byte valid;
		public ushort year;
		public byte month;
		public byte day;
		public byte hour;
		public byte min;
		public byte sec;
		/// <summary>Degrees times 1e7.</summary>
		public int drLon;
		public int drLat;
		/// <summary>Millimetres.</summary>
		public int alt;
		/// <summary>Speed over ground, cm/s.</summary>
		public ushort drSog;
		/// <summary>Course over ground, hundredths of a degree.</summary>
		public short drCog;
		public ushort gPDOP;
		public ushort gHDOP;
		public ushort gVDOP;
		public byte svUsed;
		public byte svInView;
	}

	/// <summary>
	/// The framing of every binary packet, in one place: two sync bytes, class, id, a 16-bit
	/// little-endian payload length, the payload, and an 8-bit Fletcher checksum (two bytes) over
	/// class..payload.
	/// </summary>
	public static class FurPacket
	{
		public const byte Sync1 = 0xB5;
		public const byte Sync2 = 0x62;
		public const int HeaderLength = 6;
		public const int Overhead = 8;

		private static readonly Dictionary<FUR_CMD_NAME, ushort> ids = new Dictionary<FUR_CMD_NAME, ushort>();
		private static readonly Dictionary<ushort, FUR_CMD_NAME> names = new Dictionary<ushort, FUR_CMD_NAME>();

		static FurPacket()
		{
			// Class of each group; the message id is the enum value's place inside its group.
			Add(0x05, FUR_CMD_NAME.ACK_NAK, FUR_CMD_NAME.ACK_ACK);
			Add(0x0B, FUR_CMD_NAME.AID_INI, FUR_CMD_NAME.AID_PEPH_BD);
			Add(0x0A, FUR_CMD_NAME.MON_VER, FUR_CMD_NAME.MON_TRKCHAN);
			Add(0x01, FUR_CMD_NAME.NAV_POSECEF, FUR_CMD_NAME.NAV_AUTO);
			Add(0x06, FUR_CMD_NAME.CFG_PRT, FUR_CMD_NAME.CFG_ENG_RF);
			Add(0x02, FUR_CMD_NAME.RXM_DUMPSBAS, FUR_CMD_NAME.RXM_DUMPDATA_END);
			Add(0x10, FUR_CMD_NAME.BOOT_RFF, FUR_CMD_NAME.BOOT_VALIGPIO);
			Add(0x11, FUR_CMD_NAME.BOOT2_RFF, FUR_CMD_NAME.FLSOTPWRITE_SEND);
			Add(0x12, FUR_CMD_NAME.TEMP_ADD, FUR_CMD_NAME.TEMP_CLICMD);
		}

		private static void Add(byte cls, FUR_CMD_NAME first, FUR_CMD_NAME last)
		{
			for (int v = (int)first; v <= (int)last; v++)
			{
				ushort key = (ushort)(cls << 8 | (v - (int)first));
				ids[(FUR_CMD_NAME)v] = key;
				names[key] = (FUR_CMD_NAME)v;
			}
		}

		public static byte ClassOf(FUR_CMD_NAME cmd)
		{
			return (byte)(ids[cmd] >> 8);
		}

		public static byte IdOf(FUR_CMD_NAME cmd)
		{
			return (byte)ids[cmd];
		}

		/// <summary>The message of a class and id, or false when the pair is not a known one.</summary>
		public static bool TryGetName(byte cls, byte id, out FUR_CMD_NAME cmd)
		{
			return names.TryGetValue((ushort)(cls << 8 | id), out cmd);
		}

		public static byte[] Build(FUR_CMD_NAME cmd, byte[] payload)
		{
			return Build(ClassOf(cmd), IdOf(cmd), payload);
		}

		public static byte[] Build(byte cls, byte id, byte[] payload)
		{
			int len = payload == null ? 0 : payload.Length;
			byte[] packet = new byte[len + Overhead];
			packet[0] = Sync1;
			packet[1] = Sync2;
			packet[2] = cls;
			packet[3] = id;
			packet[4] = (byte)len;
			packet[5] = (byte)(len >> 8);
			if (len > 0)
				Array.Copy(payload, 0, packet, HeaderLength, len);
			Checksum(packet, 2, len + 4, out packet[len + 6], out packet[len + 7]);
			return packet;
		}

		public static void Checksum(byte[] data, int start, int count, out byte a, out byte b)
		{
			int ca = 0, cb = 0;
			for (int i = start; i < start + count; i++)
			{
				ca = (ca + data[i]) & 0xFF;
				cb = (cb + ca) & 0xFF;
			}
			a = (byte)ca;
			b = (byte)cb;
		}

		/// <summary>
		/// Checks a whole packet at data[start..start+length): sync bytes, length field and
		/// checksum.
		/// </summary>
		public static bool IsValid(byte[] data, int start, int length)
		{
			if (length < Overhead || data[start] != Sync1 || data[start + 1] != Sync2)
				return false;
			int len = data[start + 4] | data[start + 5] << 8;
			if (len + Overhead != length)
				return false;
			byte a, b;
			Checksum(data, start + 2, len + 4, out a, out b);
			return a == data[start + len + 6] && b == data[start + len + 7];
		}

		/// <summary>
		/// The text form of a packet: "$PHD,CC,II,PPPP...*HH" with class, id and payload in hex
		/// and the NMEA XOR sum of the characters between $ and *.
		/// </summary>
		public static string ToSentence(byte[] packet)
		{
			if (packet == null || packet.Length < Overhead)
				return "";
			StringBuilder sb = new StringBuilder("$PHD,");
			sb.Append(packet[2].ToString("X2")).Append(',').Append(packet[3].ToString("X2")).Append(',');
			for (int i = HeaderLength; i < packet.Length - 2; i++)
				sb.Append(packet[i].ToString("X2"));
			int sum = 0;
			for (int i = 1; i < sb.Length; i++)
				sum ^= sb[i];
			return sb.Append('*').Append(sum.ToString("X2")).Append("\r\n").ToString();
		}

		/// <summary>The packet of a "$PHD" sentence, or null when the sentence is not a valid one.</summary>
		public static byte[] FromSentence(string sentence)
		{
			sentence = sentence.Trim();
			if (!sentence.StartsWith("$PHD,") || !NmeaParser.ChecksumOk(sentence))
				return null;
			string[] f = sentence.Substring(5, sentence.LastIndexOf('*') - 5).Split(',');
			if (f.Length != 3 || f[2].Length % 2 != 0)
				return null;
			try
			{
				byte[] payload = new byte[f[2].Length / 2];
				for (int i = 0; i < payload.Length; i++)
					payload[i] = Convert.ToByte(f[2].Substring(2 * i, 2), 16);
				return Build(Convert.ToByte(f[0], 16), Convert.ToByte(f[1], 16), payload);
			}
			catch (FormatException)
			{
				return null;
			}
		}
	}
}
