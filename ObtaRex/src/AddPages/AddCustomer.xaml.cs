/*
 * A dialog that inserts one customer into the selected company's database, AppSetting.DbName, with
 * its kind picked from the KindCustomer rows loaded when the window opens.
 */
using System.Linq;
using System.Windows;
using ObtaRex.Models;

namespace ObtaRex.AddPages
{
    /// <summary>
    /// Adds a customer to the selected company.
    /// </summary>
    public partial class AddCustomer : Window
    {
        public AddCustomer()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                cmbKind.ItemsSource = unitOfWork.KindCustomerRepository.GetAll().ToList();
            }
            // The first kind is preselected so that SelectedValue is set when the save casts it to
            // int.
            cmbKind.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A name that is empty or only spaces shows an info dialog, and nothing is saved.
            if (txtCustomerName.Text.Trim() == "")
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا نام مشتری را وارد نمایید", "info");
                win.ShowDialog();
                return;
            }

            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // Every text field is trimmed, and a new customer gets Status 1.
                unitOfWork.CustomerRepository.Insert(new CustomerModel
                {
                    CustomerName = txtCustomerName.Text.Trim(),
                    Kind = (int)cmbKind.SelectedValue,
                    NationalCode = txtNationalCode.Text.Trim(),
                    CodeEghtesadi = txtCodeEghtesadi.Text.Trim(),
                    CodePosti = txtCodePosti.Text.Trim(),
                    Tell = txtTell.Text.Trim(),
                    Address = txtAddress.Text.Trim(),
                    Status = 1
                });
                unitOfWork.CustomerRepository.Save();
            }
            this.Close();
        }
    }
}
