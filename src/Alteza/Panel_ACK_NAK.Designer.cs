using System.Windows.Forms;

namespace Alteza
{
	public partial class Panel_ACK_NAK
	{
		private void InitializeComponent()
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
			this.AddRow("Class ID:", this.labelClsID);
			this.AddRow("Message ID:", this.labelMsgID);
		}
	}
}
