/*
 * Reads data-warehouse views into DataTables over one SqlConnection that each instance builds from
 * the configured connection string. Each getter runs a select on one view and fills a fresh
 * DataTable through a SqlDataAdapter, which opens and closes the connection around the fill when
 * it is closed. The product lookup then narrows its table in memory with up to three text filters,
 * applied one after another.
 */
using System.Configuration;
using System.Data.Entity;

using System.Linq;
using System;
using System.Data.SqlClient;
using System.Data;

namespace DatabaseCore.Dao.DWH
{
    public class DwhHelper
    {
        /// <summary>
        /// Created once in the constructor and shared by every getter of this instance.
        /// </summary>
        private SqlConnection connection;
        /// <summary>
        /// With no "dwhElbetroEntities" entry in the config file, this falls back to a local SQL
        /// Express catalog.
        /// </summary>
        private string connectionString = ConfigurationManager.ConnectionStrings["dwhElbetroEntities"]?.ConnectionString ?? "data source=.\\sqlexpress;initial catalog=dwhElbetro;integrated security=True;MultipleActiveResultSets=True;App=EntityFramework&quot;";
        public DwhHelper()
        {
            connection = new SqlConnection(connectionString);
        }


        /// <summary>
        /// Loads all rows whose mflagdel is not 'x', then applies the material number, Thai name
        /// and English name filters in that order as case-insensitive substring matches; a null or
        /// empty argument skips its filter.
        /// </summary>
        public DataTable GetVmsa140_product_basic(string matno, string matName, string matNameEng)
        {
            var cmd = new SqlCommand(@"select * from vmsa140_product_basic where mflagdel != 'x'",
                    connection);
            var dt = new DataTable();
            using var adap = new SqlDataAdapter(cmd);
            adap.Fill(dt);
            if (!string.IsNullOrEmpty(matno))
            {
                var q = dt.AsEnumerable().Where(d => d.Field<string>("mmatno").ToLower().Contains(matno.ToLower()));
                // A filter that matches no row leaves the table as it was, so with matno "zzz"
                // matching nothing the next filter still runs on the full set; CopyToDataTable is
                // only called on a non-empty result.
                if (q != null && q.Count() > 0)
                {
                    dt = q.CopyToDataTable();
                }

            }

            if (!string.IsNullOrEmpty(matName))
            {
                var q = dt.AsEnumerable().Where(d => d.Field<string>("mmatthai").ToLower().Contains(matName.ToLower()));
                if (q != null && q.Count() > 0)
                {
                    dt = q.CopyToDataTable();
                }

            }

            if (!string.IsNullOrEmpty(matNameEng))
            {
                var q = dt.AsEnumerable().Where(d => d.Field<string>("mmateng").ToLower().Contains(matNameEng.ToLower()));
                if (q != null && q.Count() > 0)
                {
                    dt = q.CopyToDataTable();
                }

            }

            return dt;
        }
        /// <summary>
        /// Returns every row of the view unfiltered.
        /// </summary>
        public DataTable GetVmsa302_pipe_prodcate_product()
        {
            var cmd = new SqlCommand(@"select * from vmsa302_pipe_prodcate_product",
                    connection);
            var dt = new DataTable();
            using var adap = new SqlDataAdapter(cmd);
            adap.Fill(dt);

            return dt;
        }

        public DataTable GetVmsa160_movtype()
        {
            var cmd = new SqlCommand(@"select * from vmsa160_movtype",
                    connection);
            var dt = new DataTable();
            using var adap = new SqlDataAdapter(cmd);
            adap.Fill(dt);

            return dt;
        }

        public DataTable GetVmsa593_billdata_0280()
        {
            var cmd = new SqlCommand(@"select * from vmsa593_billdata_0280", connection);
            var dt = new DataTable();
            using var adap = new SqlDataAdapter(cmd);
            adap.Fill(dt);
            return dt;
        }

        public DataTable GetVmsa144_product_convunit()
        {
            var cmd = new SqlCommand(@"select * from vmsa144_product_convunit", connection);
            var dt = new DataTable();
            using var adap = new SqlDataAdapter(cmd);
            adap.Fill(dt);
            return dt;
        }
    }
}
