/*
 * Tests the transaction DAO: storing and listing rows, looking them up per order line with pallet
 * movement details, and the filtered report. The Report helper seeds an order, a plant, a product
 * and three transactions under one key. Each report test reads them back through
 * GetTransectionDetails.
 */
using Xunit;

namespace DatabaseCore.Tests;

public class TransactionTests
{
    readonly TransactionDao dao = new();

    /// <summary>
    /// Each transaction has quantity 1 and result Moved. The user and time can be set, so the
    /// report filters have rows to tell apart.
    /// </summary>
    static tbl_Transaction Transaction(string orderNo, string materialNo, string plant = "P1", decimal? pallet = null, string by = "ann", DateTime? at = null) =>
        new() { OrderNo = orderNo, MaterialNo = materialNo, Plant = plant, Qty = 1, PalletDetailId = pallet, UpdateBy = by, UpdateDate = at ?? DateTime.Now, Result = "Moved" };

    [Fact]
    public void TransactionsAreStoredAndListed()
    {
        Assert.True(dao.Insert(Transaction("J25", "M1")));
        Assert.True(dao.InsertCollection(new List<tbl_Transaction> { Transaction("J25", "M2"), Transaction("J25", "M3") }));
        Assert.Equal(new[] { "M1", "M2", "M3" }, dao.GetList().Where(t => t.OrderNo == "J25").Select(t => t.MaterialNo).OrderBy(m => m));
    }

    [Fact]
    public void TransactionsOfALineCarryTheirPalletsMovement()
    {
        Db.MoveType("J26A", "X", "Scrap");
        Db.Pallet(2601, "J26A");
        dao.InsertCollection(new List<tbl_Transaction> { Transaction("J26", "M1", pallet: 2601), Transaction("J26", "M1", pallet: 2602), Transaction("J26", "M1"), Transaction("J26", "M2", pallet: 2601) });

        // Only M1's three rows are returned; the M2 row on the same pallet is left out.
        var found = dao.GetTransectionByOrderNoAndMatNo("J26", "M1").OrderBy(t => t.Id).ToList();

        // A row gets the move sub-category only through its pallet. Pallet 2602 has no pallet row
        // and the third transaction has no pallet, so both stay null but are still returned.
        Assert.Equal(new[] { "Scrap", null, null }, found.Select(t => t.MMoveSubCate));
        Assert.Equal("X", found[0].Mreverse);
    }

    /// <summary>
    /// The two times are a day apart, so a bound set an hour before Later splits the report rows.
    /// </summary>
    static readonly DateTime Earlier = new(2026, 3, 1, 8, 0, 0), Later = new(2026, 3, 2, 8, 0, 0);

    /// <summary>Order key (status 2, PO "PO-key"), plant key-P exported as key-E, and three transactions.</summary>
    void Report(string key)
    {
        Db.Order(key, refOrderNo: "PO-" + key, status: 2);
        Db.Plant(key + "-P", key + "-E", "Loc");
        Db.Product(key + "-M1", key + " Pipe");
        dao.InsertCollection(new List<tbl_Transaction>
        {
            Transaction(key, key + "-M1", key + "-P", by: "ann", at: Earlier),
            Transaction(key, key + "-M2", key + "-P", by: "bob", at: Later),
            Transaction(key, key + "-M3", key + "-unmapped", by: "bob", at: Later),
        });
    }

    [Fact]
    public void TransactionReportJoinsOrderAndPlantNewestFirstWithProductNames()
    {
        Report("J27A");

        // Default dates, null text filters and status -1 apply no filter beyond order J27A.
        var rows = dao.GetTransectionDetails(default, default, null, null, "J27A", null, null, null, -1, null);

        // The transaction on the unmapped plant is missing, and the newer M2 row comes before M1.
        Assert.Equal(new[] { "J27A-M2", "J27A-M1" }, rows.Select(r => r.MaterialNo));
        Assert.Equal(("J27A-E", "PO-J27A", 2, "J27A Pipe"), (rows[1].PlantExport, rows[1].RefOrderNo, rows[1].Status, rows[1].ProductName));
    }

    /// <summary>
    /// Fixes the order, the plant code in the third argument and the partial material J27F-M, which
    /// both M1 and M2 match.
    /// </summary>
    List<string> Materials(DateTime from = default, DateTime to = default, string plantTo = null, string po = null, string moveType = null, int status = -1, string issueBy = null) =>
        dao.GetTransectionDetails(from, to, "J27F-P", plantTo, "J27F", "J27F-M", po, moveType, status, issueBy).Select(t => t.MaterialNo).ToList();

    [Fact]
    public void TransactionReportFilters()
    {
        Report("J27F");

        Assert.Equal(new[] { "J27F-M2" }, Materials(from: Later.AddHours(-1)));
        Assert.Equal(new[] { "J27F-M1" }, Materials(to: Later.AddHours(-1)));
        // The plant and PO filters match ignoring case, and f-e matches only part of J27F-E.
        Assert.Equal(new[] { "J27F-M2", "J27F-M1" }, Materials(plantTo: "f-e", po: "po-j27f", status: 2));
        Assert.Empty(Materials(status: 3));
        // The issue-by filter keeps only ann's transaction.
        Assert.Equal(new[] { "J27F-M1" }, Materials(issueBy: "ann"));
        Assert.Equal(new[] { "J27F-M1" }, Materials(moveType: "ann"));
    }
}
