/*
 * Reads and changes production queue rows, and each method opens and disposes its own
 * ExportDBEntities context, so entities passed in or returned are not tracked between calls. Reads
 * sort the queue and add an active special rate and a product name before returning. Pause,
 * priority, delete-by-id and plant/qty edits act only on rows whose IsProcessing is true. The
 * delete-by-id and plant/qty edits also add tbl_Transaction log rows and call OrderDetailDao so
 * the order detail records follow the queue change.
 */
using ElbetroData.Dao;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace DatabaseCore
{
    public class ProdQueueDao : IProdQueueDao
    {
        public bool Insert(ProdQueue entity)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                dbEntities.ProdQueue.Add(entity);
                // Returns true when SaveChanges writes at least one row; a database error throws
                // from SaveChanges instead of returning false.
                return dbEntities.SaveChanges() > 0;
            }
        }

        public int ClearData()
        {
            using (var dbEntities = new ExportDBEntities())
            {
                // Raw SQL removes only rows whose IsActive is 'true' and returns the number
                // deleted, 0 when none, so inactive rows stay in the table.
                return dbEntities.Database.ExecuteSqlCommand("delete ProdQueue where IsActive = 'true'");
            }
        }

        public bool InsertCollection(List<ProdQueue> entity)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                foreach (var item in entity)
                {
                    dbEntities.ProdQueue.Add(item);
                }

                // All items go through one SaveChanges call, so an empty list returns false and
                // rows are saved together rather than one by one.
                return dbEntities.SaveChanges() > 0;
            }
        }

        public List<ProdQueue> GetAllQueues()
        {
            List<ProdQueue> entity;

            using (var dbEntities = new ExportDBEntities())
            {
                // Sorting by product code, then date, then id groups each product's entries and
                // gives entries with the same date a fixed id order.
                entity = (from q in dbEntities.ProdQueue select q)
                .OrderBy(x => x.ProductCode)
                .ThenBy(x => x.Date)
                .ThenBy(x => x.id).ToList();

                // Only percents active today count: IsActive true and today between StartDate and
                // EndDate inclusive, so a StartDate or EndDate equal to today still applies.
                var specialPercents = dbEntities.ProductSpecialPercent
                    .Where(specialPercent => specialPercent.IsActive == true && DateTime.Today >= specialPercent.StartDate
                    && DateTime.Today <= specialPercent.EndDate)
                    .ToList();

                // Each matching percent overwrites Rate in memory only, because this method never
                // calls SaveChanges. When two active percents share a product code, the one later
                // in the query result wins.
                foreach (var specialPercent in specialPercents)
                {
                    foreach (var prodQueue in entity)
                    {
                        if (prodQueue.ProductCode == specialPercent.ProductCode)
                        {
                            prodQueue.Rate = specialPercent.PercentSpecial;
                        }
                    }
                }

                // Names are fetched once for the distinct codes rather than per row; a queue entry
                // with no matching mmatno keeps its ProductName unchanged.
                var arrprodCode = entity.Select(q => q.ProductCode).Distinct().ToArray();
                var prodDao = new ProductsDao();
                var products = prodDao.getProductNames(arrprodCode);

                foreach (var q in entity)
                {
                    foreach (var product in products)
                    {
                        if (q.ProductCode == product.mmatno)
                        {
                            q.ProductName = product.mmateng;
                        }
                    }
                }

                return entity.ToList();
            }
        }

        /// <summary>
        /// Copies only IsActive for each id. Ids not found are skipped, and unlike the single-row
        /// overload there is no IsProcessing check. SingleOrDefault throws if an id matches more
        /// than one row.
        /// </summary>
        public bool UpdateQueuePause(List<ProdQueue> qs)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                foreach (var q in qs)
                {
                    var updateQueue = dbEntities.ProdQueue.SingleOrDefault(qq => qq.id == q.id);
                    if (updateQueue != null)
                    {
                        updateQueue.IsActive = q.IsActive;
                    }

                }
                // Returns false when no value actually changed, since properties set to their
                // current value produce no update.
                return dbEntities.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// The isActive parameter defaults to true, so a call that leaves it out makes the row
        /// active again; UpdateBy records the user.
        /// </summary>
        public bool UpdateQueuePause(long qid, string updateBy, bool isActive = true)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                var updateQueue = dbEntities.ProdQueue.Where(q => q.id == qid).FirstOrDefault();
                // A missing row, or one whose IsProcessing is false, returns false without changing
                // anything.
                if (!(updateQueue?.IsProcessing ?? false))
                {
                    return false;
                }
                updateQueue.UpdateBy = updateBy;
                updateQueue.IsActive = isActive;
                return dbEntities.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Sets Priority for each listed id within one context. The first id that is missing or not
        /// processing returns false before SaveChanges, so priorities already set for earlier items
        /// are dropped with the context.
        /// </summary>
        public bool UpdateQueuePriority(IList<ProdQueue> entityList)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                foreach (var item in entityList)
                {
                    var updateQueue = dbEntities.ProdQueue.Where(q => q.id == item.id).FirstOrDefault();
                    if (!(updateQueue?.IsProcessing ?? false))
                    {
                        return false;
                    }
                    updateQueue.Priority = item.Priority;
                }
                return dbEntities.SaveChanges() > 0;
            }

        }

        /// <summary>
        /// The entity is attached so Remove can mark it deleted; SaveChanges then deletes the row
        /// by its key.
        /// </summary>
        public bool Delete(ProdQueue entity)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                dbEntities.ProdQueue.Attach(entity);
                dbEntities.ProdQueue.Remove(entity);
                return dbEntities.SaveChanges() > 0;
            }
        }

        public bool Delete(long id, string user)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                var queue = dbEntities.ProdQueue.Where(q => q.id == id).FirstOrDefault();
                // Same guard as the pause method: a missing id, or a row that is not processing,
                // returns false.
                if (!(queue?.IsProcessing ?? false))
                {
                    return false;
                }

                // The deletion is logged as a transaction with Qty 0 and plant '-', built from the
                // order number and product code while the queue row is still loaded.
                tbl_Transaction tr = new tbl_Transaction()
                {
                    OrderNo = queue.OrderNo,
                    MaterialNo = queue.ProductCode,
                    Plant = "-",
                    Qty = 0,
                    UpdateBy = user,
                    UpdateDate = DateTime.Now,
                    Result = "Deleted Queue"
                };

                // Flags the first order detail that matches the order and material; when no such
                // detail exists, this step is skipped.
                var orderdetail = dbEntities.tbl_OrderDetail.Where(dd => dd.OrderNo == queue.OrderNo && dd.MaterialNo == queue.ProductCode).FirstOrDefault();
                if (orderdetail != null)
                {
                    orderdetail.IsDeleteFromQueue = true;
                }

                dbEntities.tbl_Transaction.Add(tr);

                OrderDetailDao dao = new OrderDetailDao();
                // Converts the whole queue Qty to int for the order detail DAO, and
                // Convert.ToInt32 throws OverflowException outside the Int32 range. This call runs
                // before this context's SaveChanges.
                dao.UpdateReceivedQtyWithMatNo(tr.OrderNo, tr.MaterialNo, Convert.ToInt32(queue.Qty), user);
                dbEntities.ProdQueue.Remove(queue);

                // The log row, the detail flag and the queue removal are saved together in this
                // one SaveChanges.
                return dbEntities.SaveChanges() > 0;

            }
        }

        public bool DeleteByOrder(string OrderNo)
        {
            using (var db = new ExportDBEntities())
            {
                // A parameterised delete removes every queue row for the order, whatever its
                // IsActive or IsProcessing, and returns false when the order had none.
                var deletedRows = db.Database.ExecuteSqlCommand(
                    "DELETE FROM ProdQueue WHERE OrderNo = @OrderNo",
                    new SqlParameter("@OrderNo", OrderNo)
                );
                return deletedRows > 0;
            }
        }


        /// <summary>
        /// Applies plant and quantity edits item by item, logs each real change as a transaction
        /// and passes it on to OrderDetailDao. As in the priority update, the first missing or
        /// non-processing id returns false before this context saves anything.
        /// </summary>
        public bool UpdateChangePlantAndQty(List<ProdQueue> qs, string user)
        {
            using (var dbEntities = new ExportDBEntities())
            {
                foreach (var qupdate in qs)
                {
                    var q = dbEntities.ProdQueue.FirstOrDefault(e => e.id == qupdate.id);
                    if (!(q?.IsProcessing ?? false))
                    {
                        return false;
                    }

                    string msg;
                    tbl_Transaction tr;
                    OrderDetailDao orderdetaildao;

                    if (qupdate.PlantCode != q.PlantCode)
                    {
                        // The Result text contains HTML tags that color the new plant red.
                        msg = string.Format("Revised Plant from {0} to <b><font color='red'>{1}</font></b> by {2} On {3}",
                            q.PlantCode,
                            qupdate.PlantCode,
                            user, DateTime.Now.ToString()
                        );

                        tr = new tbl_Transaction()
                        {
                            OrderNo = qupdate.OrderNo,
                            MaterialNo = qupdate.ProductCode,
                            Plant = "-",
                            Qty = 0,
                            UpdateBy = user,
                            UpdateDate = DateTime.Now,
                            Result = msg
                        };
                        dbEntities.tbl_Transaction.Add(tr);

                        orderdetaildao = new OrderDetailDao();
                        orderdetaildao.UpdateReceivedPlantWithMatNo(tr.OrderNo, tr.MaterialNo, qupdate.PlantCode, user);
                    }

                    if (qupdate.Qty != q.Qty)
                    {
                        msg = string.Format("Revised QTY from {0} to <b><font color='red'>{1}</font></b> by {2} On {3}",
                            q.Qty,
                            qupdate.Qty,
                            user, DateTime.Now.ToString()
                        );

                        // The transaction Qty is the signed change. For example, old 10 and new 7
                        // give q.Qty - qupdate.Qty = 3, which is logged as -3, while the order
                        // detail DAO receives the positive 3.
                        tr = new tbl_Transaction()
                        {
                            OrderNo = qupdate.OrderNo,
                            MaterialNo = qupdate.ProductCode,
                            Plant = "-",
                            Qty = (-1) * Convert.ToInt32(q.Qty - qupdate.Qty),
                            UpdateBy = user,
                            UpdateDate = DateTime.Now,
                            Result = msg
                        };
                        dbEntities.tbl_Transaction.Add(tr);


                        orderdetaildao = new OrderDetailDao();
                        orderdetaildao.UpdateReceivedQtyWithMatNo(tr.OrderNo, tr.MaterialNo, Convert.ToInt32(q.Qty - qupdate.Qty), user);

                    }

                    // Stored values are overwritten even when they are unchanged. Resetting Date
                    // to now moves this row after same-date entries of its product in the
                    // GetAllQueues order.
                    q.PlantCode = qupdate.PlantCode;
                    q.Qty = qupdate.Qty;
                    q.Date = DateTime.Now;
                    q.UpdateBy = user;
                }
                return dbEntities.SaveChanges() > 0;
            }
        }
    }
}
