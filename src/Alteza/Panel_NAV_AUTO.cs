/*
 * Shows the navigation summary message: PacketReceived decodes a 32-byte payload into a fix-status
 * label and twelve text boxes built by InitializeComponent. It scales integer fields to display
 * units before formatting them. The constructor sets p_TxtEn and p_CanPoll after the controls
 * exist. GetPollMsg returns a NAV_AUTO command with an empty payload.
 */
using System;

namespace Alteza
{
    public partial class Panel_NAV_AUTO : Panel_Binary_Message
    {
        #region Class attributes

        /// <summary>
        /// The fix status goes in a label added through AddRow rather than a text box, and it shows
        /// a word looked up from the status byte, not the number.
        /// </summary>
        private System.Windows.Forms.Label labelGPSStatusVal;
        private System.Windows.Forms.TextBox textBoxDateVal;
        private System.Windows.Forms.TextBox textBoxTimeVal;
        private System.Windows.Forms.TextBox textBoxLongitudeVal;
        private System.Windows.Forms.TextBox textBoxLatitudeVal;
        private System.Windows.Forms.TextBox textBoxAltitudeVal;
        private System.Windows.Forms.TextBox textBoxSpeedVal;
        private System.Windows.Forms.TextBox textBoxHeadingVal;
        private System.Windows.Forms.TextBox textBoxPDOPVal;
        private System.Windows.Forms.TextBox textBoxHDOPVal;
        private System.Windows.Forms.TextBox textBoxVDOPVal;
        private System.Windows.Forms.TextBox textBoxSatInUseVal;
        private System.Windows.Forms.TextBox textBoxSatInViewVal;

        #endregion Class attributes
       
        public Panel_NAV_AUTO()
        {
            try
            {
                InitializeComponent();
                this.p_TxtEn = true;
                this.p_CanPoll = true;
            }
            catch
            {
                // A failure while building controls disposes the partly built panel, then rethrows
                // the same exception.
                this.Dispose(true);
                throw;
            }
        }

        public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte *payload, UInt32 payloadLen)
        {
            // The last byte read is byte 31, so anything shorter than 32 bytes is dropped and the
            // previous values stay on screen.
            if (payloadLen < 32) return;

            int iVal = *payload;
            // Status values 0, 1 and 2 show as No Fix, 2D Fix and 3D Fix; any other value shows as
            // Unknown.
            switch (iVal)
            {
                case 0:
                        this.labelGPSStatusVal.Text = "No Fix";
                        break;
                case 1:
                        this.labelGPSStatusVal.Text = "2D Fix";
                        break;
                case 2:
                        this.labelGPSStatusVal.Text = "3D Fix";
                        break;
                default:
                        this.labelGPSStatusVal.Text = "Unknown";
                        break;
            }
            // Prints bytes 4 and 3, then the 16-bit value at bytes 1–2 as four digits. The time
            // comes from bytes 5, 6 and 7.
            this.textBoxDateVal.Text = string.Format("{0:00}/{1:00}/{2:0000}", *(((byte *) (payload+4))), *(((byte *) (payload+3))), *(UInt16*)(payload+1));
            this.textBoxTimeVal.Text = string.Format("{0:00}:{1:00}:{2:00}", *(((byte *) (payload+5))), *(((byte *) (payload+6))), *(((byte *) (payload+7))));

            double fVal;

            // Longitude and latitude are signed 32-bit counts of 1e-7 degrees: a raw 1234567890
            // shows as 123.456789.
            fVal = ((*(Int32*)(payload+8)) * 0.0000001);
            this.textBoxLongitudeVal.Text = fVal.ToString();
            fVal = ((*(Int32*)(payload+12)) * 0.0000001);
            this.textBoxLatitudeVal.Text = fVal.ToString();
            // Altitude is scaled by 0.001, so a raw 123456 gives 123.456. Speed, heading and the
            // three DOP values are scaled by 0.01; heading is read as signed and the others as
            // unsigned.
            fVal = ((*(Int32*)(payload+16)) * 0.001);
            this.textBoxAltitudeVal.Text = fVal.ToString();
            fVal = ((*(UInt16*)(payload+20)) * 0.01);
            this.textBoxSpeedVal.Text = fVal.ToString();
            fVal = ((*(Int16*)(payload+22)) * 0.01);
            this.textBoxHeadingVal.Text = fVal.ToString();
            byte bVal;
            // The satellite counts come from the last two bytes: satellites in view at byte 31 and
            // satellites in use at byte 30.
            bVal = *(((byte *) (payload+31)));
            this.textBoxSatInViewVal.Text = bVal.ToString();
            bVal = *(((byte *) (payload+30)));
            this.textBoxSatInUseVal.Text = bVal.ToString();
            fVal = ((*(UInt16*)(payload+24)) * 0.01);
            this.textBoxPDOPVal.Text = fVal.ToString();
            fVal = ((*(UInt16*)(payload+26)) * 0.01);
            this.textBoxHDOPVal.Text = fVal.ToString();
            fVal = ((*(UInt16*)(payload+28)) * 0.01);
            this.textBoxVDOPVal.Text = fVal.ToString();
        }

        private void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "NAV-AUTO (Navigation summary)";
            this.labelGPSStatusVal = new System.Windows.Forms.Label();
            this.labelGPSStatusVal.Name = "labelGPSStatusVal";
            this.labelGPSStatusVal.AutoSize = true;
            this.AddRow("Status:", this.labelGPSStatusVal);
            this.textBoxDateVal = this.AddBox("Date:", "textBoxDateVal", null);
            this.textBoxTimeVal = this.AddBox("Time (UTC):", "textBoxTimeVal", null);
            this.textBoxLongitudeVal = this.AddBox("Longitude (deg):", "textBoxLongitudeVal", null);
            this.textBoxLatitudeVal = this.AddBox("Latitude (deg):", "textBoxLatitudeVal", null);
            this.textBoxAltitudeVal = this.AddBox("Altitude (m):", "textBoxAltitudeVal", null);
            this.textBoxSpeedVal = this.AddBox("Speed (m/s):", "textBoxSpeedVal", null);
            this.textBoxHeadingVal = this.AddBox("Heading (deg):", "textBoxHeadingVal", null);
            this.textBoxPDOPVal = this.AddBox("PDOP:", "textBoxPDOPVal", null);
            this.textBoxHDOPVal = this.AddBox("HDOP:", "textBoxHDOPVal", null);
            this.textBoxVDOPVal = this.AddBox("VDOP:", "textBoxVDOPVal", null);
            this.textBoxSatInUseVal = this.AddBox("Satellites in use:", "textBoxSatInUseVal", null);
            this.textBoxSatInViewVal = this.AddBox("Satellites in view:", "textBoxSatInViewVal", null);
        }

        public override byte[] GetPollMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.NAV_AUTO, null);
        }

        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Nothing here is specific to this panel; both branches forward the flag to the base
            // class.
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
