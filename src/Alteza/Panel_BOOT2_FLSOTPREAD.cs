/*
 * Reuses the Panel_BOOT2_READ panel unchanged except for its command, BOOT2_FLSOTPREAD, and its
 * title.
 */
using System.Windows.Forms;

namespace Alteza
    {
    unsafe public class Panel_BOOT2_FLSOTPREAD : Panel_BOOT2_READ
		{

		//--------------------------------
		// Constructor
		public Panel_BOOT2_FLSOTPREAD()
			{
			bool success = false;

			try {
				
				// The base constructor has already run, so these assignments replace whatever it
				// set; if either throws, the finally block disposes the panel.
				CmdSend = FUR_CMD_NAME.BOOT2_FLSOTPREAD;
				toolStripLabelMsgName.Text = "BOOT2-FLSOTPREAD";
				success = true; }

			finally
				{ if (!success) { this.Dispose(true); } }
			}
		

        //-----------------------------------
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

        } // End of class Panel_BOOT2_FLSOTPREAD

    } //End of namespace
