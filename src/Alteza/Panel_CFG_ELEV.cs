/*
 * Shows and sets the tracking and navigation elevation masks. These travel as two 4-byte floats in
 * radians, while the boxes hold degrees. PacketReceived converts radians to degrees rounded to
 * five places, and GetSetMsg converts back in the same order.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_ELEV : Panel_Binary_Message
    {
		private System.Windows.Forms.TextBox textBoxTrkMask;
		private System.Windows.Forms.TextBox textBoxNaviMask;

		public Panel_CFG_ELEV()
		{
            try
            {
                this.InitializeComponent();
                this.p_CanPoll = true;
                this.p_CanSet = true;
                this.p_TxtEn = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    // Both floats, 8 bytes in all, must be present; otherwise nothing changes.
		    if (payloadLen >= 8u)
		    {
		        // For example, 0.0872665 rad shows as 5 degrees after rounding to five places.
		        this.textBoxTrkMask.Text = Math.Round(*(float*)payload * 180.0 / 3.141592653589793, 5).ToString();
		        this.textBoxNaviMask.Text = Math.Round(*(float*)(payload + 4) * 180.0 / 3.141592653589793, 5).ToString();
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-ELEV (Elevation masks)";
			this.textBoxTrkMask = this.AddBox("Tracking mask (deg):", "textBoxTrkMask", this.textBoxSingle_TextChanged);
			this.textBoxNaviMask = this.AddBox("Navigation mask (deg):", "textBoxNaviMask", this.textBoxSingle_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_ELEV, null);
		}

		/// <summary>Both masks in radians, as floats.</summary>
		public override byte[] GetSetMsg()
		{
			return PanelFields.Build(FUR_CMD_NAME.CFG_ELEV, w =>
			{
				// Computed in double, then narrowed to float to match the 4-byte fields that
				// PacketReceived reads.
				w.Write((float)(PanelFields.Single(textBoxTrkMask) * 3.141592653589793 / 180.0));
				w.Write((float)(PanelFields.Single(textBoxNaviMask) * 3.141592653589793 / 180.0));
			});
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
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
