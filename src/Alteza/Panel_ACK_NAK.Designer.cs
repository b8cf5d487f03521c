using System.Text;
using System.Windows.Forms;

namespace Alteza
{
	public partial class Panel_ACK_NAK
	{
		private unsafe void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "ACK (Acknowledgement)";
			this.labelClsID = new Label();
			this.labelClsID.AutoSize = true;
			this.labelClsID.Name = "labelClsID";
			this.labelClsID.Text = "-";
			this.labelMsgID = new Label();
			this.labelMsgID.AutoSize = true;
			this.labelMsgID.Name = "labelMsgID";
			this.labelMsgID.Text = "-";
			fixed (byte* cls = Encoding.ASCII.GetBytes("Class ID:\0"), msg = Encoding.ASCII.GetBytes("Message ID:\0"))
			{
				this.AddControlRow((sbyte*)cls, this.labelClsID);
				this.AddControlRow((sbyte*)msg, this.labelMsgID);
			}
		}
	}
}
