using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Views;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Counts the items of one location into the stock count document GlobalSettings.DocNo. Each
    /// counted quantity is kept as a StockCountItem, so a count outlives the page.
    /// </summary>
    public class StockCountViewModel : BaseViewModel
    {
        public static bool IsStockCounting { get; set; }
        public static bool IsPosted { get; set; }

        /// <summary>
        /// Set by the page, to open the count page on.
        /// </summary>
        public INavigation navigation;
        string searchText = string.Empty;

        public ObservableCollection<ItemData> Items { get; } = new ObservableCollection<ItemData>();
        public Command SearchCommand { get; }
        public Command RefreshCommand { get; }
        public string LocationCode { get; }

        public StockCountViewModel() : this(new ItemLocation())
        {
        }

        public StockCountViewModel(ItemLocation location)
        {
            LocationCode = location.Code;
            Title = "Stock Count " + location.Code;
            SearchCommand = new Command(async () => await Search());
            RefreshCommand = new Command(LoadItems);
            IsStockCounting = true;
            IsPosted = false;

            // A posted document, or none, gives way to a new one.
            var hdr = new StockCountHdrAccess().GetStockCountHdr(GlobalSettings.DocNo);
            if (hdr == null || hdr.IsPosted != 0)
                StartNewDocument();
            LoadItems();
        }

        public string SearchText
        {
            get => searchText;
            set => SetProperty(ref searchText, value);
        }

        /// <summary>
        /// True when this location has counted items in the unposted document.
        /// </summary>
        public bool HandlePreviousData()
        {
            return CountedItems().Any();
        }

        /// <summary>
        /// Resume shows the kept counts; else they are dropped and a new document starts.
        /// </summary>
        public void RestorePrevious(bool resume)
        {
            if (!resume)
            {
                var access = new StockCountItemAccess();
                foreach (var counted in CountedItems())
                    access.DeleteStockCountItem(counted);
                StartNewDocument();
            }
            LoadItems();
        }

        /// <summary>
        /// Finds the item by the scanned code and counts it: one more with auto-increment, else
        /// the quantity entered on the count page.
        /// </summary>
        public async Task BarcodeScanAsync(string code)
        {
            var found = new ItemDataAccess().GetItemByCode(code);
            if (found == null)
            {
                await Application.Current.MainPage.DisplayAlert("Not Found", "No item found for " + code, "Ok");
                return;
            }

            var item = Items.FirstOrDefault(i => i.ItemCode == found.ItemCode);
            if (item == null)
            {
                item = found;
                item.BalQty = 0;
                Items.Add(item);
            }

            var quantity = item.CountedQty + 1;
            if (!GlobalSettings.AutoIncrement)
            {
                var page = new ItemCountPage(new ItemCountViewModel(item));
                await navigation.PushAsync(page);
                await page.PageClosedTask;
                quantity = page.Quantity;
            }
            item.CountedQty = quantity;
            SaveCount(item);
        }

        async Task Search()
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                LoadItems();
                return;
            }
            var code = SearchText;
            SearchText = string.Empty;
            await BarcodeScanAsync(code);
        }

        void StartNewDocument()
        {
            GlobalSettings.DocNo = "SC" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            new StockCountHdrAccess().SaveStockCountHdr(new StockCountHdr { DocNo = GlobalSettings.DocNo, TransactionDate = DateTime.Now });
            new StockCountLocStatusAccess().SaveStockCountLocStatus(new StockCountLocStatus { DocNo = GlobalSettings.DocNo, LocationCode = LocationCode });
        }

        List<StockCountItem> CountedItems()
        {
            return new StockCountItemAccess().GetStockCountItems(GlobalSettings.DocNo).Where(i => i.UDF_LOCATION == LocationCode).ToList();
        }

        /// <summary>
        /// The location's items with their book quantity, and every item counted here with its
        /// counted quantity.
        /// </summary>
        void LoadItems()
        {
            IsBusy = true;
            var db = new ItemDataAccess();
            var items = db.GetItemListByLocations(LocationCode);
            foreach (var counted in CountedItems())
            {
                var item = items.FirstOrDefault(i => i.ItemCode == counted.ItemCode);
                if (item == null)
                {
                    item = db.GetItem(counted.ItemCode);
                    if (item == null)
                        continue;
                    item.BalQty = 0;
                    items.Add(item);
                }
                item.CountedQty = counted.CountedQty;
            }
            Items.ReplaceRange(items);
            IsBusy = false;
        }

        void SaveCount(ItemData item)
        {
            var access = new StockCountItemAccess();
            var counted = CountedItems().FirstOrDefault(i => i.ItemCode == item.ItemCode)
                ?? new StockCountItem { DocNo = GlobalSettings.DocNo, UDF_LOCATION = LocationCode, ItemCode = item.ItemCode };
            counted.CountedQty = item.CountedQty;
            counted.TransactionDate = DateTime.Now;
            access.SaveStockCountItem(counted);

            var hdrAccess = new StockCountHdrAccess();
            var hdr = hdrAccess.GetStockCountHdr(GlobalSettings.DocNo);
            hdr.StockCountDetailCount = access.GetStockCountItems(GlobalSettings.DocNo).Count;
            hdrAccess.SaveStockCountHdr(hdr);
        }
    }
}
