/*
 * Reads the role-to-order-status mapping table. For a role it returns either the bare status ids
 * or the joined order-status rows. Each call opens its own ExportDBEntities context and
 * materializes results with ToList before disposing it.
 */
using System.Collections.Generic;
using System.Linq;

namespace DatabaseCore
{
    public  class RoleToOrderStatusDao : IRoleToOrderStatusDao
    {
        public List<int> GetOrderStatusByRole(int roleId)
        {
            using (var exportDB = new ExportDBEntities())
            {
                var query = exportDB.tbl_RoleToOrderStatus.Where(x => x.RoleId == roleId).Select(x => x.OrderStatusId);
                if (query == null)
                    return new List<int> { 0 };
               return query.ToList();
            }
        }

        public List<tbl_OrderStatus> GetStatusByRole(int roleId)
        {
            using (var exportDB = new ExportDBEntities())
            {
                // Inner join, so any mapping row whose status id has no matching tbl_OrderStatus
                // row is left out of the result.
                var query = exportDB.tbl_RoleToOrderStatus.Join(exportDB.tbl_OrderStatus, x => x.OrderStatusId, o => o.Id, (x, o) => new { x, o })
                    .Where(x => x.x.RoleId == roleId)
                    .Select(x => x.o);
                return query.ToList();
            }
        }
    }
}
