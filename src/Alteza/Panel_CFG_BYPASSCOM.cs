/*
 * A set-only panel whose message carries no payload: GetSetMsg builds a CFG_BYPASSCOM packet with
 * null data, and nothing is parsed back.
 */
namespace Alteza
{
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public class Panel_CFG_BYPASSCOM : Panel_Binary_Message
    {
		public Panel_CFG_BYPASSCOM()
		{
            try
            {
                this.InitializeComponent();
                this.p_CanSet = true;
            }
            catch
            {
                // Releases the partly built panel before rethrowing.
                base.Dispose(true);
                throw;
            }
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-BYPASSCOM (Bypass comport)";
		}

		public override byte[] GetSetMsg()
		{
			// A null payload builds the command with no data bytes.
			return FurPacket.Build(FUR_CMD_NAME.CFG_BYPASSCOM, null);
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
