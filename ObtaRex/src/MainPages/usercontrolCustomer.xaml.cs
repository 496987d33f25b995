/*
 * Lists the customers of the selected company's database in a grid and opens AddCustomer. When
 * that dialog closes, the grid is read again, whether or not anything was saved.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObtaRex.AddPages;
using ObtaRex.Models;

namespace ObtaRex.MainPages
{
    /// <summary>
    /// The customers of the selected company.
    /// </summary>
    public partial class usercontrolCustomer : UserControl
    {
        public usercontrolCustomer()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                dgCustomer.ItemsSource = unitOfWork.CustomerRepository.GetAll().ToList();
            }
        }

        public void btnAddCustomer_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks here until the dialog closes, so the reload below sees any saved
            // customer.
            AddCustomer win = new AddCustomer() { ShowInTaskbar = false, Owner = Application.Current.MainWindow };
            win.ShowDialog();
            UserControl_Loaded(this, null);
        }
    }
}
