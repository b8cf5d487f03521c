/*
 * Draws a circular azimuth/elevation plot on a panel: concentric elevation rings, dashed azimuth
 * spokes, optional degree and compass labels, and one marker per entry in an internal list of
 * positions. Callers fill the list with Add, Remove and ClearData, and each of these invalidates
 * the control; LockScreenUpdate and ResumeScreenUpdate bracket bulk changes so that paints in
 * between draw nothing. The Rotation setter stores the new angle at once but keeps an offset,
 * animateValueDiff, which makes the plot first appear at the old angle. A 50 ms timer then shrinks
 * that offset until the plot settles. All drawing happens in DrawBackground, reached from OnPaint,
 * and it reads the pens, brushes and interval fields that the designer-visible properties set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CustomControls
{
    public class SkyPlotControl : System.Windows.Forms.Panel
    {
        private Pen ActivePen;
        private Pen InactivePen;
        private Pen ActiveBdPen;
        private Pen InactiveBdPen;
        private Pen ActiveGlPen;
        private Pen InactiveGlPen;
        private SolidBrush ActiveBrush;
        private SolidBrush InactiveBrush;
        private SolidBrush ActiveBdBrush;
        private SolidBrush InactiveBdBrush;
        private SolidBrush ActiveGlBrush;
        private SolidBrush InactiveGlBrush;
        private SolidBrush BackGroundBrush;
        private Pen ScalePen;
        private SolidBrush ScaleValBrush;
        private Pen NorthPen;
        /// <summary>
        /// While true, DrawBackground returns before drawing anything, so paints requested by Add
        /// or Remove produce no output until ResumeScreenUpdate.
        /// </summary>
        private bool m_LockedUpdate = false;
        /// <summary>
        /// Target rotation in degrees, normally kept in [0, 360); the angle actually drawn is this
        /// value plus animateValueDiff.
        /// </summary>
        private double m_RotateDegrees = 0.0;
        /// <summary>
        /// Holds SatellitePosData items in insertion order, and markers are painted in that order;
        /// ArrayList gives no type checking, so every item must be a SatellitePosData or the
        /// foreach casts in Remove and DrawBackground throw.
        /// </summary>
        private System.Collections.ArrayList Data;
        private System.Windows.Forms.Timer animateTimer;
        /// <summary>
        /// Degrees still to be added to m_RotateDegrees while drawing; set by the Rotation setter
        /// and decayed toward zero by timer_Tick.
        /// </summary>
        private double animateValueDiff;
        private string FontName;
        private StringFormat stringFormat;

        private bool m_HighlightNorth;
        private bool m_ShowElevationMarkers;
        private bool m_ShowAzimuthMarkers;
        /// <summary>
        /// Degrees of elevation between neighbouring rings, from 1 to 90.
        /// </summary>
        int m_ElevInterval;
        /// <summary>
        /// Number of rings, always 90 / m_ElevInterval with integer division, e.g. 10 gives 9.
        /// </summary>
        int m_ElevStep;
        int m_AzimuthInterval;
        /// <summary>
        /// Number of spokes, 360 / m_AzimuthInterval with integer division, e.g. 15 gives 24.
        /// </summary>
        int m_AzimuthStep;

        /// <summary>
        /// Indexed by degrees / 45, so the order must run clockwise from 0 degrees in 45-degree
        /// steps.
        /// </summary>
        private static string[] DirectionString = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };

        /// <summary>
        /// Azimuth and Elev are in whole degrees; Elev 90 plots at the centre and 0 at the outer
        /// edge when the interval divides 90.
        /// </summary>
        public class SatellitePosData
        {
            public UInt32 svid;
            public int Azi;
            public int Elev;
            public bool InUse;

            public SatellitePosData(UInt32 SVID, int Azimuth, int Elevation, bool SatInUse)
            {
                this.svid = SVID;
                this.Azi = Azimuth;
                this.Elev = Elevation;
                this.InUse = SatInUse;
            }
            public SatellitePosData()
            {
            }
        }

        public SkyPlotControl() : base()
        {
            // Double buffering avoids flicker from the many Invalidate calls made during the
            // rotation animation.
            this.DoubleBuffered = true;

            this.ActivePen = new Pen(Color.White, 2);
            this.InactivePen = new Pen(Color.Gray, 2);
            
            this.ActiveBdPen = new Pen(Color.White, 2);
            this.InactiveBdPen = new Pen(Color.Gray, 2);

            this.ActiveGlPen = new Pen(Color.White, 3);
            this.InactiveGlPen = new Pen(Color.Gray, 3);
            
            this.ActiveBrush = new SolidBrush(Color.White);
            this.InactiveBrush = new SolidBrush(Color.Gray);
            
            this.ActiveBdBrush = new SolidBrush(Color.White);
            this.InactiveBdBrush = new SolidBrush(Color.Gray);
            
            this.ActiveGlBrush = new SolidBrush(Color.White);
            this.InactiveGlBrush = new SolidBrush(Color.Gray);

            this.BackGroundBrush = new SolidBrush(Color.Black);

            this.ScalePen = new Pen(Color.Gray, 1);
            this.ScaleValBrush = new SolidBrush(Color.LightGray);

            this.ScalePen = new Pen(Color.Red, 1);
            this.NorthPen = new Pen(Color.Red, 1);

            this.Data = new System.Collections.ArrayList();

            // The timer starts disabled and is switched on only by the Rotation setter; timer_Tick
            // switches it off again.
            animateTimer = new System.Windows.Forms.Timer();
            animateTimer.Interval = 50;
            animateTimer.Tick += new EventHandler(this.timer_Tick);
            animateTimer.Enabled = false;
            FontName = "Microsoft Sans Serif";

            stringFormat = new StringFormat();
            // Only horizontal centring is set; DrawBackground centres labels vertically itself by
            // subtracting half the font height.
            stringFormat.Alignment = StringAlignment.Center;

            m_ShowElevationMarkers = true;
            m_ShowAzimuthMarkers = true;
            m_ElevInterval = 10;
            // Starting values match the rule the interval setters keep: 90 / 10 = 9 rings and 360
            // / 15 = 24 spokes.
            m_ElevStep  = 9;
            m_AzimuthInterval = 15;
            m_AzimuthStep = 24;
        }

        private void InitializeComponent()
        {
            
        }

		[Category("Node")]
		[Description("Skyplot back color")]
		public System.Drawing.Color GraphBackColor
		{
			set
			{
				this.BackGroundBrush.Color = value;
				this.Invalidate();
			}
			get
			{
				return this.BackGroundBrush.Color;
			}
		}

		[Category("Node")]
		[Description("Skyplot line color")]
		public System.Drawing.Color GraphLineColor
		{
			set
			{
				this.ScalePen.Color = value;
				this.Invalidate();
			}
			get
			{
				return this.ScalePen.Color;
			}
		}

		[Category("Node")]
		[Description("Skyplot value color")]
		public System.Drawing.Color GraphValueColor
		{
			set
			{
				this.ScaleValBrush.Color = value;
				this.Invalidate();
			}
			get
			{
				return this.ScaleValBrush.Color;
			}
		}

        [Category("Node")]
        [Description("Highlight North line color")]
        public System.Drawing.Color HighlightNorthColor
        {
            set
            {
                this.NorthPen.Color = value;
                this.Invalidate();
            }
            get
            {
                return this.NorthPen.Color;
            }
        }

        [Category("Node")]
        [Description("Active Satellite Color")]
        public System.Drawing.Color ActiveSatColor
        {
            set
            {
                this.ActivePen.Color = value;
                this.ActiveBrush.Color = value;
                // Only Pen and Brush get the chosen colour; the styles for ids 200 and above get
                // fixed colours whatever value is passed.
                this.ActiveBdPen.Color = Color.FromArgb(255, 110, 110);
                this.ActiveBdBrush.Color = Color.FromArgb(255, 110, 110);
                this.ActiveGlPen.Color = Color.LightYellow;
                this.ActiveGlBrush.Color = Color.LightYellow;
                this.Invalidate();
            }
            get
            {
                return this.ActivePen.Color;
            }
        }

        [Category("Node")]
        [Description("In-active Satellite Color")]
        public System.Drawing.Color InactiveSatColor
        {
            set
            {
                this.InactivePen.Color = value;
                this.InactiveBrush.Color = value;
                // The pen colour has alpha 80, so these markers' lines draw semi-transparent while
                // their labels stay opaque.
                this.InactiveBdPen.Color = Color.FromArgb(80, 255, 110, 110);
                this.InactiveBdBrush.Color = Color.FromArgb(255, 110, 110);
                this.InactiveGlPen.Color = Color.FromArgb(80, Color.LightYellow);
                this.InactiveGlBrush.Color = Color.LightYellow;
                this.Invalidate();
            }
            get
            {
                return this.InactivePen.Color;
            }
        }


        [Category("Node")]
        [Description("Rotate offset")]
        public double Rotation
        {
            get
            {
                return m_RotateDegrees;
            }
            set
            {
                // Normalises into [0, 360): 370 becomes 10, and -30 becomes (0 + 1) * 360 - 30 =
                // 330.
                if (value>=360)
                    value = value - ((int)(value/360)*360);
                else if (value < 0)
                    value = (((int)(value/(-360))+1) * 360) + value;

                animateValueDiff = 0;

                // Picks the offset that makes old angle plus offset match the old angle modulo
                // 360, taking the shorter way round. From 10 to 350 the offset is 360 - 340 = 20,
                // and 350 + 20 draws as 10, easing back through 0. From 10 to 40 it is -30, and
                // from 300 to 20 it is -(360 - 280) = -80, so 20 - 80 = -60 draws as 300.
                if (m_RotateDegrees < 180)
                {
                    if (value > (m_RotateDegrees + 180))
                    {
                        animateValueDiff = 360 - (value - m_RotateDegrees);
                    }
                    else if (value < m_RotateDegrees)
                    {
                        animateValueDiff = m_RotateDegrees - value;
                    }
                    else
                    {
                        animateValueDiff = -(value - m_RotateDegrees);
                    }
                }
                else
                {
                    if (value > m_RotateDegrees)
                    {
                        animateValueDiff = -(value - m_RotateDegrees);
                    }
                    else if (value < m_RotateDegrees - 180)
                    {
                        animateValueDiff = -(360 - (m_RotateDegrees - value));
                    }
                    else
                    {
                        animateValueDiff = m_RotateDegrees - value;
                    }
                }

                m_RotateDegrees = value;
                // Starting the timer makes the drawn angle ease from the old angle to the new one
                // instead of jumping.
                animateTimer.Enabled = true;

                this.Invalidate();
            }
        }

        [Category("Node")]
        [Description("Elevation interval (Degrees)")]
        public int ElevationInterval
        {
            get
            {
                return m_ElevInterval;
            }
            set
            {
                // Values outside 1..90 are ignored silently and leave the old interval and ring
                // count in place.
                if (value < 1 ||
                    value > 90)
                    return; // do not set wrong values

                m_ElevInterval = value;
                // Integer division: 20 gives 4 rings, and the outer ring then stands 80 degrees
                // from the centre rather than 90.
                m_ElevStep = 90 / value;
                this.Invalidate();
            }
        }
        
        [Category("Node")]
        [Description("Azimuth interval (Degrees)")]
        public int AzimuthInterval
        {
            get
            {
                return m_AzimuthInterval;
            }
            set
            {
                // Values outside 1..360 are ignored silently; 7 gives 51 spokes, with the last at
                // 357 degrees.
                if (value < 1 ||
                    value > 360)
                    return; // do not set wrong values

                m_AzimuthInterval = value;
                m_AzimuthStep = 360 / value;
                this.Invalidate();
            }
        }

        [Category("Node")]
        [Description("Highlight North Direction")]
        public bool HighlightNorth
        {
            set
            {
                m_HighlightNorth = value;
                this.Invalidate();
            }
            get
            {
                return m_HighlightNorth;
            }
        }

        [Category("Node")]
        [Description("Show Elevation Markers")]
        public bool ShowElevationMarkers
        {
            set
            {
                m_ShowElevationMarkers = value;
                this.Invalidate();
            }
            get
            {
                return m_ShowElevationMarkers;
            }
        }
        
        [Category("Node")]
        [Description("Show Azimuth Markers")]
        public bool ShowAzimuthMarkers
        {
            set
            {
                m_ShowAzimuthMarkers = value;
                this.Invalidate();
            }
            get
            {
                return m_ShowAzimuthMarkers;
            }
        }
       

        public void ClearData()
        {
            Data.Clear();
            this.Invalidate();
        }

        public void Add(UInt32 svid, int Azimuth, int Elevation, bool InUse)
        {
            SkyPlotControl.SatellitePosData SatData = new SkyPlotControl.SatellitePosData();

            SatData.svid = svid;
            SatData.Azi = Azimuth;
            SatData.Elev = Elevation;
            SatData.InUse = InUse;

            this.Add(SatData);
        }
        public void Add(SkyPlotControl.SatellitePosData SatData)
        {
            Data.Add(SatData);
            this.Invalidate();
        }
        /// <summary>
        /// Removes only the first entry with that id. The break is needed because removing from the
        /// ArrayList while the foreach continues would throw on the next step.
        /// </summary>
        public void Remove(UInt32 svid)
        {

            foreach (SatellitePosData SatData in Data)
            {
                if (SatData.svid == svid)
                {
                    Remove(SatData);
                    break;
                }
            }
        }
        public void Remove(SatellitePosData SatData)
        {
            Data.Remove(SatData);
            this.Invalidate();
        }

        /// <summary>
        /// Does not invalidate; pair it with ResumeScreenUpdate, which triggers the repaint that
        /// shows the changed list.
        /// </summary>
        public void LockScreenUpdate()
        {
            m_LockedUpdate = true;
        }

        public void ResumeScreenUpdate()
        {
            m_LockedUpdate = false;
            this.Invalidate();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            this.DrawBackground(pe.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected void DrawBackground(Graphics g)
        {
            if (m_LockedUpdate)
                return;

            // Adding the offset is what draws the animation: the angle starts near the old
            // rotation and reaches m_RotateDegrees as timer_Tick shrinks the offset.
            double rotateRad = (animateValueDiff + m_RotateDegrees) * Math.PI / 180;
            // The shorter side is rounded down to a multiple of 6 and then 6 is taken off as a
            // margin, e.g. 400x300 gives 300 - 6 = 294. The font size scales with it: 294 / 40 + 1
            // = 8.35.
            int diameter = Math.Min(this.Width, this.Height) / 6 * 6 - 6;
            int centerX = this.Width / 2;
            int centerY = this.Height / 2;
            using Font font = new Font(FontName, (float)(diameter / 40.0 + 1));

            g.FillEllipse(BackGroundBrush, (this.Width - diameter) / 2, (this.Height - diameter) / 2, diameter, diameter);

            // Integer arithmetic leaves a small border inside the filled disk: 294 * 97 / 100 =
            // 285, / 9 = 31, / 2 = 15 px per ring, so radius = 135 for a 147 px disk.
            int ringStep = diameter * 97 / 100 / m_ElevStep / 2;
            int radius = m_ElevStep * ringStep;

            // center point
            ScalePen.DashStyle = DashStyle.Solid;
            // The style is reset here because the spoke drawing below leaves ScalePen dashed from
            // the previous paint.
            int dotRadius = ringStep / 10 + 1;
            g.DrawEllipse(ScalePen, this.Width / 2 - dotRadius, this.Height / 2 - dotRadius, dotRadius * 2, dotRadius * 2);
            g.FillEllipse(Brushes.Gray, this.Width / 2 - dotRadius, this.Height / 2 - dotRadius, dotRadius * 2, dotRadius * 2);

            // elevation rings
            for (int ring = 1; ring <= m_ElevStep; ring++)
            {
                int ringRadius = ring * ringStep;
                g.DrawEllipse(ScalePen, centerX - ringRadius, centerY - ringRadius, ringRadius * 2, ringRadius * 2);
            }

            // azimuth lines
            ScalePen.DashStyle = DashStyle.Dash;
            // Angles use sin for x and minus cos for y, so 0 points up and angles grow clockwise;
            // rotateRad turns the whole grid.
            double azimuthAngle = 2 * Math.PI / m_AzimuthStep;
            for (double line = 0; line < m_AzimuthStep; line++)
            {
                double angle = line * azimuthAngle + rotateRad;
                int endX = (int)(Math.Sin(angle) * radius + centerX);
                int endY = (int)(centerY - Math.Cos(angle) * radius);
                // Spoke 0 is the zero-azimuth direction, so only it gets NorthPen when
                // highlighting is on.
                if (line == 0 && m_HighlightNorth)
                    g.DrawLine(NorthPen, centerX, centerY, endX, endY);
                else
                    g.DrawLine(ScalePen, centerX, centerY, endX, endY);
            }

            float halfFontHeight = font.Height * 0.5f;

            if (m_ShowElevationMarkers)
            {
                // Half a spoke spacing, so the elevation labels sit between the first two spokes
                // clockwise rather than on a line.
                double labelAngle = Math.PI / m_AzimuthStep + rotateRad;
                for (int step = m_ElevStep - 1; step >= 0; step--)
                {
                    // Labels run inward from the edge: with 9 rings of 10 degrees, step 8 gives
                    // 80° one ring out and step 0 gives 0° on the outer ring.
                    int labelRadius = (m_ElevStep - step) * ringStep;
                    g.DrawString((m_ElevInterval * step).ToString() + "°", font, ScaleValBrush,
                        (float)(Math.Sin(labelAngle) * labelRadius + centerX),
                        (float)(centerY - (Math.Cos(labelAngle) * labelRadius + halfFontHeight)),
                        stringFormat);
                }
            }

            if (m_ShowAzimuthMarkers)
            {
                for (int marker = 0; marker < m_AzimuthStep; marker++)
                {
                    double angle = marker * (2 * Math.PI) / m_AzimuthStep + rotateRad;
                    int degrees = AzimuthInterval * marker;
                    string label;
                    // Multiples of 45 use compass letters, e.g. 90 gives DirectionString[2] = "E";
                    // others show degrees, e.g. 15°. The modulo keeps 360 and above inside the
                    // array.
                    if (degrees % 45 == 0)
                        label = DirectionString[(degrees / 45) % DirectionString.Length];
                    else
                        label = degrees.ToString() + "°";

                    g.DrawString(label, font, ScaleValBrush,
                        (float)(Math.Sin(angle) * radius + centerX),
                        (float)(centerY - (Math.Cos(angle) * radius + halfFontHeight)),
                        stringFormat);
                }
            }

            // sample satellites in the designer
            bool designSamples = false;
            // Walks up the parent chain, so sample markers appear while this control or any
            // container of it is open in a designer.
            for (Control control = this; control != null; control = control.Parent)
            {
                if (control.Site != null && control.Site.DesignMode)
                {
                    designSamples = true;
                    Data.Add(new SatellitePosData(1, 75, 78, true));
                    Data.Add(new SatellitePosData(4, 25, 28, true));
                    Data.Add(new SatellitePosData(5, 202, 40, true));
                    Data.Add(new SatellitePosData(6, 43, 38, true));
                    Data.Add(new SatellitePosData(9, 130, 48, true));
                    Data.Add(new SatellitePosData(19, 332, 55, true));
                    Data.Add(new SatellitePosData(23, 272, 44, true));
                    Data.Add(new SatellitePosData(3, 227, 22, false));
                    break;
                }
            }

            // Declared outside the loop and reassigned in the branches for ids of 2000 and above
            // before each use.
            int displayId = 0;
            foreach (SatellitePosData sat in Data)
            {
                double azimuth = sat.Azi * Math.PI / 180 + rotateRad;
                // Plots 90 degrees of elevation minus Elev, in rings, as a distance from the
                // centre, using integer arithmetic: Elev 45 with ringStep 15 and interval 10 gives
                // 45 * 15 / 10 = 67 px.
                double distance = (90 - sat.Elev) * ringStep / m_ElevInterval;
                // The offsets are truncated to whole pixels before the centre is added, so markers
                // land on integer positions.
                float x = (int)(Math.Sin(azimuth) * distance) + centerX;
                float y = centerY - (int)(Math.Cos(azimuth) * distance);
                // Half of halfFontHeight, so each marker's arms span half the font height and the
                // id label starts just below the marker centre.
                float half = halfFontHeight * 0.5f;

                if (sat.InUse)
                {
                    // Ids below 200 get an X marker with the plain colours; 200 to 1999 get a plus
                    // with the Bd styles; 2000 and above get a plus with the thicker Gl styles.
                    if (sat.svid < 200)
                    {
                        g.DrawLine(ActivePen, x + half, y + half, x - half, y - half);
                        g.DrawLine(ActivePen, x + half, y - half, x - half, y + half);
                        g.DrawString(sat.svid.ToString(), font, ActiveBrush, x, y + half);
                    }
                    else if (sat.svid < 2000)
                    {
                        // Ids above 1000 in this range are shown with 1000 taken off, e.g. 1012
                        // shows as 12, while 200 to 1000 show as they are.
                        uint id = sat.svid > 1000 ? sat.svid - 1000 : sat.svid;
                        g.DrawLine(ActiveBdPen, x - half, y, x + half, y);
                        g.DrawLine(ActiveBdPen, x, y + half, x, y - half);
                        g.DrawString(id.ToString(), font, ActiveBdBrush, x, y + half);
                    }
                    else
                    {
                        // Ids of 2000 and above use the third style, shown with 2000 subtracted;
                        // 2000 itself shows as 1000, as an inactive one does.
                        if (sat.svid > 2000)
                            displayId = (int)sat.svid - 2000;
                        else
                            displayId = (int)sat.svid - 1000;
                        g.DrawLine(ActiveGlPen, x - half, y, x + half, y);
                        g.DrawLine(ActiveGlPen, x, y + half, x, y - half);
                        g.DrawString(displayId.ToString(), font, ActiveGlBrush, x, y + half);
                    }
                }
                else
                {
                    if (sat.svid < 200)
                    {
                        g.DrawLine(InactivePen, x + half, y + half, x - half, y - half);
                        g.DrawLine(InactivePen, x + half, y - half, x - half, y + half);
                        g.DrawString(sat.svid.ToString(), font, InactiveBrush, x, y + half);
                    }
                    else if (sat.svid < 2000)
                    {
                        // Same id mapping as the active branch. The label uses the active brush,
                        // so only the line colour marks these entries as inactive.
                        uint id = sat.svid > 1000 ? sat.svid - 1000 : sat.svid;
                        g.DrawLine(InactiveBdPen, x - half, y, x + half, y);
                        g.DrawLine(InactiveBdPen, x, y + half, x, y - half);
                        g.DrawString(id.ToString(), font, ActiveBdBrush, x, y + half);
                    }
                    else
                    {
                        // Here svid is at least 2000, so 2000 itself takes the middle branch and
                        // shows as 1000.
                        if (sat.svid > 2000)
                            displayId = (int)sat.svid - 2000;
                        else if (sat.svid > 1000)
                            displayId = (int)sat.svid - 1000;
                        else
                            displayId = (int)sat.svid;
                        g.DrawLine(InactiveGlPen, x - half, y, x + half, y);
                        g.DrawLine(InactiveGlPen, x, y + half, x, y - half);
                        g.DrawString(displayId.ToString(), font, ActiveGlBrush, x, y + half);
                    }
                }
            }

            // Clearing empties the whole list, so in design mode the list is empty after every
            // paint, ready for the samples to be added again.
            if (designSamples)
                Data.Clear();
        }

        /// <summary>
        /// Every 50 ms the offset shrinks to 60% of itself. An offset of 20 passes through 12, 7.2,
        /// 4.32, 2.59, 1.56, 0.93 and 0.56 to 0.34, where it is set to zero and the timer stops
        /// after eight ticks.
        /// </summary>
        protected void timer_Tick(object sender, EventArgs e)
        {
            animateValueDiff = animateValueDiff*0.6;
            if (Math.Abs(animateValueDiff) < 0.5)
            {
                animateValueDiff = 0;
                animateTimer.Enabled = false;
            }
            // The final Invalidate after zeroing draws the plot exactly at m_RotateDegrees.
            Invalidate();
        }
		
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool b)
        {
            try
            {
                 if(b)
                {
                    // Managed resources are released only when disposing is true; the finally
                    // block makes base.Dispose run even if one of these Dispose calls throws.
                    foreach (IDisposable item in new IDisposable[] { animateTimer, stringFormat, ActivePen, InactivePen, ActiveBdPen, InactiveBdPen, ActiveGlPen, InactiveGlPen,
                        ActiveBrush, InactiveBrush, ActiveBdBrush, InactiveBdBrush, ActiveGlBrush, InactiveGlBrush, BackGroundBrush, ScalePen, ScaleValBrush, NorthPen })
                        item.Dispose();
                }
            }
            finally
            {
                base.Dispose(b);
            }
        }
    }
}
