/*
 * Maps ExportDB for Entity Framework 6, with one DbSet for each of fifteen entity classes. Classes
 * without [Key] are keyed by their Id property, and each set reads the table named exactly as its
 * class.
 */
namespace DatabaseCore
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;

    /// <summary>
    /// The ExportDB context, on the "ExportDBEntities" connection string of the caller's config
    /// file. The database exists, so no initializer runs.
    /// </summary>
    public class ExportDBEntities : DbContext
    {
        static ExportDBEntities()
        {
            // This runs once, before the first context is built, so it covers every instance.
            // Without it, EF6 would try to create the database when it does not exist.
            Database.SetInitializer<ExportDBEntities>(null);
        }

        /// <summary>
        /// The name= form makes EF6 throw when the config has no such entry, rather than treat the
        /// text as a database name.
        /// </summary>
        public ExportDBEntities() : base("name=ExportDBEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }

        public virtual DbSet<tbl_PlantDomExport> tbl_PlantDomExport { get; set; }
        public virtual DbSet<tbl_Order> tbl_Order { get; set; }
        public virtual DbSet<CountryDestination> CountryDestination { get; set; }
        public virtual DbSet<ProductMovementTemp> ProductMovementTemp { get; set; }
        public virtual DbSet<ProductSpecialPercent> ProductSpecialPercent { get; set; }
        public virtual DbSet<tbl_OrderDetail> tbl_OrderDetail { get; set; }
        public virtual DbSet<tbl_Transaction> tbl_Transaction { get; set; }
        public virtual DbSet<ProdQueue> ProdQueue { get; set; }
        public virtual DbSet<ProductQueueMapped> ProductQueueMapped { get; set; }
        public virtual DbSet<tbl_GenerateNo> tbl_GenerateNo { get; set; }
        public virtual DbSet<tbl_Role> tbl_Role { get; set; }
        public virtual DbSet<tbl_User> tbl_User { get; set; }
        public virtual DbSet<tbl_RoleToOrderStatus> tbl_RoleToOrderStatus { get; set; }
        public virtual DbSet<tbl_OrderStatus> tbl_OrderStatus { get; set; }
        public virtual DbSet<DataProduct> DataProduct { get; set; }
    }
}
