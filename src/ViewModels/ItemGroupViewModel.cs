/*
 * Lists all stock groups from the local database. It loads them once on construction and again on
 * each refresh, and ReplaceRange puts the loaded groups in place of the list's contents.
 */
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    public class ItemGroupViewModel : BaseViewModel
    {
        public ObservableCollection<StockGroup> Groups { get; } = new ObservableCollection<StockGroup>();
        public Command RefreshCommand { get; }

        public ItemGroupViewModel()
        {
            Title = "Item Group";
            RefreshCommand = new Command(LoadGroups);
            LoadGroups();
        }

        void LoadGroups()
        {
            IsBusy = true;
            Groups.ReplaceRange(new StockGroupAccess().GetAllStockGroup());
            IsBusy = false;
        }
    }
}
