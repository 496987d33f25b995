/*
 * Maps a row of the Kala table with a 64-bit ID, its Code, TaxId, Barcode and rate fields. Foreign
 * key attributes link Vahed, Kind and Status to VahedModel, KindKalaModel and StatusModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("Kala")]
    public class KalaModel
    {
        [Key]
        public Int64 ID { get; set; }

        public Int64 Code { get; set; }

        public string CharName { get; set; }

        public string BgColor { get; set; }

        public string TaxId { get; set; }

        public string KalaName { get; set; }

        public int Kind { get; set; }

        public int Vahed { get; set; }

        public double NerkhArzesh { get; set; }

        public double NerkhVojooh { get; set; }

        public string MozooVojooh { get; set; }

        public string MozooSaierMaliat { get; set; }

        public double NerkhSaierMaliat { get; set; }

        public string Barcode { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// VahedModel.Kalas is the other side of this link, so one VahedModel row can be referenced
        /// by many Kala rows.
        /// </summary>
        [ForeignKey("Vahed")]
        [Column("ID")]
        public VahedModel vahedModel { get; set; }

        [ForeignKey("Kind")]
        [Column("ID")]
        public KindKalaModel kindkalaModel { get; set; }

        [ForeignKey("Status")]
        [Column("ID")]
        public StatusModel statusModel { get; set; }

        /// <summary>
        /// Lists the invoice detail rows that reference this Kala.
        /// </summary>
        public ICollection<InvoiceDetailModel> invoiceDetailModel { get; set; }
    }
}
