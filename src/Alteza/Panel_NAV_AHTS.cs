/*
 * Shows the attitude and heading message in text boxes: PacketReceived reads fixed offsets of an
 * 18-byte payload and writes each field into the box that InitializeComponent created for it. The
 * constructor builds the boxes and then sets p_CanPoll. GetPollMsg returns a NAV_AHTS command with
 * an empty payload.
 */
using System;

namespace Alteza
{
    public partial class Panel_NAV_AHTS : Panel_Binary_Message
    {
        private System.Windows.Forms.Label labelStatusVal;
        private System.Windows.Forms.TextBox textBoxAsts;
        private System.Windows.Forms.TextBox textBoxHsts;
        private System.Windows.Forms.TextBox textBoxIsts;
        private System.Windows.Forms.TextBox textBoxDate;
        private System.Windows.Forms.TextBox textBoxTime;
        private System.Windows.Forms.TextBox textBoxAlt;
        private System.Windows.Forms.TextBox textBoxHdg;
        private System.Windows.Forms.TextBox textBoxIncline;

        public Panel_NAV_AHTS()
        {
            try
            {
                InitializeComponent();
                p_CanPoll = true;
            }
            catch
            {
                // If building the controls throws, the half-built panel is disposed, then the
                // original exception is rethrown unchanged.
                Dispose(true);
                throw;
            }
        }

        public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte *payload, UInt32 payloadLen)
        {
            double fVal;
            Int32 lVal;
            Int16 siVal;
            byte bVal;

            // The last field read ends at byte 17, so a shorter payload is dropped and the old
            // values stay on screen.
            if (payloadLen < 18) return;

            bVal = *(((byte *) (payload)));
            this.textBoxAsts.Text = bVal.ToString();
            bVal = *(((byte *) (payload+1)));
            this.textBoxHsts.Text = bVal.ToString();
            bVal = *(((byte *) (payload+2)));
            this.textBoxIsts.Text = bVal.ToString();
            // Prints byte 6, then byte 5, then the 16-bit value at bytes 3–4 padded to four
            // digits. Every multi-byte field is read unaligned, in the machine's byte order.
            this.textBoxDate.Text = string.Format("{0:00}/{1:00}/{2:0000}", *(((byte *) (payload+6))), *(((byte *) (payload+5))), *(UInt16*)(payload+3));
            this.textBoxTime.Text = string.Format("{0:00}:{1:00}:{2:00}", *(((byte *) (payload+7))), *(((byte *) (payload+8))), *(((byte *) (payload+9))));
            lVal = (*(Int32*)(payload+10));
            this.textBoxAlt.Text = lVal.ToString();
            siVal = (*(Int16*)(payload+14));
            // Heading and incline are signed hundredths of a degree: a raw 12345 shows as 123.45
            // and a raw -250 shows as -2.5.
            fVal = siVal * 0.01;
            this.textBoxHdg.Text = fVal.ToString();
            siVal = (*(Int16*)(payload+16));
            fVal = siVal * 0.01;
            this.textBoxIncline.Text = fVal.ToString();
        }

        private void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "NAV-AHTS (Attitude and heading)";
            this.labelStatusVal = new System.Windows.Forms.Label();
            this.textBoxAsts = this.AddBox("Attitude status:", "textBoxAsts", null);
            this.textBoxHsts = this.AddBox("Heading status:", "textBoxHsts", null);
            this.textBoxIsts = this.AddBox("Incline status:", "textBoxIsts", null);
            this.textBoxDate = this.AddBox("Date:", "textBoxDate", null);
            this.textBoxTime = this.AddBox("Time (UTC):", "textBoxTime", null);
            this.textBoxAlt = this.AddBox("Altitude (m):", "textBoxAlt", null);
            this.textBoxHdg = this.AddBox("Heading (deg):", "textBoxHdg", null);
            this.textBoxIncline = this.AddBox("Incline (deg):", "textBoxIncline", null);
        }

        public override byte[] GetPollMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.NAV_AHTS, null);
        }

        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The panel holds nothing of its own to release, so both branches only pass the flag
            // to the base class.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
