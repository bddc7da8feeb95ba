/*
 * A user account: login name, password, role, contact details, an optional active flag and a pin
 * code, keyed by Id.
 */
namespace DatabaseCore
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    public class tbl_User
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Holds a tbl_Role Id, as the example's insert shows, not the role's name, which
        /// RoleString carries.
        /// </summary>
        public int Role { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public Nullable<bool> Active { get; set; }
        public string PinCode { get; set; }

        /// <summary>
        /// The role's name, filled by UserDao; not a column.
        /// </summary>
        [NotMapped]
        public string RoleString { get; set; }
    }
}
