/*
 * Edits the device configurations held in configs_al_: log files (device_type 1) are listed while
 * checkBoxOffline is checked, COM (2) and USB (4) entries otherwise. The list view is rebuilt from
 * configs_al_ in list order, and SeekPosition maps a row index back to a list position so that
 * removal and in-place editing reach the right entry. Clicking a row's first or third cell lays
 * comboBoxColor or comboBoxBrand over that cell; their handlers write the choice into both the row
 * and the unmanaged DevConfigs of the entry. A snapshot taken when the form is first shown is put
 * back on close unless the result is OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using System.IO;
using System.Runtime.InteropServices;

namespace Alteza
{
	/// <summary>
	/// Summary description for SettingDevice.
	/// </summary>
	public unsafe partial class SettingDevice : System.Windows.Forms.Form
	{	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Button buttonExit;
		private System.Windows.Forms.CheckBox checkBoxOffline;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		/// <summary>
		/// Row under the last mouse-up in the list, or null; the colour and brand editors write
		/// back into this row when they commit.
		/// </summary>
		private System.Windows.Forms.ListViewItem comboBoxItem;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.ListView listViewDevice;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ComboBox comboBoxColor;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ComboBox comboBoxBrand;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button buttonQuit;
		private System.Windows.Forms.CheckBox checkBoxSyncLogs;
		/// <summary>
		/// Every configuration in display order; the rows of the list view are a filtered view of
		/// this list, and SeekPosition depends on that order.
		/// </summary>
		private ArrayList configs_al_;
		string StrError, StrComConfigExist, StrUsbConfigExist, StrLogConfigExist, StrConfigExistTail;
		/// <summary>
		/// Checkbox states captured in SettingDevice_Shown and written back by
		/// SettingDevice_FormClosing when the dialog is not confirmed.
		/// </summary>
		bool OriginalOffMode, OriginalUsbPort, OriginalSyncLog;
		System.Collections.ArrayList OriginalConfig;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox checkBoxUsbPort;

		public SettingDevice()
		{
			// Becomes true only after every step below has succeeded; if anything throws, the
			// finally block disposes the form before the exception leaves the constructor.
			bool bWantDispose = false;
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
				StrError = resources.GetString("StrError");
				StrComConfigExist = resources.GetString("StrComConfigExist");
				StrUsbConfigExist = resources.GetString("StrUsbConfigExist");
				StrLogConfigExist = resources.GetString("StrLogConfigExist");
				StrConfigExistTail = resources.GetString("StrConfigExistTail");
				
				configs_al_ = new ArrayList();
				// The thirteen colours also cap the number of rows, since buttonAdd only adds
				// while the row count is below this item count. A KnownColor's ToString gives its
				// name, e.g. "LightGreen", which Color.FromName turns back into the colour.
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightGreen);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightCoral);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightBlue);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightYellow);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightCyan);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightSteelBlue);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightPink);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightSalmon);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightGoldenrodYellow);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightGray);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightSkyBlue);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightSeaGreen);
				comboBoxColor.Items.Add(System.Drawing.KnownColor.LightSlateGray);
				
				// Called only after configs_al_ and the colour list exist.
				LoadSettings();
				
				bWantDispose = true;
			}
			finally
			{
				if (!bWantDispose)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// Owned components are disposed first; base.Dispose(true) sits in a finally block so the
		/// form is still released if that throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null) components.Dispose();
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
		/// Read by the caller after the dialog closes; on a non-OK close these reflect the states
		/// restored in SettingDevice_FormClosing.
		/// </summary>
		public bool OfflineMode
		{
			get{
				return checkBoxOffline.Checked;
			}
		}

		public bool UsbPort
		{
			get{
				return checkBoxUsbPort.Checked;
			}
		}

		public bool SyncAllLog
		{
			get{
				return checkBoxSyncLogs.Checked;
			}
		}

		/// <summary>
		/// Walks configs_al_, counting only entries that the current mode would list, and returns
		/// the list position j of the index-th such entry. Example: list types [2, 1, 4], offline
		/// unchecked, index 1: j=0 matches and i becomes 1, j=1 is skipped, j=2 matches with i==1,
		/// so 2 is returned.
		/// </summary>
		public int SeekPosition( int index)
		{
			int i = 0, j = 0;
			if( configs_al_.Count > 0 )
			{
				do
				{
					// Offline mode counts only log entries; the else branch counts COM and USB
					// entries, matching the filter used when the rows are built.
					if( checkBoxOffline.Checked && ( ( DevConfigsWrapper)configs_al_[j]).devConfigs->device_type == 1)
					{
						if( index == i )
							break;
						else
							i++;
					}
					else if( ! checkBoxOffline.Checked )
					{
						if( ( ( DevConfigsWrapper)configs_al_[j]).devConfigs->device_type == 2 || ( ( DevConfigsWrapper)configs_al_[j]).devConfigs->device_type == 4 )
						{
							if( index == i )
								break;
							else
								i++;
						}
					}
					
					j++;
				} while( i < configs_al_.Count );
			}
			return j;
		}

		/// <summary>
		/// Returns true if an entry of the given kind already uses Name. Logs are matched on their
		/// full file path; COM and USB entries are matched on their port name (LogName). Any type other than
		/// OfflineMode or ComPort is checked against type 4 entries.
		/// </summary>
		public bool ConfigExist( DevType type, string Name)
		{
			bool isExist = false;
			// One copy of Name serves every comparison and is freed before the return.
			IntPtr pName = Marshal.StringToHGlobalAnsi(Name);

			// buttonAdd passes the full path from the file dialog for logs and the device name
			// filled in by SettingPort for COM and USB.
			if( type == DevType.OfflineMode )
			{
				foreach( DevConfigsWrapper config in configs_al_ )
				{
					if( config.devConfigs->device_type == 1 )
					{
						if(Module1.StrCmpCase( &((LogConfigsWrapper)config).logConfigs->file_name, (sbyte*)pName.ToPointer()))
						{
							isExist = true;
							break;
						}
					}
				}
			}
			else if( type == DevType.ComPort )
			{
				foreach( DevConfigsWrapper config in configs_al_ )
				{
					if( config.devConfigs->device_type == 2 )
					{
						if(Module1.StrCmpCase( &config.devConfigs->LogName, (sbyte*)pName.ToPointer()))
						{
							isExist = true;
							break;
						}
					}
				}
			}
			else
			{
				foreach( DevConfigsWrapper config in configs_al_ )
				{
					if( config.devConfigs->device_type == 4 )
					{
						if(Module1.StrCmpCase( &config.devConfigs->LogName, (sbyte*)pName.ToPointer()))
						{
							isExist = true;
							break;
						}
					}
				}
			}
			Marshal.FreeHGlobal(pName);
			return isExist;
		}

		/// <summary>
		/// Returns the live list, so callers see every add, remove and edit; after a non-OK close
		/// it is the snapshot list instead.
		/// </summary>
		public ArrayList Configs
		{
			get{
				return configs_al_;
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingDevice));
			this.buttonExit = new System.Windows.Forms.Button();
			this.checkBoxOffline = new System.Windows.Forms.CheckBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.listViewDevice = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonQuit = new System.Windows.Forms.Button();
			this.comboBoxColor = new System.Windows.Forms.ComboBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.comboBoxBrand = new System.Windows.Forms.ComboBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.checkBoxUsbPort = new System.Windows.Forms.CheckBox();
			this.checkBoxSyncLogs = new System.Windows.Forms.CheckBox();
			this.flowLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonExit
			// 
			resources.ApplyResources(this.buttonExit, "buttonExit");
			this.buttonExit.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.UseVisualStyleBackColor = true;
			this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
			// 
			// checkBoxOffline
			// 
			resources.ApplyResources(this.checkBoxOffline, "checkBoxOffline");
			this.checkBoxOffline.Name = "checkBoxOffline";
			this.checkBoxOffline.UseVisualStyleBackColor = true;
			this.checkBoxOffline.CheckedChanged += new System.EventHandler(this.checkBoxOffline_CheckedChanged);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			resources.ApplyResources(this.buttonRemove, "buttonRemove");
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonEdit
			// 
			resources.ApplyResources(this.buttonEdit, "buttonEdit");
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.UseVisualStyleBackColor = true;
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// listViewDevice
			// 
			this.listViewDevice.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader2,
            this.columnHeader1});
			resources.ApplyResources(this.listViewDevice, "listViewDevice");
			this.listViewDevice.FullRowSelect = true;
			this.listViewDevice.GridLines = true;
			this.listViewDevice.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewDevice.HideSelection = false;
			this.listViewDevice.MultiSelect = false;
			this.listViewDevice.Name = "listViewDevice";
			this.listViewDevice.UseCompatibleStateImageBehavior = false;
			this.listViewDevice.View = System.Windows.Forms.View.Details;
			this.listViewDevice.SelectedIndexChanged += new System.EventHandler(this.listViewDevice_SelectedIndexChanged);
			this.listViewDevice.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewDevice_MouseUp);
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.buttonAdd);
			this.flowLayoutPanel1.Controls.Add(this.buttonEdit);
			this.flowLayoutPanel1.Controls.Add(this.buttonRemove);
			this.flowLayoutPanel1.Controls.Add(this.buttonExit);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// buttonQuit
			// 
			this.buttonQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonQuit, "buttonQuit");
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.UseVisualStyleBackColor = true;
			// 
			// comboBoxColor
			// 
			resources.ApplyResources(this.comboBoxColor, "comboBoxColor");
			this.comboBoxColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBoxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColor.FormattingEnabled = true;
			this.comboBoxColor.Name = "comboBoxColor";
			this.comboBoxColor.TabStop = false;
			this.comboBoxColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBoxColor_DrawItem);
			this.comboBoxColor.SelectedValueChanged += new System.EventHandler(this.comboBoxColor_SelectedValueChanged);
			this.comboBoxColor.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxColor_KeyUp);
			this.comboBoxColor.Leave += new System.EventHandler(this.comboBoxColor_Leave);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.comboBoxBrand);
			this.panel1.Controls.Add(this.comboBoxColor);
			this.panel1.Controls.Add(this.listViewDevice);
			this.panel1.Controls.Add(this.buttonQuit);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// comboBoxBrand
			// 
			resources.ApplyResources(this.comboBoxBrand, "comboBoxBrand");
			this.comboBoxBrand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBrand.FormattingEnabled = true;
			this.comboBoxBrand.Items.AddRange(new object[] {
            resources.GetString("comboBoxBrand.Items"),
            resources.GetString("comboBoxBrand.Items1"),
            resources.GetString("comboBoxBrand.Items2"),
            resources.GetString("comboBoxBrand.Items3"),
            resources.GetString("comboBoxBrand.Items4"),
            resources.GetString("comboBoxBrand.Items5"),
            resources.GetString("comboBoxBrand.Items6")});
			this.comboBoxBrand.Name = "comboBoxBrand";
			this.comboBoxBrand.TabStop = false;
			this.comboBoxBrand.Leave += new System.EventHandler(this.comboBoxBrand_Leave);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.checkBoxUsbPort);
			this.panel2.Controls.Add(this.checkBoxSyncLogs);
			this.panel2.Controls.Add(this.checkBoxOffline);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// checkBoxUsbPort
			// 
			resources.ApplyResources(this.checkBoxUsbPort, "checkBoxUsbPort");
			this.checkBoxUsbPort.Name = "checkBoxUsbPort";
			this.checkBoxUsbPort.UseVisualStyleBackColor = true;
			this.checkBoxUsbPort.CheckedChanged += new System.EventHandler(this.checkBoxUsbPort_CheckedChanged);
			// 
			// checkBoxSyncLogs
			// 
			resources.ApplyResources(this.checkBoxSyncLogs, "checkBoxSyncLogs");
			this.checkBoxSyncLogs.Name = "checkBoxSyncLogs";
			this.checkBoxSyncLogs.UseVisualStyleBackColor = true;
			// 
			// SettingDevice
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonQuit;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.flowLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingDevice";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingDevice_FormClosing);
			this.Shown += new System.EventHandler(this.SettingDevice_Shown);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Runs when the form first appears, so the snapshot includes whatever LoadSettings put in
		/// configs_al_.
		/// </summary>
		void SettingDevice_Shown(object sender, System.EventArgs e)
		{
			OriginalOffMode = checkBoxOffline.Checked;
			OriginalUsbPort = checkBoxUsbPort.Checked;
			OriginalSyncLog = checkBoxSyncLogs.Checked;
			// The new ArrayList holds the same wrapper references, so a cancel undoes added and
			// removed entries, while the wrappers themselves stay shared with the edited list.
			OriginalConfig = new System.Collections.ArrayList( configs_al_);
			// Fills the list view for the first display with the same code that reacts to the
			// checkbox.
			checkBoxOffline_CheckedChanged(null, null);
		}
		
		/// <summary>
		/// Rebuilds every row from configs_al_ for the current mode; SeekPosition relies on the
		/// rows following list order.
		/// </summary>
		void checkBoxOffline_CheckedChanged(object sender, System.EventArgs e)
		{
			listViewDevice.Items.Clear();
			int LogDeviceCount = 0;
			// Offline and USB exclude each other: each checkbox disables the other while checked.
			if( checkBoxOffline.Checked )
				checkBoxUsbPort.Enabled = false;
			else
				checkBoxUsbPort.Enabled = true;
			
			foreach( DevConfigsWrapper config in configs_al_ )
			{
				DevConfigs* CurrentDev = config.devConfigs;
				if( checkBoxOffline.Checked )
				{
					if( CurrentDev->device_type == 1 )
					{
						ListViewItem tmpItem = listViewDevice.Items.Add( new string( Module1.StrAssign( &CurrentDev->Name ) ) );
						tmpItem.SubItems.Add( new string( Module1.StrAssign( &config.devConfigs->LogName ) ) );
						string BrandName = config.GetBrandName();
						if( BrandName == null )
							BrandName = "Unknown";
						tmpItem.SubItems.Add( BrandName );
						// The row colour comes from the stored ARGB value, not from the name in
						// the first column.
						Color tmpColor = Color.FromArgb( config.devConfigs->Color );
						tmpItem.BackColor = tmpColor;
					}
				}
				if( ! checkBoxOffline.Checked )
				{
					if( CurrentDev->device_type == 2 || CurrentDev->device_type == 4 )
					{
						ListViewItem tmpItem = listViewDevice.Items.Add( new string( Module1.StrAssign( &CurrentDev->Name ) ) );
						tmpItem.SubItems.Add( new string( Module1.StrAssign( &config.devConfigs->LogName ) ) );
						string BrandName = config.GetBrandName();
						if( BrandName == null )
							BrandName = "Unknown";
						tmpItem.SubItems.Add( BrandName );
						Color tmpColor = Color.FromArgb( config.devConfigs->Color );
						tmpItem.BackColor = tmpColor;
					}
				}

				if( CurrentDev->device_type == 1 )
					LogDeviceCount ++;
			}
			
			// Sync Logs is offered only in offline mode with at least two log entries.
			if( checkBoxOffline.Checked && LogDeviceCount > 1)
				checkBoxSyncLogs.Visible = true;
			else
				checkBoxSyncLogs.Visible = false;
		}
		
		void buttonExit_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
		
		/// <summary>
		/// The row count limits additions to one row per colour.
		/// </summary>
		void buttonAdd_Click(object sender, System.EventArgs e)
		{	
			if( listViewDevice.Items.Count < comboBoxColor.Items.Count )
			{
				// Offline adds a log file picked from disk; otherwise the USB checkbox chooses
				// between a COM and a USB entry, both edited first in SettingPort.
				if( checkBoxOffline.Checked  )
				{
					System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
					if( dlg.ShowDialog() == DialogResult.OK && !ConfigExist(DevType.OfflineMode ,dlg.FileName))
					{				
						// The colour is the next of the 13 known colours; the list holds at most 13
						// rows, one per colour. The colour name
						// doubles as the row text and the config Name, so Color.FromName can
						// rebuild the colour from the text.
						string Name = comboBoxColor.Items[ listViewDevice.Items.Count % comboBoxColor.Items.Count].ToString();						
						ListViewItem tmpItem = listViewDevice.Items.Add( Name);
						string logName = Path.GetFileName( dlg.FileName);					
						tmpItem.SubItems.Add( logName);
						tmpItem.SubItems.Add( "HD");				
						
						Color tmpColor = Color.FromName(Name);
						tmpItem.BackColor = tmpColor;
						
						LogConfigsWrapper DevConfigWrapper = new LogConfigsWrapper();
						DevConfigWrapper.devConfigs->isCloned = 0;
						Module1.StrCpy(  &DevConfigWrapper.devConfigs->Name, (sbyte*)(void*)Marshal.StringToHGlobalAnsi( Name));
						DevConfigWrapper.devConfigs->Color = tmpItem.BackColor.ToArgb();
						DevConfigWrapper.devConfigs->brandInd = 0;
						Module1.StrCpy( &DevConfigWrapper.devConfigs->LogName, (sbyte*)Marshal.StringToHGlobalAnsi( logName).ToPointer());
						Module1.StrCpy(  &DevConfigWrapper.logConfigs->file_name, (sbyte*)(void*)Marshal.StringToHGlobalAnsi( dlg.FileName));	
						configs_al_.Add( DevConfigWrapper);
						
						// Counts log entries over the whole list, not just the visible rows, to
						// decide whether Sync Logs is shown.
						int LogDeviceCount = 0;
						foreach( DevConfigsWrapper config in configs_al_ )
						{
							if( config.devConfigs->device_type == 1 )
								LogDeviceCount ++;
						}
						
						if( LogDeviceCount > 1)
							checkBoxSyncLogs.Visible = true;
						else
							checkBoxSyncLogs.Visible = false;
						
						// With a single log entry the option is checked, matching what
						// buttonRemove does when the count drops below two.
						if( LogDeviceCount == 1)
							checkBoxSyncLogs.Checked = true;
					}
				}
				else if( ! checkBoxUsbPort.Checked )
				{
					// The wrapper is created before the dialog so that SettingPort fills its port
					// data in place; it is added to configs_al_ only if OK is pressed and the port
					// name is not already used.
					ComConfigsWrapper tmpComConfigWrapper = new ComConfigsWrapper();	
					SettingPort tmpDlg = new SettingPort( tmpComConfigWrapper, false);							
					if( tmpDlg.ShowDialog( (IWin32Window)this) == DialogResult.OK)
					{	
						sbyte* comboBoxPortName = Module1.StrAssign( &tmpComConfigWrapper.comConfigs->devName);
						
						if( ! ConfigExist(DevType.ComPort , new string(comboBoxPortName)))
						{
							// Indexing by row count is within range here because of the check at
							// the top of the method.
							string Name = comboBoxColor.Items[ listViewDevice.Items.Count ].ToString();							
							ListViewItem tmpItem = listViewDevice.Items.Add( Name);
							tmpItem.SubItems.Add( new string(Module1.StrAssign( &tmpComConfigWrapper.comConfigs->devName)));
							tmpItem.SubItems.Add( "HD");				
							
							Color tmpColor = Color.FromName(Name);
							tmpItem.BackColor = tmpColor;
							tmpComConfigWrapper.devConfigs->isCloned = 0;
							Module1.StrCpy(  &tmpComConfigWrapper.devConfigs->Name, (sbyte*)(void*)Marshal.StringToHGlobalAnsi( Name));
							tmpComConfigWrapper.devConfigs->Color = tmpItem.BackColor.ToArgb();							
							tmpComConfigWrapper.devConfigs->brandInd = 0;
							Module1.StrCpyAndNoFree(  &tmpComConfigWrapper.devConfigs->LogName, &tmpComConfigWrapper.comConfigs->devName, 0 ,uint.MaxValue);
							configs_al_.Add( tmpComConfigWrapper );
						}
					}
				}
				else
				{
					// The true argument opens SettingPort for USB; the duplicate check uses the
					// USB device name the dialog filled in.
					UsbConfigsWrapper tmpUsbConfigWrapper = new UsbConfigsWrapper();	
					SettingPort tmpDlg = new SettingPort( tmpUsbConfigWrapper, true);							
					if( tmpDlg.ShowDialog( (IWin32Window)this) == DialogResult.OK)
					{	
						if( ! ConfigExist(DevType.UsbPort, new string( Module1.StrAssign( &tmpUsbConfigWrapper.usbConfigs->devName))))
						{
							string Name = comboBoxColor.Items[ listViewDevice.Items.Count ].ToString();							
							ListViewItem tmpItem = listViewDevice.Items.Add( Name);
							tmpItem.SubItems.Add( new string(Module1.StrAssign( &tmpUsbConfigWrapper.usbConfigs->devName)));
							tmpItem.SubItems.Add( "HD");
							
							Color tmpColor = Color.FromName(Name);
							tmpItem.BackColor = tmpColor;
							tmpUsbConfigWrapper.devConfigs->isCloned = 0;
							Module1.StrCpy(  &tmpUsbConfigWrapper.devConfigs->Name, (sbyte*)(void*)Marshal.StringToHGlobalAnsi( Name));
							tmpUsbConfigWrapper.devConfigs->Color = tmpItem.BackColor.ToArgb();
							tmpUsbConfigWrapper.devConfigs->brandInd = 0;
							Module1.StrCpyAndNoFree(  &tmpUsbConfigWrapper.devConfigs->LogName, &tmpUsbConfigWrapper.usbConfigs->devName, 0 ,uint.MaxValue);
							configs_al_.Add(tmpUsbConfigWrapper);
						}
					}
				}
			}			
		}
		
		void buttonRemove_Click(object sender, System.EventArgs e)
		{
			if( listViewDevice.SelectedItems.Count > 0)
			{
				ListViewItem tmpItem = listViewDevice.SelectedItems[0];
				// The list position is found before the row is removed, because a removed row no
				// longer has a valid Index.
				int index = SeekPosition( tmpItem.Index );
				
				configs_al_.RemoveAt( index );
				tmpItem.Remove(); 
			}
			// Runs even when nothing was selected, so Sync Logs is rechecked on every click in
			// offline mode.
			if( checkBoxOffline.Checked)
			{
				int LogDeviceCount = 0;
				foreach( DevConfigsWrapper config in configs_al_ )
				{
					if( config.devConfigs->device_type == 1 )
						LogDeviceCount ++;
				}

				// Below two log entries, syncing is hidden and left checked.
				if( LogDeviceCount < 2)
				{
					checkBoxSyncLogs.Visible = false;
					checkBoxSyncLogs.Checked = true;
				}		
			}
		}
		
		void listViewDevice_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Places an editor over the clicked cell: the colour combo for column 0, the brand combo
		/// for column 2.
		/// </summary>
		void listViewDevice_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ListViewItem curItem = listViewDevice.GetItemAt( e.X, e.Y);
			// Stored even when null, so the editors always refer to the row under the most recent
			// click.
			comboBoxItem = curItem;
			
			if( curItem != null)
			{
				Rectangle rect;
				rect = new Rectangle();
				rect = curItem.Bounds;
				
				int left = curItem.SubItems[0].Bounds.Left;
				// Hit test on column 0 with strict bounds on both sides, so a click exactly on a
				// column edge opens nothing.
				if( e.X > left && ( left + listViewDevice.Columns[0].Width > e.X))
				{
					// A negative left means the list is scrolled horizontally. Example: left -30,
					// column width 100, list width 300: -30+100 is not above 300, so the width
					// becomes 70, the visible part of the cell.
					if( rect.Left < 0)
					{
						if( rect.Left + listViewDevice.Columns[0].Width > listViewDevice.Width)
						{
							rect.Width = listViewDevice.Width;
							rect.X = 0;
						}
						else
						{
							rect.Width = listViewDevice.Columns[0].Width + rect.Left;
							rect.X = 2;
						}
					} else {
						if( listViewDevice.Columns[0].Width > listViewDevice. Width)
						{
							rect.Width = listViewDevice.Width;
						}
						else
						{
							rect.Width = listViewDevice.Columns[0].Width;
							rect.X = 2;
						}
					}
					
					// Moves the rectangle from list-view coordinates to panel1 coordinates, since
					// the combo is a sibling of the list in panel1.
					rect.X = listViewDevice.Left + rect.X;
					rect.Y = listViewDevice.Top + rect.Y;
					comboBoxColor.Bounds = rect; 
					comboBoxColor.Text = comboBoxItem.Text;				
					comboBoxColor.Visible = true;
					comboBoxColor.BringToFront();
					comboBoxColor.Focus();
				} 
				
				// Columns 0 and 2 do not overlap, so here rect is still the row's raw bounds.
				int left2 = curItem.SubItems[2].Bounds.Left;
				if( e.X > left2 && ( left2 + listViewDevice.Columns[2].Width > e.X))
				{
					comboBoxBrand.Text = comboBoxItem.SubItems[2].Text;
					comboBoxBrand.Size = new System.Drawing.Size( listViewDevice.Columns[2].Width, rect.Height); 
					// The brand combo starts past the first two columns. Example: widths 100 and
					// 120 with rect.Left 0 put it at x 222.
					int tmpPonitX = listViewDevice.Columns[0].Width + listViewDevice.Columns[1].Width;
					comboBoxBrand.Location = new System.Drawing.Point( tmpPonitX + rect.Left + 2, rect.Y);
					comboBoxBrand.Visible = true;
					comboBoxBrand.BringToFront();
					comboBoxBrand.Focus();
				}
			}
		}
		
		/// <summary>
		/// Escape first puts back the row's own text, so a later commit through
		/// comboBoxColor_SelectedValueChanged writes the unchanged name back.
		/// </summary>
		void comboBoxColor_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				comboBoxColor.Text = comboBoxItem.Text;
				comboBoxColor.Visible = false;			
				
			} else if( e.KeyCode == System.Windows.Forms.Keys.Return){
				comboBoxColor.Visible = false;
			}
		}

		/// <summary>
		/// Leaving the combo commits the current text, as a selection change does.
		/// </summary>
		void comboBoxColor_Leave(object sender, System.EventArgs e)
		{
			comboBoxColor_SelectedValueChanged( sender, e);
		}
		
		/// <summary>
		/// Writes the chosen colour name to the row text, row colour and the entry's Color and Name
		/// fields.
		/// </summary>
		void comboBoxColor_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// An Index of -1 means the row is no longer in the list, so there is no entry to
			// update.
			if( comboBoxItem.Index != -1)
			{
				comboBoxItem.Text = comboBoxColor.Text; 
				Color tmpColor = Color.FromName(comboBoxItem.Text);		
				comboBoxItem.BackColor = tmpColor;		
				int index = SeekPosition( comboBoxItem.Index);
				((DevConfigsWrapper)configs_al_[index]).devConfigs->Color = comboBoxItem.BackColor.ToArgb();

				sbyte* pName = (sbyte*)(void*)(Marshal.StringToHGlobalAnsi( comboBoxItem.Text).ToPointer());
				// Finds the terminating zero to get the byte length, e.g. 9 for "LightPink", which
				// is passed to StrCpyAndNoFree.
				sbyte* pEnd = pName;
				while( *pEnd != 0 )
					pEnd++;
				int Len = (int)(pEnd - pName);
				Module1.StrCpyAndNoFree(  &((DevConfigsWrapper)configs_al_[index]).devConfigs->Name, pName, (uint)Len);	
				Marshal.FreeHGlobal((IntPtr)pName);
			}
			comboBoxColor.Visible = false;	
		}

		void comboBoxBrand_Leave(object sender, System.EventArgs e)
		{
			if( comboBoxItem.Index != -1)
			{
				comboBoxItem.SubItems[2].Text = comboBoxBrand.Text; 
				// The brand is stored as the combo's SelectedIndex, while the row shows the
				// combo's text.
				int index = SeekPosition( comboBoxItem.Index);
				((DevConfigsWrapper)configs_al_[index]).devConfigs->brandInd = comboBoxBrand.SelectedIndex;	
			}
			comboBoxBrand.Visible = false;	
		}

		/// <summary>
		/// Hides both editors so neither is still showing if the form is reopened.
		/// </summary>
		void SettingDevice_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{			
			comboBoxColor.Visible = false;	
			comboBoxBrand.Visible = false;

			// Anything but OK brings back the shown-time state; setting the checkboxes can fire
			// their CheckedChanged handlers before configs_al_ is swapped back.
			if( DialogResult != DialogResult.OK )
			{
				checkBoxOffline.Checked = OriginalOffMode;
				checkBoxUsbPort.Checked = OriginalUsbPort;
				checkBoxSyncLogs.Checked = OriginalSyncLog;
				configs_al_ = OriginalConfig; 
			}
		}
		
		/// <summary>
		/// Rebuilds the rows just as checkBoxOffline_CheckedChanged does, but leaves the visibility
		/// of Sync Logs alone.
		/// </summary>
		void checkBoxUsbPort_CheckedChanged(object sender, System.EventArgs e)
		{
			if( checkBoxUsbPort.Checked )
				checkBoxOffline.Enabled = false;
			else
				checkBoxOffline.Enabled = true;

			listViewDevice.Items.Clear();
			
			foreach( DevConfigsWrapper config in configs_al_ )
			{
				DevConfigs* CurrentDev = config.devConfigs;
				if( checkBoxOffline.Checked )
				{
					if( CurrentDev->device_type == 1 )
					{
						ListViewItem tmpItem = listViewDevice.Items.Add( new string( Module1.StrAssign( &CurrentDev->Name ) ) );
						tmpItem.SubItems.Add( new string( Module1.StrAssign( &config.devConfigs->LogName ) ) );
						string BrandName = config.GetBrandName();
						if( BrandName == null )
							BrandName = "Unknown";
						tmpItem.SubItems.Add( BrandName );
						Color tmpColor = Color.FromArgb( config.devConfigs->Color );
						tmpItem.BackColor = tmpColor;
					}
				}
				if( ! checkBoxOffline.Checked )
				{
					if( CurrentDev->device_type == 2 || CurrentDev->device_type == 4 )
					{
						ListViewItem tmpItem = listViewDevice.Items.Add( new string( Module1.StrAssign( &CurrentDev->Name ) ) );
						tmpItem.SubItems.Add( new string( Module1.StrAssign( &config.devConfigs->LogName ) ) );
						string BrandName = config.GetBrandName();
						if( BrandName == null )
							BrandName = "Unknown";
						tmpItem.SubItems.Add( BrandName );
						Color tmpColor = Color.FromArgb( config.devConfigs->Color );
						tmpItem.BackColor = tmpColor;
					}
				}
			}
		}
	}
}
