/*
 * Static helpers over native strings (std.af) and one-line readers of an NMEA record's fields,
 * grouped by sentence. StrCpy takes over its source, an HGlobal string such as
 * Marshal.StringToHGlobalAnsi returns, and frees it. The NoFree variants leave their source to the
 * caller. The readers return the fields as they stand, whether or not that sentence arrived; ml
 * reports whether a sentence type is valid.
 */
using System;
using System.Runtime.InteropServices;
using Alteza;

/// <summary>
/// The program's global functions: native strings, memory, and the NMEA record's accessors.
/// </summary>
public static unsafe partial class Module1
{
	// Native strings

	public static sbyte* StrAssign(std.af* str)
	{
		// Returns the string's own buffer, or the shared empty string when none is set. The
		// pointer lasts only until the next Assign frees that buffer.
		return str->c_str();
	}

	public static sbyte* lk(std.af* str)
	{
		return str->c_str();
	}

	/// <summary>Copies the zero-terminated src into dst and frees src (an HGlobal string).</summary>
	public static void StrCpy(std.af* dst, sbyte* src)
	{
		// The length comes from scanning for the terminator, so src must be zero-terminated.
		sbyte* end = src;
		while (*end != 0) end++;
		dst->Assign(src, (uint)(end - src));
		// The copy is already made, so src can be freed here; callers must not use src after this
		// call.
		Marshal.FreeHGlobal((IntPtr)src);
	}

	/// <summary>Copies count characters of src from pos (uint.MaxValue: to the end).</summary>
	public static void StrCpyAndNoFree(std.af* dst, std.af* src, int pos, uint count)
	{
		uint len = src->Length;
		// A negative pos becomes a large uint here and is clamped to len as well. The copy is then
		// empty.
		if ((uint)pos > len) pos = (int)len;
		// The count is clamped to the characters left. With src "COM12" (len 5), pos 3 and count
		// uint.MaxValue, count becomes 2 and dst gets "12". With pos 9, pos becomes 5, count
		// becomes 0, and dst is empty.
		if (count > len - (uint)pos) count = len - (uint)pos;
		dst->Assign(src->c_str() + pos, count);
	}

	public static void StrCpyAndNoFree(std.af* dst, sbyte* src, uint len)
	{
		dst->Assign(src, len);
	}

	/// <summary>Equality, ignoring case.</summary>
	public static bool StrCmpCase(std.af* str, sbyte* text)
	{
		// Both sides become managed strings, then they are compared ordinally without regard to
		// case.
		return string.Equals(new string(str->c_str()), new string(text), StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>Frees a buffer taken from the unmanaged heap.</summary>
	public static void rg(void* buffer)
	{
		Marshal.FreeHGlobal((IntPtr)buffer);
	}

	/// <summary>Window message; only WM_SETREDRAW is sent, which Suspend/ResumeLayout already cover here.</summary>
	public static int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam)
	{
		return 0;
	}

	// NMEA accessors, sentence by sentence

	public static bool ml(NMEA* nmea, NMEA.MsgType type)
	{
		return nmea->IsTypeValid(type);
	}

	/// <summary>
	/// The time readers build a managed string from the record's zero-terminated character field.
	/// </summary>
	public static string ne(NMEA* nmea) { return new string(nmea->ggaTime); }
	public static double nf(NMEA* nmea) { return nmea->gga->Latitude; }
	public static double ng(NMEA* nmea) { return nmea->gga->Longitude; }
	public static GGA.GGAQuality nh(NMEA* nmea) { return nmea->gga->Quality; }
	public static int ni(NMEA* nmea) { return nmea->gga->SatsUsed; }
	public static double nj(NMEA* nmea) { return nmea->gga->HDOP; }
	public static double nk(NMEA* nmea) { return nmea->gga->AntennaAltitude; }
	public static double nl(NMEA* nmea) { return nmea->gga->GeoidalSeparation; }

	public static double nm(NMEA* nmea) { return nmea->gllLatitude; }
	public static double nn(NMEA* nmea) { return nmea->gllLongitude; }
	public static string no(NMEA* nmea) { return new string(nmea->gllTime); }

	public static string np(NMEA* nmea) { return new string(nmea->zdaTime); }

	public static GSA.GSAFix nq(NMEA* nmea) { return nmea->gsa.Fix; }
	public static int nr(NMEA* nmea) { return nmea->usedCount; }

	public static int[] ns(NMEA* nmea)
	{
		// The ids are copied into a new array, so callers may keep it after the record changes.
		// Only the first usedCount entries are read.
		int[] ids = new int[nmea->usedCount];
		for (int i = 0; i < ids.Length; i++)
			ids[i] = nmea->usedIds[i];
		return ids;
	}

	public static double nt(NMEA* nmea) { return nmea->gsa.PDOP; }
	public static double nu(NMEA* nmea) { return nmea->gsa.HDOP; }
	public static double nv(NMEA* nmea) { return nmea->gsa.VDOP; }

	/// <summary>
	/// nw and ob both return svCount. nx, ny, nz and oa read the same index i from the parallel
	/// satellite arrays.
	/// </summary>
	public static int nw(NMEA* nmea) { return nmea->svCount; }
	public static int nx(NMEA* nmea, int i) { return nmea->svId[i]; }
	public static int ny(NMEA* nmea, int i) { return nmea->svElev[i]; }
	public static int nz(NMEA* nmea, int i) { return nmea->svAzim[i]; }
	public static int oa(NMEA* nmea, int i) { return nmea->svSnr[i]; }
	public static int ob(NMEA* nmea) { return nmea->svCount; }

	public static string od(NMEA* nmea) { return new string(nmea->rmcTime); }
	public static double oe(NMEA* nmea) { return nmea->rmc->Latitude; }
	public static double of(NMEA* nmea) { return nmea->rmc->Longitude; }
	public static RMC.RMCQuality og(NMEA* nmea) { return nmea->rmc->Status; }
	public static double oh(NMEA* nmea) { return nmea->rmc->Speed; }
	public static double oi(NMEA* nmea) { return nmea->rmc->Course; }

	public static double oj(NMEA* nmea) { return nmea->vtgCourse; }
	public static double ok(NMEA* nmea) { return nmea->vtgSpeed; }

	public static string ol(NMEA* nmea) { return new string(nmea->gnsTime); }
}
