/*
 * Shows stock groups from a view model that is also the binding context, refreshes them by pull
 * gesture and opens an items page for a tapped group.
 */
using System;

using Xamarin.Forms;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;

namespace RenlaLor.Views
{
    public partial class ItemGroupListPage : ContentPage
    {
        ItemGroupViewModel viewModel;

        public ItemGroupListPage()
        {
            InitializeComponent();

            this.BindingContext = this.viewModel = new RenlaLor.ViewModels.ItemGroupViewModel();

            GroupsListView.IsPullToRefreshEnabled = true;
            GroupsListView.RefreshCommand = this.viewModel.RefreshCommand;
            // The spinner follows IsBusy, so it stops only when the view model clears that flag.
            GroupsListView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
        }
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return; //ignore tap
            }

            DisplayAlert("Item Selected", e.SelectedItem.ToString(), "Ok");
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {

            var stockGroup = args.SelectedItem as StockGroup;
            // Clearing the selection below raises this event again with null, which is skipped
            // here.
            if (stockGroup == null)
                return;
            // Selection is cleared after the push so the same group can be tapped again.
            await Navigation.PushAsync(new ItemsPage(new ItemDataViewModel(stockGroup)));
            // Manually deselect item
            GroupsListView.SelectedItem = null;
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            var syncService = new SyncService();
            // Each click makes a new service; StartSync is not awaited.
            syncService.StartSync();
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

    }
}
