/*
 * Maps a row of the Company table through data annotations, with ID as the key and Status as the
 * foreign key behind statusModel. Key material is kept as plain strings alongside the address and
 * the tax codes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("Company")]
    public class CompanyModel
    {
        [Key]
        public int ID { get; set; }
        public string CompanyName { get; set; }
        public string CharName { get; set; }
        public string BgColor { get; set; }
        public string CodeEghtesadi { get; set; }
        public string IdTax { get; set; }
        public string PvKey { get; set; }
        public string PubKey { get; set; }
        public string PubKeyOrg { get; set; }
        public string PostalCode { get; set; }
        public string Address { get; set; }
        public string Tell { get; set; }
        public string CodeShobe { get; set; }
        public string SabtGharardadId { get; set; }
        public string CodeGomrokEzhar { get; set; }
        public string CodeEghtesadiAzhans { get; set; }
        public string DbName { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// The ForeignKey attribute ties this navigation to the Status column, so statusModel
        /// resolves to the StatusModel whose key equals Status.
        /// </summary>
        [ForeignKey("Status")]
        public StatusModel statusModel { get; set; }
    }
}
