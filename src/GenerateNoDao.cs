using System.Linq;

namespace DatabaseCore
{
    public class GenerateNoDao : IGenerateNoDao
    {
        /// <summary>
        /// Returns the next running number for key, starting at 1 for a new key.
        /// </summary>
        public int GenerateNo(string key)
        {
            using (var db = new ExportDBEntities())
            using (var transaction = db.Database.BeginTransaction())
            {
                // The key's row, or the place for a new one, stays locked until the commit, so two
                // calls for the same key take turns instead of reading the same number.
                var existing = db.tbl_GenerateNo.SqlQuery("SELECT * FROM tbl_GenerateNo WITH (UPDLOCK, HOLDLOCK) WHERE [Key] = @key",
                    new System.Data.SqlClient.SqlParameter("@key", key)).FirstOrDefault();

                int newNo = 1;

                if (existing == null)
                {
                    db.tbl_GenerateNo.Add(new tbl_GenerateNo()
                    {
                        Key = key,
                        RunningNo = newNo
                    });
                }
                else
                {
                    newNo = existing.RunningNo + 1;

                    // Wraps after 999999, so the sequence goes 999998, 999999, 1, 2.
                    if (newNo > 999999)
                    {
                        newNo = 1;
                    }

                    existing.RunningNo = newNo;
                }

                // The return value ignores how many rows SaveChanges reports, so the number is
                // returned whether or not a row changed.
                db.SaveChanges();
                transaction.Commit();

                return newNo;
            }
        }
    }
}
