/*
 * Polls, shows and sets which SBAS satellites are used, grouped by system with one check box per
 * satellite. Each box's label gives its PRN. The payload is thirteen [PRN, enabled] byte pairs, 26
 * bytes in all. They come in a fixed order that PacketReceived, GetSetMsg and the on-screen boxes
 * all share: 120, 124, 126, 136, 127, 128, 129, 137, 140, 125, 135, 138, 133. Reply and request
 * must both keep this slot order, because a box is tied to its slot and not found by PRN.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_SBAS : Panel_Binary_Message
    {
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelEGNOS;
		private System.Windows.Forms.CheckBox checkBoxINMARSAT3F2;
		private System.Windows.Forms.CheckBox checkBoxARTEMIS;
		private System.Windows.Forms.CheckBox checkBoxINMARSAT4F2;
		private System.Windows.Forms.CheckBox checkBoxSES5;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelGAGAN;
		private System.Windows.Forms.CheckBox checkBoxGSAT8;
		private System.Windows.Forms.CheckBox checkBoxGSAT10;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMSAS;
		private System.Windows.Forms.CheckBox checkBoxMTSAT1R;
		private System.Windows.Forms.CheckBox checkBoxMTSAT2;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelSDCM;
		private System.Windows.Forms.CheckBox checkBoxLUCH5A;
		private System.Windows.Forms.CheckBox checkBoxLUCH5B;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelWAAS;
		private System.Windows.Forms.CheckBox checkBoxGALAXY15;
		private System.Windows.Forms.CheckBox checkBoxANIKF1R;
		private System.Windows.Forms.CheckBox checkBoxINMARSAT4F3;

		public Panel_CFG_SBAS()
		{
            try
            {
                this.InitializeComponent();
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
		    // All thirteen pairs must be present; with fewer than 26 bytes nothing changes.
		    if (payloadLen >= 26u)
		    {
		        // A pair updates its box only when that slot holds the expected PRN; a slot with
		        // any other PRN leaves the box as it was. For example, bytes 120, 1 check INMARSAT
		        // 3F2, and 120, 0 clear it.
		        if (*payload == 120)
		        {
		            // Any nonzero enable byte counts as enabled.
		            var flag = *(payload + 1) != 0;
		            this.checkBoxINMARSAT3F2.Checked = flag;
		        }
		        if (*(payload + 2) == 124)
		        {
		            var flag2 = *(payload + 3) != 0;
		            this.checkBoxARTEMIS.Checked = flag2;
		        }
		        if (*(payload + 4) == 126)
		        {
		            var flag3 = *(payload + 5) != 0;
		            this.checkBoxINMARSAT4F2.Checked = flag3;
		        }
		        if (*(payload + 6) == 136)
		        {
		            var flag4 = *(payload + 7) != 0;
		            this.checkBoxSES5.Checked = flag4;
		        }
		        if (*(payload + 8) == 127)
		        {
		            var flag5 = *(payload + 9) != 0;
		            this.checkBoxGSAT8.Checked = flag5;
		        }
		        if (*(payload + 10) == 128)
		        {
		            var flag6 = *(payload + 11) != 0;
		            this.checkBoxGSAT10.Checked = flag6;
		        }
		        if (*(payload + 12) == 129)
		        {
		            var flag7 = *(payload + 13) != 0;
		            this.checkBoxMTSAT1R.Checked = flag7;
		        }
		        if (*(payload + 14) == 137)
		        {
		            var flag8 = *(payload + 15) != 0;
		            this.checkBoxMTSAT2.Checked = flag8;
		        }
		        if (*(payload + 16) == 140)
		        {
		            var flag9 = *(payload + 17) != 0;
		            this.checkBoxLUCH5A.Checked = flag9;
		        }
		        if (*(payload + 18) == 125)
		        {
		            var flag10 = *(payload + 19) != 0;
		            this.checkBoxLUCH5B.Checked = flag10;
		        }
		        if (*(payload + 20) == 135)
		        {
		            var flag11 = *(payload + 21) != 0;
		            this.checkBoxGALAXY15.Checked = flag11;
		        }
		        if (*(payload + 22) == 138)
		        {
		            var flag12 = *(payload + 23) != 0;
		            this.checkBoxANIKF1R.Checked = flag12;
		        }
		        if (*(payload + 24) == 133)
		        {
		            var flag13 = *(payload + 25) != 0;
		            this.checkBoxINMARSAT4F3.Checked = flag13;
		        }
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-SBAS (SBAS satellites)";
			EventHandler changed = new EventHandler(this.Control_ValueChanged);
			this.flowLayoutPanelEGNOS = this.AddFlow("EGNOS:", "flowLayoutPanelEGNOS");
			this.checkBoxINMARSAT3F2 = flowLayoutPanelEGNOS.AddCheck("checkBoxINMARSAT3F2", "INMARSAT 3F2 (120)", changed);
			this.checkBoxARTEMIS = flowLayoutPanelEGNOS.AddCheck("checkBoxARTEMIS", "ARTEMIS (124)", changed);
			this.checkBoxINMARSAT4F2 = flowLayoutPanelEGNOS.AddCheck("checkBoxINMARSAT4F2", "INMARSAT 4F2 (126)", changed);
			this.checkBoxSES5 = flowLayoutPanelEGNOS.AddCheck("checkBoxSES5", "SES-5 (136)", changed);
			this.flowLayoutPanelGAGAN = this.AddFlow("GAGAN:", "flowLayoutPanelGAGAN");
			this.checkBoxGSAT8 = flowLayoutPanelGAGAN.AddCheck("checkBoxGSAT8", "GSAT-8 (127)", changed);
			this.checkBoxGSAT10 = flowLayoutPanelGAGAN.AddCheck("checkBoxGSAT10", "GSAT-10 (128)", changed);
			this.flowLayoutPanelMSAS = this.AddFlow("MSAS:", "flowLayoutPanelMSAS");
			this.checkBoxMTSAT1R = flowLayoutPanelMSAS.AddCheck("checkBoxMTSAT1R", "MTSAT-1R (129)", changed);
			this.checkBoxMTSAT2 = flowLayoutPanelMSAS.AddCheck("checkBoxMTSAT2", "MTSAT-2 (137)", changed);
			this.flowLayoutPanelSDCM = this.AddFlow("SDCM:", "flowLayoutPanelSDCM");
			this.checkBoxLUCH5A = flowLayoutPanelSDCM.AddCheck("checkBoxLUCH5A", "Luch-5A (140)", changed);
			this.checkBoxLUCH5B = flowLayoutPanelSDCM.AddCheck("checkBoxLUCH5B", "Luch-5B (125)", changed);
			this.flowLayoutPanelWAAS = this.AddFlow("WAAS:", "flowLayoutPanelWAAS");
			this.checkBoxGALAXY15 = flowLayoutPanelWAAS.AddCheck("checkBoxGALAXY15", "Galaxy 15 (135)", changed);
			this.checkBoxANIKF1R = flowLayoutPanelWAAS.AddCheck("checkBoxANIKF1R", "Anik F1R (138)", changed);
			this.checkBoxINMARSAT4F3 = flowLayoutPanelWAAS.AddCheck("checkBoxINMARSAT4F3", "INMARSAT 4F3 (133)", changed);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_SBAS, null);
		}

		/// <summary>The thirteen [PRN, enabled] pairs in the order PacketReceived reads them.</summary>
		public override byte[] GetSetMsg()
		{
			// prns[i] and boxes[i] must stay paired and in PacketReceived's slot order, since the
			// reader checks each slot for its own PRN.
			byte[] prns = { 120, 124, 126, 136, 127, 128, 129, 137, 140, 125, 135, 138, 133 };
			CheckBox[] boxes = { checkBoxINMARSAT3F2, checkBoxARTEMIS, checkBoxINMARSAT4F2, checkBoxSES5, checkBoxGSAT8, checkBoxGSAT10,
				checkBoxMTSAT1R, checkBoxMTSAT2, checkBoxLUCH5A, checkBoxLUCH5B, checkBoxGALAXY15, checkBoxANIKF1R, checkBoxINMARSAT4F3 };
			// Two bytes per satellite: 13 satellites give 26 bytes, the length PacketReceived
			// requires.
			byte[] payload = new byte[2 * prns.Length];
			for (int i = 0; i < prns.Length; i++)
			{
				payload[2 * i] = prns[i];
				// Enabled is written as exactly 1 or 0. With only GSAT-8 checked, payload[8] and
				// payload[9] are 127 and 1, and every other odd byte is 0.
				payload[2 * i + 1] = (byte)(boxes[i].Checked ? 1 : 0);
			}
			return FurPacket.Build(FUR_CMD_NAME.CFG_SBAS, payload);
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
