/*
 * Lists every company of the Maindb database in a grid. It opens AddCompany either with ID 0 for a
 * new company or with the selected row's ID. After the dialog closes, the grid is read again from
 * the database, so saved changes appear.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObtaRex.AddPages;
using ObtaRex.Models;

namespace ObtaRex.MainPages
{
    /// <summary>
    /// The companies of the main database, with adding and editing through AddCompany.
    /// </summary>
    public partial class usercontrolCompany : UserControl
    {
        public usercontrolCompany()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                dgCompany.ItemsSource = unitOfWork.CompanyRepository.GetAll().ToList();
            }
        }

        private void btnAddCompany_Click(object sender, RoutedEventArgs e)
        {
            OpenAddCompany(0);
        }

        private void btnEditCompany_Click(object sender, RoutedEventArgs e)
        {
            // With no row selected, or a selected item that is not a CompanyModel, an info dialog
            // shows instead of the form.
            if (dgCompany.SelectedItem is not CompanyModel company)
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا یک شرکت را انتخاب نمایید", "info");
                win.ShowDialog();
                return;
            }
            OpenAddCompany(company.ID);
        }

        private void OpenAddCompany(int idCompany)
        {
            AddCompany addCompany = new AddCompany()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                IDCompany = idCompany
            };
            // OpenForm must run before ShowDialog: ShowDialog blocks until the dialog closes, and
            // an edit would otherwise show empty fields.
            addCompany.OpenForm();
            addCompany.ShowDialog();
            // Reloads the grid; the handler ignores its sender and event arguments, so null is
            // passed.
            UserControl_Loaded(this, null);
        }
    }
}
