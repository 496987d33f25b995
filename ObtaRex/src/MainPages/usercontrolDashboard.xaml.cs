/*
 * Fills a dashboard with invoice counts when the control loads. Three totals go into text labels
 * and four more counts go into the pie chart's series, which are picked by their title. The
 * UnitOfWork is opened on AppSetting.DbName, so the numbers come from whichever database that
 * static setting names at load time. Clicking a slice pushes it out and pulls every other slice
 * back in.
 */
using ObtaRex.Models;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;


namespace ObtaRex.MainPages
{
    /// <summary>
    /// Interaction logic for usercontrolDashboard.xaml
    /// </summary>
    public partial class usercontrolDashboard : UserControl
    {
        public usercontrolDashboard()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(AppSetting.DbName))
            {

                var countInvoce = unitOfWork.InvoiceRepository.GetCount();
                var countAcceptInvoce = unitOfWork.InvoiceRepository.GetCountAccept();
                var countRejectInvoce = unitOfWork.InvoiceRepository.GetCountReject();
                // The format groups thousands and prints nothing for an empty fractional part, so
                // a count of 1234 shows as 1,234 and 0 shows as 0. The second section only applies
                // to negative values.
                lblAllInvoce.Text = countInvoce.ToString("#,##0.##;-#,##0");
                lblAcceptInvoce.Text = countAcceptInvoce.ToString("#,##0.##;-#,##0");
                lblRejectInvoce.Text = countRejectInvoce.ToString("#,##0.##;-#,##0");

                var countSalesInvoce = unitOfWork.InvoiceRepository.GetCountForush();
                var countEslahInvoce = unitOfWork.InvoiceRepository.GetCountEslah();
                var countEbtalInvoce = unitOfWork.InvoiceRepository.GetCountEbtal();
                var countBargashtInvoce = unitOfWork.InvoiceRepository.GetCountBargasht();
                // This is assigned before DataContext is set because the property raises no change
                // notification. A slice with Y of 5 and Participation of 0.25 is labelled as 5
                // followed by 25 percent in parentheses, with the exact percent layout set by the
                // current culture.
                PointLabel = chartPoint =>
                   string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation);

                DataContext = this;
                foreach (var series in chartMozoo.Series)
                {
                    // Series are matched by exact title text. A series whose title differs keeps
                    // its existing Values, and the matching count is then not shown anywhere.
                    if (series.Title == "فروش")
                        series.Values = new ChartValues<int> { countSalesInvoce };
                    else if (series.Title == "اصلاحی")
                        series.Values = new ChartValues<int> { countEslahInvoce };
                    else if (series.Title == "ابطالی")
                        series.Values = new ChartValues<int> { countEbtalInvoce };
                    else if (series.Title == "برگشت از فروش")
                        series.Values = new ChartValues<int> { countBargashtInvoce };
                }
            }

        }

        public Func<ChartPoint, string> PointLabel { get; set; }
        /// <summary>
        /// Builds four pie series with the same titles the load handler matches. Each starts with a
        /// single zero value, and SelectedValue starts at 30.
        /// </summary>
        public class ChartViewModel
        {
            public ObservableCollection<PieSeries> ChartValues { get; set; }
            public int SelectedValue { get; set; }

            public ChartViewModel()
            {
                this.ChartValues = new ObservableCollection<PieSeries>{
                       new PieSeries { Title = "فروش", Values = new ChartValues<int> { 0 },DataLabels=true },
                       new PieSeries { Title = "اصلاحی", Values = new ChartValues<int> { 0 }, DataLabels = true },
                       new PieSeries { Title = "ابطالی", Values = new ChartValues<int> { 0 }, DataLabels = true },
                        new PieSeries { Title = "برگشت از فروش", Values = new ChartValues<int> { 0 }, DataLabels = true }

                 };

                this.SelectedValue = 30;
            }

           
        }

        /// <summary>
        /// Resets PushOut on every series of the clicked chart before pushing the clicked slice out
        /// by 8, so only one slice stands out at a time.
        /// </summary>
        private void Chart_OnDataClick(object sender, ChartPoint chartpoint)
        {
            var chart = (LiveCharts.Wpf.PieChart)chartpoint.ChartView;

            //clear selected slice.
            foreach (PieSeries series in chart.Series)
                series.PushOut = 0;

            var selectedSeries = (PieSeries)chartpoint.SeriesView;
            selectedSeries.PushOut = 8;
        }
    }
}
