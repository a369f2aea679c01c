/*
 * Drives the user, login, admin and backup services from Launcher.Services() against a StubServer
 * seeded from Data. xUnit builds a new instance per test, so each test gets its own stub and
 * service container, and the stub is disposed afterwards. The constructor sets the API base before
 * the container is built, so every client talks to this stub. Some tests read the stub's logged
 * Lines to see what the server received, such as the mailed reset token or a finished restore.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Bunit;
using Core.API;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Proxy;
using StarBound.API;
using UserManagement.Api;
using UserManagement.Views;
using Xunit;

namespace Jalmeto.Tests
{
    /// <summary>
    /// Accounts, admin pages and cloud backups, through the launcher's services against the web API
    /// stand-in.
    /// </summary>
    public class AccountTests : IDisposable
    {
        /// <summary>
        /// Seed data: a restore_backup permission, one staff user and one user holding that
        /// permission. It has three backups, two of them player@test's, whose expected listing
        /// (Alpha, then Zeta) differs from their save_id order. It also has two service names for
        /// the stats check.
        /// </summary>
        private const string Data = @"{
          ""permissions"": [{""id"": 1, ""name"": ""Can restore"", ""codename"": ""restore_backup"", ""content_type"": 7}],
          ""users"": [
            {""username"": ""admin@test"", ""password"": ""Admin-Pass-1"", ""is_staff"": true},
            {""username"": ""player@test"", ""password"": ""Player-Pass-1"", ""permissions"": [""restore_backup""]}],
          ""backups"": [
            {""save_id"": 1, ""owner"": ""player@test"", ""name"": ""a_1_2_3.world"", ""created_at"": ""2026-12-01T10:00:00"", ""Serveur"": ""vanilla"", ""alias"": ""Zeta""},
            {""save_id"": 2, ""owner"": ""player@test"", ""name"": ""b_4_5_6.world"", ""created_at"": ""2026-12-02T10:00:00"", ""Serveur"": ""vanilla"", ""alias"": ""Alpha""},
            {""save_id"": 3, ""owner"": ""admin@test"", ""name"": ""c_7_8_9.world"", ""created_at"": ""2026-12-03T10:00:00"", ""Serveur"": ""destiny"", ""alias"": null}],
          ""services"": [""python3"", ""no_such_service""]
        }";

        /// <summary>
        /// Field initializers run before the constructor body, so the stub's Url is ready when the
        /// variable is set.
        /// </summary>
        private readonly StubServer _stub = StubServer.With(Data);
        private readonly IServiceProvider _services;

        public AccountTests()
        {
            // Must come before Launcher.Services() so that the services built there take this
            // stub's base.
            Environment.SetEnvironmentVariable("JALMETO_API_URL", _stub.Url + "api/");
            _services = Launcher.Services();
        }

        public void Dispose() => _stub.Dispose();

        /// <summary>
        /// Resolves the provider from a fresh scope on every call, so a scoped provider's state
        /// from an earlier check is not reused.
        /// </summary>
        private async Task<ClaimsPrincipal> User() =>
            (await _services.CreateScope().ServiceProvider.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User;

        [Fact]
        public async Task AccountLifecycle()
        {
            var api = _services.GetRequiredService<IUserApi>();
            Assert.False((await User()).Identity.IsAuthenticated);

            Assert.True(await api.Register("new@test", "Corde-Lune-47"));
            Assert.False(await api.Register("new@test", "Corde-Lune-47"));
            Assert.NotNull(await api.Connect("new@test", "Corde-Lune-47"));
            // Connecting stores the token in the shared config as well as on the api object.
            Assert.Equal(api.Token, _services.GetRequiredService<IConfigService>().CurrentConfig.token);
            Assert.Equal("new@test", (await User()).Identity.Name);

            Assert.True(await api.ChangePassWord("Autre-Lune-48"));
            await api.LogOut();
            Assert.False((await User()).Identity.IsAuthenticated);
            // After the change the old password is refused, and the failed connect leaves the user
            // logged out.
            Assert.Null(await api.Connect("new@test", "Corde-Lune-47"));
            Assert.False((await User()).Identity.IsAuthenticated);
            Assert.NotNull(await api.Connect("new@test", "Autre-Lune-48"));

            Assert.True(await api.ResetToken());
            // ResetToken succeeds, but the token the api still holds is no longer accepted, so
            // GetInfoUser returns null.
            Assert.Null(await api.GetInfoUser());
            // The server refuses the stale token: the account and the session stay.
            Assert.False(await api.DeleteUser());
            Assert.NotNull(api.Token);

            Assert.NotNull(await api.Connect("new@test", "Autre-Lune-48"));
            // AuthProvider rebuilds the state when told, from the config's token: it must be gone by then.
            string tokenAtChange = "";
            // Records the token as it stands when LogStateEvent fires: the config's token, or
            // api.Token if that is null. Null here means both were already cleared.
            api.LogStateEvent += (sender, e) => tokenAtChange = _services.GetRequiredService<IConfigService>().CurrentConfig.token ?? api.Token;
            Assert.True(await api.DeleteUser());
            Assert.Null(api.Token);
            Assert.Null(tokenAtChange);
            // The account is gone, so the same credentials no longer connect.
            Assert.Null(await api.Connect("new@test", "Autre-Lune-48"));
        }

        [Fact]
        public async Task ForgottenPasswordResetWithMailedToken()
        {
            var api = _services.GetRequiredService<IUserApi>();
            Assert.False(await api.SendToken("nobody@test"));
            Assert.True(await api.SendToken("player@test"));
            // The stub logs the mailed token as the last word of a line containing "reset token".
            // Last picks the newest such line.
            string token = _stub.Lines.Last(l => l.Contains("reset token")).Split(' ').Last();

            // A token other than the mailed one is refused.
            Assert.False(await api.ResetPass("Nouveau-Pass-2", "wrong"));
            Assert.True(await api.ResetPass("Nouveau-Pass-2", token));
            Assert.NotNull(await api.Connect("player@test", "Nouveau-Pass-2"));
        }

        [Fact]
        public async Task PasswordChangeAndDeleteActOnTheTokenGiven()
        {
            var logins = _services.GetRequiredService<LoginProxy>();
            var users = _services.GetRequiredService<UserProxy>();
            // The player's token is kept and passed explicitly to the calls below.
            string player = await logins.Login("player@test", "Player-Pass-1");
            // A later login (which clears the shared header) must not change whose account is acted on.
            Assert.NotNull(await logins.Login("admin@test", "Admin-Pass-1"));

            // The new password works for player@test, which shows the change hit the player and
            // not the admin who logged in last.
            Assert.True(await users.ChangePassword(player, "Autre-Pass-2"));
            Assert.NotNull(await logins.Login("player@test", "Autre-Pass-2"));
            Assert.True(await users.DeleteUser(player));
            Assert.Null(await logins.Login("player@test", "Autre-Pass-2"));
            // Deleting the player leaves the admin's account in place.
            Assert.NotNull(await logins.Login("admin@test", "Admin-Pass-1"));
        }

        [Fact]
        public async Task AdminListsUsersChangesPermissionsAndReadsStats()
        {
            var users = _services.GetRequiredService<UserProxy>();
            string player = await _services.GetRequiredService<LoginProxy>().Login("player@test", "Player-Pass-1");
            // A non-staff token gets null from the user list.
            Assert.Null(await users.GetAllUser(player));

            string admin = await _services.GetRequiredService<LoginProxy>().Login("admin@test", "Admin-Pass-1");
            // Permissions are added and removed by codename for a named user. An unknown codename
            // returns false.
            Assert.True(await users.AddPermission(admin, "restore_backup", "admin@test"));
            Assert.True(await users.RemovePermission(admin, "restore_backup", "player@test"));
            Assert.False(await users.AddPermission(admin, "no_such_perm", "player@test"));
            var all = await users.GetAllUser(admin);
            // After the two changes, restore_backup has moved from the player to the admin.
            Assert.Equal("restore_backup", all.Single(u => u.username == "admin@test").user_permissions.Single().codename);
            Assert.Empty(all.Single(u => u.username == "player@test").user_permissions);

            var stats = await _services.GetRequiredService<ServeurProxy>().GetInfoServer(admin);
            // memory is only checked to lie between 0.1 and 100. services maps each seeded service
            // name to a boolean: true for python3, false for the unknown name.
            Assert.InRange(stats.memory, 0.1, 100);
            Assert.True(stats.services["python3"]);
            Assert.False(stats.services["no_such_service"]);
            // An unrecognised token yields null rather than an exception.
            Assert.Null(await _services.GetRequiredService<ServeurProxy>().GetInfoServer("bad"));
        }

        [Fact]
        public async Task CloudListsRenamesRestoresAndDeletes()
        {
            var api = _services.GetRequiredService<IUserApi>();
            var backups = _services.GetRequiredService<IBackupServer>();
            await api.Connect("player@test", "Player-Pass-1");
            // The backup calls send the header that the last user call set; login clears it.
            Assert.Null(await backups.ListSave());
            // Any user call after login sets the header again; GetInfoUser is used here for that.
            await api.GetInfoUser();

            // Only the player's two backups are listed, Alpha before Zeta.
            Assert.Equal(new[] { "Alpha", "Zeta" }, (await backups.ListSave()).Select(b => b.alias));
            // SetAlias, Restore and DeletSave are not awaited. The test waits on the stub's log
            // line for the restore and on a fixed delay before checking the rest.
            backups.SetAlias(1, "Base");
            backups.Restore(2);
            Launcher.WaitUntil(() => _stub.Lines.Any(l => l.Contains("backup 2 (b_4_5_6.world) restored")));
            backups.DeletSave(2);
            await Task.Delay(500);
            // Backup 2 is gone and backup 1 now carries the alias set above.
            Assert.Equal("Base", (await backups.ListSave()).Single().alias);
            Assert.Contains(_stub.Lines, l => l.Contains("backup 2 (b_4_5_6.world) restored"));
        }
    }
}
