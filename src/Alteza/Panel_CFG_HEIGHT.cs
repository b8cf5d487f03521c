/*
 * Polls, shows and sets the upper and lower height limits in metres, each an 8-byte double with
 * the upper limit first. PacketReceived fills the boxes from a 16-byte payload, and GetSetMsg
 * writes the two values back in that order.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_HEIGHT : Panel_Binary_Message
    {
		private System.Windows.Forms.TextBox textBoxUpperLimit;
		private System.Windows.Forms.TextBox textBoxLowerLimit;

		public Panel_CFG_HEIGHT()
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
		    // Needs both doubles; a shorter payload leaves the boxes unchanged.
		    if (payloadLen >= 16u)
		    {
		        // Rounded to three places for display only, e.g. 120.12345 shows as 120.123. A
		        // later set sends whatever the box then holds.
		        var num = Math.Round(*(double*)payload, 3);
		        textBoxUpperLimit.Text = num.ToString();
		        var num2 = Math.Round(*(double*)(payload + 8), 3);
		        textBoxLowerLimit.Text = num2.ToString();
		    }
		}
		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-HEIGHT (Height limits)";
			this.textBoxUpperLimit = this.AddBox("Upper limit (m):", "textBoxUpperLimit", this.textBoxDouble_TextChanged);
			this.textBoxLowerLimit = this.AddBox("Lower limit (m):", "textBoxLowerLimit", this.textBoxDouble_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_HEIGHT, null);
		}

		public override byte[] GetSetMsg()
		{
			return PanelFields.Build(FUR_CMD_NAME.CFG_HEIGHT, w => { w.Write(PanelFields.Double(textBoxUpperLimit)); w.Write(PanelFields.Double(textBoxLowerLimit)); });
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
