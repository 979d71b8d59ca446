// Plain stand-in for the Windows Forms chart control (System.Windows.Forms.DataVisualization), so the
// program runs under Mono, whose own copy of that library is unfinished: series and their data points,
// the element collections (which tell the chart to repaint on change) and the enumerations used.
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Series
    {
        internal Chart Chart;

        internal Series(string name)
        {
            Name = name;
            Points = new DataPointCollection(this);
        }

        public string Name { get; }
        public string LegendText { get; set; } = "";
        /// <summary>Only line charts are drawn.</summary>
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        /// <summary>Line colour; empty picks one from the chart's palette.</summary>
        public Color Color { get; set; } = Color.Empty;
        /// <summary>Line width in pixels.</summary>
        public int BorderWidth { get; set; } = 1;
        public DataPointCollection Points { get; }
    }

    public class DataPoint
    {
        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    /// <summary>Legends are stored only; the program removes them and none is drawn.</summary>
    public class Legend
    {
    }

    public class ChartElementCollection<T> : Collection<T>
    {
        readonly Action<T> _attach;
        readonly Action _changed;

        internal ChartElementCollection(Action<T> attach, Action changed)
        {
            _attach = attach;
            _changed = changed;
        }

        protected override void InsertItem(int index, T item)
        {
            _attach?.Invoke(item);
            base.InsertItem(index, item);
            _changed();
        }

        protected override void SetItem(int index, T item)
        {
            _attach?.Invoke(item);
            base.SetItem(index, item);
            _changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _changed();
        }
    }

    public class ChartAreaCollection : ChartElementCollection<ChartArea>
    {
        internal ChartAreaCollection(Chart chart) : base(a => a.Chart = chart, () => chart.Changed(true)) { }
    }

    public class SeriesCollection : ChartElementCollection<Series>
    {
        readonly Chart _chart;

        internal SeriesCollection(Chart chart) : base(s => s.Chart = chart, () => chart.Changed(true))
        {
            _chart = chart;
        }

        /// <summary>Adds a new series; names must be unique within the chart.</summary>
        public Series Add(string name)
        {
            foreach (Series s in this)
                if (s.Name == name)
                    throw new ArgumentException(string.Format("A chart element with the name '{0}' already exists in the 'SeriesCollection'.", name));
            var series = new Series(name);
            Add(series);
            return series;
        }
    }

    public class LegendCollection : ChartElementCollection<Legend>
    {
        internal LegendCollection(Chart chart) : base(null, () => chart.Changed(false)) { }
    }

    public class StripLinesCollection : ChartElementCollection<StripLine>
    {
        internal StripLinesCollection(ChartArea area) : base(null, area.Changed) { }
    }

    public class DataPointCollection : ChartElementCollection<DataPoint>
    {
        internal DataPointCollection(Series series) : base(null, () => series.Chart?.Changed(true)) { }

        /// <summary>Appends a point and returns its index.</summary>
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }
    }

    public enum SeriesChartType
    {
        Line
    }

    public enum ChartDashStyle
    {
        Solid,
        Dash
    }

    public enum ChartHatchStyle
    {
        None,
        LightUpwardDiagonal
    }

    public enum IntervalAutoMode
    {
        FixedCount,
        VariableCount
    }
}
