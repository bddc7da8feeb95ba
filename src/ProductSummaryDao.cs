/*
 * Returns rows of View_ProductSummary, optionally narrowed by material number and order number.
 */
using DatabaseCore.Dto;
using ElbetroData.Dao;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
namespace DatabaseCore
{
    public class ProductSummaryDao : IProductSummaryDao
    {
        public List<ProductSummaryDto> GetProductSummary(string materialNo = null, string orderNo = null)
        {
            // The whole view is loaded into a list first, so the filters run in memory rather than
            // in SQL. A null or empty filter is ignored, and when both filters are given a row
            // must match both.
            var data = GetAllProductSummary().AsQueryable();
            if (!string.IsNullOrEmpty(materialNo))
            {
                data = data.Where(x => x.MaterialNo == materialNo);
            }

            if (!string.IsNullOrEmpty(orderNo))
            {
                data = data.Where(x => x.OrderNo == orderNo);
            }

            return data.ToList();
        }

        private List<ProductSummaryDto> GetAllProductSummary()
        {
            using (var entities = new ExportDBEntities())
            {
                // SqlQuery maps the view's columns onto ProductSummaryDto properties by name.
                return entities.Database.SqlQuery<ProductSummaryDto>("SELECT * FROM [dbo].[View_ProductSummary]").ToList();
            }
        }
    }
}
