using System;
using System.Text;
using System.Windows.Forms;
using Logic;

namespace Alteza
{
	/// <summary>
	/// Board tasks: the Board menu's commands, Start and aiding, Seed age, the Ephemeris window,
	/// and the runner that executes a BoardTask on a named device.
	/// </summary>
	public unsafe partial class MainForm
	{
		// The start dialog's choices, kept from one show to the next (first show: the dialog's
		// designer defaults: online orbit data, UTC time, position, cold start).
		private int aidingAgps = 0, aidingUtc = 1, aidingPos = 1, aidingStart = 1;

		partial void InitializeTaskMenus()
		{
			AddMenuItem(boardMenu, "&Hot start", (s, e) => RunOnSelected(b => new TaskHot(30)));
			AddMenuItem(boardMenu, "&Cold start", (s, e) => RunOnSelected(b => new TaskCold(b)));
			AddMenuItem(boardMenu, "&Warm start", (s, e) => RunOnSelected(b => new TaskWarm(b)));
			AddMenuItem(boardMenu, "&Stop", (s, e) => RunOnSelected(b => new TaskStop()));
			AddMenuItem(boardMenu, "&Reset", (s, e) => RunOnSelected(b => new TaskReset(b)));
			AddMenuItem(boardMenu, "S&leep", (s, e) => RunOnSelected(b => new TaskSleep()));
			AddMenuItem(boardMenu, "&Version", (s, e) => RunOnSelected(b => new TaskVersion(b), ShowVersion));
			AddMenuItem(toolsMenu, "Start and &aiding...", menuStartAiding_Click);
			AddMenuItem(toolsMenu, "Seed a&ge...", (s, e) => { using (SetSeedAge dlg = new SetSeedAge()) dlg.ShowDialog(this); });
			AddMenuItem(viewMenu, "&Ephemeris", (s, e) => ShowChild(new Ephemeris { RunTaskDelegate = RunTask }));
		}

		/// <summary>The toolbar's device, or null (with a message) when it is not connected.</summary>
		private string SelectedConnectedName()
		{
			string name = SelectedDeviceName;
			if (name == null || FindConnection(name) == null)
			{
				MessageBox.Show(this, "Connect the device chosen in the toolbar first.", "Board", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return null;
			}
			return name;
		}

		private DevConfigs.ReceiverBrand BrandOf(string name)
		{
			return (DevConfigs.ReceiverBrand)FindConnection(name).Config.devConfigs->brandInd;
		}

		private void RunOnSelected(Func<DevConfigs.ReceiverBrand, BoardTask> make, Action<BoardTask> done = null)
		{
			string name = SelectedConnectedName();
			if (name != null)
				RunTask(name, make(BrandOf(name)), done);
		}

		private void ShowVersion(BoardTask task)
		{
			BoardInfo info = ((TaskVersion)task).GetBoardInfo();
			if (info == null)
			{
				MessageBox.Show(this, "The board did not answer the version query.", "Version", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			StringBuilder text = new StringBuilder();
			text.AppendFormat("RF: {0}, {1} MHz\n", info.NameRF, info.FreqRF);
			text.AppendFormat("CPU: {0} MHz\n", info.FreqCPU);
			text.AppendFormat("Channels: {0} acquisition, {1} tracking\n", info.AcqChanCount, info.TrkChanCount);
			text.AppendFormat("Build: {0:yyyy-MM-dd HH:mm:ss}", info.BuildTime);
			MessageBox.Show(this, text.ToString(), "Version of " + SelectedDeviceName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void menuStartAiding_Click(object sender, EventArgs e)
		{
			string name = SelectedConnectedName();
			if (name == null)
				return;
			using (SetBoardSysData dlg = new SetBoardSysData())
			{
				dlg.agps_mode = aidingAgps;
				dlg.utc_mode = aidingUtc;
				dlg.pos_mode = aidingPos;
				dlg.start_mode = aidingStart;
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				aidingAgps = dlg.agps_mode;
				aidingUtc = dlg.utc_mode;
				aidingPos = dlg.pos_mode;
				aidingStart = dlg.start_mode;
				RunStartAndAiding(name, dlg);
			}
		}

		/// <summary>
		/// Runs what the start dialog returned on the named device: its start task, then the time
		/// and/or position aiding. (Its orbit data source has no address or format: not sent.)
		/// </summary>
		public void RunStartAndAiding(string name, SetBoardSysData dlg)
		{
			DevConfigs.ReceiverBrand brand = BrandOf(name);
			foreach (BoardTask start in dlg.SyncTasks)
				RunTask(name, start);
			DateTime time = dlg.setTimeChecked ? DateTime.UtcNow : dlg.setPickerTime;
			BoardTask sync = null;
			if (dlg.utc_mode == 1 && dlg.pos_mode == 1)
				sync = new TaskSyncData(brand, time, dlg.setLat, dlg.setLong, dlg.setHeight, dlg.setPosAcc, dlg.setTimeAcc);
			else if (dlg.utc_mode == 1)
				sync = new TaskSyncData(brand, time, dlg.setTimeAcc);
			else if (dlg.pos_mode == 1)
				sync = new TaskSyncData(brand, dlg.setLat, dlg.setLong, dlg.setHeight, dlg.setPosAcc);
			if (sync != null)
				RunTask(name, sync);
		}

		/// <summary>Runs a task on the named device (Ephemeris' RunTaskDelegate).</summary>
		public void RunTask(string name, BoardTask task)
		{
			RunTask(name, task, null);
		}

		/// <summary>
		/// Runs a task on the named device: writes what it sends to the device's port, hands it the
		/// device's lines and packets until it is finished or timed out, then calls done (if any)
		/// and disposes it; a task whose device closes is only disposed. The outcome shows in the
		/// status bar.
		/// </summary>
		public void RunTask(string name, BoardTask task, Action<BoardTask> done)
		{
			DeviceConnection c = FindConnection(name);
			string what = task.GetType().Name + " on " + name;
			if (c == null)
			{
				statusLabel.Text = what + ": not connected";
				if (done != null)
					done(task);
				task.Dispose();
				return;
			}
			bool writeFailed = false, ended = false;
			Timer timer = new Timer();
			LineHandler onLine = null;
			PacketHandler onPacket = null;
			Action<DeviceConnection> onClosing = null;
			Action<string, bool> end = (outcome, callDone) =>
			{
				if (ended)
					return;
				ended = true;
				timer.Dispose();
				c.LineReceived -= onLine;
				c.PacketReceived -= onPacket;
				DeviceClosing -= onClosing;
				statusLabel.Text = what + ": " + outcome;
				if (done != null && callDone)
					done(task);
				task.Dispose();
			};
			onLine = (n, line) =>
			{
				task.LineReceived(line);
				if (task.Finished)
					end("done", true);
			};
			onPacket = (n, buf, info) =>
			{
				task.PacketReceived((FUR_CMD_NAME)info->PacketID, buf + info->Offset, (uint)info->PayloadLength);
				if (task.Finished)
					end("done", true);
			};
			onClosing = closing => { if (closing == c) end("device closed", false); };
			timer.Interval = Math.Max(task.Timeout, 1);
			timer.Tick += (s, e) =>
			{
				if (!task.Retry() || writeFailed)
					end(writeFailed ? "cannot write" : "timed out", true);
				else if (task.Finished)
					end("done", true);
			};
			task.Write = data =>
			{
				if (c.Write(data))
					return true;
				writeFailed = true;
				return false;
			};
			c.LineReceived += onLine;
			c.PacketReceived += onPacket;
			DeviceClosing += onClosing;
			statusLabel.Text = what + ": running";
			task.Start();
			if (writeFailed)
				end("cannot write", true);
			else if (task.Finished)
				end("done", true);
			else
				timer.Start();
		}
	}
}
