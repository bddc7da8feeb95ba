using System.Configuration;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace DatabaseCore.Tests;

/// <summary>
/// Starts the SQL Server stand-in for the test run, on the port that App.config names, with
/// databases made fresh from sql/*.sql; and puts in rows that no DAO inserts.
/// </summary>
static class Db
{
    /// <summary>
    /// The initializer runs before any test code, so the server is already listening when a DAO
    /// first opens a connection.
    /// </summary>
    [ModuleInitializer]
    internal static void StartStandIn()
    {
        var source = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["ExportDBEntities"].ConnectionString).DataSource;
        new SqlServerStandIn.TdsServer(int.Parse(source.Split(',')[1]), Path.Combine(AppContext.BaseDirectory, "sql")).Start();
    }

    /// <summary>Runs sql on ExportDB with values as @p0, @p1, ...; returns the first value it selects.</summary>
    public static object Export(string sql, params object[] values) => Run("ExportDBEntities", sql, values);

    /// <summary>
    /// Same as Export, but on the dwhElbetroEntities connection string that the warehouse context
    /// also uses.
    /// </summary>
    public static object Warehouse(string sql, params object[] values) => Run("dwhElbetroEntities", sql, values);

    static object Run(string name, string sql, object[] values)
    {
        using var connection = new SqlConnection(ConfigurationManager.ConnectionStrings[name].ConnectionString);
        connection.Open();
        using var command = new SqlCommand(sql, connection);
        // A null value becomes DBNull.Value, because SqlClient treats a null parameter value as
        // not supplied and fails the command.
        for (var i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        // Inserts select nothing, so the seeding helpers get null back here.
        return command.ExecuteScalar();
    }

    public static void Product(string number, string english, string thai = "", string deleted = "") =>
        Warehouse("INSERT INTO vmsa140_product_basic (mmatno, mmatthai, mmateng, mflagdel) VALUES (@p0, @p1, @p2, @p3)", number, thai, english, deleted);

    public static void MoveType(string code, string reverse, string subCategory) =>
        Warehouse("INSERT INTO vmsa160_movtype (mmovtype, mreverse, mmovsubcate) VALUES (@p0, @p1, @p2)", code, reverse, subCategory);

    public static void Pallet(decimal palletId, string moveType) =>
        Export("INSERT INTO ProductMovementTemp (PalletDetailID, MovementType) VALUES (@p0, @p1)", palletId, moveType);

    public static void Plant(string dom, string export, string location) =>
        Export("INSERT INTO tbl_PlantDomExport (PlantDom, PlantExport, Location) VALUES (@p0, @p1, @p2)", dom, export, location);

    /// <summary>
    /// A null port or reference order number is stored as NULL.
    /// </summary>
    public static void Order(string orderNo, string port = null, string refOrderNo = null, int status = 0) =>
        Export("INSERT INTO tbl_Order (OrderNo, PortOfDestination, RefOrderNo, Status) VALUES (@p0, @p1, @p2, @p3)", orderNo, port, refOrderNo, status);

    /// <summary>An order line stored through the DAO.</summary>
    public static void Line(string orderNo, int itemNo, string materialNo, int qty, int received = 0, string plant = "P1") =>
        new OrderDetailDao().Insert(new tbl_OrderDetail { OrderNo = orderNo, ItemNo = itemNo, MaterialNo = materialNo, Plant = plant, Qty = qty, ReceivedQty = received, RemainingQty = qty - received });
}
