/*
 * Checks, through pages rendered in the shared launcher context, that the admin menu's language
 * select switches the Translattor texts, saves the choice to the config file and forces a reload.
 * It also checks that unknown language codes leave the texts alone, that every language file
 * carries the same keys, and that the dialog classes post through the message hub so the rendered
 * layout shows them and hands back the user's answer. The first assertions show the context starts
 * in French.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Bunit.TestDoubles;
using Core.API;
using Core.API.Dialogue;
using Core.Api;
using Core.Shared.Dialogue;
using Easy.MessageHub;
using Jalmeto.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalmeto.Tests
{
    /// <summary>
    /// Start-up jobs: the layout's language select and the dialogs it hosts.
    /// </summary>
    public class ShellTests : LauncherContext
    {
        [Fact]
        public void LanguageSelectSwitchesSavesAndReloads()
        {
            // The page is rendered before the switch, so the first check reads the language the
            // context starts with.
            var layout = RenderPage<Jalmeto.Pages.AdminMenu>();
            var translattor = Services.GetRequiredService<Translattor>();
            Assert.Equal("Connexion", translattor.GetTranslatte("Login/Login"));

            // This one change drives the whole path: the translator switches, lngInterface is
            // written and a navigation follows.
            layout.Find("select").Change("English");

            Assert.Equal("Log in", translattor.GetTranslatte("Login/Login"));
            // Reads the config file from disk rather than the in-memory config, so the save itself
            // is proven.
            Assert.Equal("EN", (string)JObject.Parse(File.ReadAllText(DirectoryManagement.GetConfigPath))["lngInterface"]);
            var navigation = Services.GetRequiredService<BunitNavigationManager>();
            // ForceLoad on the first navigation entry shows the page is fully reloaded, not routed
            // in place.
            Assert.True(navigation.History.First().Options.ForceLoad);
            Assert.Contains("Log in", RenderPage<Jalmeto.Pages.AdminMenu>().Markup);
        }

        [Fact]
        public void UnknownLanguageKeepsTheTexts()
        {
            var translattor = Services.GetRequiredService<Translattor>();
            // Switching to "es" first means the empty code that follows must be ignored, leaving
            // the Spanish text in place.
            translattor.SwitchLng("es");
            translattor.SwitchLng("");
            Assert.Equal("Iniciar sesión", translattor.GetTranslatte("Login/Login"));
            // A key with no text comes back as the key itself.
            Assert.Equal("Nope/Missing", translattor.GetTranslatte("Nope/Missing"));
        }

        [Fact]
        public void EveryLanguageHasEveryText()
        {
            string folder = Path.Combine(Launcher.Root, "Core/Ressource/Lang");
            // Each language file becomes the sorted list of paths of its leaf values, so nested
            // sections are compared by full path.
            var keys = Directory.GetFiles(folder, "*.json").Select(f => JObject.Parse(File.ReadAllText(f)).Descendants().OfType<JValue>().Select(v => v.Path).OrderBy(k => k).ToList()).ToList();
            Assert.Equal(3, keys.Count);
            // Every file must list the same paths as the first, so a text added to one language
            // only fails here.
            Assert.All(keys, k => Assert.Equal(keys[0], k));
        }

        [Fact]
        public async Task DialogAnsweredThroughItsControl()
        {
            var hub = Services.GetRequiredService<MessageHub>();
            // The layout must be rendered before ShowMessage, since it is what receives the hub
            // message and shows the dialog.
            var layout = RenderPage<Jalmeto.Pages.AdminMenu>();

            Task<bool> confirm = new AskConfirm(hub).ShowMessage("Title", "Restore?");
            // The dialog appears after an asynchronous re-render, hence the wait before clicking.
            layout.WaitForAssertion(() => Assert.Contains("Restore?", layout.Markup));
            layout.FindAll("button").First(b => b.TextContent == "OK").Click();
            Assert.True(await confirm);
            Assert.DoesNotContain("Restore?", layout.Markup);

            Task<bool> warning = new AskWarning(hub).ShowMessage("Delete", "Sure?");
            layout.WaitForAssertion(() => Assert.Contains("Sure?", layout.Markup));
            // The warning's negative button is labelled "Non" and completes the task with false.
            layout.FindAll("button").First(b => b.TextContent == "Non").Click();
            Assert.False(await warning);

            Task<string> label = new AskLabel(hub).ShowMessage("Rename", "New name");
            layout.WaitForAssertion(() => Assert.Contains("New name", layout.Markup));
            layout.Find("input[type=text]").Change("Home");
            layout.FindAll("button").First(b => b.TextContent == "OK").Click();
            Assert.Equal("Home", await label);

            Task<string> select = new AskSelect(hub).ShowMessage("Pick", "Which", new() { "one", "two" });
            layout.WaitForAssertion(() => Assert.Contains("Which", layout.Markup));
            // No option is picked, so OK returns the first item of the list.
            layout.FindAll("button").First(b => b.TextContent == "OK").Click();
            Assert.Equal("one", await select);
        }
    }
}
