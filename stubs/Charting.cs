// Stand-in for the chart control of System.Windows.Forms.DataVisualization, which the INS dump
// panel (src/Alteza/Panel_RXM_DUMPINS3D.Designer.cs) draws its X/Y/Z history on. Mono's assembly
// of that name only declares the types (adding an area or a series throws
// NotImplementedException), so the program does not reference it; this file holds the members
// the panel calls, drawn with GDI+: chart areas with grid and axes, line series, a legend.

using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
	public enum SeriesChartType { Line }

	[Flags]
	public enum LabelAutoFitStyles { None = 0, IncreaseFont = 1, DecreaseFont = 2, WordWrap = 32 }

	public enum ChartDashStyle { NotSet, Dash, Solid }

	public enum Docking { Top, Right, Bottom, Left }

	public class BorderSkin
	{
		public Color BackColor, BorderColor, PageColor;
	}

	public class LabelStyle
	{
		public Color ForeColor = Color.Black;
	}

	public class Grid
	{
		public Color LineColor = Color.Black;
		public ChartDashStyle LineDashStyle = ChartDashStyle.Solid;
	}

	public class TickMark : Grid
	{
	}

	public class AxisScaleBreakStyle
	{
		public double Spacing;
	}

	public class Axis
	{
		public LabelAutoFitStyles LabelAutoFitStyle;
		public LabelStyle LabelStyle = new LabelStyle();
		public Color LineColor = Color.Black, TitleForeColor = Color.Black;
		public Grid MajorGrid = new Grid(), MinorGrid = new Grid();
		public TickMark MajorTickMark = new TickMark(), MinorTickMark = new TickMark();
		public bool IsStartedFromZero = true;
		public AxisScaleBreakStyle ScaleBreakStyle = new AxisScaleBreakStyle();
	}

	public class ChartArea
	{
		public string Name;
		public Axis AxisX = new Axis(), AxisY = new Axis();
		public Color BackColor = Color.White, BorderColor;
	}

	public class Legend
	{
		public string Name;
		public Color BackColor, ForeColor = Color.Black;
		/// <summary>
		/// Docking is never read here: the legend is always drawn as one row under the plot, where
		/// the library puts it on its docked side, the right by default.
		/// </summary>
		public Docking Docking = Docking.Right;
	}

	public class DataPointCollection
	{
		internal readonly List<PointF> Points = new List<PointF>();
		internal Control Owner;

		public int Count
		{
			get { return Points.Count; }
		}

		/// <summary>Replaces the points: the i-th x value with the i-th value of the first y list.</summary>
		public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
		{
			// Only yValues[0] is bound and any further y lists are ignored, where the library's
			// DataBindXY gives each point one Y value from every list.
			Points.Clear();
			IEnumerator y = yValues[0].GetEnumerator();
			foreach (object x in xValue)
			{
				if (!y.MoveNext())
					break;
				Points.Add(new PointF(Convert.ToSingle(x), Convert.ToSingle(y.Current)));
			}
			Owner.Invalidate();
		}
	}

	public class Series
	{
		public string Name;
		public SeriesChartType ChartType;
		public Color Color;
		public DataPointCollection Points = new DataPointCollection();
	}

	public class SeriesCollection : List<Series>
	{
		private static readonly Color[] palette = { Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10) };
		private readonly Control owner;

		internal SeriesCollection(Control owner)
		{
			this.owner = owner;
		}

		public Series Add(string name)
		{
			Series s = new Series { Name = name, Color = palette[Count % palette.Length] };
			s.Points.Owner = owner;
			Add(s);
			return s;
		}

		public Series this[string name]
		{
			get { return Find(s => s.Name == name); }
		}
	}

	/// <summary>A line chart of the first area: grid, axes with labels, the series and a legend.</summary>
	public class Chart : Control
	{
		public BorderSkin BorderSkin = new BorderSkin();
		public List<ChartArea> ChartAreas = new List<ChartArea>();
		public List<Legend> Legends = new List<Legend>();
		public SeriesCollection Series;

		public Chart()
		{
			Series = new SeriesCollection(this);
			DoubleBuffered = true;
			ResizeRedraw = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (ChartAreas.Count == 0)
				return;
			// Only the first area and the first legend are drawn, where the library draws every
			// chart area and legend in its collections.
			ChartArea area = ChartAreas[0];
			Legend legend = Legends.Count > 0 ? Legends[0] : null;
			Rectangle plot = new Rectangle(50, 10, Width - 60, Height - (legend != null ? 50 : 30));
			if (plot.Width < 10 || plot.Height < 10)
				return;
			using (Brush b = new SolidBrush(area.BackColor))
				g.FillRectangle(b, plot);
			float x0 = 0, x1 = 1, y0 = 0, y1 = 1;
			bool any = false;
			foreach (Series s in Series)
				foreach (PointF p in s.Points.Points)
				{
					if (!any) { x0 = x1 = p.X; y0 = y1 = p.Y; any = true; }
					x0 = Math.Min(x0, p.X); x1 = Math.Max(x1, p.X);
					y0 = Math.Min(y0, p.Y); y1 = Math.Max(y1, p.Y);
				}
			if (area.AxisY.IsStartedFromZero) { y0 = Math.Min(y0, 0); y1 = Math.Max(y1, 0); }
			if (x1 <= x0) x1 = x0 + 1;
			float step = NiceStep(y1 - y0);
			y0 = (float)Math.Floor(y0 / step) * step;
			y1 = Math.Max((float)Math.Ceiling(y1 / step) * step, y0 + step);
			Func<PointF, PointF> map = p => new PointF(plot.Left + (p.X - x0) * plot.Width / (x1 - x0), plot.Bottom - (p.Y - y0) * plot.Height / (y1 - y0));
			using (Pen grid = new Pen(area.AxisY.MajorGrid.LineColor))
			using (Brush text = new SolidBrush(area.AxisY.LabelStyle.ForeColor))
			{
				if (area.AxisY.MajorGrid.LineDashStyle == ChartDashStyle.Dash)
					grid.DashStyle = DashStyle.Dash;
				for (float v = y0; v <= y1 + step / 2; v += step)
				{
					float y = map(new PointF(x0, v)).Y;
					g.DrawLine(grid, plot.Left, y, plot.Right, y);
					string label = v.ToString("G5");
					g.DrawString(label, Font, text, plot.Left - 4 - g.MeasureString(label, Font).Width, y - Font.Height / 2);
				}
			}
			using (Pen axis = new Pen(area.AxisX.LineColor))
			using (Brush text = new SolidBrush(area.AxisX.LabelStyle.ForeColor))
			{
				g.DrawLine(axis, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
				g.DrawLine(axis, plot.Left, plot.Top, plot.Left, plot.Bottom);
				g.DrawString(x0.ToString("G5"), Font, text, plot.Left, plot.Bottom + 2);
				string last = x1.ToString("G5");
				g.DrawString(last, Font, text, plot.Right - g.MeasureString(last, Font).Width, plot.Bottom + 2);
			}
			foreach (Series s in Series)
			{
				List<PointF> pts = s.Points.Points.ConvertAll(p => map(p));
				using (Pen pen = new Pen(s.Color, 2))
					if (pts.Count > 1)
						g.DrawLines(pen, pts.ToArray());
			}
			if (legend == null)
				return;
			float lx = plot.Left;
			using (Brush text = new SolidBrush(legend.ForeColor))
				foreach (Series s in Series)
				{
					using (Brush swatch = new SolidBrush(s.Color))
						g.FillRectangle(swatch, lx, Height - 22, 12, 12);
					g.DrawString(s.Name, Font, text, lx + 16, Height - 24);
					lx += 24 + g.MeasureString(s.Name, Font).Width;
				}
		}

		/// <summary>1, 2 or 5 times a power of ten, about a fifth of the range.</summary>
		private static float NiceStep(float range)
		{
			if (range <= 0)
				return 1;
			double raw = range / 5.0, mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double f = raw / mag;
			return (float)((f < 1.5 ? 1 : f < 3.5 ? 2 : f < 7.5 ? 5 : 10) * mag);
		}
	}
}
