/*
 * Keeps the bindable Items list of a browse page in step with DataStore. LoadItemsCommand clears
 * the list and refills it from the store. Each item that a NewItemPage sends with the "AddItem"
 * message is added to the list and then saved to the store.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using RenlaLor.Models;
using RenlaLor.Views;
using RenlaLor.Services;
using RenlaLor.Helpers;

namespace RenlaLor.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public ItemsViewModel()
        {
            Title = "Browse";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            MessagingCenter.Subscribe<NewItemPage, Item>(this, "AddItem", async (obj, item) =>
            {
                Items.Add(item);
                await DataStore.AddItemAsync(item);
            });
        }

        async Task ExecuteLoadItemsCommand()
        {
            // While one load is running, a second call returns at once, so a repeated refresh
            // cannot clear the list while it is being filled.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                Items.Clear();
                var items = await DataStore.GetItemsAsync(true);
                Items.ReplaceRange(items);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
