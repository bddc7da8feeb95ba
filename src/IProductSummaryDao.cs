/*
 * Declares a product summary query whose two filter arguments are optional and default to null.
 */
namespace DatabaseCore
{
    using DatabaseCore.Dto;
    using System.Collections.Generic;

    public interface IProductSummaryDao
    {
        List<ProductSummaryDto> GetProductSummary(string materialNo = null, string orderNo = null);
    }
}
