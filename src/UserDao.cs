/*
 * Reads and writes user rows through the ExportDBEntities context. Each method opens its own
 * context and disposes it before returning, so calls share no state and the returned entities are
 * no longer tracked. Lookups filter by active flag, username or numeric id and take the first
 * match. Writes load the matching row, change it and report success from the count SaveChanges
 * returns. Role names reach users either by matching role ids in memory or through a join with the
 * role table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseCore
{
    public class UserDao:IUserDao
    {
        /// <summary>
        /// Returns only users whose Active equals the flag, so the default gives active users and
        /// false gives inactive ones.
        /// </summary>
        public List<tbl_User> GetAllUser(bool active = true)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var lstUser =
                                   d.tbl_User
                                    .Where(x => x.Active == active)
                                    .ToList();

                var roleQuery = d.tbl_Role
                    .Select(r=>r);

                // Each user's Role id is compared with every role. A user whose id matches no role
                // keeps whatever RoleString it already had.
                foreach(var User in lstUser)
                {
                    foreach(var role in roleQuery)
                    {
                        if (User.Role == role.Id)
                        {
                            User.RoleString = role.Name;
                        }
                    }
                }

                if (lstUser == null) return null;
                return lstUser;
            }

        }
        /// <summary>
        /// Returns the first row whose UserName equals the argument, or null when none does.
        /// </summary>
        public tbl_User GetUserByUserName(string username)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var User =
                    d.tbl_User
                    .Where(x => x.UserName == username)
                    .FirstOrDefault();
                if (User == null) return null;

                return User;
            }
        }
        /// <summary>
        /// The inner join on Role and role Id means a user whose Role matches no role row gets null
        /// even with the right credentials. The password is compared in the query against the
        /// stored value as given.
        /// </summary>
        public tbl_User Login(string userName, string password)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var UserRole = d.tbl_User
                    .Join(d.tbl_Role, x => x.Role, r => r.Id,
                    (x, r) => new { x, r }
                    )
                    .Where(e => e.x.UserName == userName && e.x.Password == password)
					
                    .Select(q => new 
                    {
                        q.x.UserName,
                        q.x.Password,
                        RoleString = q.r.Name,
                        q.x.FullName,
						q.x.Email,
						q.x.Role,
						q.x.Telephone
						
                    })
                    .FirstOrDefault();
                if (UserRole == null) return null;
                // The returned user is built fresh with only these fields, so Id, Password, Fax,
                // Active and PinCode keep their defaults.
                tbl_User user = new tbl_User
                {
                    UserName = UserRole.UserName,
                    FullName = UserRole.FullName,
                    RoleString = UserRole.RoleString,
					Email = UserRole.Email,
					Telephone = UserRole.Telephone,
					Role = UserRole.Role
                };
                return user;
            }
        }

        public bool UpdatePassword(int id, string password)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var data = d.tbl_User.Where(x => x.Id == id).FirstOrDefault();

                if (data == null) return false;
                data.Password = password;

                // Success means SaveChanges reported at least one written row.
                return d.SaveChanges() > 0;
            }
        }

        public bool UpdatePinCode(int id, string pinCode)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var data = d.tbl_User.Where(x => x.Id == id).FirstOrDefault();

                if (data == null) return false;
                data.PinCode = pinCode;

                // Unlike UpdatePassword, this reports true once the row exists, whatever count
                // SaveChanges returns.
                d.SaveChanges();
                return true;
            }
        }

        public bool Insert(tbl_User entity)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                // The caller's entity is added as a new row.
                d.tbl_User.Add(entity);
                return d.SaveChanges() > 0;
            }
        }
        public bool Update(tbl_User entity)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                // The row is found by UserName, not Id, so a renamed entity finds no row and
                // returns false. Email, Id and UserName are not copied.
                var data = d.tbl_User.Where(x => x.UserName == entity.UserName).FirstOrDefault();
                if (data == null) return false;

                data.FullName = entity.FullName;
                data.Password = entity.Password;
                // Role is passed through Convert.ToInt32 before assignment.
                data.Role = Convert.ToInt32(entity.Role);
                data.Telephone = entity.Telephone;
                data.Fax = entity.Fax;
                data.Active = entity.Active;
                data.PinCode = entity.PinCode;
                return d.SaveChanges() > 0;
            }
        }
        /// <summary>
        /// Returns false when no row has this username, otherwise reports whether the removal was
        /// written.
        /// </summary>
        public bool Delete(string username)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var data = d.tbl_User.Where(x => x.UserName == username).FirstOrDefault();
                if (data == null) return false;

                d.tbl_User.Remove(data);
                return d.SaveChanges() > 0;
            }
        }
        /// <summary>
        /// Same as the username overload, but matches on Id.
        /// </summary>
        public bool Delete(int id)
        {
            using (ExportDBEntities d = new ExportDBEntities())
            {
                var data = d.tbl_User.Where(x => x.Id == id).FirstOrDefault();
                if (data == null) return false;

                d.tbl_User.Remove(data);
                return d.SaveChanges() > 0;
            }
        }
    }
}
