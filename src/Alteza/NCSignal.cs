/*
 * Shows a live bar chart of satellite signal strength for one or more receiving devices. The
 * Configs setter takes the device list, with a name and colour for each, and clears all earlier
 * state. UpdateNMEA then reads each GSV message into per-satellite SignalData records. Each record
 * is paired by array index with a SigPowBar control that draws one coloured slot per device.
 * ArrangeDataOrders sorts both arrays together, and UpdateUI_All or UpdateUI_One lays out the
 * visible bars for the choice in the device combo box. Messages are only used once a device or All
 * has been chosen from the list that Configs fills.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Alteza
{
    /// <summary>
    /// MDI child window. Satellites are added as they first appear in GSV data and stay until
    /// Configs is set again.
    /// </summary>
    public class SignalStrength : Form, ICommonMDI
    {
        #region Controls


        //
        // Constructor
        //
        public SignalStrength()
        {
            // Set to true only after construction succeeds. If any step throws, the finally block
            // disposes the half-built form and the exception still propagates.
            bool DontDisposeCode = false;
            try
            {
                data = new SignalData[0];
                nameColor = new NameColorCouple[0];
                bars = new SigPowBar[0];
                // Resizing does not repaint the whole form. The bars are laid out again from the
                // panel's Layout event instead.
                this.SetStyle(ControlStyles.ResizeRedraw, false);
                InitializeComponent();
                // Kept so captions can be built as "<device> - <title>" or "All Devices - <title>"
                // without stacking prefixes.
                this.OriginalName = this.Text;
                // Starts at 255. In this class the value is only stored and returned through the
                // Status property.
                Status = 255;

                DontDisposeCode = true;
            }
            finally
            {
                if (!DontDisposeCode)
                    Dispose(true);
            }
        }

        private ToolStrip toolStrip;
        private ToolStripLabel toolStripLabelDevices;
        private ToolStripComboBox toolStripComboBoxDev;
        private Panel panelSignal;
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalStrength));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelDevices = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxDev = new System.Windows.Forms.ToolStripComboBox();
            this.panelSignal = new System.Windows.Forms.Panel();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleDescription = null;
            this.toolStrip.AccessibleName = null;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.BackgroundImage = null;
            this.toolStrip.Font = null;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDevices,
            this.toolStripComboBoxDev});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.TabStop = true;
            // 
            // toolStripLabelDevices
            // 
            this.toolStripLabelDevices.AccessibleDescription = null;
            this.toolStripLabelDevices.AccessibleName = null;
            resources.ApplyResources(this.toolStripLabelDevices, "toolStripLabelDevices");
            this.toolStripLabelDevices.BackgroundImage = null;
            this.toolStripLabelDevices.Name = "toolStripLabelDevices";
            // 
            // toolStripComboBoxDev
            // 
            this.toolStripComboBoxDev.AccessibleDescription = null;
            this.toolStripComboBoxDev.AccessibleName = null;
            resources.ApplyResources(this.toolStripComboBoxDev, "toolStripComboBoxDev");
            this.toolStripComboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxDev.Name = "toolStripComboBoxDev";
            this.toolStripComboBoxDev.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxDev_SelectedIndexChanged);
            // 
            // panelSignal
            // 
            this.panelSignal.AccessibleDescription = null;
            this.panelSignal.AccessibleName = null;
            resources.ApplyResources(this.panelSignal, "panelSignal");
            this.panelSignal.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelSignal.BackgroundImage = null;
            this.panelSignal.Font = null;
            this.panelSignal.Name = "panelSignal";
            this.panelSignal.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelSignal_Layout);
            // 
            // SignalStrength
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelSignal);
            this.Controls.Add(this.toolStrip);
            this.Font = null;
            this.Name = "SignalStrength";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.ShowIcon = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            // When disposing managed state, the component container is disposed first, and the
            // finally block still runs base.Dispose(true) if that throws. The return skips the
            // base.Dispose(false) call, so the base is disposed exactly once on either path.
            if (b)
            {
                try
                {
                    System.ComponentModel.Container ro = this.components;
				    if (ro != null)
				    {
				        ro.Dispose();
				    }
                    return;

                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
        #endregion Controls

        #region Data


        /// <summary>
        /// One record per satellite id, with one slot per configured device in each array. The same
        /// instance is held by its SigPowBar, so values written by UpdateNMEA are what the bar
        /// draws on its next UpdateUI.
        /// </summary>
        private class SignalData
        {
            public int svid;
            public int[] snr;                   // same length with DeviceCnt
            public ValueType[] color;           // same length with DeviceCnt
            public bool[] Active;               // same length with DeviceCnt
            public bool[] visible;              // same length with DeviceCnt
            /// <summary>
            /// Set in bulk by toolStripComboBoxDev_SelectedIndexChanged. With -1 every visible
            /// device slot is drawn side by side; otherwise only that device's slot is drawn, at
            /// the full bar width.
            /// </summary>
            public int IdxToShow;	// if All, -1. Else, device index
            /// <summary>
            /// Recomputed by UpdateNMEA after each message. It counts how many devices currently
            /// see this satellite, and UpdateUI_All shows a bar only when it is above zero.
            /// </summary>
            public int visibleCnt; // count of visible == true
        }

        /// <summary>
        /// Control for one satellite. The top 90 % holds, per device, a value label above a filled
        /// bar label. The bottom 10 % shows the satellite number.
        /// </summary>
        private class SigPowBar : Panel
        {
            public int Svid
            {
                get { return m_data.svid; } 
            }

            public SigPowBar(SignalStrength.SignalData data)
            {
                bool DontDisposeCode = false;
                try
                {
                    this.SetStyle(ControlStyles.ResizeRedraw, false);
                    this.m_data = data;
                    // Both label arrays take their length from the snr array, which UpdateNMEA
                    // sizes to DeviceCnt. That keeps index i aligned with device i everywhere.
                    this.labelValue = new Label[data.snr.Length];
                    this.labelBar = new Label[data.snr.Length];
                    this.panelBar = new System.Windows.Forms.Panel();
                    this.labelSVID = new System.Windows.Forms.Label();
                    for (int i = 0; i < this.labelValue.Length; i++)
                    {
                        this.labelValue[i] = new Label();
                        // The number label gets a faint tint of the device colour (alpha 20 of
                        // 255) behind text in the full colour.
                        Color color = Color.FromArgb(20, (Color)m_data.color[i]);
                        this.labelValue[i].BackColor = color;
                        this.labelValue[i].ForeColor = (Color)m_data.color[i];
                        this.labelValue[i].TextAlign = ContentAlignment.BottomCenter;
                        this.labelValue[i].AutoSize = false;
                    }
                    for (int i = 0; i < this.labelBar.Length; i++)
                    {
                        this.labelBar[i] = new Label();
                        this.labelBar[i].BackColor = (Color)m_data.color[i];
                        this.labelBar[i].AutoSize = false;
                    }
                    // 
                    // panelBar
                    // 
                    this.panelBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    foreach (Label l in this.labelValue)
                        this.panelBar.Controls.Add(l);
                    foreach (Label l in this.labelBar)
                        this.panelBar.Controls.Add(l);
                    this.panelBar.BackColor = System.Drawing.SystemColors.ControlDarkDark;
                    this.panelBar.Dock = System.Windows.Forms.DockStyle.Top;
                    this.panelBar.Location = new System.Drawing.Point(0, 0);
                    // 
                    // labelSVID
                    // 
                    this.labelSVID.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                    this.labelSVID.Dock = System.Windows.Forms.DockStyle.Bottom;
                    this.labelSVID.Size = new System.Drawing.Size(0, 0);
                    this.labelSVID.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    this.labelSVID.AutoSize = false;
                    // GLONASS (2000 +) and BeiDou (1000 +) ids are labelled without their offset.
                    this.labelSVID.Text = (m_data.svid > 2000 ? m_data.svid - 2000 : m_data.svid > 1000 ? m_data.svid - 1000 : m_data.svid).ToString();
                    // 
                    // SigPowBar
                    // 
                    this.Size = new System.Drawing.Size(0, 0);
                    this.BackColor = System.Drawing.SystemColors.Control;
                    this.Controls.Add(this.panelBar);
                    this.Controls.Add(this.labelSVID);
                    // Double buffering reduces flicker when UpdateUI resizes and recolours the
                    // labels on every message.
                    this.DoubleBuffered = true;

                    DontDisposeCode = true;
                }
                finally
                {
                    if (!DontDisposeCode)
                        Dispose(true);
                }
                
                
            }

            private Panel panelBar;
            private Label[] labelValue;		// length of DeviceCnt
            private Label[] labelBar;			// length of DeviceCnt
            private Label labelSVID;

            private SignalData m_data;

            /// <summary>
            /// Places the bar within panelSignal and splits its height. Example: height 200 gives a
            /// 180 px bar area and a 20 px number label. The font becomes min(20,
            /// width/2)*0.625+0.01 points, so a width of 30 gives about 9.39. It then redraws the
            /// slots for the new size.
            /// </summary>
            public void SetBounds(int x, int y, int width, int height)
            {
                Rectangle newBounds = new Rectangle(x, y, width, height);
                this.Bounds = newBounds;
                int barHeight = height * 9 / 10;
                Size barSize = new Size(width, barHeight);
                this.panelBar.Size = barSize;

                Rectangle labelSvidBounds = new Rectangle(0, barHeight, width, height - barHeight);
                this.labelSVID.Bounds = labelSvidBounds;
                labelSVID.Font = new Font(labelSVID.Font.Name, (float)(Math.Min(labelSVID.Height, labelSVID.Width/2)*0.625+0.01));
                UpdateUI();
            }

            /// <summary>
            /// Repositions every device slot from the current SignalData. Visibility is set for all
            /// slots, but bounds, text and colour change only for displayed ones, placed left to
            /// right starting at x = 0.
            /// </summary>
            public void UpdateUI()
            {
                int barPrevRight = 0;
                SignalData data = m_data;

                int barWidth;
                // Example: a bar 30 px wide showing three devices under All gives each slot 10 px.
                if (data.IdxToShow >= 0)
                    barWidth = this.Width;
                else
                    barWidth = this.Width / data.visibleCnt;
                for(int i=0; i< this.labelValue.Length; i++)
                {
                    if((data.visible[i]) && (data.IdxToShow < 0 || i == data.IdxToShow))   // This measurement is displayed
                        this.labelValue[i].Visible = true;
                    else
                        this.labelValue[i].Visible = false;       // Don't show this measurement

                    if((m_data.visible[i]) && (data.IdxToShow < 0 || i == data.IdxToShow))   // This measurement is displayed
                        this.labelBar[i].Visible = true;
                    else
                        this.labelBar[i].Visible = false;       // Don't show this measurement

                    // The value scale tops out at 55 and is drawn within the upper 9/10 of the
                    // bar's height. barTop is the height of the number label above the fill, and
                    // barBottom is used as the fill's height, not its bottom edge.
                    data = m_data;
                    if(data.IdxToShow < 0 || i == data.IdxToShow)
                    {
                        int snr = data.snr[i];
                        int barTop;	//Top of bar
                        int barBottom;    //Bottom of bar
                        // Example: height 200 and snr 30 give barTop 200*25*9/55/10 = 81 and a
                        // fill height of 200*30*9/55/10 = 98, ending at 179. An snr of 55 or more
                        // gives a 3 px label and a 176 px fill.
                        if (snr >= 55)//Maximum measurement
                        {
                            barTop = this.Height * ( 9) / 55 / 10;
                            barBottom = this.Height * (55 - 1) * 9 / 55 / 10;
                        }
                        else if (snr < 0) // No measurement
                        {
                            // A negative snr leaves the whole 180 px area (for height 200) to the
                            // empty label and gives the fill zero height.
                            barTop = this.Height * 9 / 10;
                            barBottom = 0;
                        }
                        else		// normal measurement
                        {
                            barTop     = this.Height * (55 - snr) * 9 / 55 / 10;
                            barBottom  = this.Height * m_data.snr[i] * 9 / 55 / 10;
                        }
                        if((m_data.visible[i])) // This measurement is displayed
                        {
                            Rectangle barRect = new Rectangle(barPrevRight, 0, barWidth, barTop);
                            this.labelValue[i].Bounds = barRect;
                            // Zero and negative values leave the label blank, so satellites
                            // without a reading show no number.
                            if(m_data.snr[i] > 0)
                                this.labelValue[i].Text = (m_data.snr[i]).ToString();
                            else
                                this.labelValue[i].Text = string.Empty;
                            // Font size uses the same rule as the satellite number, based on the
                            // label's new size.
                            this.labelValue[i].Font = new Font(this.labelValue[i].Font.Name, (float)(Math.Min(this.labelValue[i].Height, this.labelValue[i].Width/2)*0.625+0.01));
                            barRect = new Rectangle(barPrevRight, barTop, barWidth, barBottom);
                            this.labelBar[i].Bounds = barRect;
                            data = m_data;
                            // Slots for satellites that are not in the device's active list are
                            // drawn at alpha 80 of 255. Active ones use the full device colour.
                            if(data.Active[i])
                                this.labelBar[i].BackColor = (Color)(data.color[i]);
                            else
                            {
                                Color color = Color.FromArgb(80, (Color)data.color[i]);
                                this.labelBar[i].BackColor = color;
                            }
                            // Only slots that were positioned advance the x position, so hidden
                            // devices leave no gap.
                            barPrevRight += barWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders SignalData by svid for the All view. Svids are unique because UpdateNMEA adds a
        /// record only when none matches.
        /// </summary>
        class SignalDataComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                int x_int = ((SignalData)x).svid;
                int y_int = ((SignalData)y).svid;
                
                return x_int.CompareTo(y_int);
            }
        }

        /// <summary>
        /// Orders bars by svid. Because each bar reads its Svid from its own record, sorting both
        /// arrays this way keeps data[i] and bars[i] on the same satellite.
        /// </summary>
        class SigPowBarComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                int x_int = ((SigPowBar)x).Svid;
                int y_int = ((SigPowBar)y).Svid;

                return x_int.CompareTo(y_int);
            }
        }

        private static SignalDataComparer dataComparer = new SignalDataComparer();
        private static SigPowBarComparer barComparer = new SigPowBarComparer();

        /// <summary>
        /// Per-device entry in the same order as the combo box's device items. InViewSatSNR holds
        /// the device's last GSV list as rows of [svid, snr], and starts empty.
        /// </summary>
        private class NameColorCouple
        {
            public string name;
            public Color color;

            public NameColorCouple()
            {
                this.InViewSatSNR = new int[0, 0];
            }

            public int[,] InViewSatSNR;
        }

        private string OriginalName;
        private SignalData[] data;
        private NameColorCouple[] nameColor;
        private SigPowBar[] bars;
        /// <summary>
        /// Number of configured devices. It sets the length of every per-device array in SignalData
        /// and SigPowBar.
        /// </summary>
        private int DeviceCnt;
        /// <summary>
        /// Svids in the order their bars were last laid out. An empty array makes the next
        /// UpdateUI_All or UpdateUI_One lay out again in full.
        /// </summary>
        private int[] lastDisplayedSVs;
        /// <summary>
        /// Per-device GSV counter used by UpdateNMEA to hide devices that stop reporting. Zero
        /// means not heard since the last sweep, and -1 means already hidden.
        /// </summary>
        private int[] devEnterCnt;
        private int status;
        private int dIndex;
               
        /// <summary>
        /// Reorders data and bars in step, so the same index still refers to one satellite. With
        /// All selected both are sorted by svid. With one device selected, each satellite in that
        /// device's in-view list is swapped into the position matching its row in that list.
        /// </summary>
        private void ArrangeDataOrders()
        {
            if (this.toolStripComboBoxDev.Text == "All")
            {
                Array.Sort(this.data, dataComparer);
                Array.Sort(this.bars, barComparer);
            }
            else if (this.toolStripComboBoxDev.SelectedIndex >= 0)
            {
                int[,] inViewSatSNR = this.nameColor[this.toolStripComboBoxDev.SelectedIndex].InViewSatSNR;

                // Each row has two ints, so Length / 2 is the row count. Example: a list of 4
                // satellites has Length 8, so m runs 0 to 3.
                for (int m = 0; m < inViewSatSNR.Length / 2; m++)
                {
                    for (int n = 0; n < data.Length; n++)
                    {
                        // Swapping position m with the first match n moves the m-th listed
                        // satellite to m. Rows past the end of data are skipped by the m <
                        // data.Length test.
                        if (inViewSatSNR[m, 0] == data[n].svid && m < data.Length)
                        {// svid which has same order with received from NMEA SV
                            SignalData tempData = data[m];
                            data[m] = data[n];
                            data[n] = tempData;

                            SigPowBar tempBar = bars[m];
                            bars[m] = bars[n];
                            bars[n] = tempBar;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a bar for every satellite seen by at least one device. It first checks whether the
        /// ordered set of visible svids differs from lastDisplayedSVs. Only then are bar widths and
        /// positions rebuilt; otherwise each visible bar just refreshes its slots.
        /// </summary>
        private void UpdateUI_All()
        {
            int visibleCnt = 0;
            bool chg = false;
            foreach(SignalData data in this.data)
            {
                if(data.visibleCnt > 0)
                {
                    if(!chg 
                        && visibleCnt < this.lastDisplayedSVs.Length
                        && data.svid != this.lastDisplayedSVs[visibleCnt])
                        chg = true;
                    visibleCnt++;
                }
            }
            // A different count also forces layout. This covers lists that share a prefix and the
            // emptied array left by panelSignal_Layout.
            if(visibleCnt != this.lastDisplayedSVs.Length)
                chg = true;

            // With nothing visible, all bars are hidden and layout is left untouched.
            // lastDisplayedSVs keeps its old value, so the next visible set is compared against
            // that.
            if(visibleCnt == 0) // no visible
            {
                for(int i=0; i<this.bars.Length; i++)
                    this.bars[i].Visible = false;
                return;
            }

            this.panelSignal.SuspendLayout();

            if(chg)
            {
                // Evenly distribute panelSignals across available space
                int barWidth = panelSignal.Width / visibleCnt;
                // Example: a panel 103 px wide with 4 visible bars gives width 25 and 3 px left
                // over. The first three bars get 26 and the last 25, which fills 103 exactly.
                int barLeftOver = panelSignal.Width % visibleCnt;
                int barPrevRight = 0;
                this.lastDisplayedSVs = new int[visibleCnt];
                visibleCnt = 0;
                // Message 11 is sent to the panel with 0 before the bars are moved and with 1
                // afterwards, followed by a single Refresh. This brackets the whole rebuild.
                Module1.SendMessage(panelSignal.Handle, 11, 0, IntPtr.Zero);
                for(int i=0; i< this.bars.Length; i++)
                {
                    if(this.data[i].visibleCnt > 0)
                    {
                        int iWidth = barWidth;
                        if(barLeftOver > 0)
                        {
                            iWidth = barWidth + 1;
                            barLeftOver--;
                        }

                        this.bars[i].SetBounds(barPrevRight, 0, iWidth, panelSignal.Height);
                        // Make sure there is no overlapping or gaps between panels.
                        // The left position of each panel is the same as the width
                        // of all panels to the left.
                        barPrevRight = iWidth + barPrevRight;
                        this.lastDisplayedSVs[visibleCnt++] = this.data[i].svid;
                    }
                }
                // Visibility is set in a second pass, after every visible bar already has its
                // final bounds.
                for(int i=0; i< this.bars.Length; i++)
                    this.bars[i].Visible = (this.data[i].visibleCnt > 0);
                Module1.SendMessage(panelSignal.Handle, 11, 1, IntPtr.Zero);
                this.panelSignal.Refresh();
            }
            else
            {
                // Same set and order as last time, so positions are kept and only the slot
                // contents are updated.
                for(int i=0; i<this.bars.Length; i++)
                {
                    if(this.bars[i].Visible)
                        this.bars[i].UpdateUI();
                }
            }
            this.panelSignal.ResumeLayout(false);
        }

        /// <summary>
        /// Same procedure as UpdateUI_All, but a satellite counts as visible only when device Index
        /// currently sees it. Each bar then draws just that device's slot, because IdxToShow equals
        /// Index.
        /// </summary>
        private void UpdateUI_One(int Index)
        {
            int visibleCnt = 0;
            bool chg = false;
            foreach(SignalData data in this.data)
            {
                if(data.visible[Index])
                {
                    if(!chg 
                        && visibleCnt < this.lastDisplayedSVs.Length
                        && data.svid != this.lastDisplayedSVs[visibleCnt])
                        chg = true;
                    visibleCnt++;
                }
            }
            if(visibleCnt != this.lastDisplayedSVs.Length)
                chg = true;

            if(visibleCnt == 0) // no visible
            {
                for(int i=0; i<this.bars.Length; i++)
                    if(this.bars[i].Visible)
                        this.bars[i].Visible = false;
                return;
            }

            this.panelSignal.SuspendLayout();
            if(chg)
            {
                // Evenly distribute panelSignals across available space
                int barWidth = panelSignal.Width / visibleCnt;
                int barLeftOver = panelSignal.Width % visibleCnt;
                int barPrevRight = 0;
                this.lastDisplayedSVs = new int[visibleCnt];
                visibleCnt = 0;
                Module1.SendMessage(panelSignal.Handle, 11, 0, IntPtr.Zero);
                for(int i=0; i< this.bars.Length; i++)
                {
                    if(this.data[i].visible[Index])
                    {
                        int iWidth = barWidth;
                        if(barLeftOver > 0)
                        {
                            iWidth = barWidth + 1;
                            barLeftOver--;
                        }

                        this.bars[i].SetBounds(barPrevRight, 0, iWidth, panelSignal.Height);
                        // Make sure there is no overlapping or gaps between panels.
                        // The left position of each panel is the same as the width
                        // of all panels to the left.
                        barPrevRight = iWidth + barPrevRight;
                        this.lastDisplayedSVs[visibleCnt++] = this.data[i].svid;
                    }
                }
                for(int i=0; i< this.bars.Length; i++)
                    this.bars[i].Visible = (this.data[i].visible[Index]);
                Module1.SendMessage(panelSignal.Handle, 11, 1, IntPtr.Zero);
                this.panelSignal.Refresh();
            }
            else
            {
                for(int i=0; i<this.bars.Length; i++)
                {
                    if(this.bars[i].Visible)
                        this.bars[i].UpdateUI();
                }
            }
            this.panelSignal.ResumeLayout(false);
        }
        #endregion Data

        #region Interface for ICommonMDI

        /// <summary>
        /// Re-reads the localized window title from the form's resources and rebuilds the caption
        /// in the same three forms the combo box handler uses. It then reapplies each tool strip
        /// item's resources, keyed by the item's name.
        /// </summary>
        public virtual void ReloadResource()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalStrength));
            this.OriginalName = resources.GetString("$this.Text");

            if (string.IsNullOrEmpty(this.toolStripComboBoxDev.Text))
            {
                this.Text = this.OriginalName;
            }
            else if (this.toolStripComboBoxDev.Text == "All")
            {
                this.Text = "All Devices - " + this.OriginalName;
            }
            else
            {
                this.Text = this.toolStripComboBoxDev.Text + " - " + this.OriginalName;
            }
            
            foreach (ToolStripItem item in this.toolStrip.Items)
                resources.ApplyResources(item, item.Name);
        }

        /// <summary>
        /// Handles one parsed message from the named device. It refreshes that device's in-view
        /// list and its per-satellite readings, adding a record and a hidden bar for each svid not
        /// seen before. It then recounts how many devices see each satellite, reorders the arrays,
        /// and redraws when the change concerns the current view. Bar controls are created and
        /// added on the calling thread.
        /// </summary>
        public virtual unsafe void UpdateNMEA(string name, NMEA* nmea)
        {
            // Only GSV messages carry the per-satellite SNR used here, so every other message
            // returns early; so does every message while neither a device nor All is chosen.
            if (!Module1.ml(nmea, NMEA.MsgType.GSV) || this.toolStripComboBoxDev.SelectedIndex < 0)
                return;

            // Looks up the device slot by matching the combo item text to the name. Device items
            // come first and in nameColor order, so a match at index is that device's slot.
            // Unknown names are ignored.
            int index = 0;
            while (index < this.toolStripComboBoxDev.Items.Count)
            {
                if (this.toolStripComboBoxDev.Items[index].ToString() == name)
                    break;
                index++;
            }
            if (index >= this.toolStripComboBoxDev.Items.Count)
                return;

            // Count GSV messages per device. On every eleventh message from this device, each
            // device is checked. A device heard from since the last sweep is reset to 0. A device
            // still at 0 has sent nothing in that window, so its satellites are hidden and it is
            // set to -1, which keeps it from being cleared again until it reports; a report
            // counts from 0 again.
            this.devEnterCnt[index] = Math.Max(this.devEnterCnt[index], 0) + 1;
            if (this.devEnterCnt[index] > 10)
            {
                for (int dev = 0; dev < this.DeviceCnt; dev++)
                {
                    if (this.devEnterCnt[dev] > 0)
                    {
                        this.devEnterCnt[dev] = 0;
                    }
                    else if (this.devEnterCnt[dev] == 0)
                    {
                        for (int n = 0; n < this.data.Length; n++)
                            this.data[n].visible[dev] = false;
                        this.devEnterCnt[dev] = -1;
                    }
                }
                this.devEnterCnt[index] = 0;
            }

            NameColorCouple nameColorCouple = this.nameColor[index];
            // Any svid found in the returned array is later marked Active for this device.
            int[] activeSvs = Module1.ns(nmea);
            int satCount = Module1.ob(nmea);
            // Replaces the device's stored list. Column 0 is taken as the svid and column 1 as the
            // snr, for at most 80 rows.
            nameColorCouple.InViewSatSNR = new int[satCount, 2];
            for (int i = 0; i < satCount && i < 80; i++)
            {
                nameColorCouple.InViewSatSNR[i, 0] = Module1.nx(nmea, i);
                nameColorCouple.InViewSatSNR[i, 1] = Module1.oa(nmea, i);
            }

            // Every satellite is first marked unseen for this device. Only the ones in the new
            // list are set visible again, so satellites dropped from the list disappear from this
            // device's view.
            for (int j = 0; j < this.data.Length; j++)
                this.data[j].visible[index] = false;

            this.panelSignal.SuspendLayout();
            bool barAdded = false;
            for (int sat = 0; sat < satCount; sat++)
            {
                // Linear search for an existing record with this svid.
                int pos = 0;
                while (pos < this.data.Length)
                {
                    if (this.data[pos].svid == nameColorCouple.InViewSatSNR[sat, 0])
                        break;
                    pos++;
                }

                // A new svid is appended as a record with every device slot at snr 0, not visible,
                // and in that device's colour. Its bar starts hidden; the layout pass decides when
                // it is shown.
                if (pos >= this.data.Length)
                {
                    pos = this.data.Length;
                    Array.Resize<SignalData>(ref this.data, this.data.Length + 1);
                    this.data[pos] = new SignalData();
                    this.data[pos].svid = nameColorCouple.InViewSatSNR[sat, 0];
                    this.data[pos].color = new ValueType[this.DeviceCnt];
                    this.data[pos].snr = new int[this.DeviceCnt];
                    this.data[pos].Active = new bool[this.DeviceCnt];
                    this.data[pos].visible = new bool[this.DeviceCnt];
                    for (int k = 0; k < this.DeviceCnt; k++)
                    {
                        this.data[pos].color[k] = this.nameColor[k].color;
                        this.data[pos].snr[k] = 0;
                        this.data[pos].visible[k] = false;
                    }
                    SigPowBar sigPowBar = new SigPowBar(this.data[pos]);
                    sigPowBar.Visible = false;
                    this.panelSignal.Controls.Add(sigPowBar);

                    Array.Resize(ref this.bars, this.bars.Length + 1);
                    this.bars[this.bars.Length - 1] = sigPowBar;

                    barAdded = true;
                }

                // Only this device's slot is overwritten. Readings from other devices stay until
                // their own next message.
                this.data[pos].snr[index] = nameColorCouple.InViewSatSNR[sat, 1];
                this.data[pos].visible[index] = true;
                this.data[pos].Active[index] = Array.IndexOf<int>(activeSvs, this.data[pos].svid) != -1;
            }
            this.panelSignal.ResumeLayout(false);

            // visibleCnt becomes the number of devices whose slot is currently visible. Example: a
            // satellite seen by devices 0 and 2 of 3 gets 2.
            for (int l = 0; l < this.data.Length; l++)
            {
                this.data[l].visibleCnt = 0;
                bool[] visible = this.data[l].visible;
                for (int m = 0; m < visible.Length; m++)
                {
                    if (visible[m])
                        this.data[l].visibleCnt++;
                }
            }

            // The reorder must happen before drawing, because UpdateUI_All and UpdateUI_One lay
            // bars out by array index.
            this.ArrangeDataOrders();
            if (barAdded)
            {
                // New bars need IdxToShow set to the current choice and a full layout. Running the
                // selection handler does both and redraws.
                this.toolStripComboBoxDev_SelectedIndexChanged(null, null);
            }
            else if (this.toolStripComboBoxDev.Text == "All")
            {
                this.UpdateUI_All();
            }
            else if (this.toolStripComboBoxDev.SelectedIndex == index)
            {
                // A message from a device other than the one displayed changes nothing on screen,
                // so no redraw is done.
                this.UpdateUI_One(this.toolStripComboBoxDev.SelectedIndex);
            }
        }

        /// <summary>
        /// Binary messages have no effect on this view.
        /// </summary>
        public virtual unsafe void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info)
        {
        }

        /// <summary>
        /// Setting the device list clears every satellite record, disposes all bars, and sizes the
        /// per-device arrays to the new count. The combo box then lists one item per device, plus
        /// All when there are two or more.
        /// </summary>
        public virtual unsafe ArrayList Configs
        {
            set
            {
                // Every bar holds one slot per device, so a new list starts the bars afresh.
                this.DeviceCnt = value.Count;
                this.nameColor = new NameColorCouple[this.DeviceCnt];
                this.devEnterCnt = new int[this.DeviceCnt];
                this.data = new SignalData[0];
                foreach (SigPowBar bar in this.bars)
                    bar.Dispose();
                this.bars = new SigPowBar[0];
                this.lastDisplayedSVs = new int[0];
                this.toolStripComboBoxDev.Items.Clear();
                for (int i = 0; i < this.DeviceCnt; i++)
                {
                    DevConfigsWrapper item = (DevConfigsWrapper)value[i];
                    this.nameColor[i] = new NameColorCouple();
                    this.nameColor[i].name = new string(item.devConfigs->Name.c_str());
                    // OR-ing with -0x1000000 sets the alpha byte to 255, so the configured value
                    // is used as an opaque RGB colour.
                    this.nameColor[i].color = Color.FromArgb(item.devConfigs->Color | -0x1000000);
                    this.toolStripComboBoxDev.Items.Add(this.nameColor[i].name);
                }
                if (this.DeviceCnt > 1)
                    this.toolStripComboBoxDev.Items.Add("All");
                // The saved choice (DeviceIndex) is picked again by its item text if it is still
                // in range. Otherwise only the caption is reset and no item is selected.
                if (this.DeviceIndex >= 0 && this.DeviceIndex < this.toolStripComboBoxDev.Items.Count)
                    this.toolStripComboBoxDev.Text = this.toolStripComboBoxDev.Items[this.DeviceIndex].ToString();
                else
                    this.Text = this.OriginalName;
            }
        }

        /// <summary>
        /// Applies a new device choice. Every record's IdxToShow is set to -1 for All, or to the
        /// chosen device's index. The caption is updated, the arrays are reordered for the new
        /// view, and a full layout is forced.
        /// </summary>
        private void toolStripComboBoxDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The pick (a device, or All past them) is kept, so a new device list selects it again.
            if (this.toolStripComboBoxDev.SelectedIndex >= 0)
                this.dIndex = this.toolStripComboBoxDev.SelectedIndex;
            if (this.toolStripComboBoxDev.Text == "All")
            {
                SignalData[] array = this.data;
                for (int i = 0; i < array.Length; i++)
                {
                    array[i].IdxToShow = -1;
                }
                this.Text = "All Devices - " + this.OriginalName;
            }
            else
            {
                foreach (SignalData current in this.data)
                {
                    current.IdxToShow = this.toolStripComboBoxDev.SelectedIndex;
                }
                this.Text = this.toolStripComboBoxDev.SelectedItem.ToString() + " - " + this.OriginalName;
            }
            
            this.ArrangeDataOrders();
            this.panelSignal_Layout(null, null);
        }

        /// <summary>
        /// Runs on each layout of the signal panel, for example after a resize, and directly from
        /// the selection handler. Emptying lastDisplayedSVs makes the chosen update method
        /// reposition every visible bar instead of only refreshing it.
        /// </summary>
        private void panelSignal_Layout(object sender, LayoutEventArgs e)
        {
            this.lastDisplayedSVs = new int[0];
            if (this.toolStripComboBoxDev.Text == "All")
            {
                this.UpdateUI_All();
                return;
            }
            this.UpdateUI_One(this.toolStripComboBoxDev.SelectedIndex);
        }

        /// <summary>
        /// Stores any value as given. It starts at 255 from the constructor.
        /// </summary>
        public virtual int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        /// <summary>
        /// Shares dIndex with the selection handler. A value set before Configs picks the item
        /// selected when the device list is loaded.
        /// </summary>
        public virtual int DeviceIndex
        {
            get
            {
                return this.dIndex;
            }
            set
            {
                this.dIndex = value;
            }
        }
        #endregion Interface for ICommonMDI
    }
}
