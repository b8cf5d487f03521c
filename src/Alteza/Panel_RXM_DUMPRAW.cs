/*
 * Offers one text box whose value becomes the payload byte of an RXM_DUMPRAW command. The panel
 * sets p_CanSet and has no poll or receive handler of its own.
 */
using System.Drawing;

namespace Alteza
{
    public class Panel_RXM_DUMPRAW : Panel_Binary_Message
    {
        #region Class attributes

        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.TextBox textBoxType;

        #endregion Class attributes
       
        public Panel_RXM_DUMPRAW()
        {
            try
            {
                InitializeComponent();
                this.p_CanSet = true;
            }
            catch
            {
                this.Dispose(true);
                throw;
            }
        }

        public void InitializeComponent()
        {
            this.toolStripLabelMsgName.Text = "RXM-DUMPRAW (Dump raw message)";

            labelType = new System.Windows.Forms.Label();
            this.Controls.Add(labelType);

            labelType.Name = "labelType";
            labelType.Text = "Type: ";
            labelType.AutoSize = true;
            labelType.Location = new Point(19, 57);

            textBoxType = new System.Windows.Forms.TextBox();
            this.Controls.Add(textBoxType);

            textBoxType.Name = "textBoxType";
            textBoxType.Size = new Size(60, 17);
            textBoxType.TabStop = true;
            textBoxType.TabIndex = 0;
            textBoxType.Text = "0";

            textBoxType.Location = new Point(75, 54);

            textBoxType.TextChanged += new System.EventHandler(textBoxByte_TextChanged);
        }

        /// <summary>
        /// Payload: the type byte.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            // Packet building is shared with Panel_BOOT_DIV.ByteCmd, which takes the text box
            // itself rather than a parsed value. Edits to the box also go to
            // textBoxByte_TextChanged, wired in InitializeComponent.
            return Panel_BOOT_DIV.ByteCmd(FUR_CMD_NAME.RXM_DUMPRAW, textBoxType);
        }

        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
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
    }
}
