/*
 * Maps one line of an invoice in the InvoiceDetail table. A line's amount is Tedad × Fee, which is
 * how usercontrolInvoice totals it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("InvoiceDetail")]
    public class InvoiceDetailModel
    {
        [Key]
        public Int64 ID { get; set; }

        /// <summary>
        /// Invoice and Kala hold the foreign key IDs. The ForeignKey attributes below bind the
        /// invoiceModel and kalaModel navigation properties to them.
        /// </summary>
        public Int64 Invoice { get; set; }

        public Int64 Kala { get; set; }

        public double Tedad { get; set; }

        public double Fee { get; set; }

        [ForeignKey("Invoice")]
        public InvoiceModel invoiceModel { get; set; }

        [ForeignKey("Kala")]
        public KalaModel kalaModel { get; set; }
    }
}
