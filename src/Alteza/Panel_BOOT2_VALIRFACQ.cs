/*
 * Builds the panel for the BOOT2_VALIRFACQ command. GetPollMsg sends the PRN, the two times and
 * the code and carrier search windows as seven 32-bit values through the shared
 * Panel_BOOT_VALIRFACQ.UInt32Cmd helper. The Calculate button, or Enter in the Ref Freq, Doppler
 * or Range box, turns those three entries into the four window bounds and writes them into the
 * boxes the poll message reads. PacketReceived writes the reply's four 32-bit words into the PRN,
 * Peak 1, Peak 2 and Carrier boxes and derives a Doppler value from the carrier word.
 * InitializeComponent must run first, since every method reads the boxes it creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Alteza
{
    public class Panel_BOOT2_VALIRFACQ : Panel_Binary_Message
    {
        private Label labelPrn;
        /// <summary>
        /// Input for the poll message. PacketReceived also overwrites it with the reply's first
        /// word, so a later poll sends whatever the reply put there.
        /// </summary>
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
        private Label labelPeak1;
        private TextBox textBoxPeak1;
        private Label labelPeak2;
        private TextBox textBoxPeak2;
        private Label labelCarrier;
        /// <summary>
        /// Read-only carrier word from the reply. textBoxReferringDoppler shows the Doppler value
        /// derived from it.
        /// </summary>
        private TextBox textBoxCarrier;
        private Label labelRefFreq;
        private TextBox textBoxRefFreq;
        private Label labelDoppler;
        /// <summary>
        /// User-entered Doppler, used only by the window calculation and never sent in the poll
        /// message.
        /// </summary>
        private TextBox textBoxDoppler;
        private Label labelRange;
        private TextBox textBoxRange;
        private Button buttonCalculate;
        private Label labelReferringDoppler;
        private TextBox textBoxReferringDoppler;

        public Panel_BOOT2_VALIRFACQ ()
        {
            // If InitializeComponent throws, the finally block disposes the partly built panel
            // before the exception reaches the caller.
            bool success = false;
            try
            {
                InitializeComponent ();

                // The panel can be polled on request, but automatic polling stays off.
                p_CanPoll = true;
                p_AutoPoll = false;

                success = true;
            }
            finally
            {
                if (success == false)
                    this.Dispose (true);
            }
        }


        /// <summary>
        /// Handles any reply regardless of packettype. The layout read here is four 32-bit words:
        /// PRN, Peak 1, Peak 2 and the carrier.
        /// </summary>
        public override unsafe void PacketReceived (FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            // A reply shorter than 16 bytes is ignored and leaves every box as it was. Bytes past
            // the first 16 are never read.
            if (payloadLen >= 16)
            {
                // Each word is read as an int in the machine's byte order, then cast to uint so
                // values with the top bit set print as large positives; for example, -1 shows as
                // 4294967295. Setting the PRN text raises its TextChanged handler just as a user
                // edit would.
                textBoxPrn.Text = ((uint) (*((int*) payload))).ToString();

                textBoxPeak1.Text = ((uint) (*((int*) (payload + 4)))).ToString();

                textBoxPeak2.Text = ((uint) (*((int*) (payload + 8)))).ToString();

                textBoxCarrier.Text = ((uint) (*((int*) (payload + 12)))).ToString();

                // One Doppler unit equals about 65.6 carrier counts. The offset makes a carrier
                // word near 270647457 give 0. Math.Round rounds exact halves to the even
                // neighbour.
                double doppler = Math.Round (((uint) (*((int*) (payload + 12))))/65.60146967-4125631);
                textBoxReferringDoppler.Text = doppler.ToString();

            }

        }



        /// <summary>
        /// Payload: PRN, C-time, NC-time, code start/end and carrier start/end, 32-bit each.
        /// </summary>
        public override byte[] GetPollMsg ()
        {
            // The argument order is the wire order. Ref Freq, Doppler and Range are not sent; they
            // only feed buttonCalculate_Click.
            return Panel_BOOT_VALIRFACQ.UInt32Cmd (FUR_CMD_NAME.BOOT2_VALIRFACQ, textBoxPrn, textBoxCTime, textBoxNCTime, textBoxCodeStart, textBoxCodeEnd, textBoxCarrStart, textBoxCarrEnd);
        }

        #region Component Designer generated code

        public void InitializeComponent ()
        {			
            this.toolStripLabelMsgName.Text			= "BOOT2-VALIRFACQ (Validate RF Acq)";

            this.labelPrn								= new Label ();
            this.Controls.Add (labelPrn);
            this.labelPrn.Name						= "labelPrn";
            this.labelPrn.Location					= new Point (15, 57);
            this.labelPrn.AutoSize					= true;
            this.labelPrn.Text						= "Prn(0-31):";

            this.textBoxPrn   						= new TextBox ();
            this.Controls.Add (textBoxPrn);
            this.textBoxPrn.Name						= "textBoxPrn";
            this.textBoxPrn.Location					= new Point (90, 54);
            this.textBoxPrn.Size						= new Size (50, 20);
            this.textBoxPrn.TabStop 					= true;
            this.textBoxPrn.TabIndex					= 0; 
            this.textBoxPrn.Text						= "0"; 
        
            this.labelCTime								= new Label ();
            this.Controls.Add (labelCTime);
            this.labelCTime.Name						= "labelCTime";
            this.labelCTime.Location					= new Point (15, 80);
            this.labelCTime.AutoSize					= true;
            this.labelCTime.Text						= "C-time:";
        
            this.textBoxCTime							= new TextBox ();
            this.Controls.Add (textBoxCTime);
            this.textBoxCTime.Name						= "textBoxCTime";
            this.textBoxCTime.Location					= new Point (90, 77);
            this.textBoxCTime.Size						= new Size (80, 20);
            this.textBoxCTime.TabStop 					= true;
            this.textBoxCTime.TabIndex					= 1; 
            this.textBoxCTime.Text						= "0"; 

            this.labelNCTime							= new Label ();
            this.Controls.Add (labelNCTime);
            this.labelNCTime.Name						= "labelNCTime";
            this.labelNCTime.Location					= new Point (15, 103);
            this.labelNCTime.AutoSize					= true;
            this.labelNCTime.Text						= "NC-time:";
        
            this.textBoxNCTime   						= new TextBox ();
            this.Controls.Add (textBoxNCTime);
            this.textBoxNCTime.Name						= "textBoxNCTime";
            this.textBoxNCTime.Location					= new Point (90, 100);
            this.textBoxNCTime.Size						= new Size (80, 20);
            this.textBoxNCTime.TabStop 					= true;
            this.textBoxNCTime.TabIndex					= 2; 
            this.textBoxNCTime.Text						= "0"; 


            this.labelCodeStart							= new Label ();
            this.Controls.Add (labelCodeStart);
            this.labelCodeStart.Name					= "labelCodeStart";
            this.labelCodeStart.Location				= new Point (15, 126);
            this.labelCodeStart.AutoSize					= true;
            this.labelCodeStart.Text					= "Code Start:";
        
            this.textBoxCodeStart   					= new TextBox ();
            this.Controls.Add (textBoxCodeStart);
            this.textBoxCodeStart.Name					= "textBoxCodeStart";
            this.textBoxCodeStart.Location				= new Point (90, 123);
            this.textBoxCodeStart.Size					= new Size (80, 20);
            this.textBoxCodeStart.TabStop 				= true;
            this.textBoxCodeStart.TabIndex				= 3; 
            this.textBoxCodeStart.Text					= "0"; 

            this.labelCodeEnd							= new Label ();
            this.Controls.Add (labelCodeEnd);
            this.labelCodeEnd.Name						= "labelCodeEnd";
            this.labelCodeEnd.Location					= new Point (15, 149);
            this.labelCodeEnd.AutoSize					= true;
            this.labelCodeEnd.Text						= "Code End:";
        
            this.textBoxCodeEnd   						= new TextBox ();
            this.Controls.Add (textBoxCodeEnd);
            this.textBoxCodeEnd.Name					= "textBoxCodeEnd";
            this.textBoxCodeEnd.Location				= new Point (90, 146);
            this.textBoxCodeEnd.Size					= new Size (80, 20);
            this.textBoxCodeEnd.TabStop 				= true;
            this.textBoxCodeEnd.TabIndex				= 4; 
            this.textBoxCodeEnd.Text					= "0"; 

            this.labelCarrStart							= new Label ();
            this.Controls.Add (labelCarrStart);
            this.labelCarrStart.Name					= "labelCarrStart";
            this.labelCarrStart.Location				= new Point (15, 172);
            this.labelCarrStart.AutoSize				= true;
            this.labelCarrStart.Text					= "Carr Start:";
        
            this.textBoxCarrStart  						= new TextBox ();
            this.Controls.Add (textBoxCarrStart);
            this.textBoxCarrStart.Name					= "textBoxCarrStart";
            this.textBoxCarrStart.Location				= new Point (90, 169);
            this.textBoxCarrStart.Size					= new Size (80, 20);
            this.textBoxCarrStart.TabStop 				= true;
            this.textBoxCarrStart.TabIndex				= 5; 
            this.textBoxCarrStart.Text					= "0"; 

            this.labelCarrEnd							= new Label ();
            this.Controls.Add (labelCarrEnd);
            this.labelCarrEnd.Name						= "labelCarrEnd";
            this.labelCarrEnd.Location					= new Point (15, 195);
            this.labelCarrEnd.AutoSize					= true;
            this.labelCarrEnd.Text						= "Carr End:";
        
            this.textBoxCarrEnd  						= new TextBox ();
            this.Controls.Add (textBoxCarrEnd);
            this.textBoxCarrEnd.Name					= "textBoxCarrEnd";
            this.textBoxCarrEnd.Location				= new Point (90, 192);
            this.textBoxCarrEnd.Size					= new Size (80, 20);
            this.textBoxCarrEnd.TabStop 				= true;
            this.textBoxCarrEnd.TabIndex				= 6; 
            this.textBoxCarrEnd.Text					= "0"; 

            this.labelPeak1							    = new Label ();
            this.Controls.Add (labelPeak1);
            this.labelPeak1.Name						= "labelPeak1";
            this.labelPeak1.Location					= new Point (15, 230);
            this.labelPeak1.AutoSize					= true;
            this.labelPeak1.Text						= "Peak 1:";
        
            this.textBoxPeak1    						= new TextBox ();
            this.Controls.Add (textBoxPeak1);
            this.textBoxPeak1.Name						= "textBoxPeak1";
            this.textBoxPeak1.Location					= new Point (90, 227);
            this.textBoxPeak1.Size						= new Size (80, 20);
            this.textBoxPeak1.TabStop 					= true;
            this.textBoxPeak1.TabIndex					= 7; 
            this.textBoxPeak1.Text						= "0"; 
            // The reply fields are read-only. A BackColor of Window keeps them looking like
            // ordinary boxes instead of the greyed read-only default.
            this.textBoxPeak1.ReadOnly					= true;
            this.textBoxPeak1.BackColor					= SystemColors.Window;

            this.labelPeak2							    = new Label ();
            this.Controls.Add (labelPeak2);
            this.labelPeak2.Name						= "labelPeak2";
            this.labelPeak2.Location					= new Point (15, 253);
            this.labelPeak2.AutoSize					= true;
            this.labelPeak2.Text						= "Peak 2:";
        
            this.textBoxPeak2    						= new TextBox ();
            this.Controls.Add (textBoxPeak2);
            this.textBoxPeak2.Name						= "textBoxPeak2";
            this.textBoxPeak2.Location					= new Point (90, 250);
            this.textBoxPeak2.Size						= new Size (80, 20);
            this.textBoxPeak2.TabStop 					= true;
            this.textBoxPeak2.TabIndex					= 8; 
            this.textBoxPeak2.Text						= "0"; 
            this.textBoxPeak2.ReadOnly					= true;
            this.textBoxPeak2.BackColor					= SystemColors.Window;

            this.labelCarrier							= new Label ();
            this.Controls.Add (labelCarrier);
            this.labelCarrier.Name						= "labelCarrier";
            this.labelCarrier.Location					= new Point (15, 276);
            this.labelCarrier.AutoSize					= true;
            this.labelCarrier.Text						= "Carrier:";
        
            this.textBoxCarrier  						= new TextBox ();
            this.Controls.Add (textBoxCarrier);
            this.textBoxCarrier.Name					= "textBoxCarrier";
            this.textBoxCarrier.Location				= new Point (90, 273);
            this.textBoxCarrier.Size					= new Size (80, 20);
            this.textBoxCarrier.TabStop 				= true;
            this.textBoxCarrier.TabIndex				= 9; 
            this.textBoxCarrier.Text					= "0"; 
            this.textBoxCarrier.ReadOnly				= true;
            this.textBoxCarrier.BackColor				= SystemColors.Window;

            
            this.labelReferringDoppler					= new Label ();
            this.Controls.Add (labelReferringDoppler);
            this.labelReferringDoppler.Name				= "labelReferringDoppler";
            this.labelReferringDoppler.Location			= new Point (180, 276);
            this.labelReferringDoppler.AutoSize			= true;
            this.labelReferringDoppler.Text				= "==> Doppler:";
        
            this.textBoxReferringDoppler				= new TextBox ();
            this.Controls.Add (textBoxReferringDoppler);
            this.textBoxReferringDoppler.Name			= "textBoxReferringDoppler";
            this.textBoxReferringDoppler.Location		= new Point (260, 273);
            this.textBoxReferringDoppler.Size			= new Size (80, 20);
            this.textBoxReferringDoppler.TabStop 		= true;
            this.textBoxReferringDoppler.TabIndex		= 14; 
            this.textBoxReferringDoppler.Text			= "0"; 
            this.textBoxReferringDoppler.ReadOnly		= true;
            this.textBoxReferringDoppler.BackColor		= SystemColors.Window;

            this.labelRefFreq   						= new Label ();
            this.Controls.Add (labelRefFreq);
            this.labelRefFreq.Name						= "labelRefFreq";
            this.labelRefFreq.Location					= new Point (200, 57);
            this.labelRefFreq.AutoSize					= true;
            this.labelRefFreq.Text						= "Ref Freq:";
        
            this.textBoxRefFreq  						= new TextBox ();
            this.Controls.Add (textBoxRefFreq);
            this.textBoxRefFreq.Name					= "textBoxRefFreq";
            this.textBoxRefFreq.Location				= new Point (260, 54);
            this.textBoxRefFreq.Size					= new Size (80, 20);
            this.textBoxRefFreq.TabStop 				= true;
            this.textBoxRefFreq.TabIndex				= 10; 
            // Default reference frequency. With it, Doppler 0 and Range 0, the carrier bounds come
            // to about 262.12 million and the code bounds to about 134.21 million.
            this.textBoxRefFreq.Text					= "16369000"; 

            this.labelDoppler   						= new Label ();
            this.Controls.Add (labelDoppler);
            this.labelDoppler.Name						= "labelDoppler";
            this.labelDoppler.Location					= new Point (200, 80);
            this.labelDoppler.AutoSize					= true;
            this.labelDoppler.Text						= "Doppler:";
        
            this.textBoxDoppler  						= new TextBox ();
            this.Controls.Add (textBoxDoppler);
            this.textBoxDoppler.Name					= "textBoxDoppler";
            this.textBoxDoppler.Location				= new Point (260, 77);
            this.textBoxDoppler.Size					= new Size (80, 20);
            this.textBoxDoppler.TabStop 				= true;
            this.textBoxDoppler.TabIndex				= 11; 
            this.textBoxDoppler.Text					= "0"; 
            
            this.labelRange								= new Label ();
            this.Controls.Add (labelRange);
            this.labelRange.Name						= "labelRange";
            this.labelRange.Location					= new Point (200, 103);
            this.labelRange.AutoSize					= true;
            this.labelRange.Text						= "Range:";
        
            this.textBoxRange    						= new TextBox ();
            this.Controls.Add (textBoxRange);
            this.textBoxRange.Name						= "textBoxRange";
            this.textBoxRange.Location					= new Point (260, 100);
            this.textBoxRange.Size						= new Size (80, 20);
            this.textBoxRange.TabStop 					= true;
            this.textBoxRange.TabIndex					= 12; 
            this.textBoxRange.Text						= "0"; 
            
            this.buttonCalculate						= new Button ();
            this.Controls.Add (buttonCalculate);
            this.buttonCalculate.Name					= "buttonCalculate";
            this.buttonCalculate.Location				= new Point (260, 128);
            this.buttonCalculate.Size					= new Size (70, 30);
            this.buttonCalculate.TabStop 				= true;
            this.buttonCalculate.TabIndex				= 13; 
            this.buttonCalculate.Text					= "Calculate"; 
        
            // Every sent input reports edits to poll_TextChanged. Values written by the
            // calculation arrive the same way as typed ones.
            this.textBoxPrn.TextChanged 				+= new EventHandler (this.poll_TextChanged);
            this.textBoxCTime.TextChanged 			    += new EventHandler (this.poll_TextChanged);
            this.textBoxNCTime.TextChanged  			+= new EventHandler (this.poll_TextChanged);
            this.textBoxCodeStart.TextChanged 			+= new EventHandler (this.poll_TextChanged);
            this.textBoxCodeEnd.TextChanged   			+= new EventHandler (this.poll_TextChanged);
            this.textBoxCarrStart.TextChanged   			+= new EventHandler (this.poll_TextChanged);
            this.textBoxCarrEnd.TextChanged  			+= new EventHandler (this.poll_TextChanged);
            // Ref Freq, Doppler and Range also report edits to poll_TextChanged, even though
            // GetPollMsg does not send them.
            this.textBoxRefFreq.TextChanged  			+= new EventHandler (this.poll_TextChanged);
 
            this.textBoxDoppler.TextChanged             += new EventHandler (this.poll_TextChanged);
            this.textBoxRange.TextChanged 			    += new EventHandler (this.poll_TextChanged);
            
            // Pressing Enter in any of the three calculation inputs runs the same calculation as
            // the button.
            this.textBoxRefFreq.KeyDown 			    += new KeyEventHandler (textBox_KeyDown);
            this.textBoxDoppler.KeyDown 			    += new KeyEventHandler (textBox_KeyDown);
            this.textBoxRange.KeyDown 			        += new KeyEventHandler (textBox_KeyDown);
 
 
            this.buttonCalculate.Click               += new EventHandler (buttonCalculate_Click);
        }

        public  void textBox_KeyDown (object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter in an empty box does nothing. The click handler gets null arguments, which it
            // never reads.
            if ( e.KeyCode == Keys.Return && !string.IsNullOrEmpty (((TextBox)sender).Text))
            {
                this.buttonCalculate_Click (null, null);
            }
        }

        /// <summary>
        /// Computes the search windows from Ref Freq, Doppler and Range and writes them into the
        /// Carr Start/End and Code Start/End boxes. The Peak and Carrier boxes are left untouched.
        /// </summary>
        public void buttonCalculate_Click (object sender, System.EventArgs e)
        {
            double range;
            double doppler;
            double codeMultiplier;
            double carrierMultiplier;
            uint refFrequency;

            double codeMin, codeMax;
            double carrierMin, carrierMax;

			// All three entries must parse; if any fails, the window boxes keep their previous
			// values and nothing is shown. Ref Freq must be an unsigned integer, while Doppler and
			// Range may be fractional.
			if (  uint.TryParse (textBoxRefFreq.Text, out refFrequency)
                && double.TryParse (textBoxDoppler.Text, out doppler)
                && double.TryParse (textBoxRange.Text, out range)
                )
            {
 				 // A negative range is taken as its magnitude, which keeps each Min at or below
 				 // its Max.
 				 range       = Math.Abs (range);

                // With the default Ref Freq: (16410625 - 16369000) * 96 = 41625 * 96 = 3996000.
                // The arithmetic is in double, so a Ref Freq above 16410625 gives a negative value
                // rather than a wrapped unsigned one.
                double cacaCarrierWire = (16410625- (double)refFrequency)*96;
            
                double nco1Freq = (double)(refFrequency);
            
                // These convert hertz to register units: 2^30 / Ref Freq for the carrier, and 2^31
                // / Ref Freq / 1540 for the code. 1u is required because 1 << 31 as an int is
                // negative. With the default 16369000 the factors are about 65.596 and 0.08519. A
                // Ref Freq of 0 makes both infinite, and the int casts below then give an
                // unspecified value.
                carrierMultiplier   = (1 << 30) /(nco1Freq);
                codeMultiplier      = (1u << 31) /(nco1Freq)/1540;

                // The carrier window is centred on cacaCarrierWire + Doppler and spans plus or
                // minus the range. With the defaults, Doppler 0 and Range 1000, it runs from about
                // 262.056 to 262.187 million.
                carrierMin = (cacaCarrierWire + doppler -range) * carrierMultiplier;
                carrierMax = (cacaCarrierWire + doppler +range) * carrierMultiplier;

                // 1540 * 1023000 = 1575420000 still fits in an int before the addition moves into
                // double. Dividing through, each bound is (1023000 + (Doppler ± Range) / 1540) *
                // 2^31 / Ref Freq. So Doppler and Range move the code window 1540 times less than
                // the carrier window: Range 1000 widens it by only about 170 counts.
                codeMin = ((doppler+1540*1023000) -range) * codeMultiplier;
                codeMax = ((doppler+1540*1023000) +range) * codeMultiplier;

		        // The int casts truncate toward zero. Writing these boxes raises their TextChanged
		        // handlers, so the results reach the next poll message like typed values.
		        textBoxCarrStart.Text = ((int)(carrierMin)).ToString();
		        textBoxCarrEnd.Text   = ((int)(carrierMax)).ToString();

		        textBoxCodeStart.Text = ((int)(codeMin)).ToString();
		        textBoxCodeEnd.Text   = ((int)(codeMax)).ToString();
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose( [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing )
        {
            // The panel holds no resources of its own. Disposing the base Control also disposes
            // the child controls in Controls, so the fields need no separate cleanup.
            if( disposing )
            {
                try
                {

                }
                finally
                {
                    base.Dispose( true );
                }
            }
            else
                base.Dispose(false);
        }

        #endregion
    }
}
