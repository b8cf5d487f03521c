using System;
using System.IO;
using System.IO.Ports;

namespace Alteza
{
	/// <summary>
	/// A device's byte stream: its serial port, or in offline mode its log file. While Held is
	/// set (a firmware dialog owns the stream) the device's reader leaves the bytes alone.
	/// </summary>
	public class FIFOStream : Stream
	{
		private readonly SerialPort port;
		private readonly Stream file;

		public FIFOStream(SerialPort port)
		{
			this.port = port;
		}

		public FIFOStream(Stream file)
		{
			this.file = file;
		}

		public SerialPort Port
		{
			get { return port; }
		}

		public bool IsOpen
		{
			get { return port != null ? port.IsOpen : file != null && file.CanRead; }
		}

		public volatile bool Held;

		public int BaudRate
		{
			get { return port != null ? port.BaudRate : 0; }
			set { if (port != null) port.BaudRate = value; }
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return port != null; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		/// <summary>Reads what has arrived; on a port, throws TimeoutException after ReadTimeout.</summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			return port != null ? port.Read(buffer, offset, count) : file.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (port == null)
				throw new NotSupportedException();
			port.Write(buffer, offset, count);
		}

		public void DiscardInBuffer()
		{
			if (port != null)
				port.DiscardInBuffer();
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (port != null) port.Close();
				if (file != null) file.Close();
			}
			base.Dispose(disposing);
		}
	}
}
