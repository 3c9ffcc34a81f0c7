/*
 * Builds a side-drawer menu and swaps its detail page when an entry is chosen. The constructor
 * fills six entries, binds them to the drawer list and opens on AboutPage. Selection is blocked
 * while the static GlobalVariables.BusySync flag is set, and needs confirmation while
 * StockCountViewModel reports an unposted count. Logout replaces the application's main page with
 * a login page; the other entries open a new page of their target type. The sync button starts a
 * SyncService.
 */
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    /// <summary>
    /// MasterPage for Side swipe Menu that defines menu items and navigation pages
    /// </summary>
    /// <seealso cref="Xamarin.Forms.MasterDetailPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : MasterDetailPage
    {
        /// <summary>
        /// Application passed to the constructor; its MainPage shows the alerts and is replaced on
        /// logout.
        /// </summary>
        Application Current;

        public List<MenuPageItem> menuList { get; set; }

        public MainMenuPage(Application app=null)
        {
            Current = app;
            InitializeComponent();

            menuList = new List<MenuPageItem>();

            var home = new MenuPageItem
            {
                Title = "Home",
                Icon = "ic_view_list_black_48dp.png", 
                TargetType = typeof(AboutPage)
            };
            var stockCount = new MenuPageItem
            {
                Title = "Stock Count",
                Icon = "ic_account_balance_black_48dp.png",
                TargetType = typeof(LocationPage)
            };
            var itemMaster = new MenuPageItem
            {
                Title = "Item Master",
                Icon = "ic_assignment_black_48dp.png",
                TargetType = typeof(ItemsPage)
            };
            var itemGroup = new MenuPageItem
            {
                Title = "Item Group",
                Icon = "ic_assessment_black_48dp.png",
                TargetType = typeof(ItemGroupListPage)
            };
            var settings = new MenuPageItem
            {
                Title = "Settings",
                Icon = "ic_settings_black_48dp.png",
                TargetType = typeof(SettingsPage) 
            };
            var logout = new MenuPageItem
            {
                Title = "Logout",
                Icon = "ic_exit_to_app_black_48dp.png",
                TargetType = typeof(LoginAppPage)
            };
           
            // The drawer shows entries in this order (Home, Item Group, Item Master, Stock Count,
            // Settings, Logout), not the order they were built in.
            menuList.Add(home);
            menuList.Add(itemGroup);
            menuList.Add(itemMaster);
            menuList.Add(stockCount);
            menuList.Add(settings);
            menuList.Add(logout);

            //Bind the list of menu items to List view on Pages
            //show the default page-AboutPage when  app is loaded
            //for initial page, wrap the AboutPage with NavigationPage.
            navigationDrawerList.ItemsSource = menuList;
            Detail = new NavigationPage(new AboutPage());
        }


        private async void ShowLoginDialog()
        {
            // Shows the login page modally, wrapped in a navigation page titled "Login".
            var nav = new NavigationPage(new LoginAppPage(Current))
            {
                Title = "Login"
            };

            await Navigation.PushModalAsync(nav);
        }

        //Event Handler on Menu item selection.
        async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (GlobalVariables.BusySync)
            {
                // The alert is not awaited, so the selection is dropped at once and the handler
                // returns.
                Current.MainPage.DisplayAlert("Reminder", "Server sync in progress. Please wait for sync complete.", "Ok");
                return;
            }


            if(StockCountViewModel.IsStockCounting && !StockCountViewModel.IsPosted)
            {
                // DisplayAlert returns true only when "Yes" is tapped.
                bool ans = await Current.MainPage.DisplayAlert("Alert", "Stock counting in progress. Do you want to quit?", "Yes", "NO");

                if (!ans)
                    return;
                // Clearing the flag stops later selections from asking again; IsPosted is left
                // unchanged.
                StockCountViewModel.IsStockCounting = false;
            }

            var item = (MenuPageItem)e.SelectedItem;

            var page = item.TargetType;

            // Logout is recognised by its target type, so changing that entry's title does not
            // affect it.
            if (page == typeof(LoginAppPage))
            {
                App.IsUserLoggedIn = false;
                GlobalSettings.AutoLogin = false;
                Current.MainPage = new LoginAppPage(Current)
                {
                    Title = "Login"
                };
                return;
            }

            // Activator.CreateInstance needs a parameterless constructor on the target type. Each
            // pick builds a new page and a fresh navigation stack.
            Detail = new NavigationPage((Page)Activator.CreateInstance(page));
            // Closes the drawer so the new detail page is visible.
            IsPresented = false;
        }

        private async void Snyc_Clicked(object sender, EventArgs e)
        {
            var syncService = new Services.SyncService();
            // StartSync is not awaited; the handler returns while the sync runs.
            syncService.StartSync();
        }
    }
}
