/*
 * Lists goods with their Vahed and kind loaded in the same query, and queues new goods that Save
 * writes through the context it was given.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class KalaRepository
    {
        private DbContextEf _db;
        public KalaRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<KalaModel> GetAll()
        {
            return _db.Kala.Include(k => k.vahedModel).Include(k => k.kindkalaModel);
        }
        public bool Insert(KalaModel kala)
        {
            try
            {
                // Add only marks the item as added; nothing reaches the database before Save.
                _db.Kala.Add(kala);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
