using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;

namespace ObtaRex.Models
{
    /// <summary>
    /// Registers the SQLite provider for EF6 in code, as no configuration file does it.
    /// </summary>
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }

    /// <summary>
    /// One SQLite database file, Databases/&lt;dbName&gt;.sqlite3 in the program's folder: Maindb, or a
    /// company's own database named by its DbName. A file that does not exist yet is created from the
    /// script shipped beside it, Maindb.sql for Maindb and Company.sql for a company.
    /// </summary>
    [DbConfigurationType(typeof(SQLiteConfiguration))]
    public class DbContextEf : DbContext
    {
        static DbContextEf()
        {
            Database.SetInitializer<DbContextEf>(null);
        }

        public DbContextEf(string dbName) : base(OpenDatabase(dbName), true)
        {
        }

        public DbSet<ApplicationSettingModel> ApplicationSetting { get; set; }
        public DbSet<CompanyModel> Company { get; set; }
        public DbSet<UserModel> User { get; set; }
        public DbSet<VahedModel> Vahed { get; set; }
        public DbSet<KindKalaModel> KindKala { get; set; }
        public DbSet<KindCustomerModel> KindCustomer { get; set; }
        public DbSet<KalaModel> Kala { get; set; }
        public DbSet<CustomerModel> Customer { get; set; }
        public DbSet<InvoiceModel> Invoice { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The program numbers its companies itself (CompanyRepository.Insert).
            modelBuilder.Entity<CompanyModel>().Property(c => c.ID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }

        private static DbConnection OpenDatabase(string dbName)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases");
            string file = Path.Combine(folder, dbName + ".sqlite3");
            bool isNew = !File.Exists(file);
            var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = file }.ConnectionString);
            if (isNew)
            {
                string script = File.ReadAllText(Path.Combine(folder, dbName == "Maindb" ? "Maindb.sql" : "Company.sql"));
                connection.Open();
                using (var command = new SQLiteCommand(script, connection))
                    command.ExecuteNonQuery();
                connection.Close();
            }
            return connection;
        }
    }
}
