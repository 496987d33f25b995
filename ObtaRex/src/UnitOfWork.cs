/*
 * Opens one EF context on the named database and hands out repositories over it. Each repository
 * is built on its first read and reused after that. Because all of them share the context, an
 * entity loaded through one is tracked for all, and Save on any of them writes every repository's
 * pending changes. Dispose releases the context, and repositories already handed out must not be
 * used after it. To read afresh you need a new UnitOfWork, which is what the tests do to check
 * what was really written.
 */
using System;
using ObtaRex.Models;
using ObtaRex.Repository;

namespace ObtaRex
{
    /// <summary>
    /// One database, Maindb or a company's (its DbName), and the repositories over it.
    /// </summary>
    public class UnitOfWork : IDisposable
    {
        private readonly DbContextEf _db;
        private ApplicationSettingRepository _applicationSettingRepository;
        private CompanyRepository _companyRepository;
        private UserRepository _userRepository;
        private VahedRepository _vahedRepository;
        private KindKalaRepository _kindKalaRepository;
        private KindCustomerRepository _kindCustomerRepository;
        private KalaRepository _kalaRepository;
        private CustomerRepository _customerRepository;
        private InvoiceRepository _invoiceRepository;

        public UnitOfWork(string dbName)
        {
            _db = new DbContextEf(dbName);
        }

        /// <summary>
        /// ??= builds the repository on the first read and returns the same instance on every later
        /// read.
        /// </summary>
        public ApplicationSettingRepository ApplicationSettingRepository => _applicationSettingRepository ??= new ApplicationSettingRepository(_db);
        public CompanyRepository CompanyRepository => _companyRepository ??= new CompanyRepository(_db);
        public UserRepository UserRepository => _userRepository ??= new UserRepository(_db);
        public VahedRepository VahedRepository => _vahedRepository ??= new VahedRepository(_db);
        public KindKalaRepository KindKalaRepository => _kindKalaRepository ??= new KindKalaRepository(_db);
        public KindCustomerRepository KindCustomerRepository => _kindCustomerRepository ??= new KindCustomerRepository(_db);
        public KalaRepository KalaRepository => _kalaRepository ??= new KalaRepository(_db);
        public CustomerRepository CustomerRepository => _customerRepository ??= new CustomerRepository(_db);
        public InvoiceRepository InvoiceRepository => _invoiceRepository ??= new InvoiceRepository(_db);

        public void Dispose()
        {
            _db.Dispose();
        }
    }
}
