/*
 * Shows a list of items bound to an ItemDataViewModel, with pull-to-refresh running the view
 * model's RefreshCommand and the refresh spinner following its IsBusy property. Selecting a row
 * pushes a detail page for that item, and the add button starts a sync.
 */
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        ItemDataViewModel viewModel;

        public ItemsPage(ItemDataViewModel model)
        {
            InitializeComponent();

            BindingContext = viewModel = model;
            ItemsListView.IsPullToRefreshEnabled = true;
            ItemsListView.RefreshCommand = viewModel.RefreshCommand;
            // The "IsBusy" path resolves against the BindingContext set above.
            ItemsListView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
        }

        /// <summary>
        /// Builds its own view model but wires the list the same way.
        /// </summary>
        public ItemsPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new ItemDataViewModel();
            ItemsListView.IsPullToRefreshEnabled = true;
            ItemsListView.RefreshCommand = viewModel.RefreshCommand;
            ItemsListView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as Models.ItemdataImg;
            // Clearing SelectedItem below raises this event again with null, which returns here.
            if (item == null)
                return;

            await Navigation.PushAsync(new ItemDetailPage(new ItemDetailViewModel(item)));

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            // Each click creates a separate SyncService.
            SyncService syncService = new SyncService();

            syncService.StartSync();
        }

        protected override void OnAppearing()
        {

            base.OnAppearing();
        }
    }
}
