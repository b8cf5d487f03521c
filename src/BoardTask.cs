using System;
using System.Text;
using Alteza;

/// <summary>
/// A job for one board: what it writes to the board's port, what it makes of the board's replies
/// and when it is finished. The main window runs it on a device (MainForm.RunTask): it sets
/// Write, calls Start, hands it every console line and binary packet of that device until
/// Finished, calls Retry whenever Timeout passes without it finishing, and then disposes it.
/// </summary>
public class BoardTask : IDisposable
{
	public delegate bool Writer(byte[] data);

	/// <summary>The console command the task sends, e.g. "task hotx; wfix 30\r".</summary>
	protected string Command;

	/// <summary>Set once the task has done its job.</summary>
	protected bool m_finished;

	/// <summary>Milliseconds the runner waits for the task before calling Retry.</summary>
	protected int m_timeout = 3000;

	/// <summary>Writes to the task's device; false when the port cannot be written. Set by the runner.</summary>
	public Writer Write;

	public BoardTask()
	{
		m_finished = false;
	}

	public bool Finished
	{
		get { return m_finished; }
	}

	public int Timeout
	{
		get { return m_timeout; }
	}

	/// <summary>Sends the command. A command that waits for no reply is done once it is written.</summary>
	public virtual void Start()
	{
		m_finished = Send(Command);
	}

	/// <summary>A console line from the device (NMEA sentences included).</summary>
	public virtual void LineReceived(string line)
	{
	}

	/// <summary>A binary packet from the device: its payload only.</summary>
	public virtual unsafe void PacketReceived(FUR_CMD_NAME type, byte* payload, uint payloadLen)
	{
	}

	/// <summary>Timeout has passed without the task finishing; true when it goes on (e.g. asks again).</summary>
	public virtual bool Retry()
	{
		return false;
	}

	protected bool Send(string text)
	{
		return text != null && Send(Encoding.ASCII.GetBytes(text));
	}

	protected bool Send(byte[] data)
	{
		return Write != null && Write(data);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
	}
}
