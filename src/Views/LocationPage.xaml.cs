/*
 * Lists stock locations and opens a stock count for the location tapped.
 */
using RenlaLor.Models;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {
        public LocationPage()
        {
            InitializeComponent();
            BindingContext = new LocationViewModel();
        }

        /// <summary>
        /// Clearing the selection below fires this handler again with a null item, which the null
        /// check skips. Clearing also lets the same location be tapped once more.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var location = args.SelectedItem as ItemLocation;
            if (location == null)
                return;

            await Navigation.PushAsync(new StockCountPage(new StockCountViewModel(location)));

            // Manually deselect item.
            LocationsListView.SelectedItem = null;
        }
    }
}
