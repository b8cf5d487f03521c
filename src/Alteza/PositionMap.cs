/*
 * Shows the positions reported by several configured devices on one map control, one series per
 * device, and lets a toolbar act on the device picked in a combo box. The Configs setter rebuilds
 * the per-device list, the map series and the combo box items together, so that a combo index, a
 * list index and a series key all point to the same device. UpdateNMEA turns each parsed sentence
 * set into one point and appends it to the series named by its caller. The selection handler then
 * keeps the window title and the toggle buttons in step with the selected series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Alteza
{
    /// <summary>
    /// MDI child window that holds the map control and a toolbar.
    /// </summary>
    public class PositionMap : Form, ICommonMDI
    {
        /// <summary>
        /// Per-device display data, stored in Data at the same index as the device's combo box
        /// item.
        /// </summary>
        private class PositionMapData
        {
            public string DevName;
            public string DevBrand;
            public System.Drawing.Color DevColor;
            public System.Drawing.Image DevLogo;
            public PositionMapData() { }
        };
        private CustomControls.PositionMap positionMapCtl;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDev;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxDev;
        private System.Windows.Forms.ToolStripButton toolStripButtonCleanData;
        private System.Windows.Forms.ToolStripButton toolStripButtonShowHide;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonSettings;
        private System.Windows.Forms.ToolStripButton toolStripButtonDevAverage;
        private System.Windows.Forms.ToolStripButton toolStripButtonAllAverage;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearAll;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Localized base title read from the "$this.Text" resource; the selected device's name is
        /// put in front of it.
        /// </summary>
        private string OriginalName;
        /// <summary>
        /// Entry from Data for the current combo selection, or null when nothing is selected.
        /// </summary>
        private PositionMapData curSelectedData;
        /// <summary>
        /// PositionMapData entries in the same order as the combo box items, so a SelectedIndex can
        /// be used directly as an index here.
        /// </summary>
        private System.Collections.ArrayList Data;
        private int status;
        /// <summary>
        /// Combo index to reselect after Configs rebuilds the list; -1 leaves nothing selected.
        /// </summary>
        private int dIndex;

        #region Properties
        public virtual int Status { get { return status; } set { status = value; } }
        public virtual int DeviceIndex { get { return dIndex; } set { dIndex = value; } }
        #endregion

        #region Constructors
        public PositionMap()
        {
            // Must run first, because ReloadResource and the next line read controls that it
            // creates.
            InitializeComponent();
            // Brings the toggle button into line with the control's initial ShowAverage, which the
            // designer sets to false.
            toolStripButtonAllAverage.Checked = positionMapCtl.ShowAverage;
            this.Status = 6;
            // No device is selected yet, so this sets the title to the plain localized name.
            this.ReloadResource();
            // Configs and the selection handler read Data, so it has to exist before either runs.
            Data = new System.Collections.ArrayList();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Re-reads the form's resources and applies them to each toolbar item by its Name, so
        /// changing the UI culture and calling this updates the title and the item texts in place.
        /// </summary>
        public virtual void ReloadResource()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            OriginalName = resources.GetString("$this.Text");
            PositionMapData cData = this.curSelectedData;
            // The device prefix is used only while the combo has a selection and curSelectedData
            // is set.
            if (toolStripComboBoxDev.SelectedIndex >= 0 && cData != null)
            {
                this.Text = cData.DevName + " - " + OriginalName;
            }
            else
            {
                this.Text = OriginalName;
            }
            foreach (ToolStripItem item in toolStrip.Items)
            {
                resources.ApplyResources(item, item.Name);
            }
        }

        /// <summary>
        /// Adds at most one point per call to the series whose key is name, which must match a
        /// device name added by Configs.
        /// </summary>
        public virtual unsafe void UpdateNMEA(System.String name, NMEA* nmea)
        {
            CustomControls.PositionMap.Position pos;
            bool bGGAOK, bRMCOK;
            bool bGGA = nmea->IsTypeValid(NMEA.MsgType.GGA);
            bool bGNS = nmea->IsTypeValid(NMEA.MsgType.GNS);
            bool bRMC = nmea->IsTypeValid(NMEA.MsgType.RMC);
            // Nothing is plotted unless at least one of the GGA, GNS or RMC sentences is valid.
            if ((bGGA == true) ||
                (bGNS == true) ||
                (bRMC == true))
            {
                GGA.GGAQuality gQuality;
                RMC.RMCQuality rQuality;
                gQuality = ((GGA)(*nmea->gga)).Quality;
                // A nonzero GGA quality or a nonzero RMC status counts as a usable fix, and one of
                // them is needed to go on.
                bGGAOK = gQuality != 0 ? true : false;
                rQuality = ((RMC)(*nmea->rmc)).Status;
                bRMCOK = rQuality != 0 ? true : false;
                if (bGGAOK == true || bRMCOK == true)
                {
                    pos = new CustomControls.PositionMap.Position();
                    // GGA is preferred because it is the only source here with a height. Height is
                    // the antenna altitude plus the geoidal separation, so 120.5 and -30.2 give
                    // 90.3.
                    if (bGGA == true && bGGAOK == true)
                    {
                        pos.Latitude = ((GGA)(*nmea->gga)).Latitude;
                        pos.Longitude = ((GGA)(*nmea->gga)).Longitude;
                        pos.Height = ((GGA)(*nmea->gga)).AntennaAltitude +
                                        ((GGA)(*nmea->gga)).GeoidalSeparation;
                    }
                    else
                    {
                        // RMC and GNS give no height, so points from them are plotted at 0.
                        pos.Height = 0;
                        if (bRMC == true && bRMCOK == true)
                        {
                            pos.Latitude = ((RMC)(*nmea->rmc)).Latitude;
                            pos.Longitude = ((RMC)(*nmea->rmc)).Longitude;
                        }
                        else if (bGNS == true)
                        {
                            // GNS is used only when a fix flag is set but neither GGA nor RMC
                            // qualifies for its own branch.
                            pos.Latitude = ((GNS)(*nmea->gns)).Latitude;
                            pos.Longitude = ((GNS)(*nmea->gns)).Longitude;
                        }
                        else
                        {
                            // No source qualified, so no point is added.
                            return;
                        }
                    }
                    positionMapCtl.SeriesAddPoints(name, pos);
                }
            }
        }

        public virtual unsafe void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info)
        {
            return;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Replaces the whole device list: it clears Data, every map series and the combo items,
        /// then adds one series and one entry for each item in the given list.
        /// </summary>
        public virtual unsafe System.Collections.ArrayList Configs
        {
            set
            {
                Data.Clear();
                positionMapCtl.RemoveAllSeries();
                toolStripComboBoxDev.Items.Clear();

                // Iterates over a synchronized wrapper of the supplied list.
                foreach (DevConfigsWrapper item in System.Collections.ArrayList.Synchronized(value))
                {
                    // The series key is the device name, which is also the combo item text that
                    // later handlers use to find the series.
                    string key = new string(item.devConfigs->Name.c_str());
                    PositionMapData data = new PositionMapData();
                    data.DevName = new string(item.devConfigs->Name.c_str());
                    data.DevBrand = item.GetBrandName();
                    // OR-ing with the alpha mask forces the stored color to be opaque, so
                    // 0x00336699 becomes 0xFF336699. The map series gets the raw value unchanged.
                    var c1 = System.Drawing.Color.FromArgb(item.devConfigs->Color | -0x1000000);
                    data.DevColor = c1;
                    var c2 = System.Drawing.Color.FromArgb(item.devConfigs->Color);
                    positionMapCtl.AddSeries(key, c2);
                    Data.Add(data);
                }

                #region Add ComboBox Item
                toolStripComboBoxDev.Items.Clear();
                if (Data.Count > 0)
                {
                    foreach (PositionMapData item in Data)
                    {
                        toolStripComboBoxDev.Items.Add(item.DevName);
                    }
                    // DeviceIndex must be below Data.Count; -1 selects nothing. Setting Text on a
                    // DropDownList selects the first item with that text, which raises
                    // SelectedIndexChanged.
                    if (this.DeviceIndex >= 0)
                    {
                        this.toolStripComboBoxDev.Text = this.toolStripComboBoxDev.Items[this.DeviceIndex].ToString();
                    }
                }
                else
                {
                    // With no devices there is nothing to select, so the handler is called
                    // directly to clear curSelectedData and reset the title.
                    this.toolStripComboBoxDev_SelectedIndexChanged(null, null);
                }
                #endregion
            }
        }
        #endregion

        #region ToolStripItem Events
        /// <summary>
        /// Relies on combo item i matching Data[i]. It refreshes the title and reads the series'
        /// visibility and average state back into the two toggle buttons.
        /// </summary>
        private void toolStripComboBoxDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            int cIndex = this.toolStripComboBoxDev.SelectedIndex;
            if (cIndex >= 0)
            {
                this.curSelectedData = (PositionMapData)Data[cIndex];
                string key = this.toolStripComboBoxDev.SelectedItem.ToString();
                this.Text = curSelectedData.DevName + " - " + OriginalName;
                toolStripButtonShowHide.Checked = positionMapCtl.GetSeriesVisible(key);
                toolStripButtonDevAverage.Checked = positionMapCtl.GetSeriesShowAverage(key);
            }
            else
            {
                this.curSelectedData = null;
                this.Text = OriginalName;
            }
        }

        /// <summary>
        /// Does nothing without a selected device. The same applies to the next two handlers.
        /// </summary>
        private void toolStripButtonShowHide_Click(object sender, EventArgs e)
        {
            if (this.toolStripComboBoxDev.SelectedItem == null)
            {
                return;
            }
            string key = this.toolStripComboBoxDev.SelectedItem.ToString();
            // The buttons don't use CheckOnClick, so the handler flips Checked itself and then
            // applies the new state to the series.
            bool chk = !toolStripButtonShowHide.Checked;
            toolStripButtonShowHide.Checked = chk;
            positionMapCtl.SetSeriesVisible(key, chk);
        }

        private void toolStripButtonDevAverage_Click(object sender, EventArgs e)
        {
            if (this.toolStripComboBoxDev.SelectedItem == null)
            {
                return;
            }
            string key = this.toolStripComboBoxDev.SelectedItem.ToString();
            bool chk = !toolStripButtonDevAverage.Checked;
            toolStripButtonDevAverage.Checked = chk;
            positionMapCtl.SetSeriesShowAverage(key, chk);
        }

        private void toolStripButtonCleanData_Click(object sender, EventArgs e)
        {
            if (this.toolStripComboBoxDev.SelectedItem == null)
            {
                return;
            }
            string key = this.toolStripComboBoxDev.SelectedItem.ToString();
            positionMapCtl.ClearSeriesData(key);
        }

        /// <summary>
        /// Unlike the per-device buttons, this one acts on the whole control and needs no
        /// selection.
        /// </summary>
        private void toolStripButtonAllAverage_Click(object sender, EventArgs e)
        {
            bool chk = !toolStripButtonAllAverage.Checked;
            toolStripButtonAllAverage.Checked = chk;
            positionMapCtl.ShowAverage = chk;
        }

        /// <summary>
        /// Clears the points of every series, but the series and the device list stay in place.
        /// </summary>
        private void toolStripButtonClearAll_Click(object sender, EventArgs e)
        {
            positionMapCtl.ClearAllSeriesData();
        }

        private void toolStripButtonSettings_Click(object sender, EventArgs e)
        {
            // The dialog edits positionMapCtl directly and is shown modally with this form as its
            // owner.
            PositionMapSetting setting = new PositionMapSetting(positionMapCtl);
            setting.ShowDialog(this);
        }
        #endregion

        /// <summary>
        /// 清除所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base disposal still runs if disposing the components
            // throws.
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionMap));
			this.positionMapCtl = new CustomControls.PositionMap();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelDev = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxDev = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripButtonShowHide = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDevAverage = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonCleanData = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonSettings = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAllAverage = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonClearAll = new System.Windows.Forms.ToolStripButton();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// positionMapCtl
			// 
			this.positionMapCtl.CenterAt = CustomControls.PositionMap.CenterPosition.Average;
			this.positionMapCtl.CenterHeight = 50D;
			this.positionMapCtl.CenterLatitude = 0D;
			this.positionMapCtl.CenterLongitude = 0D;
			resources.ApplyResources(this.positionMapCtl, "positionMapCtl");
			this.positionMapCtl.HeightRange = 50D;
			this.positionMapCtl.HorizontalRange = 1000.0000000000001D;
			this.positionMapCtl.Name = "positionMapCtl";
			this.positionMapCtl.Range = CustomControls.PositionMap.ViewRange.Auto;
			this.positionMapCtl.ShowAverage = false;
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDev,
            this.toolStripComboBoxDev,
            this.toolStripButtonShowHide,
            this.toolStripButtonDevAverage,
            this.toolStripButtonCleanData,
            this.toolStripSeparator1,
            this.toolStripButtonSettings,
            this.toolStripButtonAllAverage,
            this.toolStripButtonClearAll});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			// 
			// toolStripLabelDev
			// 
			this.toolStripLabelDev.Name = "toolStripLabelDev";
			resources.ApplyResources(this.toolStripLabelDev, "toolStripLabelDev");
			// 
			// toolStripComboBoxDev
			// 
			this.toolStripComboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBoxDev.Name = "toolStripComboBoxDev";
			resources.ApplyResources(this.toolStripComboBoxDev, "toolStripComboBoxDev");
			this.toolStripComboBoxDev.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxDev_SelectedIndexChanged);
			// 
			// toolStripButtonShowHide
			// 
			this.toolStripButtonShowHide.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonShowHide, "toolStripButtonShowHide");
			this.toolStripButtonShowHide.Name = "toolStripButtonShowHide";
			this.toolStripButtonShowHide.Click += new System.EventHandler(this.toolStripButtonShowHide_Click);
			// 
			// toolStripButtonDevAverage
			// 
			this.toolStripButtonDevAverage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonDevAverage, "toolStripButtonDevAverage");
			this.toolStripButtonDevAverage.Name = "toolStripButtonDevAverage";
			this.toolStripButtonDevAverage.Click += new System.EventHandler(this.toolStripButtonDevAverage_Click);
			// 
			// toolStripButtonCleanData
			// 
			this.toolStripButtonCleanData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonCleanData, "toolStripButtonCleanData");
			this.toolStripButtonCleanData.Name = "toolStripButtonCleanData";
			this.toolStripButtonCleanData.Click += new System.EventHandler(this.toolStripButtonCleanData_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonSettings
			// 
			this.toolStripButtonSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.toolStripButtonSettings, "toolStripButtonSettings");
			this.toolStripButtonSettings.Name = "toolStripButtonSettings";
			this.toolStripButtonSettings.Click += new System.EventHandler(this.toolStripButtonSettings_Click);
			// 
			// toolStripButtonAllAverage
			// 
			this.toolStripButtonAllAverage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAllAverage, "toolStripButtonAllAverage");
			this.toolStripButtonAllAverage.Name = "toolStripButtonAllAverage";
			this.toolStripButtonAllAverage.Click += new System.EventHandler(this.toolStripButtonAllAverage_Click);
			// 
			// toolStripButtonClearAll
			// 
			this.toolStripButtonClearAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonClearAll, "toolStripButtonClearAll");
			this.toolStripButtonClearAll.Name = "toolStripButtonClearAll";
			this.toolStripButtonClearAll.Click += new System.EventHandler(this.toolStripButtonClearAll_Click);
			// 
			// PositionMap
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.positionMapCtl);
			this.Controls.Add(this.toolStrip);
			this.Name = "PositionMap";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
            this.toolStripComboBoxDev.Visible = false;
            this.toolStripLabelDev.Visible = false;
            this.ShowIcon = false;
        }
        #endregion
    }
}
