namespace ElbetroData
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// A warehouse movement type with its reverse flag and sub-category.
    /// </summary>
    public class vmsa160_movtype
    {
        [Key]
        public string mmovtype { get; set; }
        public string mreverse { get; set; }
        public string mmovsubcate { get; set; }
    }
}
