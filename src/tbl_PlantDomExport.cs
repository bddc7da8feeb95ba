/*
 * Maps a domestic plant code, which is the key, to an export plant and a location.
 */
namespace DatabaseCore
{
    using System.ComponentModel.DataAnnotations;

    public class tbl_PlantDomExport
    {
        [Key]
        public string PlantDom { get; set; }
        public string PlantExport { get; set; }
        public string Location { get; set; }
    }
}
