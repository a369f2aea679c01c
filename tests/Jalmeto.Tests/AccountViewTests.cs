/*
 * Renders the login, register, cloud and admin stats pages inside the launcher layout through
 * LauncherContext's RenderPage. The tests drive them with bUnit input changes and clicks against a
 * StubServer holding two users and two backups. Redirects are checked on bUnit's navigation
 * manager. For pages that poll on a timer, AssertNoMoreReadsOnceLeft counts matching request lines
 * in the stub's log before and after the page is removed.
 */
using System;
using System.Linq;
using Bunit;
using Bunit.TestDoubles;
using Core.API;
using Microsoft.Extensions.DependencyInjection;
using StarBound.Views;
using UserManagement.Views;
using Xunit;

namespace Jalmeto.Tests
{
    /// <summary>
    /// The account and cloud pages as a user drives them, against the web API stand-in.
    /// </summary>
    public class AccountViewTests : LauncherContext
    {
        /// <summary>
        /// The two backup names follow different patterns and only the second has an alias, so the
        /// cloud page formats each one differently.
        /// </summary>
        private readonly StubServer _stub = StubServer.With(@"{
          ""users"": [{""username"": ""player@test"", ""password"": ""Player-Pass-1""}, {""username"": ""admin@test"", ""password"": ""Admin-Pass-1"", ""is_staff"": true}],
          ""backups"": [
            {""save_id"": 1, ""owner"": ""player@test"", ""name"": ""a_1_2_3.world"", ""created_at"": ""2026-12-01T10:00:00"", ""Serveur"": ""vanilla""},
            {""save_id"": 2, ""owner"": ""player@test"", ""name"": ""unique-spacestation_abc-12345678.world"", ""created_at"": ""2026-12-02T10:00:00"", ""Serveur"": ""vanilla"", ""alias"": ""Hub""}]
        }");

        public AccountViewTests()
        {
            // Points the launcher's web API calls at this test's stub.
            Environment.SetEnvironmentVariable("JALMETO_API_URL", _stub.Url + "api/");
        }

        protected override void Dispose(bool disposing)
        {
            _stub.Dispose();
            base.Dispose(disposing);
        }

        private BunitNavigationManager Navigation => Services.GetRequiredService<BunitNavigationManager>();

        [Fact]
        public void LoginShowsErrorThenOpensAccount()
        {
            var page = RenderPage<Login>();
            // The login page first logs out, then renders again.
            var login = page.FindComponent<Login>();
            // Filling the fields only after that second render keeps the input changes below from
            // landing before it.
            login.WaitForState(() => login.RenderCount >= 2);
            page.Find("input[name=username]").Change("player@test");
            page.Find("input[name=password]").Change("wrong-pass");
            page.FindAll("button").First(b => b.TextContent == "Connexion").Click();
            // A wrong password keeps the page and shows the error. The right one, below, navigates
            // to /account.
            page.WaitForAssertion(() => Assert.Contains("Identifiant ou mot de passe incorrect.", page.Markup));

            page.Find("input[name=password]").Change("Player-Pass-1");
            page.FindAll("button").First(b => b.TextContent == "Connexion").Click();
            page.WaitForAssertion(() => Assert.EndsWith("/account", Navigation.Uri));
        }

        [Fact]
        public void RegisterRefusesWeakPasswordAndTakenName()
        {
            var page = RenderPage<Register>();
            page.Find("input[name=username]").Change("player@test");
            // The weak password gets the too-short-or-too-common message, and OK dismisses that
            // box before the next try.
            page.Find("input[name=password]").Change("password");
            page.FindAll("button").First(b => b.TextContent == "Créer un compte").Click();
            page.WaitForAssertion(() => Assert.Contains("Mot de passe trop court ou trop courant.", page.Markup));
            page.FindAll("button").First(b => b.TextContent == "OK").Click();

            page.Find("input[name=password]").Change("Corde-Lune-47");
            page.FindAll("button").First(b => b.TextContent == "Créer un compte").Click();
            // A strong password with a taken name shows the same message as a failed login.
            page.WaitForAssertion(() => Assert.Contains("Identifiant ou mot de passe incorrect.", page.Markup));
        }

        [Fact]
        public async System.Threading.Tasks.Task CloudNamesSavesAndSendsLostSessionToLogin()
        {
            var config = Services.GetRequiredService<IConfigService>();
            var api = Services.GetRequiredService<UserManagement.Api.IUserApi>();
            // The page reads the token from the config, so the connect result is stored there.
            // GetInfoUser then sets the header that the backup calls send.
            config.CurrentConfig.token = await api.Connect("player@test", "Player-Pass-1");
            await api.GetInfoUser();

            var page = RenderPage<Cloud>();
            // Four selects appear once the page has loaded. Choosing vanilla in the second one
            // lists the player's two saves.
            page.WaitForAssertion(() => Assert.Equal(4, page.FindAll("select").Count));
            page.FindAll("select")[1].Change("vanilla");
            // The plain name a_1_2_3.world is shown as its three numbers labelled X, Y and N. The
            // aliased name is shown as its alias, Station, the part after the underscore and the
            // first four digits.
            page.WaitForAssertion(() => Assert.Contains("X 1 Y 2 N 3", page.Markup));
            Assert.Contains("Hub : Station abc 1234", page.Markup);

            // The session ends on the server: the held token no longer opens the backups.
            await api.ResetToken();
            // The page reads the list every 5 seconds. The 8-second wait covers one read that
            // finds the token refused and the redirect to /login.
            page.WaitForAssertion(() => Assert.EndsWith("/login", Navigation.Uri), TimeSpan.FromSeconds(8));
            AssertNoMoreReadsOnceLeft(page, "GET /api/v2/Backups/List", 5);
        }

        [Fact]
        public void StatsRefreshEverySecondUntilLeft()
        {
            // Logs in through the proxy and blocks on Result, since this test is synchronous.
            Services.GetRequiredService<IConfigService>().CurrentConfig.token = Services.GetRequiredService<Proxy.LoginProxy>().Login("admin@test", "Admin-Pass-1").Result;
            var page = RenderPage<UserManagement.Views.Admin.Server_Stats>();
            // At least three stats requests within 5 seconds shows the page reads again roughly
            // every second.
            page.WaitForAssertion(() => Assert.True(_stub.Lines.Count(l => l.Contains("GET /api/v2/Serveur/")) >= 3), TimeSpan.FromSeconds(5));
            AssertNoMoreReadsOnceLeft(page, "GET /api/v2/Serveur/", 1);
        }

        /// <summary>
        /// Leaves the page, as a navigation does, and checks that its timer (period in seconds)
        /// sends no further request.
        /// </summary>
        private void AssertNoMoreReadsOnceLeft(IRenderedComponent<Jalmeto.Shared.MainLayout> page, string request, int period)
        {
            // Replaces the layout's Body with an empty fragment, which removes the page component
            // as leaving it would.
            page.Render(p => p.Add(x => x.Body, (Microsoft.AspNetCore.Components.RenderFragment)(b => { })));
            // Lets requests already in flight reach the stub before the baseline count.
            System.Threading.Thread.Sleep(500);
            int reads = _stub.Lines.Count(l => l.Contains(request));
            // Waits one full period plus a margin. A timer still running would add a line in that
            // time.
            System.Threading.Thread.Sleep(period * 1000 + 500);
            Assert.Equal(reads, _stub.Lines.Count(l => l.Contains(request)));
        }
    }
}
