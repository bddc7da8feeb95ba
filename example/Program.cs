// One short run through DatabaseCore as a caller would use it, against the databases that the
// App.config's connection strings name.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using DatabaseCore;
using DatabaseCore.Dao.DWH;

// The warehouse's own loader fills its views; here a few rows go in with plain inserts.
using (var warehouse = new SqlConnection(ConfigurationManager.ConnectionStrings["dwhElbetroEntities"].ConnectionString))
{
    // The warehouse gets its rows by plain inserts here. M-100 and M-200 are the materials of the
    // order lines below, and M-200's English name holds the word that the search at the end looks
    // for.
    warehouse.Open();
    foreach (var (number, thai, english) in new[] { ("M-100", "ท่อ 100", "Pipe 100 mm"), ("M-200", "ข้อต่อ 200", "Elbow 200 mm") })
    {
        var insert = new SqlCommand("INSERT INTO vmsa140_product_basic (mmatno, mmatthai, mmateng, mflagdel) VALUES (@no, @thai, @eng, '')", warehouse);
        insert.Parameters.AddWithValue("@no", number);
        insert.Parameters.AddWithValue("@thai", thai);
        insert.Parameters.AddWithValue("@eng", english);
        insert.ExecuteNonQuery();
    }
    new SqlCommand("INSERT INTO vmsa160_movtype (mmovtype, mreverse, mmovsubcate) VALUES ('101', '', 'Receipt')", warehouse).ExecuteNonQuery();
}

var roles = new RoleDao();
roles.Insert(new tbl_Role { Name = "Planner", IsActive = true });
// The role's Id comes from the database, so it is read back by name. A second run adds another
// Planner and Find returns the first one listed. If none matches, role is null and the user insert
// throws.
var role = roles.GetAllRoleActive().Find(r => r.Name == "Planner");
var users = new UserDao();
users.Insert(new tbl_User { UserName = "somchai", Password = "secret", Role = role.Id, FullName = "Somchai P.", Active = true });
var login = users.Login("somchai", "secret");
Console.WriteLine($"Login: {login.FullName} as {login.RoleString}");

var numbers = new GenerateNoDao();
// Both calls run left to right within the one string, so the earlier number prints first.
Console.WriteLine($"Running numbers for EX: {numbers.GenerateNo("EX")}, {numbers.GenerateNo("EX")}");

var lines = new OrderDetailDao();
// Lines of one order must differ in ItemNo, because OrderNo and ItemNo together form
// tbl_OrderDetail's key.
lines.Insert(new List<tbl_OrderDetail>
{
    new tbl_OrderDetail { OrderNo = "EX-001", ItemNo = 1, MaterialNo = "M-100", Plant = "P1", Qty = 40, RemainingQty = 40 },
    new tbl_OrderDetail { OrderNo = "EX-001", ItemNo = 2, MaterialNo = "M-200", Plant = "P1", Qty = 15, RemainingQty = 15 },
});
foreach (var line in lines.SearchByOrderNo("EX-001"))
    Console.WriteLine($"Order line {line.ItemNo}: {line.MaterialNo} {line.ItemName} x {line.Qty}");

var queue = new ProdQueueDao();
// id stays 0 here; the database assigns it on insert, and GetAllQueues reports it back.
queue.Insert(new ProdQueue { OrderNo = "EX-001", ProductCode = "M-100", PlantCode = "P1", Qty = 40, Date = DateTime.Now, IsActive = true, IsProcessing = true });
foreach (var q in queue.GetAllQueues())
    Console.WriteLine($"Queue {q.id}: {q.ProductCode} {q.ProductName} x {q.Qty} at {q.PlantCode}");

var found = new DwhHelper().GetVmsa140_product_basic(null, null, "elbow");
// Rows[0] throws if the search finds nothing.
Console.WriteLine($"Warehouse search 'elbow': {found.Rows.Count} row(s), first {found.Rows[0]["mmatno"]} {found.Rows[0]["mmateng"]}");
