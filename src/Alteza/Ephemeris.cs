/*
 * Compares per-satellite navigation fields loaded from a chosen file with the values reported by
 * one or two receiver boards, one satellite at a time. Configs fills the two device lists and a
 * parallel brand array. The Update All and Refresh buttons have the host run a TaskBoardNavi on
 * each selected board through RunTaskDelegate; Update All also feeds the file line by line to
 * RinexPar. When a board parser raises DataUpdatedEvent, DataUpdated marshals the call onto the
 * form's thread and UpdateSVData redraws the table if the satellite is the one selected. The
 * redraw reads fields from the parsers' raw memory at fixed offsets, and m_WithDev2, set only by
 * the two buttons, decides whether a second board column is read and compared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
    /// <summary>
    /// The ICommonMDI message callbacks are left empty; this form gets its data only from the
    /// parser objects it creates.
    /// </summary>
    public class Ephemeris : Form, ICommonMDI
    {
        private System.Windows.Forms.ComboBox comboBoxSVID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listViewData;
        private System.Windows.Forms.ColumnHeader columnHeaderField;
        private System.Windows.Forms.ColumnHeader columnHeaderRinexVal;
        private System.Windows.Forms.ColumnHeader columnHeaderBoard1Val;
        private System.Windows.Forms.ColumnHeader columnHeaderDiff;
        private System.Windows.Forms.Button buttonUpdateAll;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxDev1;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.CheckBox checkBoxCOM2;
        private System.Windows.Forms.ComboBox comboBoxDev2;
        /// <summary>
        /// Owned designer components, released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Items "1" to "32" are added in order, so list index i always shows satellite i+1, which
        /// UpdateSVData relies on when it matches an incoming svid.
        /// </summary>
        public Ephemeris()
        {
            InitializeComponent();

            for(int i=1; i<=32; i++)
            {
                int id = i;
                comboBoxSVID.Items.Add(id.ToString());
            }

            // Setting the index raises SelectedIndexChanged, but RinexPar is still null here, so
            // the handler draws nothing.
            comboBoxSVID.SelectedIndex = 0;

            m_WithDev2 = false;

            // Built here, before any button can create a parser, so DataUpdated always has a
            // target to invoke.
            updateDataDelegate = new BoardNaviParser.DataUpdated(UpdateSVData);

            // Initial value returned by Status until the owner assigns another.
            Status = 255;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The list starts with four columns (Field, Rinex, Board 1, Diff), so the
        /// difference column is at index 3; the button handlers insert a Board 2 column at index 3,
        /// which moves Diff to index 4. comboBoxDev2 starts disabled to match the unchecked
        /// checkBoxCOM2.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ephemeris));
            this.comboBoxSVID = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listViewData = new System.Windows.Forms.ListView();
            this.columnHeaderField = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRinexVal = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderBoard1Val = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDiff = new System.Windows.Forms.ColumnHeader();
            this.buttonUpdateAll = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelFile = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxDev1 = new System.Windows.Forms.ComboBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.checkBoxCOM2 = new System.Windows.Forms.CheckBox();
            this.comboBoxDev2 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboBoxSVID
            // 
            this.comboBoxSVID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSVID.FormattingEnabled = true;
            this.comboBoxSVID.Location = new System.Drawing.Point(50, 32);
            this.comboBoxSVID.Name = "comboBoxSVID";
            this.comboBoxSVID.Size = new System.Drawing.Size(63, 20);
            this.comboBoxSVID.TabIndex = 5;
            this.comboBoxSVID.SelectedIndexChanged += new System.EventHandler(this.comboBoxSVID_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "SVID:";
            // 
            // listViewData
            // 
            this.listViewData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderField,
            this.columnHeaderRinexVal,
            this.columnHeaderBoard1Val,
            this.columnHeaderDiff});
            this.listViewData.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listViewData.GridLines = true;
            this.listViewData.Location = new System.Drawing.Point(0, 67);
            this.listViewData.Name = "listViewData";
            this.listViewData.Size = new System.Drawing.Size(500, 402);
            this.listViewData.TabIndex = 2;
            this.listViewData.UseCompatibleStateImageBehavior = false;
            this.listViewData.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderField
            // 
            this.columnHeaderField.Text = "Field";
            this.columnHeaderField.Width = 88;
            // 
            // columnHeaderRinexVal
            // 
            this.columnHeaderRinexVal.Text = "Rinex";
            this.columnHeaderRinexVal.Width = 180;
            // 
            // columnHeaderBoard1Val
            // 
            this.columnHeaderBoard1Val.Text = "Board 1";
            this.columnHeaderBoard1Val.Width = 179;
            // 
            // columnHeaderDiff
            // 
            this.columnHeaderDiff.Text = "Diff";
            this.columnHeaderDiff.Width = 40;
            // 
            // buttonUpdateAll
            // 
            this.buttonUpdateAll.Location = new System.Drawing.Point(422, 6);
            this.buttonUpdateAll.Name = "buttonUpdateAll";
            this.buttonUpdateAll.Size = new System.Drawing.Size(66, 28);
            this.buttonUpdateAll.TabIndex = 4;
            this.buttonUpdateAll.Text = "Update All";
            this.buttonUpdateAll.UseVisualStyleBackColor = true;
            this.buttonUpdateAll.Click += new System.EventHandler(this.buttonUpdateAll_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "Rinex File:";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(73, 10);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(30, 18);
            this.buttonBrowse.TabIndex = 0;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelFile
            // 
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(116, 14);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(0, 12);
            this.labelFile.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(250, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "COM1:";
            // 
            // comboBoxDev1
            // 
            this.comboBoxDev1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDev1.FormattingEnabled = true;
            this.comboBoxDev1.Location = new System.Drawing.Point(296, 10);
            this.comboBoxDev1.Name = "comboBoxDev1";
            this.comboBoxDev1.Size = new System.Drawing.Size(63, 20);
            this.comboBoxDev1.TabIndex = 1;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRefresh.BackgroundImage")));
            this.buttonRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonRefresh.Location = new System.Drawing.Point(119, 29);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(31, 29);
            this.buttonRefresh.TabIndex = 6;
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // checkBoxCOM2
            // 
            this.checkBoxCOM2.AutoSize = true;
            this.checkBoxCOM2.Location = new System.Drawing.Point(231, 34);
            this.checkBoxCOM2.Name = "checkBoxCOM2";
            this.checkBoxCOM2.Size = new System.Drawing.Size(54, 16);
            this.checkBoxCOM2.TabIndex = 2;
            this.checkBoxCOM2.Text = "COM2:";
            this.checkBoxCOM2.UseVisualStyleBackColor = true;
            this.checkBoxCOM2.CheckStateChanged += new System.EventHandler(this.checkBoxCOM2_CheckStateChanged);
            // 
            // comboBoxDev2
            // 
            this.comboBoxDev2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDev2.Enabled = false;
            this.comboBoxDev2.FormattingEnabled = true;
            this.comboBoxDev2.Location = new System.Drawing.Point(296, 34);
            this.comboBoxDev2.Name = "comboBoxDev2";
            this.comboBoxDev2.Size = new System.Drawing.Size(63, 20);
            this.comboBoxDev2.TabIndex = 3;
            // 
            // Ephemeris
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 469);
            this.Controls.Add(this.listViewData);
            this.Controls.Add(this.comboBoxDev2);
            this.Controls.Add(this.checkBoxCOM2);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.comboBoxDev1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonUpdateAll);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxSVID);
            this.Name = "Ephemeris";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Ephemeris";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Supplied by the owner; both buttons call it through Invoke with a device name and the
        /// task to run on that device, so it must be assigned before either button is used.
        /// </summary>
        public delegate void RunTask(String TargetDevName, BoardTask Task);
        public Ephemeris.RunTask RunTaskDelegate;
        /// <summary>
        /// Wraps UpdateSVData so DataUpdated can pass it to Invoke.
        /// </summary>
        public BoardNaviParser.DataUpdated updateDataDelegate;

        /// <summary>
        /// Stays null until a file is picked; Update All then skips file parsing.
        /// </summary>
        private String RinexFilePath;
        /// <summary>
        /// Replaced by new instances on every Update All, which discards earlier data; Refresh only
        /// creates the ones still missing.
        /// </summary>
        private RinexFileParser RinexPar;
        private BoardNaviParser BoardPar1;
        private BoardNaviParser BoardPar2;

        /// <summary>
        /// True only after a button click with COM2 checked; tells the table redraw to read
        /// BoardPar2 and to expect three value cells per row.
        /// </summary>
        private bool m_WithDev2;

        /// <summary>
        /// Parallel to the items of both device combos: brands[k] belongs to the device shown at
        /// index k, so SelectedIndex picks the brand for a task.
        /// </summary>
        private DevConfigs.ReceiverBrand[] brands;

        int status, dIndex;

        #region ICommonMDI Members

        /// <summary>
        /// No resources to reload; kept empty to satisfy the interface.
        /// </summary>
        public void ReloadResource()
        {
        }

        public unsafe void UpdateNMEA(string name, NMEA* nmea)
        {
        }

        public unsafe void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info)
        {

        }

        /// <summary>
        /// Write-only. Rebuilds both device lists and the brand array from scratch, so earlier
        /// selections are lost on every assignment.
        /// </summary>
        public unsafe System.Collections.ArrayList Configs
        {
            set
            {
                comboBoxDev1.Items.Clear();
                comboBoxDev2.Items.Clear();
                brands = new DevConfigs.ReceiverBrand[value.Count];
                int i = 0;
                // Names go to both combos and the brand to the same index i, keeping the three
                // collections in step.
                foreach (DevConfigsWrapper cfg in System.Collections.ArrayList.Synchronized(value))
                {
                    comboBoxDev1.Items.Add(new string(UTGLOBAL.GetDeviceName(&(cfg.devConfigs->Name))));
                    comboBoxDev2.Items.Add(new string(UTGLOBAL.GetDeviceName(&(cfg.devConfigs->Name))));
                    brands[i] = (DevConfigs.ReceiverBrand)cfg.devConfigs->brandInd;
                    i++;
                }
                // With no devices both combos stay empty and the buttons return early. With one
                // device both combos show it; with two or more, COM2 defaults to the second so the
                // two boards differ.
                if (comboBoxDev1.Items.Count > 0)
                {
                    comboBoxDev1.Text = comboBoxDev1.Items[0].ToString();
                    if (comboBoxDev2.Items.Count > 1)
                        comboBoxDev2.Text = comboBoxDev2.Items[1].ToString();
                    else
                        comboBoxDev2.Text = comboBoxDev2.Items[0].ToString();
                }
            }
        }

        /// <summary>
        /// Plain stored value with no side effects.
        /// </summary>
        public int Status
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
        /// <summary>
        /// Plain stored value; nothing in this form reads it.
        /// </summary>
        public int DeviceIndex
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


        #endregion

        /// <summary>
        /// Handler for both board parsers. Control.Invoke runs UpdateSVData on the thread that owns
        /// the form and waits for it, so the raising thread blocks until the table is redrawn.
        /// </summary>
        private void DataUpdated(Int32 svid)
        {
            this.Invoke(updateDataDelegate, new Object[] { svid });
        }

        /// <summary>
        /// Redraws only for the satellite on screen. Example: with "5" selected (index 4), svid 5
        /// redraws and svid 7 or a negative svid is ignored. The handler ignores its sender and
        /// event arguments, so nulls are passed.
        /// </summary>
        private void UpdateSVData(Int32 svid)
        {
            if (svid >= 0
                && svid == (comboBoxSVID.SelectedIndex + 1))
                comboBoxSVID_SelectedIndexChanged(null, null);
        }
        /// <summary>
        /// Starts a full download: new parsers, a task per selected board, column setup, then the
        /// file parse.
        /// </summary>
        private void buttonUpdateAll_Click(object sender, EventArgs e)
        {
            // With no device in the list there is no board to ask.
            if (comboBoxDev1.SelectedIndex < 0)
                return;
            // Handlers are attached to the new parsers only; earlier instances are simply dropped.
            RinexPar    =   new RinexFileParser(true);
            BoardPar1   =   new BoardNaviParser();
            BoardPar2   =   new BoardNaviParser();
            BoardPar1.DataUpdatedEvent += new BoardNaviParser.DataUpdated(DataUpdated);
            BoardPar2.DataUpdatedEvent += new BoardNaviParser.DataUpdated(DataUpdated);

            // The brand comes from the same index as the device name, relying on brands matching
            // the combo order.
            this.Invoke(RunTaskDelegate,
                new Object[] 
                {
                    comboBoxDev1.Text, 
                    new TaskBoardNavi(BoardPar1, brands[comboBoxDev1.SelectedIndex])
                });
            // Repeated clicks must not add a second Board 2 column, hence the key check before
            // inserting at index 3; after the insert Diff sits at index 4.
            if (checkBoxCOM2.Checked)
            {
                // Show second ephemeris view
                if (listViewData.Columns.IndexOfKey("columnHeaderBoard2Val") == -1)
                    listViewData.Columns.Insert(3, "columnHeaderBoard2Val", "Board 2");
                // Add COM2 task
                listViewData.Columns[4].Text = "Dev1 - Dev2";
                // comboBoxDev2 holds the same items as comboBoxDev1, so its index selects from the
                // same brands array.
                this.Invoke(RunTaskDelegate,
                    new Object[] 
                    {
                        comboBoxDev2.Text, 
                        new TaskBoardNavi(BoardPar2, brands[comboBoxDev2.SelectedIndex])
                    });
                // Set after the tasks are started; a redraw reads BoardPar2 only while this is
                // true.
                m_WithDev2 = true;
            }
            else
            {
                // Without COM2 the Board 2 column is removed, so Diff returns to index 3 and is
                // relabelled for the file-versus-board difference.
                if (listViewData.Columns.IndexOfKey("columnHeaderBoard2Val") != -1)
                    listViewData.Columns.RemoveByKey("columnHeaderBoard2Val");

                listViewData.Columns[3].Text = "Rinex - Dev1";
                m_WithDev2 = false;
            }


            // Every line of the file is passed to RinexPar.Parse in file order; an empty file
            // makes no calls.
            if (RinexFilePath != null)
            {
                using (System.IO.StreamReader sw = new System.IO.StreamReader(RinexFilePath))
                {
                    String line = sw.ReadLine();

                    if (line != null)
                    {
                        do
                        {
                            RinexPar.Parse(line);
                            line = sw.ReadLine();
                        } while (line != null);
                    }
                }
            }

        }

        /// <summary>
        /// Only the path is stored; the file is read on the next Update All. Cancelling leaves the
        /// previous path and label unchanged.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            String filename; 
            System.Windows.Forms.OpenFileDialog openDlg = new OpenFileDialog();
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                filename = openDlg.FileName;
                RinexFilePath = filename;
                labelFile.Text = System.IO.Path.GetFileName(filename);
            }
        }

        /// <summary>
        /// Rebuilds the table for the selected satellite from raw parser memory, then adds a
        /// difference cell and a colour to every row.
        /// </summary>
        private unsafe void comboBoxSVID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both are needed before any read; BoardPar2 is read only when m_WithDev2 is true.
            if (RinexPar != null && BoardPar1 != null)
            {
                int prn = Convert.ToInt32(comboBoxSVID.Text);
                // Each satellite has a 208-byte record and every field is read at a fixed distance
                // back from the record's end. Example: prn 1 gives offset 208, so af0 at -152 is
                // 56 bytes into the first record; prn 2 gives 416, so af0 is at 264, also 56 bytes
                // into the second record. All distances used lie between 16 and 200, so reads stay
                // within that satellite's record.
                int offset = prn * 208;
                listViewData.Items.Clear();
                ListViewItem li;

                // The file and board buffers are read with the same offsets, so they must share
                // one record layout.
                byte* rinexData = (byte*)RinexPar.data;
                byte* board1Data = (byte*)BoardPar1.naviData;
                byte* board2Data = m_WithDev2 ? (byte*)BoardPar2.naviData : null;

                // Each row is the field name, then the file value, the board 1 value and, with two
                // boards, the board 2 value; SubItems[0] is the name.
                li = listViewData.Items.Add("af0");
                double af0 = *(double*)(rinexData + offset - 152);
                li.SubItems.Add(af0.ToString());
                double r1af0 = *(double*)(board1Data + offset - 152);
                li.SubItems.Add(r1af0.ToString());
                if (m_WithDev2)
                {
                    double r2af0 = *(double*)(board2Data + offset - 152);
                    li.SubItems.Add(r2af0.ToString());
                }

                li = listViewData.Items.Add("af1");
                double af1 = *(double*)(rinexData + offset - 160);
                li.SubItems.Add(af1.ToString());
                double r1af1 = *(double*)(board1Data + offset - 160);
                li.SubItems.Add(r1af1.ToString());
                if (m_WithDev2)
                {
                    double r2af1 = *(double*)(board2Data + offset - 160);
                    li.SubItems.Add(r2af1.ToString());
                }

                li = listViewData.Items.Add("af2");
                double af2 = *(double*)(rinexData + offset - 168);
                li.SubItems.Add(af2.ToString());
                double r1af2 = *(double*)(board1Data + offset - 168);
                li.SubItems.Add(r1af2.ToString());
                if (m_WithDev2)
                {
                    double r2af2 = *(double*)(board2Data + offset - 168);
                    li.SubItems.Add(r2af2.ToString());
                }

                li = listViewData.Items.Add("cic");
                double cic = *(double*)(rinexData + offset - 48);
                li.SubItems.Add(cic.ToString());
                double r1cic = *(double*)(board1Data + offset - 48);
                li.SubItems.Add(r1cic.ToString());
                if (m_WithDev2)
                {
                    double r2cic = *(double*)(board2Data + offset - 48);
                    li.SubItems.Add(r2cic.ToString());
                }

                li = listViewData.Items.Add("cis");
                double cis = *(double*)(rinexData + offset - 40);
                li.SubItems.Add(cis.ToString());
                double r1cis = *(double*)(board1Data + offset - 40);
                li.SubItems.Add(r1cis.ToString());
                if (m_WithDev2)
                {
                    double r2cis = *(double*)(board2Data + offset - 40);
                    li.SubItems.Add(r2cis.ToString());
                }

                li = listViewData.Items.Add("crc");
                double crc = *(double*)(rinexData + offset - 32);
                li.SubItems.Add(crc.ToString());
                double r1crc = *(double*)(board1Data + offset - 32);
                li.SubItems.Add(r1crc.ToString());
                if (m_WithDev2)
                {
                    double r2crc = *(double*)(board2Data + offset - 32);
                    li.SubItems.Add(r2crc.ToString());
                }

                li = listViewData.Items.Add("crs");
                double crs = *(double*)(rinexData + offset - 24);
                li.SubItems.Add(crs.ToString());
                double r1crs = *(double*)(board1Data + offset - 24);
                li.SubItems.Add(r1crs.ToString());
                if (m_WithDev2)
                {
                    double r2crs = *(double*)(board2Data + offset - 24);
                    li.SubItems.Add(r2crs.ToString());
                }

                li = listViewData.Items.Add("cuc");
                double cuc = *(double*)(rinexData + offset - 64);
                li.SubItems.Add(cuc.ToString());
                double r1cuc = *(double*)(board1Data + offset - 64);
                li.SubItems.Add(r1cuc.ToString());
                if (m_WithDev2)
                {
                    double r2cuc = *(double*)(board2Data + offset - 64);
                    li.SubItems.Add(r2cuc.ToString());
                }

                li = listViewData.Items.Add("cus");
                double cus = *(double*)(rinexData + offset - 56);
                li.SubItems.Add(cus.ToString());
                double r1cus = *(double*)(board1Data + offset - 56);
                li.SubItems.Add(r1cus.ToString());
                if (m_WithDev2)
                {
                    double r2cus = *(double*)(board2Data + offset - 56);
                    li.SubItems.Add(r2cus.ToString());
                }

                li = listViewData.Items.Add("dn");
                double dn = *(double*)(rinexData + offset - 128);
                li.SubItems.Add(dn.ToString());
                double r1dn = *(double*)(board1Data + offset - 128);
                li.SubItems.Add(r1dn.ToString());
                if (m_WithDev2)
                {
                    double r2dn = *(double*)(board2Data + offset - 128);
                    li.SubItems.Add(r2dn.ToString());
                }

                li = listViewData.Items.Add("e");
                double ecc = *(double*)(rinexData + offset - 120);
                li.SubItems.Add(ecc.ToString());
                double r1e = *(double*)(board1Data + offset - 120);
                li.SubItems.Add(r1e.ToString());
                if (m_WithDev2)
                {
                    double r2e = *(double*)(board2Data + offset - 120);
                    li.SubItems.Add(r2e.ToString());
                }

                li = listViewData.Items.Add("health");
                // Read as a signed int and cast to uint, so -1 would show as 4294967295.
                uint health = (uint)*(int*)(rinexData + offset - 196);
                li.SubItems.Add(health.ToString());
                uint r1health = (uint)*(int*)(board1Data + offset - 196);
                li.SubItems.Add(r1health.ToString());
                if (m_WithDev2)
                {
                    uint r2health = (uint)*(int*)(board2Data + offset - 196);
                    li.SubItems.Add(r2health.ToString());
                }

                li = listViewData.Items.Add("i0");
                double i0 = *(double*)(rinexData + offset - 104);
                li.SubItems.Add(i0.ToString());
                double r1i0 = *(double*)(board1Data + offset - 104);
                li.SubItems.Add(r1i0.ToString());
                if (m_WithDev2)
                {
                    double r2i0 = *(double*)(board2Data + offset - 104);
                    li.SubItems.Add(r2i0.ToString());
                }

                li = listViewData.Items.Add("idot");
                double idot = *(double*)(rinexData + offset - 96);
                li.SubItems.Add(idot.ToString());
                double r1idot = *(double*)(board1Data + offset - 96);
                li.SubItems.Add(r1idot.ToString());
                if (m_WithDev2)
                {
                    double r2idot = *(double*)(board2Data + offset - 96);
                    li.SubItems.Add(r2idot.ToString());
                }

                li = listViewData.Items.Add("idoc");
                // idoc, health and wn are 4-byte ints at 200, 196 and 192, and ura is an int at
                // 16; all other fields are 8-byte doubles.
                int idoc = *(int*)(rinexData + offset - 200);
                li.SubItems.Add(idoc.ToString());
                int r1idoc = *(int*)(board1Data + offset - 200);
                li.SubItems.Add(r1idoc.ToString());
                if (m_WithDev2)
                {
                    int r2idoc = *(int*)(board2Data + offset - 200);
                    li.SubItems.Add(r2idoc.ToString());
                }

                li = listViewData.Items.Add("m0");
                double m0 = *(double*)(rinexData + offset - 136);
                li.SubItems.Add(m0.ToString());
                double r1m0 = *(double*)(board1Data + offset - 136);
                li.SubItems.Add(r1m0.ToString());
                if (m_WithDev2)
                {
                    double r2m0 = *(double*)(board2Data + offset - 136);
                    li.SubItems.Add(r2m0.ToString());
                }

                li = listViewData.Items.Add("omega");
                double omega = *(double*)(rinexData + offset - 80);
                li.SubItems.Add(omega.ToString());
                double r1omega = *(double*)(board1Data + offset - 80);
                li.SubItems.Add(r1omega.ToString());
                if (m_WithDev2)
                {
                    double r2omega = *(double*)(board2Data + offset - 80);
                    li.SubItems.Add(r2omega.ToString());
                }

                li = listViewData.Items.Add("omega0");
                double omega0 = *(double*)(rinexData + offset - 88);
                li.SubItems.Add(omega0.ToString());
                double r1omega0 = *(double*)(board1Data + offset - 88);
                li.SubItems.Add(r1omega0.ToString());
                if (m_WithDev2)
                {
                    double r2omega0 = *(double*)(board2Data + offset - 88);
                    li.SubItems.Add(r2omega0.ToString());
                }

                li = listViewData.Items.Add("omegadot");
                double omegadot = *(double*)(rinexData + offset - 72);
                li.SubItems.Add(omegadot.ToString());
                double r1omegadot = *(double*)(board1Data + offset - 72);
                li.SubItems.Add(r1omegadot.ToString());
                if (m_WithDev2)
                {
                    double r2omegadot = *(double*)(board2Data + offset - 72);
                    li.SubItems.Add(r2omegadot.ToString());
                }

                li = listViewData.Items.Add("sqrta");
                double sqrta = *(double*)(rinexData + offset - 112);
                li.SubItems.Add(sqrta.ToString());
                double r1sqrta = *(double*)(board1Data + offset - 112);
                li.SubItems.Add(r1sqrta.ToString());
                if (m_WithDev2)
                {
                    double r2sqrta = *(double*)(board2Data + offset - 112);
                    li.SubItems.Add(r2sqrta.ToString());
                }

                li = listViewData.Items.Add("tgd");
                double tgd = *(double*)(rinexData + offset - 184);
                li.SubItems.Add(tgd.ToString());
                double r1tgd = *(double*)(board1Data + offset - 184);
                li.SubItems.Add(r1tgd.ToString());
                if (m_WithDev2)
                {
                    double r2tgd = *(double*)(board2Data + offset - 184);
                    li.SubItems.Add(r2tgd.ToString());
                }

                li = listViewData.Items.Add("toc");
                double toc = *(double*)(rinexData + offset - 176);
                li.SubItems.Add(toc.ToString());
                double r1toc = *(double*)(board1Data + offset - 176);
                li.SubItems.Add(r1toc.ToString());
                if (m_WithDev2)
                {
                    double r2toc = *(double*)(board2Data + offset - 176);
                    li.SubItems.Add(r2toc.ToString());
                }

                li = listViewData.Items.Add("toe");
                double toe = *(double*)(rinexData + offset - 144);
                li.SubItems.Add(toe.ToString());
                double r1toe = *(double*)(board1Data + offset - 144);
                li.SubItems.Add(r1toe.ToString());
                if (m_WithDev2)
                {
                    double r2toe = *(double*)(board2Data + offset - 144);
                    li.SubItems.Add(r2toe.ToString());
                }

                li = listViewData.Items.Add("ura");
                int ura = *(int*)(rinexData + offset - 16);
                li.SubItems.Add(ura.ToString());
                int r1ura = *(int*)(board1Data + offset - 16);
                li.SubItems.Add(r1ura.ToString());
                if (m_WithDev2)
                {
                    int r2ura = *(int*)(board2Data + offset - 16);
                    li.SubItems.Add(r2ura.ToString());
                }

                li = listViewData.Items.Add("wn");
                int wn = *(int*)(rinexData + offset - 192);
                li.SubItems.Add(wn.ToString());
                int r1wn = *(int*)(board1Data + offset - 192);
                li.SubItems.Add(r1wn.ToString());
                if (m_WithDev2)
                {
                    int r2wn = *(int*)(board2Data + offset - 192);
                    li.SubItems.Add(r2wn.ToString());
                }

                // With two boards, cells 1 to 3 hold file, board 1 and board 2 values, and the
                // appended cell is board 1 minus board 2. A row gets that cell only when both
                // board values parse.
                if (m_WithDev2)
                {
                    foreach (ListViewItem wrtLi in listViewData.Items)
                    {
                        double r1, r2, result;

                        if (Double.TryParse(wrtLi.SubItems[2].Text, out r1) &&
                            Double.TryParse(wrtLi.SubItems[3].Text, out r2))
                        {
                            result = r1 - r2;
                            wrtLi.SubItems.Add(result.ToString());
                        }

                        // Colour compares the displayed text: all three equal is green, all three
                        // different is red, and exactly two equal is orange. Example: "5", "5",
                        // "6" gives orange.
                        if (wrtLi.SubItems[1].Text == wrtLi.SubItems[2].Text &&
                            wrtLi.SubItems[2].Text == wrtLi.SubItems[3].Text)
                            wrtLi.ForeColor = Color.Green;
                        else
                            if (wrtLi.SubItems[1].Text != wrtLi.SubItems[2].Text &&
                                wrtLi.SubItems[2].Text != wrtLi.SubItems[3].Text &&
                                wrtLi.SubItems[3].Text != wrtLi.SubItems[1].Text)
                                wrtLi.ForeColor = Color.Red;
                            else
                                wrtLi.ForeColor = Color.DarkOrange;
                    }
                }
                else
                {
                    // With one board the appended cell is file value minus board 1 value; equal
                    // text is green, anything else red.
                    foreach (ListViewItem wrtLi in listViewData.Items)
                    {
                        double r1, r2, result;

                        if (Double.TryParse(wrtLi.SubItems[1].Text, out r1) &&
                            Double.TryParse(wrtLi.SubItems[2].Text, out r2))
                        {
                            result = r1 - r2;
                            wrtLi.SubItems.Add(result.ToString());
                        }

                        if (wrtLi.SubItems[1].Text == wrtLi.SubItems[2].Text)
                            wrtLi.ForeColor = Color.Green;
                        else
                            wrtLi.ForeColor = Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// Like Update All but keeps existing parsers and data, asks each board only for the
        /// selected satellite, and does not reread the file.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // With no device selected there is no board to ask.
            if (comboBoxDev1.SelectedIndex < 0)
                return;
            // An empty file parser is created if none exists so the redraw's null check can pass
            // once board data arrives.
            if (RinexPar == null)
                RinexPar = new RinexFileParser(true);
            // Handlers are attached only when a parser is created, so repeated clicks do not
            // subscribe DataUpdated twice.
            if (BoardPar1 == null)
            {
                BoardPar1 = new BoardNaviParser();
                BoardPar1.DataUpdatedEvent += new BoardNaviParser.DataUpdated(DataUpdated);
            }
            if (BoardPar2 == null)
            {
                BoardPar2 = new BoardNaviParser();
                BoardPar2.DataUpdatedEvent += new BoardNaviParser.DataUpdated(DataUpdated);
            }

            // The satellite text is "1" to "32", which always fits the signed byte the task takes.
            this.Invoke(RunTaskDelegate,
                new Object[] 
                {
                    comboBoxDev1.Text, 
                    new TaskBoardNavi(BoardPar1, brands[comboBoxDev1.SelectedIndex], Convert.ToSByte(comboBoxSVID.Text))
                });
            // Same column handling as Update All, so both buttons leave the list with matching
            // headers.
            if (checkBoxCOM2.Checked)
            {
                // Show second ephemeris view
                if (listViewData.Columns.IndexOfKey("columnHeaderBoard2Val") == -1)
                    listViewData.Columns.Insert(3, "columnHeaderBoard2Val", "Board 2");
                // Add COM2 task
                listViewData.Columns[4].Text = "Dev1 - Dev2";
                this.Invoke(RunTaskDelegate,
                    new Object[] 
                    {
                        comboBoxDev2.Text, 
                        new TaskBoardNavi(BoardPar2, brands[comboBoxDev2.SelectedIndex], Convert.ToSByte(comboBoxSVID.Text))
                    });
                m_WithDev2 = true;
            }
            else
            {
                if (listViewData.Columns.IndexOfKey("columnHeaderBoard2Val") != -1)
                    listViewData.Columns.RemoveByKey("columnHeaderBoard2Val");

                listViewData.Columns[3].Text = "Rinex - Dev1";
                m_WithDev2 = false;
            }
        }

        /// <summary>
        /// Only enables the second device list; m_WithDev2 and the columns change on the next
        /// button click.
        /// </summary>
        private void checkBoxCOM2_CheckStateChanged(object sender, EventArgs e)
        {
            comboBoxDev2.Enabled = checkBoxCOM2.Checked;
        }

    }
}
