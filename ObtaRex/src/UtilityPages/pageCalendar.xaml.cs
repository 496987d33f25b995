using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ObtaRex.UtilityPages
{
    /// <summary>
    /// A calendar; the chosen day (today at first) is shown in the Persian calendar as well.
    /// </summary>
    public partial class pageCalendar : Window
    {
        public pageCalendar()
        {
            InitializeComponent();
            cldMain.SelectedDate = DateTime.Today;
        }

        private void cldMain_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime date = cldMain.SelectedDate ?? DateTime.Today;
            PersianCalendar pc = new PersianCalendar();
            lblPersianDate.Text = $"{pc.GetYear(date)}/{pc.GetMonth(date):00}/{pc.GetDayOfMonth(date):00}";
        }
    }
}
