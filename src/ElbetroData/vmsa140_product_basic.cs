namespace ElbetroData
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// A warehouse product: its material number and English name.
    /// </summary>
    public class vmsa140_product_basic
    {
        [Key]
        public string mmatno { get; set; }
        public string mmateng { get; set; }
    }
}
