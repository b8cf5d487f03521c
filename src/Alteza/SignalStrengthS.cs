/*
 * Shows per-satellite signal strength for one or all configured devices, with a caption that names
 * the current choice. The Configs setter fills the device combo, creates the devEnterCnt counters
 * and initializes the SignalStrength control, so it must run before UpdateNMEA. DeviceIndex should
 * be set before Configs so the setter can preselect an entry. UpdateNMEA and UpdateBinaryMsg each
 * turn an incoming message into a SignalStrengthData and pass it to the control. The combo handler
 * and ReloadResource keep draw order, visibility and caption in line with the selection, while
 * UpdateNMEA and the handler share devEnterCnt to hide devices that stop sending in the
 * all-devices view.
 */
using System;
using System.Windows.Forms;
using CustomControls;

namespace Alteza
{
    public class SignalStrengthS : Form, ICommonMDI
	{
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripLabel toolStripLabelDevices;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxDev;
		private CustomControls.SignalStrength signalStrength;
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Caption without a device prefix; every caption built here is the selection text, " - ",
        /// then this value.
        /// </summary>
        private string OriginalName;
        /// <summary>
        /// One counter per configured device, indexed like the combo entries: -1 marks a device
        /// treated as silent and hidden in the all-devices view, while 0 and up count messages
        /// since the last sweep in UpdateNMEA.
        /// </summary>
        private int[] devEnterCnt;
        /// <summary>
        /// Localized label of the extra last combo entry that selects every device; compared
        /// against the combo text throughout to detect that mode.
        /// </summary>
        private string StrAllDevices;
        private int status;
        private int dIndex;

        public SignalStrengthS()
        {
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                // Read after InitializeComponent so the caption already holds the resource text.
                this.OriginalName = this.Text;
                System.ComponentModel.ComponentResourceManager ms_rm = new System.ComponentModel.ComponentResourceManager(this.GetType());
                this.StrAllDevices = ms_rm.GetString("StrAllDevices");
                Status = 2;
            }
            catch
            {
                // Releases the partly built form before the exception propagates, since the caller
                // never receives a reference it could dispose.
                base.Dispose(true);
                throw;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager ms_rm = new System.ComponentModel.ComponentResourceManager(typeof(SignalStrengthS));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelDevices = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxDev = new System.Windows.Forms.ToolStripComboBox();
            this.signalStrength = new CustomControls.SignalStrength();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleDescription = null;
            this.toolStrip.AccessibleName = null;
            ms_rm.ApplyResources(this.toolStrip, "toolStrip");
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
            ms_rm.ApplyResources(this.toolStripLabelDevices, "toolStripLabelDevices");
            this.toolStripLabelDevices.BackgroundImage = null;
            this.toolStripLabelDevices.Name = "toolStripLabelDevices";
            // 
            // toolStripComboBoxDev
            // 
            this.toolStripComboBoxDev.AccessibleDescription = null;
            this.toolStripComboBoxDev.AccessibleName = null;
            ms_rm.ApplyResources(this.toolStripComboBoxDev, "toolStripComboBoxDev");
            this.toolStripComboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxDev.Name = "toolStripComboBoxDev";
            this.toolStripComboBoxDev.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxDev_SelectedIndexChanged);
            // 
            // signalStrength
            // 
            this.signalStrength.AccessibleDescription = null;
            this.signalStrength.AccessibleName = null;
            ms_rm.ApplyResources(this.signalStrength, "signalStrength");
            this.signalStrength.BackgroundImage = null;
            this.signalStrength.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.signalStrength.Font = null;
            this.signalStrength.Name = "signalStrength";
            // 
            // SignalStrengthS
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            ms_rm.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.signalStrength);
            this.Controls.Add(this.toolStrip);
            this.Font = null;
            this.Name = "SignalStrengthS";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.ShowIcon = false;
            this.toolStrip.Visible = false;
        }
		#endregion

        public virtual void ReloadResource()
        {
            System.ComponentModel.ComponentResourceManager ms_rm = new System.ComponentModel.ComponentResourceManager(typeof(SignalStrengthS));
            // Rereads the caption and the all-devices label from the resources so a change of UI
            // culture shows without rebuilding the form.
            this.OriginalName = ms_rm.GetString("$this.Text");
            this.StrAllDevices = ms_rm.GetString("StrAllDevices");
            if (String.IsNullOrEmpty(this.toolStripComboBoxDev.Text))
            {
                this.Text = this.OriginalName;
            }
            else
            {
                if (this.toolStripComboBoxDev.Items.Count > 1)
                {
                    int index = this.toolStripComboBoxDev.SelectedIndex;
                    // The handler is detached so swapping the last entry does not run the
                    // selection logic, and the saved index is restored because removing the
                    // selected entry changes the selection.
                    this.toolStripComboBoxDev.SelectedIndexChanged -= this.toolStripComboBoxDev_SelectedIndexChanged;
                    this.toolStripComboBoxDev.Items.RemoveAt(this.toolStripComboBoxDev.Items.Count - 1);
                    this.toolStripComboBoxDev.Items.Add(this.StrAllDevices);
                    this.toolStripComboBoxDev.SelectedIndex = index;
                    this.toolStripComboBoxDev.SelectedIndexChanged += this.toolStripComboBoxDev_SelectedIndexChanged;
                }
                // With more than one entry the last one is the all-devices label, so selecting
                // that last index gives the label rather than a device name.
                if (this.toolStripComboBoxDev.Items.Count > 1)
                {
                    int index = this.toolStripComboBoxDev.Items.Count - 1;
                    if (this.toolStripComboBoxDev.SelectedIndex == index)
                    {
                        this.Text = this.StrAllDevices + " - " + this.OriginalName;
                    }
                    else
                    {
                        this.Text = this.toolStripComboBoxDev.Text + " - " + this.OriginalName;
                    }
                }
                else
                {
                    this.Text = this.toolStripComboBoxDev.Text + " - " + this.OriginalName;
                }
            }
            // Reapplies resources to each toolbar item by its Name, which matches the keys used in
            // InitializeComponent.
            foreach (ToolStripItem item in this.toolStrip.Items)
            {
                ms_rm.ApplyResources(item, item.Name);
            }
        }

        public virtual unsafe void UpdateNMEA(string name, Alteza.NMEA* nmea)
        {
            // Only messages for which Module1.ml reports the GGA type are used; the device is
            // found by matching its name against the combo entries, and unknown names are ignored.
            if (Module1.ml(nmea, NMEA.MsgType.GGA))
            {
                int j;
                for (j = 0; j < this.toolStripComboBoxDev.Items.Count; j++)
                {
                    if (this.toolStripComboBoxDev.Items[j].ToString() == name)
                        break;
                }
                if (j < this.toolStripComboBoxDev.Items.Count)
                {
                    CustomControls.SignalStrength.SignalStrengthData ssd;
                    // A device coming back from the silent state is shown again only in the
                    // all-devices view; in single-device view, visibility stays with the
                    // selection.
                    if (this.devEnterCnt[j] == -1)
                    {
                        if (this.toolStripComboBoxDev.Text == this.StrAllDevices)
                        {
                            this.signalStrength.SetVisible(name, true);
                        }
                        this.devEnterCnt[j] = 0;
                    }
                    // Once any device passes 10 messages, every device is swept: devices with
                    // messages reset to 0, and devices with none since the last sweep become -1
                    // and are hidden. Example: A reaches 11 while B stayed at 0, so B turns -1 and
                    // disappears and A restarts at 0.
                    if (++this.devEnterCnt[j] > 10)
                    {
                        for (int i = 0; i < this.devEnterCnt.Length; ++i)
                        {
                            if (this.devEnterCnt[i] > 0)
                            {
                                this.devEnterCnt[i] = 0;
                            }
                            else if (this.devEnterCnt[i] == 0)
                            {
                                if (this.toolStripComboBoxDev.Text == this.StrAllDevices)
                                {
                                    this.signalStrength.SetVisible(this.toolStripComboBoxDev.Items[i].ToString(), false);
                                }
                                this.devEnterCnt[i] = -1;
                            }
                        }
                        this.devEnterCnt[j] = 0;
                    }
                    // Each satellite entry takes its id and SNR from Module1 by position, and
                    // InUse is true when that id appears in the array from Module1.ns.
                    int[] SVarr = Module1.ns(nmea);
                    int count = Module1.nw(nmea);
                    ssd = new CustomControls.SignalStrength.SignalStrengthData();
                    ssd.DevName = name;
                    ssd.SVDatas = new CustomControls.SignalStrength.SVData[count];
                    // PosFix is true for any GGA quality other than zero.
                    ssd.PosFix = Module1.nh(nmea) != (GGA.GGAQuality)0;
                    for (int i = 0; i < count; ++i)
                    {
                        int valsv = Module1.nx(nmea, i);
                        ssd.SVDatas[i] = new CustomControls.SignalStrength.SVData();
                        ssd.SVDatas[i].Svid = (UInt32)valsv;
                        ssd.SVDatas[i].SNR = (UInt32)Module1.oa(nmea, i);
                        ssd.SVDatas[i].InUse = Array.IndexOf<int>(SVarr, valsv) != -1;
                    }
                    // The all-devices view draws with no preferred order; otherwise this device is
                    // drawn in front when it is the selected one.
                    if (this.toolStripComboBoxDev.Text == this.StrAllDevices)
                    {
                        this.signalStrength.SetDrawOrder(null);
                    }
                    else
                    {
                        if (this.toolStripComboBoxDev.SelectedIndex == j)
                        {
                            this.signalStrength.SetDrawOrder(name);
                        }
                    }
                    // The second argument is true only when this device is on show, either in the
                    // all-devices view or as the selection.
                    this.signalStrength.UpdateDevData(ssd, this.toolStripComboBoxDev.Text == this.StrAllDevices
                        || this.toolStripComboBoxDev.SelectedIndex == j ? true : false);
                }
            }
        }

        public virtual unsafe void UpdateBinaryMsg(string name, byte* buf, Alteza.FUR_DATA* info)
        {
            FUR_PACKET_NAV_SVINFO * pnav;
            int j, k;
            CustomControls.SignalStrength.SignalStrengthData ssd;
            // Binary data is used only for the device named in the combo, so in the all-devices
            // view every binary message is dropped; only packet ID 21 is read, at info->Offset
            // within buf.
            if (name != this.toolStripComboBoxDev.Text)
                return;
            if (info->PacketID != 21)
                return;
            pnav = (FUR_PACKET_NAV_SVINFO *)(buf + info->Offset);
            k = pnav->count;
            ssd = new CustomControls.SignalStrength.SignalStrengthData();
            ssd.DevName = name;
            ssd.SVDatas = new CustomControls.SignalStrength.SVData[k];
            // PosFix starts false and the loop sets it true, so it ends true exactly when the
            // packet lists at least one satellite.
            ssd.PosFix = false;
            for (j = 0; j < k; ++j)
            {
                ssd.SVDatas[j] = new CustomControls.SignalStrength.SVData();
                ssd.SVDatas[j].Svid = pnav->info[j].svid;
                ssd.SVDatas[j].SNR = pnav->info[j].snr;
                // InUse comes from the flag bit with value 8 of each entry.
                ssd.SVDatas[j].InUse = (pnav->info[j].flags & 8) > 0 ? true : false;
                ssd.PosFix = true;
            }
            this.signalStrength.UpdateDevData(ssd, true);
        }

        public virtual unsafe System.Collections.ArrayList Configs
        {
            set
            {
                // One combo entry per device, in list order, and StrAllDevices last when there is
                // more than one; DeviceIndex then picks a device or, past the devices, all of them.
                CustomControls.SignalStrength.ConfigDevData[] cfg = new CustomControls.SignalStrength.ConfigDevData[value.Count];
                // Refilling the combo and replacing devEnterCnt with zeros resets all per-device
                // state, so a new configuration starts with every device visible and counted as
                // active.
                this.toolStripComboBoxDev.Items.Clear();
                for (int i = 0; i < cfg.Length; i++)
                {
                    DevConfigsWrapper item = (DevConfigsWrapper)value[i];
                    cfg[i] = new CustomControls.SignalStrength.ConfigDevData();
                    cfg[i].DevName = new string(item.devConfigs->Name.c_str());
                    cfg[i].Visible = true;
                    // The OR with -0x1000000 forces the alpha byte to 0xFF so the color is opaque;
                    // for example 0x00FF00 becomes 0xFF00FF00.
                    cfg[i].color = System.Drawing.Color.FromArgb(item.devConfigs->Color | -0x1000000);
                    this.toolStripComboBoxDev.Items.Add(cfg[i].DevName);
                }
                if (cfg.Length > 1)
                    this.toolStripComboBoxDev.Items.Add(this.StrAllDevices);
                this.devEnterCnt = new int[cfg.Length];
                this.signalStrength.Initialize(cfg);
                // Setting Text selects the matching entry, which runs the selection handler and
                // sets the caption; devEnterCnt and the control are set up first because that
                // handler reads them.
                if (this.DeviceIndex >= 0 && this.DeviceIndex < this.toolStripComboBoxDev.Items.Count)
                    this.toolStripComboBoxDev.Text = this.toolStripComboBoxDev.Items[this.DeviceIndex].ToString();
                else
                    this.Text = this.OriginalName;
            }
        }

        private void toolStripComboBoxDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            // In the all-devices view each device's visibility comes from devEnterCnt, so devices
            // marked -1 stay hidden until they send again.
            if (this.toolStripComboBoxDev.Text == this.StrAllDevices)
            {
                this.signalStrength.SetDrawOrder(null);
                for (int i = 0; i < this.devEnterCnt.Length; ++i)
                {
                    byte b = (byte)(this.devEnterCnt[i] >= 0 ? 1 : 0);
                    this.signalStrength.SetVisible(this.toolStripComboBoxDev.Items[i].ToString(), b != 0);
                }
                this.Text = this.StrAllDevices + " - " + this.OriginalName;
            }
            else
            {
                // Single-device view brings the chosen device to the front and hides the others.
                this.signalStrength.SetDrawOrder(this.toolStripComboBoxDev.Text);
                this.signalStrength.SetOneVisible(this.toolStripComboBoxDev.Text);
                this.Text = this.toolStripComboBoxDev.SelectedItem.ToString() + " - " + this.OriginalName;
            }
        }

        /// <summary>
        /// A plain stored value that nothing in this class reads.
        /// </summary>
        public virtual int Status    // implements ICommonMDI.Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Only the Configs setter reads this value, so changing it afterwards does not change the
        /// selection.
        /// </summary>
        public virtual int DeviceIndex     // implements ICommonMDI.DeviceIndex
        {
            get { return dIndex; }
            set { dIndex = value; }
        }
    }
}
