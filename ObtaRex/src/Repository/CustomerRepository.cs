/*
 * Wraps the Customer set of a DbContextEf supplied by its caller. Insert only adds to that set,
 * and nothing is written until Save calls SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class CustomerRepository
    {
        private DbContextEf _db;
        public CustomerRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<CustomerModel> GetAll()
        {
            // Include loads each customer's kind in the same query as the customer.
            return _db.Customer.Include(c => c.kindCustomerModel);
        }
        public bool Insert(CustomerModel customer)
        {
            try
            {
                _db.Customer.Add(customer);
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
