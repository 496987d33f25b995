/*
 * Maps a row of the Status table: an integer ID and its StatusName.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("Status")]
    public class StatusModel
    {
        [Key]
        public int ID { get; set; }
        public string StatusName { get; set; }
    }
}
