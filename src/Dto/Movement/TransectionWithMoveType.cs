namespace DatabaseCore.Dto.Movement
{
    /// <summary>
    /// A pallet's movement with its movement type's reverse flag and sub-category.
    /// </summary>
    public class TransectionWithMoveType
    {
        public string MoveType { get; set; }
        public string MReverse { get; set; }
        public string MSubCate { get; set; }
        public decimal PalletId { get; set; }
    }
}
