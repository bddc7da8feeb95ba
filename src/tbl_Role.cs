/*
 * A role's Id, name and optional active flag; Id is the key.
 */
namespace DatabaseCore
{
    using System;

    public class tbl_Role
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Nullable<bool> IsActive { get; set; }
    }
}
