/*
 * Shows satellite data per channel in a table of 24 rows. The constructor creates every row in
 * advance with an empty cell per column, so PacketReceived overwrites rows by index and never adds
 * or removes any. PacketReceived reads an 8-byte header with the time of week and the channel
 * count, then one 24-byte record per channel. It fills one row per record, colours each row by its
 * used flag and blanks the leftover rows. Resize, hooked to SizeChanged, keeps the list sized to
 * the panel.
 */
using System;
using System.Drawing;

namespace Alteza
{
    public class Panel_NAV_SVINFO : Panel_Binary_Message
    {
        private System.Windows.Forms.Label labelTOW;
        private System.Windows.Forms.Label labelTOWVal;
        private System.Windows.Forms.ListView listViewInfo;

        private System.Windows.Forms.ColumnHeader columnHeaderChn;
        private System.Windows.Forms.ColumnHeader columnHeaderID;
        private System.Windows.Forms.ColumnHeader columnHeaderElev;
        private System.Windows.Forms.ColumnHeader columnHeaderAzi;
        private System.Windows.Forms.ColumnHeader columnHeaderCno;
        private System.Windows.Forms.ColumnHeader columnHeaderResidual;
        private System.Windows.Forms.ColumnHeader columnHeaderUsed;
        private System.Windows.Forms.ColumnHeader columnHeaderOrbitSrc;
        private System.Windows.Forms.ColumnHeader columnHeaderQuality;
        private System.Windows.Forms.ColumnHeader columnHeaderHealthy;
        private System.Windows.Forms.ColumnHeader columnHeaderPseudorange;
        private System.Windows.Forms.ColumnHeader columnHeaderPseudorangeRate;

        public Panel_NAV_SVINFO()
        {
            try
            {
                InitializeComponent();

                // The row count must equal MaxRow, because PacketReceived indexes Items up to
                // MaxRow - 1 without checking.
                for (uint i = 24; i > 0; i--)
                {
                    System.Windows.Forms.ListViewItem item = listViewInfo.Items.Add(string.Empty);
                    for (int j = 0; j < listViewInfo.Columns.Count; j++)
                    {
                        item.SubItems.Add(string.Empty);
                    }
                }

                p_CanPoll = true;
            }
            catch
            {
                this.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// This is the most channels the table shows, and it must match the number of rows created
        /// in the constructor.
        /// </summary>
        private static readonly UInt32 MaxRow = 24;
       
        public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte *payload, UInt32 payloadLen)
        {
            System.Windows.Forms.ListViewItem Item;
            SByte satflags;
            
            if (payloadLen < 8) return;

			// Bytes 0–3 hold the time of week, read as signed and then reinterpreted as unsigned.
			UInt32 towvalue = (UInt32)(*(Int32*)(payload));
            UInt32 activeChns;

			labelTOWVal.Text = towvalue.ToString();
			listViewInfo.SuspendLayout();

			activeChns = (UInt32)(*(Int32*)(payload+4));
			if (activeChns > MaxRow) activeChns = MaxRow;
			// The count is clamped to the table size and to the number of whole 24-byte records
			// present. For example, an 80-byte payload allows (80 - 8) / 24 = 3 rows even if the
			// header claims more.
			if (activeChns > (payloadLen - 8) / 24) activeChns = (payloadLen - 8) / 24;
			if (0 < activeChns)
			{
			    // This points one byte into the first record, so record byte k is at chninfo + k -
			    // 1. The record holds the channel at byte 0, ID at 1, flags at 2, quality at 3,
			    // Cno at 4, elevation at 5, azimuth at 6–7, residual at 8–11, a float at 12–15 and
			    // a double at 16–23.
			    byte *chninfo = payload + 9;
			    for (UInt32 chn = 0; chn < activeChns; chn++)
			    {
                    // SubItems[0] is the row's own text, shown under Chn, so SubItems[n] lands in
                    // column n of the header order set in InitializeComponent.
                    Item = listViewInfo.Items[(Int32)(chn)];
                    byte bVal = (*(((byte*)chninfo)-1));
                    Item.SubItems[0].Text = bVal.ToString();
					bVal = (*(byte*)chninfo);
					Item.SubItems[1].Text = bVal.ToString();
					SByte sVal = (*(SByte *) (((byte*) chninfo)+4));
					Item.SubItems[2].Text = sVal.ToString();
                    Int16 siVal = (*(Int16*)(((byte*)chninfo)+5));
					Item.SubItems[3].Text = siVal.ToString();
                    bVal = (*(byte*)(((byte*)chninfo)+3));
					Item.SubItems[4].Text = bVal.ToString();
                    // The residual is a signed count of hundredths: a raw 1234 shows as 12.34.
                    double dVal = (*(Int32*)(((byte*)chninfo)+7)) / 100.0;
					Item.SubItems[5].Text = dVal.ToString();
                    // Flag bit 0x8 marks the satellite as used and paints the row green; otherwise
                    // the row is painted red. Bit 0x2 gives Ephs, else bit 0x4 gives Alm, else
                    // None, so Ephs wins when both bits are set. Bit 0x1 set means not healthy.
                    // For example, flags 0x0B show Y, Ephs and N.
                    if ((SByte) ((*(((byte *) (chninfo))+1)) & 0x8) == 0x8)
                    {
						Item.SubItems[6].Text = "Y";
                        System.Drawing.Color pale = System.Drawing.Color.PaleGreen;
						Item.BackColor = pale;
                    }
                    else
                    {
                        Item.SubItems[6].Text = "N";
                        System.Drawing.Color dyell = System.Drawing.Color.PaleVioletRed;
						Item.BackColor = dyell;
                    }

                    satflags = (*(((SByte *) (chninfo))+1));
                    if ((SByte) ((satflags) & 0x2) == 0x2)
                    {
						Item.SubItems[7].Text = "Ephs";
                    }
                    else if ((SByte) ((satflags) & 0x4) ==  0x4)
                    {
						Item.SubItems[7].Text = "Alm";
                    }
                    else
                    {
						Item.SubItems[7].Text = "None";
                    }

                    if ((SByte) ((*(((byte *) (chninfo))+1)) & 0x1) == 0x1)
                    {
						Item.SubItems[8].Text = "N";
                    }
                    else
                    {
						Item.SubItems[8].Text = "Y";
                    }

                    sVal = (*(((SByte *) (chninfo))+2));
					Item.SubItems[9].Text = sVal.ToString();
                    // Record bytes 16–23 fill the Pseudorange column and bytes 12–15 fill the
                    // PseudorangeRate column.
                    double daVal = (*(double *) (((byte *) (chninfo))+15));
					Item.SubItems[10].Text = daVal.ToString();
                    float faVal = (*(float *) (((byte *) (chninfo))+11));
                    Item.SubItems[11].Text = faVal.ToString();
                    chninfo += 24;
                }
            }

            // Rows past the active count are blanked and painted white. The loop stops at the
            // first row that is already white, on the assumption that the rows after it were
            // cleared by an earlier packet.
            for (UInt32 j = activeChns; j < MaxRow; j++)
            { 
                Item = listViewInfo.Items[(Int32)(j)];
                if (Item.BackColor == System.Drawing.Color.White) break;
                Item.BackColor = System.Drawing.Color.White;
                for (int i = 0; i < Item.SubItems.Count; i++)
                {
                    Item.SubItems[i].Text = string.Empty;
                }
            }
            listViewInfo.ResumeLayout();
        }

        public override byte[] GetPollMsg()
        {
            return FurPacket.Build(FUR_CMD_NAME.NAV_SVINFO, null);
        }

        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "NAV-SVINFO (Satellites information)";
            labelTOW = new System.Windows.Forms.Label();
            labelTOWVal = new System.Windows.Forms.Label();
            listViewInfo = new System.Windows.Forms.ListView();
            columnHeaderChn = new System.Windows.Forms.ColumnHeader();
            columnHeaderID = new System.Windows.Forms.ColumnHeader();
            columnHeaderElev = new System.Windows.Forms.ColumnHeader();
            columnHeaderAzi = new System.Windows.Forms.ColumnHeader();
            columnHeaderCno = new System.Windows.Forms.ColumnHeader();
            columnHeaderResidual = new System.Windows.Forms.ColumnHeader();
            columnHeaderUsed = new System.Windows.Forms.ColumnHeader();
            columnHeaderOrbitSrc = new System.Windows.Forms.ColumnHeader();
            columnHeaderHealthy = new System.Windows.Forms.ColumnHeader();
            columnHeaderQuality = new System.Windows.Forms.ColumnHeader();
            columnHeaderPseudorange = new System.Windows.Forms.ColumnHeader();
            columnHeaderPseudorangeRate = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            //labelTOW
            //
            this.Controls.Add(this.labelTOW);

            labelTOW.AutoSize = true;
            labelTOW.Location = new Point(10, 50);
            labelTOW.Name = "labelTOW";
            labelTOW.Text = "Time of week (ms): ";
            //
            //labelTOWVal
            //
            this.Controls.Add(this.labelTOWVal);

            labelTOWVal.AutoSize = true;
            labelTOWVal.Location = new Point(110, 50);
            labelTOWVal.Name = "labelTOWVal";
            //
            //listViewInfo
            //
            this.Controls.Add(this.listViewInfo);

            listViewInfo.GridLines = true;
            listViewInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            listViewInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeaderChn, this.columnHeaderID, this.columnHeaderElev, this.columnHeaderAzi, this.columnHeaderCno, this.columnHeaderResidual, this.columnHeaderUsed, this.columnHeaderOrbitSrc, this.columnHeaderHealthy, this.columnHeaderQuality, this.columnHeaderPseudorange, this.columnHeaderPseudorangeRate });
            listViewInfo.Location = new Point(10, 70);
            listViewInfo.Name = "listViewInfo";
            listViewInfo.Size = new Size(509, 320);
            listViewInfo.TabIndex = 0;
            listViewInfo.UseCompatibleStateImageBehavior = false;
            listViewInfo.View = System.Windows.Forms.View.Details;
            listViewInfo.Scrollable = true;
            //
            //columnHeaderChn
            //
            columnHeaderChn.Text = "Chn";
            columnHeaderChn.Width = 32;
            //
            //columnHeaderID
            //
            columnHeaderID.Text = "ID";
            columnHeaderID.Width = 30;
            //
            //columnHeaderElev
            //
            columnHeaderElev.Text = "Elev";
            columnHeaderElev.Width = 39;
            //
            //columnHeaderAzi
            //
            columnHeaderAzi.Text = "Azi";
            columnHeaderAzi.Width = 39;
            //
            //columnHeaderCno
            //
            columnHeaderCno.Text = "Cno";
            columnHeaderCno.Width = 41;
            //
            //columnHeaderResidual
            //
            columnHeaderResidual.Text = "Residual(m)";
            //
            //columnHeaderUsed
            //
            columnHeaderUsed.Text = "Used";
            //
            //columnHeaderOrbitSrc
            //
            columnHeaderOrbitSrc.Text = "OrbitSrc";
            //
            //columnHeaderHealthy
            //
            columnHeaderHealthy.Text = "Healthy";
            //
            //columnHeaderQuality
            //
            columnHeaderQuality.Text = "Quality";
            columnHeaderQuality.Width = 44;
            //
            //columnHeaderPseudorange
            //
            columnHeaderPseudorange.Text = "Pseudorange";
            columnHeaderPseudorange.Width = 80;
            //
            //columnHeaderPseudorangeRate
            //
            columnHeaderPseudorangeRate.Text = "PseudorangeRate";
            columnHeaderPseudorangeRate.Width = 80;

            this.AutoScroll = false;
            this.SizeChanged += new System.EventHandler(Resize);
            this.ResumeLayout();
        }

        public new void Resize(object sender, System.EventArgs e)
        {
            this.SuspendLayout();
            // Leaves 20 pixels of width and 80 of height for the margins and for the time-of-week
            // line above the list: a 600×500 panel gives a 580×420 list.
            Size size1 = new Size(this.Width - 20, this.Height - 80);
            listViewInfo.Size = size1;
            this.ResumeLayout();
        }

        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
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
