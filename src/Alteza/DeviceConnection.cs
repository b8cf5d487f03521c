using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Alteza
{
	public unsafe delegate void NmeaHandler(string name, NMEA* nmea);

	public unsafe delegate void PacketHandler(string name, byte* buf, FUR_DATA* info);

	public delegate void LineHandler(string name, string line);

	/// <summary>
	/// One configured device while connected: its stream, the thread that reads it, and the
	/// splitting of its bytes into NMEA sentences, binary packets and console lines. Everything
	/// read is handed on on the UI thread, through the three events.
	/// </summary>
	public unsafe class DeviceConnection : IDisposable
	{
		/// <summary>Time between two epochs of a replayed log.</summary>
		public static int ReplayInterval = 1000;

		private const int MaxLine = 512;
		private const int MaxPayload = 8192;

		public readonly string Name;
		public readonly DevConfigsWrapper Config;
		public FIFOStream Stream;

		public event NmeaHandler NmeaUpdated;
		public event PacketHandler PacketReceived;
		public event LineHandler LineReceived;

		private readonly NmeaParser parser = new NmeaParser();
		private byte[] pending = new byte[0];
		private Control ui;
		private Thread reader;
		private volatile bool running;
		private byte[] replayAhead = new byte[0];
		private bool replayEnded;

		public DeviceConnection(DevConfigsWrapper config)
		{
			Config = config;
			Name = new string(config.devConfigs->Name.c_str());
		}

		public bool IsOffline
		{
			get { return Config.devConfigs->device_type == (int)DevType.OfflineMode; }
		}

		/// <summary>The port name of a COM or USB device, the log's path offline.</summary>
		public string Source
		{
			get { return new string(Config.Source->c_str()); }
		}

		/// <summary>Opens the port or the log. A port is read at once by its own thread.</summary>
		public void Open(Control ui)
		{
			this.ui = ui;
			if (IsOffline)
			{
				Stream = new FIFOStream(new FileStream(Source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
				return;
			}
			int baud = Config is ComConfigsWrapper ? ((ComConfigsWrapper)Config).comConfigs->baudRate : 115200;
			SerialPort port = new SerialPort(Source, baud);
			port.ReadTimeout = 200;
			port.Open();
			Stream = new FIFOStream(port);
			running = true;
			reader = new Thread(ReadPort);
			reader.IsBackground = true;
			reader.Name = "Reader " + Name;
			reader.Start();
		}

		public void Close()
		{
			running = false;
			if (reader != null && reader != Thread.CurrentThread)
				reader.Join(1000);
			reader = null;
			if (Stream != null)
				Stream.Dispose();
			Stream = null;
		}

		public void Dispose()
		{
			Close();
			parser.Dispose();
		}

		/// <summary>Writes to the device's port; false when it is not open or the write fails.</summary>
		public bool Write(byte[] data)
		{
			if (data == null || Stream == null || !Stream.CanWrite || !Stream.IsOpen)
				return false;
			try
			{
				Stream.Write(data, 0, data.Length);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool SetBaud(uint baud)
		{
			if (Stream == null || !Stream.CanWrite)
				return false;
			Stream.BaudRate = (int)baud;
			return true;
		}

		private void ReadPort()
		{
			byte[] buffer = new byte[4096];
			while (running)
			{
				if (Stream.Held)
				{
					Thread.Sleep(50);
					continue;
				}
				int n;
				try
				{
					n = Stream.Read(buffer, 0, buffer.Length);
				}
				catch (TimeoutException)
				{
					continue;
				}
				catch (Exception)
				{
					if (running) Thread.Sleep(200);
					continue;
				}
				if (n > 0)
				{
					byte[] chunk = new byte[n];
					Array.Copy(buffer, chunk, n);
					if (!Post(chunk))
						return;
				}
			}
		}

		/// <summary>Hands bytes to the UI thread; false once the window is gone.</summary>
		private bool Post(byte[] chunk)
		{
			try
			{
				ui.BeginInvoke(new Action<byte[]>(Feed), chunk);
				return true;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		/// <summary>
		/// Replays logs, one epoch (up to the end of the next GGA sentence) per tick. Logs replayed
		/// together are lined up by their epochs' UTC time: each tick posts the earliest time that
		/// any log holds next, and a log whose next epoch is later waits. An epoch without a GGA
		/// time is posted at once. Each call runs on its own thread.
		/// </summary>
		public static void StartReplay(IList<DeviceConnection> logs)
		{
			foreach (DeviceConnection log in logs)
				log.running = true;
			Thread t = new Thread(() =>
			{
				byte[][] next = new byte[logs.Count][];
				int[] time = new int[logs.Count];
				bool any = true;
				while (any)
				{
					any = false;
					int first = int.MaxValue;
					for (int i = 0; i < logs.Count; i++)
					{
						if (next[i] == null && logs[i].running && logs[i].Stream != null && (next[i] = logs[i].ReadEpoch()) != null)
							time[i] = EpochTime(next[i]);
						if (next[i] != null && time[i] >= 0)
							first = Math.Min(first, time[i]);
					}
					for (int i = 0; i < logs.Count; i++)
					{
						if (next[i] == null || !logs[i].running) continue;
						any = true;
						if (time[i] > first) continue;
						if (!logs[i].Post(next[i])) return;
						next[i] = null;
					}
					Thread.Sleep(ReplayInterval);
				}
			});
			t.IsBackground = true;
			t.Name = "Replay";
			t.Start();
		}

		/// <summary>The UTC second (hhmmss) of the GGA sentence that ends the epoch, or -1 where it has none.</summary>
		private static int EpochTime(byte[] epoch)
		{
			Match gga = Regex.Match(Encoding.ASCII.GetString(epoch), @"\$..GGA,(\d{6})", RegexOptions.RightToLeft);
			return gga.Success ? int.Parse(gga.Groups[1].Value) : -1;
		}

		/// <summary>The log's next epoch, or null at its end.</summary>
		private byte[] ReadEpoch()
		{
			byte[] block = new byte[2048];
			while (true)
			{
				int end = FindEpochEnd(replayAhead);
				if (end < 0 && !replayEnded && replayAhead.Length < 64 * 1024)
				{
					int n;
					try { n = Stream.Read(block, 0, block.Length); }
					catch (Exception) { n = 0; }
					if (n <= 0)
						replayEnded = true;
					else
						replayAhead = Append(replayAhead, block, n);
					continue;
				}
				if (end < 0)
					end = replayAhead.Length;
				if (end == 0)
					return null;
				byte[] epoch = new byte[end];
				Array.Copy(replayAhead, epoch, end);
				byte[] rest = new byte[replayAhead.Length - end];
				Array.Copy(replayAhead, end, rest, 0, rest.Length);
				replayAhead = rest;
				return epoch;
			}
		}

		private static int FindEpochEnd(byte[] data)
		{
			for (int i = 0; i + 6 < data.Length; i++)
			{
				if (data[i] == '$' && data[i + 3] == 'G' && data[i + 4] == 'G' && data[i + 5] == 'A')
				{
					int nl = Array.IndexOf(data, (byte)'\n', i);
					return nl < 0 ? -1 : nl + 1;
				}
			}
			return -1;
		}

		private static byte[] Append(byte[] a, byte[] b, int count)
		{
			byte[] r = new byte[a.Length + count];
			Array.Copy(a, r, a.Length);
			Array.Copy(b, 0, r, a.Length, count);
			return r;
		}

		/// <summary>
		/// Splits received bytes into binary packets, NMEA sentences and console lines, and hands
		/// each on. A packet with a bad checksum and a sentence with a bad checksum are dropped.
		/// </summary>
		public void Feed(byte[] data)
		{
			byte[] buf = Append(pending, data, data.Length);
			int i = 0;
			while (i < buf.Length)
			{
				if (buf[i] == FurPacket.Sync1 && (i + 1 == buf.Length || buf[i + 1] == FurPacket.Sync2))
				{
					if (buf.Length - i < FurPacket.HeaderLength)
						break;
					int total = (buf[i + 4] | buf[i + 5] << 8) + FurPacket.Overhead;
					if (total - FurPacket.Overhead > MaxPayload)
					{
						i++;
						continue;
					}
					if (buf.Length - i < total)
						break;
					if (FurPacket.IsValid(buf, i, total))
					{
						DeliverPacket(buf, i, total);
						i += total;
					}
					else
						i++;
					continue;
				}
				if (buf[i] < ' ' || buf[i] > '~')
				{
					i++;
					continue;
				}
				// A line ends at its newline, or where a sentence or a packet starts.
				int end = i + 1;
				while (end < buf.Length && buf[end] != '\n' && buf[end] != '$' && !(buf[end] == FurPacket.Sync1 && end + 1 < buf.Length && buf[end + 1] == FurPacket.Sync2))
					end++;
				if (end == buf.Length && end - i < MaxLine)
					break;
				DeliverLine(Encoding.ASCII.GetString(buf, i, Math.Min(end - i, MaxLine)).TrimEnd('\r'));
				i = end;
			}
			pending = new byte[buf.Length - i];
			Array.Copy(buf, i, pending, 0, pending.Length);
		}

		private void DeliverLine(string line)
		{
			if (line.StartsWith("$PHD"))
			{
				byte[] packet = FurPacket.FromSentence(line);
				if (packet != null)
					DeliverPacket(packet, 0, packet.Length);
				return;
			}
			if (line.StartsWith("$") && parser.Parse(line) && NmeaUpdated != null)
				NmeaUpdated(Name, parser.Data);
			if (LineReceived != null)
				LineReceived(Name, line);
		}

		private void DeliverPacket(byte[] buf, int start, int total)
		{
			FUR_CMD_NAME cmd;
			if (!FurPacket.TryGetName(buf[start + 2], buf[start + 3], out cmd) || PacketReceived == null)
				return;
			FUR_DATA info;
			info.PacketLength = total;
			info.PacketID = (int)cmd;
			info.Offset = start + FurPacket.HeaderLength;
			info.PayloadLength = total - FurPacket.Overhead;
			fixed (byte* p = buf)
			{
				PacketReceived(Name, p, &info);
			}
		}
	}
}
