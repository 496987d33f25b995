/*
 * Maps a Vahed lookup row of the Vahed table, where Kalas lists the KalaModel rows whose Vahed
 * points to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("Vahed")]
    public class VahedModel
    {
        [Key]
        public int ID { get; set; }

        public string VahedName { get; set; }

        public ICollection<KalaModel> Kalas { get; set; }
    }
}
