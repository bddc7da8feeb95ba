using System.Collections.Generic;

namespace DatabaseCore
{
    public interface IUserDao
    {
        List<tbl_User> GetAllUser(bool active = true);
        tbl_User GetUserByUserName(string username);
        tbl_User Login(string userName, string password);
        bool UpdatePassword(int id, string password);
        bool UpdatePinCode(int id, string pinCode);
        bool Insert(tbl_User entity);
        bool Update(tbl_User entity);
        bool Delete(string username);
    }
}
