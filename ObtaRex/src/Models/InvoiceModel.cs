using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("Invoice")]
    public class InvoiceModel
    {
        // Mozoo, the invoice's subject: 1 فروش, 2 اصلاحی, 3 ابطالی, 4 برگشت از فروش.
        public const int MozooForush = 1;
        public const int MozooEslah = 2;
        public const int MozooEbtal = 3;
        public const int MozooBargasht = 4;

        // TaxStatus, its state in the tax system: not sent yet, accepted or rejected.
        public const int TaxStatusNotSent = 0;
        public const int TaxStatusAccept = 1;
        public const int TaxStatusReject = 2;

        [Key]
        public Int64 ID { get; set; }

        public Int64 Customer { get; set; }

        public DateTime InvoiceDate { get; set; }

        public int Mozoo { get; set; }

        public int TaxStatus { get; set; }

        [ForeignKey("Customer")]
        public CustomerModel customerModel { get; set; }

        public ICollection<InvoiceDetailModel> invoiceDetails { get; set; }
    }
}
