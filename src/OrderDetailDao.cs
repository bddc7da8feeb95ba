/*
 * Reads and writes order detail lines in tbl_OrderDetail through the ExportDBEntities context.
 * Lines are matched either by order number plus item number or by order number plus material
 * number. Each method opens and disposes its own context, so no state is shared between calls and
 * each write commits within its own call. Write methods report success as the save affecting at
 * least one row, so a call that finds nothing to change returns false. Most receiving methods move
 * quantity between ReceivedQty and RemainingQty, and IsOrderDetailCompleted reads RemainingQty to
 * decide whether an order is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DatabaseCore
{
    public class OrderDetailDao : IOrderDetailDao
    {
        /// <summary>
        /// Adds every item to one context and writes them in a single SaveChanges call; an empty
        /// list saves nothing and returns false.
        /// </summary>
        public bool Insert(List<tbl_OrderDetail> entity)
        {
            using (var dbContext = new ExportDBEntities())
            {
                foreach(var item in entity){
                    dbContext.tbl_OrderDetail.Add(item);
                }

                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Adds the line as given; OrderNo, ItemNo and the audit fields must already be set by the
        /// caller, since nothing here fills them.
        /// </summary>
        public bool Insert(tbl_OrderDetail entity)
        {
            using (var dbContext = new ExportDBEntities())
            {
                dbContext.tbl_OrderDetail.Add(entity);
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Finds the stored line by OrderNo and ItemNo and copies the editable fields onto it.
        /// Keys, creator fields, ReceivedQty and RemainingQty stay as stored. Returns false when no
        /// line matches.
        /// </summary>
        public bool Update(tbl_OrderDetail entity)
        {
            using (var dbContext = new ExportDBEntities())
            {
                var data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == entity.OrderNo && x.ItemNo == entity.ItemNo).FirstOrDefault();
                if (data == null) return false;
                data.ItemId= entity.ItemId;
                data.MaterialNo = entity.MaterialNo;
                data.Plant = entity.Plant;
                data.Qty = entity.Qty;
                data.Amount = entity.Amount;
                data.Package = entity.Package;
                data.Weight = entity.Weight;
                data.Comment = entity.Comment;
                data.ApproveQty = entity.ApproveQty;
                data.UpdateBy = entity.UpdateBy;
                data.UpdateDate = entity.UpdateDate;
                data.Rate = entity.Rate;
                data.ValidFrom = entity.ValidFrom;
                data.ValidTo = entity.ValidTo;
                return dbContext.SaveChanges() > 0;
            }
        }
        

        /// <summary>
        /// Merges a submitted list into the order. Items whose ItemNo already exists under orderNo
        /// are updated in place, and the rest are inserted as new lines, all saved in one call.
        /// Stored lines missing from the list are left untouched.
        /// </summary>
        public bool Update(List<tbl_OrderDetail> entity, string orderNo, string userName)
        {
            using (var dbContext = new ExportDBEntities())
            {
                // i is the item's position in the list. It gives new rows their ItemNo, so list
                // order matters. For example, an unmatched third item becomes ItemNo 3, whatever
                // ItemNo it carried, unless the order already has a line numbered 3 or higher: then
                // it takes the number after the highest, so it never clashes with a stored line.
                int maxItemNo = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo).Select(x => (int?)x.ItemNo).Max() ?? 0;
                int i = 0;
                foreach(var item in entity)
                {
                    // The lookup queries the database, so rows added earlier in this loop are not
                    // found by it; two unmatched items with the same ItemNo both become new lines.
                    var data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo && x.ItemNo == item.ItemNo).FirstOrDefault();
                    if(data == null)
                    {
                        // entity[i] is the same object as item, because i counts loop passes. It
                        // is added directly, so the caller's object receives the new OrderNo,
                        // ItemNo and audit values.
                        tbl_OrderDetail dbData = entity[i];
                        dbData.OrderNo = orderNo;
                        dbData.ItemNo = maxItemNo = Math.Max(i+1, maxItemNo+1);
                        dbData.CreateBy = userName;
                        // New lines are stamped with DateTime.Today, a date without time, while
                        // the receiving methods below use DateTime.Now.
                        dbData.CreateDate = DateTime.Today;
                        dbData.UpdateBy = userName;
                        dbData.UpdateDate = DateTime.Today;
                        // A new line starts with nothing received, so the whole ordered Qty is
                        // remaining.
                        dbData.ReceivedQty = 0;
                        dbData.RemainingQty = dbData.Qty;
                        dbContext.tbl_OrderDetail.Add(dbData);
                    }
                    else
                    {
                        // Unlike the single-row Update, MaterialNo is not copied here, and
                        // UpdateBy comes from the item rather than userName. Qty may change while
                        // ReceivedQty and RemainingQty stay as stored.
                        data.ItemId = item.ItemId;
                        data.Plant = item.Plant;
                        data.Qty = item.Qty;
                        data.Amount = item.Amount;
                        data.Package = item.Package;
                        data.Weight = item.Weight;
                        data.Comment = item.Comment;
                        data.ApproveQty = item.ApproveQty;
                        data.UpdateBy = item.UpdateBy;
                        data.UpdateDate = item.UpdateDate;
                        data.Rate = item.Rate;
                        data.ValidFrom = item.ValidFrom;
                        data.ValidTo = item.ValidTo;
                    }
                    i++;
                    
                }
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Removes only the first line of the order with this material number; other lines with the
        /// same material stay. Returns false when none matches, since nothing is saved.
        /// </summary>
        public bool Delete(string OrderNo, string MatNo)
        {
            using (var dbContext = new ExportDBEntities())
            {
                var data = dbContext.tbl_OrderDetail.Where(i=>
                                                            i.OrderNo == OrderNo 
                                                            && i.MaterialNo == MatNo
                                                           ).FirstOrDefault();
                if(data != null)
                {
                    dbContext.tbl_OrderDetail.Remove(data);
                }
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// For each item, removes the first stored line matching its OrderNo and MaterialNo; the
        /// item's ItemNo plays no part. All removals are saved together.
        /// </summary>
        public bool Delete(List<tbl_OrderDetail> entity)
        {
            using (var dbContext = new ExportDBEntities())
            {
                foreach(var item in entity)
                {
                    var data = dbContext.tbl_OrderDetail.Where(i =>
                                                             i.OrderNo == item.OrderNo
                                                             && i.MaterialNo == item.MaterialNo
                                                            ).FirstOrDefault();
                    if(data != null)
                    {
                        dbContext.tbl_OrderDetail.Remove(data);
                    }
                }
                
                return dbContext.SaveChanges() > 0;
            }
        }

        public bool DeleteByOrderNo(string OrderNo)
        {
            using (var dbContext = new ExportDBEntities())
            {
                // Runs SQL directly, outside change tracking, and deletes every line of the order
                // in one statement, with OrderNo passed as a parameter. The affected row count
                // decides the result, so an order without lines returns false.
                int i = dbContext.Database.ExecuteSqlCommand(@"DELETE FROM tbl_OrderDetail WHERE OrderNo = @OrderNo ",
                   new System.Data.SqlClient.SqlParameter("@OrderNo", OrderNo));

                return i > 0;
            }
        }

        public IList<tbl_OrderDetail> SearchByOrderNo(string orderNo)
        {
            using (var dbContext = new ExportDBEntities())
            {
                // Data is a query, not a list, so it runs against the database each time it is
                // enumerated: once for the material numbers, once in the loop and once in ToList.
                IQueryable<tbl_OrderDetail> Data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo);
                string[] materialNos = Data.Select(o => o.MaterialNo).ToArray();
                ElbetroData.Dao.ProductsDao pDao = new ElbetroData.Dao.ProductsDao();
                // Product names come from a separate data access class and are joined in memory on
                // MaterialNo equal to mmatno.
                List<ElbetroData.vmsa140_product_basic> products = pDao.getProductNames(materialNos);
                foreach(var i in Data)
                {
                    foreach(var l in products)
                    {
                        // Rows with no matching product keep their ItemName, and if several
                        // products share a mmatno, the last one in the list wins.
                        if (i.MaterialNo == l.mmatno)
                        {
                            i.ItemName = l.mmateng;
                        }
                    }
                }

                // ToList runs the query again, but the context already tracks these rows from the
                // loop and returns the same instances, so the ItemName values set above are kept.
                return Data == null ? null : Data.ToList();
            }
        }

        /// <summary>
        /// Returns the line with this order and item number, or null when there is none.
        /// </summary>
        public tbl_OrderDetail GetOrderDetail(string orderNo, int itemNo)
        {
            using (var dbContext = new ExportDBEntities())
            {
                IQueryable<tbl_OrderDetail> Data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo &&
                                                                       x.ItemNo == itemNo);

                if (Data == null)
                    return null;

                return Data.FirstOrDefault();
            }
        }

        /// <summary>
        /// Records a receipt by adding receivedQty to ReceivedQty and taking it from RemainingQty.
        /// With Qty 100, ReceivedQty 30 and RemainingQty 70, receiving 20 gives 50 and 50.
        /// ApproveQty and Plant are overwritten, a null approvedQty included. Returns false when
        /// the line is not found.
        /// </summary>
        public bool UpdateReceivedQty(string orderNo, int itemNo, int receivedQty, string updateBy, int? approvedQty, string plant)
        {
            using (var dbContext = new ExportDBEntities())
            {
                IQueryable<tbl_OrderDetail> Data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo &&
                                                                       x.ItemNo == itemNo);

                tbl_OrderDetail dbData = Data.FirstOrDefault();
                if (dbData == null)
                    return false;

                dbData.ReceivedQty = dbData.ReceivedQty + receivedQty;
                dbData.RemainingQty = dbData.RemainingQty - receivedQty;
                dbData.ApproveQty = approvedQty;
                dbData.UpdateBy = updateBy;
                dbData.UpdateDate = DateTime.Now;
                dbData.Plant = plant;
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Uses the same receipt arithmetic as UpdateReceivedQty, but finds the first line by
        /// material number and flags it with IsReviseQtyFromQueue. ApproveQty and Plant are
        /// untouched.
        /// </summary>
        public bool UpdateReceivedQtyWithMatNo(string orderNo, string Matno, int receivedQty, string updateBy)
        {
            using (var dbContext = new ExportDBEntities())
            {
                IQueryable<tbl_OrderDetail> Data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo &&
                                                                       x.MaterialNo == Matno);

                tbl_OrderDetail dbData = Data.FirstOrDefault();
                if (dbData == null)
                    return false;

                dbData.ReceivedQty = dbData.ReceivedQty + receivedQty;
                dbData.RemainingQty = dbData.RemainingQty - receivedQty;
                dbData.IsReviseQtyFromQueue = true;
                dbData.UpdateBy = updateBy;
                dbData.UpdateDate = DateTime.Now;

                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Changes only the plant of the first line with this material and flags it with
        /// IsRevisePlantFromQueue; quantities stay as stored.
        /// </summary>
        public bool UpdateReceivedPlantWithMatNo(string orderNo, string Matno, string plant, string updateBy)
        {
            using (var dbContext = new ExportDBEntities())
            {
                IQueryable<tbl_OrderDetail> Data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo &&
                                                                       x.MaterialNo == Matno);

                tbl_OrderDetail dbData = Data.FirstOrDefault();
                if (dbData == null)
                    return false;

                dbData.Plant = plant;
                dbData.IsRevisePlantFromQueue = true;
                dbData.UpdateBy = updateBy;
                dbData.UpdateDate = DateTime.Now;

                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Reverses receipts: each transaction's Qty moves from ReceivedQty back to RemainingQty,
        /// the inverse of UpdateReceivedQty. Transactions without a matching line are skipped.
        /// Several transactions for the same order and material add up, because the later lookup
        /// returns the already tracked and already changed instance.
        /// </summary>
        public bool UpdateQueueMapQty(List<tbl_Transaction> ts)
        {
            using (var dbContext = new ExportDBEntities())
            {
                foreach(var t in ts)
                {
                    var data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == t.OrderNo &&
                                                                       x.MaterialNo == t.MaterialNo).FirstOrDefault();
                    if(data != null)
                    {
                        data.ReceivedQty -= t.Qty;
                        data.RemainingQty += t.Qty;
                        data.UpdateBy = "Queue Map";
                        data.UpdateDate = DateTime.Now;
                    }
                }

                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Lowers RemainingQty by mappedQty without touching ReceivedQty; for example, 70 remaining
        /// with 20 mapped leaves 50.
        /// </summary>
        public bool UpdateRemainingQtyByDeleteQueue(string orderNo, string materialNo, int mappedQty, string updateBy)
        {
            using (var dbContext = new ExportDBEntities())
            {
                var data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo &&
                                                                       x.MaterialNo == materialNo);
                tbl_OrderDetail record = data.FirstOrDefault();
                if (record == null) return false;
                else
                {
                    record.RemainingQty -= mappedQty;
                    record.UpdateBy = updateBy;
                    record.UpdateDate = DateTime.Now;
                }

                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// True when no line of the order has a RemainingQty other than zero. That includes an
        /// order with no lines at all, and a negative RemainingQty counts as not complete.
        /// </summary>
        public bool IsOrderDetailCompleted(string orderNo)
        {
            using (var dbContext = new ExportDBEntities())
            {
                var data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo
                                                             && x.RemainingQty != 0);
                if (data == null || data.Count() == 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Undoes all receipts on the first line with this material: ReceivedQty goes back to 0 and
        /// RemainingQty to the full Qty, whatever had been received before.
        /// </summary>
        public bool UpdateRemainingQtyByChangePlant(string orderNo, string materialNo, string updateBy)
        {
            using (var dbContext = new ExportDBEntities())
            {
                var data = dbContext.tbl_OrderDetail.Where(x => x.OrderNo == orderNo &&
                                                                    x.MaterialNo == materialNo);
                tbl_OrderDetail record = data.FirstOrDefault();
                if (record == null) return false;
                else
                {
                    record.RemainingQty = record.Qty;
                    record.ReceivedQty = 0;
                    record.UpdateBy = updateBy;
                    record.UpdateDate = DateTime.Now;
                }

                return dbContext.SaveChanges() > 0;
            }
        }
    }
}
