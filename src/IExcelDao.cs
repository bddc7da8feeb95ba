/*
 * Declares one operation, inserting an Excel file entity and returning a bool result.
 */
namespace DatabaseCore
{
    #region using

    #endregion

    #region model
    public interface IExcelDao
    {
        bool Insert(tbl_ExcelFile entity);
    } 
    #endregion
}
