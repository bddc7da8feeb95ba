/*
 * Tests DwhHelper lookups and ProductMovementDaocs against rows seeded through Db, checking
 * product numbers, field values and movement fields in the results. Each test seeds keys with its
 * own prefix (J1-, J1N-, J2, J5) so the assertions can pick their rows out of shared tables.
 */
using System.Data;
using DatabaseCore.Dao;
using DatabaseCore.Dao.DWH;
using Xunit;

namespace DatabaseCore.Tests;

public class WarehouseTests
{
    /// <summary>
    /// Projects each row's mmatno into a list, keeping table order, so tests compare product
    /// numbers directly.
    /// </summary>
    static List<string> Numbers(DataTable table) => table.AsEnumerable().Select(r => r.Field<string>("mmatno")).ToList();

    [Fact]
    public void ProductSearchKeepsUndeletedRowsNarrowedByEachFilter()
    {
        Db.Product("J1-A", "Pipe Blue", "ท่อ ฟ้า");
        Db.Product("J1-B", "Pipe Red", "ท่อ แดง");
        Db.Product("J1-C", "Pipe Blue", "ท่อ ฟ้า", "x");

        // Lowercase "j1-" must match "J1-A" and "J1-B", so the number filter is expected to ignore
        // case. J1-C, seeded with the extra "x" argument, must be absent. Results are sorted
        // because row order is not asserted.
        Assert.Equal(new[] { "J1-A", "J1-B" }, Numbers(new DwhHelper().GetVmsa140_product_basic("j1-", null, null)).OrderBy(n => n));
        // The Thai and English name filters narrow the result to J1-A, and "BLUE" matching "Pipe
        // Blue" again expects case-insensitive matching.
        Assert.Equal(new[] { "J1-A" }, Numbers(new DwhHelper().GetVmsa140_product_basic("j1-", "ฟ้า", "BLUE")));
    }

    [Fact]
    public void ProductSearchFilterWithNoHitsLeavesTheRows()
    {
        Db.Product("J1N-A", "Valve");
        Db.Product("J1N-B", "Valve");

        // A name filter that matches nothing is expected to be ignored, so both J1N rows still
        // come back.
        Assert.Equal(2, new DwhHelper().GetVmsa140_product_basic("j1n-", null, "no such name").Rows.Count);
        // An unmatched number filter likewise returns rows outside any match, here including
        // J1N-A.
        Assert.Contains("J1N-A", Numbers(new DwhHelper().GetVmsa140_product_basic("no such number", null, null)));
    }

    [Fact]
    public void ViewsComeBackWhole()
    {
        Db.Warehouse("INSERT INTO vmsa302_pipe_prodcate_product (mmatno, mprodcate) VALUES ('J2-A', 'PVC')");
        Db.MoveType("J2T", "", "Receipt");
        Db.Warehouse("INSERT INTO vmsa593_billdata_0280 (mmatno, mbillqty) VALUES ('J2-A', 12.5)");
        Db.Warehouse("INSERT INTO vmsa144_product_convunit (mmatno, mconvunit) VALUES ('J2-A', 'BOX')");
        var helper = new DwhHelper();

        Assert.Contains(helper.GetVmsa302_pipe_prodcate_product().AsEnumerable(), r => r.Field<string>("mprodcate") == "PVC");
        Assert.Contains(helper.GetVmsa160_movtype().AsEnumerable(), r => r.Field<string>("mmovtype") == "J2T");
        Assert.Contains(helper.GetVmsa593_billdata_0280().AsEnumerable(), r => r.Field<decimal>("mbillqty") == 12.5m);
        Assert.Contains(helper.GetVmsa144_product_convunit().AsEnumerable(), r => r.Field<string>("mconvunit") == "BOX");
    }

    [Fact]
    public void MovementTypesOfPalletsWhoseTypeTheWarehouseKnows()
    {
        Db.MoveType("J5A", "X", "Issue");
        Db.MoveType("J5B", "", "Receipt");
        Db.Pallet(5001, "J5A");
        Db.Pallet(5002, "J5B");
        Db.Pallet(5003, "J5-UNKNOWN");

        // Pallet 5003 has a type code with no seeded movement type, so it is expected to drop out.
        // Ordering by PalletId makes the indexing below stable.
        var moves = new ProductMovementDaocs().getMoveTypeByPalletIds(new List<decimal> { 5001, 5002, 5003 }).OrderBy(m => m.PalletId).ToList();

        Assert.Equal(new[] { 5001m, 5002m }, moves.Select(m => m.PalletId));
        Assert.Equal(("J5A", "X", "Issue"), (moves[0].MoveType, moves[0].MReverse, moves[0].MSubCate));
        Assert.Equal("Receipt", moves[1].MSubCate);
    }
}
