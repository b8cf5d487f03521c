using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
   public class Panel_RXM_DUMPBPS : Panel_Binary_Message
   {
      #region Local objects


      private Label labelStart;
      private Label labelSvid;
      private Label labelType;
      private TextBox textBoxStart;
      private TextBox textBoxSvid;
      private ComboBox comboBoxType;

      #endregion


      public Panel_RXM_DUMPBPS()
      {
         bool SuccessInitialization = false;
         try
         {
            InitializeComponent();

            p_CanSet = true;
            comboBoxType.Items.Add("IQ_1ms");
            comboBoxType.Items.Add("All_20ms");
            comboBoxType.Items.Add("IQ_CONT");
            comboBoxType.Items.Add("STOP");
            for (int i = 4; i < 16; i++)
            {
               int y = i;
               comboBoxType.Items.Add(y.ToString());
            }
            comboBoxType.SelectedIndex = 0;
            SuccessInitialization = true;
         }
         finally
         {
            if (!SuccessInitialization)
               Dispose(true);
         }
      }

      /// <summary>
      /// Payload: start and svid, 32-bit each, then the type's index in the combo.
      /// </summary>
      public override byte[] GetSetMsg()
      {
         byte[] payload = new byte[9];
         BitConverter.GetBytes(PanelFields.UInt32(textBoxStart)).CopyTo(payload, 0);
         BitConverter.GetBytes(PanelFields.UInt32(textBoxSvid)).CopyTo(payload, 4);
         payload[8] = (byte)comboBoxType.SelectedIndex;
         return FurPacket.Build(FUR_CMD_NAME.RXM_DUMPBPS, payload);
      }

      public void InitializeComponent()
      {
         toolStripLabelMsgName.Text = "RXM-DUMPBPS (BP status message)";

         labelStart = new Label();
         Controls.Add(labelStart);
         labelStart.Name = "labelStart";
         labelStart.Location = new Point(19, 57);
         labelStart.AutoSize = true;
         labelStart.Text = "Start: ";

         labelSvid = new Label();
         Controls.Add(labelSvid);
         labelSvid.Name = "labelSvid";
         labelSvid.Location = new Point(19, 90);
         labelSvid.AutoSize = true;
         labelSvid.Text = "Svid: ";

         labelType = new Label();
         Controls.Add(labelType);
         labelType.Name = "labelType";
         labelType.Location = new Point(19, 123);
         labelType.AutoSize = true;
         labelType.Text = "Type: ";

         textBoxStart = new TextBox();
         Controls.Add(textBoxStart);
         textBoxStart.Name = "textBoxStart";
         textBoxStart.Location = new Point(75, 54);
         textBoxStart.Size = new Size(60, 17);
         textBoxStart.TabStop = true;
         textBoxStart.TabIndex = 0;
         textBoxStart.Text = "";

         textBoxSvid = new TextBox();
         Controls.Add(textBoxSvid);
         textBoxSvid.Name = "textBoxSvid";
         textBoxSvid.Location = new Point(75, 87);
         textBoxSvid.Size = new Size(60, 17);
         textBoxSvid.TabStop = true;
         textBoxSvid.TabIndex = 1;
         textBoxSvid.Text = "";

         comboBoxType = new ComboBox();
         Controls.Add(comboBoxType);
         comboBoxType.Name = "comboBoxType";
         comboBoxType.Location = new Point(75, 120);
         comboBoxType.Size = new Size(80, 17);
         comboBoxType.TabStop = true;
         comboBoxType.TabIndex = 2;
         comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;

         textBoxStart.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
         textBoxSvid.TextChanged += new EventHandler(textBoxUInt32_TextChanged);
         comboBoxType.SelectedIndexChanged += new EventHandler(Control_ValueChanged);
      }
   }
}
