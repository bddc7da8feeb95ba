/*
 * Fetches the warehouse movement types whose codes are in the given array, in one query on a
 * context that each call opens and disposes.
 */
namespace ElbetroData.Dao
{
    using System.Collections.Generic;
    using System.Linq;

    public class MovementTypeDao
    {
        /// <summary>
        /// The warehouse movement types whose codes are given.
        /// </summary>
        public List<vmsa160_movtype> getMoveTypeByPallet(string[] moveTypes)
        {
            var codes = moveTypes.ToList();
            using (var db = new dwhElbetroEntities())
            {
                // ToList runs the query before the context is disposed, so callers get loaded rows
                // rather than a deferred query.
                return db.vmsa160_movtype.Where(m => codes.Contains(m.mmovtype)).ToList();
            }
        }
    }
}
