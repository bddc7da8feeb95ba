/*
 * Declares one query that returns a list of role entities.
 */
namespace DatabaseCore
{
    #region using
    using DatabaseCore.Dao;
    using System.Collections.Generic;
    #endregion

    #region interface
    public interface IRoleDao
    {
        List<tbl_Role> GetAllRole();
    }
    #endregion
}
