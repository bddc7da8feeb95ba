/*
 * A product's special percentage, with optional start and end dates and an active flag, keyed by
 * Id.
 */
namespace DatabaseCore
{
    using System;

    public class ProductSpecialPercent
    {
        public int Id { get; set; }
        public string ProductCode { get; set; }
        public decimal PercentSpecial { get; set; }
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public bool IsActive { get; set; }
    }
}
