/*
 * A modal dialog that collects receiver start-up settings. These are UTC time (from the system
 * clock or a picked value), a reference position with height and accuracy, whether ephemeris
 * assistance is used and from where, and cold or warm start. The caller sets the public mode
 * fields before showing it. Load copies them into the controls, and each control's change handler
 * then keeps the mode fields and the enabled states in step. OK validates the text fields and
 * converts the position to signed degrees in the public set fields. It then builds SyncTasks from
 * the chosen start type and closes with DialogResult.OK. A text box below can take the lines of a
 * file dropped onto it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Logic;
using System.Text;


namespace Alteza
{
	public class SetBoardSysData : System.Windows.Forms.Form
	{
		/// <summary>
		/// 0 when ephemeris is on and the online radio is chosen, 1 when ephemeris is on with the
		/// other radio, 2 when ephemeris is off; buttonOK_Click recomputes it from the controls.
		/// </summary>
		public int agps_mode;
		/// <summary>
		/// 1 when the UTC time box is checked, else 0; read by Load and rewritten by the checkbox
		/// handler and by OK.
		/// </summary>
		public int utc_mode;
		/// <summary>
		/// 1 when the location box is checked, else 0.
		/// </summary>
		public int pos_mode;
		/// <summary>
		/// 1 for a cold start and 0 for a warm start, matching the two radio buttons.
		/// </summary>
		public int start_mode;

		public string device_name;
		public SyncStream tmpread;

		private System.Windows.Forms.TextBox textBoxNavFile;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.CheckBox checkBoxTimeUTC;
		private System.Windows.Forms.ComboBox comboBoxLongDegRad;
		private System.Windows.Forms.ComboBox comboBoxLatDegRad;
		private System.Windows.Forms.TextBox textBoxLatitude;
		private System.Windows.Forms.Label labelHeightMeters;
		private System.Windows.Forms.DateTimePicker dateTimePickerTimeUTC;
		private System.Windows.Forms.TextBox textBoxLongitude;
		private System.Windows.Forms.ComboBox comboBoxLatNS;
		private System.Windows.Forms.ComboBox comboBoxLongEW;
		private System.Windows.Forms.TextBox textBoxHeight;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.CheckBox checkBoxUseSystemTime;
		private System.Windows.Forms.CheckBox checkBoxWithHeader;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.Label labelLongitude;
		private System.Windows.Forms.Label labelLatitude;

		/// <summary>
		/// Signed degrees written by OK: south latitudes are negative, whatever unit was typed.
		/// </summary>
		public double setLat=0;
		/// <summary>
		/// Signed degrees with west negative, converted from radians when that unit is selected.
		/// </summary>
		public double setLong=0;
		public double setHeight=0;
		/// <summary>
		/// Parsed from the time accuracy box on OK; a failed parse leaves it 0 because TryParse
		/// writes 0 on failure.
		/// </summary>
		public double setTimeAcc=0.0;
		public uint setPosAcc=0;
		/// <summary>
		/// Copy of the use-system-time box at OK, so the caller can tell whether setPickerTime
		/// holds a picked value.
		/// </summary>
		public bool setTimeChecked=false;

		private System.Windows.Forms.RadioButton radioButtonRxNetwork;
		private System.Windows.Forms.RadioButton radioButtonRinexFile;
		private System.Windows.Forms.Label labelPosAcc;
		private System.Windows.Forms.Label labelPosAccCm;
		private System.Windows.Forms.TextBox textBoxPosAcc;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Updated only when OK is pressed with UTC time on and system time off; otherwise it keeps
		/// its earlier value.
		/// </summary>
		public DateTime setPickerTime = new DateTime();
		private System.Windows.Forms.RadioButton radioButtonWarm;
		private System.Windows.Forms.RadioButton radioButtonCold;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.RadioButton radioButtonOutline;
		private System.Windows.Forms.RadioButton radioButtonOnline;
		private System.Windows.Forms.CheckBox checkBoxLocation;
		private System.Windows.Forms.CheckBox checkBoxEphemeris;
		private System.Windows.Forms.Label labelTimeAccMs;
		private System.Windows.Forms.TextBox textBoxTimeAcc;
		private System.Windows.Forms.Label labelTimeAcc;
		/// <summary>
		/// Null until OK passes its first validation.
		/// </summary>
		private BoardTask[] m_SyncTasks;
		/// <summary>
		/// If any setup step throws, the half-built form is disposed and the exception is rethrown
		/// to the caller.
		/// </summary>
		public SetBoardSysData()
		{
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				// Index 0 selects N, E and Degree(s), so an unsigned value typed without touching
				// the combos counts as north or east degrees.
				comboBoxLatNS.SelectedIndex=0;
				comboBoxLongEW.SelectedIndex=0;
				comboBoxLatDegRad.SelectedIndex=0;
				comboBoxLongDegRad.SelectedIndex=0;
				// Handlers are attached after the designer sets Checked, so they have not run yet;
				// this call aligns the enabled states with the initial checks.
				UpdateUI();

			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Uses GetType rather than this class, so a derived form reads its own resources; call it
		/// after changing the UI culture to refresh captions.
		/// </summary>
		public virtual void ReloadResource()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(GetType());
			Text = resources.GetString("$this.Text");
			buttonCancel.Text=resources.GetString("buttonCancel.Text");
			buttonOK.Text=resources.GetString("buttonOK.Text");
			checkBoxEphemeris.Text=resources.GetString("checkBoxEphemeris.Text");
			checkBoxTimeUTC.Text=resources.GetString("checkBoxTimeUTC.Text");
			checkBoxUseSystemTime.Text=resources.GetString("checkBoxUseSystemTime.Text");
			labelHeight.Text=resources.GetString("labelHeight.Text");
			labelHeightMeters.Text=resources.GetString("labelHeightMeters.Text");
			labelLatitude.Text=resources.GetString("labelLatitude.Text");
			labelLongitude.Text=resources.GetString("labelLongitude.Text");
			labelPosAcc.Text=resources.GetString("labelPosAcc.Text");
			labelPosAccCm.Text=resources.GetString("labelPosAccCm.Text");
			label1.Text=resources.GetString("label1.Text");
			labelTimeAcc.Text=resources.GetString("labelTimeAcc.Text");
			labelTimeAccMs.Text=resources.GetString("labelTimeAccMs.Text");
			radioButtonOnline.Text=resources.GetString("radioButtonOnline.Text");
			radioButtonOutline.Text=resources.GetString("radioButtonOutline.Text");
			radioButtonCold.Text=resources.GetString("radioButtonCold.Text");
			radioButtonWarm.Text=resources.GetString("radioButtonWarm.Text");
			checkBoxLocation.Text=resources.GetString("checkBoxLocation.Text");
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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(SetBoardSysData));
			this.textBoxNavFile = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.labelPosAccCm = new System.Windows.Forms.Label();
			this.textBoxPosAcc = new System.Windows.Forms.TextBox();
			this.labelPosAcc = new System.Windows.Forms.Label();
			this.checkBoxEphemeris = new System.Windows.Forms.CheckBox();
			this.labelHeight = new System.Windows.Forms.Label();
			this.labelLongitude = new System.Windows.Forms.Label();
			this.labelLatitude = new System.Windows.Forms.Label();
			this.checkBoxUseSystemTime = new System.Windows.Forms.CheckBox();
			this.checkBoxLocation = new System.Windows.Forms.CheckBox();
			this.checkBoxTimeUTC = new System.Windows.Forms.CheckBox();
			this.comboBoxLongDegRad = new System.Windows.Forms.ComboBox();
			this.comboBoxLatDegRad = new System.Windows.Forms.ComboBox();
			this.textBoxLatitude = new System.Windows.Forms.TextBox();
			this.labelHeightMeters = new System.Windows.Forms.Label();
			this.dateTimePickerTimeUTC = new System.Windows.Forms.DateTimePicker();
			this.textBoxLongitude = new System.Windows.Forms.TextBox();
			this.comboBoxLatNS = new System.Windows.Forms.ComboBox();
			this.comboBoxLongEW = new System.Windows.Forms.ComboBox();
			this.textBoxHeight = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.radioButtonOnline = new System.Windows.Forms.RadioButton();
			this.radioButtonOutline = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioButtonWarm = new System.Windows.Forms.RadioButton();
			this.radioButtonCold = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.checkBoxWithHeader = new System.Windows.Forms.CheckBox();
			this.radioButtonRxNetwork = new System.Windows.Forms.RadioButton();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.radioButtonRinexFile = new System.Windows.Forms.RadioButton();
			this.labelTimeAcc = new System.Windows.Forms.Label();
			this.textBoxTimeAcc = new System.Windows.Forms.TextBox();
			this.labelTimeAccMs = new System.Windows.Forms.Label();
			this.tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxNavFile
			// 
			resources.ApplyResources(this.textBoxNavFile, "textBoxNavFile");
			this.textBoxNavFile.AllowDrop = true;
			this.textBoxNavFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxNavFile.Location = new System.Drawing.Point(3, 313);
			this.textBoxNavFile.MaxLength = 33554432;
			this.textBoxNavFile.Multiline = true;
			this.textBoxNavFile.Name = "textBoxNavFile";
			this.textBoxNavFile.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxNavFile.Size = new System.Drawing.Size(490, 185);
			this.textBoxNavFile.TabIndex = 25;
			this.textBoxNavFile.WordWrap = false;
			this.textBoxNavFile.DragDrop += new System.Windows.Forms.DragEventHandler(this.textBoxNavFile_DragDrop);
			this.textBoxNavFile.DragEnter += new System.Windows.Forms.DragEventHandler(this.textBoxNavFile_DragEnter);
			this.textBoxNavFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxNavFile_KeyDown);
			// 
			// tableLayoutPanel
			// 
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.splitContainer, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.textBoxNavFile, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 310F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(496, 501);
			this.tableLayoutPanel.TabIndex = 27;
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Location = new System.Drawing.Point(3, 3);
			this.splitContainer.Name = "splitContainer";
			resources.ApplyResources(this.splitContainer, "splitContainer");
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.labelTimeAccMs);
			this.splitContainer.Panel1.Controls.Add(this.labelPosAccCm);
			this.splitContainer.Panel1.Controls.Add(this.textBoxTimeAcc);
			this.splitContainer.Panel1.Controls.Add(this.labelTimeAcc);
			this.splitContainer.Panel1.Controls.Add(this.textBoxPosAcc);
			this.splitContainer.Panel1.Controls.Add(this.labelPosAcc);
			this.splitContainer.Panel1.Controls.Add(this.labelHeight);
			this.splitContainer.Panel1.Controls.Add(this.labelLongitude);
			this.splitContainer.Panel1.Controls.Add(this.labelLatitude);
			this.splitContainer.Panel1.Controls.Add(this.checkBoxUseSystemTime);
			this.splitContainer.Panel1.Controls.Add(this.checkBoxLocation);
			this.splitContainer.Panel1.Controls.Add(this.checkBoxTimeUTC);
			this.splitContainer.Panel1.Controls.Add(this.comboBoxLongDegRad);
			this.splitContainer.Panel1.Controls.Add(this.comboBoxLatDegRad);
			this.splitContainer.Panel1.Controls.Add(this.textBoxLatitude);
			this.splitContainer.Panel1.Controls.Add(this.labelHeightMeters);
			this.splitContainer.Panel1.Controls.Add(this.dateTimePickerTimeUTC);
			this.splitContainer.Panel1.Controls.Add(this.textBoxLongitude);
			this.splitContainer.Panel1.Controls.Add(this.comboBoxLatNS);
			this.splitContainer.Panel1.Controls.Add(this.comboBoxLongEW);
			this.splitContainer.Panel1.Controls.Add(this.textBoxHeight);
			this.splitContainer.Panel1.Controls.Add(this.groupBox1);
			this.splitContainer.Panel1.Controls.Add(this.groupBox2);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.buttonOK);
			this.splitContainer.Panel2.Controls.Add(this.checkBoxWithHeader);
			this.splitContainer.Panel2.Controls.Add(this.radioButtonRxNetwork);
			this.splitContainer.Panel2.Controls.Add(this.buttonCancel);
			this.splitContainer.Panel2.Controls.Add(this.radioButtonRinexFile);
			this.splitContainer.Size = new System.Drawing.Size(490, 304);
			this.splitContainer.SplitterDistance = 390;
			this.splitContainer.TabIndex = 25;
			// 
			// labelPosAccCm
			// 
			resources.ApplyResources(this.labelPosAccCm, "labelPosAccCm");
			this.labelPosAccCm.AutoSize = true;
			this.labelPosAccCm.Location = new System.Drawing.Point(167, 177);
			this.labelPosAccCm.Name = "labelPosAccCm";
			this.labelPosAccCm.Size = new System.Drawing.Size(17, 12);
			this.labelPosAccCm.TabIndex = 37;
			// 
			// textBoxPosAcc
			// 
			resources.ApplyResources(this.textBoxPosAcc, "textBoxPosAcc");
			this.textBoxPosAcc.Location = new System.Drawing.Point(113, 174);
			this.textBoxPosAcc.Name = "textBoxPosAcc";
			this.textBoxPosAcc.Size = new System.Drawing.Size(48, 21);
			this.textBoxPosAcc.TabIndex = 36;
			this.textBoxPosAcc.Text = "0";
			this.textBoxPosAcc.Leave += new System.EventHandler(this.textBoxIntVal_Leave);
			// 
			// labelPosAcc
			// 
			resources.ApplyResources(this.labelPosAcc, "labelPosAcc");
			this.labelPosAcc.AutoSize = true;
			this.labelPosAcc.Location = new System.Drawing.Point(27, 177);
			this.labelPosAcc.Name = "labelPosAcc";
			this.labelPosAcc.Size = new System.Drawing.Size(71, 12);
			this.labelPosAcc.TabIndex = 35;
			// 
			// checkBoxEphemeris
			// 
			resources.ApplyResources(this.checkBoxEphemeris, "checkBoxEphemeris");
			this.checkBoxEphemeris.AutoSize = true;
			this.checkBoxEphemeris.Checked = true;
			this.checkBoxEphemeris.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxEphemeris.Location = new System.Drawing.Point(10, 10);
			this.checkBoxEphemeris.Name = "checkBoxEphemeris";
			this.checkBoxEphemeris.Size = new System.Drawing.Size(78, 16);
			this.checkBoxEphemeris.TabIndex = 31;
			this.checkBoxEphemeris.UseVisualStyleBackColor = true;
			this.checkBoxEphemeris.CheckedChanged += new System.EventHandler(this.checkBoxEphemeris_CheckedChanged);
			// 
			// labelHeight
			// 
			resources.ApplyResources(this.labelHeight, "labelHeight");
			this.labelHeight.AutoSize = true;
			this.labelHeight.Location = new System.Drawing.Point(27, 152);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(59, 12);
			this.labelHeight.TabIndex = 28;
			// 
			// labelLongitude
			// 
			resources.ApplyResources(this.labelLongitude, "labelLongitude");
			this.labelLongitude.AutoSize = true;
			this.labelLongitude.Location = new System.Drawing.Point(27, 129);
			this.labelLongitude.Name = "labelLongitude";
			this.labelLongitude.Size = new System.Drawing.Size(77, 12);
			this.labelLongitude.TabIndex = 27;
			// 
			// labelLatitude
			// 
			resources.ApplyResources(this.labelLatitude, "labelLatitude");
			this.labelLatitude.AutoSize = true;
			this.labelLatitude.Location = new System.Drawing.Point(27, 103);
			this.labelLatitude.Name = "labelLatitude";
			this.labelLatitude.Size = new System.Drawing.Size(71, 12);
			this.labelLatitude.TabIndex = 26;
			this.labelLatitude.Click += new System.EventHandler(this.labelLatitude_Click);
			// 
			// checkBoxUseSystemTime
			// 
			resources.ApplyResources(this.checkBoxUseSystemTime, "checkBoxUseSystemTime");
			this.checkBoxUseSystemTime.AutoSize = true;
			this.checkBoxUseSystemTime.Checked = true;
			this.checkBoxUseSystemTime.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxUseSystemTime.Location = new System.Drawing.Point(198, 29);
			this.checkBoxUseSystemTime.Name = "checkBoxUseSystemTime";
			this.checkBoxUseSystemTime.Size = new System.Drawing.Size(114, 16);
			this.checkBoxUseSystemTime.TabIndex = 23;
			this.checkBoxUseSystemTime.UseVisualStyleBackColor = true;
			this.checkBoxUseSystemTime.CheckedChanged += new System.EventHandler(this.checkBoxUseSystemTime_CheckedChanged);
			// 
			// checkBoxLocation
			// 
			resources.ApplyResources(this.checkBoxLocation, "checkBoxLocation");
			this.checkBoxLocation.AutoSize = true;
			this.checkBoxLocation.Checked = true;
			this.checkBoxLocation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxLocation.Location = new System.Drawing.Point(21, 82);
			this.checkBoxLocation.Name = "checkBoxLocation";
			this.checkBoxLocation.Size = new System.Drawing.Size(72, 16);
			this.checkBoxLocation.TabIndex = 8;
			this.checkBoxLocation.UseVisualStyleBackColor = true;
			this.checkBoxLocation.CheckedChanged += new System.EventHandler(this.checkBoxTimeLocation_CheckedChanged);
			// 
			// checkBoxTimeUTC
			// 
			resources.ApplyResources(this.checkBoxTimeUTC, "checkBoxTimeUTC");
			this.checkBoxTimeUTC.AutoSize = true;
			this.checkBoxTimeUTC.Checked = true;
			this.checkBoxTimeUTC.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxTimeUTC.Location = new System.Drawing.Point(21, 5);
			this.checkBoxTimeUTC.Name = "checkBoxTimeUTC";
			this.checkBoxTimeUTC.Size = new System.Drawing.Size(162, 16);
			this.checkBoxTimeUTC.TabIndex = 8;
			this.checkBoxTimeUTC.UseVisualStyleBackColor = true;
			this.checkBoxTimeUTC.CheckedChanged += new System.EventHandler(this.checkBoxTimeUTC_CheckedChanged);
			// 
			// comboBoxLongDegRad
			// 
			resources.ApplyResources(this.comboBoxLongDegRad, "comboBoxLongDegRad");
			this.comboBoxLongDegRad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLongDegRad.FormattingEnabled = true;
			this.comboBoxLongDegRad.Items.AddRange(new object[] {
            "Degree(s)",
            "Radian(s)"});
			this.comboBoxLongDegRad.Location = new System.Drawing.Point(276, 126);
			this.comboBoxLongDegRad.Name = "comboBoxLongDegRad";
			this.comboBoxLongDegRad.Size = new System.Drawing.Size(74, 20);
			this.comboBoxLongDegRad.TabIndex = 22;
			// 
			// comboBoxLatDegRad
			// 
			resources.ApplyResources(this.comboBoxLatDegRad, "comboBoxLatDegRad");
			this.comboBoxLatDegRad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLatDegRad.FormattingEnabled = true;
			this.comboBoxLatDegRad.Items.AddRange(new object[] {
            "Degree(s)",
            "Radian(s)"});
			this.comboBoxLatDegRad.Location = new System.Drawing.Point(276, 103);
			this.comboBoxLatDegRad.Name = "comboBoxLatDegRad";
			this.comboBoxLatDegRad.Size = new System.Drawing.Size(74, 20);
			this.comboBoxLatDegRad.TabIndex = 21;
			// 
			// textBoxLatitude
			// 
			resources.ApplyResources(this.textBoxLatitude, "textBoxLatitude");
			this.textBoxLatitude.Location = new System.Drawing.Point(167, 103);
			this.textBoxLatitude.Name = "textBoxLatitude";
			this.textBoxLatitude.Size = new System.Drawing.Size(103, 21);
			this.textBoxLatitude.TabIndex = 4;
			this.textBoxLatitude.Leave += new System.EventHandler(this.textBoxDoubleVal_Leave);
			// 
			// labelHeightMeters
			// 
			resources.ApplyResources(this.labelHeightMeters, "labelHeightMeters");
			this.labelHeightMeters.AutoSize = true;
			this.labelHeightMeters.Location = new System.Drawing.Point(217, 158);
			this.labelHeightMeters.Name = "labelHeightMeters";
			this.labelHeightMeters.Size = new System.Drawing.Size(53, 12);
			this.labelHeightMeters.TabIndex = 20;
			// 
			// dateTimePickerTimeUTC
			// 
			resources.ApplyResources(this.dateTimePickerTimeUTC, "dateTimePickerTimeUTC");
			this.dateTimePickerTimeUTC.CustomFormat = "dd/MM/yyyy   HH:mm:ss";
			this.dateTimePickerTimeUTC.Enabled = false;
			this.dateTimePickerTimeUTC.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerTimeUTC.Location = new System.Drawing.Point(27, 24);
			this.dateTimePickerTimeUTC.Name = "dateTimePickerTimeUTC";
			this.dateTimePickerTimeUTC.ShowUpDown = true;
			this.dateTimePickerTimeUTC.Size = new System.Drawing.Size(157, 21);
			this.dateTimePickerTimeUTC.TabIndex = 15;
			// 
			// textBoxLongitude
			// 
			resources.ApplyResources(this.textBoxLongitude, "textBoxLongitude");
			this.textBoxLongitude.Location = new System.Drawing.Point(167, 126);
			this.textBoxLongitude.Name = "textBoxLongitude";
			this.textBoxLongitude.Size = new System.Drawing.Size(103, 21);
			this.textBoxLongitude.TabIndex = 5;
			this.textBoxLongitude.Leave += new System.EventHandler(this.textBoxDoubleVal_Leave);
			// 
			// comboBoxLatNS
			// 
			resources.ApplyResources(this.comboBoxLatNS, "comboBoxLatNS");
			this.comboBoxLatNS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLatNS.FormattingEnabled = true;
			this.comboBoxLatNS.Items.AddRange(new object[] {
            "N",
            "S"});
			this.comboBoxLatNS.Location = new System.Drawing.Point(113, 103);
			this.comboBoxLatNS.Name = "comboBoxLatNS";
			this.comboBoxLatNS.Size = new System.Drawing.Size(48, 20);
			this.comboBoxLatNS.TabIndex = 16;
			// 
			// comboBoxLongEW
			// 
			resources.ApplyResources(this.comboBoxLongEW, "comboBoxLongEW");
			this.comboBoxLongEW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLongEW.FormattingEnabled = true;
			this.comboBoxLongEW.Items.AddRange(new object[] {
            "E",
            "W"});
			this.comboBoxLongEW.Location = new System.Drawing.Point(113, 126);
			this.comboBoxLongEW.Name = "comboBoxLongEW";
			this.comboBoxLongEW.Size = new System.Drawing.Size(48, 20);
			this.comboBoxLongEW.TabIndex = 17;
			// 
			// textBoxHeight
			// 
			resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
			this.textBoxHeight.Location = new System.Drawing.Point(113, 149);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(100, 21);
			this.textBoxHeight.TabIndex = 6;
			this.textBoxHeight.Leave += new System.EventHandler(this.textBoxDoubleVal_Leave);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.comboBox1);
			this.groupBox1.Controls.Add(this.radioButtonOnline);
			this.groupBox1.Controls.Add(this.radioButtonOutline);
			this.groupBox1.Controls.Add(this.checkBoxEphemeris);
			this.groupBox1.Location = new System.Drawing.Point(11, 194);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(376, 76);
			this.groupBox1.TabIndex = 42;
			this.groupBox1.TabStop = false;
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(133, 51);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(86, 20);
			this.comboBox1.TabIndex = 26;
			this.comboBox1.DropDown += new System.EventHandler(this.comboBox1_DropDown);
			// 
			// radioButtonOnline
			// 
			resources.ApplyResources(this.radioButtonOnline, "radioButtonOnline");
			this.radioButtonOnline.AutoSize = true;
			this.radioButtonOnline.Checked = true;
			this.radioButtonOnline.Location = new System.Drawing.Point(30, 32);
			this.radioButtonOnline.Name = "radioButtonOnline";
			this.radioButtonOnline.Size = new System.Drawing.Size(89, 16);
			this.radioButtonOnline.TabIndex = 25;
			this.radioButtonOnline.TabStop = true;
			this.radioButtonOnline.UseVisualStyleBackColor = true;
			this.radioButtonOnline.CheckedChanged += new System.EventHandler(this.radioButtonOnline_CheckedChanged);
			// 
			// radioButtonOutline
			// 
			resources.ApplyResources(this.radioButtonOutline, "radioButtonOutline");
			this.radioButtonOutline.AutoSize = true;
			this.radioButtonOutline.Location = new System.Drawing.Point(30, 54);
			this.radioButtonOutline.Name = "radioButtonOutline";
			this.radioButtonOutline.Size = new System.Drawing.Size(95, 16);
			this.radioButtonOutline.TabIndex = 25;
			this.radioButtonOutline.TabStop = true;
			this.radioButtonOutline.UseVisualStyleBackColor = true;
			this.radioButtonOutline.CheckedChanged += new System.EventHandler(this.radioButtonOnline_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.radioButtonWarm);
			this.groupBox2.Controls.Add(this.radioButtonCold);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Location = new System.Drawing.Point(11, 268);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(376, 30);
			this.groupBox2.TabIndex = 42;
			this.groupBox2.TabStop = false;
			// 
			// radioButtonWarm
			// 
			resources.ApplyResources(this.radioButtonWarm, "radioButtonWarm");
			this.radioButtonWarm.AutoSize = true;
			this.radioButtonWarm.Location = new System.Drawing.Point(224, 10);
			this.radioButtonWarm.Name = "radioButtonWarm";
			this.radioButtonWarm.Size = new System.Drawing.Size(77, 16);
			this.radioButtonWarm.TabIndex = 25;
			this.radioButtonWarm.UseVisualStyleBackColor = true;
			// 
			// radioButtonCold
			// 
			resources.ApplyResources(this.radioButtonCold, "radioButtonCold");
			this.radioButtonCold.AutoSize = true;
			this.radioButtonCold.Checked = true;
			this.radioButtonCold.Location = new System.Drawing.Point(106, 10);
			this.radioButtonCold.Name = "radioButtonCold";
			this.radioButtonCold.Size = new System.Drawing.Size(77, 16);
			this.radioButtonCold.TabIndex = 25;
			this.radioButtonCold.TabStop = true;
			this.radioButtonCold.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 12);
			this.label1.TabIndex = 41;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Location = new System.Drawing.Point(12, 9);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 30);
			this.buttonOK.TabIndex = 23;
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// checkBoxWithHeader
			// 
			resources.ApplyResources(this.checkBoxWithHeader, "checkBoxWithHeader");
			this.checkBoxWithHeader.AutoSize = true;
			this.checkBoxWithHeader.Checked = true;
			this.checkBoxWithHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxWithHeader.Location = new System.Drawing.Point(4, 147);
			this.checkBoxWithHeader.Name = "checkBoxWithHeader";
			this.checkBoxWithHeader.Size = new System.Drawing.Size(90, 16);
			this.checkBoxWithHeader.TabIndex = 24;
			this.checkBoxWithHeader.Text = "With Header";
			this.checkBoxWithHeader.UseVisualStyleBackColor = true;
			this.checkBoxWithHeader.Visible = false;
			// 
			// radioButtonRxNetwork
			// 
			resources.ApplyResources(this.radioButtonRxNetwork, "radioButtonRxNetwork");
			this.radioButtonRxNetwork.AutoSize = true;
			this.radioButtonRxNetwork.Location = new System.Drawing.Point(4, 194);
			this.radioButtonRxNetwork.Name = "radioButtonRxNetwork";
			this.radioButtonRxNetwork.Size = new System.Drawing.Size(83, 16);
			this.radioButtonRxNetwork.TabIndex = 33;
			this.radioButtonRxNetwork.Text = "Rx Network";
			this.radioButtonRxNetwork.UseVisualStyleBackColor = true;
			this.radioButtonRxNetwork.Visible = false;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(12, 49);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 29);
			this.buttonCancel.TabIndex = 24;
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// radioButtonRinexFile
			// 
			resources.ApplyResources(this.radioButtonRinexFile, "radioButtonRinexFile");
			this.radioButtonRinexFile.AutoSize = true;
			this.radioButtonRinexFile.Checked = true;
			this.radioButtonRinexFile.Location = new System.Drawing.Point(4, 172);
			this.radioButtonRinexFile.Name = "radioButtonRinexFile";
			this.radioButtonRinexFile.Size = new System.Drawing.Size(83, 16);
			this.radioButtonRinexFile.TabIndex = 32;
			this.radioButtonRinexFile.TabStop = true;
			this.radioButtonRinexFile.Text = "Rinex File";
			this.radioButtonRinexFile.UseVisualStyleBackColor = true;
			this.radioButtonRinexFile.Visible = false;
			this.radioButtonRinexFile.CheckedChanged += new System.EventHandler(this.radioButtonRinexFile_CheckedChanged);
			// 
			// labelTimeAcc
			// 
			resources.ApplyResources(this.labelTimeAcc, "labelTimeAcc");
			this.labelTimeAcc.AutoSize = true;
			this.labelTimeAcc.Location = new System.Drawing.Point(27, 57);
			this.labelTimeAcc.Name = "labelTimeAcc";
			this.labelTimeAcc.Size = new System.Drawing.Size(77, 12);
			this.labelTimeAcc.TabIndex = 35;
			// 
			// textBoxTimeAcc
			// 
			this.textBoxTimeAcc.Location = new System.Drawing.Point(113, 54);
			this.textBoxTimeAcc.Name = "textBoxTimeAcc";
			this.textBoxTimeAcc.Size = new System.Drawing.Size(48, 21);
			this.textBoxTimeAcc.TabIndex = 36;
			this.textBoxTimeAcc.Text = "0";
			this.textBoxTimeAcc.Leave += new System.EventHandler(this.textBoxIntVal_Leave);
			// 
			// labelTimeAccMs
			// 
			resources.ApplyResources(this.labelTimeAccMs, "labelTimeAccMs");
			this.labelTimeAccMs.AutoSize = true;
			this.labelTimeAccMs.Location = new System.Drawing.Point(167, 57);
			this.labelTimeAccMs.Name = "labelTimeAccMs";
			this.labelTimeAccMs.Size = new System.Drawing.Size(17, 12);
			this.labelTimeAccMs.TabIndex = 37;
			// 
			// SetBoardSysData
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(496, 501);
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "SetBoardSysData";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.SetBoardSysData_Load);
			this.Shown += new System.EventHandler(this.SetBoardSysData_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxNavFile_KeyDown);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Null before OK. After a successful OK it has exactly one element, the cold or warm start
		/// task.
		/// </summary>
		public BoardTask[] SyncTasks
		{
			get { return m_SyncTasks; }
		}
		
		private unsafe void GetEEFromRxN(RXN_MSL_Assistance *ptr)
		{
		}
		private void UpdateUI()
		{
			checkBoxTimeUTC_CheckedChanged(null, null);
			checkBoxEphemeris_CheckedChanged(null, null);
		}

		/// <summary>
		/// Replaces the whole box text; on a read error the message is shown and the existing text
		/// is kept.
		/// </summary>
		private void LoadFileIntoTextBox(string FilePath)
		{
			try
			{
				textBoxNavFile.Lines = File.ReadAllLines(FilePath);
				checkBoxWithHeader.Checked = true;
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void LoadTextBoxIntoFile(string FilePath)
		{
			try
			{
				// Changes the process-wide current directory, so a relative FilePath is resolved
				// against the application's folder.
				Environment.CurrentDirectory = Application.StartupPath;
				File.WriteAllLines(FilePath, textBoxNavFile.Lines);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void SetBoardSysData_Shown(object sender, EventArgs e)
		{
			//Prevent auto close;
			DialogResult = DialogResult.None;
		}

		/// <summary>
		/// Passing null, null reapplies the system-time rule, so the picker is enabled only when
		/// UTC is on and system time is off.
		/// </summary>
		private void checkBoxTimeUTC_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled = checkBoxTimeUTC.Checked;
			checkBoxUseSystemTime.Enabled = enabled;
			if (enabled)
			{ 
				utc_mode					= 1;
				checkBoxUseSystemTime_CheckedChanged(null, null);
			}
			else 
			{ 
				utc_mode					= 0;				
				dateTimePickerTimeUTC.Enabled = false;
			}
		}

		/// <summary>
		/// When unchecked, the picker keeps its last value for editing; checking refreshes it to
		/// the current UTC time.
		/// </summary>
		private void checkBoxUseSystemTime_CheckedChanged(object sender, EventArgs e)
		{
			dateTimePickerTimeUTC.Enabled = !checkBoxUseSystemTime.Checked;
			if (checkBoxUseSystemTime.Checked)
			{
				DateTime dateTime = System.DateTime.Now;
				DateTime dateUtcTime = dateTime.ToUniversalTime();
				dateTimePickerTimeUTC.Value = dateUtcTime;
			} 				
		}

		/// <summary>
		/// Disabled boxes are greyed; enabled ones are revalidated so their colour reflects the
		/// current text.
		/// </summary>
		private void textBoxIntVal_SetColor(object sender, EventArgs e)
		{
			if (((Control)sender).Enabled)
				this.textBoxIntVal_Leave(sender, null);
			else
				((TextBoxBase)sender).BackColor = SystemColors.Control;
		}

		private void textBoxDoubleVal_SetColor(object sender, EventArgs e)
		{
			if (((Control)sender).Enabled)
				this.textBoxDoubleVal_Leave(sender, null);
			else
				((TextBoxBase)sender).BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Empty text is accepted. Valid integers are stored as their absolute value, so "-12"
		/// becomes "12". Text that does not parse stays as typed and is marked yellow.
		/// </summary>
		private void textBoxIntVal_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(((TextBox)sender).Text))
			{
				((TextBoxBase)sender).BackColor = SystemColors.Window;
				return;
			}
			int value;
			if (int.TryParse(((TextBox)sender).Text, out value))
			{
				((TextBox)sender).Text = Math.Abs(value).ToString ();
				((TextBoxBase)sender).BackColor = SystemColors.Window;
			}
			else
				((TextBoxBase)sender).BackColor = System.Drawing.Color.Yellow;
		}

		/// <summary>
		/// Accepts empty text. For latitude and longitude the sign moves into the combo: "-33.5" in
		/// latitude becomes "33.5" with S selected. A positive value does not reset the combo to N.
		/// Height keeps its sign.
		/// </summary>
		private void textBoxDoubleVal_Leave(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(((TextBox)sender).Text))
			{
				((TextBoxBase)sender).BackColor = SystemColors.Window;
				return;
			}
			
			double value;
			if (double.TryParse(((TextBox)sender).Text, out value))
			{					
				if (sender != textBoxHeight)
				{
					((TextBox)sender).Text = Math.Abs(value).ToString ();
					if (value < 0)
					{
						if (sender == textBoxLatitude)
						{
							comboBoxLatNS.SelectedIndex = 1;
						}
						else if (sender == textBoxLongitude)
						{
							comboBoxLongEW.SelectedIndex = 1;
						}
					}
				}
				((TextBoxBase)sender).BackColor = SystemColors.Window;
			}
			else
				((TextBoxBase)sender).BackColor = System.Drawing.Color.Yellow;
		}

		/// <summary>
		/// The port list is enabled only when ephemeris is on and the non-online radio is chosen.
		/// </summary>
		private void checkBoxEphemeris_CheckedChanged(object sender, EventArgs e)
		{
			radioButtonOnline.Enabled = checkBoxEphemeris.Checked;
			radioButtonOutline.Enabled = checkBoxEphemeris.Checked;
			comboBox1.Enabled = checkBoxEphemeris.Checked && radioButtonOutline.Checked;
		}
		private void radioButtonRinexFile_CheckedChanged(object sender, EventArgs e)
		{
			checkBoxWithHeader.Enabled = radioButtonRinexFile.Checked;
			textBoxNavFile.Enabled = radioButtonRinexFile.Checked;
		}
		private void textBoxNavFile_DragEnter(object sender, DragEventArgs e)
		{
			// Only file drops get a copy cursor; other data is refused.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void textBoxNavFile_KeyDown(object sender, KeyEventArgs e)
		{
			// A multi-line text box has no select-all key of its own.
			if (e.Control && e.KeyCode == Keys.A)
			{
				textBoxNavFile.SelectAll();
				e.SuppressKeyPress = true;
			}
		}

		private void textBoxNavFile_DragDrop(object sender, DragEventArgs e)
		{
			string[] s = (string[])e.Data.GetData(DataFormats.FileDrop, false);
			// A drop of several files, or of a path that does not exist, is ignored.
			if((s.Length == 1)&&(File.Exists(s[0])))
				LoadFileIntoTextBox(s[0]);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			double lat, lon, height;
			uint posAcc;
			// First pass checks only that the fields parse. Any failure shows a message and
			// returns with the dialog still open and no field changed.
			if(checkBoxLocation.Checked)
			{
				double tmpval;
				uint uitmpval;
				if (!double.TryParse(textBoxLatitude.Text, out tmpval))
				{				
					MessageBox.Show("Invalid Latitude", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (!double.TryParse(textBoxLongitude.Text, out tmpval))
				{				
					MessageBox.Show("Invalid Longitude", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (!double.TryParse(textBoxHeight.Text, out tmpval))
				{				
					MessageBox.Show("Invalid Height", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (!uint.TryParse(textBoxPosAcc.Text, out uitmpval))
				{					
					MessageBox.Show("Invalid Position Accuracy", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}     
			
			// Slot 0 gets the start task; the array is cut to that single slot before closing.
			m_SyncTasks					    = new BoardTask[5];
			if (checkBoxEphemeris.Checked)
			{
				if (radioButtonOnline.Checked)
				{
					agps_mode = 0;
				}
				else
				{
					agps_mode = 1;
				}
			}
			else
			{
				agps_mode = 2;
			}
			// The mode fields and m_SyncTasks set from here on stay set if a later range check
			// returns early.
			if (radioButtonCold.Checked)	
			{
				start_mode = 1;
				m_SyncTasks[0]				= new TaskCold(DevConfigs.ReceiverBrand.NV08C_CSM);
			}			 
			else			  
			{
				start_mode = 0;
				m_SyncTasks[0] = new TaskWarm(DevConfigs.ReceiverBrand.NV08C_CSM);
			}			
			
			

			if (checkBoxTimeUTC.Checked)
			{
				DateTime day				= new DateTime();
				if (!checkBoxUseSystemTime.Checked)
				{
					DateTime now			= dateTimePickerTimeUTC.Value;
					this.setPickerTime		= now;
				}
				setTimeChecked              = checkBoxUseSystemTime.Checked;
				double.TryParse(textBoxTimeAcc.Text, out setTimeAcc);
				utc_mode					= 1;
			}
			else
			{
				utc_mode					= 0;
			}
			if (checkBoxLocation.Checked)
			{
				pos_mode					= 1;
				if (!double.TryParse(textBoxHeight.Text, out height))
				{					
					MessageBox.Show("Invalid Height", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Safe to convert here because the first pass already proved the text parses.
				lat = Convert.ToDouble(textBoxLatitude.Text);
				if (comboBoxLatDegRad.SelectedIndex == 0)				
				{
					if((lat > 90) || (lat < 0))
					{
						MessageBox.Show("Invalid Latitude: Latitude ranged from 0 to 90 Degrees", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
				// Radians are limited to 0..π/2 and converted, so 0.5 rad becomes about 28.648
				// degrees, or -28.648 with S selected.
				if (comboBoxLatDegRad.SelectedIndex == 1)				
				{
					if((lat > (Math.PI/2)) || (lat <0))
					{
						MessageBox.Show("Invalid Latitude: Latitude ranged from 0 to Pi/2 in Radians", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					lat = lat * 180 / Math.PI;
				}
				if ( comboBoxLatNS.SelectedIndex==1)
				{lat=lat*-1.0;}

				lon = Convert.ToDouble(textBoxLongitude.Text);			
				if (comboBoxLongDegRad.SelectedIndex == 0)				
				{
					if((lon > 180) || (lon < 0))
					{
						MessageBox.Show("Invalid Longitude: Longitude ranged from 0 to 180 Degrees", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}	

				// Radians are limited to 0..π; for example 3.0 rad becomes about 171.887 degrees
				// before the E/W sign is applied.
				if (comboBoxLongDegRad.SelectedIndex == 1)				
				{
					if((lon > Math.PI ) || (lon < 0))
					{
						MessageBox.Show("Invalid Longitude: Longitude ranged from 0 to Pi in Radians", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					lon = lon * 180 / Math.PI;
				}
				posAcc						= Convert.ToUInt32(textBoxPosAcc.Text);				
				if ( comboBoxLongEW.SelectedIndex==1)
				{lon=lon*-1.0;}

				Array.Resize(ref m_SyncTasks,2);
            
				
				
				setLat=lat;
				setLong=lon;
				setHeight=height;
				setPosAcc=posAcc;
			}
			else
			{
				pos_mode=0;
			}	
			
			Array.Resize(ref m_SyncTasks,1);
		   
			// The Shown handler cleared DialogResult, so the result is set explicitly here before
			// closing.
			DialogResult = DialogResult.OK;
            Close();
			
			
		}
		
		private void buttonCancel_Click(object sender, EventArgs e)
		{		
			
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// The orbit data's source: online, or the serial port chosen in the port list.
		/// </summary>
		private void radioButtonOnline_CheckedChanged(object sender, EventArgs e)
		{
			// Both radios share this handler, so it runs for each one that changes, and the final
			// checked state decides agps_mode.
			if(radioButtonOnline.Checked)
			{
				this.agps_mode=0;
				this.comboBox1.Enabled=false;
			}
			else
			{
				this.agps_mode=1;
				this.comboBox1.Enabled=true;
			}
			
		}

		private void comboBox1_DropDown(object sender, EventArgs e)
		{
			// Refilled on every drop-down so newly attached serial ports appear.
			comboBox1.Items.Clear();
			comboBox1.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
		
		}

		/// <summary>
		/// Setting Checked fires the handlers, which rewrite the mode fields. With agps_mode 2 the
		/// second radio is checked and agps_mode turns to 1, but the saved copy still clears the
		/// ephemeris box. OK then computes 2 again.
		/// </summary>
		private void SetBoardSysData_Load(object sender, EventArgs e)
		{
			// The radios' handler below rewrites agps_mode, so the caller's value is kept here.
			int agps=agps_mode;
			if(agps_mode==0)
			{radioButtonOnline.Checked=true;}
			else
			{radioButtonOutline.Checked=true;}
			if(utc_mode==1)
			{checkBoxTimeUTC.Checked=true;}
			else
			{checkBoxTimeUTC.Checked=false;}
			if(start_mode==1)
			{radioButtonCold.Checked=true;}
			else
			{radioButtonWarm.Checked=true;}
			if(pos_mode==1)
			{checkBoxLocation.Checked=true;}
			else
			{checkBoxLocation.Checked=false;}
			if(agps==2)
			{checkBoxEphemeris.Checked=false;}
			else
			{checkBoxEphemeris.Checked=true;}
		}

		private void labelLatitude_Click(object sender, EventArgs e)
		{
		
		}

		/// <summary>
		/// Toggles all position inputs and pos_mode together, then recolours them so disabled boxes
		/// turn grey and re-enabled ones are revalidated.
		/// </summary>
		private void checkBoxTimeLocation_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled = checkBoxLocation.Checked;
			comboBoxLatNS.Enabled = enabled;
			comboBoxLongEW.Enabled = enabled;
			textBoxLatitude.Enabled = enabled;
			textBoxLongitude.Enabled = enabled;
			comboBoxLatDegRad.Enabled = enabled;
			comboBoxLongDegRad.Enabled = enabled;
			textBoxHeight.Enabled = enabled;
			textBoxPosAcc.Enabled = enabled;
			if (enabled)
				pos_mode = 1;
			else pos_mode = 0;
			
			textBoxDoubleVal_SetColor(textBoxLatitude, null);
			textBoxDoubleVal_SetColor(textBoxLongitude, null);
			textBoxDoubleVal_SetColor(textBoxHeight, null);
			textBoxIntVal_SetColor(textBoxPosAcc, null);
		}
	}

	/// <summary>The orbit data's online source; the code gives it no address or format.</summary>
	public class SyncStream
	{
	}

	public struct RXN_MSL_Assistance
	{
	}
}
