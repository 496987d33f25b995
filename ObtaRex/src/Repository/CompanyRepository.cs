/*
 * Wraps the Company set of a DbContextEf supplied by its caller. Reads go straight to that set.
 * Insert numbers each new company and names its database, but nothing reaches the database until
 * Save calls SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class CompanyRepository
    {
        private DbContextEf _db;
        public CompanyRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<CompanyModel> GetAll()
        {
            // Returns the set itself, so the query runs again each time the result is enumerated.
            return _db.Company;
        }
        public CompanyModel? GetById(int id)
        {
            // Find returns null when no company has this ID.
            return _db.Company.Find(id);
        }

        public CompanyModel? GetByDbName(string dbName)
        {
            return _db.Company.Where(c => c.DbName == dbName).FirstOrDefault();
        }

        /// <summary>
        /// The company gets the next free ID and, as its own database, "Company" and that ID.
        /// </summary>
        public bool Insert(CompanyModel company)
        {
            try
            {
                // The next ID is one more than the highest, or 1 for an empty table. For example,
                // IDs 1, 2 and 5 give ID 6 and DbName Company6.
                company.ID = (_db.Company.Max(c => (int?)c.ID) ?? 0) + 1;
                company.DbName = "Company" + company.ID;
                company.Status = 1;
                _db.Company.Add(company);
                return true;
            }
            catch (Exception)
            {
                // Any failure returns false, and the company is not added.
                return false;
            }
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
