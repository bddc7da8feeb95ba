/*
 * Checks the lookup DAOs: the plant domestic-to-export mapping, special product rates, running
 * numbers and material numbers. Each test seeds its own rows, through Db helpers or through the
 * DAO under test. It then asserts the lookups, including how they handle case, padding, inactive
 * rows, concurrency and wraparound.
 */
using DatabaseCore.Dao;
using Xunit;

namespace DatabaseCore.Tests;

public class LookupTests
{
    [Fact]
    public void ExportPlantIsMatchedIgnoringCase()
    {
        Db.Plant("J3-Dom1", "J3-EXP1", "J3-Loc");

        // The query differs in case from the stored J3-Dom1, so a match shows that the plant code
        // is compared ignoring case. An unknown code gives null.
        Assert.Equal("J3-EXP1", new PlantDomExportDao().GetPlantExport("j3-DOM1"));
        Assert.Null(new PlantDomExportDao().GetPlantExport("J3-none"));
    }

    [Fact]
    public void PlantListsByLocationAndByTheOrdersCountry()
    {
        Db.Plant("J4-D1", "J4-E1", "J4-Osaka");
        Db.Plant("J4-D2", "J4-E2", "J4-Osaka");
        Db.Plant("J4-D3", "J4-E3", "J4-Other");
        Db.Export("INSERT INTO CountryDestination (Country, PlanLocation) VALUES ('J4-Japan', 'J4-Osaka')");
        // The order's port is padded and lower-case, yet the test expects it to reach J4-Japan.
        // That country's plan location, J4-Osaka, picks plants D1 and D2 but not D3.
        Db.Order("J4-O1", port: " j4-japan ");
        var dao = new PlantDomExportDao();

        Assert.Contains(dao.GetAllPlant(), p => p.PlantDom == "J4-D3");
        Assert.Equal(new[] { "J4-D1", "J4-D2" }, dao.GetPlantByLocation("j4-osaka").Select(p => p.PlantDom).OrderBy(p => p));
        Assert.Equal(new[] { "J4-D1", "J4-D2" }, dao.GetAllPlantByCountryExport("J4-O1").Select(p => p.PlantDom).OrderBy(p => p));
        // An unknown order yields an empty list, not null.
        Assert.Empty(dao.GetAllPlantByCountryExport("J4-none"));
    }

    [Fact]
    public void SpecialRatesAreListedFilteredAndDeleted()
    {
        var dao = new ProductSpecialDao();
        var active = new ProductSpecialPercent { ProductCode = "J6-P1", PercentSpecial = 5.5m, IsActive = true };
        var inactive = new ProductSpecialPercent { ProductCode = "J6-P2", PercentSpecial = 3m, IsActive = false };
        Assert.True(dao.Insert(active));
        Assert.True(dao.Insert(inactive));

        Assert.Contains(dao.GetAll(), r => r.ProductCode == "J6-P2");
        // GetAll(true) keeps only active rates, while GetAll() with no argument also lists
        // inactive ones.
        Assert.Contains(dao.GetAll(true), r => r.ProductCode == "J6-P1");
        Assert.DoesNotContain(dao.GetAll(true), r => r.ProductCode == "J6-P2");
        Assert.True(dao.Delete(inactive.Id));
        Assert.DoesNotContain(dao.GetAll(), r => r.Id == inactive.Id);
        Assert.False(dao.Delete(inactive.Id));
    }

    [Fact]
    public void SpecialRateUpdateKeepsMinusOneAndNullDates()
    {
        var dao = new ProductSpecialDao();
        var rate = new ProductSpecialPercent { ProductCode = "J6U", PercentSpecial = 5.5m, StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 6, 30), IsActive = true };
        dao.Insert(rate);

        // PercentSpecial -1 and a null StartDate leave the stored 5.5 and start date in place,
        // while EndDate and IsActive are overwritten, as the next assertion traces.
        Assert.True(dao.Update(new ProductSpecialPercent { Id = rate.Id, PercentSpecial = -1, EndDate = new DateTime(2026, 12, 31), IsActive = false }));
        var stored = dao.GetAll().Single(r => r.Id == rate.Id);
        Assert.Equal((5.5m, new DateTime(2026, 1, 1), new DateTime(2026, 12, 31), false), (stored.PercentSpecial, stored.StartDate, stored.EndDate, stored.IsActive));
        // Id -5 matches no rate, so Update returns false.
        Assert.False(dao.Update(new ProductSpecialPercent { Id = -5, PercentSpecial = 1 }));
    }

    [Fact]
    public void RunningNumbersStartAtOneAndCount()
    {
        var dao = new GenerateNoDao();
        Assert.Equal(1, dao.GenerateNo("J7-KEY"));
        Assert.Equal(2, dao.GenerateNo("J7-KEY"));
        // Forty calls on four threads must return exactly 1 to 40, so no number may be handed out
        // twice or skipped.
        var concurrent = Enumerable.Range(0, 40).AsParallel().WithDegreeOfParallelism(4).Select(_ => dao.GenerateNo("J7-RACE")).ToArray();
        Assert.Equal(Enumerable.Range(1, 40), concurrent.OrderBy(n => n));
    }

    [Fact]
    public void RunningNumberWrapsAfter999999()
    {
        // Seeding 999998 puts the key two steps from the wrap: the next call gives 999999 and the
        // one after restarts at 1.
        Db.Export("INSERT INTO tbl_GenerateNo ([Key], RunningNo) VALUES ('J7-WRAP', 999998)");
        var dao = new GenerateNoDao();
        Assert.Equal(999999, dao.GenerateNo("J7-WRAP"));
        Assert.Equal(1, dao.GenerateNo("J7-WRAP"));
    }

    [Fact]
    public void MaterialNumberOfAShortProductCode()
    {
        Db.Export("INSERT INTO DataProduct (Prod_no_7, Prod_no_18) VALUES ('J24-7', 'J24-000000000018')");
        // GetMaterialNo maps the short Prod_no_7 code to Prod_no_18 and returns null when no row
        // matches.
        Assert.Equal("J24-000000000018", new SapDao().GetMaterialNo("J24-7"));
        Assert.Null(new SapDao().GetMaterialNo("J24-none"));
    }
}
