/*
 * Exercises the repositories through UnitOfWork against SQLite files in the output's Databases
 * folder. The constructor removes those files, and xUnit builds a new instance for every test, so
 * each test begins with databases made anew. The assembly's CollectionBehavior setting runs the
 * tests one at a time. Each test writes through one UnitOfWork and checks through a new one, so
 * values come from the file and not from entities the first context still tracks.
 */
using System;
using System.IO;
using System.Linq;
using ObtaRex.Models;
using Xunit;

namespace ObtaRex.Tests
{
    /// <summary>
    /// The data layer as the windows use it; each test starts from databases made anew from the
    /// shipped scripts.
    /// </summary>
    public class DataTests
    {
        private static readonly string DatabasesFolder = Path.Combine(AppContext.BaseDirectory, "Databases");

        public DataTests()
        {
            // Only *.sqlite3 files are removed. The folder must already exist, or
            // Directory.GetFiles throws.
            foreach (var file in Directory.GetFiles(DatabasesFolder, "*.sqlite3"))
                File.Delete(file);
        }

        [DatabaseFact]
        public void WindowState_IsSavedAndReadBack_AsMainWindowDoesIt()
        {
            using (var unitofwork = new UnitOfWork("Maindb"))
            {
                // A fresh Maindb holds "false" here. The steps that follow are read, change,
                // Update, then Save.
                var setting = unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                Assert.Equal("false", setting.Value);
                setting.Value = "true";
                unitofwork.ApplicationSettingRepository.Update(setting);
                unitofwork.ApplicationSettingRepository.Save();
            }
            // A second context proves the value was written to the file and is not just held by
            // the first context's tracked entity.
            using (var unitofwork = new UnitOfWork("Maindb"))
            {
                Assert.Equal("true", unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow").Value);
                Assert.NotNull(unitofwork.ApplicationSettingRepository.GetByKey("tax_apiversion"));
                Assert.Equal('0', unitofwork.ApplicationSettingRepository.GetByKey("StoreState").Value[10]);

                // A detached copy of a setting already loaded replaces the loaded one.
                var loaded = unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                // The copy has the same key as an entity this context still tracks. Update must
                // cope with two instances of one key and still return true.
                Assert.True(unitofwork.ApplicationSettingRepository.Update(new ApplicationSettingModel { ID = loaded.ID, Key = loaded.Key, Value = "false" }));
                unitofwork.ApplicationSettingRepository.Save();
            }
            // A third context checks that the detached copy's value is the one that was written.
            using (var unitofwork = new UnitOfWork("Maindb"))
                Assert.Equal("false", unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow").Value);
        }

        [DatabaseFact]
        public void Companies_AreListedFoundAndAdded_WithTheirOwnDatabase()
        {
            string dbName;
            using (var unitofwork = new UnitOfWork("Maindb"))
            {
                // A fresh Maindb holds exactly one company, and it has no IdTax or PvKey yet.
                var first = Assert.Single(unitofwork.CompanyRepository.GetAll());
                Assert.Equal(first.ID, unitofwork.CompanyRepository.GetByDbName(first.DbName).ID);
                Assert.True(string.IsNullOrEmpty(first.IdTax) && string.IsNullOrEmpty(first.PvKey));

                var company = new CompanyModel { CompanyName = "دوم" };
                // Only the name is set. The assertions below expect Insert and Save to give the
                // new company its own ID and a DbName different from the first company's.
                Assert.True(unitofwork.CompanyRepository.Insert(company));
                unitofwork.CompanyRepository.Save();
                dbName = company.DbName;
                Assert.NotEqual(first.ID, company.ID);
                Assert.NotEqual(first.DbName, dbName);
            }
            using (var unitofwork = new UnitOfWork("Maindb"))
                Assert.Equal("دوم", unitofwork.CompanyRepository.GetByDbName(dbName).CompanyName);

            // The new company's database file does not exist yet. Opening it and reading Vahed
            // must create the file with Vahed rows already in it.
            Assert.False(File.Exists(Path.Combine(DatabasesFolder, dbName + ".sqlite3")));
            using (var unitofwork = new UnitOfWork(dbName))
                Assert.NotEmpty(unitofwork.VahedRepository.GetAll());
            Assert.True(File.Exists(Path.Combine(DatabasesFolder, dbName + ".sqlite3")));
        }

        private static long AddCustomer(UnitOfWork unitofwork, string name)
        {
            // Uses the first customer kind. Save runs before ID is read, so the database has
            // already assigned it.
            var customer = new CustomerModel { CustomerName = name, Kind = unitofwork.KindCustomerRepository.GetAll().First().ID, Status = 1 };
            unitofwork.CustomerRepository.Insert(customer);
            unitofwork.CustomerRepository.Save();
            return customer.ID;
        }

        [DatabaseFact]
        public void Dashboard_CountsInvoicesBySubjectAndStatus()
        {
            using (var unitofwork = new UnitOfWork("Company1"))
            {
                long customer = AddCustomer(unitofwork, "مشتری");
                // Subjects 1, 2, 3 and 4 occur 3, 2, 1 and 4 times; these are the four subject
                // counts the assertion below expects.
                int[] subjects = { 1, 1, 1, 2, 2, 3, 4, 4, 4, 4 };
                foreach (int mozoo in subjects)
                    unitofwork.InvoiceRepository.Insert(new InvoiceModel { Customer = customer, InvoiceDate = DateTime.Today, Mozoo = mozoo });
                unitofwork.InvoiceRepository.Save();
                // A new invoice is not sent; mark two accepted and three rejected as the tax system would.
                var invoices = unitofwork.InvoiceRepository.GetAll().ToList();
                Assert.All(invoices, i => Assert.Equal(InvoiceModel.TaxStatusNotSent, i.TaxStatus));
                // The entities from GetAll are tracked, so editing them and calling Save writes
                // the new status. Two become accepted, the next three rejected, and the last five
                // stay not sent.
                invoices.Take(2).ToList().ForEach(i => i.TaxStatus = InvoiceModel.TaxStatusAccept);
                invoices.Skip(2).Take(3).ToList().ForEach(i => i.TaxStatus = InvoiceModel.TaxStatusReject);
                unitofwork.InvoiceRepository.Save();
            }
            using (var unitofwork = new UnitOfWork("Company1"))
            {
                var invoices = unitofwork.InvoiceRepository;
                // Expected values: total 10, accepted 2, rejected 3, then 3, 2, 1 and 4 for
                // GetCountForush, GetCountEslah, GetCountEbtal and GetCountBargasht.
                Assert.Equal(new[] { 10, 2, 3, 3, 2, 1, 4 }, new[] { invoices.GetCount(), invoices.GetCountAccept(), invoices.GetCountReject(),
                    invoices.GetCountForush(), invoices.GetCountEslah(), invoices.GetCountEbtal(), invoices.GetCountBargasht() });
            }
        }

        [DatabaseFact]
        public void GoodsCustomersAndAnInvoiceWithLines_AreSavedAndReadBack()
        {
            long customer;
            using (var unitofwork = new UnitOfWork("Company1"))
            {
                // The last Vahed and kind are used. Only the first item sets TaxId and
                // NerkhArzesh; the second leaves them at their defaults.
                var vahed = unitofwork.VahedRepository.GetAll().Last();
                var kind = unitofwork.KindKalaRepository.GetAll().Last();
                unitofwork.KalaRepository.Insert(new KalaModel { KalaName = "کالا الف", TaxId = "2330000000014", Vahed = vahed.ID, Kind = kind.ID, NerkhArzesh = 10, Status = 1 });
                unitofwork.KalaRepository.Insert(new KalaModel { KalaName = "کالا ب", Vahed = vahed.ID, Kind = kind.ID, Status = 1 });
                unitofwork.KalaRepository.Save();
                customer = AddCustomer(unitofwork, "مشتری الف");
            }
            using (var unitofwork = new UnitOfWork("Company1"))
            {
                var goods = unitofwork.KalaRepository.GetAll().ToList();
                Assert.Equal(new[] { "کالا الف", "کالا ب" }, goods.Select(k => k.KalaName));
                Assert.Equal(10, goods[0].NerkhArzesh);
                // The Include calls in GetAll fill vahedModel and kindkalaModel, so no separate
                // lookup is needed.
                Assert.Equal(unitofwork.VahedRepository.GetAll().Last().VahedName, goods[0].vahedModel.VahedName);
                Assert.Equal(unitofwork.KindKalaRepository.GetAll().Last().KindName, goods[0].kindkalaModel.KindName);
                var saved = Assert.Single(unitofwork.CustomerRepository.GetAll());
                Assert.Equal("مشتری الف", saved.CustomerName);
                Assert.NotNull(saved.kindCustomerModel);

                // Lines follow the goods by position with Tedad n + 2, which is 2 for the first
                // and 3 for the second, each at Fee 1000. The total read back is therefore 2×1000
                // + 3×1000 = 5000.
                unitofwork.InvoiceRepository.Insert(new InvoiceModel
                {
                    Customer = customer,
                    InvoiceDate = new DateTime(2026, 3, 21),
                    Mozoo = InvoiceModel.MozooForush,
                    invoiceDetails = goods.Select((k, n) => new InvoiceDetailModel { Kala = k.ID, Tedad = n + 2, Fee = 1000 }).ToList()
                });
                unitofwork.InvoiceRepository.Save();
            }
            using (var unitofwork = new UnitOfWork("Company1"))
            {
                // A new context must load the customer and both lines from the database through
                // the Include calls in GetAll.
                var invoice = Assert.Single(unitofwork.InvoiceRepository.GetAll());
                Assert.Equal("مشتری الف", invoice.customerModel.CustomerName);
                Assert.Equal(new DateTime(2026, 3, 21), invoice.InvoiceDate);
                Assert.Equal(5000, invoice.invoiceDetails.Sum(d => d.Tedad * d.Fee));
                Assert.Equal(2, invoice.invoiceDetails.Select(d => d.Kala).Distinct().Count());
            }
        }

        [DatabaseFact]
        public void ChangedPassword_IsReadBack()
        {
            using (var unitofwork = new UnitOfWork("Maindb"))
            {
                // User 1 of a fresh Maindb has the password "admin". The tracked entity is edited
                // and saved without any Update call, relying on change tracking alone.
                var user = unitofwork.UserRepository.GetById(1);
                Assert.Equal("admin", user.Password);
                user.Password = "new-pass";
                unitofwork.UserRepository.Save();
            }
            using (var unitofwork = new UnitOfWork("Maindb"))
                Assert.Equal("new-pass", unitofwork.UserRepository.GetById(1).Password);
        }
    }
}
