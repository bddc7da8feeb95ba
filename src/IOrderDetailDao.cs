/*
 * Declares order line access keyed by order number and item number, with insert and update taking
 * lists of lines.
 */
namespace DatabaseCore
{
    #region using
    using System.Collections.Generic;
    #endregion

    #region model
    public interface IOrderDetailDao
    {
        bool Insert(List<tbl_OrderDetail> entity);
        bool Update(List<tbl_OrderDetail> entity, string orderNo, string userName);
        IList<tbl_OrderDetail> SearchByOrderNo(string orderNo);
        tbl_OrderDetail GetOrderDetail(string orderNo, int itemNo);
        /// <summary>
        /// approvedQty is nullable, so callers may pass null along with the received quantity.
        /// </summary>
        bool UpdateReceivedQty(string orderNo, int itemNo, int receivedQty, string updateBy, int? approvedQty, string plant);     
    }
    #endregion
}
