// Stand-in for the LiveCharts WPF pie chart (namespace LiveCharts.Wpf), which no registry serves here.
// A plain control that keeps its series and settings so the dashboard runs; it renders nothing.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    public class PieChart : Control
    {
        public ObservableCollection<PieSeries> Series { get; } = new ObservableCollection<PieSeries>();
        public LegendLocation LegendLocation { get; set; }
        public bool Hoverable { get; set; }
        public event DataClickHandler DataClick;
    }

    public class PieSeries : FrameworkElement
    {
        public static readonly DependencyProperty LabelPointProperty =
            DependencyProperty.Register("LabelPoint", typeof(Func<ChartPoint, string>), typeof(PieSeries), new PropertyMetadata(null));

        public string Title { get; set; }
        public IEnumerable Values { get; set; }
        public bool DataLabels { get; set; }
        public double PushOut { get; set; }

        public Func<ChartPoint, string> LabelPoint
        {
            get => (Func<ChartPoint, string>)GetValue(LabelPointProperty);
            set => SetValue(LabelPointProperty, value);
        }
    }
}
