/*
 * Carries data only. The first eleven properties match tbl_Transaction's columns in name and type,
 * and the last four are not among its columns. RefOrderNo and Status share names and types with
 * tbl_Order's, and PlantExport with tbl_PlantDomExport's.
 */
namespace DatabaseCore.Dto
{
    using System;

    /// <summary>
    /// A transaction joined with its order and its plant mapping, as GetTransectionDetails reports it.
    /// </summary>
    public class TransectionOrder
    {
        public int Id { get; set; }
        public Nullable<bool> IsMoveCompleted { get; set; }
        public string MaterialNo { get; set; }
        public string OrderNo { get; set; }
        public Nullable<decimal> PalletDetailId { get; set; }
        public string Plant { get; set; }
        public int Qty { get; set; }
        public string Result { get; set; }
        public string StockNo { get; set; }
        public string UpdateBy { get; set; }
        public Nullable<DateTime> UpdateDate { get; set; }
        public string RefOrderNo { get; set; }
        public string PlantExport { get; set; }
        public int Status { get; set; }
        public string ProductName { get; set; }
    }
}
