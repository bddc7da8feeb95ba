/*
 * Tests the production-queue DAO and the product-to-queue mapping DAO. Rows are added through the
 * Queue helper, which fails the test if Insert does, and are read back through GetAllQueues by id
 * or order number. Several calls reach beyond the queue table: plant and quantity changes and
 * deletes write transactions and revise the matching order line. The checks read those back
 * through TransactionDao and OrderDetailDao.
 */
using DatabaseCore.Dao;
using Xunit;

namespace DatabaseCore.Tests;

/// <summary>All production-queue tests sit in this one class, so ClearData runs beside no other.</summary>
public class QueueTests
{
    readonly ProdQueueDao dao = new();

    /// <summary>
    /// The defaults give an active, processing row on plant P1, dated today, with rate 1. The
    /// revision test relies on P1 as the old plant, and the rate tests rely on 1 as the rate kept
    /// when no special rate applies.
    /// </summary>
    ProdQueue Queue(string orderNo, string product, bool processing = true, bool active = true, int qty = 10, DateTime? date = null)
    {
        var q = new ProdQueue { OrderNo = orderNo, ProductCode = product, PlantCode = "P1", Qty = qty, Date = date ?? DateTime.Today, Rate = 1m, IsActive = active, IsProcessing = processing };
        Assert.True(dao.Insert(q));
        return q;
    }

    /// <summary>
    /// Returns null once the row has been deleted, which the delete tests check for.
    /// </summary>
    ProdQueue Stored(long id) => dao.GetAllQueues().SingleOrDefault(q => q.id == id);

    /// <summary>
    /// Keeps the order in which GetAllQueues returns rows, and the ordering assertions depend on
    /// that order.
    /// </summary>
    List<ProdQueue> OfOrder(string orderNo) => dao.GetAllQueues().Where(q => q.OrderNo == orderNo).ToList();

    [Fact]
    public void QueueRowsAreInserted()
    {
        Queue("J13", "M1");
        Assert.True(dao.InsertCollection(new List<ProdQueue>
        {
            new() { OrderNo = "J13", ProductCode = "M2", Qty = 5, IsActive = true },
            new() { OrderNo = "J13", ProductCode = "M3", Qty = 6, IsActive = true },
        }));
        Assert.Equal(new[] { "M1", "M2", "M3" }, OfOrder("J13").Select(q => q.ProductCode));
    }

    [Fact]
    public void QueueIsOrderedWithTodaysRateAndWarehouseNames()
    {
        Db.Product("J14-A", "J14 Alpha");
        var today = DateTime.Today;
        new ProductSpecialDao().Insert(new ProductSpecialPercent { ProductCode = "J14-A", PercentSpecial = 7.5m, StartDate = today.AddDays(-1), EndDate = today.AddDays(1), IsActive = true });
        var b = Queue("J14", "J14-B");
        var late = Queue("J14", "J14-A", date: today.AddDays(1));
        var early = Queue("J14", "J14-A", date: today.AddDays(-1));

        var queue = OfOrder("J14");

        // b was inserted first and is dated today, yet it comes last, so the order is neither
        // insertion order nor by date alone. The two J14-A rows come earliest date first.
        Assert.Equal(new[] { early.id, late.id, b.id }, queue.Select(q => q.id));
        // Both J14-A rows report the 7.5 special rate instead of their stored 1, while J14-B,
        // which has no rate, keeps 1.
        Assert.Equal(new decimal?[] { 7.5m, 7.5m, 1m }, queue.Select(q => q.Rate));
        // ProductName comes from the warehouse product seeded for J14-A.
        Assert.Equal("J14 Alpha", queue[0].ProductName);
    }

    [Fact]
    public void QueueTakesOnlyActiveRatesCoveringToday()
    {
        var today = DateTime.Today;
        var rates = new ProductSpecialDao();
        rates.Insert(new ProductSpecialPercent { ProductCode = "J14-C", PercentSpecial = 9m, StartDate = today.AddDays(-1), EndDate = today.AddDays(1), IsActive = false });
        rates.Insert(new ProductSpecialPercent { ProductCode = "J14-C", PercentSpecial = 8m, StartDate = today.AddDays(-9), EndDate = today.AddDays(-1), IsActive = true });
        rates.Insert(new ProductSpecialPercent { ProductCode = "J14-C", PercentSpecial = 6m, StartDate = today.AddDays(1), EndDate = today.AddDays(9), IsActive = true });
        rates.Insert(new ProductSpecialPercent { ProductCode = "J14-D", PercentSpecial = 4m, StartDate = today, EndDate = today, IsActive = true });
        var c = Queue("J14R", "J14-C");
        var d = Queue("J14R", "J14-D");

        // None of J14-C's rates counts: one is inactive, one ended yesterday and one starts
        // tomorrow, so the stored rate 1 stays. J14-D's rate starts and ends today and still
        // applies, so both bounds include today.
        Assert.Equal(1m, Stored(c.id).Rate);
        Assert.Equal(4m, Stored(d.id).Rate);
    }

    [Fact]
    public void QueueRowsArePausedAndResumed()
    {
        var first = Queue("J15", "M1");
        var second = Queue("J15", "M2");

        // The list pause succeeds even though id -1 matches no row.
        Assert.True(dao.UpdateQueuePause(new List<ProdQueue> { new() { id = first.id, IsActive = false }, new() { id = second.id, IsActive = false }, new() { id = -1 } }));
        Assert.All(OfOrder("J15"), q => Assert.False(q.IsActive));
        // The single-row overload sets IsActive and records the user in UpdateBy.
        Assert.True(dao.UpdateQueuePause(first.id, "ann", true));
        Assert.Equal((true, "ann"), (Stored(first.id).IsActive, Stored(first.id).UpdateBy));
    }

    [Fact]
    public void QueueChangesRefuseRowsNotProcessingAndUnknownIds()
    {
        var processing = Queue("J15G", "M1");
        var idle = Queue("J15G", "M2", processing: false);

        // Pausing refuses a row that is not processing and an id that matches nothing.
        Assert.False(dao.UpdateQueuePause(idle.id, "ann", false));
        Assert.False(dao.UpdateQueuePause(-1, "ann", false));
        // One non-processing row fails the whole priority list. The check at the end shows that
        // the processing row's priority was not saved either.
        Assert.False(dao.UpdateQueuePriority(new List<ProdQueue> { new() { id = processing.id, Priority = 5 }, new() { id = idle.id, Priority = 6 } }));
        Assert.False(dao.UpdateQueuePriority(new List<ProdQueue> { new() { id = -1, Priority = 5 } }));
        Assert.False(dao.UpdateChangePlantAndQty(new List<ProdQueue> { new() { id = -1 } }, "ann"));
        // Delete likewise refuses non-processing and unknown rows, and the idle row stays active.
        Assert.False(dao.Delete(idle.id, "ann"));
        Assert.False(dao.Delete(-1, "ann"));
        Assert.Equal(new int?[] { null, null }, OfOrder("J15G").Select(q => q.Priority));
        Assert.True(Stored(idle.id).IsActive);
    }

    [Fact]
    public void QueuePrioritiesAreSaved()
    {
        var first = Queue("J16", "M1");
        var second = Queue("J16", "M2");

        Assert.True(dao.UpdateQueuePriority(new List<ProdQueue> { new() { id = first.id, Priority = 2 }, new() { id = second.id, Priority = 1 } }));
        Assert.Equal((2, 1), (Stored(first.id).Priority, Stored(second.id).Priority));
    }

    [Fact]
    public void PlantAndQuantityRevisionIsLoggedAndRevisesTheOrderLine()
    {
        Db.Line("J17", 1, "M1", 30);
        // The queue row holds the line's full 30 on plant P1 before it is moved to P2 and cut to
        // 20.
        var q = Queue("J17", "M1", qty: 30);

        Assert.True(dao.UpdateChangePlantAndQty(new List<ProdQueue> { new() { id = q.id, OrderNo = "J17", ProductCode = "M1", PlantCode = "P2", Qty = 20 } }, "ann"));

        Assert.Equal(("P2", 20), (Stored(q.id).PlantCode, Stored(q.id).Qty));
        var logged = new TransactionDao().GetList().Where(t => t.OrderNo == "J17").OrderBy(t => t.Id).ToList();
        // Two transactions are logged. The first has quantity 0 for the plant change, and its
        // Result names the old plant P1. The second has -10 for the cut from 30 to 20.
        Assert.Equal(new[] { 0, -10 }, logged.Select(t => t.Qty));
        Assert.StartsWith("Revised Plant from P1 to", logged[0].Result);
        var line = new OrderDetailDao().GetOrderDetail("J17", 1);
        // The order line follows the queue to P2, with 10 received and 20 remaining, and is
        // flagged as revised from the queue.
        Assert.Equal(("P2", 10, 20, true), (line.Plant, line.ReceivedQty, line.RemainingQty, line.IsRevisePlantFromQueue));
    }

    [Fact]
    public void DeletingAQueueRowLogsItAndMovesTheOrderLine()
    {
        Db.Line("J18", 1, "M1", 30);
        var q = Queue("J18", "M1", qty: 12);

        // Deleting logs a Deleted Queue transaction by the user and shifts the row's 12 on the
        // order line, giving 12 received and 30 - 12 = 18 remaining.
        Assert.True(dao.Delete(q.id, "ann"));

        Assert.Null(Stored(q.id));
        Assert.Contains(new TransactionDao().GetList(), t => t.OrderNo == "J18" && t.Result == "Deleted Queue" && t.UpdateBy == "ann");
        var line = new OrderDetailDao().GetOrderDetail("J18", 1);
        Assert.Equal((12, 18, true), (line.ReceivedQty, line.RemainingQty, line.IsDeleteFromQueue));
    }

    [Fact]
    public void QueueRowsAreRemovedByEntityByOrderAndClearedKeepingPausedOnes()
    {
        var single = Queue("J19", "M1");
        Queue("J19-B", "M1");
        Queue("J19-B", "M2", active: false);
        var active = Queue("J19-C", "M1");
        var paused = Queue("J19-C", "M2", active: false);

        Assert.True(dao.Delete(OfOrder("J19").Single()));
        Assert.Null(Stored(single.id));
        // DeleteByOrder removes paused rows as well as active ones.
        Assert.True(dao.DeleteByOrder("J19-B"));
        Assert.Empty(OfOrder("J19-B"));
        // ClearData's result must be at least 1. The active J19-C row goes, while the paused one
        // stays.
        Assert.True(dao.ClearData() >= 1);
        Assert.Null(Stored(active.id));
        Assert.NotNull(Stored(paused.id));
    }

    [Fact]
    public void ProductQueueMappingsAreStoredFoundAndRemoved()
    {
        var dao = new ProductQueueMappedDao();
        Assert.True(dao.Insert(new ProductQueueMapped { OrderNo = "J20", ProductId = "M1", PlantCode = "P1" }));
        Assert.True(dao.InsertCollection(new List<ProductQueueMapped>
        {
            new() { OrderNo = "J20", ProductId = "M2", PlantCode = "P1" },
            new() { OrderNo = "J20", ProductId = "M3", PlantCode = "P2" },
        }));

        var found = dao.GetByOrderNoAndMaterialNo("J20", "M2");
        // Date was not set on insert, yet the stored mapping is expected to carry today's date.
        Assert.Equal(DateTime.Today, found.Date.Value.Date);
        Assert.True(dao.Delete(found));
        Assert.Null(dao.GetByOrderNoAndMaterialNo("J20", "M2"));
        // The plant must match too: P1 removes nothing and returns false, while P2 removes the M3
        // mapping.
        Assert.False(dao.DeleteByOrderNoAndMaterialNoAndPlantCode("J20", "M3", "P1"));
        Assert.True(dao.DeleteByOrderNoAndMaterialNoAndPlantCode("J20", "M3", "P2"));
        Assert.Null(dao.GetByOrderNoAndMaterialNo("J20", "M3"));
        // M1 from the single insert is untouched by the other deletes.
        Assert.NotNull(dao.GetByOrderNoAndMaterialNo("J20", "M1"));
    }
}
