/*
 * Looks up plant mapping rows from tbl_PlantDomExport. Each call opens its own ExportDBEntities
 * context, which is disposed when the method returns, and results are materialized first so the
 * lists stay usable after the context is gone.
 */
using DatabaseCore.Dao.Interface;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using ElbetroData.Dao;
using System.Data;
using ElbetroData;
using DatabaseCore.Dto;

namespace DatabaseCore.Dao
{
    public class PlantDomExportDao : IPlantDomExportDao
    {

        /// <summary>
        /// Returns the PlantExport of the first row whose PlantDom matches ignoring case, or null
        /// when none does.
        /// </summary>
        public string GetPlantExport(string PlantDom)
        {
            using var context = new ExportDBEntities();          
            return context.tbl_PlantDomExport.Where(x => x.PlantDom.Equals(PlantDom, StringComparison.InvariantCultureIgnoreCase)).Select(x=> x.PlantExport).FirstOrDefault();
        }

        public List<tbl_PlantDomExport> GetAllPlant()
        {
            using var context = new ExportDBEntities();
            return context.tbl_PlantDomExport.Select(x => x).ToList();
        }

        /// <summary>
        /// Follows the order's PortOfDestination to a CountryDestination row, comparing in memory
        /// after trimming and lowercasing both sides, takes its PlanLocation and returns the plants
        /// at that location.
        /// </summary>
        public List<tbl_PlantDomExport> GetAllPlantByCountryExport(string orderno)
        {
            using var context = new ExportDBEntities();
            var country = context.tbl_Order.Where(d=>d.OrderNo == orderno).Select(d => d.PortOfDestination).FirstOrDefault();
            var countries = context.CountryDestination.Select(c => c).ToList();
            var location = countries.Where(cs => cs.Country.ToLower().Trim() == country?.ToLower().Trim()).Select(cs => cs.PlanLocation).FirstOrDefault();
            var plants = context.tbl_PlantDomExport.Where(p => p.Location == location);
         
            return plants.ToList();
        }

        public List<tbl_PlantDomExport> GetPlantByLocation(string Location)
        {
            using var context = new ExportDBEntities();
            return context.tbl_PlantDomExport.Where(x => x.Location.Equals(Location, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }
    }
}
