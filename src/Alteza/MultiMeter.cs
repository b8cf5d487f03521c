/*
 * Shows the speed of one device at a time on a speedometer dial, chosen from a drop-down of
 * configured devices. Assigning Configs rebuilds the per-device list and the combo items in the
 * same order, so a combo index is also an index into Data. UpdateNMEA stores each incoming speed
 * on the matching device and moves the dial only when that device is the selected one. A
 * context-menu item toggles the dial between km/h and m/s. Stored speeds are shown as they are in
 * km/h and divided by 3.6 for m/s.
 */
using System;
using std;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Alteza
{
    /// <summary>
    /// 时速表
    /// </summary>
    public class MultiMeter : Form, ICommonMDI
    {
        /// <summary>
        /// Per-device entry built by Configs. Speed holds the last value from UpdateNMEA, treated
        /// as km/h and divided by 3.6 only when the dial is in m/s.
        /// </summary>
        private class MultiMeterData
        {
            public String DevName;
            public Color DevColor;
            public double Speed;
        }

        private CustomControls.Speedometer speedometer;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDev;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxDev;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSpeedometer;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemKmToMs;
        private System.ComponentModel.IContainer components;

        private string OriginalName;               // 原始窗口名称
        /// <summary>
        /// Entries in the same order as the toolStripComboBoxDev items, because the selection
        /// handler indexes this list with the combo's SelectedIndex.
        /// </summary>
        private ArrayList Data;                    // MultiMeterData
        /// <summary>
        /// The entry whose speed drives the dial, or null when nothing is selected. UpdateNMEA
        /// ignores all input while it is null.
        /// </summary>
        private MultiMeterData curSelectedData;

        /// <summary>
        /// Mirrors speedometer.Unit so that a speed can be converted before it is handed to the
        /// dial.
        /// </summary>
        private CustomControls.Speedometer.SpeedUnit CurUnit;

        private int status;
        private int dIndex;

        /// <summary>
        /// CurUnit and OriginalName are read after InitializeComponent, so they hold the designer's
        /// km/h unit and the title taken from resources.
        /// </summary>
        public MultiMeter()
        {
            InitializeComponent();
            OriginalName = this.Text;
            Data = new ArrayList();
            this.CurUnit = speedometer.Unit;
            this.Status = (int)CommonTypes.STATUS_TYPE.STATUS_NONE;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The dial starts on a 0-300 km/h scale with ticks every 20. MaxSpeed is assigned before
        /// SpeedInterval, and that order matters because the interval setter clamps to the current
        /// maximum. The device toolbar is hidden at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiMeter));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelDev = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxDev = new System.Windows.Forms.ToolStripComboBox();
            this.speedometer = new CustomControls.Speedometer();
            this.contextMenuStripSpeedometer = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemKmToMs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStripSpeedometer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDev,
            this.toolStripComboBoxDev});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.TabStop = true;
            // 
            // toolStripLabelDev
            // 
            this.toolStripLabelDev.Name = "toolStripLabelDev";
            resources.ApplyResources(this.toolStripLabelDev, "toolStripLabelDev");
            // 
            // toolStripComboBoxDev
            // 
            this.toolStripComboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.toolStripComboBoxDev, "toolStripComboBoxDev");
            this.toolStripComboBoxDev.Name = "toolStripComboBoxDev";
            this.toolStripComboBoxDev.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxDev_SelectedIndexChanged);
            // 
            // speedometer
            // 
            this.speedometer.ContextMenuStrip = this.contextMenuStripSpeedometer;
            resources.ApplyResources(this.speedometer, "speedometer");
            this.speedometer.IntervalFontColor = System.Drawing.Color.Gold;
            this.speedometer.MarkerColor = System.Drawing.Color.SkyBlue;
            this.speedometer.MaxSpeed = ((uint)(300u));
            this.speedometer.MeterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.speedometer.Name = "speedometer";
            this.speedometer.PointerColor1 = System.Drawing.Color.OrangeRed;
            this.speedometer.PointerColor2 = System.Drawing.Color.Gold;
            this.speedometer.Speed = 0D;
            this.speedometer.SpeedFontColor = System.Drawing.Color.Yellow;
            this.speedometer.SpeedInterval = ((uint)(20u));
            this.speedometer.SpeedRegionBackColor = System.Drawing.Color.SteelBlue;
            this.speedometer.Unit = CustomControls.Speedometer.SpeedUnit.KmPerHour;
            // 
            // contextMenuStripSpeedometer
            // 
            this.contextMenuStripSpeedometer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemKmToMs});
            this.contextMenuStripSpeedometer.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStripSpeedometer, "contextMenuStripSpeedometer");
            // 
            // toolStripMenuItemKmToMs
            // 
            this.toolStripMenuItemKmToMs.Name = "toolStripMenuItemKmToMs";
            resources.ApplyResources(this.toolStripMenuItemKmToMs, "toolStripMenuItemKmToMs");
            this.toolStripMenuItemKmToMs.Click += new System.EventHandler(this.toolStripMenuItemKmToMs_Click);
            // 
            // MultiMeter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.speedometer);
            this.Controls.Add(this.toolStrip1);
            this.Name = "MultiMeter";
            this.ShowIcon = false;
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStripSpeedometer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
            this.toolStrip1.Visible = false;
        }
        #endregion

        /// <summary>
        /// Rereads the strings from resources. The title is rebuilt as the selected device name
        /// plus the reloaded base title, and each toolbar and context-menu item gets its resources
        /// again by its Name.
        /// </summary>
        public virtual void ReloadResource()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiMeter));
            this.OriginalName = resources.GetString("$this.Text");
            if (this.toolStripComboBoxDev.SelectedIndex >= 0 && this.curSelectedData != null)
                this.Text = this.curSelectedData.DevName + " - " + this.OriginalName;
            else
                this.Text = this.OriginalName;
            
            foreach (ToolStripItem tsi in toolStrip1.Items)
            {
                resources.ApplyResources(tsi, tsi.Name);
            }

            // The loop casts every context-menu entry to ToolStripMenuItem, so only menu items may
            // be added to that strip.
            foreach (ToolStripMenuItem tsmi in contextMenuStripSpeedometer.Items)
            {
                resources.ApplyResources(tsmi, tsmi.Name);
            }
        }

        /// <summary>
        /// Acts only when the RMC or VTG check holds and a device is selected; when both checks
        /// hold, the RMC reading is used. A name with no entry in Data is ignored. Speeds of
        /// unselected devices are still stored, so switching to one of them later shows its last
        /// value.
        /// </summary>
        public virtual unsafe void UpdateNMEA(string name, NMEA* nmea)
        {
            double speed;
            bool bRmc = Module1.ml(nmea, NMEA.MsgType.RMC);
            bool bVtg = Module1.ml(nmea, NMEA.MsgType.VTG);

            if ( bRmc || bVtg )
            {
                if (this.curSelectedData != null)
                {
                    MultiMeterData data = null;
                    // Takes the first entry whose DevName equals name, so with duplicate names the
                    // later entries never update.
                    foreach (MultiMeterData iter in this.Data)
                    {
                        if (iter.DevName == name)
                        {
                            data = iter;
                            break;
                        }
                    }
                    if (data != null)
                    {
                        if (true == bRmc)
                        {
                            speed = Module1.oh(nmea);
                        }
                        else
                        {
                            speed = Module1.ok(nmea);
                        }
               
                        data.Speed = speed;

                        // Reference comparison: only the selected entry moves the dial. For
                        // example, 72 for the selected device shows 72 in km/h mode and 20 in m/s
                        // mode.
                        if (this.curSelectedData == data)
                        {
                            if (this.CurUnit == CustomControls.Speedometer.SpeedUnit.KmPerHour)
                                speedometer.Speed = speed;
                            else
                                speedometer.Speed = speed / 3.6;
                        }
                    }
                }
            }
        }

        public virtual unsafe void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info)
        {

        }

        /// <summary>
        /// Write-only. Replacing the configuration discards all stored speeds. DeviceIndex should
        /// be set beforehand, because it picks the entry to select and must be below the new device
        /// count.
        /// </summary>
        public virtual unsafe ArrayList Configs
        {
            set
            {
                this.Data.Clear();
                MultiMeterData mData;

                IEnumerator iter = ArrayList.Synchronized(value).GetEnumerator();
                while (iter.MoveNext())
                {
                    DevConfigsWrapper dcw = (DevConfigsWrapper)iter.Current;
                    mData = new MultiMeterData();
                    // The name and the color are read from fixed byte offsets of the unmanaged
                    // config block, and these offsets must match that block's layout.
                    mData.DevName = new String(Module1.lk((std.af*)((byte*)dcw.devConfigs + 4)));
                    // Color.FromArgb(int) takes the 32-bit value as packed alpha, red, green and
                    // blue.
                    mData.DevColor = Color.FromArgb(*((int*)((byte*)dcw.devConfigs + 36)));
                    mData.Speed = 0.0F;

                    Data.Add(mData);
                }

                this.toolStripComboBoxDev.Items.Clear();
                if (this.Data.Count > 0)
                {
                    foreach (MultiMeterData iter1 in Data)
                    {
                        toolStripComboBoxDev.Items.Add(iter1.DevName);
                    }

                    // Setting Text on a DropDownList combo selects the matching item. That raises
                    // SelectedIndexChanged, which updates the dial and the title.
                    if (this.DeviceIndex >= 0)
                        this.toolStripComboBoxDev.Text = toolStripComboBoxDev.Items[this.DeviceIndex].ToString();
                }
                else
                {
                    // With no devices the handler is called directly. The cleared combo has index
                    // -1, so the handler drops the selection and restores the plain title.
                    this.toolStripComboBoxDev_SelectedIndexChanged(null, null);
                }

                // Resets the dial; the Speed setter animates the pointer down from its previous
                // position.
                speedometer.Speed = 0;
            }
        }

        /// <summary>
        /// Relies on Data and the combo items sharing their order; index -1 means no selection.
        /// </summary>
        private void toolStripComboBoxDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = this.toolStripComboBoxDev.SelectedIndex;
            if (index >= 0)
            {
                Object obj = Data[index];
                MultiMeterData data = (MultiMeterData)obj;
                curSelectedData = (MultiMeterData)data;
                if (this.CurUnit == CustomControls.Speedometer.SpeedUnit.KmPerHour)
                    speedometer.Speed = data.Speed;
                else
                    speedometer.Speed = data.Speed / 3.6;

                this.Text = curSelectedData.DevName + " - " + this.OriginalName;
            }
            else
            {
                this.curSelectedData = null;
                this.Text = this.OriginalName;
            }
        }

        /// <summary>
        /// Toggles between km/h on a 0-300 scale and m/s on a 0-80 scale. MaxSpeed is set first, so
        /// the Speed setter clamps against the new scale. Unit is set last because its setter
        /// clears the animation offset that the Speed setter just made, so the pointer jumps
        /// instead of sweeping; for example, 90 km/h becomes 25 m/s. With no selection, the old
        /// value stays, cut to 80 by the MaxSpeed setter. The interval of 20 is kept, so the m/s
        /// scale has 4 intervals and also gets half-interval labels.
        /// </summary>
        private void toolStripMenuItemKmToMs_Click(object sender, EventArgs e)
        {
            MultiMeterData data;
            if (this.CurUnit == CustomControls.Speedometer.SpeedUnit.KmPerHour)
            {
                this.CurUnit = CustomControls.Speedometer.SpeedUnit.MeterPerSecond;
                this.speedometer.MaxSpeed = 80;
                data = this.curSelectedData;
                if (data != null)
                {
                    speedometer.Speed = data.Speed / 3.6;
                }
                speedometer.Unit = this.CurUnit;
            }
            else
            {
                this.CurUnit = CustomControls.Speedometer.SpeedUnit.KmPerHour;
                this.speedometer.MaxSpeed = 300;
                data = this.curSelectedData;
                if (data != null)
                {
                    speedometer.Speed = data.Speed;
                }
                speedometer.Unit = this.CurUnit;
            }
        }

        #region ICommonMDI Members

        public virtual int Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Index of the device to select on the next Configs assignment. Configs uses it directly
        /// as an item index.
        /// </summary>
        public virtual int DeviceIndex
        {
            get { return this.dIndex; }
            set { dIndex = value; }
        }

        #endregion

        #region Dispose Unmanaged Resources
        /// <summary>
        /// Disposes the designer container, which owns the context menu. The base Form's Dispose
        /// sits in finally, so it runs even if disposing the container throws.
        /// </summary>
        protected override void Dispose(bool wantDispose)
        {
            try
            {
                if (wantDispose)
                {
                    if (this.components != null)
                        this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(wantDispose);
            }
        }
        #endregion
    }
}
