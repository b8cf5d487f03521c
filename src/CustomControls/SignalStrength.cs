using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CustomControls
{
  /// <summary>
  /// Класс контрола отображения уровней сигналов спутников
  /// </summary>
  public class SignalStrength : Panel
  {
    /// <summary>
    /// Класс данных конфигурации
    /// </summary>
    public class ConfigDevData
    {
      public string DevName;//имя устройства
      public bool Visible;//видимость
      public Color color;//цвет для отображения
      //for GPS
      public SolidBrush ActiveBrush;//видимый и используемый в позиционировании
      public SolidBrush InUseBrush;//видимый но не используемый в позиционировании
      public SolidBrush InactiveBrush;//видимый
      public SolidBrush SNRBackgroundBrush;//фон отображения уровня
      //for BD
      public SolidBrush BdActiveBrush;//видимый и используемый в позиционировании
      public SolidBrush BdInUseBrush;//видимый но не используемый в позиционировании
      public SolidBrush BdInactiveBrush;//видимый
      //for GL
      public SolidBrush GlActiveBrush;//видимый и используемый в позиционировании
      public SolidBrush GlInUseBrush;//видимый но не используемый в позиционировании
      public SolidBrush GlInactiveBrush;//видимый
      //order
      public UInt32[] SVOrders;
    }
    /// <summary>
    /// Класс данных сигнала спутника
    /// </summary>
    protected class SignalData
    {
      public int svid; //svid 
      public UInt32 totalVisibleCnt;
      public bool[] visible; //видимость
      public bool[] Active; //видимый и используемый в позиционировании или не используемый
      public bool[] FixInUse; //сигнал получен и используется в позиционировании
      public UInt32[] snr; //значения уровней сигнала
    }
    /// <summary>
    /// Класс данных для отображения
    /// </summary>
    public class SVData
    {
      public UInt32 Svid; //svid 
      public UInt32 SNR; //значение уровня сигнала
      public bool InUse; //видиместь спутника и используемость его для позиционировании
    }
    /// <summary>
    /// Класс данных для отображения
    /// </summary>
    public class SignalStrengthData
    {
      public string DevName; //источник данных
      public bool PosFix; //сигнал получен и используется в позиционировании для всех спутников устройства
      public SVData[] SVDatas; //данные по спутникам
    }
    /// <summary>
    /// Класс сравнения SignalData для сортировки их по svid
    /// </summary>
    protected class SignalDataComparer : System.Collections.IComparer
    {
      /// <summary>
      /// Сравнение двух объектов класса SignalData
      /// </summary>
      public virtual int Compare(object x, object y)
      {
        // Null sorts after any object, which keeps unused capacity slots at the end of Data.
        if (x == null)
          return 1;
        if (y == null)
          return -1;
        int svid1 = ((SignalData)x).svid;
        int svid2 = ((SignalData)y).svid;
        if (svid1 > svid2)
        {
          return 1;
        }
        else if (svid1 == svid2)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
    }

    protected static int MaxSNR = 55;//максимальное значение на шкале уровня

    private SolidBrush BarBackgroundBrush;//пэнзель для отображения фона индикатора
    private SolidBrush LabelBackgroundBrush;//пэнзель для отображения фона номера сигнала
    private Pen GridPen;//перо для отображения линий сетки
    private StringFormat NamesStringFormat;//формат вывода текста
    private string FontName;//имя шрифта

    protected ConfigDevData[] CfgData;//масив данных конфигурации
    protected SignalData[] Data;//масив данных
    protected int DataLength;//количество спутников
    protected ConfigDevData SvidOrderSource;//источник данных для задания порядка
    protected SignalDataComparer signalComparer;//класс замещения сортировки

    /// <summary>
    /// Конструктор класса
    /// </summary>
    public SignalStrength() : base()
    {
      // Double buffering avoids flicker, since every paint redraws all bars.
      this.DoubleBuffered = true;
      this.BarBackgroundBrush = new SolidBrush(Color.FromArgb((SystemColors.ControlDarkDark.ToArgb() & 0x00FFFF3F) | 0xC0));
      this.LabelBackgroundBrush = new SolidBrush(SystemColors.Control);
      this.GridPen = new Pen(Color.Gray);
      this.GridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
      this.NamesStringFormat = new StringFormat();
      this.NamesStringFormat.Alignment = StringAlignment.Center;
      this.FontName = "Microsoft Sans Serif";
      this.signalComparer = new SignalDataComparer();
      this.DataLength = 0;
      this.Data = new SignalData[0];
    }

    /// <summary>
    /// Инициализация контрола
    /// </summary>
    /// <param name="CfgDevData">конфигурация контрола</param>
    public void Initialize(ConfigDevData[] CfgDevData)
    {
      CfgData = CfgDevData;

      //reset data
      DataLength = 0;
      this.Data = new SignalData[0];

      if (CfgDevData != null)
      {
        ConfigDevData item;
        for (int i = 0; i < CfgDevData.Length; i++)
        {
          item = CfgDevData[i];
          //for GPS
          if (item.InUseBrush == null)
            item.InUseBrush = new SolidBrush(Color.FromArgb(150, item.color));
          if (item.ActiveBrush == null)
            item.ActiveBrush = new SolidBrush(item.color);
          if (item.InactiveBrush == null)
            item.InactiveBrush = new SolidBrush(Color.FromArgb(80, item.color));
          if (item.SNRBackgroundBrush == null)
            item.SNRBackgroundBrush = new SolidBrush(Color.FromArgb(20, item.color));
          //for BD
          Color BDColor = Color.FromArgb(255, 128, 128);
          if (item.BdInUseBrush == null)
            item.BdInUseBrush = new SolidBrush(Color.FromArgb(150, BDColor));
          if (item.BdActiveBrush == null)
            item.BdActiveBrush = new SolidBrush(BDColor);
          if (item.BdInactiveBrush == null)
            item.BdInactiveBrush = new SolidBrush(Color.FromArgb(80, BDColor));
          //for GL
          Color GLColor = Color.LightYellow;
          if (item.GlInUseBrush == null)
            item.GlInUseBrush = new SolidBrush(Color.FromArgb(150, GLColor));
          if (item.GlActiveBrush == null)
            item.GlActiveBrush = new SolidBrush(GLColor);
          if (item.GlInactiveBrush == null)
            item.GlInactiveBrush = new SolidBrush(Color.FromArgb(80, GLColor));
        }
      }
      this.Invalidate();
    }
    public void SetOneVisible(string DevName)
    {
      ConfigDevData[] CfgDevData = CfgData;

      if (CfgDevData != null)
      {
        ConfigDevData item;
        for (int i = 0; i < CfgDevData.Length; i++)
        {
          item = CfgDevData[i];
          // String == compares by value. Every other receiver is hidden.
          if (item.DevName == DevName)
            item.Visible = true;
          else
            item.Visible = false;
        }
        this.Invalidate();
      }
    }
    public void SetVisible(string DevName, [MarshalAs(UnmanagedType.U1)] bool Visible)
    {
      for (int i = 0; i < CfgData.Length; i++)
      {
        if (CfgData[i].DevName == DevName)
        {
          CfgData[i].Visible = Visible;
          // Only the first entry with this name is changed.
          break;
        }
      }
      this.Invalidate();
    }
    public void SetDrawOrder(string DevName)
    {
      // A null name clears the order source. A name that is not found leaves the previous source
      // in place.
      if (DevName != null)
      {
        for (int i = 0; i < CfgData.Length; i++)
        {
          if (CfgData[i].DevName == DevName)
          {
            SvidOrderSource = CfgData[i];
            break;
          }
        }
      }
      else
      {
        SvidOrderSource = null;
      }
    }

    public void UpdateDevData(SignalStrengthData SigData, [MarshalAs(UnmanagedType.U1)] bool UpdateNow)
    {
      if (this.CfgData != null && SigData != null)
      {
        SignalData item;
        for (int i = 0; i < CfgData.Length; i++)//по конфигу
        {
          // Only the first configuration entry with the matching name gets the data.
          if (CfgData[i].DevName == SigData.DevName)//нашли конфиг по имени
          {
            if (i >= 0)//диапазон в конфиге
            {
              //опыт
              Array.Resize(ref CfgData[i].SVOrders, SigData.SVDatas.Length);
              //данные
              for (int j = 0; j < this.DataLength; j++)
              {
                Data[j].visible[i] = false;
              }
              //обработка очередного комплекта данных
              for (int k = 0; k < SigData.SVDatas.Length; k++)
              {
                //опыт
                CfgData[i].SVOrders[k] = SigData.SVDatas[k].Svid;
                //данные
                item = null;
                for (int m = 0; m < this.DataLength; m++)//ищем имеющийся объект для спутника
                {
                  if ((int)SigData.SVDatas[k].Svid == Data[m].svid)
                  {
                    item = Data[m];
                    break;
                  }
                }
                if (item == null)//объект для спутника не найден - добавляем
                {
                  item = new SignalData();
                  item.svid = (int)SigData.SVDatas[k].Svid;
                  // The per-receiver arrays are sized by the current number of configured
                  // receivers. Initialize clears Data so these sizes always match CfgData.
                  item.visible = new bool[CfgData.Length];
                  item.Active = new bool[CfgData.Length];
                  item.FixInUse = new bool[CfgData.Length];
                  item.snr = new uint[CfgData.Length];

                  int ItemsLength = this.Data.Length;
                  // The array grows in steps of 10 slots. DataLength, not Data.Length, is the
                  // number of satellites.
                  if (ItemsLength <= this.DataLength)//если массив данных по спутникам заполнен - расширим его
                    Array.Resize(ref this.Data, (ItemsLength + 10));

                  this.Data[this.DataLength] = item;
                  this.DataLength++;
                }
                item.visible[i] = true;
                item.Active[i] = SigData.SVDatas[k].InUse;
                // PosFix applies to every satellite in this message.
                item.FixInUse[i] = SigData.PosFix;
                item.snr[i] = SigData.SVDatas[k].SNR;
              }
              // With UpdateNow false, the repaint is left to the caller, so several receivers can
              // be updated before one redraw.
              if (UpdateNow)
                this.Invalidate();
            }
            break;
          }
        }
      }
    }

    protected override void OnPaintBackground(PaintEventArgs pe)
    {
      // The whole surface is cleared here, because DrawContent paints only the grid and the
      // columns.
      pe.Graphics.Clear(SystemColors.ControlDarkDark);
    }
    protected override void OnPaint(PaintEventArgs pe)
    {
      this.DrawContent(pe.Graphics);
    }
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // The layout depends on the control size, so a resize needs a full repaint.
      this.Invalidate();
    }

    /// <summary>
    /// Отрисовка индикатора
    /// </summary>
    /// <param name="g">Ссылка на объект Graphics</param>
    /// <param name="rect">Область отображения</param>
    /// <param name="targetData">Данные для отрисовки и их характеристики</param>
    /// <param name="gpsType">1 - GPS, 2 - BD, 3 - GL</param>
    protected void DrawSVBar(Graphics g, Rectangle rect, SignalData targetData, int gpsType)
    {
      int num = (rect.Height * 9) / 10; //высота области графического отображения
      int num2 = rect.Height / 10; //высота области для идентификационного номера
      Rectangle rectangle = new Rectangle(rect.X, rect.Y, rect.Width, num);//прямоугольник области графического отображения
      Rectangle rectangle2 = new Rectangle(rect.X, rect.Y + num, rect.Width, num2);//прямоугольник области идентификационного номера

      g.FillRectangle(this.BarBackgroundBrush, rectangle);//заливка области графического отображения

      uint num3 = targetData.totalVisibleCnt; //количество видимых спутников для данных
      // totalVisibleCnt is set in DrawContent, and this method is only called when it is above
      // zero, so the division is safe. Example: a 23 px bar area and 3 shown receivers give bars 7
      // px wide with 2 px left over, handed out as 8, 8 and 7.
      int num4 = rectangle.Width / ((int)num3); //ширина одной полосы
      int num5 = 0;
      // When there are more receivers than pixels, each bar is 1 px and num3 is capped at the
      // width, so the loop stops once the area is full.
      if (num4 == 0)
      {
        num4 = 1;
        num3 = (uint)rectangle.Width;
      }
      else
        num5 = rect.Width % ((int)num3);
      uint[] snr;
      Rectangle barRect = new Rectangle(rectangle.X, 0, num4, 0);//прямоугольник текущей полосы
      SolidBrush b;
      Font f = null;
      int Height;
      for (int barCnt = 0; barCnt < targetData.visible.Length && barCnt < CfgData.Length; barCnt++) //по всем видимым
      {
        if (CfgData[barCnt].Visible && targetData.visible[barCnt])
        {
          if (num5 > 0)
          {
            barRect.Width = num4 + 1;
            num5--;
          }
          else
          {
            barRect.Width = num4;
          }

          // draw snr 
          snr = targetData.snr;
          // A full scale value is clamped to (MaxSNR-1)/MaxSNR of the height, so the bar never
          // covers the top border. Example: a height of 110 and an SNR of 60 give 110*54/55 = 108.
          if (snr[barCnt] >= MaxSNR)//если полностью - занимает весь графический прямоугольник за вычетом границы
            Height = rectangle.Height * (MaxSNR - 1) / MaxSNR;
          else
            Height = rectangle.Height * ((int)snr[barCnt]) / MaxSNR;//расчет высоты отображаемой полосы
          barRect.Y = 0;
          // The part above the bar is filled with the receiver's faint background brush, so an
          // empty level still shows which receiver owns the column.
          barRect.Height = rectangle.Height - Height;//по умолчанию графическая область заполнена заливкой фона для снра
          g.FillRectangle(CfgData[barCnt].SNRBackgroundBrush, barRect);//заполняем заливкой фона для снра

          if (targetData.snr[barCnt] > 0)//если снр ненулевой
          {
            try
            {
              // The font size is 0.625 of the smaller of the strip height and half the bar width.
              // Text is drawn only when this is over 1 point, and the Font is rebuilt only when
              // the size changes.
              float FontSize = (float)(Math.Min(barRect.Height, barRect.Width / 2) * 0.625 + 0.01);
              if (FontSize > 1)
              {
                if ((f == null) || (f.Size != FontSize))
                {
                  if (f != null)
                    f.Dispose();
                  f = new Font(this.FontName, FontSize);
                }
                if (gpsType == 3)
                {
                  uint num7 = targetData.snr[barCnt];
                  int num8 = (rectangle.Height - Height);
                  int num10 = (barRect.Width / 2);
                  // The value is centred horizontally through NamesStringFormat and placed one
                  // font height above the top of the bar.
                  g.DrawString(num7.ToString(), f, CfgData[barCnt].GlActiveBrush, (float)(barRect.X + num10), (float)(num8 - f.Height), this.NamesStringFormat);
                }
                else if (gpsType == 2)
                {
                  uint num7 = targetData.snr[barCnt];
                  int num8 = (rectangle.Height - Height);
                  int num10 = (barRect.Width / 2);
                  g.DrawString(num7.ToString(), f, CfgData[barCnt].BdActiveBrush, (float)(barRect.X + num10), (float)(num8 - f.Height), this.NamesStringFormat);
                }
                else
                {
                  uint num7 = targetData.snr[barCnt];
                  int num8 = (rectangle.Height - Height);
                  int num10 = (barRect.Width / 2);
                  g.DrawString(num7.ToString(), f, CfgData[barCnt].ActiveBrush, (float)(barRect.X + num10), (float)(num8 - f.Height), this.NamesStringFormat);
                }
              }
            }
            catch (Exception) { }
          }
          barRect.Height = Height;
          barRect.Y = rectangle.Height - barRect.Height;
          //сама полоска
          if (targetData.Active[barCnt])
          {
            if (targetData.FixInUse[barCnt])
            {
              if (gpsType == 3)
                b = CfgData[barCnt].GlActiveBrush;
              else if (gpsType == 2)
                b = CfgData[barCnt].BdActiveBrush;
              else
                b = CfgData[barCnt].ActiveBrush;
            }
            else
            {
              if (gpsType == 3)
                b = CfgData[barCnt].GlInUseBrush;
              else if (gpsType == 2)
                b = CfgData[barCnt].BdInUseBrush;
              else
                b = CfgData[barCnt].InUseBrush;
            }
          }
          else
          {
            if (gpsType == 3)
              b = CfgData[barCnt].GlInactiveBrush;
            else if (gpsType == 2)
              b = CfgData[barCnt].BdInactiveBrush;
            else
              b = CfgData[barCnt].InactiveBrush;
          }
          g.FillRectangle(b, barRect);

          // Bars sit side by side. num3 counts down the bars still allowed in this column.
          barRect.X = barRect.X + barRect.Width;
          num3 = num3 - (uint)1;
          if (num3 == 0)
            break;
        }
      }//end for
      ControlPaint.DrawBorder3D(g, rectangle, Border3DStyle.SunkenInner);//граница области графического отображения

      g.FillRectangle(this.LabelBackgroundBrush, rectangle2);//заливка области идентификационного номера
      
      try
      {
        float FontSize = (float)(Math.Min(rectangle2.Height, rectangle2.Width / 2) * 0.6 + 0.01);
        if (FontSize > 1)
        {
          if (f != null)
            f.Dispose();
          f = new Font(this.FontName, (float)FontSize);
          int DeltaY = 0;
          // The label is centred vertically when the font is shorter than the label strip.
          if (f.Height < rectangle2.Height)
            DeltaY = (rectangle2.Height - f.Height) / 2;
          if (num2 != 0)
          {
            Brush b2;
            int svid = targetData.svid;
            // The colour of the id label depends only on which svid range the id falls in. Any id
            // outside these ranges is drawn in black.
            if ((svid >= 0x41) && (svid <= 0x58))
            {
              b2 = Pens.DarkBlue.Brush;
            }
            else if ((svid >= 0x60) && (svid <= 0x62))
            {
              b2 = Pens.DarkCyan.Brush;
            }
            else if ((svid >= 0x28) && (svid <= 60))
            {
              b2 = Pens.DarkGreen.Brush;
            }
            else //unknown
            {
              b2 = Pens.Black.Brush;
            }
            int num12;
            if (gpsType != 0)
            {
              int num11 = targetData.svid;
              // Offsets of 2000 and 1000 are removed from the label, so 2005 shows as 5 and 1012
              // shows as 12. The stored svid is not changed.
              if (num11 > 2000)
              {
                num12 = (num11 - 2000);
              }
              else if (num11 > 1000)
              {
                num12 = (num11 - 1000);
              }
              else
              {
                num12 = num11;
              }
              int labelNum = num12;
              int num10 = (rectangle2.Width / 2);
              g.DrawString(labelNum.ToString(), f, b2, (float)(rectangle2.X + num10), (float)(rectangle2.Y + DeltaY), this.NamesStringFormat);
            }
            else
            {
              int labelNum = targetData.svid;
              int num10 = (rectangle2.Width / 2);
              g.DrawString(labelNum.ToString(), f, b2, (float)(rectangle2.X + num10), (float)(rectangle2.Y + DeltaY), this.NamesStringFormat);
            }
          }
        }
      }
      catch (Exception) { }
      if (f != null)
        f.Dispose();
      ControlPaint.DrawBorder3D(g, rectangle2, Border3DStyle.SunkenInner);//граница области идентификационного номера
    }

    protected void DrawContent(Graphics g)
    {
      int dataCnt, dataChannelCnt, totalCnt, i, num15, deviceChannelCnt;
      bool[] visible;
      SignalData data;
      int gpsType;
      SignalData[] dataArr;

      if (SvidOrderSource != null)//программное задание порядка
      {
        if (SvidOrderSource.SVOrders != null)//сортируем по svid
        {
          // A bubble sort by svid over only the first DataLength entries, so the unused slots at
          // the end are never touched.
          for (num15 = 0; num15 < this.DataLength - 1; num15++)
          {
            for (i = 0; i < this.DataLength - 1; i++)
            {
              dataArr = Data;
              SignalData data_r = dataArr[i + 1];
              SignalData data_l = dataArr[i];
              if (data_l.svid > data_r.svid)
              {
                dataArr[i] = data_r;
                Data[i + 1] = data_l;
              }
            }
          }
        }
        else
        {
          //оставляем как есть    
        }
      }
      else//сортируем по svid
      {
        // Array.Sort runs over the whole array, including the empty capacity slots. The comparer
        // puts nulls last, so the filled entries stay in the first DataLength positions.
        Array.Sort(Data, this.signalComparer);
      }

      dataCnt = 0;
      for (dataChannelCnt = 0; dataChannelCnt < this.DataLength; dataChannelCnt++)//по всем видимым спутникам
      {
        Data[dataChannelCnt].totalVisibleCnt = 0;

        deviceChannelCnt = 0;
        data = Data[dataChannelCnt];
        visible = data.visible;
        if (0 < visible.Length)
        {
          do
          {
            // The guard keeps the index inside CfgData when a visible array is longer than the
            // configuration.
            if (deviceChannelCnt >= CfgData.Length)
              break;
            if (CfgData[deviceChannelCnt].Visible && visible[deviceChannelCnt])
              data.totalVisibleCnt = data.totalVisibleCnt + 1;
            ++deviceChannelCnt;
            data = Data[dataChannelCnt];
            visible = data.visible;
          } while (deviceChannelCnt < visible.Length);
        }
        // Only satellites with at least one visible receiver that is set to be shown get a column.
        if (Data[dataChannelCnt].totalVisibleCnt > 0)
          dataCnt++;
      }

      if (dataCnt > 0)
      {
        int num5 = (this.Height * 9) / 10; //высота графической области
        // The grid starts at num5*MaxSNR and steps down by num5*10 before dividing by MaxSNR,
        // which keeps the integer rounding in one place. Example: num5 = 110 gives lines at y =
        // 110, 90, 70, 50, 30 and 10, one for every 10 SNR units from 0 to 50.
        int num11 = num5 * -10;     //расчет для деления по 10 и округления до целого
        int num12 = num5 * MaxSNR;//максимально возможное значение высоты
        {
          totalCnt = 6;
          int num13;
          do
          {
            num13 = num12 / MaxSNR;
            g.DrawLine(this.GridPen, 0, num13, this.Width, num13);

            num12 = num11 + num12;
            --totalCnt;
          } while (0 < totalCnt);
        }
        // Each shown satellite gets an equal share of the width. Any remainder adds 1 px to the
        // first columns, and if there are more satellites than pixels the count is capped to the
        // width.
        int num6 = this.Width / dataCnt; //ширина области вывода данных по одному спутнику
        int num7 = 0;
        if (num6 == 0)
        {
          num6 = 1;
          dataCnt = this.Width;
        }
        else
        {
          num7 = this.Width % (dataCnt);//остаток от ширины вывода
        }
        Rectangle rect = new Rectangle(0, 0, num6, this.Height);//прямоугольник текущей области вывода
        for (i = 0; i < this.DataLength; i++)
        {
          if (Data[i].totalVisibleCnt > 0)
          {
            rect.Width = num6;
            if (num7 > 0)
            {
              rect.Width = rect.Width + 1;
              num7--;
            }
            SignalData data2 = (SignalData)Data[i];
            int svid = (int)data2.svid;
            // The system type comes from the svid: above 2000 gives 3, from 201 to 1099 gives 2,
            // and anything else gives 1.
            if (svid > 2000)
            {
              gpsType = 3;
            }
            else if ((svid > 200) && (svid < 0x44c))
            {
              gpsType = 2;
            }
            else
            {
              gpsType = 1;
            }
            this.DrawSVBar(g, rect, data2, gpsType);
            rect.X = rect.X + rect.Width;
            dataCnt--;
            if (dataCnt <= 0)
              break;
          }
        }
      }
    }
  }
}
