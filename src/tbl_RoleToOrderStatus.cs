/*
 * Links a role to an order status; the pair is the key, with RoleId first.
 */
namespace DatabaseCore
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class tbl_RoleToOrderStatus
    {
        [Key, Column(Order = 0)]
        public int RoleId { get; set; }
        [Key, Column(Order = 1)]
        public int OrderStatusId { get; set; }
    }
}
