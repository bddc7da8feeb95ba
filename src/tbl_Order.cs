/*
 * An order keyed by its OrderNo string, with a destination port, a reference order number and an
 * integer status.
 */
namespace DatabaseCore
{
    using System.ComponentModel.DataAnnotations;

    public class tbl_Order
    {
        [Key]
        public string OrderNo { get; set; }
        public string PortOfDestination { get; set; }
        public string RefOrderNo { get; set; }
        public int Status { get; set; }
    }
}
