/*
 * A queued production row: an order's product for a plant, with its quantity, optional date, rate
 * and priority, two flags, and who updated it.
 */
namespace DatabaseCore
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class ProdQueue
    {
        /// <summary>
        /// A single long key makes EF treat id as an identity that the database fills.
        /// </summary>
        [Key]
        public long id { get; set; }
        public string OrderNo { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string PlantCode { get; set; }
        public int Qty { get; set; }
        public Nullable<DateTime> Date { get; set; }
        public Nullable<decimal> Rate { get; set; }
        public Nullable<int> Priority { get; set; }
        public bool IsActive { get; set; }
        public bool IsProcessing { get; set; }
        public string UpdateBy { get; set; }
    }
}
