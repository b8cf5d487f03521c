using System;

public class TaskSyncEphs : BoardTask
{
	// Sync commands from control Console
	private String[] Cmds;
	/// <summary>
	/// Counts through the entries of Cmds.
	/// </summary>
	private Int32   CmdCounter;
}
