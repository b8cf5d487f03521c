/*
 * Turns the Panel_BOOT2_WRITE panel into a SPI flash writer by overriding CreateBootCmd, so base
 * code that builds write messages through it gets SPIFLSWR_SEND commands.
 */
using System.Windows.Forms;

namespace Alteza {
    unsafe public class Panel_BOOT2_SPIFLSWR : Panel_BOOT2_WRITE {
        /// <summary>
        /// The unqualified call binds to this class's static CreateCmd below, not to any base
        /// version.
        /// </summary>
        public override byte[] CreateBootCmd(uint addr, byte[] data) {
            return CreateCmd(addr, data);
        }
        public Panel_BOOT2_SPIFLSWR() {
            bool success = false;
            try {
                toolStripLabelMsgName.Text = "BOOT2-SPIFLSWR (Write SPI flash)";
                success = true;
            } finally {
                if(!success) { this.Dispose(true); }
            }
        }
		
		public static byte[] CreateCmd(uint addr, byte[] data)
			{
				// The three-argument overload with the command code does the packing.
				byte[] MsgToSend = CreateCmd(FUR_CMD_NAME.SPIFLSWR_SEND, addr, data);
			return MsgToSend;
			}

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        protected override void Dispose(bool b) {
            if (b) {
                try { }
                finally { base.Dispose(true); }
            }
            else base.Dispose(false);
        }
    } // End of class Panel_BOOT2_SPIFLSWR
} // End of namespace Alteza
