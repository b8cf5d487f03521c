/*
 * Shows almanac data for satellites 1 to 32 in a ten-column grid. The constructor builds one row
 * per satellite number with empty cells. Each received packet then overwrites the week and eight
 * words in the row that its first field names. The list follows the panel's size through the
 * SizeChanged handler that InitializeComponent attaches.
 */
namespace Alteza
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

	public class Panel_AID_ALM : Panel_Binary_Message
	{
		private System.Windows.Forms.ListView listViewAlmanac;
		private System.Windows.Forms.ColumnHeader columnHeaderSvid;
		private System.Windows.Forms.ColumnHeader columnHeaderWeek;
		private System.Windows.Forms.ColumnHeader columnHeaderW0;
		private System.Windows.Forms.ColumnHeader columnHeaderW1;
		private System.Windows.Forms.ColumnHeader columnHeaderW2;
		private System.Windows.Forms.ColumnHeader columnHeaderW3;
		private System.Windows.Forms.ColumnHeader columnHeaderW4;
		private System.Windows.Forms.ColumnHeader columnHeaderW5;
		private System.Windows.Forms.ColumnHeader columnHeaderW6;
		private System.Windows.Forms.ColumnHeader columnHeaderW7;
		public Panel_AID_ALM()
		{
            try
            {
                this.InitializeComponent();
                // Rows are made once, numbered 1..32, so PacketReceived can reach satellite n at
                // index n-1 without searching.
                var num = 1;
                do
                {
                    var num2 = num;
                    var listViewItem = this.listViewAlmanac.Items.Add(num2.ToString());
                    var num3 = 0;
                    if (0 < this.listViewAlmanac.Columns.Count)
                    {
                        do
                        {
                            // One empty subitem per column gives each row 11 subitems, since the
                            // item text is subitem 0. That makes indexes 1..9, used by
                            // PacketReceived, exist.
                            listViewItem.SubItems.Add(string.Empty);
                            num3++;
                        }
                        while (num3 < this.listViewAlmanac.Columns.Count);
                    }
                    num++;
                }
                while (num <= 32);
                this.p_CanPoll = true;
            }
            catch
            {
                // If building the controls throws, the partly built panel is released before the
                // exception is passed on.
                base.Dispose(true);
                throw;
            }
		}

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    // The payload needs 40 bytes: satellite number (4), week (4) and eight 4-byte words. A
		    // shorter payload yields 0 and is ignored.
		    var num = payloadLen >= 40u ? (uint)(*(int*)payload) : 0u;
		    Byte* ptr;
		    // Only satellite numbers 1..32 have rows; for example, number 5 updates Items[4].
		    if (num > 0u && num <= 32u)
		    {
		        // Layout is suspended while the ten cells change and resumed afterwards.
		        this.listViewAlmanac.SuspendLayout();
		        var listViewItem = this.listViewAlmanac.Items[*(int*)payload - 1];
		        var num3 = (uint)(*(int*)(payload + 4));
		        listViewItem.SubItems[1].Text = num3.ToString();
		        var num4 = 0;
		        ptr = payload + 8;
		        do
		        {
		            // Each word is shown in upper-case hex padded to at least six digits, e.g.
		            // 0x1A2 becomes 0001A2. A negative int gives eight digits.
		            listViewItem.SubItems[num4 + 2].Text = Convert.ToString(*(int*)ptr, 16).ToUpper().PadLeft(6, '0');
		            num4++;
		            ptr += 4;
		        }
		        while (num4 < 8);
		        this.listViewAlmanac.ResumeLayout();
		    }
		}

		public void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "AID-ALM (Almanac data)";
			this.listViewAlmanac = new System.Windows.Forms.ListView();
			this.columnHeaderSvid = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderWeek = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW0 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderW7 = new System.Windows.Forms.ColumnHeader();
			base.SuspendLayout();
			base.Controls.Add(this.listViewAlmanac);
			this.listViewAlmanac.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
			{
				this.columnHeaderSvid,
				this.columnHeaderWeek,
				this.columnHeaderW0,
				this.columnHeaderW1,
				this.columnHeaderW2,
				this.columnHeaderW3,
				this.columnHeaderW4,
				this.columnHeaderW5,
				this.columnHeaderW6,
				this.columnHeaderW7
			});
			this.listViewAlmanac.GridLines = true;
			this.listViewAlmanac.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewAlmanac.Location = new System.Drawing.Point(10, 40);
			this.listViewAlmanac.Name = "listViewEphemeris";
			this.listViewAlmanac.Size = new System.Drawing.Size(509, 320);
			this.listViewAlmanac.TabIndex = 0;
			this.listViewAlmanac.UseCompatibleStateImageBehavior = false;
			this.listViewAlmanac.View = System.Windows.Forms.View.Details;
			this.listViewAlmanac.Scrollable = true;
			this.columnHeaderSvid.Text = "SV";
			this.columnHeaderSvid.Width = 28;
			this.columnHeaderWeek.Text = "Week";
			this.columnHeaderWeek.Width = 55;
			this.columnHeaderW0.Text = "W0";
			this.columnHeaderW0.Width = 55;
			this.columnHeaderW1.Text = "W1";
			this.columnHeaderW1.Width = 55;
			this.columnHeaderW2.Text = "W2";
			this.columnHeaderW2.Width = 55;
			this.columnHeaderW3.Text = "W3";
			this.columnHeaderW3.Width = 55;
			this.columnHeaderW4.Text = "W4";
			this.columnHeaderW4.Width = 55;
			this.columnHeaderW5.Text = "W5";
			this.columnHeaderW5.Width = 55;
			this.columnHeaderW6.Text = "W6";
			this.columnHeaderW6.Width = 55;
			this.columnHeaderW7.Text = "W7";
			this.columnHeaderW7.Width = 55;
			base.AutoScroll = false;
			base.SizeChanged += new System.EventHandler(this.Resize);
			base.ResumeLayout();
		}

		public void Resize(object sender, EventArgs e)
		{
			base.SuspendLayout();
			// Keeps the list at x=10, y=40 with a 10-pixel margin on the right and bottom: width
			// minus 2×10, height minus 40 at the top and 10 at the bottom.
			this.listViewAlmanac.Size = new System.Drawing.Size(base.Width - 20, base.Height - 50);
			base.ResumeLayout();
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
					// The empty try puts base disposal in a finally block. Child controls added to
					// Controls are disposed along with the base.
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
