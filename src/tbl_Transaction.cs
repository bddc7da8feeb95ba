/*
 * One transaction: a quantity of a material for an order at a plant, with audit fields, a result
 * text, an optional pallet detail, a stock number and a completion flag. Id is the key by
 * convention, and the two unmapped strings never reach the table.
 */
namespace DatabaseCore
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    public class tbl_Transaction
    {
        public int Id { get; set; }
        public string OrderNo { get; set; }
        public string MaterialNo { get; set; }
        public string Plant { get; set; }
        public int Qty { get; set; }
        public string UpdateBy { get; set; }
        public Nullable<DateTime> UpdateDate { get; set; }
        public string Result { get; set; }
        public Nullable<decimal> PalletDetailId { get; set; }
        public Nullable<bool> IsMoveCompleted { get; set; }
        public string StockNo { get; set; }

        /// <summary>
        /// Movement sub-category and reverse flag of the pallet, filled by TransactionDao; not
        /// columns.
        /// </summary>
        [NotMapped]
        public string MMoveSubCate { get; set; }
        [NotMapped]
        public string Mreverse { get; set; }
    }
}
