/*
 * Builds the panel for the BOOT2_IFCAP command. The user enters a captured count, Cbpf, Agc and
 * eight filter values, and GetPollMsg packs them into a 12-byte payload for FurPacket.Build.
 * PacketReceived shows the reply's dumped count and up to eight of its sample bytes.
 * InitializeComponent must run before either method, because both read the text boxes and arrays
 * it creates. Every input box reports edits through the inherited poll_TextChanged handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


namespace Alteza
{
    public class Panel_BOOT2_IFCAP : Panel_Binary_Message
    {


        private Label   labelCount;
        private TextBox textBoxCount;
        private Label   labelCbpf;
        private TextBox textBoxCbpf;
        private Label   labelAgc;
        private TextBox textBoxAgc;
        private Label   labelFilter;
        /// <summary>
        /// Eight boxes, one per filter byte. GetPollMsg puts entry i at payload offset 4 + i, so
        /// the array must stay at 8 entries to fit the 12-byte payload.
        /// </summary>
        private TextBox[]   textBoxFilter;
        private Label   labelrCount;
        private TextBox textBoxrCount;
        private Label   labelByte;
        /// <summary>
        /// Eight read-only boxes for reply samples. Box i shows payload byte 2 + i.
        /// </summary>
        private TextBox[]  textBoxByte;

        public Panel_BOOT2_IFCAP ()
        {
            // If InitializeComponent throws, the finally block disposes the partly built panel and
            // its controls, and the exception still reaches the caller.
            bool success = false;
            try
            {
                this.toolStripLabelMsgName.Text     = "BOOT2-IFCAP(Request IF capture and dump)";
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
        /// Payload: captured count (16-bit), Cbpf, Agc, then the eight filter bytes; text that
        /// does not parse gives 0.
        /// </summary>
        public override byte[] GetPollMsg ()
        {
            // Layout is bytes 0-1 count, 2 Cbpf, 3 Agc and 4-11 the filter entries. BitConverter
            // writes the count in the machine's byte order, so a count of 300 (0x012C) becomes 2C
            // 01 on a little-endian host.
            byte[] payload = new byte[12];
            BitConverter.GetBytes (PanelFields.UInt16 (textBoxCount)).CopyTo (payload, 0);
            payload [2] = PanelFields.Byte (textBoxCbpf);
            payload [3] = PanelFields.Byte (textBoxAgc);
            for (int i = 0; i < textBoxFilter.Length; i ++)
                payload [4 + i] = PanelFields.Byte (textBoxFilter [i]);
            return FurPacket.Build (FUR_CMD_NAME.BOOT2_IFCAP, payload);
        }

        /// <summary>
        /// The reply: the dumped count (16-bit), then the samples, one byte each; the first eight
        /// go to the byte boxes in hex, each shown once it holds one.
        /// </summary>
        public override unsafe void PacketReceived (FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
        {
            // A reply shorter than the two-byte count is ignored and leaves the previous display
            // as it was.
            if (payloadLen < 2)
                return;
            // Reads the count through an unaligned ushort pointer in the machine's byte order. The
            // packettype argument is not checked.
            this.textBoxrCount.Text = (*(ushort*) payload).ToString ();
            for (int i = 0; i < textBoxByte.Length; i ++)
            {
                // Visibility follows payloadLen, not the dumped count. With payloadLen 5, bytes 2
                // to 4 fill boxes 0 to 2, and boxes 3 to 7 are cleared and hidden. With payloadLen
                // 2, box 0 stays visible but empty.
                bool has = 2 + i < payloadLen;
                this.textBoxByte [i].Text = has ? payload [2 + i].ToString ("X2") : "";
                this.textBoxByte [i].Visible = has || i == 0;
            }
        }

        #region Component Designer generated code

        public void InitializeComponent ()
        {
            this.labelCount = new Label ();
            this.Controls.Add (labelCount);
            this.labelCount.Name = "labelCount";
            this.labelCount.Location = new Point (10, 57);
            this.labelCount.AutoSize = true;
            this.labelCount.Text = "capturedCount:";

            this.textBoxCount = new TextBox ();
            this.Controls.Add (textBoxCount);
            this.textBoxCount.Name = "textBoxCount";
            this.textBoxCount.Location = new Point (100, 54);
            this.textBoxCount.Size = new Size (80, 20);
            this.textBoxCount.TabStop = true;
            this.textBoxCount.TabIndex = 0; 
            this.textBoxCount.Text = "0"; 
            // Five characters fit 65535, the largest value the two-byte count field holds. The
            // length limit does not itself bound the value.
            this.textBoxCount.MaxLength     = 5;

        
            this.labelCbpf = new Label ();
            this.Controls.Add (labelCbpf);
            this.labelCbpf.Name = "labelCbpf";
            this.labelCbpf.Location = new Point (19, 80); 
            this.labelCbpf.AutoSize = true;
            this.labelCbpf.Text = "Cbpf:";

            this.textBoxCbpf = new TextBox ();
            this.Controls.Add (textBoxCbpf);
            this.textBoxCbpf.Name = "textBoxCbpf";
            this.textBoxCbpf.Location = new Point (100, 77);
            this.textBoxCbpf.Size = new Size (80, 20);
            this.textBoxCbpf.TabStop = true;
            this.textBoxCbpf.TabIndex = 1; 
            this.textBoxCbpf.Text = "0"; 
            // Three characters fit 255, the largest single-byte value.
            this.textBoxCbpf.MaxLength     = 3;


            this.labelAgc = new Label ();
            this.Controls.Add (labelAgc);
            this.labelAgc.Name = "labelAgc";
            this.labelAgc.Location = new Point (19, 103);
            this.labelAgc.AutoSize = true;
            this.labelAgc.Text = "Agc:";

            this.textBoxAgc = new TextBox ();
            this.Controls.Add (textBoxAgc);
            this.textBoxAgc.Name = "textBoxAgc";
            this.textBoxAgc.Location = new Point (100, 100);
            this.textBoxAgc.Size = new Size (80, 20);
            this.textBoxAgc.TabStop = true;
            this.textBoxAgc.TabIndex = 2; 
            this.textBoxAgc.Text = "0"; 
            this.textBoxAgc.MaxLength     = 3;

            this.labelFilter = new Label ();
            this.Controls.Add (labelFilter);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Location = new Point (19, 123);
            this.labelFilter.AutoSize = true;
            this.labelFilter.Text = "Filter:";

            this.textBoxFilter                              = new TextBox[8];
            
            // The y bound, not the array length, sets how many boxes are made: y runs 123, 146,
            // ... 284, which is eight steps filling indexes 0 to 7. Changing the start, step or
            // bound without resizing the array would overrun it or leave null entries that
            // GetPollMsg dereferences.
            for (int i = 0, y = 123; y < 307; i ++, y = y + 23)
            {
                this.textBoxFilter [i]                      = new TextBox ();
                this.Controls.Add (textBoxFilter [i]);
                this.textBoxFilter [i].Name                 = "textBoxFilter[i]";
                this.textBoxFilter [i].Location             = new Point (100, y);
                this.textBoxFilter [i].Size                 = new Size (80, 20);
                this.textBoxFilter [i].TabStop              = true;
                this.textBoxFilter [i].TabIndex             = 2; 
                this.textBoxFilter [i].Text                 = "";
                this.textBoxFilter [i].TextChanged          += new EventHandler (this.poll_TextChanged);
            }

            this.textBoxCount.TextChanged               += new EventHandler (this.poll_TextChanged);
            this.textBoxCbpf.TextChanged                += new EventHandler (this.poll_TextChanged);
            this.textBoxAgc.TextChanged                 += new EventHandler (this.poll_TextChanged);

            this.labelrCount = new Label ();
            this.Controls.Add (labelrCount);
            this.labelrCount.Name = "labelrCount";
            this.labelrCount.Location = new Point (220, 57);
            this.labelrCount.AutoSize = true;
            this.labelrCount.Text = "dumpedCount:";

            this.textBoxrCount = new TextBox ();
            this.Controls.Add (textBoxrCount);
            this.textBoxrCount.Name = "textBoxrCount";
            this.textBoxrCount.Location = new Point (300, 54);
            this.textBoxrCount.Size = new Size (80, 20);
            this.textBoxrCount.TabStop = true;
            this.textBoxrCount.TabIndex = 0; 
            this.textBoxrCount.Text = ""; 
            // Output only. PacketReceived fills it, and it has no TextChanged handler, so replies
            // do not feed back into polling.
            this.textBoxrCount.ReadOnly = true;

            this.labelByte = new Label ();
            this.Controls.Add (labelByte);
            this.labelByte.Name = "labelByte";
            this.labelByte.Location = new Point (220, 77);
            this.labelByte.AutoSize = true;
            this.labelByte.Text = "byte:";


            this.textBoxByte                               = new TextBox[8];
            // Uses the same scheme as the filter loop: y runs 77 to 238 in steps of 23, giving
            // eight boxes for indexes 0 to 7.
            for (int i = 0, y = 77; y < 261; i ++, y = y + 23)
            {
                this.textBoxByte [i]                       = new TextBox ();
                this.Controls.Add (textBoxByte [i]);
                this.textBoxByte [i].Name                  = "textBoxByte[i]";
                this.textBoxByte [i].Location              = new Point (300, y);
                this.textBoxByte [i].Size                  = new Size (80, 20);
                this.textBoxByte [i].TabStop               = true;
                this.textBoxByte [i].TabIndex              = 2; 
                this.textBoxByte [i].Text                  = "";
                // Only the first box starts visible. This matches PacketReceived, which keeps box
                // 0 shown even when the reply carries no sample.
                if (i != 0)
                    this.textBoxByte [i].Visible           = false;
                this.textBoxByte [i].ReadOnly              = true;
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
