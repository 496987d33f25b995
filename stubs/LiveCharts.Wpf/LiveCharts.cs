// Stand-in for the LiveCharts chart library (namespace LiveCharts), which no registry serves here.
// It holds only the members the dashboard calls; it keeps the values and draws nothing.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public enum LegendLocation
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }

    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    public class ChartPoint
    {
        public double Y { get; set; }
        public double Participation { get; set; }
        public object ChartView { get; set; }
        public object SeriesView { get; set; }
    }

    public delegate void DataClickHandler(object sender, ChartPoint chartPoint);
}
