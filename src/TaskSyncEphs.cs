using System;

public class TaskSyncEphs : BoardTask
{
	// Sync commands from control Console
	private String[] Cmds;
	/// <summary>
	/// Counts through the entries of Cmds.
	/// </summary>
	private Int32   CmdCounter;

	/// <summary>Sends the console commands one after another, one each Timeout.</summary>
	public TaskSyncEphs(String[] cmds)
	{
		Cmds = cmds;
		m_timeout = 500;
	}

	public override void Start()
	{
		CmdCounter = 0;
		Retry();
	}

	public override bool Retry()
	{
		if (CmdCounter < Cmds.Length && !Send(Cmds[CmdCounter++] + "\r"))
			return false;
		m_finished = CmdCounter >= Cmds.Length;
		return true;
	}
}
