/*
 * Declares order data access: a filtered search returning a list, a lookup by order number, and
 * insert and update calls that return bool results.
 */
namespace DatabaseCore
{
    #region using
    using System.Collections.Generic;
    #endregion

    #region model
    public interface IOrderDao
    {
        /// <summary>
        /// Only orderNo is required; omitted filters take their defaults of 0, null or -1.
        /// </summary>
        IList<tbl_Order> Search(
            string orderNo, int orderStatus = 0
            , string invoiceNo = null
            , string portOfShipment = null
            , string portOfDestination = null
            , string poNo = null
            , string location = null
            , int role = -1
           );
        tbl_Order GetByKey(string orderNo);
        bool Insert(tbl_Order entity);
        bool Update(tbl_Order entity);
    } 
    #endregion
}
