/*
 * Reuses Panel_BOOT2_READ with the BOOT2_SPIFLSRD command and its own title; all fields and
 * message building come from the base.
 */
using System.Windows.Forms;

namespace Alteza
    {
    unsafe public class Panel_BOOT2_SPIFLSRD : Panel_BOOT2_READ
		{

		//-------------------------------------------
		//-------------------------------------------
		// Constructor
		public Panel_BOOT2_SPIFLSRD()
			{
			bool success = false;

			try {
				// Set after the base constructor has run, replacing its command; a throw here
				// disposes the panel in the finally block.
				CmdSend =  FUR_CMD_NAME.BOOT2_SPIFLSRD ;

				toolStripLabelMsgName.Text = "BOOT2-SPIFLSRD (Read SPI flash)";
				success = true; }

			finally
				{ if (!success) { this.Dispose(true); } }
			}

		//--------------------------------------
		//--------------------------------------
		 [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		 [System.Security.SecurityCritical]
		protected override void Dispose(bool b)
			{
			if (b)
				{
				try { }
					finally { base.Dispose(true); }
				}
			else base.Dispose(false);
			}

		} // End of class Panel_BOOT2_SPIFLSRD

	} // End ofNAMESPACE
