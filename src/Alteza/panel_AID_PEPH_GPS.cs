/*
 * Shows one satellite's ephemeris record as labelled text boxes, fills them from a received binary
 * payload, and packs them back into a payload for sending. PacketReceived reads fixed offsets of a
 * 64-byte payload, scales each raw integer into a double and writes it as text. GetSetMsg reverses
 * each scale and writes the same fields in the same order, with a health byte in front. The text
 * boxes are the state both directions share. Week numbers go through rollover_week on the way out
 * and rollover_week_back on the way in. GetPollMsg builds the request and carries the satellite
 * number only when it is not 0.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using System.Runtime.ExceptionServices;

namespace Alteza
{
    /// <summary>
    /// InitializeComponent runs in the constructor before anything else, because PacketReceived,
    /// GetPollMsg and GetSetMsg all dereference the text box fields it creates.
    /// </summary>
    public unsafe class Panel_AID_PEPH_GPS : Panel_Binary_Message
    {
        /// <summary>
        /// Captions, one beside each text box; nothing reads them after layout.
        /// </summary>
        private Label labelSvid;
        private Label labelSqrta;
        private Label labelE;
        private Label labelM0;
        private Label labelDelta_n;
        private Label labelToe;
        private Label labelI0;
        private Label labelIdot;
        private Label labelOmega0;
        private Label labelOmegaDot;
        private Label labelW;
        private Label labelCuc;
        private Label labelCus;
        private Label labelCrc;
        private Label labelCrs;
        private Label labelCic;
        private Label labelCis;
        private Label labelToc;
        private Label labelAf0;
        private Label labelAf1;
        private Label labelAf2;
        private Label labelTgd;
        private Label labelWeeknum;
        private Label labelIodc;
        private Label labelIode;
        private Label labelUra;
        private Label labelHealth;
        /// <summary>
        /// Each box holds one field as text. PacketReceived writes every box except textBoxHealth,
        /// and GetPollMsg and GetSetMsg read the boxes back.
        /// </summary>
        private TextBox textBoxSvid;
        private TextBox textBoxSqrta;
        private TextBox textBoxE;
        private TextBox textBoxM0;
        private TextBox textBoxDelta_n;
        private TextBox textBoxToe;
        private TextBox textBoxI0;
        private TextBox textBoxIdot;
        private TextBox textBoxOmega0;
        private TextBox textBoxOmegaDot;
        private TextBox textBoxW;
        private TextBox textBoxCuc;
        private TextBox textBoxCus;
        private TextBox textBoxCrc;
        private TextBox textBoxCrs;
        private TextBox textBoxCic;
        private TextBox textBoxCis;
        private TextBox textBoxToc;
        private TextBox textBoxAf0;
        private TextBox textBoxAf1;
        private TextBox textBoxAf2;
        private TextBox textBoxTgd;
        private TextBox textBoxWeeknum;
        private TextBox textBoxIodc;
        private TextBox textBoxIode;
        private TextBox textBoxUra;
        private TextBox textBoxHealth;


        public Panel_AID_PEPH_GPS()
        {
            InitializeComponent();
            
            // Inherited flags, set true here; this class overrides both GetPollMsg and GetSetMsg.
            p_CanPoll = true;

            p_CanSet = true;
        }

        void tw(){  }
      
        /// <summary>
        /// Offset subtracted from a full week before GetSetMsg stores it in 16 bits. Weeks from 500
        /// up lose 1024 and lower weeks lose 2048, so week 2100 is stored as 1076 and week 300 as
        /// -1748.
        /// </summary>
        public int rollover_week(int week)
        {
            if (week >= 500)
                return 1024;
            else
                return 2048;
        }

        /// <summary>
        /// Inverse of rollover_week, used by PacketReceived. -1548 is 500 - 2048: weeks below 500
        /// store at most -1549, and weeks from 500 store at least -524. So 1076 returns to 2100 and
        /// -1748 returns to 300, and the edge weeks 500 and 499, stored as -524 and -1549, come
        /// back unchanged.
        /// </summary>
        public int rollover_week_back(int week)
        {
            if (week >= -1548)
                return 1024;
            else
                return 2048;
        }

        /// <summary>
        /// Builds two columns from y 66, stepping 23 pixels per row. Orbit fields go on the left,
        /// with captions at x 15 and boxes at x 90. Clock, week and status fields go on the right,
        /// at x 220 and 280. Integer boxes start at "0" and scaled ones at "0.0". The inherited
        /// byte, UInt32 or double TextChanged handlers are wired last, after every control exists.
        /// </summary>
        public  void InitializeComponent()
        {
            //  
            // toolStripLabelMsgName
            //  

            this.toolStripLabelMsgName.Text = "AID-PEPH(Request all proprietary ephemeris data)";




            this.labelSvid = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelSvid);
            // 
            // labelSvid
            // 
            this.labelSvid.Name = "labelSvid";
            this.labelSvid.Location = new System.Drawing.Point(15, 66);
            this.labelSvid.AutoSize = true;
            this.labelSvid.Text = "Svid:";
            this.textBoxSvid = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxSvid);
            // 
            // textBoxSvid
            // 
            this.textBoxSvid.Name = "textBoxSvid";
            this.textBoxSvid.Location = new System.Drawing.Point(90, 66);
            this.textBoxSvid.Size = new System.Drawing.Size(80, 20);
            this.textBoxSvid.TabStop = true;
            this.textBoxSvid.TabIndex = 0;
            this.textBoxSvid.Text = "0";

            this.labelSqrta = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelSqrta);
            // 
            // labelSqrta
            // 
            this.labelSqrta.Name = "labelSqrta";
            this.labelSqrta.Location = new System.Drawing.Point(15, 89);
            this.labelSqrta.AutoSize = true;
            this.labelSqrta.Text = "Sqrta:";
            this.textBoxSqrta = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxSqrta);
            // 
            // textBoxSqrta
            // 
            this.textBoxSqrta.Name = "textBoxSqrta";
            this.textBoxSqrta.Location = new System.Drawing.Point(90, 89);
            this.textBoxSqrta.Size = new System.Drawing.Size(80, 20);
            this.textBoxSqrta.TabStop = true;
            this.textBoxSqrta.TabIndex = 1;
            this.textBoxSqrta.Text = "0.0";

            this.labelE = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelE);
            // 
            // labelE
            // 
            this.labelE.Name = "labelE";
            this.labelE.Location = new System.Drawing.Point(15, 112);
            this.labelE.AutoSize = true;
            this.labelE.Text = "E:";
            this.textBoxE = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxE);
            // 
            // textBoxE
            // 
            this.textBoxE.Name = "textBoxE";
            this.textBoxE.Location = new System.Drawing.Point(90, 112);
            this.textBoxE.Size = new System.Drawing.Size(80, 20);
            this.textBoxE.TabStop = true;
            this.textBoxE.TabIndex = 2;
            this.textBoxE.Text = "0.0";

            this.labelM0 = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelM0);
            // 
            // labelM0
            // 
            this.labelM0.Name = "labelM0";
            this.labelM0.Location = new System.Drawing.Point(15, 135);
            this.labelM0.AutoSize = true;
            this.labelM0.Text = "M0:";
            this.textBoxM0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxM0);
            // 
            // textBoxM0
            // 
            this.textBoxM0.Name = "textBoxM0";
            this.textBoxM0.Location = new System.Drawing.Point(90, 135);
            this.textBoxM0.Size = new System.Drawing.Size(80, 20);
            this.textBoxM0.TabStop = true;
            this.textBoxM0.TabIndex = 3;
            this.textBoxM0.Text = "0.0";

            this.labelDelta_n = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelDelta_n);
            // 
            // labelDelta_n
            // 
            this.labelDelta_n.Name = "labelDelta_n";
            this.labelDelta_n.Location = new System.Drawing.Point(15, 158);
            this.labelDelta_n.AutoSize = true;
            this.labelDelta_n.Text = "Delta_n:";
            this.textBoxDelta_n = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxDelta_n);
            // 
            // textBoxDelta_n
            // 
            this.textBoxDelta_n.Name = "textBoxDelta_n";
            this.textBoxDelta_n.Location = new System.Drawing.Point(90, 158);
            this.textBoxDelta_n.Size = new System.Drawing.Size(80, 20);
            this.textBoxDelta_n.TabStop = true;
            this.textBoxDelta_n.TabIndex = 3;
            this.textBoxDelta_n.Text = "0.0";

            this.labelToe = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelToe);
            // 
            // labelToe
            // 
            this.labelToe.Name = "labelToe";
            this.labelToe.Location = new System.Drawing.Point(15, 181);
            this.labelToe.AutoSize = true;
            this.labelToe.Text = "Toe:";
            this.textBoxToe = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxToe);
            // 
            // textBoxToe
            // 
            this.textBoxToe.Name = "textBoxToe";
            this.textBoxToe.Location = new System.Drawing.Point(90, 181);
            this.textBoxToe.Size = new System.Drawing.Size(80, 20);
            this.textBoxToe.TabStop = true;
            this.textBoxToe.TabIndex = 4;
            this.textBoxToe.Text = "0.0";

            this.labelI0 = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelI0);
            // 
            // labelI0
            // 
            this.labelI0.Name = "labelI0";
            this.labelI0.Location = new System.Drawing.Point(15, 204);
            this.labelI0.AutoSize = true;
            this.labelI0.Text = "I0:";
            this.textBoxI0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxI0);
            // 
            // textBoxI0
            // 
            this.textBoxI0.Name = "textBoxI0";
            this.textBoxI0.Location = new System.Drawing.Point(90, 204);
            this.textBoxI0.Size = new System.Drawing.Size(80, 20);
            this.textBoxI0.TabStop = true;
            this.textBoxI0.TabIndex = 5;
            this.textBoxI0.Text = "0.0";

            this.labelIdot = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelIdot);
            // 
            // labelIdot
            // 
            this.labelIdot.Name = "labelIdot";
            this.labelIdot.Location = new System.Drawing.Point(15, 227);
            this.labelIdot.AutoSize = true;
            this.labelIdot.Text = "Idot:";
            this.textBoxIdot = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxIdot);
            // 
            // textBoxIdot
            // 
            this.textBoxIdot.Name = "textBoxIdot";
            this.textBoxIdot.Location = new System.Drawing.Point(90, 227);
            this.textBoxIdot.Size = new System.Drawing.Size(80, 20);
            this.textBoxIdot.TabStop = true;
            this.textBoxIdot.TabIndex = 6;
            this.textBoxIdot.Text = "0.0";

            this.labelOmega0 = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelOmega0);
            // 
            // labelOmega0
            // 
            this.labelOmega0.Name = "labelOmega0";
            this.labelOmega0.Location = new System.Drawing.Point(15, 250);
            this.labelOmega0.AutoSize = true;
            this.labelOmega0.Text = "Omega0:";
            this.textBoxOmega0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxOmega0);
            // 
            // textBoxOmega0
            // 
            this.textBoxOmega0.Name = "textBoxOmega0";
            this.textBoxOmega0.Location = new System.Drawing.Point(90, 250);
            this.textBoxOmega0.Size = new System.Drawing.Size(80, 20);
            this.textBoxOmega0.TabStop = true;
            this.textBoxOmega0.TabIndex = 7;
            this.textBoxOmega0.Text = "0.0";

            this.labelOmegaDot = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelOmegaDot);
            // 
            // labelOmegaDot
            // 
            this.labelOmegaDot.Name = "labelOmegaDot";
            this.labelOmegaDot.Location = new System.Drawing.Point(15, 273);
            this.labelOmegaDot.AutoSize = true;
            this.labelOmegaDot.Text = "OmegaDot:";
            this.textBoxOmegaDot = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxOmegaDot);
            // 
            // textBoxOmegaDot
            // 
            this.textBoxOmegaDot.Name = "textBoxOmegaDot";
            this.textBoxOmegaDot.Location = new System.Drawing.Point(90, 273);
            this.textBoxOmegaDot.Size = new System.Drawing.Size(80, 20);
            this.textBoxOmegaDot.TabStop = true;
            this.textBoxOmegaDot.TabIndex = 8;
            this.textBoxOmegaDot.Text = "0.0";

            this.labelW = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelW);
            // 
            // labelW
            // 
            this.labelW.Name = "labelW";
            this.labelW.Location = new System.Drawing.Point(15, 296);
            this.labelW.AutoSize = true;
            this.labelW.Text = "W:";
            this.textBoxW = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxW);
            // 
            // textBoxW
            // 
            this.textBoxW.Name = "textBoxW";
            this.textBoxW.Location = new System.Drawing.Point(90, 296);
            this.textBoxW.Size = new System.Drawing.Size(80, 20);
            this.textBoxW.TabStop = true;
            this.textBoxW.TabIndex = 6;
            this.textBoxW.Text = "0.0";

            this.labelCuc = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelCuc);
            // 
            // labelCuc
            // 
            this.labelCuc.Name = "labelCuc";
            this.labelCuc.Location = new System.Drawing.Point(15, 319);
            this.labelCuc.AutoSize = true;
            this.labelCuc.Text = "Cuc:";
            this.textBoxCuc = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxCuc);
            // 
            // textBoxCuc
            // 
            this.textBoxCuc.Name = "textBoxCuc";
            this.textBoxCuc.Location = new System.Drawing.Point(90, 319);
            this.textBoxCuc.Size = new System.Drawing.Size(80, 20);
            this.textBoxCuc.TabStop = true;
            this.textBoxCuc.TabIndex = 7;
            this.textBoxCuc.Text = "0.0";

            this.labelCus = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelCus);
            // 
            // labelCus
            // 
            this.labelCus.Name = "labelCus";
            this.labelCus.Location = new System.Drawing.Point(15, 342);
            this.labelCus.AutoSize = true;
            this.labelCus.Text = "Cus:";
            this.textBoxCus = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxCus);
            // 
            // textBoxCus
            // 
            this.textBoxCus.Name = "textBoxCus";
            this.textBoxCus.Location = new System.Drawing.Point(90, 342);
            this.textBoxCus.Size = new System.Drawing.Size(80, 20);
            this.textBoxCus.TabStop = true;
            this.textBoxCus.TabIndex = 8;
            this.textBoxCus.Text = "0.0";

            this.labelCrc = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelCrc);
            // 
            // labelCrc
            // 
            this.labelCrc.Name = "labelCrc";
            this.labelCrc.Location = new System.Drawing.Point(15, 365);
            this.labelCrc.AutoSize = true;
            this.labelCrc.Text = "Crc:";
            this.textBoxCrc = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxCrc);
            // 
            // textBoxCrc
            // 
            this.textBoxCrc.Name = "textBoxCrc";
            this.textBoxCrc.Location = new System.Drawing.Point(90, 365);
            this.textBoxCrc.Size = new System.Drawing.Size(80, 20);
            this.textBoxCrc.TabStop = true;
            this.textBoxCrc.TabIndex = 10;
            this.textBoxCrc.Text = "0.0";

            this.labelCrs = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelCrs);
            // 
            // labelCrs
            // 
            this.labelCrs.Name = "labelCrs";
            this.labelCrs.Location = new System.Drawing.Point(15, 388);
            this.labelCrs.AutoSize = true;
            this.labelCrs.Text = "Crs:";
            this.textBoxCrs = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxCrs);
            // 
            // textBoxCrs
            // 
            this.textBoxCrs.Name = "textBoxCrs";
            this.textBoxCrs.Location = new System.Drawing.Point(90, 388);
            this.textBoxCrs.Size = new System.Drawing.Size(80, 20);
            this.textBoxCrs.TabStop = true;
            this.textBoxCrs.TabIndex = 11;
            this.textBoxCrs.Text = "0.0";

            this.labelCic = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelCic);
            // 
            // labelCic
            // 
            this.labelCic.Name = "labelCic";
            this.labelCic.Location = new System.Drawing.Point(15, 411);
            this.labelCic.AutoSize = true;
            this.labelCic.Text = "Cic:";
            this.textBoxCic = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxCic);
            // 
            // textBoxCic
            // 
            this.textBoxCic.Name = "textBoxCic";
            this.textBoxCic.Location = new System.Drawing.Point(90, 411);
            this.textBoxCic.Size = new System.Drawing.Size(80, 20);
            this.textBoxCic.TabStop = true;
            this.textBoxCic.TabIndex = 12;
            this.textBoxCic.Text = "0.0";

            this.labelCis = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelCis);
            // 
            // labelCis
            // 
            this.labelCis.Name = "labelCis";
            this.labelCis.Location = new System.Drawing.Point(15, 434);
            this.labelCis.AutoSize = true;
            this.labelCis.Text = "Cis:";
            this.textBoxCis = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxCis);
            // 
            // textBoxCis
            // 
            this.textBoxCis.Name = "textBoxCis";
            this.textBoxCis.Location = new System.Drawing.Point(90, 434);
            this.textBoxCis.Size = new System.Drawing.Size(80, 20);
            this.textBoxCis.TabStop = true;
            this.textBoxCis.TabIndex = 12;
            this.textBoxCis.Text = "0.0";

            this.textBoxToc = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxToc);
            // 
            // textBoxToc
            // 
            this.textBoxToc.Name = "textBoxToc";
            this.textBoxToc.Location = new System.Drawing.Point(280, 66);
            this.textBoxToc.Size = new System.Drawing.Size(80, 20);
            this.textBoxToc.TabStop = true;
            this.textBoxToc.TabIndex = 12;
            this.textBoxToc.Text = "0.0";

            this.labelToc = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelToc);
            // 
            // labelToc
            // 
            this.labelToc.Name = "labelToc";
            this.labelToc.Location = new System.Drawing.Point(220, 66);
            this.labelToc.AutoSize = true;
            this.labelToc.Text = "Toc:";
            this.textBoxAf0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxAf0);
            // 
            // textBoxAf0
            // 
            this.textBoxAf0.Name = "textBoxAf0";
            this.textBoxAf0.Location = new System.Drawing.Point(280, 89);
            this.textBoxAf0.Size = new System.Drawing.Size(80, 20);
            this.textBoxAf0.TabStop = true;
            this.textBoxAf0.TabIndex = 12;
            this.textBoxAf0.Text = "0.0";

            this.labelAf0 = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelAf0);
            // 
            // labelAf0
            // 
            this.labelAf0.Name = "labelAf0";
            this.labelAf0.Location = new System.Drawing.Point(220, 89);
            this.labelAf0.AutoSize = true;
            this.labelAf0.Text = "Af0:";
            this.textBoxAf1 = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxAf1);
            // 
            // textBoxAf1
            // 
            this.textBoxAf1.Name = "textBoxAf1";
            this.textBoxAf1.Location = new System.Drawing.Point(280, 112);
            this.textBoxAf1.Size = new System.Drawing.Size(80, 20);
            this.textBoxAf1.TabStop = true;
            this.textBoxAf1.TabIndex = 12;
            this.textBoxAf1.Text = "0.0";

            this.labelAf1 = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelAf1);
            // 
            // labelAf1
            // 
            this.labelAf1.Name = "labelAf1";
            this.labelAf1.Location = new System.Drawing.Point(220, 112);
            this.labelAf1.AutoSize = true;
            this.labelAf1.Text = "Af1:";
            this.textBoxAf2 = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxAf2);
            // 
            // textBoxAf2
            // 
            this.textBoxAf2.Name = "textBoxAf2";
            this.textBoxAf2.Location = new System.Drawing.Point(280, 135);
            this.textBoxAf2.Size = new System.Drawing.Size(80, 20);
            this.textBoxAf2.TabStop = true;
            this.textBoxAf2.TabIndex = 12;
            this.textBoxAf2.Text = "0.0";

            this.labelAf2 = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelAf2);
            // 
            // labelAf2
            // 
            this.labelAf2.Name = "labelAf2";
            this.labelAf2.Location = new System.Drawing.Point(220, 135);
            this.labelAf2.AutoSize = true;
            this.labelAf2.Text = "Af2:";
            this.textBoxTgd = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxTgd);
            // 
            // textBoxTgd
            // 
            this.textBoxTgd.Name = "textBoxTgd";
            this.textBoxTgd.Location = new System.Drawing.Point(280, 158);
            this.textBoxTgd.Size = new System.Drawing.Size(80, 20);
            this.textBoxTgd.TabStop = true;
            this.textBoxTgd.TabIndex = 12;
            this.textBoxTgd.Text = "0.0";

            this.labelTgd = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelTgd);
            // 
            // labelTgd
            // 
            this.labelTgd.Name = "labelTgd";
            this.labelTgd.Location = new System.Drawing.Point(220, 158);
            this.labelTgd.AutoSize = true;
            this.labelTgd.Text = "tGD:";
            this.textBoxWeeknum = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxWeeknum);
            // 
            // textBoxWeeknum
            // 
            this.textBoxWeeknum.Name = "textBoxWeeknum";
            this.textBoxWeeknum.Location = new System.Drawing.Point(280, 181);
            this.textBoxWeeknum.Size = new System.Drawing.Size(80, 20);
            this.textBoxWeeknum.TabStop = true;
            this.textBoxWeeknum.TabIndex = 12;
            this.textBoxWeeknum.Text = "0";

            this.labelWeeknum = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelWeeknum);
            // 
            // labelWeeknum
            // 
            this.labelWeeknum.Name = "labelWeeknum";
            this.labelWeeknum.Location = new System.Drawing.Point(220, 181);
            this.labelWeeknum.AutoSize = true;
            this.labelWeeknum.Text = "Weeknum:";
            this.textBoxIodc = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxIodc);
            // 
            // textBoxIodc
            // 
            this.textBoxIodc.Name = "textBoxIodc";
            this.textBoxIodc.Location = new System.Drawing.Point(280, 204);
            this.textBoxIodc.Size = new System.Drawing.Size(80, 20);
            this.textBoxIodc.TabStop = true;
            this.textBoxIodc.TabIndex = 12;
            this.textBoxIodc.Text = "0";

            this.labelIodc = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelIodc);
            // 
            // labelIodc
            // 
            this.labelIodc.Name = "labelIodc";
            this.labelIodc.Location = new System.Drawing.Point(220, 204);
            this.labelIodc.AutoSize = true;
            this.labelIodc.Text = "IODC:";
            this.textBoxIode = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxIode);
            // 
            // textBoxIode
            // 
            this.textBoxIode.Name = "textBoxIode";
            this.textBoxIode.Location = new System.Drawing.Point(280, 227);
            this.textBoxIode.Size = new System.Drawing.Size(80, 20);
            this.textBoxIode.TabStop = true;
            this.textBoxIode.TabIndex = 12;
            this.textBoxIode.Text = "0";

            this.labelIode = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelIode);
            // 
            // labelIode
            // 
            this.labelIode.Name = "labelIode";
            this.labelIode.Location = new System.Drawing.Point(220, 227);
            this.labelIode.AutoSize = true;
            this.labelIode.Text = "IODE:";
            this.textBoxUra = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxUra);
            // 
            // textBoxUra
            // 
            this.textBoxUra.Name = "textBoxUra";
            this.textBoxUra.Location = new System.Drawing.Point(280, 250);
            this.textBoxUra.Size = new System.Drawing.Size(80, 20);
            this.textBoxUra.TabStop = true;
            this.textBoxUra.TabIndex = 12;
            this.textBoxUra.Text = "0";

            this.labelUra = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelUra);
            // 
            // labelUra
            // 
            this.labelUra.Name = "labelUra";
            this.labelUra.Location = new System.Drawing.Point(220, 250);
            this.labelUra.AutoSize = true;
            this.labelUra.Text = "Ura:";
            this.textBoxHealth = new System.Windows.Forms.TextBox();
            this.Controls.Add(this.textBoxHealth);
            // 
            // textBoxHealth
            // 
            this.textBoxHealth.Name = "textBoxHealth";
            this.textBoxHealth.Location = new System.Drawing.Point(280, 273);
            this.textBoxHealth.Size = new System.Drawing.Size(80, 20);
            this.textBoxHealth.TabStop = true;
            this.textBoxHealth.TabIndex = 12;
            this.textBoxHealth.Text = "0";

            this.labelHealth = new System.Windows.Forms.Label();
            this.Controls.Add(this.labelHealth);
            // 
            // labelHealth
            // 
            this.labelHealth.Name = "labelHealth";
            this.labelHealth.Location = new System.Drawing.Point(220, 273);
            this.labelHealth.AutoSize = true;
            this.labelHealth.Text = "Health:";

            // event connections:
            this.textBoxSvid.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxSqrta.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxDelta_n.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxToe.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxI0.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxIdot.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxOmega0.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxE.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxM0.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxOmegaDot.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxW.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxCic.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxCis.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxCrs.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxCuc.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxCus.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxCrc.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxTgd.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxToc.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxAf0.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxAf1.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxAf2.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxWeeknum.TextChanged += new System.EventHandler(this.textBoxUInt32_TextChanged);
            this.textBoxIode.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxIodc.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxUra.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxHealth.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);

        }

        public override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            // Offsets run up to byte 63, so a shorter payload is ignored whole and every box keeps
            // its previous text.
            if (payload == null || payloadLen < 64)
                return;
            {
                // Byte 0 is never read. Multi-byte fields below are read in the machine's byte
                // order.
                byte Svid;
                Svid = *(byte*)(payload + 1);
                textBoxSvid.Text = Svid.ToString();
            }
            {
                double Sqrta;
                // Unsigned raw value times 2^-19; a raw 524288 (2^19) shows as 1.
                Sqrta = Math.Pow(2, -19) * *(UInt32*)(payload + 2);
                textBoxSqrta.Text = Sqrta.ToString();
            }
            {
                double E;
                E = Math.Pow(2, -33) * *(UInt32*)(payload + 6);
                textBoxE.Text = E.ToString();
            }
            {
                double M0;
                // Angles are raw values times 2^-31 times the same pi constant that GetSetMsg
                // divides by. For example, a raw 2^30 shows as 1.5707963267949.
                M0 = Math.Pow(2, -31) * *(Int32*)(payload + 10) * 3.1415926535898;
                textBoxM0.Text = M0.ToString();
            }
            {
                double Delta_n;
                Delta_n = Math.Pow(2, -43) * *(Int16*)(payload + 14) * 3.1415926535898;
                textBoxDelta_n.Text = Delta_n.ToString();
            }
            {
                double Toe;
                // Raw times 16, so a raw 450 shows as 7200; Toc below uses the same scale.
                Toe = Math.Pow(2, 4) * *(UInt16*)(payload + 16);
                textBoxToe.Text = Toe.ToString();
            }
            {
                double I0;
                I0 = Math.Pow(2, -31) * *(Int32*)(payload + 18) * 3.1415926535898;
                textBoxI0.Text = I0.ToString();
            }
            {
                double Idot;
                Idot = Math.Pow(2, -43) * *(Int16*)(payload + 22) * 3.1415926535898;
                textBoxIdot.Text = Idot.ToString();
            }
            {
                double Omega0;
                Omega0 = Math.Pow(2, -31) * *(Int32*)(payload + 24) * 3.1415926535898;
                textBoxOmega0.Text = Omega0.ToString();
            }
            {
                double OmegaDot;
                // Unlike Delta_n and Idot, this value is read as a signed 32-bit integer, though
                // it uses the same 2^-43 scale.
                OmegaDot = Math.Pow(2, -43) * *(Int32*)(payload + 28) * 3.1415926535898;
                textBoxOmegaDot.Text = OmegaDot.ToString();
            }
            {
                double W;
                W = Math.Pow(2, -31) * *(Int32*)(payload + 32) * 3.1415926535898;
                textBoxW.Text = W.ToString();
            }
            {
                double Cuc;
                Cuc = Math.Pow(2, -29) * *(Int16*)(payload + 36);
                textBoxCuc.Text = Cuc.ToString();
            }
            {
                double Cus;
                Cus = Math.Pow(2, -29) * *(Int16*)(payload + 38);
                textBoxCus.Text = Cus.ToString();
            }
            {
                double Crs;
                Crs = Math.Pow(2, -5) * *(Int16*)(payload + 40);
                textBoxCrs.Text = Crs.ToString();
            }
            {
                double Crc;
                Crc = Math.Pow(2, -5) * *(Int16*)(payload + 42);
                textBoxCrc.Text = Crc.ToString();
            }
            {
                double Cic;
                Cic = Math.Pow(2, -29) * *(Int16*)(payload + 44);
                textBoxCic.Text = Cic.ToString();
            }
            {
                double Cis;
                Cis = Math.Pow(2, -29) * *(Int16*)(payload + 46);
                textBoxCis.Text = Cis.ToString();
            }
            {
                double Toc;
                Toc = Math.Pow(2, 4) * *(UInt16*)(payload + 48);
                textBoxToc.Text = Toc.ToString();
            }
            {
                double Af0;
                // Four bytes at offsets 50 to 53. Af1 then takes two bytes, and Af2 and Tgd one
                // signed byte each.
                Af0 = Math.Pow(2, -31) * *(int*)(payload + 50);
                textBoxAf0.Text = Af0.ToString();
            }
            {
                double Af1;
                Af1 = Math.Pow(2, -43) * *(Int16*)(payload + 54);
                textBoxAf1.Text = Af1.ToString();
            }
            {
                double Af2;
                Af2 = Math.Pow(2, -55) * *(sbyte*)(payload + 56);
                textBoxAf2.Text = Af2.ToString();
            }
            {
                double Tgd;
                Tgd = Math.Pow(2, -31) * *(sbyte*)(payload + 57);
                textBoxTgd.Text = Tgd.ToString();
            }
            {
                Int16 Weeknum;
                // The stored short is widened back to a full week; a raw 1076 shows as 2100 and a
                // raw -1748 as 300.
                Weeknum = (Int16)(*((Int16*)(payload + 58)));
                int val = (rollover_week_back(Weeknum) + Weeknum);
                textBoxWeeknum.Text = val.ToString();
            }
            {
                UInt16 Iodc;
                Iodc = (UInt16)(*((UInt16*)(payload + 60)));
                textBoxIodc.Text = Iodc.ToString();
            }
            {
                byte Iode;
                // Bytes 62 and 63 are the last ones read, and the 64-byte minimum guards them.
                Iode = *(payload + 62);
                textBoxIode.Text = Iode.ToString();
            }
            {
                byte Ura;
                Ura = *(payload + 63);
                textBoxUra.Text = Ura.ToString();
            }
        }

        

        /// <summary>
        /// Polls the ephemeris of the satellite in the Svid box, or of every satellite when it
        /// holds 0.
        /// </summary>
        public override byte[] GetPollMsg()
        {
            // When the box holds 0, the request is built with a null payload; any other value
            // travels as a one-byte payload.
            byte svid = PanelFields.Byte(textBoxSvid);
            return FurPacket.Build(FUR_CMD_NAME.AID_PEPH_GPS, svid == 0 ? null : new byte[] { svid });
        }

        /// <summary>
        /// The boxes in the layout PacketReceived reads, each value divided by the scale it is
        /// read with; the health goes into byte 0, which PacketReceived skips.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            // Same pi constant as in PacketReceived, so every angle divides out by the factor it
            // was multiplied by.
            const double pi = 3.1415926535898;
            return PanelFields.Build(FUR_CMD_NAME.AID_PEPH_GPS, w =>
            {
                // The cast widths add up to 64 bytes and put each field at the offset
                // PacketReceived reads, for example Sqrta at 2, Toe at 16, Weeknum at 58 and Ura
                // at 63. Reordering a write or changing a cast's width shifts every later field.
                w.Write(PanelFields.Byte(textBoxHealth));
                w.Write(PanelFields.Byte(textBoxSvid));
                w.Write((uint)PanelFields.Scaled(textBoxSqrta, Math.Pow(2, -19)));
                w.Write((uint)PanelFields.Scaled(textBoxE, Math.Pow(2, -33)));
                w.Write((int)PanelFields.Scaled(textBoxM0, Math.Pow(2, -31) * pi));
                w.Write((short)PanelFields.Scaled(textBoxDelta_n, Math.Pow(2, -43) * pi));
                w.Write((ushort)PanelFields.Scaled(textBoxToe, Math.Pow(2, 4)));
                w.Write((int)PanelFields.Scaled(textBoxI0, Math.Pow(2, -31) * pi));
                w.Write((short)PanelFields.Scaled(textBoxIdot, Math.Pow(2, -43) * pi));
                w.Write((int)PanelFields.Scaled(textBoxOmega0, Math.Pow(2, -31) * pi));
                w.Write((int)PanelFields.Scaled(textBoxOmegaDot, Math.Pow(2, -43) * pi));
                w.Write((int)PanelFields.Scaled(textBoxW, Math.Pow(2, -31) * pi));
                w.Write((short)PanelFields.Scaled(textBoxCuc, Math.Pow(2, -29)));
                w.Write((short)PanelFields.Scaled(textBoxCus, Math.Pow(2, -29)));
                w.Write((short)PanelFields.Scaled(textBoxCrs, Math.Pow(2, -5)));
                w.Write((short)PanelFields.Scaled(textBoxCrc, Math.Pow(2, -5)));
                w.Write((short)PanelFields.Scaled(textBoxCic, Math.Pow(2, -29)));
                w.Write((short)PanelFields.Scaled(textBoxCis, Math.Pow(2, -29)));
                w.Write((ushort)PanelFields.Scaled(textBoxToc, Math.Pow(2, 4)));
                w.Write((int)PanelFields.Scaled(textBoxAf0, Math.Pow(2, -31)));
                w.Write((short)PanelFields.Scaled(textBoxAf1, Math.Pow(2, -43)));
                w.Write((sbyte)PanelFields.Scaled(textBoxAf2, Math.Pow(2, -55)));
                w.Write((sbyte)PanelFields.Scaled(textBoxTgd, Math.Pow(2, -31)));
                // The box is read as UInt32 and then taken as int. Week 2100 goes out as 1076 and
                // week 300 as -1748, which rollover_week_back maps back on receipt.
                int week = (int)PanelFields.UInt32(textBoxWeeknum);
                w.Write((short)(week - rollover_week(week)));
                w.Write(PanelFields.UInt16(textBoxIodc));
                w.Write(PanelFields.Byte(textBoxIode));
                w.Write(PanelFields.Byte(textBoxUra));
            });
        }

        /// <summary>
        /// Both branches pass the same flag on to the base Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

    }
}
