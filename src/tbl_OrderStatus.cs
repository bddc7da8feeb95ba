/*
 * An order status with only its Id, which is its key by convention.
 */
namespace DatabaseCore
{
    public class tbl_OrderStatus
    {
        public int Id { get; set; }
    }
}
