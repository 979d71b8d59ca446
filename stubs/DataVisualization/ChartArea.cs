// Plain stand-in for the Windows Forms chart control (System.Windows.Forms.DataVisualization), so the
// program runs under Mono, whose own copy of that library is unfinished: the chart area with its two
// axes, their views (zoom), strip lines and cursors, and the painting and pixel/value mapping they share.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class ChartArea
    {
        internal Chart Chart;

        public ChartArea()
        {
            AxisX = new Axis(this, true);
            AxisY = new Axis(this, false);
            CursorX = new Cursor(AxisX);
            CursorY = new Cursor(AxisY);
        }

        public string Name { get; set; }
        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Cursor CursorX { get; }
        public Cursor CursorY { get; }

        internal void Changed()
        {
            Chart?.Changed(false);
        }

        /// <summary>Plot rectangle in chart pixels: areas are stacked, margins hold labels and titles.</summary>
        internal Rectangle PlotRect()
        {
            Chart c = Chart;
            if (c == null)
                return new Rectangle(0, 0, 1, 1);
            int n = Math.Max(1, c.ChartAreas.Count), i = Math.Max(0, c.ChartAreas.IndexOf(this));
            Size cs = c.ClientSize;
            int h = cs.Height / n, fh = c.Font.Height;
            int top = i * h + fh / 2 + 4;
            int bottom = Math.Max(top + 10, (i + 1) * h - fh - 6 - (AxisX.Title.Length > 0 ? fh + 2 : 0));
            int labels = 0;
            foreach (double v in AxisY.Ticks(bottom - top))
                labels = Math.Max(labels, c.TextWidth(AxisY.Label(v)));
            int left = 6 + labels + (AxisY.Title.Length > 0 ? fh + 4 : 0);
            int right = cs.Width - 6 - c.TextWidth(AxisX.Label(AxisX.ScaleView.ViewMaximum)) / 2;
            return Rectangle.FromLTRB(left, top, Math.Max(left + 10, right), bottom);
        }

        /// <summary>A left drag in the plot moves the user cursors and stretches the selections.</summary>
        internal void Track(Point p, bool start)
        {
            foreach (Cursor c in new[] { CursorX, CursorY })
            {
                if (!c.IsUserEnabled && !c.IsUserSelectionEnabled)
                    continue;
                Axis a = c.Axis;
                double v = c.Round(a.PixelPositionToValue(a == AxisX ? p.X : p.Y));
                v = Math.Max(a.ScaleView.ViewMinimum, Math.Min(a.ScaleView.ViewMaximum, v));
                if (c.IsUserSelectionEnabled)
                {
                    if (start)
                        c.SelectionStart = v;
                    c.SelectionEnd = v;
                }
                if (c.IsUserEnabled)
                    c.Position = v;
            }
        }

        internal void Paint(Graphics g, IList<Series> series)
        {
            Chart c = Chart;
            Font f = c.Font;
            Rectangle p = PlotRect();
            List<double> tx = AxisX.Ticks(p.Width), ty = AxisY.Ticks(p.Height);
            g.SetClip(p);
            AxisX.PaintStrips(g, p);
            AxisY.PaintStrips(g, p);
            using (Pen gx = MakePen(AxisX.MajorGrid.LineColor, 1, AxisX.MajorGrid.LineDashStyle))
            using (Pen gy = MakePen(AxisY.MajorGrid.LineColor, 1, AxisY.MajorGrid.LineDashStyle))
            {
                foreach (double v in tx)
                    g.DrawLine(gx, AxisX.ToPixel(v, p), p.Top, AxisX.ToPixel(v, p), p.Bottom);
                foreach (double v in ty)
                    g.DrawLine(gy, p.Left, AxisY.ToPixel(v, p), p.Right, AxisY.ToPixel(v, p));
            }
            foreach (Series s in series)
                PaintSeries(g, p, s, c.SeriesColor(s));
            PaintCursor(g, p, CursorX);
            PaintCursor(g, p, CursorY);
            g.ResetClip();
            g.DrawRectangle(Pens.Black, p);

            int fh = f.Height;
            foreach (double v in tx)
            {
                string s = AxisX.Label(v);
                TextRenderer.DrawText(g, s, f, new Point((int)AxisX.ToPixel(v, p) - c.TextWidth(s) / 2, p.Bottom + 3), Color.Black);
            }
            foreach (double v in ty)
            {
                string s = AxisY.Label(v);
                TextRenderer.DrawText(g, s, f, new Point(p.Left - 3 - c.TextWidth(s), (int)AxisY.ToPixel(v, p) - fh / 2), Color.Black);
            }
            if (AxisX.Title.Length > 0)
                TextRenderer.DrawText(g, AxisX.Title, f, new Point(p.Left + (p.Width - c.TextWidth(AxisX.Title)) / 2, p.Bottom + fh + 5), Color.Black);
            if (AxisY.Title.Length > 0)
            {
                GraphicsState state = g.Save();
                g.TranslateTransform(2, p.Top + p.Height / 2);
                g.RotateTransform(-90);
                g.DrawString(AxisY.Title, f, Brushes.Black, -g.MeasureString(AxisY.Title, f).Width / 2, 0);
                g.Restore(state);
            }
        }

        /// <summary>
        /// Draws the series as a polyline. Points outside the X view are left out (except the neighbours of
        /// visible ones), and points falling into the same pixel column are reduced to first/min/max/last.
        /// </summary>
        void PaintSeries(Graphics g, Rectangle p, Series s, Color color)
        {
            DataPointCollection pts = s.Points;
            int n = pts.Count;
            double v0 = AxisX.ScaleView.ViewMinimum, v1 = AxisX.ScaleView.ViewMaximum;
            var run = new List<PointF>();
            int column = int.MinValue;
            float first = 0, lo = 0, hi = 0, last = 0;
            using (Pen pen = new Pen(color, s.BorderWidth))
            {
                void EndColumn()
                {
                    if (column != int.MinValue)
                        run.AddRange(new[] { new PointF(column, first), new PointF(column, lo), new PointF(column, hi), new PointF(column, last) });
                    column = int.MinValue;
                }
                void EndRun()
                {
                    EndColumn();
                    if (run.Count > 1)
                        g.DrawLines(pen, run.ToArray());
                    run.Clear();
                }
                bool Crosses(int a, int b) => a >= 0 && b < n && Math.Min(pts[a].XValue, pts[b].XValue) <= v1 && Math.Max(pts[a].XValue, pts[b].XValue) >= v0;

                for (int i = 0; i < n; i++)
                {
                    double x = pts[i].XValue, y = pts[i].YValues[0];
                    bool keep = (x >= v0 && x <= v1) || Crosses(i - 1, i) || Crosses(i, i + 1);
                    if (!keep || double.IsNaN(y) || double.IsInfinity(y) || double.IsInfinity(x))
                    {
                        EndRun();
                        continue;
                    }
                    float py = AxisY.ToPixel(y, p);
                    int col = (int)Math.Round(AxisX.ToPixel(x, p));
                    if (col != column)
                    {
                        EndColumn();
                        column = col;
                        first = lo = hi = last = py;
                    }
                    else
                    {
                        lo = Math.Min(lo, py);
                        hi = Math.Max(hi, py);
                        last = py;
                    }
                }
                EndRun();
            }
        }

        void PaintCursor(Graphics g, Rectangle p, Cursor c)
        {
            Axis a = c.Axis;
            bool isX = a == AxisX;
            double s0 = c.SelectionStart, s1 = c.SelectionEnd;
            if (!double.IsNaN(s0) && !double.IsNaN(s1) && s0 != s1)
            {
                float a0 = a.ToPixel(Math.Min(s0, s1), p), a1 = a.ToPixel(Math.Max(s0, s1), p);
                using (var b = new SolidBrush(Color.FromArgb(120, Color.LightGray)))
                    g.FillRectangle(b, isX ? RectangleF.FromLTRB(a0, p.Top, a1, p.Bottom) : RectangleF.FromLTRB(p.Left, a1, p.Right, a0));
            }
            double pos = c.Position;
            if (double.IsNaN(pos) || pos < a.ScaleView.ViewMinimum || pos > a.ScaleView.ViewMaximum)
                return;
            float q = a.ToPixel(pos, p);
            using (Pen pen = MakePen(c.LineColor, c.LineWidth, c.LineDashStyle))
            {
                if (isX)
                    g.DrawLine(pen, q, p.Top, q, p.Bottom);
                else
                    g.DrawLine(pen, p.Left, q, p.Right, q);
            }
        }

        /// <summary>
        /// Only Dash is honoured here: every other ChartDashStyle, such as Dot or DashDot, is drawn
        /// solid, unlike the library, which draws each style.
        /// </summary>
        static Pen MakePen(Color color, int width, ChartDashStyle style)
        {
            return new Pen(color, width) { DashStyle = style == ChartDashStyle.Dash ? DashStyle.Dash : DashStyle.Solid };
        }
    }

    public class Axis
    {
        readonly ChartArea _area;
        readonly bool _isX;
        int _rangeVersion = -1;
        double _autoMin, _autoMax;

        internal Axis(ChartArea area, bool isX)
        {
            _area = area;
            _isX = isX;
            ScaleView = new AxisScaleView(this);
            StripLines = new StripLinesCollection(area);
        }

        public string Title { get; set; } = "";
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid();
        /// <summary>Distance between grid lines and labels; 0 means chosen automatically.</summary>
        public double Interval { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public AxisScaleView ScaleView { get; }
        public StripLinesCollection StripLines { get; }

        internal ChartArea Area => _area;

        /// <summary>Converts a pixel coordinate of the chart into an axis value (inverse of the painting).</summary>
        public double PixelPositionToValue(double position)
        {
            Rectangle p = _area.PlotRect();
            double min = ScaleView.ViewMinimum, max = ScaleView.ViewMaximum;
            return _isX ? min + (position - p.Left) * (max - min) / p.Width
                        : min + (p.Bottom - position) * (max - min) / p.Height;
        }

        internal float ToPixel(double value, Rectangle p)
        {
            double min = ScaleView.ViewMinimum, max = ScaleView.ViewMaximum;
            double px = _isX ? p.Left + (value - min) * p.Width / (max - min)
                             : p.Bottom - (value - min) * p.Height / (max - min);
            return (float)Math.Max(-1e6, Math.Min(1e6, px));
        }

        /// <summary>
        /// Range from the data of all series, widened to whole steps; the value axis (Y) includes zero,
        /// as the original starts it from zero by default.
        /// </summary>
        internal void AutoRange(out double min, out double max)
        {
            Chart c = _area.Chart;
            int version = c == null ? 0 : c.DataVersion;
            if (version != _rangeVersion)
            {
                double lo = double.MaxValue, hi = double.MinValue;
                // Only the first chart area takes its auto range from the data in this stub, and
                // it uses every series of the chart. Other areas keep the default 0 to 1. In the
                // library, each area is scaled from the series assigned to it.
                if (c != null && c.ChartAreas.IndexOf(_area) == 0)
                    foreach (Series s in c.Series)
                        foreach (DataPoint d in s.Points)
                        {
                            double v = _isX ? d.XValue : d.YValues[0];
                            if (double.IsNaN(v) || double.IsInfinity(v))
                                continue;
                            lo = Math.Min(lo, v);
                            hi = Math.Max(hi, v);
                        }
                if (lo > hi)
                {
                    lo = 0;
                    hi = 1;
                }
                if (!_isX)
                {
                    lo = Math.Min(lo, 0);
                    hi = Math.Max(hi, 0);
                }
                if (lo == hi)
                {
                    lo -= 1;
                    hi += 1;
                }
                double step = NiceStep((hi - lo) / 5);
                _autoMin = Math.Floor(lo / step) * step;
                _autoMax = Math.Ceiling(hi / step) * step;
                _rangeVersion = version;
            }
            min = _autoMin;
            max = _autoMax;
        }

        internal List<double> Ticks(int pixels)
        {
            double min = ScaleView.ViewMinimum, max = ScaleView.ViewMaximum;
            int count = IntervalAutoMode == IntervalAutoMode.VariableCount ? Math.Max(2, pixels / (_isX ? 90 : 40)) : 5;
            double step = Interval > 0 ? Interval : NiceStep((max - min) / count);
            var list = new List<double>();
            for (double k = Math.Ceiling(min / step - 1e-9); k <= Math.Floor(max / step + 1e-9) && list.Count < 500; k++)
                list.Add(k * step);
            return list;
        }

        internal string Label(double v)
        {
            return string.IsNullOrEmpty(LabelStyle.Format) ? v.ToString() : v.ToString(LabelStyle.Format);
        }

        internal void PaintStrips(Graphics g, Rectangle p)
        {
            double min = ScaleView.ViewMinimum, max = ScaleView.ViewMaximum;
            foreach (StripLine s in StripLines)
            {
                // Only the LightUpwardDiagonal hatch is drawn in this stub, and every other hatch
                // style fills with plain BackColor. The library draws all of its hatch styles.
                using (Brush b = s.BackHatchStyle == ChartHatchStyle.LightUpwardDiagonal
                    ? new HatchBrush(HatchStyle.LightUpwardDiagonal, s.BackSecondaryColor, s.BackColor)
                    : (Brush)new SolidBrush(s.BackColor))
                {
                    // Interval 0 draws the strip once at IntervalOffset, otherwise it repeats every Interval.
                    double start = s.IntervalOffset;
                    if (s.Interval > 0)
                        start += Math.Floor((min - s.IntervalOffset) / s.Interval) * s.Interval;
                    for (int k = 0; k < 1000 && start <= max; k++, start += s.Interval)
                    {
                        float a0 = ToPixel(start, p), a1 = ToPixel(start + s.StripWidth, p);
                        g.FillRectangle(b, _isX ? RectangleF.FromLTRB(a0, p.Top, a1, p.Bottom) : RectangleF.FromLTRB(p.Left, a1, p.Right, a0));
                        if (s.Interval <= 0)
                            break;
                    }
                }
            }
        }

        static double NiceStep(double raw)
        {
            if (!(raw > 0) || double.IsInfinity(raw))
                return 1;
            double p = Math.Pow(10, Math.Floor(Math.Log10(raw))), m = raw / p;
            return (m <= 1 ? 1 : m <= 2 ? 2 : m <= 5 ? 5 : 10) * p;
        }
    }

    public class AxisScaleView
    {
        readonly Axis _axis;
        double _start = double.NaN, _end = double.NaN;

        internal AxisScaleView(Axis axis)
        {
            _axis = axis;
        }

        /// <summary>Kept for the mouse zoom of the original; this stand-in has no mouse zoom.</summary>
        public bool Zoomable { get; set; } = true;
        /// <summary>
        /// This value is only stored in the stub, since it draws no scroll bar; in the library it
        /// sets the small scroll step of the axis.
        /// </summary>
        public double SmallScrollSize { get; set; } = double.NaN;

        public double ViewMinimum
        {
            get
            {
                if (!double.IsNaN(_start))
                    return _start;
                _axis.AutoRange(out double min, out double max);
                return min;
            }
        }

        public double ViewMaximum
        {
            get
            {
                if (!double.IsNaN(_end))
                    return _end;
                _axis.AutoRange(out double min, out double max);
                return max;
            }
        }

        public void Zoom(double viewStart, double viewEnd)
        {
            _start = Math.Min(viewStart, viewEnd);
            _end = Math.Max(viewStart, viewEnd);
            _axis.Area.Changed();
        }

        /// <summary>Zoom(start, end) keeps no earlier views, so any reset goes back to the whole data.</summary>
        public void ZoomReset(int numberOfViews)
        {
            if (numberOfViews <= 0)
                return;
            _start = _end = double.NaN;
            _axis.Area.Changed();
        }
    }

    public class Cursor
    {
        double _position = double.NaN, _selectionStart = double.NaN, _selectionEnd = double.NaN;

        internal Cursor(Axis axis)
        {
            Axis = axis;
        }

        internal Axis Axis { get; }

        public double Position { get => _position; set { _position = value; Axis.Area.Changed(); } }
        public double SelectionStart { get => _selectionStart; set { _selectionStart = value; Axis.Area.Changed(); } }
        public double SelectionEnd { get => _selectionEnd; set { _selectionEnd = value; Axis.Area.Changed(); } }
        /// <summary>Step the cursor positions are rounded to; 0 means no rounding.</summary>
        public double Interval { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Red;
        public int LineWidth { get; set; } = 1;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }

        public void SetCursorPosition(double newPosition)
        {
            Position = Round(newPosition);
        }

        internal double Round(double v)
        {
            return Interval > 0 ? Math.Round(v / Interval) * Interval : v;
        }
    }

    public class LabelStyle
    {
        /// <summary>Numeric format string of the axis labels.</summary>
        public string Format { get; set; } = "";
    }

    public class Grid
    {
        public Color LineColor { get; set; } = Color.Black;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
    }

    public class StripLine
    {
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public double StripWidth { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color BackSecondaryColor { get; set; } = Color.Empty;
        public ChartHatchStyle BackHatchStyle { get; set; }
    }
}
