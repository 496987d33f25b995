/*
 * Reads invoices with their customer and lines, counts them by TaxStatus and by Mozoo, and queues
 * new invoices marked not sent until Save writes them through the context it was given.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class InvoiceRepository
    {
        private DbContextEf _db;
        public InvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public IEnumerable<InvoiceModel> GetAll()
        {
            // Include makes one query load each invoice's customer and lines. The result stays a
            // query, so each enumeration reads the database again, and because it is typed
            // IEnumerable, a caller's further filters run in memory.
            return _db.Invoice.Include(i => i.customerModel).Include(i => i.invoiceDetails);
        }

        /// <summary>
        /// Each count runs against the database, so invoices that were added but not yet saved are
        /// not counted.
        /// </summary>
        public int GetCount()
        {
            return _db.Invoice.Count();
        }
        public int GetCountAccept()
        {
            return _db.Invoice.Count(i => i.TaxStatus == InvoiceModel.TaxStatusAccept);
        }
        public int GetCountReject()
        {
            return _db.Invoice.Count(i => i.TaxStatus == InvoiceModel.TaxStatusReject);
        }
        public int GetCountForush()
        {
            return _db.Invoice.Count(i => i.Mozoo == InvoiceModel.MozooForush);
        }
        public int GetCountEslah()
        {
            return _db.Invoice.Count(i => i.Mozoo == InvoiceModel.MozooEslah);
        }
        public int GetCountEbtal()
        {
            return _db.Invoice.Count(i => i.Mozoo == InvoiceModel.MozooEbtal);
        }
        public int GetCountBargasht()
        {
            return _db.Invoice.Count(i => i.Mozoo == InvoiceModel.MozooBargasht);
        }

        /// <summary>
        /// Adds the invoice with its lines (invoiceDetails), not sent to the tax system yet.
        /// </summary>
        public bool Insert(InvoiceModel invoice)
        {
            try
            {
                invoice.TaxStatus = InvoiceModel.TaxStatusNotSent;
                _db.Invoice.Add(invoice);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes every pending change of the context. Under UnitOfWork this includes changes made
        /// through the other repositories that share it.
        /// </summary>
        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
