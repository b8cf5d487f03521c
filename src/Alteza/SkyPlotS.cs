/*
 * Shows a sky plot of satellite positions for one of several devices, picked from a toolbar combo
 * box. Assigning Configs builds one SkyplotData entry per device and fills the combo in the same
 * order. UpdateNMEA and UpdateBinaryMsg then refill an entry's satellite list from incoming
 * messages. The plot is redrawn only for the entry that is currently selected. A context menu
 * toggles the elevation markers, the azimuth markers and the compass rotation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

using CustomControls;

#pragma warning disable 1591

namespace Alteza
{
  public class SkyPlotS : Form, ICommonMDI
  {
       
    private ToolStrip toolStrip;

    private ToolStripComboBox toolStripComboBoxDev;

    private ToolStripLabel toolStripLabelDevice;

    private SkyPlotControl skyPlotControl;

    private ContextMenuStrip contextMenuStrip;

    private ToolStripMenuItem compassToolStripMenuItem;

    private ToolStripMenuItem showElevationToolStripMenuItem;

    private ToolStripMenuItem showAzimuthToolStripMenuItem;

    private IContainer components;

    /// <summary>
    /// Untranslated window title. Reloaded in ReloadResource, and the selected device name is put
    /// in front of it.
    /// </summary>
    private string OriginalName;

    /// <summary>
    /// Holds one SkyplotData per configured device, in the same order as the combo items. The
    /// selection handler depends on this, because it indexes Data with the combo's SelectedIndex.
    /// </summary>
    private ArrayList Data;

    /// <summary>
    /// The entry shown on the plot, or null when nothing is selected. Every update path checks this
    /// before touching the plot.
    /// </summary>
    private SkyplotData curSelectedData;

    /// <summary>
    /// Mirrors the compass menu item's check state; UpdateUI reads it to decide whether to apply
    /// the stored rotation.
    /// </summary>
    private bool EnableCompassFunction;

    private int status;

    private int dIndex;

    public SkyPlotS()
    {
      // Stays false if InitializeComponent or any later step throws, so the finally block disposes
      // the half-built form before the exception leaves.
      bool flag = false;
      try
      {
        InitializeComponent();
        OriginalName = Text;
        Data = new ArrayList();
        EnableCompassFunction = compassToolStripMenuItem.Checked;
        Status = 3;
        flag = true;
      }
      finally
      {
        if (!flag) {
          base.Dispose(true);
        }
      }
    }

    /// <summary>
    /// Frees the designer container, which owns the context menu strip.
    /// </summary>
    private void DisposeComponents()
    {
      if ((components != null))
      {
        components.Dispose();
      }
    }

    private void InitializeComponent()
    {
      components = new Container();
      var componentResourceManager = new ComponentResourceManager(typeof(SkyPlotS));
      toolStrip = new ToolStrip();
      toolStripLabelDevice = new ToolStripLabel();
      toolStripComboBoxDev = new ToolStripComboBox();
      skyPlotControl = new SkyPlotControl();
      contextMenuStrip = new ContextMenuStrip(components);
      showElevationToolStripMenuItem = new ToolStripMenuItem();
      showAzimuthToolStripMenuItem = new ToolStripMenuItem();
      compassToolStripMenuItem = new ToolStripMenuItem();
      toolStrip.SuspendLayout();
      contextMenuStrip.SuspendLayout();
      SuspendLayout();
      toolStrip.Items.AddRange(new ToolStripItem[]
      {
        toolStripLabelDevice,
        toolStripComboBoxDev
      });
      componentResourceManager.ApplyResources(toolStrip, "toolStrip");
      toolStrip.Name = "toolStrip";
      toolStrip.TabStop = true;
      toolStripLabelDevice.Name = "toolStripLabelDevice";
      componentResourceManager.ApplyResources(toolStripLabelDevice, "toolStripLabelDevice");
      toolStripComboBoxDev.DropDownStyle = ComboBoxStyle.DropDownList;
      toolStripComboBoxDev.DropDownWidth = 121;
      componentResourceManager.ApplyResources(toolStripComboBoxDev, "toolStripComboBoxDev");
      toolStripComboBoxDev.Name = "toolStripComboBoxDev";
      EventHandler eventHandler = toolStripComboBoxDev_SelectedIndexChanged;
      toolStripComboBoxDev.SelectedIndexChanged += eventHandler;
      var color = Color.White;
      skyPlotControl.ActiveSatColor = color;
      skyPlotControl.AzimuthInterval = 15;
      var controlText = SystemColors.ControlText;
      skyPlotControl.BackColor = controlText;
      skyPlotControl.BorderStyle = BorderStyle.Fixed3D;
      skyPlotControl.ContextMenuStrip = contextMenuStrip;
      componentResourceManager.ApplyResources(skyPlotControl, "skyPlotControl");
      skyPlotControl.ElevationInterval = 10;
      var black = Color.Black;
      skyPlotControl.GraphBackColor = black;
      var gray = Color.Gray;
      skyPlotControl.GraphLineColor = gray;
      var lightGray = Color.LightGray;
      skyPlotControl.GraphValueColor = lightGray;
      skyPlotControl.HighlightNorth = true;
      var red = Color.Red;
      skyPlotControl.HighlightNorthColor = red;
      var gray2 = Color.Gray;
      skyPlotControl.InactiveSatColor = gray2;
      skyPlotControl.Name = "skyPlotControl";
      skyPlotControl.Rotation = 0.0;
      skyPlotControl.ShowAzimuthMarkers = true;
      skyPlotControl.ShowElevationMarkers = true;
      contextMenuStrip.Items.AddRange(new ToolStripItem[]
      {
        showElevationToolStripMenuItem,
        showAzimuthToolStripMenuItem,
        compassToolStripMenuItem
      });
      contextMenuStrip.Name = "contextMenuStrip";
      componentResourceManager.ApplyResources(contextMenuStrip, "contextMenuStrip");
      showElevationToolStripMenuItem.Checked = true;
      showElevationToolStripMenuItem.CheckOnClick = true;
      showElevationToolStripMenuItem.CheckState = CheckState.Checked;
      showElevationToolStripMenuItem.Name = "showElevationToolStripMenuItem";
      componentResourceManager.ApplyResources(showElevationToolStripMenuItem, "showElevationToolStripMenuItem");
      var obj2 = showElevationToolStripMenuItem;
      EventHandler eventHandler2 = showElevationToolStripMenuItem_CheckStateChanged;
      obj2.CheckStateChanged += eventHandler2;
      showAzimuthToolStripMenuItem.Checked = true;
      showAzimuthToolStripMenuItem.CheckOnClick = true;
      showAzimuthToolStripMenuItem.CheckState = CheckState.Checked;
      showAzimuthToolStripMenuItem.Name = "showAzimuthToolStripMenuItem";
      componentResourceManager.ApplyResources(showAzimuthToolStripMenuItem, "showAzimuthToolStripMenuItem");
      var obj3 = showAzimuthToolStripMenuItem;
      EventHandler eventHandler3 = showAzimuthToolStripMenuItem_CheckStateChanged;
      obj3.CheckStateChanged += eventHandler3;
      compassToolStripMenuItem.Checked = true;
      compassToolStripMenuItem.CheckOnClick = true;
      compassToolStripMenuItem.CheckState = CheckState.Checked;
      compassToolStripMenuItem.Name = "compassToolStripMenuItem";
      componentResourceManager.ApplyResources(compassToolStripMenuItem, "compassToolStripMenuItem");
      var obj4 = compassToolStripMenuItem;
      EventHandler eventHandler4 = compassToolStripMenuItem_CheckStateChanged;
      obj4.CheckStateChanged += eventHandler4;
      componentResourceManager.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(skyPlotControl);
      Controls.Add(toolStrip);
      Name = "SkyPlotS";
      ShowIcon = false;
      toolStrip.ResumeLayout(false);
      toolStrip.PerformLayout();
      toolStrip.Visible = false;
      contextMenuStrip.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Rebuilds the plot from one entry. Lock and Resume wrap the work so the control redraws once,
    /// not after every Add. Rotation is left alone while the compass is off, so the zero set by the
    /// compass handler stays.
    /// </summary>
    private void UpdateUI(SkyplotData data)
    {
      skyPlotControl.LockScreenUpdate();
      skyPlotControl.ClearData();
      foreach (SkyPlotControl.SatellitePosData satellitePosData in data.SatData)
      {
        skyPlotControl.Add(satellitePosData.svid, satellitePosData.Azi, satellitePosData.Elev, satellitePosData.InUse);
      }
      if (EnableCompassFunction)
      {
        skyPlotControl.Rotation = data.Rotation;
      }
      skyPlotControl.ResumeScreenUpdate();
    }

    /// <summary>
    /// Re-reads localized strings after a language change. It restores the title, with the device
    /// prefix kept when a device is selected, and reapplies resources to each toolbar item and menu
    /// item by its Name.
    /// </summary>
    public virtual void ReloadResource()
    {
      IEnumerator enumerator2;
      var componentResourceManager = new ComponentResourceManager(typeof(SkyPlotS));
      OriginalName = componentResourceManager.GetString("$this.Text");
      if ((toolStripComboBoxDev.SelectedIndex >= 0))
      {
        Text = curSelectedData.DevName + " - " + OriginalName;
      }
      else
      {
        Text = OriginalName;
      }
      var enumerator = toolStrip.Items.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          var toolStripItem = (ToolStripItem)enumerator.Current;
          componentResourceManager.ApplyResources(toolStripItem, toolStripItem.Name);
        }
      }
      finally
      {
        if ((enumerator is IDisposable))
        {
          ((IDisposable)enumerator).Dispose();
        }
      }
      enumerator2 = contextMenuStrip.Items.GetEnumerator();
      try
      {
        while (enumerator2.MoveNext())
        {
          // The cast works because the context menu holds only the three menu items added in
          // InitializeComponent.
          var toolStripMenuItem = (ToolStripMenuItem)enumerator2.Current;
          componentResourceManager.ApplyResources(toolStripMenuItem, toolStripMenuItem.Name);
        }
      }
      finally
      {
        if ((enumerator2 is IDisposable))
        {
          ((IDisposable)enumerator2).Dispose();
        }
      }
    }

    /// <summary>
    /// Acts only on the four message types checked below. The entry is matched by device name, so
    /// devices that are not shown still get their stored data refreshed. Only the selected one is
    /// redrawn.
    /// </summary>
    public virtual unsafe void UpdateNMEA(string name, NMEA* nmea)
    {
      SkyplotData skyplotData = null;
      var flag = Module1.ml(nmea, NMEA.MsgType.GPGSV);
      var flag2 = Module1.ml(nmea, NMEA.MsgType.BDGSV);
      var flag3 = Module1.ml(nmea, NMEA.MsgType.GPRMC);
      var flag4 = Module1.ml(nmea, NMEA.MsgType.GPVTG);
      if ((flag || flag2 || flag3 || flag4))
      {
        if ((curSelectedData != null))
        {
          var enumerator = Data.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              var skyplotData2 = (SkyplotData)enumerator.Current;
              if (skyplotData2.DevName == name)
              {
                skyplotData = skyplotData2;
                break;
              }
            }
          }
          finally
          {
            if ((enumerator as IDisposable) != null)
            {
              ((IDisposable)enumerator).Dispose();
            }
          }
          if (skyplotData != null)
          {
            if ((flag || flag2))
            {
              var num = Module1.nw(nmea);
              int[] array = Module1.ns(nmea);
              // The old list is cleared first, so satellites missing from this message leave the
              // plot.
              skyplotData.SatData.Clear();
              var num2 = 0;
              if ((num2 < num))
              {
                int i;
                do
                {
                  int num3 = Module1.nx(nmea, num2);
                  var satellitePosData = new SkyPlotControl.SatellitePosData();
                  satellitePosData.svid = (uint)Module1.nx(nmea, num2);
                  satellitePosData.Azi = Module1.nz(nmea, num2);
                  satellitePosData.Elev = Module1.ny(nmea, num2);
                  int num4;
                  // A satellite counts as in use when its value appears in array. For example,
                  // with array {3, 7}, a value of 7 marks it in use and 12 does not.
                  if ((Array.IndexOf(array, num3) == -1))
                  {
                    num4 = 0;
                  }
                  else
                  {
                    num4 = 1;
                  }
                  i = num4;
                  satellitePosData.InUse = i != 0;
                  skyplotData.SatData.Add(satellitePosData);
                  num2++;
                } while (num2 < num);
              }
            }
            // Rotation turns the plot so the heading points up. A heading of 90.4 gives
            // Math.Round(269.6) = 270. A heading of exactly 0 is skipped, so the previous rotation
            // stays.
            if (flag3 || flag4)
            {
              double heading;
              if (flag3)
              {
                heading = Module1.oi(nmea);
              }
              else
              {
                heading = Module1.oj(nmea);
              }
              if (heading != 0.0)
              {
                skyplotData.Rotation = Math.Round(360.0 - heading);
              }
            }
            var obj = curSelectedData;
            if (obj == skyplotData)
            {
              UpdateUI(skyplotData);
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles binary messages only for the device named in the combo, and only when the int at
    /// info+4 equals 21. The int at info+8 is an offset into buf where the packet starts.
    /// </summary>
    public virtual unsafe void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info)
    {
      if ((name == toolStripComboBoxDev.Text) && *(int*)((byte*)info + 4) == 21 && curSelectedData != null)
      {
        SkyplotData skyplotData = null;
        var enumerator = Data.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            var skyplotData2 = (SkyplotData)enumerator.Current;
            if (skyplotData2.DevName == name)
            {
              skyplotData = skyplotData2;
              break;
            }
          }
        }
        finally
        {
          if ((enumerator as IDisposable) != null)
          {
            ((IDisposable)enumerator).Dispose();
          }
        }
        var ptr = (FUR_PACKET_NAV_SVINFO*)(buf + *(int*)((byte*)info + 8));
        // The record count is read at packet offset 4. Records start at offset 14 and are 24 bytes
        // apart, so record 2 starts at 14 + 48 = 62. Each field is read at a fixed offset around
        // that start.
        var num = *(int*)((byte*)ptr + 4);
        skyplotData.SatData.Clear();
        for (var i = 0; i < num; i++)
        {
          var ptr2 = (FUR_PACKET_NAV_SVINFO*)((byte*)ptr + 14 + i * 24);
          var satellitePosData = new SkyPlotControl.SatellitePosData();
          satellitePosData.svid = *((byte*)ptr2 - 5);
          satellitePosData.Azi = *(short*)ptr2;
          satellitePosData.Elev = *((sbyte*)ptr2 - 1);
          int num2;
          // Bit 8 of the byte four before the record pointer sets InUse; any other bits are
          // ignored.
          if ((*((sbyte*)ptr2 - 4) & 8) > 0)
          {
            num2 = 1;
          }
          else
          {
            num2 = 0;
          }
          satellitePosData.InUse = num2 != 0;
          skyplotData.SatData.Add(satellitePosData);
        }
        UpdateUI(skyplotData);
      }
    }

    /// <summary>
    /// Rebuilds all device entries from native configs. Each name and color is read at a fixed
    /// offset from devConfigs, and rotation starts at zero with an empty list. The previous entries
    /// and their satellite data are dropped.
    /// </summary>
    public virtual unsafe ArrayList Configs
    {
      set
      {
        Data.Clear();
        var enumerator = ArrayList.Synchronized(value).GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            var devConfigsWrapper = (DevConfigsWrapper)enumerator.Current;
            var skyplotData = new SkyplotData();
            skyplotData.DevName = new string(Module1.lk((std.af*)((byte*)devConfigsWrapper.devConfigs + 4)));
            var color = Color.FromArgb(*(int*)((byte*)devConfigsWrapper.devConfigs + 36));
            skyplotData.DevColor = color;
            skyplotData.Rotation = 0.0;
            skyplotData.SatData = new ArrayList();
            Data.Add(skyplotData);
          }
        }
        finally
        {
          if ((enumerator as IDisposable) != null)
          {
            ((IDisposable)enumerator).Dispose();
          }
        }
        toolStripComboBoxDev.Items.Clear();
        if (Data.Count > 0)
        {
          IEnumerator enumerator2 = Data.GetEnumerator();
          try
          {
            while (enumerator2.MoveNext())
            {
              var skyplotData2 = (SkyplotData)enumerator2.Current;
              toolStripComboBoxDev.Items.Add(skyplotData2.DevName);
            }
          }
          finally
          {
            if ((enumerator2 as IDisposable) != null)
            {
              ((IDisposable)enumerator2).Dispose();
            }
          }
          // Setting Text on the drop-down list selects the matching item. That selection runs the
          // handler, which sets curSelectedData, the colors and the title.
          if ((DeviceIndex >= 0))
          {
            toolStripComboBoxDev.Text = toolStripComboBoxDev.Items[DeviceIndex].ToString();
          }
        }
        else
        {
          // With no devices, calling the handler directly clears curSelectedData and restores the
          // plain title.
          toolStripComboBoxDev_SelectedIndexChanged(null, null);
        }
        skyPlotControl.Rotation = 0.0;
      }
    }

    /// <summary>
    /// Active satellites are drawn in the device color. Inactive ones use the same color at alpha
    /// 80 out of 255, so they look dimmed. The plot is then redrawn and the title shows the device
    /// name.
    /// </summary>
    private void toolStripComboBoxDev_SelectedIndexChanged(object sender, EventArgs e)
    {
      unchecked
      {
        var selectedIndex = toolStripComboBoxDev.SelectedIndex;
        if (selectedIndex >= 0)
        {
          var data = Data[selectedIndex];
          curSelectedData = (SkyplotData)data;
          skyPlotControl.ActiveSatColor = ((SkyplotData)data).DevColor;
          var color = Color.FromArgb(80, curSelectedData.DevColor);
          skyPlotControl.InactiveSatColor = color;
          UpdateUI(curSelectedData);
          Text = curSelectedData.DevName + " - " + OriginalName;
        }
        else
        {
          curSelectedData = null;
          Text = OriginalName;
        }
      }
    }

    /// <summary>
    /// Turning the compass on applies the selected entry's stored rotation at once. Turning it off,
    /// or having no selection, resets the rotation to zero. North highlighting follows the same
    /// state.
    /// </summary>
    private void compassToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
    {
      unchecked
      {
        var enableCompassFunction = (byte)
          (compassToolStripMenuItem.Checked ? 1 : 0) != 0;
        EnableCompassFunction = enableCompassFunction;
        if (enableCompassFunction && curSelectedData != null)
        {
          skyPlotControl.Rotation = curSelectedData.Rotation;
        }
        else
        {
          skyPlotControl.Rotation = 0.0;
        }
        skyPlotControl.HighlightNorth = EnableCompassFunction;
      }
    }

    private void showElevationToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
    {
      skyPlotControl.ShowElevationMarkers = showElevationToolStripMenuItem.Checked;
    }

    private void showAzimuthToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
    {
      skyPlotControl.ShowAzimuthMarkers = showAzimuthToolStripMenuItem.Checked;
    }

    public virtual int Status
    {
      get
      {
        return status;
      }
      set
      {
        status = value;
      }
    }

    public virtual int DeviceIndex
    {
      get
      {
        return dIndex;
      }
      set
      {
        dIndex = value;
      }
    }

    /// <summary>
    /// When b is true, managed components are disposed first; the finally block makes sure the base
    /// Form is disposed even if that throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
    {
      if (b)
      {
        try
        {
          DisposeComponents();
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

    /// <summary>
    /// Per-device state: the name used to match incoming messages, the color used for drawing, the
    /// compass rotation in degrees and the list of SatellitePosData entries.
    /// </summary>
    private class SkyplotData
    {
      public string DevName;

      public Color DevColor;

      public double Rotation;

      public ArrayList SatData;
    }
  }
}
#pragma warning restore 1591
