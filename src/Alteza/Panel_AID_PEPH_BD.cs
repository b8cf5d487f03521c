/*
 * Shows and edits one satellite's ephemeris record as two columns of labelled text boxes.
 * InitializeComponent builds the boxes and hooks each one to a byte, UInt32 or double validator
 * from the base panel. PacketReceived decodes a payload of at least 91 bytes at fixed offsets,
 * turning each raw integer into box text by multiplying it by a fixed scale. GetSetMsg runs the
 * reverse, packing the boxes into the same byte layout, and GetPollMsg asks for one satellite or
 * all of them. On the way in and out, the week number is shifted by the two rollover helpers in
 * opposite directions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
public class Panel_AID_PEPH_BD : Panel_Binary_Message
{
#region Class Data

        
        /// <summary>
        /// One caption per field. The Alpha and Beta captions each head a stack of four boxes.
        /// </summary>
        private System.Windows.Forms.Label labelSvid;
        private System.Windows.Forms.Label labelSqrta;
        private System.Windows.Forms.Label labelE;
        private System.Windows.Forms.Label labelM0;
        private System.Windows.Forms.Label labelDelta_n;
        private System.Windows.Forms.Label labelToe;
        private System.Windows.Forms.Label labelI0;
        private System.Windows.Forms.Label labelIdot;
        private System.Windows.Forms.Label labelOmega0;
        private System.Windows.Forms.Label labelOmegaDot;
        private System.Windows.Forms.Label labelW;
        private System.Windows.Forms.Label labelCuc;
        private System.Windows.Forms.Label labelCus;
        private System.Windows.Forms.Label labelCrc;
        private System.Windows.Forms.Label labelCrs;
        private System.Windows.Forms.Label labelCic;
        private System.Windows.Forms.Label labelCis;
        private System.Windows.Forms.Label labelToc;
        private System.Windows.Forms.Label labelAf0;
        private System.Windows.Forms.Label labelAf1;
        private System.Windows.Forms.Label labelAf2;
        private System.Windows.Forms.Label labelTgd;
        private System.Windows.Forms.Label labelWeeknum;
        private System.Windows.Forms.Label labelIodc;
        private System.Windows.Forms.Label labelIode;
        private System.Windows.Forms.Label labelUra;
        private System.Windows.Forms.Label labelHealth;
        private System.Windows.Forms.Label labelAlpha;
        
        private System.Windows.Forms.Label labelBeta;

        /// <summary>
        /// The value holders that PacketReceived fills and GetSetMsg reads back, one per encoded
        /// field, with four each for the alpha and beta coefficients.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSvid;
        private System.Windows.Forms.TextBox textBoxSqrta;
        private System.Windows.Forms.TextBox textBoxE;
        private System.Windows.Forms.TextBox textBoxM0;
        private System.Windows.Forms.TextBox textBoxDelta_n;
        private System.Windows.Forms.TextBox textBoxToe;
        private System.Windows.Forms.TextBox textBoxI0;
        private System.Windows.Forms.TextBox textBoxIdot;
        private System.Windows.Forms.TextBox textBoxOmega0;
        private System.Windows.Forms.TextBox textBoxOmegaDot;
        private System.Windows.Forms.TextBox textBoxW;
        private System.Windows.Forms.TextBox textBoxCuc;
        private System.Windows.Forms.TextBox textBoxCus;
        private System.Windows.Forms.TextBox textBoxCrc;
        private System.Windows.Forms.TextBox textBoxCrs;
        private System.Windows.Forms.TextBox textBoxCic;
        private System.Windows.Forms.TextBox textBoxCis;
        private System.Windows.Forms.TextBox textBoxToc;
        private System.Windows.Forms.TextBox textBoxAf0;
        private System.Windows.Forms.TextBox textBoxAf1;
        private System.Windows.Forms.TextBox textBoxAf2;
        private System.Windows.Forms.TextBox textBoxTgd;
        private System.Windows.Forms.TextBox textBoxWeeknum;
        private System.Windows.Forms.TextBox textBoxIodc;
        private System.Windows.Forms.TextBox textBoxIode;
        private System.Windows.Forms.TextBox textBoxUra;
        private System.Windows.Forms.TextBox textBoxHealth;
        private System.Windows.Forms.TextBox textBoxAlpha1;
        private System.Windows.Forms.TextBox textBoxAlpha2;
        private System.Windows.Forms.TextBox textBoxAlpha3;
        private System.Windows.Forms.TextBox textBoxAlpha4;
        private System.Windows.Forms.TextBox textBoxBeta1;
        private System.Windows.Forms.TextBox textBoxBeta2;
        private System.Windows.Forms.TextBox textBoxBeta3;
        private System.Windows.Forms.TextBox textBoxBeta4;

#endregion



        /// <summary>
        /// Both flags below are raised after the controls exist, and this class overrides both
        /// GetPollMsg and GetSetMsg.
        /// </summary>
        public Panel_AID_PEPH_BD()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent(); // This is required when using VisualStudio designer  

            p_CanPoll=true;
            p_CanSet =true;

        return;
        }

        private void tx()
        {
        
        }

	/// <summary>
	/// Used when sending: GetSetMsg subtracts this from the typed week, so weeks below 500 lose
	/// 2048 and all others lose 1024.
	/// </summary>
	public int rollover_week(int week) {
	    if(week<500)
		return 2048;
	    else
		return  1024;
	}

	/// <summary>
	/// Used when receiving: PacketReceived adds this to the raw week. It returns 2048 only for
	/// weeks below -1548, and 1024 otherwise.
	/// </summary>
	public int rollover_week_back(int week) {
	    if(week<-1548)
		return 2048;
	    else
		return 1024;
	}

#region Designer Code

 /// <summary>
 /// The left column has labels at x=15 and boxes at x=90, and the right column has them at x=220
 /// and x=280. Rows start at y=66 and step by 23. Integer fields start as "0" and scaled fields as
 /// "0.0", so the validators see parseable text from the start.
 /// </summary>
 public void InitializeComponent()
 {
     
            toolStripLabelMsgName.Text="AID-PEPH(Request all proprietary ephemeris data)";

            labelSvid = new System.Windows.Forms.Label();
            this.Controls.Add(labelSvid);
            labelSvid.Name = "labelSvid";
            labelSvid.Location = new System.Drawing.Point(15, 66);
            labelSvid.AutoSize = true;
            labelSvid.Text = "Svid:";

            textBoxSvid = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxSvid);
            textBoxSvid.Name = "textBoxSvid";
            textBoxSvid.Location = new System.Drawing.Point(90,66);
            textBoxSvid.Size = new System.Drawing.Size(80, 20);
            textBoxSvid.TabStop=true;
            textBoxSvid.TabIndex=0;
            textBoxSvid.Text="0";

            labelSqrta = new System.Windows.Forms.Label();
            this.Controls.Add(labelSqrta);
            labelSqrta.Name = "labelSqrta";
            labelSqrta.Location = new System.Drawing.Point(15,89);
            labelSqrta.AutoSize = true;
            labelSqrta.Text = "Sqrta:";

            textBoxSqrta = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxSqrta);
            textBoxSqrta.Name = "textBoxSqrta";
            textBoxSqrta.Location = new System.Drawing.Point(90,89);
            textBoxSqrta.Size = new System.Drawing.Size(80, 20);
            textBoxSqrta.TabStop=true;
            textBoxSqrta.TabIndex=1;
            textBoxSqrta.Text="0.0";

            labelE = new System.Windows.Forms.Label();
            this.Controls.Add(labelE);
            labelE.Name = "labelE";
            labelE.Location = new System.Drawing.Point(15,112);
            labelE.AutoSize = true;
            labelE.Text = "E:";

            textBoxE = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxE);
            textBoxE.Name = "textBoxE";
            textBoxE.Location = new System.Drawing.Point(90,112);
            textBoxE.Size = new System.Drawing.Size(80, 20);
            textBoxE.TabStop=true;
            textBoxE.TabIndex=2;
            textBoxE.Text="0.0";

            labelM0 = new System.Windows.Forms.Label();
            this.Controls.Add(labelM0);
            labelM0.Name = "labelM0";
            labelM0.Location = new System.Drawing.Point(15,135);
            labelM0.AutoSize = true;
            labelM0.Text = "M0:";

            textBoxM0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxM0);
            textBoxM0.Name = "textBoxM0";
            textBoxM0.Location = new System.Drawing.Point(90,135);
            textBoxM0.Size = new System.Drawing.Size(80, 20);
            textBoxM0.TabStop=true;
            textBoxM0.TabIndex=3;
            textBoxM0.Text="0.0";

            labelDelta_n = new System.Windows.Forms.Label();
            this.Controls.Add(labelDelta_n);
            labelDelta_n.Name = "labelDelta_n";
            labelDelta_n.Location = new System.Drawing.Point(15,158);
            labelDelta_n.AutoSize = true;
            labelDelta_n.Text = "Delta_n:";

            textBoxDelta_n = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxDelta_n);
            textBoxDelta_n.Name = "textBoxDelta_n";
            textBoxDelta_n.Location = new System.Drawing.Point(90,158);
            textBoxDelta_n.Size = new System.Drawing.Size(80, 20);
            textBoxDelta_n.TabStop=true;
            textBoxDelta_n.TabIndex=3;
            textBoxDelta_n.Text="0.0";

            labelToe = new System.Windows.Forms.Label();
            this.Controls.Add(labelToe);
            labelToe.Name = "labelToe";
            labelToe.Location = new System.Drawing.Point(15,181);
            labelToe.AutoSize = true;
            labelToe.Text = "Toe:";

            textBoxToe = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxToe);
            textBoxToe.Name = "textBoxToe";
            textBoxToe.Location = new System.Drawing.Point(90,181);
            textBoxToe.Size = new System.Drawing.Size(80, 20);
            textBoxToe.TabStop=true;
            textBoxToe.TabIndex=4;
            textBoxToe.Text="0.0";

            labelI0 = new System.Windows.Forms.Label();
            this.Controls.Add(labelI0);
            labelI0.Name = "labelI0";
            labelI0.Location = new System.Drawing.Point(15,204);
            labelI0.AutoSize = true;
            labelI0.Text = "I0:";

            textBoxI0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxI0);
            textBoxI0.Name = "textBoxI0";
            textBoxI0.Location = new System.Drawing.Point(90,204);
            textBoxI0.Size = new System.Drawing.Size(80, 20);
            textBoxI0.TabStop=true;
            textBoxI0.TabIndex=5;
            textBoxI0.Text="0.0";

            labelIdot = new System.Windows.Forms.Label();
            this.Controls.Add(labelIdot);
            labelIdot.Name = "labelIdot";
            labelIdot.Location = new System.Drawing.Point(15,227);
            labelIdot.AutoSize = true;
            labelIdot.Text = "Idot:";

            textBoxIdot = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxIdot);
            textBoxIdot.Name = "textBoxIdot";
            textBoxIdot.Location = new System.Drawing.Point(90,227);
            textBoxIdot.Size = new System.Drawing.Size(80, 20);
            textBoxIdot.TabStop=true;
            textBoxIdot.TabIndex=6;
            textBoxIdot.Text="0.0";

            labelOmega0 = new System.Windows.Forms.Label();
            this.Controls.Add(labelOmega0);
            labelOmega0.Name = "labelOmega0";
            labelOmega0.Location = new System.Drawing.Point(15,250);
            labelOmega0.AutoSize = true;
            labelOmega0.Text = "Omega0:";

            textBoxOmega0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxOmega0);
            textBoxOmega0.Name = "textBoxOmega0";
            textBoxOmega0.Location = new System.Drawing.Point(90,250);
            textBoxOmega0.Size = new System.Drawing.Size(80, 20);
            textBoxOmega0.TabStop=true;
            textBoxOmega0.TabIndex=7;
            textBoxOmega0.Text="0.0";

            labelOmegaDot = new System.Windows.Forms.Label();
            this.Controls.Add(labelOmegaDot);
            labelOmegaDot.Name = "labelOmegaDot";
            labelOmegaDot.Location = new System.Drawing.Point(15,273);
            labelOmegaDot.AutoSize = true;
            labelOmegaDot.Text = "OmegaDot:";

            textBoxOmegaDot = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxOmegaDot);
            textBoxOmegaDot.Name = "textBoxOmegaDot";
            textBoxOmegaDot.Location = new System.Drawing.Point(90,273);
            textBoxOmegaDot.Size = new System.Drawing.Size(80, 20);
            textBoxOmegaDot.TabStop=true;
            textBoxOmegaDot.TabIndex=8;
            textBoxOmegaDot.Text="0.0";

            labelW = new System.Windows.Forms.Label();
            this.Controls.Add(labelW);
            labelW.Name = "labelW";
            labelW.Location = new System.Drawing.Point(15,296);
            labelW.AutoSize = true;
            labelW.Text = "W:";

            textBoxW = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxW);
            textBoxW.Name = "textBoxW";
            textBoxW.Location = new System.Drawing.Point(90,296);
            textBoxW.Size = new System.Drawing.Size(80, 20);
            textBoxW.TabStop=true;
            textBoxW.TabIndex=6;
            textBoxW.Text="0.0";

            labelCuc = new System.Windows.Forms.Label();
            this.Controls.Add(labelCuc);
            labelCuc.Name = "labelCuc";
            labelCuc.Location = new System.Drawing.Point(15,319);
            labelCuc.AutoSize = true;
            labelCuc.Text = "Cuc:";

            textBoxCuc = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxCuc);
            textBoxCuc.Name = "textBoxCuc";
            textBoxCuc.Location = new System.Drawing.Point(90,319);
            textBoxCuc.Size = new System.Drawing.Size(80, 20);
            textBoxCuc.TabStop=true;
            textBoxCuc.TabIndex=7;
            textBoxCuc.Text="0.0";

            labelCus = new System.Windows.Forms.Label();
            this.Controls.Add(labelCus);
            labelCus.Name = "labelCus";
            labelCus.Location = new System.Drawing.Point(15,342);
            labelCus.AutoSize = true;
            labelCus.Text = "Cus:";

            textBoxCus = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxCus);
            textBoxCus.Name = "textBoxCus";
            textBoxCus.Location = new System.Drawing.Point(90,342);
            textBoxCus.Size = new System.Drawing.Size(80, 20);
            textBoxCus.TabStop=true;
            textBoxCus.TabIndex=8;
            textBoxCus.Text="0.0";

            labelCrc = new System.Windows.Forms.Label();
            this.Controls.Add(labelCrc);
            labelCrc.Name = "labelCrc";
            labelCrc.Location = new System.Drawing.Point(15,365);
            labelCrc.AutoSize = true;
            labelCrc.Text = "Crc:";

            textBoxCrc = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxCrc);
            textBoxCrc.Name = "textBoxCrc";
            textBoxCrc.Location = new System.Drawing.Point(90,365);
            textBoxCrc.Size = new System.Drawing.Size(80, 20);
            textBoxCrc.TabStop=true;
            textBoxCrc.TabIndex=10;
            textBoxCrc.Text="0.0";

            labelCrs = new System.Windows.Forms.Label();
            this.Controls.Add(labelCrs);
            labelCrs.Name = "labelCrs";
            labelCrs.Location = new System.Drawing.Point(15,388);
            labelCrs.AutoSize = true;
            labelCrs.Text = "Crs:";

            textBoxCrs = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxCrs);
            textBoxCrs.Name = "textBoxCrs";
            textBoxCrs.Location = new System.Drawing.Point(90,388);
            textBoxCrs.Size = new System.Drawing.Size(80, 20);
            textBoxCrs.TabStop=true;
            textBoxCrs.TabIndex=11;
            textBoxCrs.Text="0.0";

            labelCic = new System.Windows.Forms.Label();
            this.Controls.Add(labelCic);
            labelCic.Name = "labelCic";
            labelCic.Location = new System.Drawing.Point(15,411);
            labelCic.AutoSize = true;
            labelCic.Text = "Cic:";

            textBoxCic = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxCic);
            textBoxCic.Name = "textBoxCic";
            textBoxCic.Location = new System.Drawing.Point(90,411);
            textBoxCic.Size = new System.Drawing.Size(80, 20);
            textBoxCic.TabStop=true;
            textBoxCic.TabIndex=12;
            textBoxCic.Text="0.0";

            labelCis = new System.Windows.Forms.Label();
            this.Controls.Add(labelCis);
            labelCis.Name = "labelCis";
            labelCis.Location = new System.Drawing.Point(15,434);
            labelCis.AutoSize = true;
            labelCis.Text = "Cis:";

            textBoxCis = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxCis);
            textBoxCis.Name = "textBoxCis";
            textBoxCis.Location = new System.Drawing.Point(90,434);
            textBoxCis.Size = new System.Drawing.Size(80, 20);
            textBoxCis.TabStop=true;
            textBoxCis.TabIndex=12;
            textBoxCis.Text="0.0";

	    textBoxToc = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxToc);
            textBoxToc.Name = "textBoxToc";
            textBoxToc.Location = new System.Drawing.Point(280,66);
            textBoxToc.Size = new System.Drawing.Size(80, 20);
            textBoxToc.TabStop=true;
            textBoxToc.TabIndex=12;
            textBoxToc.Text="0.0";


            labelToc = new System.Windows.Forms.Label();
            this.Controls.Add(labelToc);
            labelToc.Name = "labelToc";
            labelToc.Location = new System.Drawing.Point(220,66);
            labelToc.AutoSize = true;
            labelToc.Text = "Toc:";

            textBoxAf0 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAf0);
            textBoxAf0.Name = "textBoxAf0";
            textBoxAf0.Location = new System.Drawing.Point(280,89);
            textBoxAf0.Size = new System.Drawing.Size(80, 20);
            textBoxAf0.TabStop=true;
            textBoxAf0.TabIndex=12;
            textBoxAf0.Text="0.0";


            labelAf0 = new System.Windows.Forms.Label();
            this.Controls.Add(labelAf0);
            labelAf0.Name = "labelAf0";
            labelAf0.Location = new System.Drawing.Point(220,89);
            labelAf0.AutoSize = true;
            labelAf0.Text = "Af0:";

            textBoxAf1 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAf1);
            textBoxAf1.Name = "textBoxAf1";
            textBoxAf1.Location = new System.Drawing.Point(280,112);
            textBoxAf1.Size = new System.Drawing.Size(80, 20);
            textBoxAf1.TabStop=true;
            textBoxAf1.TabIndex=12;
            textBoxAf1.Text="0.0";

            labelAf1 = new System.Windows.Forms.Label();
            this.Controls.Add(labelAf1);
            labelAf1.Name = "labelAf1";
            labelAf1.Location = new System.Drawing.Point(220,112);
            labelAf1.AutoSize = true;
            labelAf1.Text = "Af1:";

            textBoxAf2 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAf2);
            textBoxAf2.Name = "textBoxAf2";
            textBoxAf2.Location = new System.Drawing.Point(280,135);
            textBoxAf2.Size = new System.Drawing.Size(80, 20);
            textBoxAf2.TabStop=true;
            textBoxAf2.TabIndex=12;
            textBoxAf2.Text="0.0";


            labelAf2 = new System.Windows.Forms.Label();
            this.Controls.Add(labelAf2);
            labelAf2.Name = "labelAf2";
            labelAf2.Location = new System.Drawing.Point(220,135);
            labelAf2.AutoSize = true;
            labelAf2.Text = "Af2:";

            textBoxTgd = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxTgd);
            textBoxTgd.Name = "textBoxTgd";
            textBoxTgd.Location = new System.Drawing.Point(280,158);
            textBoxTgd.Size = new System.Drawing.Size(80, 20);
            textBoxTgd.TabStop=true;
            textBoxTgd.TabIndex=12;
            textBoxTgd.Text="0.0";

            labelTgd = new System.Windows.Forms.Label();
            this.Controls.Add(labelTgd);
            labelTgd.Name = "labelTgd";
            labelTgd.Location = new System.Drawing.Point(220,158);
            labelTgd.AutoSize = true;
            labelTgd.Text = "tGD:";

            textBoxWeeknum = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxWeeknum);
            textBoxWeeknum.Name = "textBoxWeeknum";
            textBoxWeeknum.Location = new System.Drawing.Point(280,181);
            textBoxWeeknum.Size = new System.Drawing.Size(80, 20);
            textBoxWeeknum.TabStop=true;
            textBoxWeeknum.TabIndex=12;
            textBoxWeeknum.Text="0";


            labelWeeknum = new System.Windows.Forms.Label();
            this.Controls.Add(labelWeeknum);
            labelWeeknum.Name = "labelWeeknum";
            labelWeeknum.Location = new System.Drawing.Point(220,181);
            labelWeeknum.AutoSize = true;
            labelWeeknum.Text = "Weeknum:";

            textBoxIodc = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxIodc);
            textBoxIodc.Name = "textBoxIodc";
            textBoxIodc.Location = new System.Drawing.Point(280,204);
            textBoxIodc.Size = new System.Drawing.Size(80, 20);
            textBoxIodc.TabStop=true;
            textBoxIodc.TabIndex=12;
            textBoxIodc.Text="0";


            labelIodc = new System.Windows.Forms.Label();
            this.Controls.Add(labelIodc);
            labelIodc.Name = "labelIodc";
            labelIodc.Location = new System.Drawing.Point(220,204);
            labelIodc.AutoSize = true;
            labelIodc.Text = "IODC:";

            textBoxIode = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxIode);
            textBoxIode.Name = "textBoxIode";
            textBoxIode.Location = new System.Drawing.Point(280,227);
            textBoxIode.Size = new System.Drawing.Size(80, 20);
            textBoxIode.TabStop=true;
            textBoxIode.TabIndex=12;
            textBoxIode.Text="0";


            labelIode = new System.Windows.Forms.Label();
            this.Controls.Add(labelIode);
            labelIode.Name = "labelIode";
            labelIode.Location = new System.Drawing.Point(220,227);
            labelIode.AutoSize = true;
            labelIode.Text = "IODE:";

            textBoxUra = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxUra);
            textBoxUra.Name = "textBoxUra";
            textBoxUra.Location = new System.Drawing.Point(280,250);
            textBoxUra.Size = new System.Drawing.Size(80, 20);
            textBoxUra.TabStop=true;
            textBoxUra.TabIndex=12;
            textBoxUra.Text="0";


            labelUra = new System.Windows.Forms.Label();
            this.Controls.Add(labelUra);
            labelUra.Name = "labelUra";
            labelUra.Location = new System.Drawing.Point(220,250);
            labelUra.AutoSize = true;
            labelUra.Text = "Ura:";

	    textBoxHealth = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxHealth);
            textBoxHealth.Name = "textBoxHealth";
            textBoxHealth.Location = new System.Drawing.Point(280,273);
            textBoxHealth.Size = new System.Drawing.Size(80, 20);
            textBoxHealth.TabStop=true;
            textBoxHealth.TabIndex=12;
            textBoxHealth.Text="0";


            labelHealth = new System.Windows.Forms.Label();
            this.Controls.Add(labelHealth);
            labelHealth.Name = "labelHealth";
            labelHealth.Location = new System.Drawing.Point(220,273);
            labelHealth.AutoSize = true;
            labelHealth.Text = "Health:";


            labelAlpha = new System.Windows.Forms.Label();
            this.Controls.Add(labelAlpha);
            labelAlpha.Name = "labelAlpha";
            labelAlpha.Location = new System.Drawing.Point(220,296);
            labelAlpha.AutoSize = true;
            labelAlpha.Text = "Alpha:";

            textBoxAlpha1 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAlpha1);
            textBoxAlpha1.Name = "textBoxAlpha1";
            textBoxAlpha1.Location = new System.Drawing.Point(280,296);
            textBoxAlpha1.Size = new System.Drawing.Size(80, 20);
            textBoxAlpha1.TabStop=true;
            textBoxAlpha1.TabIndex=12;
            textBoxAlpha1.Text="0.0";

            textBoxAlpha2 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAlpha2);
            textBoxAlpha2.Name = "textBoxAlpha2";
            textBoxAlpha2.Location = new System.Drawing.Point(280,319);
            textBoxAlpha2.Size = new System.Drawing.Size(80, 20);
            textBoxAlpha2.TabStop=true;
            textBoxAlpha2.TabIndex=12;
            textBoxAlpha2.Text="0.0";

            textBoxAlpha3 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAlpha3);
            textBoxAlpha3.Name = "textBoxAlpha3";
            textBoxAlpha3.Location = new System.Drawing.Point(280,342);
            textBoxAlpha3.Size = new System.Drawing.Size(80, 20);
            textBoxAlpha3.TabStop=true;
            textBoxAlpha3.TabIndex=12;
            textBoxAlpha3.Text="0.0";

            textBoxAlpha4 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxAlpha4);
            textBoxAlpha4.Name = "textBoxAlpha4";
            textBoxAlpha4.Location = new System.Drawing.Point(280,365);
            textBoxAlpha4.Size = new System.Drawing.Size(80, 20);
            textBoxAlpha4.TabStop=true;
            textBoxAlpha4.TabIndex=12;
            textBoxAlpha4.Text="0.0";

            labelBeta = new System.Windows.Forms.Label();
            this.Controls.Add(labelBeta);
            labelBeta.Name = "labelBeta";
            labelBeta.Location = new System.Drawing.Point(220,388);
            labelBeta.AutoSize = true;
            labelBeta.Text = "Beta:";

            textBoxBeta1 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxBeta1);
            textBoxBeta1.Name = "textBoxBeta1";
            textBoxBeta1.Location = new System.Drawing.Point(280,388);
            textBoxBeta1.Size = new System.Drawing.Size(80, 20);
            textBoxBeta1.TabStop=true;
            textBoxBeta1.TabIndex=12;
            textBoxBeta1.Text="0.0";

            textBoxBeta2 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxBeta2);
            textBoxBeta2.Name = "textBoxBeta2";
            textBoxBeta2.Location = new System.Drawing.Point(280,411);
            textBoxBeta2.Size = new System.Drawing.Size(80, 20);
            textBoxBeta2.TabStop=true;
            textBoxBeta2.TabIndex=12;
            textBoxBeta2.Text="0.0";

            textBoxBeta3 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxBeta3);
            textBoxBeta3.Name = "textBoxBeta3";
            textBoxBeta3.Location = new System.Drawing.Point(280,434);
            textBoxBeta3.Size = new System.Drawing.Size(80, 20);
            textBoxBeta3.TabStop=true;
            textBoxBeta3.TabIndex=12;
            textBoxBeta3.Text="0.0";

            textBoxBeta4 = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxBeta4);
            textBoxBeta4.Name = "textBoxBeta4";
            textBoxBeta4.Location = new System.Drawing.Point(280,457);
            textBoxBeta4.Size = new System.Drawing.Size(80, 20);
            textBoxBeta4.TabStop=true;
            textBoxBeta4.TabIndex=12;
            textBoxBeta4.Text="0.0";


            textBoxSvid.TextChanged      +=new EventHandler(textBoxByte_TextChanged);
            textBoxSqrta.TextChanged     +=new EventHandler(textBoxDouble_TextChanged);
            textBoxDelta_n.TextChanged   +=new EventHandler(textBoxDouble_TextChanged);
            textBoxToe.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxI0.TextChanged        +=new EventHandler(textBoxDouble_TextChanged);
            textBoxIdot.TextChanged      +=new EventHandler(textBoxDouble_TextChanged);
            textBoxOmega0.TextChanged    +=new EventHandler(textBoxDouble_TextChanged);
            textBoxE.TextChanged         +=new EventHandler(textBoxDouble_TextChanged);
            textBoxM0.TextChanged        +=new EventHandler(textBoxDouble_TextChanged);
            textBoxOmegaDot.TextChanged  +=new EventHandler(textBoxDouble_TextChanged);
            textBoxW.TextChanged         +=new EventHandler(textBoxDouble_TextChanged);
            textBoxCic.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxCis.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxCrs.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxCuc.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxCus.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxCrc.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxTgd.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxToc.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxAf0.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxAf1.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxAf2.TextChanged       +=new EventHandler(textBoxDouble_TextChanged);
            textBoxWeeknum.TextChanged   +=new EventHandler(textBoxUInt32_TextChanged);
            textBoxAlpha1.TextChanged    +=new EventHandler(textBoxDouble_TextChanged);
            textBoxAlpha2.TextChanged    +=new EventHandler(textBoxDouble_TextChanged);
            textBoxAlpha3.TextChanged    +=new EventHandler(textBoxDouble_TextChanged);
            textBoxAlpha4.TextChanged    +=new EventHandler(textBoxDouble_TextChanged);
            textBoxBeta1.TextChanged     +=new EventHandler(textBoxDouble_TextChanged);
            textBoxBeta2.TextChanged     +=new EventHandler(textBoxDouble_TextChanged);
            textBoxBeta3.TextChanged     +=new EventHandler(textBoxDouble_TextChanged);
            textBoxBeta4.TextChanged     +=new EventHandler(textBoxDouble_TextChanged);
            textBoxIode.TextChanged      +=new EventHandler(textBoxByte_TextChanged);
            textBoxIodc.TextChanged      +=new EventHandler(textBoxByte_TextChanged);
            textBoxUra.TextChanged       +=new EventHandler(textBoxByte_TextChanged);
            textBoxHealth.TextChanged    +=new EventHandler(textBoxByte_TextChanged);
}
#endregion


        
/// <summary>
/// The packet type is not consulted, and each field is read as a raw value at a fixed offset and
/// then multiplied by its scale.
/// </summary>
public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, UInt32 payloadLen)
        {
	    // 91 bytes reach offset 90, where the last field (Ura) is read. A shorter payload leaves
	    // every box unchanged.
	    if (payload == null || payloadLen < 91)
		return;
	    // All offsets below are relative to the start of the payload, and each multi-byte read
	    // uses the host's byte order through an unaligned pointer cast.
	    int i=0;
	    byte *d=payload;
            // Byte 0 is not read here. GetSetMsg puts the health value there.
            Byte svid      = *(d + i + 1);textBoxSvid.Text     = svid.ToString();  
	    // Unsigned count times 2^-19. For example, a raw value of 2,684,354,560 gives 5120.
	    double sqrt_a = Math.Pow(2, -19)*(*((UInt32  *)(d + i + 2)));textBoxSqrta.Text  = sqrt_a.ToString();  

	    double e = Math.Pow(2, -33)*(*((UInt32  *)(d + i + 6)));textBoxE.Text  = e.ToString();  

	    // Signed count times 2^-31 times pi. A raw value of 2^30 shows as about 1.5708.
	    double m0 = Math.Pow(2, -31) *(*((Int32  *)(d + i + 10))) * 3.1415926535898;textBoxM0.Text  = m0.ToString();  
	    // Only a two-byte signed field, with the finer 2^-43 scale.
	    double delta_n = Math.Pow(2, -43)*(*((Int16  *)(d + i + 14))) * 3.1415926535898;textBoxDelta_n.Text  = delta_n.ToString();  

	    // Times 8. A raw value of 45000 shows as 360000.
	    double toe = Math.Pow(2, 3)*(*((UInt32  *)(d + i + 16)));textBoxToe.Text  = toe.ToString();  
	    double i0 = Math.Pow(2, -31)*(*((Int32  *)(d + i + 20)))* 3.1415926535898;textBoxI0.Text  = i0.ToString();  
	    double idot = Math.Pow(2, -43)*(*((Int16  *)(d + i + 24)))* 3.1415926535898;textBoxIdot.Text  = idot.ToString();  

	    double OMEGA0 = Math.Pow(2, -31)*(*((Int32  *)(d + i + 26)))* 3.1415926535898;textBoxOmega0.Text  = OMEGA0.ToString();  
	    // Unlike Idot, this is a four-byte signed field, although it uses the same 2^-43 times pi
	    // scale.
	    double OMEGADOT = Math.Pow(2, -43)*(*((Int32  *)(d + i + 30)))* 3.1415926535898;textBoxOmegaDot.Text  = OMEGADOT.ToString();  

	    double omg = Math.Pow(2, -31)*(*((Int32  *)(d + i + 34)))* 3.1415926535898;textBoxW.Text  = omg.ToString();  

	    // The six correction terms below are plain scaled counts with no pi factor.
	    double Cuc = Math.Pow(2, -31)*(*((Int32  *)(d + i + 38)));textBoxCuc.Text  = Cuc.ToString();  
	    double Cus = Math.Pow(2, -31)*(*((Int32  *)(d + i + 42)));textBoxCus.Text  = Cus.ToString();  
	    // Crs comes before Crc in the byte order, although its box sits below Crc on screen.
	    double Crs = Math.Pow(2, -6)*(*((Int32  *)(d + i + 46)));textBoxCrs.Text  = Crs.ToString();  
	    double Crc = Math.Pow(2, -6)*(*((Int32  *)(d + i + 50)));textBoxCrc.Text  = Crc.ToString();  
	    double Cic = Math.Pow(2, -31)*(*((Int32  *)(d + i + 54)));textBoxCic.Text  = Cic.ToString();  
	    double Cis = Math.Pow(2, -31)*(*((Int32  *)(d + i + 58)));textBoxCis.Text  = Cis.ToString();  
	   
	    // Toc uses the same times-8 scale as Toe.
	    double toc = Math.Pow(2, 3)*(*((UInt32  *)(d + i + 62)));textBoxToc.Text  = toc.ToString();  
	    double af0 = Math.Pow(2, -33)*(*((Int32  *)(d + i + 66)));textBoxAf0.Text  = af0.ToString();  
	    double af1 = Math.Pow(2, -50)*(*((Int32  *)(d + i + 70)));textBoxAf1.Text  = af1.ToString();  
	    double af2 = Math.Pow(2, -66)*(*((Int16  *)(d + i + 74)));textBoxAf2.Text  = af2.ToString();  
	    // A decimal scale, unlike the powers of two elsewhere. A raw value of 50 shows as 5E-09.
	    double tgd = Math.Pow(10, -10)*(*((Int16 *)(d + i + 76)));textBoxTgd.Text = tgd.ToString();
	    // The ionosphere coefficients are each a single signed byte, so 0xFF gives -1 times the
	    // scale.
	    double alpha1 = Math.Pow(2, -30)*(*((SByte *)(d + i + 78)));textBoxAlpha1.Text = alpha1.ToString();
	    double alpha2 = Math.Pow(2, -27)*(*((SByte *)(d + i + 79)));textBoxAlpha2.Text = alpha2.ToString();
	    double alpha3 = Math.Pow(2, -24)*(*((SByte *)(d + i + 80)));textBoxAlpha3.Text = alpha3.ToString();
	    double alpha4 = Math.Pow(2, -24)*(*((SByte *)(d + i + 81)));textBoxAlpha4.Text = alpha4.ToString();
	    // The beta terms use positive powers, so a raw value of -1 gives -2048 here.
	    double beta1 = Math.Pow(2, 11)*(*((SByte *)(d + i + 82)));textBoxBeta1.Text = beta1.ToString();
	    double beta2 = Math.Pow(2, 14)*(*((SByte *)(d + i + 83)));textBoxBeta2.Text = beta2.ToString();
	    double beta3 = Math.Pow(2, 16)*(*((SByte *)(d + i + 84)));textBoxBeta3.Text = beta3.ToString();
	    double beta4 = Math.Pow(2, 16)*(*((SByte *)(d + i + 85)));textBoxBeta4.Text = beta4.ToString();
	    
	    // Raw unsigned week. For example, 900 passes through rollover_week_back as 900 + 1024 =
	    // 1924.
	    UInt16 week=*((UInt16  *)(d + i + 86));
	    int weeknum=rollover_week_back(week)+week;
	    textBoxWeeknum.Text=weeknum.ToString();
	    
	    // The last three fields are single unsigned bytes at offsets 88, 89 and 90.
	    Byte iodc=*((Byte  *)(d + i + 88));textBoxIodc.Text=iodc.ToString();
	    Byte iode=*((Byte  *)(d + i + 89));textBoxIode.Text=iode.ToString();
	    Byte ura=*((Byte  *)(d + i + 90));textBoxUra.Text=ura.ToString();
        }

        /// <summary>
        /// Polls the ephemeris of the satellite in the Svid box, or of every satellite when it
        /// holds 0.
        /// </summary>
        public override byte[] GetPollMsg()
        {
            // Parsed by the base helper from the box text, which the byte validator watches.
            byte svid = PanelFields.Byte(textBoxSvid);
            // Svid 0 builds the packet with no payload rather than with a zero byte.
            return FurPacket.Build(FUR_CMD_NAME.AID_PEPH_BD, svid == 0 ? null : new byte[] { svid });
        }

        /// <summary>
        /// The boxes in the layout PacketReceived reads, each value divided by the scale it is
        /// read with; the health goes into byte 0, which PacketReceived skips.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            // The same literal that PacketReceived multiplies by, so an angle read and then
            // written again gets back its raw count.
            const double pi = 3.1415926535898;
            // The order of the writes fixes the offsets. Each field must keep the type and
            // position that PacketReceived reads, or a sent record will decode into the wrong
            // boxes.
            return PanelFields.Build(FUR_CMD_NAME.AID_PEPH_BD, w =>
            {
                // Offset 0, followed by Svid at offset 1.
                w.Write(PanelFields.Byte(textBoxHealth));
                w.Write(PanelFields.Byte(textBoxSvid));
                // From offset 2 on, each cast width matches the pointer type that PacketReceived
                // uses at that offset.
                w.Write((uint)PanelFields.Scaled(textBoxSqrta, Math.Pow(2, -19)));
                w.Write((uint)PanelFields.Scaled(textBoxE, Math.Pow(2, -33)));
                w.Write((int)PanelFields.Scaled(textBoxM0, Math.Pow(2, -31) * pi));
                w.Write((short)PanelFields.Scaled(textBoxDelta_n, Math.Pow(2, -43) * pi));
                // Toe 360000 is stored as 45000, the inverse of the times-8 read.
                w.Write((uint)PanelFields.Scaled(textBoxToe, Math.Pow(2, 3)));
                w.Write((int)PanelFields.Scaled(textBoxI0, Math.Pow(2, -31) * pi));
                w.Write((short)PanelFields.Scaled(textBoxIdot, Math.Pow(2, -43) * pi));
                w.Write((int)PanelFields.Scaled(textBoxOmega0, Math.Pow(2, -31) * pi));
                w.Write((int)PanelFields.Scaled(textBoxOmegaDot, Math.Pow(2, -43) * pi));
                w.Write((int)PanelFields.Scaled(textBoxW, Math.Pow(2, -31) * pi));
                w.Write((int)PanelFields.Scaled(textBoxCuc, Math.Pow(2, -31)));
                w.Write((int)PanelFields.Scaled(textBoxCus, Math.Pow(2, -31)));
                // Crs is written before Crc, which matches read offsets 46 and 50.
                w.Write((int)PanelFields.Scaled(textBoxCrs, Math.Pow(2, -6)));
                w.Write((int)PanelFields.Scaled(textBoxCrc, Math.Pow(2, -6)));
                w.Write((int)PanelFields.Scaled(textBoxCic, Math.Pow(2, -31)));
                w.Write((int)PanelFields.Scaled(textBoxCis, Math.Pow(2, -31)));
                w.Write((uint)PanelFields.Scaled(textBoxToc, Math.Pow(2, 3)));
                w.Write((int)PanelFields.Scaled(textBoxAf0, Math.Pow(2, -33)));
                w.Write((int)PanelFields.Scaled(textBoxAf1, Math.Pow(2, -50)));
                w.Write((short)PanelFields.Scaled(textBoxAf2, Math.Pow(2, -66)));
                // Tgd takes the 10^-10 decimal scale, mirroring the read at offset 76.
                w.Write((short)PanelFields.Scaled(textBoxTgd, Math.Pow(10, -10)));
                // The alpha and beta values each take one byte, offsets 78 through 85.
                w.Write((byte)PanelFields.Scaled(textBoxAlpha1, Math.Pow(2, -30)));
                w.Write((byte)PanelFields.Scaled(textBoxAlpha2, Math.Pow(2, -27)));
                w.Write((byte)PanelFields.Scaled(textBoxAlpha3, Math.Pow(2, -24)));
                w.Write((byte)PanelFields.Scaled(textBoxAlpha4, Math.Pow(2, -24)));
                w.Write((byte)PanelFields.Scaled(textBoxBeta1, Math.Pow(2, 11)));
                w.Write((byte)PanelFields.Scaled(textBoxBeta2, Math.Pow(2, 14)));
                w.Write((byte)PanelFields.Scaled(textBoxBeta3, Math.Pow(2, 16)));
                w.Write((byte)PanelFields.Scaled(textBoxBeta4, Math.Pow(2, 16)));
                // Round trip: 1924 minus rollover_week(1924) = 1024 stores 900, which
                // PacketReceived turns back into 1924.
                int week = (int)PanelFields.UInt32(textBoxWeeknum);
                w.Write((ushort)(week - rollover_week(week)));
                // The final bytes at offsets 88 to 90 bring the record to the 91 bytes that
                // PacketReceived requires.
                w.Write(PanelFields.Byte(textBoxIodc));
                w.Write(PanelFields.Byte(textBoxIode));
                w.Write(PanelFields.Byte(textBoxUra));
            });
        }

        /// <summary>
        /// The attribute lets this method see corrupted-state exceptions under the .NET Framework.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Both branches end in base.Dispose. The labels and boxes were added to Controls, so
            // the base Control disposes them along with the panel.
            if (disposing)
            {
                // The try block is empty, so the finally is what hands disposal to the base class.
                try
                {
                } // end try
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else 
                {
                base.Dispose(disposing);
            }
        }

}
}
