/*
 * Declares a single insert of a queue mapping entity with a bool result.
 */
namespace DatabaseCore
{
    #region interface
    public interface IProductQueueMappedDao
    {
        bool Insert(ProductQueueMapped entity);
    } 
    #endregion
}
