/*
 * Reads the Vahed rows. The set itself is returned, so each enumeration queries the database
 * again.
 */
using System.Collections.Generic;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class VahedRepository
    {
        private DbContextEf _db;
        public VahedRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<VahedModel> GetAll()
        {
            return _db.Vahed;
        }
    }
}
