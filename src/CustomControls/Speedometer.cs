/*
 * Draws a round speed dial whose scale sweeps 300 degrees clockwise from the lower left, with
 * major ticks every SpeedInterval up to MaxSpeed, half ticks between them, a numeric readout with
 * its unit and a triangular pointer. Setting Speed records an offset between the old and new
 * pointer positions and starts a 50 ms timer that shrinks the offset on each tick. The pointer
 * therefore eases toward the new value while the readout shows it at once. MaxSpeed and
 * SpeedInterval reject 0 and clamp the interval to the maximum, so the scale has at least one
 * interval. The color properties recolor brushes that the constructor creates once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls {
    public class Speedometer : Control
    {
        public enum SpeedUnit
        {
            KmPerHour, MeterPerSecond, MilesPerHour
        }
        private uint m_MaxSpeed;
        private SpeedUnit m_Unit;
        private double m_CurrentSpeed;
        private uint m_SpeedInterval;
        /// <summary>
        /// Created once and recolored in place by the color properties; every paint shares them.
        /// </summary>
        private SolidBrush BackGround1stBrush, BackGround2ndBrush;
        private Pen MarkerPen;
        private SolidBrush LargeTickBrush;
        private SolidBrush PointerBrush1, PointerBrush2;
        private SolidBrush SpeedTextBrush;
        /// <summary>
        /// Runs only while an animation offset remains: Speed starts it and timer_Tick stops it.
        /// </summary>
        private System.Windows.Forms.Timer animateTimer;
        /// <summary>
        /// Added to the clamped speed when the pointer is placed. It decays toward zero and is
        /// cleared by Unit.
        /// </summary>
        private double animateValueDiff;

        /// <summary>
        /// The defaults give a 0-100 km/h scale with ticks every 10.
        /// </summary>
        public Speedometer()
        {
            DoubleBuffered = true;
            m_MaxSpeed = 100;
            m_Unit = SpeedUnit.KmPerHour;
            m_CurrentSpeed = 0;
            m_SpeedInterval = 10;
            BackGround1stBrush = new SolidBrush(Color.LightGray);
            BackGround2ndBrush = new SolidBrush(Color.DarkGray);
            MarkerPen = new Pen(Color.Black, 1);
            LargeTickBrush = new SolidBrush(Color.Yellow);
            PointerBrush1 = new SolidBrush(Color.Red);
            PointerBrush2 = new SolidBrush(Color.Gold);
            SpeedTextBrush = new SolidBrush(Color.Red);
            animateTimer = new System.Windows.Forms.Timer();
            animateTimer.Interval = 50;
            animateTimer.Tick += new EventHandler(this.timer_Tick);
            animateTimer.Enabled = false;
        }

        #region Properties
        [Category("Meter"), Description("Maximum speed")]
        public uint MaxSpeed
        {
            get { return m_MaxSpeed; }
            set {
                // Speed and SpeedInterval are clamped down so they never exceed the new maximum.
                // A maximum of 0 leaves no scale to draw, so it is ignored.
                if (value == 0)
                    return;
                m_MaxSpeed = value;
                // For example, lowering the maximum to 80 on a dial at 250 makes Speed read 80.
                // The offset of a running animation is left as it is.
                if (m_CurrentSpeed > value)
                    m_CurrentSpeed = value;
                if (m_SpeedInterval > value)
                    m_SpeedInterval = value;
                this.Invalidate();
            }
        }

        [Category("Meter"), Description("Unit of speed")]
        public SpeedUnit Unit
        {
            get { return m_Unit; }
            // The value is not converted, so the caller must set Speed in the new unit. Clearing
            // the offset makes the pointer jump to its position without sweeping.
            set { 
                m_Unit = value;
                animateValueDiff = 0;
                Invalidate();
            }
        }

        [Category("Meter"), DefaultValue((int)(0)), Description("Current Speed")]
        public double Speed
        {
            get { return m_CurrentSpeed; }
            set {
                // Negative values are stored as 0. The stored value is not clamped to MaxSpeed:
                // the readout shows it in full while the pointer stops at the maximum.
                if (value < 0)
                    value = 0;

                // The offset is the old displayed value, with what is left of a running animation,
                // minus the new one, both clamped to MaxSpeed. The pointer starts where it was and
                // the timer decays the offset to zero.
                animateValueDiff = Math.Min(m_CurrentSpeed, m_MaxSpeed) + animateValueDiff - Math.Min(value, m_MaxSpeed);
                // The timer is enabled even when the offset comes out as 0; it then stops itself
                // on the next tick.
                animateTimer.Enabled = true;
                m_CurrentSpeed = value;
                Invalidate();
            }
        }

        [Category("Meter"), DefaultValue((int)(0)), Description("Speed Interval")]
        public uint SpeedInterval
        {
            get { return m_SpeedInterval; }
            set {
                // An interval of 0 would divide the scale by zero, so it is ignored.
                if (value == 0)
                    return;
                // For example, 40 with a maximum of 30 is stored as 30, which gives a single
                // interval.
                uint max = m_MaxSpeed;
                if (value > max)
                    value = max;
                m_SpeedInterval = value;
                Invalidate();
            }
        }

        [Category("Meter"), Description("Speedometer back color")]
        public Color MeterBackColor
        {
            set
            {
                BackGround1stBrush.Color = value;
                this.Invalidate();
            }
            get { return BackGround1stBrush.Color; }
        }

        [Category("Meter"), Description("Speed region back color")]
        public Color SpeedRegionBackColor
        {
            set
            {
                BackGround2ndBrush.Color = value;
                this.Invalidate();
            }
            get { return BackGround2ndBrush.Color; }
        }

        [Category("Meter"), Description("Color of Markers")]
        public Color MarkerColor
        {
            set
            {
                MarkerPen.Color = value;
                this.Invalidate();
            }
            get { return MarkerPen.Color; }
        }

        [Category("Meter"), Description("Font color at scale intervals")]
        public Color IntervalFontColor
        {
            set
            {
                LargeTickBrush.Color = value;
                this.Invalidate();
            }
            get { return LargeTickBrush.Color; }
        }

        [Category("Meter"), Description("1st Color of Pointer")]
        public Color PointerColor1
        {
            set
            {
                PointerBrush1.Color = value;
                this.Invalidate();
            }
            get { return PointerBrush1.Color; }
        }

        [Category("Meter"), Description("2nd Color of Pointer")]
        public Color PointerColor2
        {
            set
            {
                PointerBrush2.Color = value;
                this.Invalidate();
            }
            get { return PointerBrush2.Color; }
        }

        [Category("Meter"), Description("Color of displayed speed")]
        public Color SpeedFontColor
        {
            set
            {
                SpeedTextBrush.Color = value;
                this.Invalidate();
            }
            get { return SpeedTextBrush.Color; }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            // The dial is a circle whose diameter is the smaller side, centered in the control.
            int min = Math.Min(this.Width, this.Height);
            #region Draw Circle
            int smallCircleX = (this.Width - min) / 2;
            int smallCircleY = (this.Height - min) / 2;

            // One of the two offsets is 0 because min equals either the width or the height. So
            // spareSpace is 0 and the pie shares the circle's box.
            int spareSpace = Math.Min(smallCircleX, smallCircleY);

            g.DrawEllipse(Pens.Gray, smallCircleX, smallCircleY, min, min);
            g.FillEllipse(BackGround1stBrush, smallCircleX, smallCircleY, min, min);
            // GDI+ angles run clockwise from the positive x axis, so 75 to 105 degrees is a
            // 30-degree wedge pointing straight down, behind the readout.
            g.FillPie(BackGround2ndBrush, smallCircleX - spareSpace, smallCircleY - spareSpace, min, min, 75, 30);
            #endregion

            #region Draw Markers And Intervals
            // Integer count of major ticks. With MaxSpeed 300 and SpeedInterval 20 this is 15;
            // SpeedInterval is never 0.
            int intervals = (int)(m_MaxSpeed / m_SpeedInterval);
            // For example, 15 intervals give 20 degrees per interval, converted to radians.
            double degreeDelta = 300.0d / 360.0d * Math.PI * 2 / intervals;   // arcs between two markers
            MarkerPen.Width = 2;
            // Here angles are measured clockwise from 12 o'clock, since x uses the sine and y
            // subtracts the cosine. 210 degrees is the lower left, and 210 + 300 ends at the lower
            // right.
            double degree = 210.0d / 360.0d * Math.PI * 2;
            int index;
            int circleR = (this.Width < this.Height) ? this.Width : this.Height;
            circleR /= 2;
            int circleX = this.Width / 2;
            int circleY = this.Height / 2;
            float markerX1, markerX2, markerY1, markerY2;
            // Inclusive bound: there are intervals + 1 major ticks, labelled 0, SpeedInterval and
            // so on up to SpeedInterval * intervals.
            for (index = 0; index <= intervals; index++)
            {
                // Each tick runs from the rim inward to 90% of the radius.
                markerX1 = (float)(Math.Sin(degree) * circleR + circleX);
                markerY1 = (float)(circleY - Math.Cos(degree) * circleR);
                markerX2 = (float)(Math.Sin(degree) * circleR * 0.9 + circleX);
                markerY2 = (float)(circleY - Math.Cos(degree) * circleR * 0.9);
                g.DrawLine(MarkerPen, markerX1, markerY1, markerX2, markerY2);

                using StringFormat fmt = new StringFormat();
                fmt.Alignment = StringAlignment.Center;
                using Font font = new Font("Microsoft Sans Serif", (((float)min) / 30.0f) + 1, GraphicsUnit.Point);
                uint textValue = m_SpeedInterval * (uint)index;
                // Labels sit just inside the ticks, centered horizontally on the point and
                // vertically by half the font height.
                markerX2 = (float)(Math.Sin(degree) * circleR * 0.82 + circleX);
                markerY2 = (float)(circleY - Math.Cos(degree) * circleR * 0.8);
                g.DrawString(textValue.ToString(), font, LargeTickBrush, markerX2, markerY2 - font.Height / 2, fmt);
                degree += degreeDelta;
            }
            MarkerPen.Width = 1;
            // Minor ticks start half an interval past the first major tick, one per interval, so
            // the last one falls before the final major tick.
            degree = degreeDelta * 0.5 + 210.0d / 360.0d * Math.PI * 2;
            for (index = 0; index < intervals; index++)
            {
                markerX1 = (float)(Math.Sin(degree) * circleR + circleX);
                markerY1 = (float)(circleY - Math.Cos(degree) * circleR);
                markerX2 = (float)(Math.Sin(degree) * circleR * 0.95 + circleX);
                markerY2 = (float)(circleY - Math.Cos(degree) * circleR * 0.95);
                g.DrawLine(MarkerPen, markerX1, markerY1, markerX2, markerY2);

                // Half-interval labels appear only on coarse scales. A maximum of 80 with interval
                // 20 gives 4 intervals and labels 10, 30, 50, 70; 300 with 20 gives 15 intervals
                // and no half labels.
                if (intervals < 10)
                {
                    using StringFormat fmt = new StringFormat();
                    fmt.Alignment = StringAlignment.Center;
                    using Font font = new Font("Microsoft Sans Serif", (((float)min) / 38.0f) + 1, GraphicsUnit.Point);
                    using Font intervalFont = new Font("Microsoft Sans Serif", (((float)min) / 30.0f) + 1, GraphicsUnit.Point);
                    // The shift halves the interval with integer truncation, so an odd interval of
                    // 5 gives half labels 2, 7, 12.
                    uint textValue = m_SpeedInterval * (uint)index + (m_SpeedInterval>>1);
                    markerX2 = (float)(Math.Sin(degree) * circleR * 0.82 + circleX);
                    markerY2 = (float)(circleY - Math.Cos(degree) * circleR * 0.8);
                    // The text is smaller, but it is centered vertically by the major font's
                    // height, so both label rows sit at the same radius.
                    g.DrawString(textValue.ToString(), font, LargeTickBrush, markerX2, markerY2 - intervalFont.Height / 2, fmt);
                }
                degree += degreeDelta;
            }
            
            #endregion

            #region Draw Bottom Texts
            // The pointer uses the clamped speed plus the animation offset, while the readout
            // below uses the raw stored speed.
            double speed = Math.Min(m_CurrentSpeed, this.m_MaxSpeed);
            speed += animateValueDiff;
            // Full-scale value for the pointer; it equals MaxSpeed only when the interval divides
            // it. With 100 and 30, the scale ends at 90.
            double speedTextOffset = m_SpeedInterval * intervals;


            // Rounded to two decimals, so 69.4444 shows as 69.44. MilesPerHour, or any other
            // value, falls through to mph.
            string showSpeed = Math.Round(m_CurrentSpeed, 2).ToString() + Environment.NewLine;
            switch (m_Unit)
            {
                case SpeedUnit.KmPerHour:
                    showSpeed += "km/h";
                    break;
                case SpeedUnit.MeterPerSecond:
                    showSpeed += "m/s";
                    break;
                default:
                    showSpeed += "mph";
                    break;
            }


            using StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            using Font displayFont = new Font("Microsoft Sans Serif", (((float)min) / 28.0f) + 1, FontStyle.Bold);
            // Drawn two thirds of the radius below the center, inside the bottom wedge.
            g.DrawString(showSpeed, displayFont, SpeedTextBrush, circleX, circleR * 2 / 3 + circleY, format);
            #endregion

            #region Draw Pointer
            // Pointer size
            int pointerLargeSize = circleR / 15 + 1;
            // Sizes grow with the radius: a radius of 150 gives a hub of radius 11 and pointer
            // base points 4 * 0.85 from the center.
            int pointerSmallSize = pointerLargeSize / 3 + 1;

            // draw circle
            g.FillEllipse(PointerBrush1, this.Width / 2 - pointerLargeSize, this.Height / 2 - pointerLargeSize, pointerLargeSize * 2, pointerLargeSize * 2);
            circleY = this.Height / 2;
            // Fraction of the full scale times the 300-degree sweep; for example, 150 on a 300
            // scale turns 150 degrees.
            double pointerDegree = speed / speedTextOffset * 300.0 / 360.0 * Math.PI * 2;   // Same as markerDegree
            // The tip sits at 85% of the radius, in the direction of the speed on the dial.
            double leftDegree = pointerDegree + 210.0 / 360.0 * Math.PI * 2;
            circleR = (this.Width < this.Height) ? this.Width : this.Height;
            circleR /= 2;
            circleX = this.Width / 2;
            PointF p1 = new PointF((float)(Math.Sin(leftDegree) * circleR * 0.85 + circleX), (float)(circleY - Math.Cos(leftDegree) * circleR * 0.85));
            // The base points lie 90 degrees either side of the tip direction (+300 and +120
            // against the tip's +210), at a small radius, which forms a narrow triangle over the
            // hub.
            double rightDegree = pointerDegree + 300.0 / 360.0 * Math.PI * 2;
            double pointerSmallSizeDouble = pointerSmallSize;
            PointF p2 = new PointF((float)(Math.Sin(rightDegree) * pointerSmallSizeDouble * 0.85 + circleX), (float)(circleY - Math.Cos(rightDegree) * pointerSmallSizeDouble * 0.85));
            double downDegree = pointerDegree + 120.0 / 360.0 * Math.PI * 2;
            PointF p3 = new PointF((float)(Math.Sin(downDegree) * pointerSmallSizeDouble * 0.85 + circleX), (float)(circleY - Math.Cos(downDegree) * pointerSmallSizeDouble * 0.85));

            PointF[] pointerPoints = new PointF[3];
            pointerPoints[0] = p1;
            pointerPoints[1] = p2;
            pointerPoints[2] = p3;
            g.FillPolygon(PointerBrush2, pointerPoints);

            #endregion
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        /// <summary>
        /// Each tick keeps 60% of the offset and stops once it falls below 0.2. For example, moving
        /// from 100 to 160 starts at -60, then -36, -21.6 and so on, and reaches zero after 12
        /// ticks, about 0.6 s.
        /// </summary>
        protected void timer_Tick(object sender, EventArgs e)
        {
            animateValueDiff *= 0.6;
            if (Math.Abs(animateValueDiff) < 0.2)
            {
                animateValueDiff = 0;
                animateTimer.Enabled = false;
            }
            this.Invalidate();
        }
    }
}
