/*
 * Declares two lookups keyed by role id: one yields status numbers as integers, and the other
 * yields status entities.
 */
namespace DatabaseCore
{
    #region using
    using System.Collections.Generic;
    #endregion

    #region model
    public interface IRoleToOrderStatusDao
    {
        List<int> GetOrderStatusByRole(int roleId);
        List<tbl_OrderStatus> GetStatusByRole(int roleId);
    }
    #endregion
}
