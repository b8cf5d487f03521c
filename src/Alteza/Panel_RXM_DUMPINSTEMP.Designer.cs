using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
   public class Panel_RXM_DUMPINSTEMP : Panel_Binary_Message
   {
      #region Local objects

      private Label labelTemp;
      private Label labelTempVal;

      #endregion


      public Panel_RXM_DUMPINSTEMP()
      {
         bool SuccessInitialization = false;
         try
         {
            InitializeComponent();
            SuccessInitialization = true;
         }
         finally
         {
            if (!SuccessInitialization)
               Dispose(true);
         }
      }

      public void InitializeComponent()
      {
         toolStripLabelMsgName.Text = "RXM-DUMPINSTEMP (INS temperature)";

         labelTemp = new Label();
         Controls.Add(labelTemp);
         labelTemp.Name = "labelTemp";
         labelTemp.Location = new Point(19, 57);
         labelTemp.AutoSize = true;
         labelTemp.Text = "Temperature:";

         labelTempVal = new Label();
         Controls.Add(labelTempVal);
         labelTempVal.Name = "labelTempVal";
         labelTempVal.Location = new Point(100, 57);
         labelTempVal.AutoSize = true;
         labelTempVal.Text = "";
      }

      public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
      {
        if (payloadLen != 0)
        {

           Int16 Temp = new Int16();

           sbyte* ss = (sbyte*)payload;
           Temp = *ss;

           labelTempVal.Text = Temp.ToString();
        }
      }
   }
}
