/*
 * Exercises pages and a view model that these tests' menu paths do not open, by creating them
 * directly and pushing them onto the loaded app. It checks ItemListPage's three child pages,
 * DisplayAlertView's result task for each button, and ItemsViewModel taking in a new item and
 * reloading it from the store.
 */
using System.Linq;
using PhoneHost;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using RenlaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    public class UnreachedPagesTests : PhoneTest
    {
        [Fact]
        public void ItemListPageOpensWithItsThreePages()
        {
            var page = new ItemListPage();
            Assert.Equal(3, page.Children.Count);
            // Compares the last label of each child page.
            Assert.Equal(new[] { "Red", "Green", "Blue" },
                page.Children.Select(c => c.Descendants().OfType<Label>().Last().Text));
        }

        [Fact]
        public void DisplayAlertViewClosesWithTheButtonPressed()
        {
            // A navigation page as MainPage gives PushAsync a stack to push the alert onto.
            App.MainPage = new NavigationPage(new ContentPage());
            var alert = new DisplayAlertView("Delete", "Keep", "Remove", "Remove the item?");
            App.MainPage.Navigation.PushAsync(alert);
            Phone.Controls(out var lines);
            // The phone lists the title, the message, then the two buttons.
            Assert.Equal(new[] { "== DisplayAlertView \"\"", "    Delete", "    Remove the item?", "[1] (Keep)", "[2] (Remove)" }, lines);
            Phone.Tap("Remove");
            // Remove completes PageClosedTask with true and closes the alert; Keep, below,
            // completes it with false.
            Assert.True(((System.Threading.Tasks.Task<bool>)alert.PageClosedTask).Result);
            Assert.IsNotType<DisplayAlertView>(Phone.VisiblePage);

            // With false as the last argument only the confirm button is shown.
            var notice = new DisplayAlertView("Note", "Keep", "Fine", "Saved.", false);
            App.MainPage.Navigation.PushAsync(notice);
            Assert.Equal(new[] { "Fine" }, Phone.Controls(out _).Select(c => c.Label));
            var cancel = new DisplayAlertView("Delete", "Keep", "Remove", "Remove the item?");
            App.MainPage.Navigation.PushAsync(cancel);
            Phone.Tap("Keep");
            Assert.False(((System.Threading.Tasks.Task<bool>)cancel.PageClosedTask).Result);
        }

        [Fact]
        public void ItemsViewModelTakesNewItemsAndLoadsThemFromTheStore()
        {
            var viewModel = new ItemsViewModel();
            // Saving NewItemPage reaches the view model created before it, which gains the item,
            // and the modal closes back to the login page.
            App.MainPage.Navigation.PushModalAsync(new NewItemPage());
            Phone.Type("Text", "Ladder");
            Phone.Type("Description", "Aluminium 6 steps");
            Phone.Tap("Save");
            WaitFor(() => viewModel.Items.Count == 1, "the new item");
            Assert.IsType<LoginAppPage>(Phone.VisiblePage);

            // Emptied first, so the reload must bring the item back from the store.
            viewModel.Items.Clear();
            viewModel.LoadItemsCommand.Execute(null);
            WaitFor(() => viewModel.Items.Any(i => i.Text == "Ladder" && i.Description == "Aluminium 6 steps"), "the stored item");
            Assert.False(viewModel.IsBusy);
        }
    }
}
