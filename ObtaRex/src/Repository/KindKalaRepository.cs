/*
 * Reads the KindKala rows. The set itself is returned, so each enumeration queries the database
 * again.
 */
using System.Collections.Generic;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class KindKalaRepository
    {
        private DbContextEf _db;
        public KindKalaRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<KindKalaModel> GetAll()
        {
            return _db.KindKala;
        }
    }
}
