/*
 * Polls, shows and sets which satellite systems are enabled, as a 32-bit mask with one check box
 * per bit. PacketReceived tests bits 0, 1, 2, 4, 5 and 6, and GetSetMsg sets the same bits, so bit
 * 3 is never read or written here.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_NAVSAT : Panel_Binary_Message
    {
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
		private System.Windows.Forms.CheckBox checkBoxGPS;
		private System.Windows.Forms.CheckBox checkBoxGLONASS;
		private System.Windows.Forms.CheckBox checkBoxBEIDOU;
		private System.Windows.Forms.CheckBox checkBoxGALILEO;
		private System.Windows.Forms.CheckBox checkBoxQZSS;
		private System.Windows.Forms.CheckBox checkBoxSBAS;

		public Panel_CFG_NAVSAT()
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
		    // The mask is one 4-byte value; a shorter payload leaves the boxes unchanged.
		    if (payloadLen >= 4u)
		    {
		        // Each box takes one bit after shifting: mask 0x11 checks GPS (bit 0) and Galileo
		        // (bit 4) and clears the other four.
		        var result = (byte)(*(uint*)payload & 1u);
		        this.checkBoxGPS.Checked = result != 0;
		        result = (byte)(*(uint*)payload >> 1 & 1u);
		        this.checkBoxGLONASS.Checked = result != 0;
		        result = (byte)(*(uint*)payload >> 2 & 1u);
		        this.checkBoxBEIDOU.Checked = result != 0;
		        result = (byte)(*(uint*)payload >> 4 & 1u);
		        this.checkBoxGALILEO.Checked = result != 0;
		        result = (byte)(*(uint*)payload >> 5 & 1u);
		        this.checkBoxQZSS.Checked = result != 0;
		        result = (byte)(*(uint*)payload >> 6 & 1u);
		        this.checkBoxSBAS.Checked = result != 0;
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-NAVSAT (Satellite systems)";
			EventHandler changed = new EventHandler(this.Control_ValueChanged);
			this.flowLayoutPanel = this.AddFlow("Systems:", "flowLayoutPanel");
			this.checkBoxGPS = flowLayoutPanel.AddCheck("checkBoxGPS", "GPS", changed);
			this.checkBoxGLONASS = flowLayoutPanel.AddCheck("checkBoxGLONASS", "GLONASS", changed);
			this.checkBoxBEIDOU = flowLayoutPanel.AddCheck("checkBoxBEIDOU", "BeiDou", changed);
			this.checkBoxGALILEO = flowLayoutPanel.AddCheck("checkBoxGALILEO", "Galileo", changed);
			this.checkBoxQZSS = flowLayoutPanel.AddCheck("checkBoxQZSS", "QZSS", changed);
			this.checkBoxSBAS = flowLayoutPanel.AddCheck("checkBoxSBAS", "SBAS", changed);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_NAVSAT, null);
		}

		/// <summary>The mask PacketReceived reads: GPS bit 0, GLONASS 1, BeiDou 2, Galileo 4, QZSS 5, SBAS 6.</summary>
		public override byte[] GetSetMsg()
		{
			// With all six boxes unchecked the mask is 0; GPS plus SBAS gives 0x41.
			uint mask = (checkBoxGPS.Checked ? 1u : 0) | (checkBoxGLONASS.Checked ? 2u : 0) | (checkBoxBEIDOU.Checked ? 4u : 0)
				| (checkBoxGALILEO.Checked ? 0x10u : 0) | (checkBoxQZSS.Checked ? 0x20u : 0) | (checkBoxSBAS.Checked ? 0x40u : 0);
			// BitConverter uses the machine's byte order, the same order the uint read in
			// PacketReceived assumes.
			return FurPacket.Build(FUR_CMD_NAME.CFG_NAVSAT, BitConverter.GetBytes(mask));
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
