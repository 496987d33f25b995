/*
 * Maps one row of the ApplicationSetting table: an integer ID as the primary key, and a Key and
 * Value pair.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObtaRex.Models
{
    [Table("ApplicationSetting")]
    public class ApplicationSettingModel
    {
        [Key]
        public int ID { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
