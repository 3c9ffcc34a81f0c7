/*
 * Checks the menu, logout and settings through the phone host. Settings saved on the settings page
 * must show again when it is reopened and must change how a count takes a searched code. Logout
 * must clear the logged-in state and auto login. Each menu entry opens its page, except that an
 * alert holds the menu back while a count or a sync is under way.
 */
using System.Linq;
using PhoneHost;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using RenlaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    public class MenuAndSettingsTests : PhoneTest
    {
        [Fact]
        public void SettingsAreSavedShownAgainAndSteerTheCount()
        {
            LoginAndSync();
            Menu("Settings");
            Visible<SettingsPage>();
            // Tapping a switch flips it, and each switch is found by the label shown just before
            // it; the assert below expects all four to end up on.
            foreach (var setting in new[] { "Scan by item code", "Bluetooth scanner", "Auto increment", "Always full sync" })
                Phone.Tap(setting);
            // Pick selects the item whose text matches; a text that is not among the items gives
            // index -1.
            Phone.Pick("Paired device", "Scanner B");
            Phone.Tap("Save");
            Assert.True(GlobalSettings.SearchByItemCode && GlobalSettings.UseBluetoothScanner && GlobalSettings.AutoIncrement && GlobalSettings.AlwaysFullSync);
            Assert.Equal("Scanner B", GlobalSettings.ScannerName);

            // Going Home and back shows the settings page again, and its lines must still hold the
            // saved values.
            Menu("Home");
            Menu("Settings");
            Visible<SettingsPage>();
            Phone.Controls(out var lines);
            Assert.Contains(lines, l => l.EndsWith("Scan by item code: on"));
            Assert.Contains(lines, l => l.EndsWith("Always full sync: on"));
            // A picker's line reads as its title, the selected item, then "of" and all its items.
            Assert.Contains(lines, l => l.EndsWith("Paired device: Scanner B of Scanner A, Scanner B"));

            Menu("Stock Count");
            Visible<LocationPage>();
            Phone.Tap("WH");
            Visible<StockCountPage>();
            Phone.Type("search", "HW-004");
            Phone.Tap("search");
            // With scan by item code on, searching an item code should count that item once in the
            // current document; WaitFor is used because the count is not checked at once.
            WaitFor(() => new StockCountItemAccess().GetStockCountItems(GlobalSettings.DocNo).SingleOrDefault()?.CountedQty == 1, "HW-004 counted once");
        }

        [Fact]
        public void LogoutReturnsToTheLoginPageWithAutoLoginOff()
        {
            // Auto login is turned on first, so the test shows that logout turns it off.
            GlobalSettings.AutoLogin = true;
            Login();
            Visible<AboutPage>();
            Menu("Logout");
            Visible<LoginAppPage>();
            Assert.False(App.IsUserLoggedIn);
            Assert.False(GlobalSettings.AutoLogin);

            Login();
            Visible<AboutPage>();
        }

        [Fact]
        public void EachMenuEntryOpensItsPageUnlessASyncOrACountIsUnderWay()
        {
            LoginAndSync();
            Assert.IsType<AboutPage>(Phone.VisiblePage);
            Menu("Item Group");
            Visible<ItemGroupListPage>();
            Menu("Item Master");
            Visible<ItemsPage>();
            Menu("Settings");
            Visible<SettingsPage>();
            Menu("Stock Count");
            Phone.Tap("MAIN");
            Visible<StockCountPage>();

            // The answer is given before the alert appears, since it is kept for the next alert;
            // NO declines quitting the count.
            Phone.Answer("NO");
            Menu("Home");
            WaitForAlert("Alert: Stock counting in progress. Do you want to quit?");
            // Back closes the side menu if it is still open, else presses back on the main page;
            // either way the count page must stay on screen.
            Phone.Back();
            Assert.IsType<StockCountPage>(Phone.VisiblePage);

            // Setting BusySync makes the menu show the sync reminder instead of opening Item
            // Group; it is cleared before going on, so the next menu entry opens.
            GlobalVariables.BusySync = true;
            Menu("Item Group");
            WaitForAlert("Reminder: Server sync in progress.");
            GlobalVariables.BusySync = false;
            Phone.Back();
            Assert.IsType<StockCountPage>(Phone.VisiblePage);

            Menu("Item Master");
            Visible<ItemsPage>();
            // Leaving the count page for Item Master must also end the counting state.
            Assert.False(StockCountViewModel.IsStockCounting);
        }
    }
}
