/*
 * Adds five labelled text boxes, for mask, speed, accel, heading and delta_hdg, to the shared
 * packet panel. The base class checks each box on edit with the parser for its type. The panel
 * marks itself as settable but not pollable.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.InteropServices;

namespace Alteza
{
    public class Panel_AID_EXTAUTOBASIC : Panel_Binary_Message
    {
        private System.Windows.Forms.Label labelMask;
        private System.Windows.Forms.TextBox textBoxMask;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.TextBox textBoxSpeed;
        private System.Windows.Forms.Label labelAccel;
        private System.Windows.Forms.TextBox textBoxAccel;
        private System.Windows.Forms.Label labelHeading;
        private System.Windows.Forms.TextBox textBoxHeading;
        private System.Windows.Forms.Label labelDeltahdg;
        private System.Windows.Forms.TextBox textBoxDeltahdg;

        public Panel_AID_EXTAUTOBASIC()
        {
            bool fail = true;
            try
            {
                this.InitializeComponent();
                // The base constructor already left polling off, so only the p_CanSet change
                // raises an event, and no handler can be attached yet.
                p_CanPoll = false;
                p_CanSet = true;
                fail = false;
            }
            finally
            {
                if (fail) base.Dispose(true);
            }
        }

        /// <summary>
        /// Handlers are hooked up last, so assigning the starting text "0" fires no validation or
        /// PacketChangedEvent.
        /// </summary>
        public void InitializeComponent()
        {
            this.Controls.Add(this.labelMask = new System.Windows.Forms.Label());
            // 
            // labelMask
            // 
            this.labelMask.Name = "labelMask";
            this.labelMask.Location = new System.Drawing.Point(19, 57);
            this.labelMask.AutoSize = true;
            this.labelMask.Text = "Mask:";

            this.Controls.Add(this.textBoxMask = new System.Windows.Forms.TextBox());
            // 
            // textBoxMask
            // 
            this.textBoxMask.Name = "textBoxMask";
            this.textBoxMask.Location = new System.Drawing.Point(100, 54);
            this.textBoxMask.Size = new System.Drawing.Size(80, 20);
            this.textBoxMask.TabStop = true;
            this.textBoxMask.TabIndex = 0;
            this.textBoxMask.Text = "0";

            this.Controls.Add(this.labelSpeed = new System.Windows.Forms.Label());
            // 
            // labelSpeed
            // 
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Location = new System.Drawing.Point(19, 80);
            this.labelSpeed.AutoSize = true;
            this.labelSpeed.Text = "Speed:";

            this.Controls.Add(this.textBoxSpeed = new System.Windows.Forms.TextBox());
            // 
            // textBoxSpeed
            // 
            this.textBoxSpeed.Name = "textBoxSpeed";
            this.textBoxSpeed.Location = new System.Drawing.Point(100, 77);
            this.textBoxSpeed.Size = new System.Drawing.Size(80, 20);
            this.textBoxSpeed.TabStop = true;
            this.textBoxSpeed.TabIndex = 1;
            this.textBoxSpeed.Text = "0";

            this.Controls.Add(this.labelAccel = new System.Windows.Forms.Label());
            // 
            // labelAccel
            // 
            this.labelAccel.Name = "labelAccel";
            this.labelAccel.Location = new System.Drawing.Point(19, 103);
            this.labelAccel.AutoSize = true;
            this.labelAccel.Text = "Accel:";

            this.Controls.Add(this.textBoxAccel = new System.Windows.Forms.TextBox());
            // 
            // textBoxAccel
            // 
            this.textBoxAccel.Name = "textBoxAccel";
            this.textBoxAccel.Location = new System.Drawing.Point(100, 100);
            this.textBoxAccel.Size = new System.Drawing.Size(80, 20);
            this.textBoxAccel.TabStop = true;
            this.textBoxAccel.TabIndex = 2;
            this.textBoxAccel.Text = "0";

            this.Controls.Add(this.labelHeading = new System.Windows.Forms.Label());
            // 
            // labelHeading
            // 
            this.labelHeading.Name = "labelHeading";
            this.labelHeading.Location = new System.Drawing.Point(19, 126);
            this.labelHeading.AutoSize = true;
            this.labelHeading.Text = "Heading:";

            this.Controls.Add(this.textBoxHeading = new System.Windows.Forms.TextBox());
            // 
            // textBoxHeading
            // 
            this.textBoxHeading.Name = "textBoxHeading";
            this.textBoxHeading.Location = new System.Drawing.Point(100, 123);
            this.textBoxHeading.Size = new System.Drawing.Size(80, 20);
            this.textBoxHeading.TabStop = true;
            this.textBoxHeading.TabIndex = 3;
            this.textBoxHeading.Text = "0";

            this.Controls.Add(this.labelDeltahdg = new System.Windows.Forms.Label());
            // 
            // labelDeltahdg
            // 
            this.labelDeltahdg.Name = "labelDeltahdg";
            this.labelDeltahdg.Location = new System.Drawing.Point(19, 149);
            this.labelDeltahdg.AutoSize = true;
            this.labelDeltahdg.Text = "delta_hdg:";

            this.Controls.Add(this.textBoxDeltahdg = new System.Windows.Forms.TextBox());
            // 
            // textBoxDeltahdg
            // 
            this.textBoxDeltahdg.Name = "textBoxDeltahdg";
            this.textBoxDeltahdg.Location = new System.Drawing.Point(100, 146);
            this.textBoxDeltahdg.Size = new System.Drawing.Size(80, 20);
            this.textBoxDeltahdg.TabStop = true;
            this.textBoxDeltahdg.TabIndex = 4;
            this.textBoxDeltahdg.Text = "0";

            // 
            // Event handling
            // 
            this.textBoxMask.TextChanged += new System.EventHandler(this.textBoxByte_TextChanged);
            this.textBoxSpeed.TextChanged += new System.EventHandler(this.textBoxSingle_TextChanged);
            this.textBoxAccel.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxHeading.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
            this.textBoxDeltahdg.TextChanged += new System.EventHandler(this.textBoxDouble_TextChanged);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool b)
        {
            if (b)
                try
                {
                }
                finally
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
