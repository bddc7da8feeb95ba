/*
 * Declares data access for plant export records: one lookup returns a string, and two return lists
 * of records.
 */
namespace DatabaseCore.Dao.Interface
{
    #region using
    using System.Collections.Generic; 
    #endregion

    #region interface
    public interface IPlantDomExportDao
    {
        string GetPlantExport(string PlantDom);
        List<tbl_PlantDomExport> GetAllPlant();
        List<tbl_PlantDomExport> GetPlantByLocation(string Location);
    } 
    #endregion
}
