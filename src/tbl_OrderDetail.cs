/*
 * One line of an order, keyed by order number and item number. It holds material, plant,
 * quantities, amount, packing, weight, validity dates, audit fields and three flags about
 * revisions from the queue.
 */
namespace DatabaseCore
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class tbl_OrderDetail
    {
        /// <summary>
        /// Column Order puts OrderNo first in the composite key, so a lookup by key takes the order
        /// number before the item number.
        /// </summary>
        [Key, Column(Order = 0)]
        public string OrderNo { get; set; }
        [Key, Column(Order = 1)]
        public int ItemNo { get; set; }
        public string ItemId { get; set; }
        public string MaterialNo { get; set; }
        public string Plant { get; set; }
        public int Qty { get; set; }
        public int ReceivedQty { get; set; }
        /// <summary>
        /// Nothing here keeps RemainingQty equal to Qty less ReceivedQty; the example sets it to
        /// Qty on insert.
        /// </summary>
        public int RemainingQty { get; set; }
        public Nullable<decimal> Amount { get; set; }
        public string Package { get; set; }
        public Nullable<decimal> Weight { get; set; }
        public string Comment { get; set; }
        public Nullable<int> ApproveQty { get; set; }
        public Nullable<decimal> Rate { get; set; }
        public Nullable<DateTime> ValidFrom { get; set; }
        public Nullable<DateTime> ValidTo { get; set; }
        public string CreateBy { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public string UpdateBy { get; set; }
        public Nullable<DateTime> UpdateDate { get; set; }
        public Nullable<bool> IsReviseQtyFromQueue { get; set; }
        public Nullable<bool> IsRevisePlantFromQueue { get; set; }
        public Nullable<bool> IsDeleteFromQueue { get; set; }

        /// <summary>
        /// The warehouse's English product name, filled by SearchByOrderNo; not a column.
        /// </summary>
        [NotMapped]
        public string ItemName { get; set; }
    }
}
