/*
 * Windows Forms panel that builds the BOOT_VALIRFACQ poll packet from seven input boxes and shows
 * the reply's PRN, two peaks, carrier word and a Doppler derived from that word. The Calculate
 * button, or Enter in one of its three fields, turns reference frequency, Doppler and range into
 * code and carrier start/end values. It writes them into the same boxes that GetPollMsg reads, so
 * a poll after calculating sends the computed window. Polling is enabled but not automatic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Alteza
{             
    public class Panel_BOOT_VALIRFACQ : Panel_Binary_Message
    {           
        /// <summary>
        /// The seven boxes from Prn through CarrEnd are the ones GetPollMsg sends, in this order.
        /// </summary>
        private Label labelPrn;
        private TextBox textBoxPrn;
        
        private Label labelCTime;
        private TextBox textBoxCTime;
                      
        private Label labelNCTime;
        private TextBox textBoxNCTime;

        private Label labelCodeStart;
        private TextBox textBoxCodeStart;
                        
        private Label labelCodeEnd;
        private TextBox textBoxCodeEnd;

        private Label labelCarrStart;
        private TextBox textBoxCarrStart;
                       
        private Label labelCarrEnd;
        private TextBox textBoxCarrEnd;
        
        /// <summary>
        /// Peak1, Peak2, Carrier and ReferringDoppler are read-only and are filled only by
        /// PacketReceived.
        /// </summary>
        private Label labelPeak1;
        private TextBox textBoxPeak1;
                       
        private Label labelPeak2;
        private TextBox textBoxPeak2;
                        
        private Label labelCarrier;        
        private TextBox textBoxCarrier;
        
        /// <summary>
        /// RefFreq, Doppler and Range feed only the Calculate step and are never sent in the
        /// packet.
        /// </summary>
        private Label labelRefFreq;
        private TextBox textBoxRefFreq;
                      
        private Label labelDoppler;
        private TextBox textBoxDoppler;
        
        private Label labelRange;
        private TextBox textBoxRange;

        private Button buttonCalculate;

        private Label labelReferringDoppler;
        private TextBox textBoxReferringDoppler;
        public Panel_BOOT_VALIRFACQ()
        {
            // tmp stays false if InitializeComponent throws, so the finally block disposes the
            // partly built panel while the exception still propagates.
            bool tmp = false;
            try 
            {
                InitializeComponent();

                p_CanPoll = true;
                p_AutoPoll = false;

                tmp = true;
            }
            finally 
            {
                if (!tmp) 
                {
                    base.Dispose(true);
                } // if
            }
        }
        
        void wt()
        {
        }

        /// <summary>
        /// Payload: PRN, C-time, NC-time, code start/end and carrier start/end, 32-bit each.
        /// </summary>
        public override byte[] GetPollMsg()
        {
            return UInt32Cmd(FUR_CMD_NAME.BOOT_VALIRFACQ, textBoxPrn, textBoxCTime, textBoxNCTime, textBoxCodeStart, textBoxCodeEnd, textBoxCarrStart, textBoxCarrEnd);
        }

        /// <summary>
        /// The packet of cmd with one 32-bit word per box, in order; a negative number keeps its
        /// two's complement bits, text that is not a number gives 0.
        /// </summary>
        public static byte[] UInt32Cmd(FUR_CMD_NAME cmd, params TextBox[] boxes)
        {
            // Example: "-1" gives bytes FF FF FF FF, "4294967296" wraps to 0, and "abc" gives 0
            // because TryParse sets 0 on failure. Byte order is BitConverter's host order.
            byte[] payload = new byte[boxes.Length * 4];
            for (int i = 0; i < boxes.Length; i++)
            {
                long value;
                long.TryParse(boxes[i].Text, out value);
                BitConverter.GetBytes((uint)value).CopyTo(payload, i * 4);
            }
            return FurPacket.Build(cmd, payload);
        }
        
        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            uint Prn;
            uint Peak1, Peak2, Carrier;
            double RefDoppler;

            // Shorter payloads are ignored and the previous values stay shown. Four host-order
            // words are read at offsets 0, 4, 8 and 12, and any bytes past 16 are not used.
            if (payloadLen >= 16)
            {
                Prn = *((uint*)(payload + 0));
                textBoxPrn.Text = Convert.ToString(Prn);

                Peak1 = *((uint*)(payload + 4));
                textBoxPeak1.Text = Convert.ToString(Peak1);

                Peak2 = *((uint*)(payload + 8));
                textBoxPeak2.Text = Convert.ToString(Peak2);

                Carrier = *((uint*)(payload + 0x0C));
                textBoxCarrier.Text = Convert.ToString(Carrier);

                // Math.Round rounds halves to even. Example: a carrier word of 0 shows -4125631.
                RefDoppler = Math.Round(*((uint*)(payload + 0x0C)) / 65.60146967 - 4125631);
                textBoxReferringDoppler.Text = Convert.ToString(RefDoppler);
            }   
        }
                      
        ////////////////////////////////////////////////////////////////////////////////////////
        // InitializeComponent
        //
        public void InitializeComponent()
        {
            toolStripLabelMsgName.Text = "BOOT-VALIRFACQ (Validate RF Acq)";
 
            // -- Label Prn.
            labelPrn = new Label();
            this.Controls.Add(labelPrn);
            labelPrn.Name = "labelPrn";
            labelPrn.Location = new System.Drawing.Point(19, 57);
            labelPrn.AutoSize = true;
            labelPrn.Text = "Prn(0-31):";

            // -- Text box Prn.
            textBoxPrn = new TextBox();
            this.Controls.Add(textBoxPrn);
            textBoxPrn.Name = "textBoxPrn";
            textBoxPrn.Location = new System.Drawing.Point(90, 54);
            textBoxPrn.Size = new System.Drawing.Size(50, 20);
            textBoxPrn.TabStop = true;
            textBoxPrn.TabIndex = 0;
            textBoxPrn.Text = "0";
            
            // -- Label C-time.
            labelCTime = new Label();
            this.Controls.Add(labelCTime);
            labelCTime.Name = "labelCTime";
            labelCTime.Location = new System.Drawing.Point(19, 80);
            labelCTime.AutoSize = true;
            labelCTime.Text = "C-time:";

            // -- Text box C-time.
            textBoxCTime = new TextBox();
            this.Controls.Add(textBoxCTime);
            textBoxCTime.Name = "textBoxCTime";
            textBoxCTime.Location = new System.Drawing.Point(90, 77);
            textBoxCTime.Size = new System.Drawing.Size(80, 20);
            textBoxCTime.TabStop = true;
            textBoxCTime.TabIndex = 1;
            textBoxCTime.Text = "0";
      
            // -- Label NCTime.
            labelNCTime = new Label();
            this.Controls.Add(labelNCTime);
            labelNCTime.Name = "labelNCTime";
            labelNCTime.Location = new System.Drawing.Point(19, 103);
            labelNCTime.AutoSize = true;
            labelNCTime.Text = "NC-time:";

            // -- Text box NCTime.
            textBoxNCTime = new TextBox();
            this.Controls.Add(textBoxNCTime);
            textBoxNCTime.Name = "textBoxNCTime";
            textBoxNCTime.Location = new System.Drawing.Point(90, 100);
            textBoxNCTime.Size = new System.Drawing.Size(80, 20);
            textBoxNCTime.TabStop = true;
            textBoxNCTime.TabIndex = 2;
            textBoxNCTime.Text = "0";
            
            // -- Label CodeStart.
            labelCodeStart = new Label();
            this.Controls.Add(labelCodeStart);
            labelCodeStart.Name = "labelCodeStart";
            labelCodeStart.Location = new System.Drawing.Point(19, 126);
            labelCodeStart.AutoSize = true;
            labelCodeStart.Text = "Code Start:";

            // -- Text box CodeStart.
            textBoxCodeStart = new TextBox();
            this.Controls.Add(textBoxCodeStart);
            textBoxCodeStart.Name = "textBoxCodeStart";
            textBoxCodeStart.Location = new System.Drawing.Point(90, 123);
            textBoxCodeStart.Size = new System.Drawing.Size(80, 20);
            textBoxCodeStart.TabStop = true;
            textBoxCodeStart.TabIndex = 3;
            textBoxCodeStart.Text = "0";
           
            // -- Label CodeEnd.
            labelCodeEnd = new Label();
            this.Controls.Add(labelCodeEnd);
            labelCodeEnd.Name = "labelCodeEnd";
            labelCodeEnd.Location = new System.Drawing.Point(19, 149);
            labelCodeEnd.AutoSize = true;
            labelCodeEnd.Text = "Code End:";

            // -- Text box CodeEnd.
            textBoxCodeEnd = new TextBox();
            this.Controls.Add(textBoxCodeEnd);
            textBoxCodeEnd.Name = "textBoxCodeEnd";
            textBoxCodeEnd.Location = new System.Drawing.Point(90, 146);
            textBoxCodeEnd.Size = new System.Drawing.Size(80, 20);
            textBoxCodeEnd.TabStop = true;
            textBoxCodeEnd.TabIndex = 4;
            textBoxCodeEnd.Text = "0";
           
            // -- Label CarrStart.
            labelCarrStart = new Label();
            this.Controls.Add(labelCarrStart);
            labelCarrStart.Name = "labelCarrStart";
            labelCarrStart.Location = new System.Drawing.Point(19, 172);
            labelCarrStart.AutoSize = true;
            labelCarrStart.Text = "Carr Start:";

            // -- Text box CarrStart.
            textBoxCarrStart = new TextBox();
            this.Controls.Add(textBoxCarrStart);
            textBoxCarrStart.Name = "textBoxCarrStart";
            textBoxCarrStart.Location = new System.Drawing.Point(90, 169);
            textBoxCarrStart.Size = new System.Drawing.Size(80, 20);
            textBoxCarrStart.TabStop = true;
            textBoxCarrStart.TabIndex = 5;
            textBoxCarrStart.Text = "0";

            // -- Label CarrEnd.
            labelCarrEnd = new Label();
            this.Controls.Add(labelCarrEnd);
            labelCarrEnd.Name = "labelCarrEnd";
            labelCarrEnd.Location = new System.Drawing.Point(19, 195);
            labelCarrEnd.AutoSize = true;
            labelCarrEnd.Text = "Carr End:";

            // -- Text box CarrEnd.
            textBoxCarrEnd = new TextBox();
            this.Controls.Add(textBoxCarrEnd);
            textBoxCarrEnd.Name = "textBoxCarrEnd";
            textBoxCarrEnd.Location = new System.Drawing.Point(90, 192);
            textBoxCarrEnd.Size = new System.Drawing.Size(80, 20);
            textBoxCarrEnd.TabStop = true;
            textBoxCarrEnd.TabIndex = 6;
            textBoxCarrEnd.Text = "0";        

            // -- Label Peak1.
            labelPeak1 = new Label();
            this.Controls.Add(labelPeak1);
            labelPeak1.Name = "labelPeak1";
            labelPeak1.Location = new System.Drawing.Point(19, 230);
            labelPeak1.AutoSize = true;
            labelPeak1.Text = "Peak 1:";

            // -- Text box Peak1.
            textBoxPeak1 = new TextBox();
            this.Controls.Add(textBoxPeak1);
            textBoxPeak1.Name = "textBoxPeak1";
            textBoxPeak1.Location = new System.Drawing.Point(90, 227);
            textBoxPeak1.Size = new System.Drawing.Size(80, 20);
            textBoxPeak1.TabStop = true;
            textBoxPeak1.TabIndex = 7;
            textBoxPeak1.Text = "0";
            textBoxPeak1.ReadOnly = true;
            textBoxPeak1.BackColor = System.Drawing.SystemColors.Window;

            // -- Label Peak2.
            labelPeak2 = new Label();
            this.Controls.Add(labelPeak2);
            labelPeak2.Name = "labelPeak2";
            labelPeak2.Location = new System.Drawing.Point(19, 253);
            labelPeak2.AutoSize = true;
            labelPeak2.Text = "Peak 2:";

            // -- Text box Peak2.
            textBoxPeak2 = new TextBox();
            this.Controls.Add(textBoxPeak2);
            textBoxPeak2.Name = "textBoxPeak2";
            textBoxPeak2.Location = new System.Drawing.Point(90, 250);
            textBoxPeak2.Size = new System.Drawing.Size(80, 20);
            textBoxPeak2.TabStop = true;
            textBoxPeak2.TabIndex = 8;
            textBoxPeak2.Text = "0";
            textBoxPeak2.ReadOnly = true;
            textBoxPeak2.BackColor = System.Drawing.SystemColors.Window;

            // -- Label Carrier.
            labelCarrier = new Label();
            this.Controls.Add(labelCarrier);
            labelCarrier.Name = "labelCarrier";
            labelCarrier.Location = new System.Drawing.Point(19, 276);
            labelCarrier.AutoSize = true;
            labelCarrier.Text = "Carrier:";

            // -- Text box Carrier.
            textBoxCarrier = new TextBox();
            this.Controls.Add(textBoxCarrier);
            textBoxCarrier.Name = "textBoxCarrier";
            textBoxCarrier.Location = new System.Drawing.Point(90, 273);
            textBoxCarrier.Size = new System.Drawing.Size(80, 20);
            textBoxCarrier.TabStop = true;
            textBoxCarrier.TabIndex = 9;
            textBoxCarrier.Text = "0";
            textBoxCarrier.ReadOnly = true;
            textBoxCarrier.BackColor = System.Drawing.SystemColors.Window;

            // -- Label ReferringDoppler.
            labelReferringDoppler = new Label();
            this.Controls.Add(labelReferringDoppler);
            labelReferringDoppler.Name = "labelReferringDoppler";
            labelReferringDoppler.Location = new System.Drawing.Point(170, 276);
            labelReferringDoppler.AutoSize = true;
            labelReferringDoppler.Text = "==> Doppler:";

            // -- Text box ReferringDoppler.
            textBoxReferringDoppler = new TextBox();
            this.Controls.Add(textBoxReferringDoppler);
            textBoxReferringDoppler.Name = "textBoxReferringDoppler";
            textBoxReferringDoppler.Location = new System.Drawing.Point(260, 273);
            textBoxReferringDoppler.Size = new System.Drawing.Size(80, 20);
            textBoxReferringDoppler.TabStop = true;
            textBoxReferringDoppler.TabIndex = 14;
            textBoxReferringDoppler.Text = "0";
            textBoxReferringDoppler.ReadOnly = true;
            textBoxReferringDoppler.BackColor = System.Drawing.SystemColors.Window;

            // -- Label RefFreq.
            labelRefFreq = new Label();
            this.Controls.Add(labelRefFreq);
            labelRefFreq.Name = "labelRefFreq";
            labelRefFreq.Location = new System.Drawing.Point(200, 57);
            labelRefFreq.AutoSize = true;
            labelRefFreq.Text = "Ref Freq:";

            // -- Text box RefFreq.
            textBoxRefFreq = new TextBox();
            this.Controls.Add(textBoxRefFreq);
            textBoxRefFreq.Name = "textBoxRefFreq";
            textBoxRefFreq.Location = new System.Drawing.Point(260, 54);
            textBoxRefFreq.Size = new System.Drawing.Size(80, 20);
            textBoxRefFreq.TabStop = true;
            textBoxRefFreq.TabIndex = 10;
            textBoxRefFreq.Text = "16369000";

            // -- Label Doppler.
            labelDoppler = new Label();
            this.Controls.Add(labelDoppler);
            labelDoppler.Name = "labelDoppler";
            labelDoppler.Location = new System.Drawing.Point(200, 80);
            labelDoppler.AutoSize = true;
            labelDoppler.Text = "Doppler:";

            // -- Text box Doppler.
            textBoxDoppler = new TextBox();
            this.Controls.Add(textBoxDoppler);
            textBoxDoppler.Name = "textBoxDoppler";
            textBoxDoppler.Location = new System.Drawing.Point(260, 77);
            textBoxDoppler.Size = new System.Drawing.Size(80, 20);
            textBoxDoppler.TabStop = true;
            textBoxDoppler.TabIndex = 11;
            textBoxDoppler.Text = "0";

            // -- Label Range.
            labelRange = new Label();
            this.Controls.Add(labelRange);
            labelRange.Name = "labelRange";
            labelRange.Location = new System.Drawing.Point(200, 103);
            labelRange.AutoSize = true;
            labelRange.Text = "Range:";

            // -- Text box Range.
            textBoxRange = new TextBox();
            this.Controls.Add(textBoxRange);
            textBoxRange.Name = "textBoxRange";
            textBoxRange.Location = new System.Drawing.Point(260, 100);
            textBoxRange.Size = new System.Drawing.Size(80, 20);
            textBoxRange.TabStop = true;
            textBoxRange.TabIndex = 12;
            textBoxRange.Text = "0";

            // -- Button Calculate.
            buttonCalculate = new Button();
            this.Controls.Add(buttonCalculate);
            buttonCalculate.Name = "buttonCalculate";
            buttonCalculate.Location = new System.Drawing.Point(260, 128);
            buttonCalculate.Size = new System.Drawing.Size(70, 30);
            buttonCalculate.TabStop = true;
            buttonCalculate.TabIndex = 13;
            buttonCalculate.Text = @"Calculate";


            // -- Set up change event handlers.
            this.textBoxPrn.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxCTime.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxNCTime.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxCodeStart.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxCodeEnd.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxCarrStart.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxCarrEnd.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxRefFreq.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxDoppler.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxRange.TextChanged += new System.EventHandler(this.poll_TextChanged);
            this.textBoxRefFreq.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxDoppler.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxRange.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);

            // -- event handlers for buttons on this panel.
            this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculate_Click);
        }

        public void textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter in an empty box does nothing. Otherwise it recalculates as if the button were
            // clicked; the null sender and args are not read.
            if (e.KeyCode == Keys.Return && !String.IsNullOrEmpty(((TextBox)sender).Text))
            {
                buttonCalculate_Click(null, null);
            }
        }
               
        public void buttonCalculate_Click(object sender, System.EventArgs e)
        {
            // If any of the three fails to parse, no box changes. RefFreq must be an unsigned
            // integer, while Doppler and Range accept decimals. Taking the absolute value of Range
            // makes each window span from centre minus Range to centre plus Range.
            if (UInt32.TryParse(this.textBoxRefFreq.Text, out UInt32 RefFreq) && Double.TryParse(this.textBoxDoppler.Text, out Double Doppler) && Double.TryParse(this.textBoxRange.Text, out Double Range))
            {
                Range = Math.Abs(Range);
                double L1_Freq = 1575420000;
    
                // This is evaluated in uint arithmetic before becoming a double. With the default
                // RefFreq 16369000, 41625 * 96 = 3,996,000.
                double L2_Center_Freq = (16410625u - RefFreq) * 96u;
             
                double RefSpurFreqPerKhz = RefFreq;
    
                // With the default RefFreq, the carrier slope is 1073741824 / 16369000 ≈ 65.596
                // and the code slope below is ≈ 0.08519.
                double RF_expected_L1_carr_slope = 1024 * 1024 * 1024 / RefSpurFreqPerKhz;
                double RF_expected_L1_code_slope = 2.0 * 1024 * 1024 * 1024 / RefSpurFreqPerKhz / 1540;

                Int32 CarrStart;
                // The Int32 cast truncates toward zero. With the defaults and Doppler = Range = 0,
                // CarrStart and CarrEnd are both about 262.1 million. Setting the Text fires the
                // TextChanged handler wired in InitializeComponent.
                CarrStart = ((Int32)((L2_Center_Freq + Doppler - Range) * RF_expected_L1_carr_slope));
                textBoxCarrStart.Text = Convert.ToString(CarrStart);

                Int32 CarrEnd;
                CarrEnd = ((Int32)((L2_Center_Freq + Doppler + Range) * RF_expected_L1_carr_slope));
                textBoxCarrEnd.Text = Convert.ToString(CarrEnd);
                
                Int32 GPSCodeStart;
                // The code window is centred on L1_Freq plus Doppler, not on L2_Center_Freq. With
                // zero Doppler and range it comes to about 134.2 million.
                GPSCodeStart = (Int32)((Doppler + L1_Freq - Range) * RF_expected_L1_code_slope);
                textBoxCodeStart.Text = Convert.ToString(GPSCodeStart);

                Int32 GPSCodeEnd;
                GPSCodeEnd = (Int32)((Doppler + L1_Freq + Range) * RF_expected_L1_code_slope);
                textBoxCodeEnd.Text = Convert.ToString(GPSCodeEnd);
            }
        }
    }
}
