/*
 * Maps a row of the KindCustomer table, the list that fills AddCustomer's kind combo.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("KindCustomer")]
    public class KindCustomerModel
    {
        [Key]
        public int ID { get; set; }

        public string KindName { get; set; }
    }
}
