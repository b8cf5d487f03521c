using System;
using System.Windows.Forms;
namespace Alteza
{
	public class Panel_BOOT2_READ : Panel_Binary_Message
	{
		public FUR_CMD_NAME CmdSend;
		private System.Windows.Forms.TextBox    textBoxAddr;
		private System.Windows.Forms.TextBox    textBoxSize;
		private System.Windows.Forms.TextBox[]  textBoxData;

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "BOOT2-READ (Read Memory)";
		}

		/// <summary>
		/// On the disposing path the finally still calls base.Dispose(true) after the return.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool b)
		{
			if (b) {
				try{
					return;
				}finally{
					base.Dispose(true);
				}
			}

			base.Dispose(b);
		}
	}
}
