/*
 * Exercises the role, role-to-status and user data-access classes against the database. Each test
 * inserts its own rows through the Role and User helpers, then checks what the DAO list, update,
 * delete and login calls return. Rows are keyed by a per-test prefix such as J22 or j29.
 * Assertions look for those keys with Contains or by name, so rows left by other tests don't
 * change the outcome.
 */
using Xunit;

namespace DatabaseCore.Tests;

public class AccountTests
{
    /// <summary>
    /// Inserts a role and fails the test at once if Insert returns false. Callers read the returned
    /// object's Id afterwards, so they rely on Insert filling it in.
    /// </summary>
    static tbl_Role Role(string name, bool active = true)
    {
        var role = new tbl_Role { Name = name, IsActive = active };
        Assert.True(new RoleDao().Insert(role));
        return role;
    }

    static tbl_User User(string userName, int role, string password = "pw")
    {
        // FullName and Telephone are derived here so that the login test can expect "j29 Full" and
        // "02-000" back.
        var user = new tbl_User { UserName = userName, Password = password, Role = role, FullName = userName + " Full", Telephone = "02-000" };
        Assert.True(new UserDao().Insert(user));
        return user;
    }

    [Fact]
    public void RolesAreListedKeptAndDeletedWithTheirUsers()
    {
        var dao = new RoleDao();
        var active = Role("J22-Active");
        var idle = Role("J22-Idle", active: false);
        User("j22-user", idle.Id);

        Assert.Contains(dao.GetAllRole(), r => r.Id == idle.Id);
        Assert.Contains(dao.GetAllRoleActive(), r => r.Id == active.Id);
        Assert.DoesNotContain(dao.GetAllRoleActive(), r => r.Id == idle.Id);
        // No Id is set, so this update can reach the idle role only by its Name. The next
        // assertion expects that role to be active afterwards.
        Assert.True(dao.Update(new tbl_Role { Name = "J22-Idle", IsActive = true }));
        Assert.Contains(dao.GetAllRoleActive(), r => r.Id == idle.Id);
        Assert.True(dao.Delete(idle.Id));
        Assert.DoesNotContain(dao.GetAllRole(), r => r.Id == idle.Id);
        // Deleting the role is expected to remove its user too, so the lookup by user name returns
        // null.
        Assert.Null(new UserDao().GetUserByUserName("j22-user"));
        // A second delete of the same Id finds nothing and must return false.
        Assert.False(dao.Delete(idle.Id));
    }

    [Fact]
    public void StatusesOfARole()
    {
        var role = Role("J23");
        var first = Convert.ToInt32(Db.Export("INSERT INTO tbl_OrderStatus DEFAULT VALUES; SELECT CAST(SCOPE_IDENTITY() AS int)"));
        var second = Convert.ToInt32(Db.Export("INSERT INTO tbl_OrderStatus DEFAULT VALUES; SELECT CAST(SCOPE_IDENTITY() AS int)"));
        foreach (var status in new[] { first, second, 999999 })
            Db.Export("INSERT INTO tbl_RoleToOrderStatus (RoleId, OrderStatusId) VALUES (@p0, @p1)", role.Id, status);
        var dao = new RoleToOrderStatusDao();

        // GetOrderStatusByRole returns every linked id, including 999999. GetStatusByRole is
        // expected to return only first and second, so it drops the 999999 link.
        Assert.Equal(new[] { first, second, 999999 }, dao.GetOrderStatusByRole(role.Id).OrderBy(s => s));
        Assert.Equal(new[] { first, second }, dao.GetStatusByRole(role.Id).Select(s => s.Id).OrderBy(s => s));
    }

    [Fact]
    public void UsersAreKeptAndListedWithTheirRoleName()
    {
        var role = Role("J28-Role");
        var dao = new UserDao();
        var kept = User("j28-kept", role.Id);
        var byName = User("j28-byname", role.Id);
        var byId = User("j28-byid", role.Id);

        // The update carries no Id and is matched by UserName. Every field given here, including
        // Fax and Active, is expected to be stored.
        Assert.True(dao.Update(new tbl_User { UserName = "j28-kept", FullName = "Kept Again", Password = "pw2", Role = role.Id, Fax = "02-111", Active = true }));
        var stored = dao.GetUserByUserName("j28-kept");
        Assert.Equal(("Kept Again", "pw2", "02-111", true), (stored.FullName, stored.Password, stored.Fax, stored.Active));
        // GetAllUser fills RoleString with the name of the user's role.
        Assert.Equal("J28-Role", dao.GetAllUser().Single(u => u.Id == kept.Id).RoleString);
        Assert.True(dao.Delete("j28-byname"));
        Assert.True(dao.Delete(byId.Id));
        // Each delete overload returns false once its row is gone, whether the row is matched by
        // Id or by user name.
        Assert.False(dao.Delete(byId.Id));
        Assert.False(dao.Delete("j28-byname"));
        Assert.DoesNotContain(dao.GetAllUser(), u => u.Id == byName.Id || u.Id == byId.Id);
    }

    [Fact]
    public void LoginReturnsTheUserWithItsRoleNameOnlyForTheRightPassword()
    {
        User("j29", Role("J29-Role").Id, "s3cret");

        var user = new UserDao().Login("j29", "s3cret");
        Assert.Equal(("j29 Full", "J29-Role", "02-000"), (user.FullName, user.RoleString, user.Telephone));
        // A wrong password gives null rather than a user.
        Assert.Null(new UserDao().Login("j29", "wrong"));
    }

    [Fact]
    public void PasswordAndPinAreChangedById()
    {
        var user = User("j30", Role("J30-Role").Id);
        var dao = new UserDao();

        Assert.True(dao.UpdatePassword(user.Id, "new-pw"));
        Assert.True(dao.UpdatePinCode(user.Id, "4321"));
        Assert.Equal(("new-pw", "4321"), (dao.GetUserByUserName("j30").Password, dao.GetUserByUserName("j30").PinCode));
        // Id -1 matches no user, so both updates report false.
        Assert.False(dao.UpdatePassword(-1, "x"));
        Assert.False(dao.UpdatePinCode(-1, "x"));
    }
}
