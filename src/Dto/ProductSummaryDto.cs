namespace DatabaseCore.Dto
{
    /// <summary>
    /// One row of View_ProductSummary: an order's quantities of one material, summed over its lines.
    /// </summary>
    public class ProductSummaryDto
    {
        public string OrderNo { get; set; }
        public string MaterialNo { get; set; }
        public int Qty { get; set; }
        public int ReceivedQty { get; set; }
        public int RemainingQty { get; set; }
    }
}
