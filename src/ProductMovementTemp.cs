/*
 * A pallet detail id paired with a movement type, keyed by Id.
 */
namespace DatabaseCore
{
    public class ProductMovementTemp
    {
        public int Id { get; set; }
        public decimal PalletDetailID { get; set; }
        public string MovementType { get; set; }
    }
}
