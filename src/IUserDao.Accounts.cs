/*
 * Declares user account access: listing users, lookup by user name, login by name and password
 * returning a user, password and pin updates by id, and insert, update and delete.
 */
namespace DatabaseCore
{
    #region using
    using DatabaseCore.Dao;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    #endregion

    #region model
    public partial interface IUserDao
    {
        /// <summary>
        /// A caller that omits active passes true.
        /// </summary>
        List<tbl_User> GetAllUser(bool active = true);
        tbl_User GetUserByUserName(string username);
        tbl_User Login(string userName, string password);
        bool UpdatePassword(int id, string password);
        bool UpdatePinCode(int id, string pinCode);
        bool Insert(tbl_User entity);
        bool Update(tbl_User entity);
        bool Delete(int id);
    } 
    #endregion
}
