/*
 * Maps a row of the KindKala table, the list that fills AddKala's kind combo.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("KindKala")]
    public class KindKalaModel
    {
        [Key]
        public int ID { get; set; }

        public string KindName { get; set; }
    }
}
