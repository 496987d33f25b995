/*
 * Reads the KindCustomer rows. The set itself is returned, so each enumeration queries the
 * database again.
 */
using System.Collections.Generic;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class KindCustomerRepository
    {
        private DbContextEf _db;
        public KindCustomerRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<KindCustomerModel> GetAll()
        {
            return _db.KindCustomer;
        }
    }
}
