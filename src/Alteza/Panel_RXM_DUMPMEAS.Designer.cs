using System.Windows.Forms;

namespace Alteza
{
   public class Panel_RXM_DUMPMEAS: Panel_Binary_Message
   {
      private Label labelTime;
      private ListView listViewMeas;

      public Panel_RXM_DUMPMEAS()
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

      /// <summary>
      /// Payload: time of week (ms, 32-bit), week (16-bit), measurement count, a spare byte,
      /// then 24 bytes per satellite: carrier phase (cycles, double), pseudorange (m, double),
      /// Doppler (Hz, float), SV id, quality, C/N0 (dBHz) and loss-of-lock flags, one byte each.
      /// </summary>
      public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
      {
         if (payloadLen < 8)
            return;
         int count = payload[6];
         labelTime.Text = "TOW: " + *(uint*)payload + " ms   Week: " + *(ushort*)(payload + 4) + "   Measurements: " + count;
         listViewMeas.BeginUpdate();
         listViewMeas.Items.Clear();
         for (int i = 0; i < count && 8 + 24 * (i + 1) <= payloadLen; i++)
         {
            byte* m = payload + 8 + 24 * i;
            listViewMeas.Items.Add(new ListViewItem(new string[] {
               m[20].ToString(), ((sbyte)m[22]).ToString(), (*(double*)(m + 8)).ToString("F2"),
               (*(double*)m).ToString("F2"), (*(float*)(m + 16)).ToString("F1"), ((sbyte)m[21]).ToString(), m[23].ToString() }));
         }
         listViewMeas.EndUpdate();
      }

      public void InitializeComponent()
      {
         toolStripLabelMsgName.Text = "RXM-DUMPMEAS (Measurement dump)";

         labelTime = new Label();
         Controls.Add(labelTime);
         labelTime.Name = "labelTime";
         labelTime.Location = new System.Drawing.Point(19, 50);
         labelTime.AutoSize = true;
         labelTime.Text = "TOW:";

         listViewMeas = new ListView();
         Controls.Add(listViewMeas);
         listViewMeas.Name = "listViewMeas";
         listViewMeas.Location = new System.Drawing.Point(10, 72);
         listViewMeas.Size = new System.Drawing.Size(560, 300);
         listViewMeas.View = View.Details;
         listViewMeas.FullRowSelect = true;
         listViewMeas.GridLines = true;
         foreach (string column in new string[] { "SV", "C/N0", "Pseudorange (m)", "Carrier phase (cyc)", "Doppler (Hz)", "Quality", "LLI" })
            listViewMeas.Columns.Add(column, column.Length < 8 ? 55 : 115);
      }

   }

}
