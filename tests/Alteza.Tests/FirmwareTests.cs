/*
 * Exercises the two firmware update dialogs, the GZip firmware container and Ymodem block sending.
 * Each test gets its own Receiver, which starts a StandIn process on a pseudo-terminal and opens
 * the other end as a PtyPort. The dialogs write to that stream, and the tests check the StandIn
 * log for what arrived, such as the image's MD5. Firmware files are built by GZipOperations from a
 * seeded random image and a date-and-version header, while Answers replays fixed reply bytes for
 * single-block checks. Until and Run limit every wait to 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	/// <summary>The firmware dialogs against the receiver stand-in on a pseudo-terminal pair.</summary>
	public unsafe class FirmwareTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for every test, so each test has its own Receiver, which
		/// Dispose ends.
		/// </summary>
		private readonly Receiver rx = new Receiver();

		public FirmwareTests()
		{
			// Set on the Ymodem type itself, so the value applies to every transfer in the
			// process, not just this test's.
			Ymodem.Timeout = 3000;
		}

		public void Dispose()
		{
			rx.Dispose();
		}

		[Fact]
		public void FirmUpdateSendsTheImageAndEndsWithReset()
		{
			byte[] image = Image(5000);
			using (FirmUpdate dlg = new FirmUpdate(Firmware(image, 3), rx.Port, 115200))
			{
				// With AutoMode off, nothing is sent until the Send click below; the Retry test
				// shows that Show alone starts the transfer when it is on.
				dlg.AutoMode = false;
				dlg.Show();
				Assert.True(Until(() => Find(dlg, "textBoxFileInfo").Text != ""));
				string info = Find(dlg, "textBoxFileInfo").Text;
				// The file info shows the date, time and version taken from the header that
				// Firmware wrote.
				Assert.Contains("Date: 3/25/2024   09:05:03", info);
				Assert.Contains("Version: FW 2.7.1-test", info);
				((CheckBox)Find(dlg, "checkEraseMetaNAV")).Checked = false;
				Button send = (Button)Find(dlg, "buttonSend");
				send.PerformClick();
				// After the last packet the button turns into Reset; pressing it again closes the
				// dialog with OK.
				Assert.True(Until(() => send.Text == "Reset"));
				Assert.Equal("6 / 6", Find(dlg, "textBoxPacket").Text);
				// The StandIn log records the request parameters and the MD5 of the image it
				// rebuilt, which must equal the MD5 of the original.
				Assert.True(rx.Logged("rf 0x10, erase 3, baud 115200: accepted"));
				Assert.True(rx.Logged("image 5000 bytes md5 " + Md5(image) + ": good"));
				send.PerformClick();
				Assert.Equal(DialogResult.OK, dlg.DialogResult);
			}
		}

		[Fact]
		public void FirmUpdateRefusesWrongMagicAndIncompatibleType()
		{
			string file = Firmware(Image(100), 3);
			byte[] bytes = File.ReadAllBytes(file);
			// Overwriting byte 1 spoils the file's magic, which the dialog answers with Abort; a
			// type byte of 1 gives Cancel instead.
			bytes[1] = 0x12;
			File.WriteAllBytes(file, bytes);
			Assert.Equal(DialogResult.Abort, Run(new FirmUpdate(file, rx.Port, 115200)));
			Assert.Equal(DialogResult.Cancel, Run(new FirmUpdate(Firmware(Image(100), 1), rx.Port, 115200)));
			// Neither refused file may reach the receiver, so no update request appears in the
			// log.
			Assert.False(rx.Logged("firmware update request"));
		}

		[Fact]
		public void FirmUpdateSendsAFileInUseAndClosesOnOneItCannotOpen()
		{
			byte[] image = Image(100);
			string file = Firmware(image, 3);
			// A reader that shares read access still lets the dialog open and send the file. A
			// handle with FileShare.None stops it from opening the file, and the dialog closes
			// with Cancel.
			using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
				Assert.Equal(DialogResult.OK, Run(new FirmUpdate(file, rx.Port, 115200)));
			Assert.True(rx.Logged("image 100 bytes md5 " + Md5(image) + ": good"));
			using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
				Assert.Equal(DialogResult.Cancel, Run(new FirmUpdate(file, rx.Port, 115200)));
		}

		[Fact]
		public void FirmUpdateOffersRetryAfterAnErrorOrARefusal()
		{
			// At 12345 baud the receiver refuses the request, and the dialog offers Retry with the
			// refusal in its status bar.
			using (FirmUpdate dlg = new FirmUpdate(Firmware(Image(100), 3), rx.Port, 12345))
			{
				dlg.Show();
				Button send = (Button)Find(dlg, "buttonSend");
				Assert.True(Until(() => send.Text == "Retry"));
				Assert.Equal("The receiver refused the transfer.", dlg.Controls.OfType<StatusStrip>().First().Items[0].Text);
			}
			// The large image keeps the transfer running, so the receiver can be stopped mid-way
			// once a packet count other than 0 has appeared.
			using (FirmUpdate dlg = new FirmUpdate(Firmware(Image(600000), 3), rx.Port, 0))
			{
				dlg.Show();
				Assert.True(Until(() => Find(dlg, "textBoxPacket").Text != "" && !Find(dlg, "textBoxPacket").Text.StartsWith("0 ")));
				rx.Stop();
				Button send = (Button)Find(dlg, "buttonSend");
				Assert.True(Until(() => send.Text == "Retry"));
				Assert.NotEqual("", Find(dlg, "textBoxError").Text);
			}
		}

		[Fact]
		public void FirmwareUpdateSendsTheSameImage()
		{
			byte[] image = Image(3000);
			using (FirmwareUpdate dlg = new FirmwareUpdate(Firmware(image, 3), rx.Port))
			{
				dlg.Show();
				Assert.True(Until(() => Find(dlg, "textBoxFileInfo").Text != ""));
				Assert.Contains("25-03-2024  09:05:03", Find(dlg, "textBoxFileInfo").Text);
				Button send = (Button)Find(dlg, "buttonSend");
				send.PerformClick();
				Assert.True(Until(() => send.Text == "Reset"));
				// This dialog shows a bare packet count, without the total that FirmUpdate shows.
				Assert.Equal("4", Find(dlg, "textBoxPacket").Text);
				Assert.True(rx.Logged("image 3000 bytes md5 " + Md5(image) + ": good"));
			}
		}

		[Fact]
		public void GZipDecompressRestoresAnImageThatCompressesWell()
		{
			// Zero bytes compress to far fewer bytes, so decompression must expand the data well
			// beyond the input size.
			byte[] image = new byte[200000];
			string file = Firmware(image, 3);
			Assert.True(new GZipOperations(false).GZipDecompress(file, file + ".out"));
			Assert.Equal(image, File.ReadAllBytes(file + ".out"));
		}

		[Fact]
		public void GZipDecompressReportsACorruptArchive()
		{
			string file = Firmware(Image(3000), 3);
			byte[] bytes = File.ReadAllBytes(file);
			// XOR with 0x55 changes every one of the last 1000 bytes, and GZipDecompress must then
			// report failure.
			for (int i = bytes.Length - 1000; i < bytes.Length; i++)
				bytes[i] ^= 0x55;
			File.WriteAllBytes(file, bytes);
			Assert.False(new GZipOperations(false).GZipDecompress(file, file + ".out"));
		}

		[Fact]
		public void BlockIsSentAgainAfterNakUpToTheLimit()
		{
			// Blocks splits the named data into Ymodem blocks; the block at index 1 is sent alone.
			byte[] block = Ymodem.Blocks("x", new byte[10])[1];
			Ymodem* modem = Ymodem.Create();
			try
			{
				// Two NAKs then an ACK: the block is written three times and two retries are
				// counted.
				Answers port = new Answers(Ymodem.NAK, Ymodem.NAK, Ymodem.ACK);
				Assert.True(modem->SendBlock(port, block));
				Assert.Equal(3, port.Writes);
				Assert.Equal(2, modem->Retries);
				// Twenty NAKs outlast the limit, so the block is written once plus MaxRetries
				// resends, and then SendBlock fails with Fault.Nak.
				port = new Answers(Enumerable.Repeat(Ymodem.NAK, 20).ToArray());
				Assert.False(modem->SendBlock(port, block));
				Assert.Equal(Ymodem.MaxRetries + 1, port.Writes);
				Assert.Equal(Ymodem.Fault.Nak, modem->Error);
				// A CAN reply makes SendBlock fail with Fault.Cancel.
				Assert.False(modem->SendBlock(new Answers(Ymodem.CAN), block));
				Assert.Equal(Ymodem.Fault.Cancel, modem->Error);
			}
			finally
			{
				// Create hands back native memory that Module1.delete frees; the finally block
				// frees it even when an assertion throws.
				Module1.delete(modem);
			}
		}

		private static Control Find(Form form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}

		private static bool Until(Func<bool> done)
		{
			// Every dialog wait in this class allows up to 20000 ms.
			return ReceivingTests.Pump(done, 20000);
		}

		/// <summary>Shows a dialog that closes itself; after 20 s it is closed.</summary>
		private static DialogResult Run(Form dlg)
		{
			using (dlg)
			using (System.Windows.Forms.Timer limit = new System.Windows.Forms.Timer())
			{
				// If the dialog has not closed itself after 20000 ms, the timer closes it, and
				// ShowDialog then returns Cancel, the result Close gives a modal form.
				limit.Interval = 20000;
				limit.Tick += (s, e) => dlg.Close();
				limit.Start();
				return dlg.ShowDialog();
			}
		}

		private static byte[] Image(int length)
		{
			byte[] image = new byte[length];
			// Seeding with the length gives the same bytes on every run for a given size, so a
			// failing case repeats exactly.
			new Random(length).NextBytes(image);
			return image;
		}

		private static string Md5(byte[] data)
		{
			// Lower-case hex without dashes, the form in which the StandIn log reports the MD5.
			return BitConverter.ToString(MD5.Create().ComputeHash(data)).Replace("-", "").ToLower();
		}

		/// <summary>A firmware file of the given type, dated 25 March 2024 09:05:03, made by GZipOperations.</summary>
		private string Firmware(byte[] image, byte type)
		{
			// A GUID in the name keeps every file made in the receiver's folder distinct.
			string raw = Path.Combine(rx.Dir, "image" + Guid.NewGuid().ToString("N"));
			File.WriteAllBytes(raw, image);
			// The header is the type byte, then month, day, year high byte, year low byte, hour,
			// minute and second, then the version text in UTF-8.
			byte[] header = new byte[] { type, 3, 25, 2024 >> 8, 2024 & 0xFF, 9, 5, 3 }.Concat(System.Text.Encoding.UTF8.GetBytes("FW 2.7.1-test")).ToArray();
			Assert.True(new GZipOperations(false).GZipCompress(raw, raw + ".fw", header));
			return raw + ".fw";
		}

		/// <summary>A port that answers every write from a list of bytes.</summary>
		private sealed class Answers : FIFOStream
		{
			private readonly Queue<byte> replies;
			public int Writes;

			public Answers(params byte[] replies) : base(new MemoryStream())
			{
				this.replies = new Queue<byte>(replies);
			}

			public override bool CanWrite { get { return true; } }

			public override int Read(byte[] buffer, int offset, int count)
			{
				// Each Read call hands out one queued byte whatever count asks for; an empty queue
				// throws TimeoutException.
				if (replies.Count == 0)
					throw new TimeoutException();
				buffer[offset] = replies.Dequeue();
				return 1;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				// Counts calls, not bytes, so it tells how many times a block was sent.
				Writes++;
			}
		}

		/// <summary>
		/// The receiver stand-in (stubs/receiver) on one end of a socat pseudo-terminal pair; the other
		/// end is the port, read as a file (a serial port cannot open a pty without the shim).
		/// </summary>
		private sealed class Receiver : IDisposable
		{
			private readonly StandIn standIn = new StandIn();
			public readonly PtyPort Port;

			public Receiver()
			{
				// The pty end is opened only after the StandIn log reports the receiver running.
				Until(() => Logged("receiver on"));
				Port = new PtyPort(standIn.PortName);
			}

			public string Dir
			{
				get { return standIn.Folder; }
			}

			public bool Logged(string text)
			{
				return standIn.Log.Contains(text);
			}

			/// <summary>The receiver goes silent: its process ends.</summary>
			public void Stop()
			{
				standIn.Stop();
			}

			public void Dispose()
			{
				Port.Dispose();
				standIn.Dispose();
			}
		}

		/// <summary>A pseudo-terminal as the device's stream: reads wait at most ReadTimeout.</summary>
		private sealed class PtyPort : FIFOStream
		{
			private readonly FileStream pty;
			private readonly Queue<byte> input = new Queue<byte>();
			/// <summary>
			/// Default read wait in milliseconds, changed through ReadTimeout.
			/// </summary>
			private int timeout = 200;

			/// <summary>
			/// A buffer size of 1 turns off FileStream buffering, so each Write goes straight to
			/// the pty.
			/// </summary>
			public PtyPort(string path) : this(new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
			{
			}

			private PtyPort(FileStream pty) : base(pty)
			{
				this.pty = pty;
				// A background thread copies whatever the pty delivers into input and wakes any
				// waiting Read. It ends when the pty read returns 0 or throws, and as a background
				// thread it never keeps the process alive.
				Thread reader = new Thread(() =>
				{
					byte[] buf = new byte[4096];
					try
					{
						int n;
						while ((n = pty.Read(buf, 0, buf.Length)) > 0)
							lock (input)
							{
								for (int i = 0; i < n; i++)
									input.Enqueue(buf[i]);
								Monitor.PulseAll(input);
							}
					}
					catch (Exception)
					{
					}
				});
				reader.IsBackground = true;
				reader.Start();
			}

			public override bool CanWrite { get { return true; } }

			public override int ReadTimeout
			{
				get { return timeout; }
				set { timeout = value; }
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				lock (input)
				{
					// && binds tighter than ||, so this throws when the wait times out with
					// nothing queued, and also when a wake-up still finds the queue empty.
					if (input.Count == 0 && !Monitor.Wait(input, timeout) || input.Count == 0)
						throw new TimeoutException();
					int n = 0;
					// Returns the bytes already queued, up to count, so a read can return fewer
					// bytes than asked.
					while (n < count && input.Count > 0)
						buffer[offset + n++] = input.Dequeue();
					return n;
				}
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				pty.Write(buffer, offset, count);
				// Each write is flushed so the bytes reach the receiver before the caller waits
				// for its reply.
				pty.Flush();
			}
		}
	}
}
