/*
 * An order's product mapped to a plant on an optional date, keyed by Id.
 */
namespace DatabaseCore
{
    using System;

    public class ProductQueueMapped
    {
        public int Id { get; set; }
        public string OrderNo { get; set; }
        public string ProductId { get; set; }
        public string PlantCode { get; set; }
        public Nullable<DateTime> Date { get; set; }
    }
}
