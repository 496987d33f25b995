/*
 * A dialog that inserts one goods or service item into the selected company's database. The unit
 * and kind combos are filled when the window opens. The tax ID and VAT rate can be typed, or
 * copied from the search window. The rate must be a number before anything is saved.
 */
using System.Linq;
using System.Windows;
using ObtaRex.Models;
using ObtaRex.UtilityPages;

namespace ObtaRex.AddPages
{
    /// <summary>
    /// Adds goods or a service to the selected company; the tax stuff ID and its VAT rate can be
    /// taken from winStuffSearch.
    /// </summary>
    public partial class AddKala : Window
    {
        public AddKala()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                cmbVahed.ItemsSource = unitOfWork.VahedRepository.GetAll().ToList();
                cmbKind.ItemsSource = unitOfWork.KindKalaRepository.GetAll().ToList();
            }
            cmbVahed.SelectedIndex = 0;
            cmbKind.SelectedIndex = 0;
        }

        private void btnStuffSearch_Click(object sender, RoutedEventArgs e)
        {
            winStuffSearch win = new winStuffSearch() { ShowInTaskbar = false, Owner = this };
            win.ShowDialog();
            // Only a non-null TaxIdValue copies both the ID and the rate. Otherwise both fields
            // keep the text they had.
            if (win.TaxIdValue != null)
            {
                txtTaxId.Text = win.TaxIdValue;
                txtNerkhArzesh.Text = win.TaxValue;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtKalaName.Text.Trim() == "")
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا نام کالا یا خدمت را وارد نمایید", "info");
                win.ShowDialog();
                return;
            }
            // The rate must parse as a double in the current culture. An empty field fails too, so
            // the rate has to be typed or taken from the search.
            if (!double.TryParse(txtNerkhArzesh.Text, out double nerkhArzesh))
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "نرخ ارزش افزوده باید عدد باشد", "info");
                win.ShowDialog();
                return;
            }

            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // Texts are trimmed, Vahed and Kind take the combos' SelectedValue cast to int,
                // and a new item gets Status 1.
                unitOfWork.KalaRepository.Insert(new KalaModel
                {
                    KalaName = txtKalaName.Text.Trim(),
                    TaxId = txtTaxId.Text.Trim(),
                    Vahed = (int)cmbVahed.SelectedValue,
                    Kind = (int)cmbKind.SelectedValue,
                    NerkhArzesh = nerkhArzesh,
                    Barcode = txtBarcode.Text.Trim(),
                    Status = 1
                });
                unitOfWork.KalaRepository.Save();
            }
            this.Close();
        }
    }
}
