/*
 * Declares an empty DAO class with only a parameterless constructor.
 */
using System.Data.Entity;

using System.Data.SqlClient;

namespace DatabaseCore.Dao
{
    public class CountryDestinationDao
    {

        public CountryDestinationDao()
        {
        }
    }
}
