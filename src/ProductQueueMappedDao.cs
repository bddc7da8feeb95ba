/*
 * Stores and removes product-to-queue mapping rows, and each method opens and disposes its own
 * ExportDBEntities context. The lookup and the keyed delete match the order number against OrderNo
 * and the material number against ProductId, and act only on the first matching row.
 */
using ElbetroData.Dao;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DatabaseCore;
namespace DatabaseCore
{
    public class ProductQueueMappedDao : IProductQueueMappedDao
    {
        public bool Insert(ProductQueueMapped entity)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                dbEntities.ProductQueueMapped.Add(entity);
                return dbEntities.SaveChanges() > 0;
            }
        }

        public bool InsertCollection(List<ProductQueueMapped> entity)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                foreach (var item in entity)
                {
                    // Each item's Date is overwritten with the current time before it is added,
                    // which also changes the caller's objects. An empty list saves nothing and
                    // returns false.
                    item.Date = DateTime.Now;
                    dbEntities.ProductQueueMapped.Add(item);
                }
                return dbEntities.SaveChanges() > 0;
            }
        }

        public bool Delete(ProductQueueMapped entity)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                // Remove expects an entity tracked by this context, so the caller's entity, loaded
                // by another context, is attached first.
                dbEntities.ProductQueueMapped.Attach(entity);
                dbEntities.ProductQueueMapped.Remove(entity);
                return dbEntities.SaveChanges() > 0;
            }
        }

        public ProductQueueMapped GetByOrderNoAndMaterialNo(string orderNo, string materialNo)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                var queryable = dbEntities.ProductQueueMapped.Where(q =>
                q.OrderNo == orderNo &&
                q.ProductId == materialNo
                );
                // Count runs one query and FirstOrDefault runs a second; null is returned when no
                // row matches.
                if (queryable == null || queryable.Count() == 0) return null;
                return queryable.FirstOrDefault();
            }
        }

        public bool DeleteByOrderNoAndMaterialNoAndPlantCode(string orderNo, string materialNo, string plantCode)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                var queryable = dbEntities.ProductQueueMapped.Where(q =>
                q.OrderNo == orderNo &&
                q.ProductId == materialNo &&
                q.PlantCode == plantCode
                );
                // Returns false when nothing matches; when several rows match, only the first one
                // returned is removed.
                if (queryable == null || queryable.Count() == 0) return false;
                dbEntities.ProductQueueMapped.Remove(queryable.FirstOrDefault());
                return dbEntities.SaveChanges() > 0;
            }
        }
    }
}
