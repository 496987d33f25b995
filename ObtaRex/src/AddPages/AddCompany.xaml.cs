/*
 * A dialog that fills its fields from company IDCompany of the Maindb database and writes them
 * back on save, or leaves them empty and inserts a new company when IDCompany is 0. The caller
 * sets IDCompany and calls OpenForm, because only OpenForm loads the record. Saving a new company
 * inserts it, which gives it its ID and DbName. It then creates that company's own database and
 * reloads the main window's company list. When firstTime is set, it also connects again.
 */
using System.Windows;
using ObtaRex.Models;

namespace ObtaRex.AddPages
{
    /// <summary>
    /// Adds a company (IDCompany 0) or edits company IDCompany. Opened with firstTime by
    /// MainWindow.ConnectToTaxSystem, it connects again after saving.
    /// </summary>
    public partial class AddCompany : Window
    {
        public bool firstTime = false;
        public int IDCompany = 0;

        public AddCompany()
        {
            InitializeComponent();
        }

        public void OpenForm()
        {
            // IDCompany 0 means a new company, so no record is read and the fields are left as
            // they are.
            if (IDCompany == 0)
                return;
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var company = unitOfWork.CompanyRepository.GetById(IDCompany);
                txtCompanyName.Text = company.CompanyName;
                txtCodeEghtesadi.Text = company.CodeEghtesadi;
                txtIdTax.Text = company.IdTax;
                txtPvKey.Text = company.PvKey;
                txtPubKey.Text = company.PubKey;
                txtPostalCode.Text = company.PostalCode;
                txtAddress.Text = company.Address;
                txtTell.Text = company.Tell;
                txtCodeShobe.Text = company.CodeShobe;
                txtSabtGharardadId.Text = company.SabtGharardadId;
                txtCodeGomrokEzhar.Text = company.CodeGomrokEzhar;
                txtCodeEghtesadiAzhans.Text = company.CodeEghtesadiAzhans;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A name that is empty or only spaces stops the save with an info dialog. Every other
            // field may be left empty.
            if (txtCompanyName.Text.Trim() == "")
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا نام شرکت را وارد نمایید", "info");
                win.ShowDialog();
                return;
            }

            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                // For an edit, the entity returned by GetById is tracked by this unit of work and
                // changed in place, so Save writes it without Insert. Only a new CompanyModel goes
                // through Insert.
                var company = IDCompany == 0 ? new CompanyModel() : unitOfWork.CompanyRepository.GetById(IDCompany);
                // Only the name, IdTax, PvKey and PubKey are trimmed. The other fields are stored
                // exactly as typed, spaces included.
                company.CompanyName = txtCompanyName.Text.Trim();
                company.CodeEghtesadi = txtCodeEghtesadi.Text;
                company.IdTax = txtIdTax.Text.Trim();
                company.PvKey = txtPvKey.Text.Trim();
                company.PubKey = txtPubKey.Text.Trim();
                company.PostalCode = txtPostalCode.Text;
                company.Address = txtAddress.Text;
                company.Tell = txtTell.Text;
                company.CodeShobe = txtCodeShobe.Text;
                company.SabtGharardadId = txtSabtGharardadId.Text;
                company.CodeGomrokEzhar = txtCodeGomrokEzhar.Text;
                company.CodeEghtesadiAzhans = txtCodeEghtesadiAzhans.Text;
                if (IDCompany == 0)
                    unitOfWork.CompanyRepository.Insert(company);
                unitOfWork.CompanyRepository.Save();
                // Opening the new company's database creates it, so the backup finds its file.
                if (IDCompany == 0)
                    new UnitOfWork(company.DbName).Dispose();
            }

            winMessageDialog success = new winMessageDialog(false, "عملیات موفق", "اطلاعات شرکت با موفقیت ذخیره شد", "success");
            success.ShowDialog();

            var mainWindow = (MainWindow)Application.Current.MainWindow;
            // Only a new company changes the set of companies, so only then is the main window's
            // company combo reloaded.
            if (IDCompany == 0)
                mainWindow.cmbSelectCompany_Initialized(this, null);
            if (firstTime)
                mainWindow.ConnectToTaxSystem();
            this.Close();
        }
    }
}
