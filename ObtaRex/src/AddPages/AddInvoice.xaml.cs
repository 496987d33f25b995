/*
 * Builds an invoice in memory and saves it with one Save. When the window loads, the customer and
 * goods lists come from the selected company's database. Each added line goes into the lines list
 * and, with its total, into the grid. On save, the invoice is written with all of its lines. Only
 * the lines list is saved; the grid rows are for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ObtaRex.Models;

namespace ObtaRex.AddPages
{
    /// <summary>
    /// Adds an invoice of the selected company: its customer, subject, date and lines. It is saved
    /// not yet sent to the tax system.
    /// </summary>
    public partial class AddInvoice : Window
    {
        /// <summary>
        /// The lines to save, in the order they were added. The saved invoice's invoiceDetails is
        /// this list itself, so adding the invoice adds these lines with it.
        /// </summary>
        private readonly List<InvoiceDetailModel> lines = new List<InvoiceDetailModel>();

        public AddInvoice()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dpInvoiceDate.SelectedDate = DateTime.Today;
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                tbsCustomer.ItemsSource = unitOfWork.CustomerRepository.GetAll().Select(c => new { c.ID, c.CustomerName, c.NationalCode }).ToList();
                tbsKala.ItemsSource = unitOfWork.KalaRepository.GetAll().Select(k => new { k.ID, k.KalaName, k.TaxId }).ToList();
            }
        }

        private void btnAddLine_Click(object sender, RoutedEventArgs e)
        {
            // A line needs a chosen item, and both numbers must parse as double in the current
            // culture; otherwise an info dialog shows and nothing is added.
            if (tbsKala.SelectedValueId == null || !double.TryParse(txtTedad.Text, out double tedad) || !double.TryParse(txtFee.Text, out double fee))
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا کالا، تعداد و مبلغ واحد را وارد نمایید", "info");
                win.ShowDialog();
                return;
            }
            lines.Add(new InvoiceDetailModel { Kala = (Int64)tbsKala.SelectedValueId, Tedad = tedad, Fee = fee });
            // Total is for display only: Tedad 3 and Fee 2500 show 7500. It is not stored, and
            // usercontrolInvoice computes it again from Tedad and Fee.
            dgLines.Items.Add(new { KalaName = tbsKala.SelectedValueName, Tedad = tedad, Fee = fee, Total = tedad * fee });
            // The numbers are cleared but the chosen item stays, so the same item can be added
            // again as another line.
            txtTedad.Text = "";
            txtFee.Text = "";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (tbsCustomer.SelectedValueId == null)
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا مشتری را انتخاب نمایید", "info");
                win.ShowDialog();
                return;
            }
            if (lines.Count == 0)
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا حداقل یک ردیف به صورتحساب اضافه نمایید", "info");
                win.ShowDialog();
                return;
            }

            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // A cleared date falls back to today. TaxStatus is not set, so it keeps its
                // default 0, TaxStatusNotSent.
                unitOfWork.InvoiceRepository.Insert(new InvoiceModel
                {
                    Customer = (Int64)tbsCustomer.SelectedValueId,
                    InvoiceDate = dpInvoiceDate.SelectedDate ?? DateTime.Today,
                    // The subjects stand in the combo in the order of their numbers, from 1.
                    Mozoo = cmbMozoo.SelectedIndex + 1,
                    invoiceDetails = lines
                });
                unitOfWork.InvoiceRepository.Save();
            }
            this.Close();
        }
    }
}
