/*
 * Reads, updates, inserts and deletes role rows. Each method opens its own ExportDBEntities
 * context and disposes it before returning, so returned entities are detached and calls share no
 * state. Delete also removes, in the same save, every user whose Role equals the deleted id.
 */
using System.Collections.Generic;
using System.Linq;

namespace DatabaseCore
{
    public class RoleDao : IRoleDao
    {
        public List<tbl_Role> GetAllRole()
        {
            using (var db = new ExportDBEntities())
            {
                var query = db.tbl_Role.Select(x => x);

                if (query == null)
                {
                    return null;
                }

                return query.ToList();
            }
        }

        public List<tbl_Role> GetAllRoleActive()
        {
            using (var db = new ExportDBEntities())
            {
                var query = db.tbl_Role.Where(x => x.IsActive == true);

                if (query == null)
                {
                    return null;
                }

                return query.ToList();
            }
        }

        public bool Update(tbl_Role role)
        {
            using (var db = new ExportDBEntities())
            {
                // The role is matched by Name rather than Id, so in effect only IsActive can
                // change. A role whose name differs from every stored name finds no row, and the
                // method returns false.
                tbl_Role existingRole = db.tbl_Role.Where(x => x.Name == role.Name).FirstOrDefault();

                if (existingRole == null)
                {
                    return false;
                }

                existingRole.Name = role.Name;
                existingRole.IsActive = role.IsActive;
 
                return db.SaveChanges() > 0;
            }
        }

        public bool Insert(tbl_Role role)
        {
            using (var db = new ExportDBEntities())
            {
                db.tbl_Role.Add(role);

                return db.SaveChanges() > 0;
            }
        }

        public bool Delete(int id)
        {
            using (var db = new ExportDBEntities())
            {
                tbl_Role existingRole = db.tbl_Role.Where(x => x.Id == id).FirstOrDefault();

                // Users are loaded before the role check. If the role is missing, they are left
                // untouched and false is returned.
                List<tbl_User> tblUser = db.tbl_User.Where(u => u.Role == id).ToList();



                if (existingRole == null)
                {
                    return false;
                }

                db.tbl_Role.Remove(existingRole);

                if (tblUser != null && tblUser.Count > 0)
                {
                    db.tbl_User.RemoveRange(tblUser);
                }    

                // The role and user removals go out in one SaveChanges call, so the count covers
                // both.
                return db.SaveChanges() > 0;
            }   
        }

    }
}
