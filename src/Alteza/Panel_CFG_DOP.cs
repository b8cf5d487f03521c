/*
 * Polls, shows and sets the PDOP and TDOP limits, both carried as unsigned 16-bit values in
 * hundredths. PacketReceived divides by 100 for display, and GetSetMsg multiplies back, so the two
 * must keep the same scale and order.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_DOP : Panel_Binary_Message
    {
		private System.Windows.Forms.TextBox textBoxPDOP;
		private System.Windows.Forms.TextBox textBoxTDOP;

		public Panel_CFG_DOP()
		{
            try
            {
                this.InitializeComponent();
                this.p_TxtEn = true;
                this.p_CanPoll = true;
                this.p_CanSet = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    // Both 2-byte fields must be present; a shorter payload leaves the boxes as they were.
		    if (payloadLen >= 4u)
		    {
		        this.textBoxPDOP.Text = ((float)(*(ushort*)payload / 100.0)).ToString();
		        this.textBoxTDOP.Text = ((float)(*(ushort*)(payload + 2) / 100.0)).ToString();
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-DOP (DOP limits)";
			this.textBoxPDOP = this.AddBox("PDOP limit:", "textBoxPDOP", this.textBoxSingle_TextChanged);
			this.textBoxTDOP = this.AddBox("TDOP limit:", "textBoxTDOP", this.textBoxSingle_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_DOP, null);
		}

		public override byte[] GetSetMsg()
		{
			return PanelFields.Build(FUR_CMD_NAME.CFG_DOP, w =>
			{
				// Rounded to the nearest hundredth before conversion to ushort: 2.5 becomes 250,
				// which PacketReceived shows again as 2.5.
				w.Write((ushort)Math.Round(PanelFields.Single(textBoxPDOP) * 100.0));
				w.Write((ushort)Math.Round(PanelFields.Single(textBoxTDOP) * 100.0));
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
