/*
 * A Windows Forms control that plots named series of latitude, longitude and height points: a
 * ringed map with a crosshair in a square area on the left, and a vertical height strip on the
 * right. Each series is a DevData record in Data with its own point list, running min, max and
 * average statistics, and three pens. Public methods find a series by name with a linear scan,
 * change it, and call Invalidate. OnPaint then picks a center point, works out the latitude,
 * longitude and height spans shown, and projects every visible point into both areas. The control
 * owns all pens and disposes them when a series is removed and in Dispose.
 */
namespace CustomControls {
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// A series must first be created with AddSeries before SeriesAddPoints can add to it. Every
    /// per-name method returns false for a name that was never added.
    /// </summary>
    public class PositionMap : Control {
        /// <summary>
        /// Chooses how OnPaint finds the map center. Average is the mean of the series averages,
        /// weighted by point count. Latest is the plain mean of each visible series' last point.
        /// Fixed uses the CenterLatitude, CenterLongitude and CenterHeight properties.
        /// </summary>
        public enum CenterPosition {
            Fixed = 2,
            Latest = 1,
            Average = 0,
        }
        /// <summary>
        /// Auto sizes the view to the bounding box of all visible points. Fixed converts
        /// HorizontalRange and HeightRange from meters into spans around the center.
        /// </summary>
        public enum ViewRange {
            Fixed = 1,
            Auto = 0,
        }
        /// <summary>
        /// Coordinates are in degrees and the height is in meters. SeriesAddPoints stores the
        /// passed instance itself in the series list.
        /// </summary>
        public class Position {
            public double Latitude;
            public double Longitude;
            public double Height;
        }
        /// <summary>
        /// Running statistics that SeriesAddPoints updates one point at a time. The min, max and
        /// average fields mean something only while NodeCount is above zero.
        /// </summary>
        class StatisticInfo {
            public int NodeCount;
            public double LatMin;
            public double LatMax;
            public double LatAvg;
            public double LonMax;
            public double LonMin;
            public double LonAvg;
            public double HeightMax;
            public double HeightMin;
            public double HeightAvg;
        }
        /// <summary>
        /// Per-series state. The pens are created in AddSeries and released through DisposePens.
        /// </summary>
        class DevData {
            public string DevName;
            /// <summary>
            /// Holds Position objects in arrival order, so the last entry is the latest point that
            /// OnPaint highlights in red.
            /// </summary>
            public ArrayList Nodes;
            public StatisticInfo Stat;
            /// <summary>
            /// Hidden series are skipped in every center, range and drawing step of OnPaint, but
            /// they still keep their points.
            /// </summary>
            public bool Visible;
            /// <summary>
            /// Turns on this series' own average lines, separate from the control-wide ShowAverage.
            /// </summary>
            public bool ShowAverage;
            public Pen NodePen;
            public Pen HeightPen;
            public Pen AveragePen;
            /// <summary>Releases the three pens the series owns.</summary>
            public void DisposePens() {
                NodePen.Dispose();
                HeightPen.Dispose();
                AveragePen.Dispose();
            }
        }
        /// <summary>
        /// DevData entries in the order AddSeries created them. This order sets the left-to-right
        /// order of the columns in the height strip.
        /// </summary>
        ArrayList Data;
        CenterPosition m_CenterPosition;
        double m_CenterLatitude;
        double m_CenterLongitude;
        double m_CenterHeight;
        ViewRange m_ViewRange;
        double m_ViewRangeVal;
        double m_HeightRangeVal;
        bool m_ShowAverage;
        SolidBrush BackGroundBrush;
        Pen MarkerLine;
        Pen MarkerValue;
        Pen AverageLine;
        /// <summary>
        /// Caps how many points of one series are drawn per paint. For example, 60000 points give a
        /// step of 60000/28800+1 = 3, so about 20000 are drawn.
        /// </summary>
        static int MaximumPaintNode = 28800;
        public PositionMap() {
            try {
                // Painting goes to an off-screen buffer first, so a repaint on every added point
                // does not flicker.
                DoubleBuffered = true;

                Data = new ArrayList();
                m_CenterPosition = CenterPosition.Average;
                m_CenterLatitude = 0;
                m_CenterLongitude = 0;
                // The height center and both ranges are in meters. They are only used when
                // CenterAt or Range is Fixed.
                m_CenterHeight = 50;
                m_ViewRange = ViewRange.Auto;
                m_ViewRangeVal = 1000;
                m_HeightRangeVal = 50;
                m_ShowAverage = false;

                Color c = Color.Black;
                BackGroundBrush = new System.Drawing.SolidBrush(c);
                c = Color.LightGray;
                MarkerLine = new Pen(c);
                c = Color.Lime;
                MarkerValue = new Pen(c);
                // Width-2 yellow pen for the overall average lines. Its dash pattern 4, 3, 1, 3
                // scales with the pen width, which gives a dash-dot line.
                AverageLine = new Pen(Color.Yellow, 2);
                AverageLine.DashStyle = DashStyle.Dash;
                float[] floatArray1 = new float[4];
                floatArray1[0] = 4F;
                floatArray1[1] = 3F;
                floatArray1[2] = 1F;
                floatArray1[3] = 3F;
                AverageLine.DashPattern = floatArray1;
            }
            catch {
                Dispose();
                throw;
            }
        }
        /// <summary>
        /// Each map property setter only stores the value and calls Invalidate, so the change shows
        /// on the next paint. No setter checks its value.
        /// </summary>
        [System.ComponentModel.Description("Center Position Type")]
        [System.ComponentModel.Category("Map")]
        public CenterPosition CenterAt {
            get {
                return m_CenterPosition;
            }
            set {
                m_CenterPosition = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Description("Center Latitude")]
        [System.ComponentModel.Category("Map")]
        public double CenterLatitude {
            get {
                return m_CenterLatitude;
            }
            set {
                m_CenterLatitude = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Description("Center Longitude")]
        [System.ComponentModel.Category("Map")]
        public double CenterLongitude {
            get {
                return m_CenterLongitude;
            }
            set {
                m_CenterLongitude = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Description("Center Height")]
        [System.ComponentModel.Category("Map")]
        public double CenterHeight {
            get {
                return m_CenterHeight;
            }
            set {
                m_CenterHeight = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Description("ViewRange")]
        [System.ComponentModel.Category("Map")]
        public ViewRange Range {
            get {
                return m_ViewRange;
            }
            set {
                m_ViewRange = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Used only when Range is Fixed. OnPaint turns it into latitude and longitude spans at the
        /// center latitude.
        /// </summary>
        [System.ComponentModel.Description("Horizontal range in meters")]
        [System.ComponentModel.Category("Map")]
        public double HorizontalRange {
            get {
                return m_ViewRangeVal;
            }
            set {
                m_ViewRangeVal = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Used only when Range is Fixed. It is the height shown above and below the center height.
        /// </summary>
        [System.ComponentModel.Description("Height range in meters")]
        [System.ComponentModel.Category("Map")]
        public double HeightRange {
            get {
                return m_HeightRangeVal;
            }
            set {
                m_HeightRangeVal = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Draws the control-wide average lines on the map and in the height strip. While this is
        /// on, OnPaint also computes the weighted average, even when CenterAt is not Average.
        /// </summary>
        [System.ComponentModel.Description("Indicate average values")]
        [System.ComponentModel.Category("Map")]
        public bool ShowAverage {
            // The MarshalAs attributes only set the interop form of the bool as one byte. They do
            // not change how managed callers use the property.
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_ShowAverage;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                m_ShowAverage = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Great-circle distance in meters between two points given in degrees, using the spherical
        /// law of cosines. OnPaint uses it to measure how many meters each span covers.
        /// </summary>
        double CalDistance(double Latitude1, double Longitude1, double Latitude2, double Longitude2) {
            const double Deg2Rad = Math.PI / 180.0;
            const double Rad2Deg = 180 / Math.PI;

            double lat1 = Latitude1 * Deg2Rad;
            double lat2 = Latitude2;
            lat2 *= Deg2Rad;
            double cos1 = Math.Cos(lat1);
            double cos2 = Math.Cos(lat2);
            double cosProduct = cos1 * cos2;
            Longitude1 -= Longitude2;
            Longitude1 *= Deg2Rad;

            double angle = Math.Cos(Longitude1);
            double cosTerm = angle * cosProduct;
            double sin1 = Math.Sin(lat1);
            cosProduct = Math.Sin(lat2);
            // Here angle is the cosine of the central angle: sin lat1·sin lat2 + cos lat1·cos
            // lat2·cos Δlon.
            angle = sin1 * cosProduct + cosTerm;

            // Rounding can push the cosine slightly above 1 for identical points. Acos would then
            // return NaN instead of zero.
            if(angle > 1) {
                angle = 1;
            }

            angle = Math.Acos(angle);
            // Turns the degrees of arc into meters: ×60 ×1.1515 gives statute miles, ×1.609344
            // gives km, and ×1000 gives meters. One degree comes to about 111190 m.
            angle *= Rad2Deg;
            angle *= 60.0;
            angle *= 1.1515;
            angle *= 1.609344;
            angle *= 1000.0;
            return angle;
        }
        /// <summary>
        /// Turns a distance in meters into a latitude span in degrees, using the reverse of the
        /// unit chain in CalDistance.
        /// </summary>
        double CalLatitudeSpan(double Latitude, double DistanceInMeter) {
            const double Deg2Rad = Math.PI / 180.0;
            const double Rad2Deg = 180.0 / Math.PI;

            Latitude *= Deg2Rad;
            DistanceInMeter /= 1.609344;
            DistanceInMeter /= 1000;
            DistanceInMeter /= 60;
            DistanceInMeter /= 1.1515;
            DistanceInMeter *= Deg2Rad;
            DistanceInMeter = Math.Cos(DistanceInMeter);
            double sinLat = Math.Sin(Latitude);
            double cosLat = Math.Cos(Latitude);
            // For latitudes in −90°..90°, Acos(sin lat) equals 90° − lat. For distances up to 180°
            // of arc, Asin(cos d) equals 90° − d.
            double colatitude = Math.Acos(sinLat);
            double span = Math.Asin(DistanceInMeter);
            span -= colatitude;
            // Because of those identities the latitude cancels out, so the result is just the arc
            // d in degrees, up to rounding. For example, 1000 m gives about 0.009°.
            span = Math.Abs(span - Latitude);
            return span * Rad2Deg;
        }
        /// <summary>
        /// Turns a distance in meters into a longitude span in degrees along the given latitude. It
        /// solves the law of cosines for two points of equal latitude: cos Δlon = (cos d − sin²lat)
        /// / cos²lat.
        /// </summary>
        double CalLongitudeSpan(double Latitude, double DistanceInMeter) {
            const double Deg2Rad = Math.PI / 180.0;
            const double Rad2Deg = 180.0 / Math.PI;

            Latitude *= Deg2Rad;
            double value = DistanceInMeter;
            double factor = 1.609344;
            value /= factor;
            value /= 1000;
            value /= 60;
            value /= 1.1515;
            DistanceInMeter = value * Deg2Rad;

            value = Math.Cos(DistanceInMeter);
            DistanceInMeter = Math.Sin(Latitude);
            factor = Math.Pow(DistanceInMeter, 2);
            DistanceInMeter = value - factor;
            value = Math.Cos(Latitude);
            factor = Math.Pow(value, 2);
            // For small distances this comes to about d / cos lat. At 60° the longitude span is
            // about twice the latitude span for the same meters.
            factor = DistanceInMeter / factor;
            factor = Math.Acos(factor);
            factor *= Rad2Deg;
            return factor;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddSeries(String Name, Color color) {
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    if(((DevData)o).DevName == Name) {
                        return false;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            DevData dd = new DevData();
            dd.DevName = Name;
            dd.Nodes = new ArrayList();
            dd.Stat = new StatisticInfo();
            dd.Stat.NodeCount = 0;
            dd.Stat.LatAvg = dd.Stat.LatMax = dd.Stat.LatMin = 0;
            dd.Stat.LonAvg = dd.Stat.LonMax = dd.Stat.LonMin = 0;
            dd.Stat.HeightAvg = dd.Stat.HeightMax = dd.Stat.HeightMin = 0;
            dd.Visible = true;
            dd.ShowAverage = false;
            // The node pen uses the color's RGB with full opacity, whatever alpha the caller
            // passed.
            Color nodeColor = Color.FromArgb((int)color.R, (int)color.G, (int)color.B);
            Pen nodePen = new Pen(nodeColor, 1);
            dd.NodePen = nodePen;
            // Height lines use alpha 40 of 255, so the many overlapping lines in a column blend
            // into a density shade.
            Color heightColor = Color.FromArgb(40, (int)color.R, (int)color.G, (int)color.B);
            Pen heightPen = new Pen(heightColor, 1);
            dd.HeightPen = heightPen;
            // The average pen is the color lightened by 80 per channel and capped at 255. For
            // example, (200, 50, 0) becomes (255, 130, 80).
            int red = Math.Min(255, color.R + 80);
            int green = Math.Min(255, color.G + 80);
            int blue = Math.Min(255, color.B + 80);
            Pen averagePen = new Pen(Color.FromArgb(red, green, blue), 2);
            dd.AveragePen = averagePen;
            averagePen.DashStyle = DashStyle.Dash;
            float[] floatArray1 = new float[2];
            floatArray1[0] = 3F;
            floatArray1[1] = 3F;
            dd.AveragePen.DashPattern = floatArray1;
            // No Invalidate here, because a new series has no points to draw.
            Data.Add(dd);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveSeries(String Name) {
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData dd = (DevData)o;
                    if(dd.DevName == Name) {
                        dd.DisposePens();
                        // Removing from Data while enumerating it works only because the method
                        // returns right away and never calls MoveNext again.
                        Data.Remove(dd);
                        Invalidate();
                        bool result = true;
                        return result;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            return false;
        }
        /// <summary>
        /// Disposes every series' pens before clearing the list. Dispose also uses this.
        /// </summary>
        public void RemoveAllSeries() {
            foreach(DevData dd in Data) {
                dd.DisposePens();
            }
            Data.Clear();
            Invalidate();
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SeriesAddPoints(string Name, Position position) {
            // Bounds are inclusive: ±90 latitude and ±180 longitude are accepted. Height is not
            // checked.
            if(position.Latitude < -90.0 ||
               position.Latitude > 90.0 ||
               position.Longitude < -180.0 ||
               position.Longitude > 180.0) {
                return false;
            }
            DevData dd = null;
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData item = (DevData)o;
                    if(item.DevName == Name) {
                        dd = item;
                        break;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            if(dd == null) {
                return false;
            }
            // The caller's Position object is stored as is. Changing it later moves the drawn
            // point but does not update the statistics.
            dd.Nodes.Add(position);
            StatisticInfo stat = dd.Stat;
            int count = stat.NodeCount;
            // With count 0, the first point seeds min and max, whatever earlier values remain from
            // before a clear.
            if(count == 0 || position.Latitude < stat.LatMin) {
                stat.LatMin = position.Latitude;
            }
            if(count == 0 || position.Latitude > stat.LatMax) {
                stat.LatMax = position.Latitude;
            }
            double previousCount = count;
            int newCount = count + 1;
            double newCountValue = (double)newCount;
            // Running mean: new average = (old average × n + x) / (n + 1). For example, an average
            // of 10 over 2 points plus 16 gives (20 + 16) / 3 = 12. With n = 0 it is just x.
            stat.LatAvg = (stat.LatAvg * previousCount + position.Latitude) / newCountValue;
            if(count == 0 || position.Longitude < stat.LonMin) {
                stat.LonMin = position.Longitude;
            }
            if(count == 0 || position.Longitude > stat.LonMax) {
                stat.LonMax = position.Longitude;
            }
            stat.LonAvg = (stat.LonAvg * previousCount + position.Longitude) / newCountValue;
            if(count == 0 || position.Height < stat.HeightMin) {
                stat.HeightMin = position.Height;
            }
            if(count == 0 || position.Height > stat.HeightMax) {
                stat.HeightMax = position.Height;
            }
            stat.HeightAvg = (stat.HeightAvg * previousCount + position.Height) / newCountValue;
            stat.NodeCount = newCount;
            // Adding to a hidden series does not repaint.
            if(dd.Visible) {
                Invalidate();
            }
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ClearSeriesData(string Name) {
            DevData dd = null;
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData item = (DevData)o;
                    if(item.DevName == Name) {
                        dd = item;
                        break;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            if(dd == null) {
                return false;
            }
            dd.Nodes.Clear();
            // Only the count is reset. The stale min, max and average are overwritten on the next
            // add, because each update checks count == 0 and weights the old average by zero.
            dd.Stat.NodeCount = 0;
            Invalidate();
            return true;
        }
        /// <summary>
        /// Same reset as ClearSeriesData for every series, with a single Invalidate at the end.
        /// </summary>
        public void ClearAllSeriesData() {
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData dd = (DevData)o;
                    dd.Nodes.Clear();
                    dd.Stat.NodeCount = 0;
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            Invalidate();
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetSeriesVisible(string Name) {
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData dd = (DevData)o;
                    if(dd.DevName == Name) {
                        bool result = dd.Visible;
                        return result;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            return false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetSeriesVisible(string Name, [MarshalAs(UnmanagedType.U1)] bool Visible) {
            DevData dd = null;
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData item = (DevData)o;
                    if(item.DevName == Name) {
                        dd = item;
                        break;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            if(dd == null) {
                return false;
            }
            dd.Visible = Visible;
            Invalidate();
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetSeriesShowAverage(string Name) {
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData dd = (DevData)o;
                    if(dd.DevName == Name) {
                        bool result = dd.ShowAverage;
                        return result;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            return false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetSeriesShowAverage(string Name, [MarshalAs(UnmanagedType.U1)] bool Show) {
            DevData dd = null;
            IEnumerator enumerator = Data.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    object o = enumerator.Current;
                    DevData item = (DevData)o;
                    if(item.DevName == Name) {
                        dd = item;
                        break;
                    }
                }
            }
            finally {
                IDisposable disposable = enumerator as System.IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
            if(dd == null) {
                return false;
            }
            dd.ShowAverage = Show;
            Invalidate();
            return true;
        }
        /// <summary>
        /// Fills the whole control with the background brush color instead of the default
        /// background painting.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pe) {
            Color c = BackGroundBrush.Color;
            pe.Graphics.Clear(c);
        }
        /// <summary>
        /// Draws the grid, then finds the center, then the spans, then the labels, then the points.
        /// Each of the first three stages can return early when there is nothing visible, which
        /// leaves only the grid or the grid and the center text.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe) {
            Graphics graph = pe.Graphics;
            // The map square is 80% of the control width, capped at its height. For a 500×300
            // control, width is 300, the center is at (150, 150), mapRadius is 127 and the
            // diameter is 254.
            int width = Math.Min((Width << 3) / 10, Height);
            int centerX = width / 2;
            int centerY = Height / 2;
            int mapRadius = Math.Min(centerX, centerY) * 85 / 100;
            int mapDiameter = mapRadius << 1;
            using StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            using Font font = new Font("Microsoft Sans Serif", (float)((float)width / 40.0 + 1.0));
            // The ring step is one eighth of the diameter. With diameter 254, the step is 31 and
            // the four rings have diameters 62, 124, 186 and 248, so the outer ring sits a little
            // inside mapRadius.
            int ringStep = mapDiameter / 4 / 2;
            MarkerLine.DashStyle = DashStyle.Solid;
            int ringLeft = centerX - ringStep;
            int ringSize = ringStep * 2;
            // The offset keeps the top of each ring at centerY minus its radius while ringLeft
            // shrinks, so all rings share the map center.
            int ringOffset = (centerY - ringStep) - ringLeft;
            for(uint i = 4; i > 0; i--) {
                graph.DrawEllipse(MarkerLine, ringLeft, ringOffset + ringLeft, ringSize, ringSize);
                ringLeft -= ringStep;
                ringSize += ringStep * 2;
            }
            // MarkerLine is shared, so its dash style is switched to draw the crosshair and then
            // set back to solid for the height strip rectangle.
            MarkerLine.DashStyle = DashStyle.Dash;
            int halfWidth = width >> 1;
            graph.DrawLine(MarkerLine, centerX - halfWidth, centerY, centerX + halfWidth, centerY);
            graph.DrawLine(MarkerLine, centerX, centerY - halfWidth, centerX, centerY + halfWidth);
            MarkerLine.DashStyle = DashStyle.Solid;
            // The height strip takes 60% of the width left over after the map, plus a gap of 40%
            // of its own width. At 500×300 it is 120 px wide and 270 px high, starts at x = 348,
            // and has its top at y = 15.
            int valueWidth = (Width - width) * 6 / 10;
            int valueHeight = Height * 9 / 10;
            int valueDist = (valueWidth << 2) / 10 + width;
            int valueLeft = valueDist;
            int valueTop = (Height - valueHeight) >> 1;
            graph.DrawRectangle(MarkerLine, valueLeft, valueTop, valueWidth, valueHeight);
            double lat;
            double Lat = 0;
            double lon;
            double Lon = 0;
            double Alt = 0, Height1;
            // Weighted mean of the series averages over the visible series. Each average is scaled
            // by its point count. For example, latitude averages 10 over 1 point and 20 over 3
            // points give (10 + 60) / 4 = 17.5.
            if(m_ShowAverage || m_CenterPosition == CenterPosition.Average) {
                Alt = 0;
                Lon = 0;
                Lat = 0;
                int data_cnt = 0;
                foreach(object o in Data) {
                    DevData dev = (DevData)o;
                    if(dev.Visible == false) {
                        continue;
                    }
                    int cnt;
                    cnt = dev.Stat.NodeCount;
                    if(cnt != 0) {
                        data_cnt += cnt;
                        double lat1, lon1, alt;
                        lat1 = dev.Stat.LatAvg;
                        lon1 = dev.Stat.LonAvg;
                        alt = dev.Stat.HeightAvg;
                        lat1 *= (double)cnt;
                        lon1 *= (double)cnt;
                        alt *= (double)cnt;
                        Lat += lat1;
                        Lon += lon1;
                        Alt += alt;
                    }
                }
                // While ShowAverage is on, this also stops an empty map even when the center is
                // Latest or Fixed.
                if(data_cnt == 0) {
                    return;
                }
                Lat /= data_cnt;
                Lon /= data_cnt;
                Alt /= data_cnt;
            }
            switch(m_CenterPosition) {
                case CenterPosition.Average:
                lat = Lat;
                lon = Lon;
                Height1 = Alt;
                break;
                // Unweighted mean of the last point of each visible series, so a series with many
                // points counts the same as one with a single point.
                case CenterPosition.Latest:
                lat = 0;
                lon = 0;
                Height1 = 0;
                int dev_cnt = 0;
                foreach(object o in Data) {
                    DevData dev = (DevData)o;
                    if(dev.Visible) {
                        if(dev.Nodes.Count != 0) {
                            Position pos = (Position)(dev.Nodes[dev.Nodes.Count - 1]);
                            lat += pos.Latitude;
                            lon += pos.Longitude;
                            Height1 += pos.Height;
                            dev_cnt++;
                        }
                    }
                }
                // As for the average, with no visible points painting stops after the grid.
                if(dev_cnt == 0) {
                    return;
                }
                double devCount = dev_cnt;
                lat /= devCount;
                lon /= devCount;
                Height1 /= devCount;
                break;
                // Fixed center: the property values are used as they are, even with no points.
                default:
                lat = m_CenterLatitude;
                lon = m_CenterLongitude;
                Height1 = m_CenterHeight;
                break;
            }
            {
                // Shows the center as latitude, longitude rounded to 6 decimals in the top-left
                // corner, formatted in the current culture.
                double roundedLon = Math.Round(lon, 6);
                double roundedLat = Math.Round(lat, 6);
                string str = roundedLat.ToString() + ", " + roundedLon.ToString();
                graph.DrawString(str, font, MarkerValue.Brush, 0, 0);
            }
            double latSpan, lonSpan, heightSpan;
            // The auto range combines the stored min and max of each visible series into one
            // bounding box. It does not go through the points again.
            if(m_ViewRange == ViewRange.Auto) {
                double data_count, latMax, latMin, lonMax, lonMin, heightMax, heightMin;
                latMax = Double.MinValue;
                latMin = Double.MaxValue;
                lonMax = Double.MinValue;
                lonMin = Double.MaxValue;
                heightMax = Double.MinValue;
                heightMin = Double.MaxValue;
                data_count = 0;
                foreach(object o in Data) {
                    DevData dev = (DevData)o;
                    if(dev.Visible && dev.Nodes.Count != 0) {
                        StatisticInfo stat = dev.Stat;
                        data_count += stat.NodeCount;
                        if(stat.LatMax > latMax) {
                            latMax = stat.LatMax;
                        }
                        if(stat.LatMin < latMin) {
                            latMin = stat.LatMin;
                        }
                        if(stat.LonMax > lonMax) {
                            lonMax = stat.LonMax;
                        }
                        if(stat.LonMin < lonMin) {
                            lonMin = stat.LonMin;
                        }
                        if(stat.HeightMax > heightMax) {
                            heightMax = stat.HeightMax;
                        }
                        if(stat.HeightMin < heightMin) {
                            heightMin = stat.HeightMin;
                        }
                    }
                }
                // Reached with no points only when the center is Fixed and ShowAverage is off. In
                // that case the center text is the last thing drawn.
                if(data_count == 0) {
                    return;
                }
                // Each span is the larger distance from the center to either edge of the box, so
                // every point fits when the center is off the middle.
                latSpan = Math.Max(Math.Abs(latMax - lat), Math.Abs(lat - latMin));
                lonSpan = Math.Max(Math.Abs(lonMax - lon), Math.Abs(lon - lonMin));
                // With an Average center, the height is recentered on the middle of the box, with
                // 2 m of margin. For example, heights 100..120 give a center of 110 and a span of
                // 12.
                if(m_CenterPosition == CenterPosition.Average) {
                    Height1 = (heightMin + heightMax) * 0.5;
                    heightSpan = (heightMax - heightMin) * 0.5 + 2;
                }
                else {
                    heightSpan = Math.Max(Math.Abs(heightMax - Height1), Math.Abs(Height1 - heightMin));
                }
                // The small extra keeps a span from being zero when there is a single point, which
                // would divide by zero in the projection. It also lets the strict < tests below
                // include points that lie exactly on the box edge.
                latSpan += 1e-6;
                lonSpan += 1e-6;
                heightSpan += 1e-6;
            }
            else {
                // The fixed range turns the meter values into degree spans at the center latitude.
                latSpan = CalLatitudeSpan(lat, m_ViewRangeVal);
                lonSpan = CalLongitudeSpan(lat, m_ViewRangeVal);
                heightSpan = m_HeightRangeVal;
            }
            double latMax1, lonMax1, dist1, dist2;
            latMax1 = latSpan + lat;
            lonMax1 = lonSpan + lon;
            // If the north edge would pass the pole, the south edge is measured instead. A
            // longitude past 180 is wrapped by −360.
            if(latMax1 > 90) {
                latMax1 = lat - latSpan;
            }
            if(lonMax1 > 180) {
                lonMax1 = lonMax1 - 360;
            }
            // dist1 and dist2 are how many meters the latitude span and the longitude span cover
            // from the center.
            dist1 = CalDistance(lat, lon, latMax1, lon);
            dist2 = CalDistance(lat, lon, lat, lonMax1);
            // The axis that covers fewer meters is widened to match the other one, so north-south
            // and east-west share one meters-per-pixel scale on the round map.
            if(dist1 > dist2) {
                double dist3;
                // dist3 measures the distance to the longitude with its sign flipped. When that is
                // shorter than dist1, the longitude span for dist3 is scaled up by dist1/dist3.
                dist3 = CalDistance(lat, lon, lat, lonMax1 * -1);
                if(dist3 < dist1) {
                    lonSpan = CalLongitudeSpan(lat, dist3) / dist3 * dist1;
                }
                else {
                    lonSpan = CalLongitudeSpan(lat, dist1);
                }
            }
            else if(dist1 < dist2) {
                latSpan = CalLatitudeSpan(lat, dist2);
            }
            // The ring labels show half the larger distance, rounded to 0.1 m, at half the radius,
            // and the full distance at the map edge.
            double distMax = Math.Max(dist1, dist2), dist = Math.Round(distMax * 0.5, 1);
            int heightTop, heightBottom;
            // The height limits are rounded outward to whole meters, so the labels are integers
            // and the strip covers the full span.
            heightBottom = (int)Math.Floor(Height1 - heightSpan);
            heightTop = (int)Math.Ceiling(heightSpan + Height1);
            double heightDist = (double)heightTop - (double)heightBottom;
            double distLabel;
            distLabel = dist;
            // The distance labels are centered on the crosshair's horizontal line, at half the
            // radius and at the full radius right of the center.
            graph.DrawString(distLabel.ToString() + "m", font, MarkerValue.Brush, (float)(mapRadius / 2 + centerX), (float)centerY, format);
            distLabel = dist * 2;
            graph.DrawString(distLabel.ToString() + "m", font, MarkerValue.Brush, (float)(mapRadius + centerX), (float)centerY, format);
            int heightLabel;
            heightLabel = heightBottom;
            float labelLeft = valueLeft;
            // The height labels are centered on the strip's left edge, below and above the
            // rectangle.
            graph.DrawString(heightLabel.ToString() + "m", font, MarkerValue.Brush, labelLeft, (float)(valueTop + valueHeight), format);
            heightLabel = heightTop;
            graph.DrawString(heightLabel.ToString() + "m", font, MarkerValue.Brush, labelLeft, (float)(valueTop - font.Height), format);
            const int radius = 1;
            const int big_radius = 2;
            // Counts the visible series that have points, which sets how many columns the height
            // strip is split into.
            int dev_count = 0;
            foreach(object o in Data) {
                DevData dev = (DevData)o;
                if((dev.Nodes.Count > 0 && dev.Visible)) {
                    dev_count++;
                }
            }
            if(dev_count != 0) {
                int dX = 0;
                // Each drawn series gets an equal column. For example, 120 px shared by 3 series
                // gives 40 px each. dX advances only for drawn series, so the columns have no
                // gaps.
                int nodeCount = valueWidth / dev_count;
                IEnumerator enumerator = Data.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        DevData dev = (DevData)(enumerator.Current);
                        if(dev.Nodes.Count != 0) {
                            if(dev.Visible) {
                                int j = 0, paintStep;
                                int X1, X2;
                                X1 = dX + valueDist;
                                X2 = nodeCount + X1 - 1;
                                paintStep = 1;
                                // The step only thins out the points drawn, and it only does so
                                // above the cap.
                                if(dev.Nodes.Count > MaximumPaintNode) {
                                    paintStep = dev.Nodes.Count / MaximumPaintNode + 1;
                                }
                                // The loop stops before the last point, which the block after it
                                // draws highlighted.
                                for(j = 0; j < dev.Nodes.Count - 1; j += paintStep) {
                                    Position pos;
                                    pos = (Position)(dev.Nodes[j]);
                                    double dLat = pos.Latitude - lat;
                                    double dLon = pos.Longitude - lon;
                                    if(Math.Abs(dLat) < latSpan && Math.Abs(dLon) < lonSpan) {
                                        int x, y, r;
                                        r = mapRadius;
                                        // Offsets are scaled so that one span reaches mapRadius. y
                                        // is negated because screen y grows downward, so north is
                                        // up. Points outside a span are skipped, not clipped.
                                        x = (int)((dLon / lonSpan) * r);
                                        y = -(int)((dLat / latSpan) * r);
                                        graph.DrawEllipse(dev.NodePen, x - radius + centerX, y - radius + centerY, radius * 2, radius * 2);
                                    }
                                    if(pos.Height > heightBottom && pos.Height < heightTop) {
                                        // Height is placed by its fraction of the strip. For
                                        // example, bottom 98, top 122 and height 110 give 12/24 ×
                                        // 270 = 135 px above the bottom edge.
                                        int curHeight = (int)(((pos.Height - heightBottom) / heightDist) * valueHeight);
                                        graph.DrawLine(dev.HeightPen, X1, valueTop + (valueHeight - curHeight), X2, valueTop + (valueHeight - curHeight));
                                    }
                                }
                                {
                                    Position pos = (Position)(dev.Nodes[dev.Nodes.Count - 1]);
                                    double dLat = pos.Latitude - lat;
                                    double dLon = pos.Longitude - lon;
                                    if(Math.Abs(dLat) < latSpan && Math.Abs(dLon) < lonSpan) {
                                        int x, y, r;
                                        r = mapRadius;
                                        x = (int)(((pos.Longitude - lon) / lonSpan) * r);
                                        y = -(int)(((pos.Latitude - lat) / latSpan) * r);
                                        // The latest point is a larger circle in the shared system
                                        // red pen, which must not be disposed.
                                        graph.DrawEllipse(Pens.Red, x - big_radius + centerX, y - big_radius + centerY, big_radius * 2, big_radius * 2);
                                    }
                                    if(pos.Height > heightBottom && pos.Height < heightTop) {
                                        int curHeight = (int)(((pos.Height - heightBottom) / heightDist) * valueHeight), drawHeight;
                                        drawHeight = valueTop + (valueHeight - curHeight);
                                        graph.DrawLine(Pens.Red, X1, drawHeight, X2, drawHeight);
                                        double value = Math.Round(pos.Height, 1);
                                        // The latest height is also written, rounded to 0.1 m,
                                        // centered in the series' column.
                                        graph.DrawString(value.ToString(), font, (Pens.Orange).Brush, (X2 + X1) * 0.5f, (float)(drawHeight - font.Height / 2), format);
                                    }
                                }
                                // Per-series averages: a horizontal line at the average latitude
                                // and a vertical line at the average longitude, each across the
                                // full map diameter, plus a line in the series' own column.
                                if(dev.ShowAverage) {
                                    {
                                        StatisticInfo stat = dev.Stat;
                                        double dLat = stat.LatAvg - lat;
                                        double dLon = stat.LonAvg - lon;
                                        if(Math.Abs(dLat) < latSpan) {
                                            int x, r;
                                            r = mapRadius;
                                            x = -(int)((dLat / latSpan) * r);
                                            graph.DrawLine(dev.AveragePen, centerX + mapRadius, centerY + x, centerX - mapRadius, centerY + x);
                                        }
                                        if(Math.Abs(dLon) < lonSpan) {
                                            int x, r;
                                            r = mapRadius;
                                            x = (int)((dLon / lonSpan) * r);
                                            graph.DrawLine(dev.AveragePen, centerX + x, mapRadius + centerY, centerX + x, centerY - mapRadius);
                                        }
                                    }
                                    {
                                        StatisticInfo stat = dev.Stat;
                                        if(stat.HeightAvg > heightBottom && stat.HeightAvg < heightTop) {
                                            int curHeight = (int)(((stat.HeightAvg - heightBottom) / heightDist) * valueHeight);
                                            graph.DrawLine(dev.AveragePen, X1, valueTop + (valueHeight - curHeight), X2, valueTop + (valueHeight - curHeight));
                                        }
                                    }
                                }
                                dX += nodeCount;
                            }
                        }
                    }
                }
                finally {
                    IDisposable disposable = enumerator as System.IDisposable;
                    if(disposable != null) {
                        disposable.Dispose();
                    }
                }
                // Lat, Lon and Alt are still the weighted means from the first stage, which always
                // ran because ShowAverage is on.
                if(m_ShowAverage) {
                    double dLat = Lat - lat;
                    double dLon = Lon - lon;
                    if(Math.Abs(dLat) < latSpan) {
                        int x;
                        x = -(int)((dLat / latSpan) * mapRadius);
                        graph.DrawLine(AverageLine, mapRadius + centerX, centerY + x, centerX - mapRadius, centerY + x);
                    }
                    if(Math.Abs(dLon) < lonSpan) {
                        int x;
                        x = (int)((dLon / lonSpan) * mapRadius);
                        graph.DrawLine(AverageLine, centerX + x, mapRadius + centerY, centerX + x, centerY - mapRadius);
                    }
                    if(Alt > heightBottom && Alt < heightTop) {
                        int curHeight, y;
                        curHeight = (int)(((Alt - heightBottom) / heightDist) * valueHeight);
                        y = valueTop + (valueHeight - curHeight);
                        // The overall height average crosses every column and extends 5 px beyond
                        // each side of the strip.
                        graph.DrawLine(AverageLine, valueLeft - 5, y, valueWidth + valueLeft + 5, y);
                    }
                }
            }
        }
        /// <summary>
        /// The whole layout depends on the control's size, so any resize forces a full repaint.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            Invalidate();
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing) {
            try {
                if(bDisposing) {
                    RemoveAllSeries();
                    // The constructor disposes when it fails, perhaps before these exist.
                    BackGroundBrush?.Dispose();
                    MarkerLine?.Dispose();
                    MarkerValue?.Dispose();
                    AverageLine?.Dispose();
                }
            }
            finally {
                // The base class cleanup runs in finally, so it still happens if releasing a pen
                // throws.
                base.Dispose(bDisposing);
            }
        }
	}
}
