/*
 * Drives the app through the phone host's touches to check its browsing pages: the item group list
 * and a group's items, the item master list with its search and an item's detail page, and the
 * home page's title. Each test logs in first, and the two list tests also call LoginAndSync before
 * they open a menu entry.
 */
using System.Linq;
using PhoneHost;
using RenlaLor.Models;
using RenlaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    public class BrowseTests : PhoneTest
    {
        [Fact]
        public void ItemGroupsListTheGroupsAndAGroupsItemsAndSearchWithinThem()
        {
            LoginAndSync();
            Menu("Item Group");
            Visible<ItemGroupListPage>();
            Assert.Equal(new[] { "Hand Tools", "Paint and Accessories", "Electrical" }, Rows().Select(r => r.Split(' ', 2)[1]));

            // Opening a group by its name shows ItemsPage titled with the group's code, PAINT,
            // holding only that group's four items.
            Phone.Tap("Paint and Accessories");
            Visible<ItemsPage>();
            Assert.Equal("PAINT", Phone.VisiblePage.Title);
            Assert.Equal(new[] { "HW-005", "HW-006", "HW-007", "HW-008" }, Rows().Select(r => r.Split(' ')[2]));

            // Type only sets the search bar's text, and the search runs when Tap presses the bar's
            // search button, so each search needs both calls.
            Phone.Type("search", "Roller");
            Phone.Tap("search");
            Assert.Equal(new[] { "HW-007" }, Rows().Select(r => r.Split(' ')[2]));
            // A text that matches nothing among PAINT's items leaves the list empty.
            Phone.Type("search", "Hammer");
            Phone.Tap("search");
            Assert.Empty(Rows());
        }

        [Fact]
        public void ItemMasterListsSearchesAndOpensAnItemsDetail()
        {
            LoginAndSync();
            Menu("Item Master");
            var page = Visible<ItemsPage>();
            Assert.Equal(12, Rows().Length);
            var list = (ListView)page.FindByName("ItemsListView");
            var shown = list.ItemsSource.Cast<ItemdataImg>().ToArray();
            Assert.IsType<StreamImageSource>(shown[0].ImageBinSource);
            Assert.IsType<FileImageSource>(shown[1].ImageBinSource);

            Phone.Type("search", "tape");
            Phone.Tap("search");
            Assert.Equal(new[] { "HW-004", "HW-008", "HW-012" }, Rows().Select(r => r.Split(' ')[2]));
            Phone.Type("search", "no such thing");
            Phone.Tap("search");
            Assert.Empty(Rows());
            // An empty search brings back all twelve items.
            Phone.Type("search", "");
            Phone.Tap("search");
            Assert.Equal(12, Rows().Length);

            // Find takes a control whose label equals the text, else the first whose label
            // contains it, so this taps the first row whose text holds HW-010.
            Phone.Tap("HW-010");
            Visible<ItemDetailPage>();
            // The page's text lines are joined so each label and its value can be looked for
            // anywhere on the detail page.
            Phone.Controls(out var text);
            var lines = string.Join("\n", text);
            Assert.Contains("Code: HW-010", lines);
            Assert.Contains("Description: Extension Cord 3m", lines);
            Assert.Contains("Brand: Pensonic", lines);
            Assert.Contains("Model: PS-3M", lines);
            Assert.Contains("Group: ELECTRIC", lines);
            Assert.Contains("UOM: PCS", lines);
            Assert.Contains("Balance: 35", lines);
        }

        [Fact]
        public void HomeShowsItsTitle()
        {
            Login();
            Assert.Equal("Home", Visible<AboutPage>().Title);
        }
    }
}
