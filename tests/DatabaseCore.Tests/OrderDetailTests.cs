/*
 * Tests the order-line DAO: inserting, updating and deleting lines, moving received and remaining
 * quantities as goods arrive or queues change, and the per-material summary. Lines are seeded
 * through Db.Line with an order number, item number, material, quantity and optional received
 * quantity. Every assertion reads them back through GetOrderDetail or SearchByOrderNo.
 */
using Xunit;

namespace DatabaseCore.Tests;

public class OrderDetailTests
{
    /// <summary>
    /// xUnit builds a new test-class instance for each test, so every test gets its own DAO.
    /// </summary>
    readonly OrderDetailDao dao = new();

    [Fact]
    public void LinesAreInsertedAndUpdated()
    {
        Assert.True(dao.Insert(new List<tbl_OrderDetail>
        {
            new() { OrderNo = "J8", ItemNo = 1, MaterialNo = "M1", Qty = 10, RemainingQty = 10 },
            new() { OrderNo = "J8", ItemNo = 2, MaterialNo = "M2", Qty = 20, RemainingQty = 20 },
        }));
        Assert.True(dao.Insert(new tbl_OrderDetail { OrderNo = "J8", ItemNo = 3, MaterialNo = "M3", Qty = 30 }));
        // The update finds the line by OrderNo and ItemNo. Item 9 below has no line, so that later
        // update returns false.
        Assert.True(dao.Update(new tbl_OrderDetail { OrderNo = "J8", ItemNo = 2, MaterialNo = "M2", Plant = "P7", Qty = 25, Rate = 1.25m }));

        Assert.Equal(3, dao.SearchByOrderNo("J8").Count);
        var line = dao.GetOrderDetail("J8", 2);
        Assert.Equal(("P7", 25, 1.25m), (line.Plant, line.Qty, line.Rate));
        Assert.False(dao.Update(new tbl_OrderDetail { OrderNo = "J8", ItemNo = 9, MaterialNo = "M9" }));
    }

    [Fact]
    public void ListUpdateChangesMatchedLinesAndInsertsTheRestAtTheirPosition()
    {
        Db.Line("J8L", 1, "M1", 10, received: 4);

        // The lines in the list carry no OrderNo; the order number and the user name come from the
        // extra arguments.
        Assert.True(dao.Update(new List<tbl_OrderDetail>
        {
            new() { ItemNo = 1, MaterialNo = "M1", Plant = "P9", Qty = 12 },
            new() { ItemNo = 7, MaterialNo = "M2", Plant = "P9", Qty = 5 },
        }, "J8L", "bob"));

        var matched = dao.GetOrderDetail("J8L", 1);
        // Only the given fields change on the matched line. RemainingQty is expected to stay 6,
        // rather than become the new Qty 12 minus the received 4.
        Assert.Equal(("P9", 12, 4, 6), (matched.Plant, matched.Qty, matched.ReceivedQty, matched.RemainingQty));
        var added = dao.GetOrderDetail("J8L", 2);
        // Item 7 had no line, so it is inserted as the next item number, 2. It has nothing
        // received, the full 5 remaining and the passed user as creator.
        Assert.Equal(("M2", 0, 5, "bob"), (added.MaterialNo, added.ReceivedQty, added.RemainingQty, added.CreateBy));
        Assert.Null(dao.GetOrderDetail("J8L", 7));

        Db.Line("J8L", 3, "M3", 3);
        dao.Delete("J8L", "M2");
        // With items 1 and 3 left, the entry without an ItemNo is added as 4, one past the highest
        // item, not in the gap at 2.
        Assert.True(dao.Update(new List<tbl_OrderDetail> { new() { ItemNo = 1, Qty = 12 }, new() { ItemNo = 3, Qty = 3 }, new() { MaterialNo = "M4", Qty = 4 } }, "J8L", "bob"));
        Assert.Equal(new[] { (1, "M1"), (3, "M3"), (4, "M4") }, dao.SearchByOrderNo("J8L").Select(l => (l.ItemNo, l.MaterialNo)).OrderBy(l => l));
    }

    [Fact]
    public void LinesOfAnOrderCarryWarehouseProductNames()
    {
        Db.Product("J9-M1", "J9 Pipe");
        Db.Line("J9", 1, "J9-M1", 10);
        Db.Line("J9", 2, "J9-M2", 5);

        var lines = dao.SearchByOrderNo("J9").OrderBy(l => l.ItemNo).ToList();

        // J9-M2 has no warehouse product, yet its line is still listed, with a null ItemName.
        Assert.Equal(new[] { "J9 Pipe", null }, lines.Select(l => l.ItemName));
        Assert.Equal("J9-M2", dao.GetOrderDetail("J9", 2).MaterialNo);
    }

    [Fact]
    public void LinesAreDeletedByMaterialListAndOrder()
    {
        Db.Line("J10", 1, "M1", 1);
        Db.Line("J10", 2, "M2", 1);
        Db.Line("J10", 3, "M3", 1);
        Db.Line("J10", 4, "M4", 1);

        Assert.True(dao.Delete("J10", "M1"));
        Assert.False(dao.Delete("J10", "M1"));
        Assert.True(dao.Delete(new List<tbl_OrderDetail> { new() { OrderNo = "J10", MaterialNo = "M2" }, new() { OrderNo = "J10", MaterialNo = "M3" } }));
        Assert.Equal(new[] { "M4" }, dao.SearchByOrderNo("J10").Select(l => l.MaterialNo));
        Assert.True(dao.DeleteByOrderNo("J10"));
        // Once the order has no lines, DeleteByOrderNo returns false.
        Assert.False(dao.DeleteByOrderNo("J10"));
    }

    [Fact]
    public void ReceivingAndRevisionsMoveQuantities()
    {
        // The line starts at quantity 10 with 4 received, so each step below can be traced as a
        // pair of received and remaining.
        Db.Line("J11", 1, "M1", 10, received: 4);
        (int, int) Quantities() { var l = dao.GetOrderDetail("J11", 1); return (l.ReceivedQty, l.RemainingQty); }

        // Receiving 3 more gives 7 received and 3 remaining. The receive by material number then
        // adds 2, giving 9 and 1.
        Assert.True(dao.UpdateReceivedQty("J11", 1, 3, "ann", 7, "P2"));
        Assert.Equal((7, 3), Quantities());
        Assert.True(dao.UpdateReceivedQtyWithMatNo("J11", "M1", 2, "ann"));
        Assert.Equal((9, 1), Quantities());
        Assert.True(dao.UpdateReceivedPlantWithMatNo("J11", "M1", "P3", "ann"));
        // Mapping 3 back to a queue takes them off received and adds them to remaining, so 9 and 1
        // become 6 and 4.
        Assert.True(dao.UpdateQueueMapQty(new List<tbl_Transaction> { new() { OrderNo = "J11", MaterialNo = "M1", Qty = 3 } }));
        Assert.Equal((6, 4), Quantities());
        // Deleting queue quantity 1 lowers only remaining, from 4 to 3.
        Assert.True(dao.UpdateRemainingQtyByDeleteQueue("J11", "M1", 1, "ann"));
        Assert.Equal((6, 3), Quantities());
        var line = dao.GetOrderDetail("J11", 1);
        Assert.Equal(("P3", 7, true, true), (line.Plant, line.ApproveQty, line.IsReviseQtyFromQueue, line.IsRevisePlantFromQueue));
        Assert.True(dao.UpdateRemainingQtyByChangePlant("J11", "M1", "ann"));
        // Changing plant resets the line to nothing received and the full 10 remaining.
        Assert.Equal((0, 10), Quantities());
    }

    [Fact]
    public void RevisionsOfAnUnknownLineReturnFalse()
    {
        // Every revision returns false when no line matches the order and the material or item.
        Assert.False(dao.UpdateReceivedQty("J11-none", 1, 3, "ann", null, "P2"));
        Assert.False(dao.UpdateReceivedQtyWithMatNo("J11-none", "M1", 2, "ann"));
        Assert.False(dao.UpdateReceivedPlantWithMatNo("J11-none", "M1", "P3", "ann"));
        Assert.False(dao.UpdateQueueMapQty(new List<tbl_Transaction> { new() { OrderNo = "J11-none", MaterialNo = "M1", Qty = 3 } }));
        Assert.False(dao.UpdateRemainingQtyByDeleteQueue("J11-none", "M1", 1, "ann"));
        Assert.False(dao.UpdateRemainingQtyByChangePlant("J11-none", "M1", "ann"));
    }

    [Fact]
    public void OrderIsCompletedWhenNoLineHasRemainingQuantity()
    {
        Db.Line("J12", 1, "M1", 5, received: 5);
        Db.Line("J12", 2, "M2", 5);

        Assert.False(dao.IsOrderDetailCompleted("J12"));
        dao.UpdateReceivedQty("J12", 2, 5, "ann", null, "P1");
        // Once the second line has received its 5, no line has anything remaining and the order
        // counts as completed.
        Assert.True(dao.IsOrderDetailCompleted("J12"));
    }

    [Fact]
    public void ProductSummarySumsLinesPerOrderAndMaterial()
    {
        Db.Line("J21", 1, "M1", 10, received: 4);
        Db.Line("J21", 2, "M1", 5);
        Db.Line("J21", 3, "M2", 3);
        Db.Line("J21-B", 1, "M1", 8);

        var summary = new ProductSummaryDao().GetProductSummary("M1", "J21").Single();
        // Only J21's M1 lines are summed: quantity 10 plus 5, received 4 plus 0, and remaining 6
        // plus 5.
        Assert.Equal((15, 4, 11), (summary.Qty, summary.ReceivedQty, summary.RemainingQty));
        // Filtering by order alone gives one row per material, M1 and M2.
        Assert.Equal(2, new ProductSummaryDao().GetProductSummary(orderNo: "J21").Count);
        // Filtering by material alone spans orders, so J21-B appears.
        Assert.Contains(new ProductSummaryDao().GetProductSummary("M1"), s => s.OrderNo == "J21-B");
    }
}
