/*
 * Declares a single operation that maps a string key to an integer number.
 */
namespace DatabaseCore
{
    #region interface
    public interface IGenerateNoDao
    {
        int GenerateNo(string key);
    } 
    #endregion
}
