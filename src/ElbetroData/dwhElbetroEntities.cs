namespace ElbetroData
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;

    /// <summary>
    /// The warehouse context, on the "dwhElbetroEntities" connection string that DwhHelper reads
    /// too. The warehouse exists, so no initializer runs.
    /// </summary>
    public class dwhElbetroEntities : DbContext
    {
        static dwhElbetroEntities()
        {
            Database.SetInitializer<dwhElbetroEntities>(null);
        }

        public dwhElbetroEntities() : base("name=dwhElbetroEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }

        public virtual DbSet<vmsa140_product_basic> vmsa140_product_basic { get; set; }
        public virtual DbSet<vmsa160_movtype> vmsa160_movtype { get; set; }
    }
}
