/*
 * Declares production queue access: insert, list all queues, pause by queue id, and priority
 * updates over a list of queues.
 */
namespace DatabaseCore
{
    #region using
    using System.Collections.Generic; 
    #endregion

    #region interface
    public interface IProdQueueDao
    {
        bool Insert(ProdQueue entity);
        List<ProdQueue> GetAllQueues();
        /// <summary>
        /// A caller that omits isPause passes false.
        /// </summary>
        bool UpdateQueuePause(long qid, string username, bool isPause = false);
        bool UpdateQueuePriority(IList<ProdQueue> entityList);
    } 
    #endregion
}
