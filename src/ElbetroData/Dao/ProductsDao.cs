/*
 * Fetches the warehouse products whose material numbers are in the given array, in one query on a
 * context that each call opens and disposes.
 */
namespace ElbetroData.Dao
{
    using System.Collections.Generic;
    using System.Linq;

    public class ProductsDao
    {
        /// <summary>
        /// The warehouse products whose material numbers are given.
        /// </summary>
        public List<vmsa140_product_basic> getProductNames(string[] matnos)
        {
            // An empty array matches nothing and yields an empty list.
            var numbers = matnos.ToList();
            using (var db = new dwhElbetroEntities())
            {
                return db.vmsa140_product_basic.Where(p => numbers.Contains(p.mmatno)).ToList();
            }
        }
    }
}
