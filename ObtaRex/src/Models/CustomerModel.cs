/*
 * Maps a row of the Customer table, keyed by a 64-bit ID that is separate from its Code. It links
 * Kind and Status to their lookup models and holds the customer's invoices as a navigation
 * collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("Customer")]
    public class CustomerModel
    {
        [Key]
        public Int64 ID { get; set; }

        public Int64 Code { get; set; }

        public string CharName { get; set; }

        public string BgColor { get; set; }
        public string CustomerName { get; set; }
        public int Kind { get; set; }
        public string NationalCode { get; set; }
        public string CodeEghtesadi { get; set; }
        public string CodePosti { get; set; }
        public string Tell { get; set; }
        public string Address { get; set; }
        public string CodeShobe { get; set; }
        public string PassportId { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// Kind and Status are plain int columns, and these navigations resolve them to
        /// KindCustomerModel and StatusModel rows.
        /// </summary>
        [ForeignKey("Kind")]
        public KindCustomerModel kindCustomerModel { get; set; }
        [ForeignKey("Status")]
        public StatusModel statusModel { get; set; }

        public ICollection<InvoiceModel> invoices { get; set; }
    }
}
