using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Alteza.Tests
{
	/// <summary>
	/// Starts the receiver stand-in (stubs/receiver) on one end of a pseudo-terminal pair; the
	/// program opens PortName as a COM device. The tests run with stubs/ptyshim.c preloaded.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "alteza-rx-" + Guid.NewGuid().ToString("N"));
		private readonly Process socat;
		private readonly Process receiver;

		public StandIn()
		{
			Directory.CreateDirectory(Folder);
			socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Folder + "/ttyRX pty,raw,echo=0,link=" + PortName) { UseShellExecute = false });
			for (int i = 0; i < 100 && !(File.Exists(Folder + "/ttyRX") && File.Exists(PortName)); i++)
				Thread.Sleep(50);
			string script = Path.Combine(Root, "stubs/receiver/receiver.py");
			receiver = Process.Start(new ProcessStartInfo("python3", script + " " + Folder + "/ttyRX") { UseShellExecute = false, RedirectStandardError = true });
			receiver.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
			receiver.BeginErrorReadLine();
			Thread.Sleep(500);
		}

		private readonly System.Text.StringBuilder log = new System.Text.StringBuilder();

		/// <summary>What the stand-in logged so far (each packet and command it took).</summary>
		public string Log
		{
			get { lock (log) return log.ToString(); }
		}

		public string PortName
		{
			get { return Folder + "/ttyGNSS"; }
		}

		public static string Root
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "Alteza.csproj")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		/// <summary>The stand-in goes silent: its process ends, the port stays.</summary>
		public void Stop()
		{
			receiver.Kill();
			receiver.WaitForExit();
		}

		public void Dispose()
		{
			foreach (Process p in new[] { receiver, socat })
			{
				try { p.Kill(); p.WaitForExit(2000); } catch (InvalidOperationException) { }
			}
			Directory.Delete(Folder, true);
		}
	}
}
