/*
 * Checks that a COM device connection turns incoming bytes into NMEA updates and packet events,
 * both from a live StandIn and from bytes fed in directly. Pump is the shared wait used by every
 * test class here: it runs the WinForms loop so timers and handlers fire, then reports the
 * condition.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	public unsafe class ReceivingTests
	{
		/// <summary>Runs the UI loop until done() or the timeout.</summary>
		public static bool Pump(Func<bool> done, int timeoutMs = 10000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Each round runs pending UI events and sleeps 10 ms; with a timeout of 0 the loop
			// body never runs.
			while (!done() && watch.ElapsedMilliseconds < timeoutMs)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			// The condition is checked once more after the loop, so a condition met at the
			// deadline still counts.
			return done();
		}

		[Fact]
		public void ComDeviceDeliversTheStandInsNmeaAndPackets()
		{
			using (StandIn rx = new StandIn())
			using (new TestSettings("Device=2\tLightGreen\t" + rx.PortName + "\t-7278960\t0\t" + rx.PortName + "\t115200"))
			using (MainForm main = new MainForm())
			{
				main.Show();
				main.Connect();
				DeviceConnection c = main.FindConnection("LightGreen");
				double lat = 0;
				bool svinfo = false;
				c.NmeaUpdated += (name, nmea) => { if (Module1.ml(nmea, NMEA.MsgType.GGA)) lat = Module1.nf(nmea); };
				c.PacketReceived += (name, buf, info) => { svinfo |= info->PacketID == (int)FUR_CMD_NAME.NAV_SVINFO; };
				// Turns on message 0x06 so the receiver sends packets along with its NMEA; the
				// test then waits for both a GGA latitude and a NAV_SVINFO packet.
				c.Write(FurPacket.Build(FUR_CMD_NAME.CFG_MSG, new byte[] { 0x01, 0x06, 1 }));
				Assert.True(Pump(() => lat != 0 && svinfo));
				Assert.InRange(lat, 39.8, 40.0);
				main.Disconnect();
			}
		}

		[Fact]
		public void BadChecksumsChangeNothing()
		{
			using (new TestSettings("OfflineMode=True", "Device=1\tLightGreen\ta.nmea\t-7278960\t0\t/nonexistent\t0"))
			using (MainForm main = new MainForm())
			{
				DeviceConnection c = new DeviceConnection((DevConfigsWrapper)main.Configs[0]);
				int updates = 0, packets = 0;
				c.NmeaUpdated += (name, nmea) => updates++;
				c.PacketReceived += (name, buf, info) => packets++;
				byte[] packet = FurPacket.Build(FUR_CMD_NAME.ACK_ACK, new byte[] { 6, 0 });
				// Flipping the last byte breaks the packet's checksum; the second flip further
				// down restores it.
				packet[packet.Length - 1] ^= 0xFF;
				c.Feed(Encoding.ASCII.GetBytes("$GPGGA,120000.00,3954.2520,N,11624.4440,E,1,08,1.0,52.0,M,-8.5,M,,*00\r\n"));
				c.Feed(packet);
				// Neither the *00 sentence nor the corrupted packet raised an event.
				Assert.Equal(0, updates + packets);
				// An update is an epoch; a second GGA ends the first one's.
				c.Feed(Encoding.ASCII.GetBytes("$GPGGA,120000.00,3954.2520,N,11624.4440,E,1,08,1.0,52.0,M,-8.5,M,,*4B\r\n"));
				c.Feed(Encoding.ASCII.GetBytes("$GPGGA,120000.00,3954.2520,N,11624.4440,E,1,08,1.0,52.0,M,-8.5,M,,*4B\r\n"));
				packet[packet.Length - 1] ^= 0xFF;
				c.Feed(packet);
				// The two good GGAs give one update, because the second closes the first one's
				// epoch, and the restored packet gives one packet event, so the total is 2.
				Assert.Equal(2, updates + packets);
				c.Dispose();
			}
		}
	}
}
