/*
 * Panel for BOOT_VALIRFSIN. Six 32-bit fields from text boxes make up one poll message. Send
 * returns that poll repeated the chosen number of times as a MultiPoll batch. Each reply shows its
 * first three 32-bit words and counts as a pass or a fail by comparing the first word with a
 * threshold. GetSetMsgs resets the counters and captures the threshold, so it has to run before
 * the replies of a batch arrive. The Calculate button fills in the code and carrier search limits
 * from the ref frequency, Doppler and range.
 */
using System;
using System.Windows.Forms;

namespace Alteza
{
    public class Panel_BOOT_VALIRFSIN : Panel_Binary_Message
    {
        Label labelCTime;
        TextBox textBoxCTime;
        Label labelNCTime;
        TextBox textBoxNCTime;
        Label labelCodeStart;
        TextBox textBoxCodeStart;
        Label labelCodeEnd;
        TextBox textBoxCodeEnd;
        Label labelCarrStart;
        TextBox textBoxCarrStart;
        Label labelCarrEnd;
        TextBox textBoxCarrEnd;
        Label labelPeak1;
        TextBox textBoxPeak1;
        Label labelPeak2;
        TextBox textBoxPeak2;
        Label labelCarrier;
        TextBox textBoxCarrier;
        Label labelRefFreq;
        TextBox textBoxRefFreq;
        Label labelDoppler;
        TextBox textBoxDoppler;
        Label labelRange;
        TextBox textBoxRange;
        Button buttonCalculate;
        Label labelPeak1Threshold;
        NumericUpDown numericUpDownPeak1Threadshold;
        Label labelPassCount;
        Label labelPassCountVal;
        Label labelFailCount;
        Label labelFailCountVal;
        Label labelRepeatTimes;
        NumericUpDown numericUpDownRepeatTimes;
        uint PassCnt;
        uint FailCnt;
        /// <summary>
        /// This is a copy of the threshold control taken in GetSetMsgs, so changing the control
        /// during a run has no effect until the next send.
        /// </summary>
        uint P1Threshold;

        public Panel_BOOT_VALIRFSIN()
        {
            InitializeComponent();
            p_CanPoll = true;
            p_CanSet = true;
            p_AutoPoll = false;

            PassCnt = 0;
            FailCnt = 0;
            P1Threshold = 0;            
        }

        /// <summary>
        /// Writes the current counters to the labels; it is called when a batch starts and after
        /// each counted reply.
        /// </summary>
        public void UpdatePassFailCount()
        {
            uint PassCntCopy;
            uint FailCntCopy;

            // you probably don't need these copies, but can't hurt
            PassCntCopy = PassCnt;
            labelPassCountVal.Text = PassCntCopy.ToString();

            FailCntCopy = FailCnt;
            labelFailCountVal.Text = FailCntCopy.ToString();
        }

        /// <summary>
        /// Payload: C-time, NC-time, code start/end and carrier start/end, 32-bit each.
        /// </summary>
        public override byte[] GetPollMsg()
        {
            // The order of these text boxes sets the order of the fields in the payload.
            return Panel_BOOT_VALIRFACQ.UInt32Cmd(FUR_CMD_NAME.BOOT_VALIRFSIN, textBoxCTime, textBoxNCTime, textBoxCodeStart, textBoxCodeEnd, textBoxCarrStart, textBoxCarrEnd);
        }

        /// <summary>
        /// Send repeats the poll (see GetSetMsgs), so the set message shown is the poll.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return GetPollMsg();
        }

        public override PacketSendType TypeToSend
        {
            get { return PacketSendType.MultiPoll; }
        }

        public override byte[][] GetSetMsgs()
        {
            uint IterationCount;
            uint IterationIndex;
            byte[] PollMsg;
            byte[][] MessagesToGet;

            PassCnt = 0;
            FailCnt = 0;
            P1Threshold = (uint)numericUpDownPeak1Threadshold.Value;
            UpdatePassFailCount();

            PollMsg = GetPollMsg();
            
            // Create messages array
            IterationCount = (uint)numericUpDownRepeatTimes.Value;
            // The repeat control limits the count to between 1 and 100000, so the array is never
            // empty.
            MessagesToGet = new byte[IterationCount][];
            IterationIndex = 0;

            // Since get and set are the same for these, don't need to get them separately
            while (IterationIndex < IterationCount)
            {
                // Every slot points to the same array instance, so changing one entry would change
                // all of them.
                MessagesToGet[IterationIndex] = PollMsg;
                IterationIndex++;
            }

            return MessagesToGet;            
        }

        public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            // Replies shorter than 12 bytes are ignored and leave the pass and fail counts
            // unchanged.
            if (payloadLen >= 3 * sizeof(UInt32))
            {
                uint Peak1;
                uint Peak2;
                uint Carrier;

                Peak1 = *(UInt32*)(payload + 0 * sizeof(UInt32));
                textBoxPeak1.Text = Peak1.ToString();

                Peak2 = *((UInt32*)(payload + 1 * sizeof(UInt32)));
                textBoxPeak2.Text = Peak2.ToString();

                Carrier = *((UInt32*)(payload + 2 * sizeof(UInt32)));
                textBoxCarrier.Text = Carrier.ToString();

                // This reads the same first word as Peak1. A value equal to the threshold passes,
                // so with the default threshold of 0 every reply passes.
                if (*(UInt32*)payload >= P1Threshold)
                {
                    PassCnt++;
                }
                else
                {
                    FailCnt++;
                }

                UpdatePassFailCount();
            }
        }

        public void InitializeComponent()
        {
          int MY_INT_MAX = Int32.MaxValue;
          int MY_INT_MIN = 0;
                int MY_SAT_LIMIT = 100000;
                int DefaultRepeatTimes = 200;
                int MY_MIN_REPEATTIMES = 1;

                this.toolStripLabelMsgName.Text = "BOOT-VALIRFSIN (Validate RF Sin)";

          // 
          // labelCTime
          // 
          labelCTime = new Label();
          this.Controls.Add(labelCTime);
          this.labelCTime.Name = "labelCTime";
          this.labelCTime.Location = new System.Drawing.Point(15, 57);
          this.labelCTime.AutoSize = true;
          this.labelCTime.Text = "C-time:";

          // 
          // textBoxCTime
          // 
          textBoxCTime = new TextBox();
          this.Controls.Add(textBoxCTime);
          this.textBoxCTime.Name = "textBoxCTime";
          this.textBoxCTime.Location = new System.Drawing.Point(87, 54);
          this.textBoxCTime.Size = new System.Drawing.Size(80, 20);
          this.textBoxCTime.TabStop = true;
          this.textBoxCTime.TabIndex = 0;
          this.textBoxCTime.Text = "0";

          // 
          // labelNCTime
          // 
          labelNCTime = new Label();
          this.Controls.Add(labelNCTime);
          this.labelNCTime.Name = "labelNCTime";
          this.labelNCTime.Location = new System.Drawing.Point(15, 80);
          this.labelNCTime.AutoSize = true;
          this.labelNCTime.Text = "NC-time:";

          // 
          // textBoxNCTime
          // 
          textBoxNCTime = new TextBox();
          this.Controls.Add(textBoxNCTime);
          this.textBoxNCTime.Name = "textBoxNCTime";
          this.textBoxNCTime.Location = new System.Drawing.Point(87, 77);
          this.textBoxNCTime.Size = new System.Drawing.Size(80, 20);
          this.textBoxNCTime.TabStop = true;
          this.textBoxNCTime.TabIndex = 1;
          this.textBoxNCTime.Text = "0";

          // 
          // labelCodeStart
          // 
          labelCodeStart = new Label();
          this.Controls.Add(labelCodeStart);
          this.labelCodeStart.Name = "labelCodeStart";
          this.labelCodeStart.Location = new System.Drawing.Point(15, 103);
          this.labelCodeStart.AutoSize = true;
          this.labelCodeStart.Text = "Code Start:";

          // 
          // textBoxCodeStart
          // 
          textBoxCodeStart = new TextBox();
          this.Controls.Add(textBoxCodeStart);
          this.textBoxCodeStart.Name = "textBoxCodeStart";
          this.textBoxCodeStart.Location = new System.Drawing.Point(87, 100);
          this.textBoxCodeStart.Size = new System.Drawing.Size(80, 20);
          this.textBoxCodeStart.TabStop = true;
          this.textBoxCodeStart.TabIndex = 2;
          this.textBoxCodeStart.Text = "0";

          // 
          // labelCodeEnd
          // 
          labelCodeEnd = new Label();
          this.Controls.Add(labelCodeEnd);
          this.labelCodeEnd.Name = "labelCodeEnd";
          this.labelCodeEnd.Location = new System.Drawing.Point(15, 126);
          this.labelCodeEnd.AutoSize = true;
          this.labelCodeEnd.Text = "Code End:";

          // 
          // textBoxCodeEnd
          // 
          textBoxCodeEnd = new TextBox();
          this.Controls.Add(textBoxCodeEnd);
          this.textBoxCodeEnd.Name = "textBoxCodeEnd";
          this.textBoxCodeEnd.Location = new System.Drawing.Point(87, 123);
          this.textBoxCodeEnd.Size = new System.Drawing.Size(80, 20);
          this.textBoxCodeEnd.TabStop = true;
          this.textBoxCodeEnd.TabIndex = 3;
          this.textBoxCodeEnd.Text = "0";

          // 
          // labelCarrStart
          // 
          labelCarrStart = new Label();
          this.Controls.Add(labelCarrStart);
          this.labelCarrStart.Name = "labelCarrStart";
          this.labelCarrStart.Location = new System.Drawing.Point(15, 149);
          this.labelCarrStart.AutoSize = true;
          this.labelCarrStart.Text = "Carr Start:";

          // 
          // textBoxCarrStart
          // 
          textBoxCarrStart = new TextBox();
          this.Controls.Add(textBoxCarrStart);
          this.textBoxCarrStart.Name = "textBoxCarrStart";
          this.textBoxCarrStart.Location = new System.Drawing.Point(87, 146);
          this.textBoxCarrStart.Size = new System.Drawing.Size(80, 20);
          this.textBoxCarrStart.TabStop = true;
          this.textBoxCarrStart.TabIndex = 4;
          this.textBoxCarrStart.Text = "0";

          // 
          // labelCarrEnd
          // 
          labelCarrEnd = new Label();
          this.Controls.Add(labelCarrEnd);
          this.labelCarrEnd.Name = "labelCarrEnd";
          this.labelCarrEnd.Location = new System.Drawing.Point(15, 172);
          this.labelCarrEnd.AutoSize = true;
          this.labelCarrEnd.Text = "Carr End:";

          // 
          // textBoxCarrEnd
          // 
          textBoxCarrEnd = new TextBox();
          this.Controls.Add(textBoxCarrEnd);
          this.textBoxCarrEnd.Name = "textBoxCarrEnd";
          this.textBoxCarrEnd.Location = new System.Drawing.Point(87, 169);
          this.textBoxCarrEnd.Size = new System.Drawing.Size(80, 20);
          this.textBoxCarrEnd.TabStop = true;
          this.textBoxCarrEnd.TabIndex = 5;
          this.textBoxCarrEnd.Text = "0";

          // 
          // labelPeak1
          // 
          labelPeak1 = new Label();
          this.Controls.Add(labelPeak1);
          this.labelPeak1.Name = "labelPeak1";
          this.labelPeak1.Location = new System.Drawing.Point(15, 210);
          this.labelPeak1.AutoSize = true;
          this.labelPeak1.Text = "Peak 1:";

          // 
          // textBoxPeak1
          // 
          textBoxPeak1 = new TextBox();
          this.Controls.Add(textBoxPeak1);
          this.textBoxPeak1.Name = "textBoxPeak1";
          this.textBoxPeak1.Location = new System.Drawing.Point(87, 207);
          this.textBoxPeak1.Size = new System.Drawing.Size(80, 20);
          this.textBoxPeak1.TabStop = true;
          this.textBoxPeak1.TabIndex = 6;
          this.textBoxPeak1.Text = "0";
          this.textBoxPeak1.ReadOnly = true;
          this.textBoxPeak1.BackColor = System.Drawing.SystemColors.Window;

          // 
          // labelPeak2
          // 
          labelPeak2 = new Label();
          this.Controls.Add(labelPeak2);
          this.labelPeak2.Name = "labelPeak2";
          this.labelPeak2.Location = new System.Drawing.Point(15, 238);
          this.labelPeak2.AutoSize = true;
          this.labelPeak2.Text = "Peak 2:";

          // 
          // textBoxPeak2
          // 
          textBoxPeak2 = new TextBox();
          this.Controls.Add(textBoxPeak2);
          this.textBoxPeak2.Name = "textBoxPeak2";
          this.textBoxPeak2.Location = new System.Drawing.Point(87, 235);
          this.textBoxPeak2.Size = new System.Drawing.Size(80, 20);
          this.textBoxPeak2.TabStop = true;
          this.textBoxPeak2.TabIndex = 7;
          this.textBoxPeak2.Text = "0";
          this.textBoxPeak2.ReadOnly = true;
          this.textBoxPeak2.BackColor = System.Drawing.SystemColors.Window;

          // 
          // labelCarrier
          // 
          labelCarrier = new Label();
          this.Controls.Add(labelCarrier);
          this.labelCarrier.Name = "labelCarrier";
          this.labelCarrier.Location = new System.Drawing.Point(15, 261);
          this.labelCarrier.AutoSize = true;
          this.labelCarrier.Text = "Carrier:";

          // 
          // textBoxCarrier
          // 
          textBoxCarrier = new TextBox();
          this.Controls.Add(textBoxCarrier);
          this.textBoxCarrier.Name = "textBoxCarrier";
          this.textBoxCarrier.Location = new System.Drawing.Point(87, 258);
          this.textBoxCarrier.Size = new System.Drawing.Size(80, 20);
          this.textBoxCarrier.TabStop = true;
          this.textBoxCarrier.TabIndex = 8;
          this.textBoxCarrier.Text = "0";
          this.textBoxCarrier.ReadOnly = true;
          this.textBoxCarrier.BackColor = System.Drawing.SystemColors.Window;

          // 
          // labelRefFreq
          // 
          labelRefFreq = new Label();
          this.Controls.Add(labelRefFreq);
          this.labelRefFreq.Name = "labelRefFreq";
          this.labelRefFreq.Location = new System.Drawing.Point(200, 57);
          this.labelRefFreq.AutoSize = true;
          this.labelRefFreq.Text = "Ref Freq:";

          // 
          // textBoxRefFreq
          // 
          textBoxRefFreq = new TextBox();
          this.Controls.Add(textBoxRefFreq);
          this.textBoxRefFreq.Name = "textBoxRefFreq";
          this.textBoxRefFreq.Location = new System.Drawing.Point(260, 54);
          this.textBoxRefFreq.Size = new System.Drawing.Size(80, 20);
          this.textBoxRefFreq.TabStop = true;
          this.textBoxRefFreq.TabIndex = 9;
          this.textBoxRefFreq.Text = "16369000";

          // 
          // labelDoppler
          // 
          labelDoppler = new Label();
          this.Controls.Add(labelDoppler);
          this.labelDoppler.Name = "labelDoppler";
          this.labelDoppler.Location = new System.Drawing.Point(200, 80);
          this.labelDoppler.AutoSize = true;
          this.labelDoppler.Text = "Doppler:";

          // 
          // textBoxDoppler
          // 
          textBoxDoppler = new TextBox();
          this.Controls.Add(textBoxDoppler);
          this.textBoxDoppler.Name = "textBoxDoppler";
          this.textBoxDoppler.Location = new System.Drawing.Point(260, 77);
          this.textBoxDoppler.Size = new System.Drawing.Size(80, 20);
          this.textBoxDoppler.TabStop = true;
          this.textBoxDoppler.TabIndex = 10;
          this.textBoxDoppler.Text = "0";

          // 
          // labelRange
          // 
          labelRange = new Label();
          this.Controls.Add(labelRange);
          this.labelRange.Name = "labelRange";
          this.labelRange.Location = new System.Drawing.Point(200, 103);
          this.labelRange.AutoSize = true;
          this.labelRange.Text = "Range:";

          // 
          // textBoxRange
          // 
          textBoxRange = new TextBox();
          this.Controls.Add(textBoxRange);
          this.textBoxRange.Name = "textBoxRange";
          this.textBoxRange.Location = new System.Drawing.Point(260, 100);
          this.textBoxRange.Size = new System.Drawing.Size(80, 20);
          this.textBoxRange.TabStop = true;
          this.textBoxRange.TabIndex = 11;
          this.textBoxRange.Text = "0";

          // 
          // buttonCalculate
          // 
          buttonCalculate = new Button();
          this.Controls.Add(buttonCalculate);
          this.buttonCalculate.Name = "buttonCalculate";
          this.buttonCalculate.Location = new System.Drawing.Point(260, 128);
          this.buttonCalculate.Size = new System.Drawing.Size(70, 30);
          this.buttonCalculate.TabStop = true;
          this.buttonCalculate.TabIndex = 12;
          this.buttonCalculate.Text = "Calculate";

          // 
          // labelPeak1Threshold
          // 
          labelPeak1Threshold = new Label();
          this.Controls.Add(labelPeak1Threshold);
          this.labelPeak1Threshold.Name = "labelPeak1Threshold";
          this.labelPeak1Threshold.Location = new System.Drawing.Point(180, 210);
          this.labelPeak1Threshold.AutoSize = true;
          this.labelPeak1Threshold.Text = "P1 threshold:";

          // 
          // numericUpDownPeak1Threadshold
          // 
          numericUpDownPeak1Threadshold = new NumericUpDown();
          this.Controls.Add(numericUpDownPeak1Threadshold);
          this.numericUpDownPeak1Threadshold.Name = "numericUpDownPeak1Threadshold";
          this.numericUpDownPeak1Threadshold.Location = new System.Drawing.Point(270, 207);
          this.numericUpDownPeak1Threadshold.Size = new System.Drawing.Size(80, 20);
          this.numericUpDownPeak1Threadshold.TabStop = true;
          this.numericUpDownPeak1Threadshold.TabIndex = 13;
          this.numericUpDownPeak1Threadshold.Maximum = MY_INT_MAX;
          this.numericUpDownPeak1Threadshold.Minimum = MY_INT_MIN;
          this.numericUpDownPeak1Threadshold.Value = MY_INT_MIN;

          // 
          // labelPassCount
          // 
          labelPassCount = new Label();
          this.Controls.Add(labelPassCount);
          this.labelPassCount.Name = "labelPassCount";
          this.labelPassCount.Location = new System.Drawing.Point(180, 230);
          this.labelPassCount.AutoSize = true;
          this.labelPassCount.Text = "Pass:";

          // 
          // labelPassCountVal
          // 
          labelPassCountVal = new Label();
          this.Controls.Add(labelPassCountVal);
          this.labelPassCountVal.Name = "labelPassCountVal";
          this.labelPassCountVal.Location = new System.Drawing.Point(270, 230);
          this.labelPassCountVal.AutoSize = true;
          this.labelPassCountVal.Text = "0";

          // 
          // labelFailCount
          // 
          labelFailCount = new Label();
          this.Controls.Add(labelFailCount);
          this.labelFailCount.Name = "labelFailCount";
          this.labelFailCount.Location = new System.Drawing.Point(180, 250);
          this.labelFailCount.AutoSize = true;
          this.labelFailCount.Text = "Fail:";

          // 
          // labelFailCountVal
          // 
          labelFailCountVal = new Label();
          this.Controls.Add(labelFailCountVal);
          this.labelFailCountVal.Name = "labelFailCountVal";
          this.labelFailCountVal.Location = new System.Drawing.Point(270, 250);
          this.labelFailCountVal.AutoSize = true;
          this.labelFailCountVal.Text = "0";

          // 
          // labelRepeatTimes
          // 
          labelRepeatTimes = new Label();
          this.Controls.Add(labelRepeatTimes);
          this.labelRepeatTimes.Name = "labelRepeatTimes";
          this.labelRepeatTimes.Location = new System.Drawing.Point(180, 270);
          this.labelRepeatTimes.AutoSize = true;
          this.labelRepeatTimes.Text = "Repeat:";

          // 
          // numericUpDownRepeatTimes
          // 
          numericUpDownRepeatTimes = new NumericUpDown();
          this.Controls.Add(numericUpDownRepeatTimes);
          this.numericUpDownRepeatTimes.Name = "numericUpDownRepeatTimes";
          this.numericUpDownRepeatTimes.Location = new System.Drawing.Point(270, 267);
          this.numericUpDownRepeatTimes.Size = new System.Drawing.Size(80, 20);
          this.numericUpDownRepeatTimes.TabStop = true;
          this.numericUpDownRepeatTimes.TabIndex = 14;
          this.numericUpDownRepeatTimes.Maximum = MY_SAT_LIMIT;
          this.numericUpDownRepeatTimes.Minimum = MY_MIN_REPEATTIMES;
          this.numericUpDownRepeatTimes.Value = DefaultRepeatTimes;

          textBoxCTime.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxNCTime.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxCodeStart.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxCodeEnd.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxCarrStart.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxCarrEnd.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxRefFreq.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
          textBoxDoppler.TextChanged += new EventHandler(textBoxDouble_TextChanged);
          textBoxRange.TextChanged += new EventHandler(textBoxDouble_TextChanged);
          textBoxRefFreq.KeyDown += new KeyEventHandler(textBox_KeyDown);
          textBoxDoppler.KeyDown += new KeyEventHandler(textBox_KeyDown);
          textBoxRange.KeyDown += new KeyEventHandler(textBox_KeyDown);
          buttonCalculate.Click += new EventHandler(buttonCalculate_Click);
        }

        public void textBox_KeyDown(object sender, KeyEventArgs e)
        {
          // Pressing Enter in the ref frequency, Doppler or range box recalculates, but only if
          // that box is not empty; the cast holds because only text boxes are wired to this
          // handler.
          if (e.KeyCode == Keys.Return)
          {
            if (!String.IsNullOrEmpty(((TextBox)sender).Text))
            {
                buttonCalculate_Click(null, null);
            }            
          }
        }

        public void buttonCalculate_Click(object sender, EventArgs e)
        {
          double DblRange;
          double DblDoppler;
          UInt32 RefFreq;
          double FTune;
          double CodeScale;
          double CarrScale;
          const uint Signal_Hz = 16410625;
          const uint XTAL_DIV = 96;
          const double CarrierToCodeRatio = 1540.0;

          // Calculate search limits
          #region

          if (UInt32.TryParse(textBoxRefFreq.Text, out RefFreq))
          {
            if (Double.TryParse(textBoxDoppler.Text, out DblDoppler))
            {
              if (Double.TryParse(textBoxRange.Text, out DblRange))
              {
                // Taking the absolute value of the range keeps each start value at or below its
                // end value.
                DblRange = Math.Abs(DblRange);
                // The subtraction runs in uint. With the default ref frequency of 16369000, the
                // difference is 41625, and times 96 gives 3996000.
                FTune = (Signal_Hz - RefFreq) * XTAL_DIV;
                
                // With the default ref frequency, CarrScale is 2^30 / 16369000, about 65.60, so a
                // Doppler of 0 and a range of 0 give a CarrStart of about 262.1 million.
                CarrScale = (Math.Pow(2.0, 30) / RefFreq);
                // With the default ref frequency, CodeScale is 2^31 / 16369000 / 1540, about
                // 0.08519.
                CodeScale = (Math.Pow(2.0, 31) / RefFreq) / CarrierToCodeRatio;
                
                int CarrStart = (int)((FTune + DblDoppler - DblRange) * CarrScale);
                textBoxCarrStart.Text = CarrStart.ToString();
                
                int CarrEnd = (int)((FTune + DblDoppler + DblRange) * CarrScale);
                textBoxCarrEnd.Text = CarrEnd.ToString();
                
                // The code limits are centred on the constant 1.57542E9 plus the Doppler; with the
                // defaults, CodeStart comes to about 134.2 million.
                int CodeStart = (int)((DblDoppler + (1.57542E6 * 1000) - DblRange) * CodeScale);
                textBoxCodeStart.Text = CodeStart.ToString();
                
                int CodeEnd = (int)((DblDoppler + (1.57542E6 * 1000) + DblRange) * CodeScale);
                textBoxCodeEnd.Text = CodeEnd.ToString();
              }
            }
          }
          #endregion
        }
    }
}
