/*
 * Runs one stock count screen. On construction it warns when the last server sync is more than a
 * day old, binds a view model and asks whether to resume or discard a pending count.
 * Pull-to-refresh runs the view model's RefreshCommand, and its spinner follows IsBusy. A scan
 * pushes a scanner page, pops it on the first result and hands the text to the view model. Posting
 * sends LocationCode through SyncService behind a temporary loading panel and sets the static
 * IsPosted flag, which the back-button handler reads.
 */
using RenlaLor.Helpers;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using RenlaLor.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockCountPage : ContentPage
    {
        StockCountViewModel viewModel;
        StockCountItemDataAccess locDb;
        /// <summary>
        /// ai, label and sl hold the loading panel from the latest busy showLoading call; sl is
        /// what a later call removes.
        /// </summary>
        ActivityIndicator ai;
        Label label;
        StackLayout sl;

        public StockCountPage(StockCountViewModel model)
        {
            locDb = new StockCountItemDataAccess();
            InitializeComponent();
            // The method is async void and not awaited, so the constructor goes on while the
            // reminder alert is still open.
            IsDataOutdated();
            BindingContext = viewModel = model;
            model.navigation = this.Navigation;

            CheckPreviousData();
            
            ItemsListView.IsPullToRefreshEnabled = true;
            ItemsListView.RefreshCommand = viewModel.RefreshCommand;
            // The BindingContext is the view model, so the ListView's refresh spinner tracks the
            // view model's IsBusy.
            ItemsListView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
        }

        /// <summary>
        /// Does the same steps as the other constructor, but with a new StockCountViewModel.
        /// </summary>
        public StockCountPage()
        {
            locDb = new StockCountItemDataAccess();
            InitializeComponent();
            IsDataOutdated();
            BindingContext = viewModel = new StockCountViewModel();
            viewModel.navigation = this.Navigation;

            CheckPreviousData();

            ItemsListView.IsPullToRefreshEnabled = true;
            ItemsListView.RefreshCommand = viewModel.RefreshCommand;
            ItemsListView.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
        }

        private async void IsDataOutdated()
        {
            // If LastSync was 30 hours ago, Now minus 24 hours is later than it and the alert
            // shows; at 23 hours it does not.
            if(DateTime.Now.AddDays(-1) > GlobalSettings.LastSync)
            {
                await Application.Current.MainPage.DisplayAlert("Reminder", "Server last sync was older than a day, your data might be outdated!", "Ok");
            }
        }

        private async void CheckPreviousData()
        {
            if (viewModel.HandlePreviousData())
            {
                // Neither a cancel nor a destructive button is given, so the result is the text of
                // a chosen button or some other value.
                string action = await Application.Current.MainPage.DisplayActionSheet("There is pending stock count. Do you want to ", null, null, "Resume", "Start New");
                // Any result other than the two button texts calls this method again, so the
                // question returns until the user picks one.
                if(action == "Resume")
                {
                    viewModel.RestorePrevious(true);
                }
                else if(action == "Start New")
                {
                    viewModel.RestorePrevious(false);
                }
                else
                    CheckPreviousData();
            }
            
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // The guard returns when the selection is cleared below, because that change raises
            // this event again with no item.
            var item = args.SelectedItem as ItemData;
            if (item == null)
                return;

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }

        async void AddItem_Clicked(object sender, EventArgs e)
        {
            // The loading panel is added before the upload and removed after it.
            showLoading(true);
            // The result's Success decides which alert shows; on failure its Message is shown to
            // the user.
            ResponseMessage ret = await SyncService.SubmitStockCountObj(this.viewModel.LocationCode);
            showLoading(false);

            if (ret.Success)
            {
                await Application.Current.MainPage.DisplayAlert("Success", "Data Saved and Posted to cloud.", "Ok");
                // IsPosted is static, so the back-button check sees it from any instance of this
                // page.
                StockCountViewModel.IsPosted = true;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Failed", ret.Message, "Ok");
                StockCountViewModel.IsPosted = false;
            }
        }

        async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
            ZXingScannerPage scanPage = new ZXingScannerPage();
            scanPage.DefaultOverlayTopText = "Scan Item Barcode or QR Code";
            scanPage.DefaultOverlayBottomText = "Place a barcode in the viewfinder rectangle to scan it. Try to focus it in about 6-7cm away from object in adequate lighting condition";
            scanPage.AutoFocus();

            scanPage.OnScanResult += (ret) =>
            {
                // Stop analysis until we navigate away so we don't keep reading barcodes
                scanPage.IsScanning = false;

                // Return to this page on the device UI thread
                Device.BeginInvokeOnMainThread(() =>
                {
                    // PopAsync is not awaited, so the scanned text reaches BarcodeScanAsync while
                    // the scanner page is still closing.
                    this.Navigation.PopAsync();
                    viewModel.BarcodeScanAsync(ret.Text);
                });
            };
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// An unposted count consumes the hardware back press and leaves only through the PopAsync
        /// after a Yes answer to the prompt; a posted one leaves as any page does.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!StockCountViewModel.IsPosted)
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A No answer keeps the page open and leaves IsStockCounting unchanged.
                    if (await Application.Current.MainPage.DisplayAlert("Alert!", "Do you want quit the stock count without posting? The counted items will be saved automatically and resumable later on.", "Yes", "No"))
                    {
                        // Cleared only when the page is actually left.
                        StockCountViewModel.IsStockCounting = false;
                        await Navigation.PopAsync();
                    }
                });
            else
                StockCountViewModel.IsStockCounting = false;

            // A true return for an unposted count stops the default back navigation; the dialog
            // above runs later on the UI thread.
            return !StockCountViewModel.IsPosted;
        }

        /// <summary>
        /// Each busy call builds a new panel into sl, removing one still shown from an earlier
        /// call first. A non-busy call removes it. Any layout exception is swallowed.
        /// </summary>
        void showLoading(bool busy)
        {
            try
            {
                if(busy)
                {
                    if (sl != null)
                        MainLayout.Children.Remove(sl);
                    ai = new ActivityIndicator()
                    {
                        IsEnabled = busy,
                        IsRunning = busy,
                        IsVisible = busy,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand

                    };
                    label = new Label()
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Text = "Uploading Data...",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = 20,
                    };
                    ai.IsRunning = busy;
                    ai.IsEnabled = busy;
                    sl = new StackLayout
                    {
                        Children = {
                            label,
                            ai,
                    }
                    };
                    // The panel is added as the last child of MainLayout, after its existing
                    // content.
                    MainLayout.Children.Add(sl);
                }
                else
                {
                    // sl still refers to the removed panel, so the Remove call made by the next
                    // busy call does nothing.
                    MainLayout.Children.Remove(sl);
                }
            }
            catch
            {
                
            }
        }

    }
}
