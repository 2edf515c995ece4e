// Stand-in for System.Windows.Forms.DataVisualization.Charting: Mono ships only a stub of that
// assembly whose Series.Add and ChartAreas.Add throw. This is no renderer: it holds the series and
// points that ReportBox and DiagramWin give it, with only the members they use.
namespace System.Windows.Forms.DataVisualization.Charting
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Keeps chart series, areas, legends and points as plain lists and draws nothing, unlike the
    /// library's Chart, which renders them.
    /// </summary>
    public enum SeriesChartType { Column, Pie }
    public enum LegendStyle { Table }
    public enum Docking { Right }

    public class Chart : Control
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public List<Legend> Legends { get; } = new List<Legend>();
    }

    public class SeriesCollection : List<Series>
    {
        /// <summary>
        /// A missing name throws InvalidOperationException here, where the library throws
        /// ArgumentException, and duplicate names are not refused.
        /// </summary>
        public Series this[string name] => this.First(s => s.Name == name);
    }

    public class ChartAreaCollection : List<ChartArea>
    {
        public ChartArea Add(string name)
        {
            ChartArea area = new ChartArea { Name = name };
            base.Add(area);
            return area;
        }

        public string NextUniqueName() => "ChartArea" + (Count + 1);
    }

    public class ChartArea
    {
        public string Name { get; set; }
    }

    public class Series
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public Series(string name) { Name = name; }

        public string Name { get; }
        public SeriesChartType ChartType { get; set; }
        public string ChartArea { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();

        public string this[string attribute]
        {
            get { return attributes.TryGetValue(attribute, out string value) ? value : null; }
            set { attributes[attribute] = value; }
        }
    }

    public class DataPoint
    {
        public object XValue { get; set; }
        public object[] YValues { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        public void AddXY(object xValue, params object[] yValue)
        {
            Add(new DataPoint { XValue = xValue, YValues = yValue });
        }
    }

    public class Legend
    {
        public Legend(string name) { Name = name; }

        public string Name { get; }
        public LegendStyle LegendStyle { get; set; }
        public Docking Docking { get; set; }
        public StringAlignment Alignment { get; set; }
        public string Title { get; set; }
        public Color BorderColor { get; set; }
    }
}
