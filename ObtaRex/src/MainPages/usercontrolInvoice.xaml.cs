/*
 * Shows the selected company's invoices in a grid of display rows. Each row has a Persian-calendar
 * date, subject and tax status names looked up from the arrays, and a total summed from the
 * invoice's lines. After AddInvoice closes, the grid is built again from the database.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObtaRex.AddPages;
using ObtaRex.Models;

namespace ObtaRex.MainPages
{
    /// <summary>
    /// The invoices of the selected company, with their customer, date (Persian calendar), subject,
    /// tax status and total.
    /// </summary>
    public partial class usercontrolInvoice : UserControl
    {
        // Indexed by InvoiceModel.Mozoo and InvoiceModel.TaxStatus.
        private static readonly string[] MozooNames = { "", "فروش", "اصلاحی", "ابطالی", "برگشت از فروش" };
        private static readonly string[] TaxStatusNames = { "ارسال نشده", "تایید شده", "رد شده" };

        public usercontrolInvoice()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PersianCalendar pc = new PersianCalendar();
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // ToList runs the query first, so the projection runs in memory, where
                // PersianCalendar and the array lookups are available. For example, Persian year
                // 1402, month 3, day 5 shows as 1402/03/05.
                dgInvoice.ItemsSource = unitOfWork.InvoiceRepository.GetAll().ToList().Select(i => new
                {
                    i.ID,
                    i.customerModel.CustomerName,
                    Date = $"{pc.GetYear(i.InvoiceDate)}/{pc.GetMonth(i.InvoiceDate):00}/{pc.GetDayOfMonth(i.InvoiceDate):00}",
                    Mozoo = MozooNames[i.Mozoo],
                    TaxStatus = TaxStatusNames[i.TaxStatus],
                    Total = i.invoiceDetails.Sum(d => d.Tedad * d.Fee)
                }).ToList();
            }
        }

        public void btnAddInvoice_Click(object sender, RoutedEventArgs e)
        {
            AddInvoice win = new AddInvoice() { ShowInTaskbar = false, Owner = Application.Current.MainWindow };
            win.ShowDialog();
            UserControl_Loaded(this, null);
        }
    }
}
