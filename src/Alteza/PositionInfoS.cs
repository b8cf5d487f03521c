/*
 * Shows live position readings in a window for one receiver chosen from several configured
 * devices. Setting Configs builds one record per device and fills the device drop-down in the same
 * order. Choosing an entry makes that record current and repaints the PositionInfo control.
 * UpdateNMEA and UpdateBinaryMsg find a record by device name and copy message fields into it.
 * UpdateNMEA stores data for any listed device but repaints only the current one, while
 * UpdateBinaryMsg acts only for the device named in the drop-down. UpdateUI turns a record into
 * eleven strings whose order must match the eleven row names set by ReloadResource.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CustomControls;


namespace Alteza
{
	public class PositionInfoS : System.Windows.Forms.Form, ICommonMDI
	{
		#region member variables
		/// <summary>
		/// Base window title from resources; the selected device name is prefixed to it as "name -
		/// title".
		/// </summary>
		string OriginalName;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripLabel toolStripLabelDev;
		private System.Windows.Forms.ToolStripLabel toolStripLabelDevColor;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxDev;
		private CustomControls.PositionInfo positionInfoControl;
		private Panel panel;
		/// <summary> 
		/// 設計工具所需的變數
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds PositionInfoData records in the same order as the drop-down items, so a drop-down
		/// index can be used directly as an index here.
		/// </summary>
		private System.Collections.ArrayList Data;
		/// <summary>
		/// Null means no device is selected; both update methods return at once while it is null.
		/// </summary>
		private PositionInfoData curSelectedData = null;
		/// <summary>
		/// Static, so each logo is loaded from resources once and shared by every instance of the
		/// form.
		/// </summary>
		private static Image HEDLogo, SIRFLogo, UBXLogo, MStarLogo, MTKLogo, STMLogo;
		private int status;
		/// <summary>
		/// Drop-down position that the Configs setter preselects after rebuilding the list.
		/// </summary>
		private int dIndex;
		#endregion

		/// <summary>
		/// Last known readings for one device. Fields a message does not carry keep their previous
		/// values, so a record mixes data from several messages.
		/// </summary>
		private class PositionInfoData
		{
			#region member variables
			public string DevName;
			public string DevBrand;
			public Color DevColor;
			public Image DevLogo;
			public double Latitude;
			public double Longitude;
			public double Altitude;
			public bool PositionFix;
			public bool Two_D_Fix;
			public double PDOP;
			public double HDOP;
			public double VDOP;
			public int SatInView;
			public int SatInUse;
			public double Speed;
			public double Heading;
			public string UTCStr;
			#endregion
		}

		public PositionInfoS()
		{
			//
			// Windows Form 設計工具支援的必要項
			//
			InitializeComponent();

			// Logos are loaded only while their static field is still null; later instances reuse
			// the images already loaded.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
			if(HEDLogo == null)
			{
				HEDLogo = (Image) resources.GetObject("HD");
			}
			if(UBXLogo == null)
			{
				UBXLogo = (Image) resources.GetObject("UBX");
			}
			if(SIRFLogo == null)
			{
				SIRFLogo = (Image) resources.GetObject("SIRF");
			}
			if(MStarLogo == null)
			{
				MStarLogo = (Image) resources.GetObject("Mstar");
			}
			if(MTKLogo == null)
			{
				MTKLogo = (Image) resources.GetObject("Mediatek");
			}
			if(STMLogo == null)
			{
				STMLogo = (Image) resources.GetObject("STMicro");
			}
			// Must run after InitializeComponent, because it writes row names into
			// positionInfoControl and applies resources to the tool strip items.
			this.ReloadResource();
			Data = new System.Collections.ArrayList();
			Status = 0;
		}

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionInfoS));
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelDev = new System.Windows.Forms.ToolStripLabel();
			this.toolStripLabelDevColor = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxDev = new System.Windows.Forms.ToolStripComboBox();
			this.panel = new System.Windows.Forms.Panel();
			this.positionInfoControl = new CustomControls.PositionInfo();
			this.toolStrip.SuspendLayout();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDev,
            this.toolStripLabelDevColor,
            this.toolStripComboBoxDev});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.TabStop = true;
			// 
			// toolStripLabelDev
			// 
			this.toolStripLabelDev.Name = "toolStripLabelDev";
			resources.ApplyResources(this.toolStripLabelDev, "toolStripLabelDev");
			// 
			// toolStripLabelDevColor
			// 
			this.toolStripLabelDevColor.Margin = new System.Windows.Forms.Padding(1, 5, 2, 5);
			this.toolStripLabelDevColor.Name = "toolStripLabelDevColor";
			resources.ApplyResources(this.toolStripLabelDevColor, "toolStripLabelDevColor");
			this.toolStripLabelDevColor.Visible = false;
			// 
			// toolStripComboBoxDev
			// 
			this.toolStripComboBoxDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.toolStripComboBoxDev, "toolStripComboBoxDev");
			this.toolStripComboBoxDev.Name = "toolStripComboBoxDev";
			this.toolStripComboBoxDev.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxDev_SelectedIndexChanged);
			// 
			// panel
			// 
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Controls.Add(this.positionInfoControl);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Name = "panel";
			// 
			// positionInfoControl
			// 
			resources.ApplyResources(this.positionInfoControl, "positionInfoControl");
			this.positionInfoControl.Name = "positionInfoControl";
			this.positionInfoControl.NumOfRows = ((uint)(11u));
			this.positionInfoControl.PositionFixState = CustomControls.PositionInfo.PositionState.PositionFixed;
			this.positionInfoControl.Title = null;
			this.positionInfoControl.TitleColor = System.Drawing.Color.Black;
			this.positionInfoControl.TitleImage = null;
			// 
			// PositionInfoS
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel);
			this.Controls.Add(this.toolStrip);
			this.Name = "PositionInfoS";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
			this.ShowIcon = false;
			this.toolStrip.Visible = false;

		}
		#endregion

		#region Update UI
		private void UpdateUI(PositionInfoData data)
		{
			unsafe
			{
				// Slots 0 to 10 must keep the same order as the names given to SetItemNames in
				// ReloadResource.
				string[] tmpstr = new string[11];
				// position state
				string posFixStr = string.Empty;

				// A missing fix outranks the 2D flag. A full fix leaves posFixStr empty, so
				// altitude then reads like "123.45 m " with nothing after it.
				if(!data.PositionFix)
				{
					posFixStr = "(No fix)";
					positionInfoControl.PositionFixState = PositionInfo.PositionState.NoFix;
				}
				else if(data.Two_D_Fix)
				{
					posFixStr = "(2D fix)";
					positionInfoControl.PositionFixState = PositionInfo.PositionState.TwoDFix;
				}
				else
				{
					positionInfoControl.PositionFixState = PositionInfo.PositionState.PositionFixed;
				}				

				// Lat
				tmpstr[0] = Math.Round(data.Latitude, 6).ToString("0.##########");

				// Lon
				tmpstr[1] = Math.Round(data.Longitude, 6).ToString("0.##########");

				// Alt
				tmpstr[2] = Math.Round(data.Altitude, 2).ToString() + " m " + posFixStr;

				// PDOP
				tmpstr[3] = data.PDOP.ToString();

				// HDOP
				tmpstr[4] = data.HDOP.ToString();

				// VDOP
				tmpstr[5] = data.VDOP.ToString();

				// sat in view
				tmpstr[6] = data.SatInView.ToString();

				// sat in use
				tmpstr[7] = data.SatInUse.ToString();

				
				// speed
				double mps = Math.Round(data.Speed / 3.6, 2);
				double kmph = Math.Round(data.Speed, 2);
				// Speed is stored in km/h and also shown in m/s by dividing by 3.6. For example,
				// 36 becomes "36 km/h(10 m/s)".
				tmpstr[8] = kmph.ToString() + " km/h(" + mps.ToString() + " m/s)";

				// heading
				double hd = Math.Round(data.Heading, 2);
				tmpstr[9] = hd.ToString();

				// UTC
				tmpstr[10] = data.UTCStr;

				positionInfoControl.SetItemValues(tmpstr);
			}
		}
		#endregion

		#region ICommonMDI implementation

		public virtual void ReloadResource()
		{
			// Rereads every localized string so the form can be relabelled at run time. The title
			// keeps the device prefix only while an entry is selected and a record is current.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
			OriginalName = resources.GetString("$this.Text");
			string[] tmpstr = new string[11];
			tmpstr[0] = resources.GetString("StrLatitude");
			tmpstr[1] = resources.GetString("StrLongitude");
			tmpstr[2] = resources.GetString("StrAltitude");
			tmpstr[3] = resources.GetString("StrPDOP");
			tmpstr[4] = resources.GetString("StrHDOP");
			tmpstr[5] = resources.GetString("StrVDOP");
			tmpstr[6] = resources.GetString("StrSatInView");
			tmpstr[7] = resources.GetString("StrSatInUse");
			tmpstr[8] = resources.GetString("StrSpeed");
			tmpstr[9] = resources.GetString("StrHeading");
			tmpstr[10] = resources.GetString("StrUTC");
			positionInfoControl.SetItemNames(tmpstr);

			if(this.toolStripComboBoxDev.SelectedIndex >= 0 && this.curSelectedData != null)
			{
				this.Text = curSelectedData.DevName + " - " + OriginalName;
			}
			else
			{
				this.Text = OriginalName;
			}

			foreach(ToolStripItem item in this.toolStrip.Items)
			{
				// Each item's Name doubles as its resource key, so item names must match the
				// resource entries.
				resources.ApplyResources(item, item.Name);
			}
		}

		public virtual unsafe void UpdateNMEA(string name, NMEA *nmea)
		{
			PositionInfoData data = null;
			if(curSelectedData == null)
			{
				return;
			}

			#region traverse for target device config
			// The first record whose DevName equals name is used. A name that is not listed leaves
			// data null, and the method returns.
			IEnumerator ie = Data.GetEnumerator();
			while(ie.MoveNext())
			{
				PositionInfoData item = (PositionInfoData)ie.Current;
				if(item.DevName == name)
				{
					data = item;
					break;
				}
			}
			#endregion

			if(data == null)
			{
				return;
			}

			// One flag per message type. The branches below use these flags to pick a source for
			// each field by a fixed priority.
			bool bGGA = Module1.ml(nmea, NMEA.MsgType.GGA);
			bool bGLL = Module1.ml(nmea, NMEA.MsgType.GLL);
			bool bGSA = Module1.ml(nmea, NMEA.MsgType.GSA);
			bool bGSV = Module1.ml(nmea, NMEA.MsgType.GSV);
			bool bRMC = Module1.ml(nmea, NMEA.MsgType.RMC);
			bool bVTG = Module1.ml(nmea, NMEA.MsgType.VTG);
			bool bZDA = Module1.ml(nmea, NMEA.MsgType.ZDA);
			bool bGNS = Module1.ml(nmea, NMEA.MsgType.GNS);

			// Position comes from GGA first, then RMC, then GLL. Only GGA and RMC change
			// PositionFix, and only GGA changes Altitude, which it sets to the sum of two values.
			if (bGGA)
			{
				data.Latitude = Module1.nf(nmea);
				data.Longitude = Module1.ng(nmea);
				data.Altitude = Module1.nk(nmea) + Module1.nl(nmea);
				int num;
				if (Module1.nh(nmea) == GGA.GGAQuality.INVALID_FIX)
				{
					num = 0;
				}
				else
				{
					num = 1;
				}
				data.PositionFix = (num != 0);
			}
			else if (bRMC)
			{
				data.Latitude = Module1.oe(nmea);
				data.Longitude = Module1.of(nmea);
				int num2 = (Module1.og(nmea) == RMC.RMCQuality.FIXED) ? 1 : 0;
				data.PositionFix = (num2 != 0);
			}
			else if (bGLL)
			{
				data.Latitude = Module1.nm(nmea);
				data.Longitude = Module1.nn(nmea);
			}

			// GSA sets all three DOP values and the 2D flag. Without GSA, GGA refreshes HDOP only.
			if (bGSA)
			{
				int num3 = (Module1.nq(nmea) == GSA.GSAFix.FIX_2D) ? 1 : 0;
				data.Two_D_Fix = (num3 != 0);
				data.HDOP = Module1.nu(nmea);
				data.PDOP = Module1.nt(nmea);
				data.VDOP = Module1.nv(nmea);
			}
			else if (bGGA)
			{
				data.HDOP = Module1.nj(nmea);
			}

			if (bGSV)
			{
				data.SatInView = Module1.nw(nmea);
			}

			// GGA takes priority over GSA for the satellites-in-use count.
			if (bGGA)
			{
				data.SatInUse = Module1.ni(nmea);
			}
			else if (bGSA)
			{
				data.SatInUse = Module1.nr(nmea);
			}

			if (bRMC || bVTG)
			{
				if(bRMC)
				{
					data.Speed = Module1.oh(nmea);
					data.Heading = Module1.oi(nmea);
				}
				else
				{
					data.Speed = Module1.ok(nmea);
					data.Heading = Module1.oj(nmea);
				}
			}

			// The UTC text source is chosen in the order GNS, RMC, GGA, GLL, ZDA. If none of these
			// is present, the old text stays.
			if (bGNS)
			{
				data.UTCStr = Module1.ol(nmea);
			}
			else if (bRMC)
			{
				data.UTCStr = Module1.od(nmea);
			}
			else if (bGGA)
			{
				data.UTCStr = Module1.ne(nmea);
			}
			else if (bGLL)
			{
				data.UTCStr = Module1.no(nmea);
			}
			else if (bZDA)
			{
				data.UTCStr = Module1.np(nmea);
			}

			// Records of devices that are not selected are still updated, so switching devices
			// shows their latest values at once.
			if(curSelectedData == data)
				UpdateUI(data);
		}

		public virtual unsafe void UpdateBinaryMsg(string name, byte *buf, FUR_DATA *info)
		{
			PositionInfoData data = null;
			if(curSelectedData == null)
			{
				return;
			}

			#region traverse for target device config
			IEnumerator ie = Data.GetEnumerator();
			while(ie.MoveNext())
			{
				PositionInfoData item = (PositionInfoData)ie.Current;
				if(item.DevName == name)
				{
					data = item;
					break;
				}
			}
			#endregion

			// Unlike UpdateNMEA, a message for a device other than the one in the drop-down is
			// ignored without being stored.
			if(name != this.toolStripComboBoxDev.Text)
			{
				return;
			}

			// Only packet ID 23 is read. The packet structure starts info->Offset bytes into buf.
			if(info->PacketID == 23)
			{
				FUR_PACKET_NAV_AUTO* pb = (FUR_PACKET_NAV_AUTO*)(info->Offset + buf);
				// Fixed-point scaling: 251234567 becomes 25.1234567 degrees, and 123456 altitude
				// becomes 123.456.
				data.Latitude = (double)(pb->drLat) / 10000000.0;
				data.Longitude = (double)(pb->drLon) / 10000000.0;
				data.Altitude = (double)(pb->alt) / 1000.0;
				// Any nonzero valid value counts as a fix, and exactly 1 marks it as 2D.
				int num = (pb->valid != 0) ? 1 : 0;
				data.PositionFix = (num != 0);
				int num2 = (pb->valid == 1) ? 1 : 0;
				data.Two_D_Fix = (num2 != 0);
				data.HDOP = (double)(pb->gHDOP) / 100.0;
				data.PDOP = (double)(pb->gPDOP) / 100.0;
				data.VDOP = (double)(pb->gVDOP) / 100.0;
				data.SatInView = pb->svInView;
				data.SatInUse = pb->svUsed;
				// Scaling by 3.6/100 gives the km/h figure that UpdateUI expects. For example,
				// 1000 gives 36 km/h.
				data.Speed = (double)(pb->drSog) * 3.6 / 100.0;
				double heading = (double)(pb->drCog) / 100.0;
				data.Heading = heading;
				// A negative course is moved into 0 to 360. For example, -9000 gives -90.0, which
				// becomes 270.0.
				if(heading < 0.0)
				{
					data.Heading = heading + 360.0;
				}

				data.UTCStr = pb->day + "/" + pb->month + "/" + pb->year + " " + pb->hour.ToString("D2") + ":" + pb->min.ToString("D2") + ":" + pb->sec.ToString("D2");
				
				this.UpdateUI(data);
			}
		}

		/// <summary>
		/// Replaces every record and rebuilds the drop-down in the same order. A brandInd outside 0
		/// to 5 leaves DevLogo null.
		/// </summary>
		public virtual ArrayList Configs
		{
			set
			{
				this.Data.Clear();
				foreach(DevConfigsWrapper item in ArrayList.Synchronized(value))
				{
					PositionInfoData data = new PositionInfoData();
					unsafe
					{
						data.DevName = new string(item.devConfigs->Name.c_str());
						data.DevBrand = item.GetBrandName();
						// The alpha byte is forced to 0xff so the stored colour is opaque. For
						// example, 0x00FF0000 becomes opaque red.
						data.DevColor = Color.FromArgb(item.devConfigs->Color | (unchecked((int)0xff000000)));

						int brand = item.devConfigs->brandInd;
						if(brand == 0)
						{
							data.DevLogo = PositionInfoS.HEDLogo;
						}
						else if(brand == 2)		// UBlox
						{
							data.DevLogo = PositionInfoS.UBXLogo;
						}
						else if(brand == 1)
						{
							data.DevLogo = PositionInfoS.SIRFLogo;
						}
						else if(brand == 3)
						{
							data.DevLogo = PositionInfoS.MStarLogo;
						}
						else if(brand == 4)
						{
							data.DevLogo = PositionInfoS.MTKLogo;
						}
						else if(brand == 5)
						{
							data.DevLogo = PositionInfoS.STMLogo;
						}
					}

					this.Data.Add(data);
				}

				this.toolStripComboBoxDev.Items.Clear();
				if(Data.Count > 0)
				{
					foreach(PositionInfoData item in Data)
					{
						this.toolStripComboBoxDev.Items.Add(item.DevName);
					}

					if(DeviceIndex >= 0)
					{
						// Setting Text selects the matching item, which raises
						// SelectedIndexChanged and makes that record current.
						this.toolStripComboBoxDev.Text = this.toolStripComboBoxDev.Items[DeviceIndex].ToString();
					}
				}
				else
				{
					// With no devices the drop-down is empty, so SelectedIndex is -1 and the
					// handler clears the selection and the title.
					this.toolStripComboBoxDev_SelectedIndexChanged(null, null);
				}
			}
		}

		private void toolStripComboBoxDev_SelectedIndexChanged(Object sender, EventArgs e)
		{
			int idx = this.toolStripComboBoxDev.SelectedIndex;
			if(idx >= 0)
			{
				// This relies on Data and the drop-down items sharing the same order, which the
				// Configs setter sets up.
				object item = Data[idx];
				this.curSelectedData = (PositionInfoData)item;
				this.positionInfoControl.Title = ((PositionInfoData)item).DevBrand;
				this.positionInfoControl.TitleColor = curSelectedData.DevColor;
				positionInfoControl.TitleImage = curSelectedData.DevLogo;

				this.UpdateUI(curSelectedData);
				this.Text = curSelectedData.DevName + " - " + OriginalName;
				// Shows the selected device's colour in the colour label, but that label is hidden
				// from the start.
				this.toolStrip.RenderMode = ToolStripRenderMode.System;
				this.toolStripLabelDevColor.BackColor = curSelectedData.DevColor;
			}
			else
			{
				this.curSelectedData = null;
				this.Text = OriginalName;
			}
		}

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

		#endregion
	}
}
