/*
 * Displays the first two bytes of a received packet payload as two-digit hex text in two labels,
 * on top of the shared packet panel. The constructor disposes the half-built panel when control
 * setup throws.
 */
using System;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.InteropServices;

namespace Alteza
{
    public partial class Panel_ACK_NAK : Panel_Binary_Message
    {
        public Panel_ACK_NAK()
        {
            // The flag stays true only if InitializeComponent throws, so the finally block frees
            // the partly built control and the exception still propagates.
            bool fail = true;
            try
            {
                this.InitializeComponent();
                fail = false;
            }
            finally
            {
                if (fail) base.Dispose(true);
            }
            return;
        }

        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            if (payloadLen >= 2)
            {
                // Byte 0x0A becomes "a", then "A", then "0A", and is shown as "0x0A"; payloads
                // under two bytes leave both labels as they were.
                labelClsID.Text = "0x" + Convert.ToString(*payload, 16).ToUpper().PadLeft(2, '0');
                labelMsgID.Text = "0x" + Convert.ToString(*((byte*)((System.IntPtr)payload + 1)), 16).ToUpper().PadLeft(2, '0');
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool b)
        {
            if (b)
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            else
            {
                base.Dispose(false);
            }

            return;
        }

        private System.Windows.Forms.Label labelMsgID;
        private System.Windows.Forms.Label labelClsID;
    }
}
