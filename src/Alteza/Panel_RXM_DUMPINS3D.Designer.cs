using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Alteza
{
   public class Panel_RXM_DUMPINS3D : Panel_Binary_Message
   {


      #region Local variables

      private Label labelXOffset;
      private Label labelYOffset;
      private Label labelZOffset;
      private Label labelHistoryCount;
      private NumericUpDown numericUpDownXOffset;
      private NumericUpDown numericUpDownYOffset;
      private NumericUpDown numericUpDownZOffset;
      private NumericUpDown numericUpDownHistoryCount;
      private Chart chart;
      private Label labelXVal;
      private Label labelYVal;
      private Label labelZVal;

      private static int ChartXOffset = 0;
      private static int ChartYOffset = 100;
      private int m_XOffset;
      private int m_YOffset;
      private int m_ZOffset;
      private int m_MaximumDataHistory;
       
      private static double XTilt;
      private static double YTilt;

      int[] Data_Cnt;
      int[] Data_XAxis;
      int[] Data_X;
      int[] Data_Y;
      int[] Data_Z;

      private int MaximumDataHistory
      {
         get { return m_MaximumDataHistory; }
         set { m_MaximumDataHistory = value; Data_Cnt = new int[value + 1]; }
      }

      #endregion




      public Panel_RXM_DUMPINS3D()
      {
         bool SuccessInitialization = false;
         try
         {
            InitializeComponent();
            chart.Series.Add("X").ChartType = SeriesChartType.Line;
            chart.Series.Add("Y").ChartType = SeriesChartType.Line;
            chart.Series.Add("Z").ChartType = SeriesChartType.Line;
            MaximumDataHistory = 0;
            Data_XAxis = new int[0];
            Data_X = new int[0];
            Data_Y = new int[0];
            Data_Z = new int[0];
            XTilt = 0.0;
            YTilt = 0.0;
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
         #region Constants

         const short XYZMaximum = Int16.MaxValue / 1;
         const short XYZMinimum = Int16.MinValue / 1;
         const short XYZdefault = 0;
         const short HistoryMaximum = 100;

         #endregion

         #region Label

         toolStripLabelMsgName.Text = "RXM-DUMPINS3D (INS data)";

         #endregion

         #region labels

         labelXOffset = new Label();
         Controls.Add(labelXOffset);
         labelXOffset.Name = "labelXOffset";
         labelXOffset.Location = new Point(10, 47);
         labelXOffset.AutoSize = true;
         labelXOffset.Text = "X-off";

          
         labelYOffset = new Label();
         Controls.Add(labelYOffset);
         labelYOffset.Name = "labelYOffset";
         labelYOffset.Location = new Point(100, 47);
         labelYOffset.AutoSize = true;
         labelYOffset.Text = "Y-off";

         labelZOffset = new Label();
         Controls.Add(labelZOffset);
         labelZOffset.Name = "labelZOffset";
         labelZOffset.Location = new Point(190, 47);
         labelZOffset.AutoSize = true;
         labelZOffset.Text = "Z-off";

         labelHistoryCount = new Label();
         Controls.Add(labelHistoryCount);
         labelHistoryCount.Name = "labelHistoryCount";
         labelHistoryCount.Location = new Point(275, 47);
         labelHistoryCount.AutoSize = true;
         labelHistoryCount.Text = "Hist.";

         #endregion

         #region Numerics

         numericUpDownXOffset = new NumericUpDown();
         Controls.Add(numericUpDownXOffset);
         numericUpDownXOffset.Name = "numericUpDownXOffset";
         numericUpDownXOffset.Location = new Point(40, 44);
         numericUpDownXOffset.Size = new Size(55, 20);
         numericUpDownXOffset.TabStop = true;
         numericUpDownXOffset.TabIndex = 0;
         numericUpDownXOffset.Maximum = XYZMaximum;
         numericUpDownXOffset.Minimum = XYZMinimum;
         numericUpDownXOffset.Value = XYZdefault;


         numericUpDownYOffset = new NumericUpDown();
         Controls.Add(numericUpDownYOffset);
         numericUpDownYOffset.Name = "numericUpDownYOffset";
         numericUpDownYOffset.Location = new Point(130, 44);
         numericUpDownYOffset.Size = new Size(55, 20);
         numericUpDownYOffset.TabStop = true;
         numericUpDownYOffset.TabIndex = 1;
         numericUpDownYOffset.Maximum = XYZMaximum;
         numericUpDownYOffset.Minimum = XYZMinimum;
         numericUpDownYOffset.Value = XYZdefault;

         numericUpDownZOffset = new NumericUpDown();
         Controls.Add(numericUpDownZOffset);
         numericUpDownZOffset.Name = "numericUpDownZOffset";
         numericUpDownZOffset.Location = new Point(220, 44);
         numericUpDownZOffset.Size = new Size(55, 20);
         numericUpDownZOffset.TabStop = true;
         numericUpDownZOffset.TabIndex = 2;
         numericUpDownZOffset.Maximum = XYZMaximum;
         numericUpDownZOffset.Minimum = XYZMinimum;
         numericUpDownZOffset.Value = XYZdefault;

         numericUpDownHistoryCount = new NumericUpDown();
         Controls.Add(numericUpDownHistoryCount);
         numericUpDownHistoryCount.Name = "numericUpDownHistoryCount";
         numericUpDownHistoryCount.Location = new Point(305, 44);
         numericUpDownHistoryCount.Size = new Size(40, 20);
         numericUpDownHistoryCount.TabStop = true;
         numericUpDownHistoryCount.TabIndex = 3;
         numericUpDownHistoryCount.Maximum = HistoryMaximum;
         numericUpDownHistoryCount.Minimum = XYZdefault;
         numericUpDownHistoryCount.Value = XYZdefault;

         numericUpDownXOffset.ValueChanged += new EventHandler(SettingsChanged);
         numericUpDownYOffset.ValueChanged += new EventHandler(SettingsChanged);
         numericUpDownZOffset.ValueChanged += new EventHandler(SettingsChanged);
         numericUpDownHistoryCount.ValueChanged += new EventHandler(SettingsChanged);
         #endregion

         #region Chart

         ChartArea chartArea1 = new ChartArea();
         Legend legend1 = new Legend();
         chart = new Chart();

         chart.BackColor = Color.Black;
         chart.BorderSkin.BackColor = Color.Empty;
         chart.BorderSkin.BorderColor = Color.Empty;
         chart.BorderSkin.PageColor = Color.Empty;

         chartArea1.AxisX.LabelAutoFitStyle = LabelAutoFitStyles.IncreaseFont | LabelAutoFitStyles.WordWrap;
         chartArea1.AxisX.LabelStyle.ForeColor = Color.White;
         chartArea1.AxisX.LineColor = Color.White;
         chartArea1.AxisX.MajorGrid.LineColor = Color.White;
         chartArea1.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
         chartArea1.AxisX.MajorTickMark.LineColor = Color.White;
         chartArea1.AxisX.MinorGrid.LineColor = Color.White;
         chartArea1.AxisX.MinorGrid.LineDashStyle = ChartDashStyle.NotSet;
         chartArea1.AxisX.MinorTickMark.LineColor = Color.White;
         chartArea1.AxisX.TitleForeColor = Color.White;

         chartArea1.AxisY.IsStartedFromZero = false;
         chartArea1.AxisY.LabelAutoFitStyle = LabelAutoFitStyles.IncreaseFont | LabelAutoFitStyles.DecreaseFont | LabelAutoFitStyles.WordWrap;
         chartArea1.AxisY.LabelStyle.ForeColor = Color.White;
         chartArea1.AxisY.LineColor = Color.White;
         chartArea1.AxisY.MajorGrid.LineColor = Color.White;
         chartArea1.AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
         chartArea1.AxisY.MajorTickMark.LineColor = Color.White;
         chartArea1.AxisY.MinorGrid.LineColor = Color.White;
         chartArea1.AxisY.MinorTickMark.LineColor = Color.White;
         chartArea1.AxisY.ScaleBreakStyle.Spacing = 1;
         chartArea1.AxisY.TitleForeColor = Color.White;
         chartArea1.BackColor = Color.Black;

         chartArea1.BorderColor = Color.Empty;
         chartArea1.Name = "ChartArea";

         chart.ChartAreas.Add(chartArea1);

         legend1.BackColor = Color.Black;
         legend1.Docking = Docking.Bottom;
         legend1.ForeColor = Color.White;
         legend1.Name = "Legend1";
         chart.Legends.Add(legend1);

         chart.Name = "chart";
         chart.TabIndex = 4;
         chart.Text = "chart";

         chart.Location = new Point(0, 100);
         chart.Size = new Size(509, 320);
         Controls.Add(chart);


         AutoScroll = false;
         SizeChanged += new EventHandler(Resize);

         #endregion

         labelXVal = new Label();
         Controls.Add(labelXVal);
         labelXVal.Name = "labelXVal";
         labelXVal.Location = new Point(10, 77);
         labelXVal.AutoSize = true;
         labelXVal.Text = "";

         labelYVal = new Label();
         Controls.Add(labelYVal);
         labelYVal.Name = "labelYVal";
         labelYVal.Location = new Point(110, 77);
         labelYVal.AutoSize = true;
         labelYVal.Text = "";
         labelZVal = new Label();
         Controls.Add(labelZVal);

         labelZVal.Name = "labelZVal";
         labelZVal.Location = new Point(210, 77);
         labelZVal.AutoSize = true;
         labelZVal.Text = "";

      }

      public unsafe override void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
      {

         int Cnt = (int)(payloadLen / 6);
         int Pos = 0;
 
         int[] buffer;

         int Start;
         int Start2;
         int NewIndex;
         int x;
         int i;

         double SumOfX = 0.0;
         double SumOfY = 0.0;
         double SumOfZ = 0.0;

         int Heading;
         double XZ;
         double YZ;
         int XTiltDouble, YTiltDouble;

         buffer = Data_Cnt;
         Start = buffer[0];
         Array.Copy(Data_X, Start, Data_X, 0, Data_X.Length - Start);
         Start2 = buffer[0];
         Array.Copy(Data_Y, Start2, Data_Y, 0, Data_Y.Length - Start2);
         Array.Copy(Data_Z, Start, Data_Z, 0, Data_Z.Length - Start);

         Array.Copy(Data_Cnt, 1, Data_Cnt, 0, Data_Cnt.Length - 1);

         i = 0;
         for (NewIndex = Data_Cnt.Length - 1; i < NewIndex; i++)
         {
            Pos = Data_Cnt[i] + Pos;
         }
         Data_Cnt[NewIndex] = Cnt;

         x = Pos + Cnt;
         Array.Resize(ref Data_XAxis, x);
         Array.Resize(ref Data_X, x);
         Array.Resize(ref Data_Y, x);
         Array.Resize(ref Data_Z, x);
         int j = 0;
         buffer = Data_XAxis;
         if (0 < buffer.Length)
         {
            int xg = 1 - Pos;
            do
            {
               buffer[j] = xg + j;
               j = j + 1;
               buffer = Data_XAxis;
            }
            while (j < buffer.Length);
         }
         SumOfY = 0.0;
         SumOfX = 0.0;
         SumOfZ = 0.0;

        
                  
         if (0 < Cnt)
         {
            byte* bufptr;
            int PosX;
            int PosCnt;

            bufptr = (byte*)((IntPtr)payload + 4);
            PosX = Pos;
            PosCnt = Cnt;
            do
            {
               Data_X[PosX] = *(Int16*)(bufptr - 4) + m_XOffset;
               Data_Y[PosX] = *(Int16*)(bufptr - 2) + m_YOffset;
               Data_Z[PosX] = *(Int16*)bufptr + m_ZOffset;
               SumOfX = *(Int16*)(bufptr - 4) + SumOfX;
               SumOfY = *(Int16*)(bufptr - 2) + SumOfY;
               SumOfZ = *(Int16*)bufptr + SumOfZ;
               bufptr = (byte*)((IntPtr)bufptr + 6);
               PosX = PosX + 1;
               PosCnt = PosCnt - 1;
            }
            while (PosCnt > 0);
         }
         if (Cnt != 0)
         {
            double cnt = Cnt;
            SumOfX = SumOfX / cnt;
            SumOfY = SumOfY / cnt;
            SumOfZ = SumOfZ / cnt;
         }
         IEnumerable[] X = new IEnumerable[1] { Data_X };
         chart.Series["X"].Points.DataBindXY(Data_XAxis, X);
         IEnumerable[] Y = new IEnumerable[1] { Data_Y };
         chart.Series["Y"].Points.DataBindXY(Data_XAxis, Y);
         IEnumerable[] Z = new IEnumerable[1] { Data_Z };
         chart.Series["Z"].Points.DataBindXY(Data_XAxis, Z);



         if (packettype == FUR_CMD_NAME.RXM_DUMPINSACC)
         {
            double Sum = SumOfZ * SumOfZ;
            XTilt = Math.Atan(SumOfX / Math.Sqrt(SumOfY * SumOfY + Sum));
            YTilt = Math.Atan(SumOfY / Math.Sqrt(SumOfX * SumOfX + Sum));

            double XTiltInDegrees = XTilt * 180 / Math.PI;
            double YTiltInDegrees = YTilt * 180 / Math.PI;

            XTiltDouble = (int)XTiltInDegrees;
            YTiltDouble = (int)YTiltInDegrees;
       
            labelXVal.Text = "X-Tilt: " + XTiltDouble.ToString() + " (" + ((int)SumOfX).ToString() + ")";
            labelYVal.Text = "Y-Tilt: " + YTiltDouble.ToString() + " (" + ((int)SumOfY).ToString() + ")";
            labelZVal.Text = "Z-Tilt: " + " (" + ((int)SumOfZ).ToString() + ")";
         }
         else if (packettype == FUR_CMD_NAME.RXM_DUMPINSCOMPASS)
         {

            double SinXTilt = Math.Sin(YTilt) * SumOfY;
            double k2 = Math.Sin(XTilt) * SinXTilt;
            double k3 = Math.Cos(XTilt) * SumOfX + k2;
            double k4 = Math.Cos(YTilt) * SumOfZ;
           
            double x2 = k3 - Math.Sin(XTilt) * k4;
            double k5 = Math.Sin(YTilt) * SumOfZ;
            double y2 = Math.Cos(YTilt) * SumOfY + k5;
            
            Heading = (int)(Math.Atan(y2 / x2) * 180 / Math.PI);

            if (x2 < 0)
               Heading = 180 - Heading;
            if (x2 > 0)
            {
               if (y2 < 0)
                  Heading = -Heading;
               if (y2 > 0)
                  Heading = 360 - Heading;
            }
            if (x2 == 0)
            {
               if (y2 < 0)
                  Heading = 90;
               if (y2 > 0)
                  Heading = 270;
            }


      
            labelXVal.Text = "Heading: " + (int)Heading + "         " +
                "( x: " + ((int)SumOfX).ToString() +
                ",   y: " + ((int)SumOfY).ToString() +
                ",   z: " + ((int)SumOfZ).ToString() +
                ",   XT:YT  " +
                 ((int)x2).ToString() + "  " + ((int)y2).ToString() + " )";

         }
   
         
      }


      public void SettingsChanged(object sender, EventArgs e)
      {
         int XOffset;
         int YOffset;
         int ZOffset;
         int HistoryCount;
         XOffset = ((int)numericUpDownXOffset.Value);
         YOffset = ((int)numericUpDownYOffset.Value);
         ZOffset = ((int)numericUpDownZOffset.Value);
         HistoryCount = ((int)numericUpDownHistoryCount.Value);

         if (m_XOffset != XOffset || m_YOffset != YOffset || m_ZOffset != ZOffset || m_MaximumDataHistory != HistoryCount)
         {
            m_XOffset = XOffset;
            m_YOffset = YOffset;
            m_ZOffset = ZOffset;
            MaximumDataHistory = HistoryCount;
         }
      }



      public void Resize(object sender, EventArgs e)
      {
         SuspendLayout();

         Size chartsize = new Size(Width, Height - 100);
         chart.Size = chartsize;

         ResumeLayout();
      }
	
   }
}
