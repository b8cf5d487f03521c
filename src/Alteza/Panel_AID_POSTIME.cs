namespace Alteza
{
	// The aiding messages of the table whose panels are not written; their nodes are left out of
	// the Messages tree (the board tasks send these messages).

	public class Panel_AID_INI : Panel_Binary_Message
	{
	}

	public class Panel_AID_POSTIME : Panel_Binary_Message
	{
	}

	public class Panel_AID_POS : Panel_Binary_Message
	{
	}

	public class Panel_AID_TIME : Panel_Binary_Message
	{
	}
}
