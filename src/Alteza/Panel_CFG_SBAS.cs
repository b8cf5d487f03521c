namespace Alteza
{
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

		/// <summary>
		/// The payload holds thirteen pairs of bytes: a satellite number, then an enable flag where
		/// any nonzero value means enabled.
		/// </summary>
		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    if (payloadLen >= 26u)
		    {
		        // A box changes only when its slot holds the expected satellite number, so a
		        // mismatched slot leaves that box as it was.
		        if (*payload == 120)
		        {
		            var flag = *(payload + 1) != 0;
		            this.checkBoxINMARSAT3F2.Checked = flag;
		        }
		        // The slot order here fixes which offset belongs to each satellite; a new layout
		        // must be matched both in these offsets and in the numbers checked.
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
