/*
 * One running number for each string key; Key is the primary key.
 */
namespace DatabaseCore
{
    using System.ComponentModel.DataAnnotations;

    public class tbl_GenerateNo
    {
        [Key]
        public string Key { get; set; }
        public int RunningNo { get; set; }
    }
}
