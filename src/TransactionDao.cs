/*
 * Reads and writes tbl_Transaction rows, opening a fresh ExportDBEntities context for each call.
 * The order-and-material lookup adds move sub-category and reverse flags to each transaction,
 * fetched by pallet id through ProductMovementDaocs. The detail search joins orders and plant
 * mappings, applies whichever filters are set, orders newest first, then fills product names from
 * ProductsDao by material number.
 */
using DatabaseCore.Dao;
using DatabaseCore.Dto;
using ElbetroData;
using ElbetroData.Dao;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseCore
{
    public class TransactionDao
    {
        public bool Insert(tbl_Transaction entity)
        {
            using (var exportDB = new ExportDBEntities())
            {
                exportDB.tbl_Transaction.Add(entity);
                // SaveChanges returns the number of rows written, so true means at least one row
                // was stored.
                return exportDB.SaveChanges() > 0;
            }
        } 

        public bool InsertCollection(List<tbl_Transaction> entity)
        {
            using (var exportDB = new ExportDBEntities())
            {
                exportDB.tbl_Transaction.AddRange(entity);
                // An empty list adds nothing, so SaveChanges writes no rows and the method returns
                // false.
                return exportDB.SaveChanges() > 0;
            }
        }

        public List<tbl_Transaction> GetList()
        {
            using (var exportDB = new ExportDBEntities())
            {
                var query = from x in exportDB.tbl_Transaction
                            select x;
                return query.ToList();
            }
        }

        public List<tbl_Transaction> GetTransectionByOrderNoAndMatNo(string OrderNo, string MatNo)
        {
            using (var exportDB = new ExportDBEntities())
            {
                var transactions = exportDB.tbl_Transaction.Where(x => x.OrderNo == OrderNo && x.MaterialNo == MatNo).ToList();

                var productMovementDao = new ProductMovementDaocs();
                // Only transactions that carry a pallet id are collected, so the movement lookup
                // receives only real ids.
                var listPalletId = new List<decimal>();
                foreach (var t in transactions)
                {
                    if (t.PalletDetailId != null)
                        listPalletId.Add(t.PalletDetailId ?? 0);
                }
                // All pallet ids go to the movement lookup in a single call rather than one call
                // per transaction.
                var listPalletIdInfo = productMovementDao.getMoveTypeByPalletIds(listPalletId);
                foreach (var a in transactions)
                {
                    // Every transaction is compared with every movement row. If several movement
                    // rows share a pallet id, the last one overwrites the earlier ones.
                    // Transactions with no match keep their existing values.
                    foreach (var b in listPalletIdInfo)
                    {
                        if (a.PalletDetailId == b.PalletId && a.PalletDetailId != null)
                        {
                            a.MMoveSubCate = b.MSubCate;
                            a.Mreverse = b.MReverse;
                        }
                    }
                }

                return transactions.ToList();
            }
        }
        /// <summary>
        /// An unset filter is skipped: a default DateTime, a null or empty string, or a Status of
        /// -1. Plant, order, product and PO filters match substrings, while IssueBy must equal
        /// UpdateBy exactly.
        /// </summary>
        public List<TransectionOrder> GetTransectionDetails(DateTime DateFrom, DateTime DateTo, string PlantSrc,string PlantTo, string OrderId, string ProductId, 
            string PoId, string MoveType, int Status, string IssueBy)
        {
            using (ExportDBEntities exportDB = new ExportDBEntities())
            {
                string[] matarrnos;
                // Queryable
                var query = from t in exportDB.tbl_Transaction
                            join o in exportDB.tbl_Order on t.OrderNo equals o.OrderNo
                            join p in exportDB.tbl_PlantDomExport on t.Plant equals p.PlantDom
                            select new TransectionOrder
                            {
                                Id = t.Id,
                                IsMoveCompleted = t.IsMoveCompleted,
                                MaterialNo = t.MaterialNo,
                                OrderNo = t.OrderNo,
                                PalletDetailId = t.PalletDetailId,
                                Plant = t.Plant,
                                Qty = t.Qty,
                                Result = t.Result,
                                StockNo = t.StockNo,
                                UpdateBy = t.UpdateBy,
                                UpdateDate = t.UpdateDate,
                                RefOrderNo = o.RefOrderNo,
                                PlantExport = p.PlantExport,
                                Status = o.Status
                            };
                
                // new DateTime() is DateTime.MinValue and means no lower bound. For example, if
                // only DateTo is given, every row up to that date is kept.
                if(DateFrom!= new DateTime())
                {
                    query = query.Where(t => t.UpdateDate >= DateFrom);
                }
                if (DateTo != new DateTime())
                {
                    query = query.Where(t => t.UpdateDate <= DateTo);
                }
                if (PlantSrc!=null && PlantSrc != "")
                {
                    query = query.Where(t => t.Plant.Contains(PlantSrc));
                }
                if (PlantTo != null && PlantTo != "")
                {
                    query = query.Where(t => t.PlantExport.Contains(PlantTo));
                }
                if (OrderId!=null && OrderId!="")
                {
                    query = query.Where(t => t.OrderNo.Contains(OrderId));
                }
                if (ProductId != null && ProductId != "")
                {
                    query = query.Where(t => t.MaterialNo.Contains(ProductId));
                }
                if (PoId!=null && PoId!="")
                {
                    query = query.Where(t => t.RefOrderNo.Contains(PoId));
                }
                if (MoveType != null && MoveType != "")
                {
                    query = query.Where(t => t.UpdateBy == MoveType);
                }
                // -1 means any status. Any other value, including 0, filters on that status
                // exactly.
                if(Status !=-1)
                {
                    query = query.Where(t => t.Status == Status);
                }
                if (IssueBy != null && IssueBy != "")
                {
                    query = query.Where(t => t.UpdateBy == IssueBy);
                }
                query = query.OrderByDescending(t => t.UpdateDate);

                // The query runs here. The next line sends the same filtered query to the database
                // again to collect the distinct material numbers.
                List<TransectionOrder> result = query.ToList();
                matarrnos = query.Select(t => t.MaterialNo).Distinct().ToArray();
                ProductsDao productsDao = new ProductsDao();

                // Product names are fetched in one call for all distinct material numbers in the
                // result.
                List<vmsa140_product_basic> resultFromNawadata = productsDao.getProductNames(matarrnos);

                // A transaction whose material number has no product row keeps an empty
                // ProductName. If several product rows share a number, the last one wins.
                foreach (TransectionOrder transaction in result)
                {
                    foreach (vmsa140_product_basic product in resultFromNawadata)
                    {
                        if (transaction.MaterialNo == product.mmatno)
                        {
                            transaction.ProductName = product.mmateng;
                        }
                    }
                }

                return result;
            }
        }
    }
}
