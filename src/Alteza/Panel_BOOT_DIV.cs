using System.Windows.Forms;

namespace Alteza
{
    unsafe public partial class Panel_BOOT_DIV : Panel_Binary_Message
    {
        public Panel_BOOT_DIV()
        {
            // Stays false unless setup finishes; on a throw the finally disposes the panel before
            // the exception propagates.
            bool _initSucceeded = false;

            try
            {
                InitializeComponent();

                //Panel must have "CanSet" be true to set the value at run time.
                p_CanSet = true;
                _initSucceeded = true;
            }
            finally
            {
                if (!_initSucceeded)
                {
                    this.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Payload: system divider, peripheral divider, one byte each.
        /// </summary>
        public override byte[] GetSetMsg()
        {
            return ByteCmd(FUR_CMD_NAME.BOOT_DIV, textBoxSysDivider, textBoxPeriDivider);
        }

        /// <summary>
        /// The packet of cmd with one byte per box, in order; text that is not a byte gives 0.
        /// </summary>
        public static byte[] ByteCmd(FUR_CMD_NAME cmd, params TextBox[] boxes)
        {
            byte[] payload = new byte[boxes.Length];
            for (int i = 0; i < boxes.Length; i++)
                payload[i] = PanelFields.Byte(boxes[i]);
            return FurPacket.Build(cmd, payload);
        }

        #region Windows Form Designer generated fields
        /// <summary>
        /// Both divider boxes allow two characters and share the byte text handler.
        /// </summary>
        private System.Windows.Forms.Label labelSysDivider;
        private System.Windows.Forms.TextBox textBoxSysDivider;
        private System.Windows.Forms.Label labelPeriDivider;
        private System.Windows.Forms.TextBox textBoxPeriDivider;
        #endregion

    }
}
