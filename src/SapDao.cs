/*
 * Returns the Prod_no_18 value of the first DataProduct row whose Prod_no_7 equals the given code,
 * or null when no row matches.
 */
using System.Linq;

namespace DatabaseCore
{
    public class SapDao : ISapDao
    {
        public string GetMaterialNo(string productCode)
        {
            using (var db = new ExportDBEntities())
            {
                return db.DataProduct.Where(x => x.Prod_no_7 == productCode).Select(x => x.Prod_no_18).FirstOrDefault();
            }
        }
    }
}
