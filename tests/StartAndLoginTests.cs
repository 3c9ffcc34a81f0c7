/*
 * Checks the login page: its controls on start, a login that reaches the main menu with the
 * company and server address saved, auto login across restarts, a rejected password, and a server
 * that does not answer. Restarts go through StartApp on the same folder.
 */
using System.Linq;
using PhoneHost;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    public class StartAndLoginTests : PhoneTest
    {
        [Fact]
        public void StartShowsTheLoginPage()
        {
            Visible<LoginAppPage>();
            // Labels in the order the phone lists them.
            Assert.Equal(new[] { "username", "password", "Auto Login", "Login" }, Phone.Controls(out _).Select(c => c.Label));
        }

        [Fact]
        public void LoginOpensTheMainMenuAndAutoLoginFillsThePasswordNextStart()
        {
            Login();
            Visible<AboutPage>();
            Assert.IsType<MainMenuPage>(App.MainPage);
            Assert.True(App.IsUserLoggedIn);
            Assert.Equal(1, GlobalVariables.LoginAuth.CompanyId);
            Assert.Equal(Server.Urls.First(), GlobalVariables.AppSetting.ServerIp);
            // Without auto login the stored password stays empty.
            Assert.Equal(string.Empty, GlobalSettings.Password);

            StartApp();
            // Auto Login switched on before logging in makes the next start fill both entries.
            Phone.Tap("Auto Login");
            Login();
            Visible<AboutPage>();
            // The stored setting is not the typed text, while the entry on the next start shows
            // the typed password again.
            Assert.NotEqual("alice123", GlobalSettings.Password);
            StartApp();
            var page = Visible<LoginAppPage>();
            Assert.Equal("alice123", page.FindByName<Entry>("passwordEntry").Text);
            Assert.Equal("alice", page.FindByName<Entry>("usernameEntry").Text);
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndClearsThePassword()
        {
            Phone.Tap("Auto Login");
            Login("alice", "nope");
            // The alert carries the server's own message, and the password entry and auto-login
            // switch are cleared.
            WaitForAlert("Alert: Invalid user name or password.");
            var page = Visible<LoginAppPage>();
            Assert.Equal(string.Empty, page.FindByName<Entry>("passwordEntry").Text);
            Assert.False(page.FindByName<Switch>("autoLogin").IsToggled);
            Assert.False(GlobalSettings.AutoLogin);
        }

        [Fact]
        public void ServerThatDoesNotAnswerFailsTheLogin()
        {
            // Stopped before any request, so the login call gets no answer and the app stays on
            // the login page.
            Server.StopAsync().Wait();
            Login();
            WaitForAlert("Alert: Server not reachable");
            Assert.IsType<LoginAppPage>(App.MainPage);
        }
    }
}
