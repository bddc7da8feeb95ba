
/*
 * Reads and writes ProductSpecialPercent rows, each method in its own short-lived ExportDBEntities
 * context, and reports writes as true when at least one row was affected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace DatabaseCore.Dao
{
    public class ProductSpecialDao
    {
        public List<ProductSpecialPercent> GetAll()
        {
            using var context = new ExportDBEntities();
            return context.ProductSpecialPercent.Select(x => x).ToList();
        }

        /// <summary>
        /// Returns only rows whose IsActive equals the argument.
        /// </summary>
        public List<ProductSpecialPercent> GetAll(bool isActive)
        {
            using var context = new ExportDBEntities();
            return context.ProductSpecialPercent.Where(x=> x.IsActive == isActive ).ToList();
        }

        public bool Insert(ProductSpecialPercent entity)
        {
            using var context = new ExportDBEntities();
            context.ProductSpecialPercent.Add(entity);
            return context.SaveChanges() > 0;
        }

        public bool Delete(int Id)
        {
            using var context = new ExportDBEntities();
            // Set The Value For Parameter And SQL Query
            
            var delete = context.Database.ExecuteSqlCommand("DELETE FROM ProductSpecialPercent WHERE Id = @Id ", new SqlParameter("@Id", Id));


            return delete > 0;
        }
        /// <summary>
        /// Applies a partial update to the stored row: a PercentSpecial of -1, or a null StartDate
        /// or EndDate, keeps the stored value, while IsActive is always overwritten. Returns false
        /// when no row has the given Id.
        /// </summary>
        public bool Update(ProductSpecialPercent entity)
        {
            using var context = new ExportDBEntities();
            var data = context.ProductSpecialPercent.Where(x => x.Id == entity.Id).FirstOrDefault();
            if (data == null)
            {
                return false;
            }
            if (entity.PercentSpecial != -1)
            {
                data.PercentSpecial = entity.PercentSpecial;
            }

            if (entity.StartDate != null)
            {
                data.StartDate = entity.StartDate;
            }

            if (entity.EndDate != null)
            {
                data.EndDate = entity.EndDate;
            }
            data.IsActive = entity.IsActive;
            return context.SaveChanges() > 0;
        }
    }
}
