using System.Windows.Forms;

namespace Alteza
{
   public class Panel_RXM_DUMPMEAS: Panel_Binary_Message
   {

      public Panel_RXM_DUMPMEAS()
      {
      }

      public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
      {}

      public void InitializeComponent()
      {

      }

   }

}
