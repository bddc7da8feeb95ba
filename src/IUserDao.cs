/*
 * Contract for deleting a stored user record identified by username.
 */
using System.Collections.Generic;

namespace DatabaseCore
{
    public partial interface IUserDao
    {
        bool Delete(string username);
    }
}
