using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Alteza;

/// <summary>
/// The YMODEM sender of the firmware dialogs, with its state in unmanaged memory: the send
/// thread writes it while the dialog's progress poller reads it. The byte at +14 is set when the
/// transfer has ended, well or not.
///
/// A firmware update: the dialog asks the receiver for it with a CFG_FWUP packet (RF frequency,
/// erase flags, download baud) and the receiver acknowledges it; the receiver then requests the
/// file with 'C'; block 0 (file name and size) and the 1024-byte blocks follow, each with its
/// CRC-16 and each acknowledged; EOT and an empty block 0 end the batch; the receiver checks the
/// image and reports the result with an ACK or NAK of CFG_FWUP.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 20)]
public unsafe struct Ymodem
{
	public const byte SOH = 0x01;
	public const byte STX = 0x02;
	public const byte EOT = 0x04;
	public const byte ACK = 0x06;
	public const byte NAK = 0x15;
	public const byte CAN = 0x18;
	public const byte CRC = (byte)'C';

	/// <summary>How often one block is sent again after a NAK before the transfer is given up.</summary>
	public const int MaxRetries = 10;

	/// <summary>How long the receiver may take to answer the request, a block or the end (ms).</summary>
	public static int Timeout = 10000;

	public enum Fault : byte
	{
		None,
		Timeout,
		Nak,
		Cancel,
		Refused,
		Port
	}

	/// <summary>Blocks of the batch acknowledged, block 0 included.</summary>
	[FieldOffset(0)]
	public int Packet;

	/// <summary>Blocks of the batch.</summary>
	[FieldOffset(4)]
	public int Total;

	/// <summary>Blocks sent again.</summary>
	[FieldOffset(8)]
	public int Retries;

	[FieldOffset(12)]
	public Fault Error;

	[FieldOffset(14)]
	public byte Finished;

	/// <summary>Bytes of the file.</summary>
	[FieldOffset(16)]
	public int Size;

	public static Ymodem* Create()
	{
		Ymodem* modem = (Ymodem*)Marshal.AllocHGlobal(sizeof(Ymodem));
		*modem = new Ymodem();
		return modem;
	}

	public string ErrorText
	{
		get
		{
			switch (Error)
			{
				case Fault.Timeout: return "No answer from the receiver";
				case Fault.Nak: return "Block refused (NAK)";
				case Fault.Cancel: return "Transfer cancelled";
				case Fault.Refused: return "Update refused by the receiver";
				case Fault.Port: return "Port error";
			}
			return "";
		}
	}

	/// <summary>
	/// Block 0 (name, NUL, decimal size) and the 1024-byte blocks of data, padded with 0x1A; each
	/// with its CRC-16, high byte first.
	/// </summary>
	public static byte[][] Blocks(string name, byte[] data)
	{
		int count = (data.Length + 1023) / 1024;
		byte[][] blocks = new byte[count + 1][];
		byte[] head = new byte[128];
		byte[] text = Encoding.ASCII.GetBytes(name + "\0" + data.Length);
		Array.Copy(text, head, Math.Min(text.Length, head.Length));
		blocks[0] = Block(0, head, 0, head.Length);
		for (int i = 0; i < count; i++)
			blocks[i + 1] = Block(i + 1, data, i * 1024, Math.Min(1024, data.Length - i * 1024));
		return blocks;
	}

	private static byte[] Block(int seq, byte[] data, int offset, int length)
	{
		int size = seq == 0 ? 128 : 1024;
		byte[] block = new byte[size + 5];
		block[0] = seq == 0 ? SOH : STX;
		block[1] = (byte)seq;
		block[2] = (byte)(255 - block[1]);
		for (int i = 0; i < size; i++)
			block[3 + i] = i < length ? data[offset + i] : seq == 0 ? (byte)0 : (byte)0x1A;
		int crc = FirmwareUpdate.CalCrc(block, 3, size);
		block[size + 3] = (byte)(crc >> 8);
		block[size + 4] = (byte)crc;
		return block;
	}

	/// <summary>
	/// Asks the receiver for a firmware update: RF frequency (0 keeps it), erase flags (1 port
	/// settings, 2 message rates, 4 navigation data) and the download baud rate (0 keeps it).
	/// </summary>
	public bool Request(FIFOStream port, byte rfFreq, uint eraseFlags, int baud)
	{
		byte[] payload = new byte[6];
		payload[0] = rfFreq;
		payload[1] = (byte)eraseFlags;
		BitConverter.GetBytes(baud).CopyTo(payload, 2);
		if (!Write(port, FurPacket.Build(FUR_CMD_NAME.CFG_FWUP, payload)))
			return false;
		return WaitResult(port);
	}

	/// <summary>Sends a batch of one file, block by block, and ends it; sent(packet, retries) after each block.</summary>
	public bool Send(FIFOStream port, byte[][] blocks, Action<int, int> sent)
	{
		Total = blocks.Length;
		for (int i = 0; i < blocks.Length; i++)
		{
			if (i < 2 && !WaitRequest(port))
				return false;
			if (!SendBlock(port, blocks[i]))
				return false;
			Packet = i + 1;
			if (sent != null)
				sent(Packet, Retries);
		}
		return EndBatch(port);
	}

	/// <summary>Waits for the receiver's 'C', which asks for the next block 0 or the first block of data.</summary>
	public bool WaitRequest(FIFOStream port)
	{
		int b;
		do
			b = ReadByte(port, Timeout);
		while (b >= 0 && b != CRC && b != CAN);
		return Answer(b) == CRC;
	}

	/// <summary>Sends a block until it is acknowledged; a NAK sends it again, up to MaxRetries times.</summary>
	public bool SendBlock(FIFOStream port, byte[] block)
	{
		for (int attempt = 0; attempt <= MaxRetries; attempt++)
		{
			if (attempt > 0)
				Retries++;
			if (!Write(port, block))
				return false;
			int b;
			do
				b = ReadByte(port, Timeout);
			while (b >= 0 && b != ACK && b != NAK && b != CAN);
			if (Answer(b) == ACK)
				return true;
			if (b != NAK)
				return false;
		}
		return false;
	}

	/// <summary>EOT (sent again after a NAK, which receivers give the first one), then the empty block 0 that ends the batch.</summary>
	public bool EndBatch(FIFOStream port)
	{
		for (int attempt = 0; attempt <= MaxRetries; attempt++)
		{
			if (!Write(port, new byte[] { EOT }))
				return false;
			int b;
			do
				b = ReadByte(port, Timeout);
			while (b >= 0 && b != ACK && b != NAK && b != CAN);
			if (b == NAK)
				continue;
			return Answer(b) == ACK && WaitRequest(port) && SendBlock(port, Block(0, new byte[0], 0, 0));
		}
		return false;
	}

	/// <summary>Waits for the receiver's ACK or NAK of CFG_FWUP: to the request, or after the batch, on the image.</summary>
	public bool WaitResult(FIFOStream port)
	{
		List<byte> buf = new List<byte>();
		int b;
		while ((b = ReadByte(port, Timeout)) >= 0)
		{
			buf.Add((byte)b);
			while (buf.Count > 0 && buf[0] != FurPacket.Sync1 || buf.Count > 1 && buf[1] != FurPacket.Sync2)
				buf.RemoveAt(0);
			if (buf.Count < FurPacket.HeaderLength || buf.Count < (buf[4] | buf[5] << 8) + FurPacket.Overhead)
				continue;
			byte[] packet = buf.ToArray();
			buf.Clear();
			FUR_CMD_NAME cmd;
			if (!FurPacket.IsValid(packet, 0, packet.Length) || !FurPacket.TryGetName(packet[2], packet[3], out cmd)
				|| packet.Length != 10 || packet[6] != FurPacket.ClassOf(FUR_CMD_NAME.CFG_FWUP) || packet[7] != FurPacket.IdOf(FUR_CMD_NAME.CFG_FWUP))
				continue;
			if (cmd == FUR_CMD_NAME.ACK_ACK)
				return true;
			if (cmd == FUR_CMD_NAME.ACK_NAK)
			{
				Error = Fault.Refused;
				return false;
			}
		}
		Error = Fault.Timeout;
		return false;
	}

	/// <summary>CAN CAN: tells the receiver that the sender gives the transfer up.</summary>
	public void Cancel(FIFOStream port)
	{
		Fault error = Error;
		Write(port, new byte[] { CAN, CAN });
		Error = error;
	}

	/// <summary>The dialog's text for the last fault: a timeout, the receiver's refusal, or the port.</summary>
	public string FaultText(string timeout, string refused, string port)
	{
		return Error == Fault.Timeout ? timeout : Error == Fault.Port ? port : refused;
	}

	/// <summary>Notes the fault of an answer that is not the one awaited, and gives the answer back.</summary>
	private int Answer(int b)
	{
		if (b < 0)
		{
			if (Error != Fault.Port)
				Error = Fault.Timeout;
		}
		else if (b == NAK)
			Error = Fault.Nak;
		else if (b == CAN)
			Error = Fault.Cancel;
		return b;
	}

	private bool Write(FIFOStream port, byte[] data)
	{
		try
		{
			port.Write(data, 0, data.Length);
			return true;
		}
		catch (Exception)
		{
			Error = Fault.Port;
			return false;
		}
	}

	/// <summary>The next byte from the port, or -1 when none comes within timeout ms or the port fails.</summary>
	private int ReadByte(FIFOStream port, int timeout)
	{
		byte[] one = new byte[1];
		DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
		while (DateTime.UtcNow < end)
		{
			try
			{
				if (port.Read(one, 0, 1) == 1)
					return one[0];
			}
			catch (TimeoutException)
			{
			}
			catch (Exception)
			{
				Error = Fault.Port;
				return -1;
			}
		}
		return -1;
	}
}

public static unsafe partial class Module1
{
	/// <summary>Ends a transfer that is still running: CAN CAN tells the receiver, and the state says finished.</summary>
	public static void ph(Ymodem* modem, FIFOStream port)
	{
		modem->Cancel(port);
		modem->Error = Ymodem.Fault.Cancel;
		modem->Finished = 1;
	}

	/// <summary>Frees a sender's state.</summary>
	public static void delete(Ymodem* modem)
	{
		Marshal.FreeHGlobal((IntPtr)modem);
	}
}
