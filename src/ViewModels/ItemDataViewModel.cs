/*
 * Loads item rows from the local database into a bindable list, either all items or one stock
 * group's, and narrows them by the search text. The search and refresh commands both rerun the
 * same load. Each row becomes an ItemdataImg through a JSON round trip that copies the properties
 * the two types share. When the row has a Base64 image string, that string becomes an image
 * source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The company's active items, or those of one item group, narrowed by the search text.
    /// </summary>
    public class ItemDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Null for the item master; loads and searches then run over all items rather than one
        /// group.
        /// </summary>
        readonly StockGroup group;
        string searchText = string.Empty;

        public ObservableCollection<ItemdataImg> Items { get; } = new ObservableCollection<ItemdataImg>();
        public Command SearchCommand { get; }
        public Command RefreshCommand { get; }

        public ItemDataViewModel() : this(null)
        {
        }

        public ItemDataViewModel(StockGroup group)
        {
            this.group = group;
            Title = group == null ? "Item Master" : group.StockGroupName;
            SearchCommand = new Command(LoadItems);
            RefreshCommand = new Command(LoadItems);
            // Loads at once on the caller's thread, so building the view model queries the
            // database.
            LoadItems();
        }

        public string SearchText
        {
            get => searchText;
            set => SetProperty(ref searchText, value);
        }

        void LoadItems()
        {
            IsBusy = true;
            var db = new ItemDataAccess();
            IEnumerable<ItemData> items;
            // A null or empty search text shows the full list again instead of searching.
            if (string.IsNullOrEmpty(SearchText))
                items = group == null ? db.GetAllItemList() : db.GetItemsByGroup(group.StockGroupName);
            else
                items = group == null ? db.SearchItems(SearchText) : db.SearchItems(SearchText, "Group", group.StockGroupName);
            Items.ReplaceRange(items.Select(WithImage).ToList());
            IsBusy = false;
        }

        static ItemdataImg WithImage(ItemData item)
        {
            var itemImg = JsonConvert.DeserializeObject<ItemdataImg>(JsonConvert.SerializeObject(item));
            if (!string.IsNullOrEmpty(item.ImageBinStr))
            {
                var bytes = Convert.FromBase64String(item.ImageBinStr);
                itemImg.ImageBinSource = ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            return itemImg;
        }
    }
}
