/*
 * Drives a stock count from login and sync through the location list to the count page, entering
 * quantities by camera scan, by search text and by the auto-increment setting. Row finds an item
 * row's label by item code, and Counted reads the counted quantities of the current document from
 * the local store in item-code order, so checks cover both screen and storage. Other tests cover
 * resuming or replacing a pending count and the reminders for stale data and unknown codes.
 */
using System;
using System.Linq;
using PhoneHost;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using RenlaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace RenlaLor.Tests
{
    public class StockCountTests : PhoneTest
    {
        void OpenLocation(string code)
        {
            // Waits for the location list before tapping, so the tap finds the code's row.
            Visible<LocationPage>();
            Phone.Tap(code);
            Visible<StockCountPage>();
        }

        void StartCount(string location = "MAIN")
        {
            LoginAndSync();
            Menu("Stock Count");
            OpenLocation(location);
        }

        void Scan(string code)
        {
            // The camera icon opens the ZXing scanner page; the phone host lets the test type the
            // code and tap Scan in place of a camera.
            Phone.Tap("ic_camera_alt_black_48dp.png");
            Visible<ZXing.Net.Mobile.Forms.ZXingScannerPage>();
            Phone.Type("code", code);
            Phone.Tap("Scan");
        }

        /// <summary>
        /// Single throws when the item has no row or more than one.
        /// </summary>
        static string Row(string itemCode) => Phone.Controls(out _).Single(c => c.Row is ItemData item && item.ItemCode == itemCode).Label;

        /// <summary>
        /// ToList loads every row first, so the DocNo filter runs in memory and keeps only the
        /// current document's items.
        /// </summary>
        static decimal[] Counted() => Database().Table<StockCountItem>().ToList()
            .Where(i => i.DocNo == GlobalSettings.DocNo).OrderBy(i => i.ItemCode).Select(i => i.CountedQty).ToArray();

        [Fact]
        public void CountingByBarcodeAndByItemCodeKeepsTheEnteredQuantities()
        {
            StartCount();
            Assert.True(StockCountViewModel.IsStockCounting);
            Assert.False(StockCountViewModel.IsPosted);
            // Twelve item rows at MAIN after the sync, all starting at a counted quantity of 0.
            Assert.Equal(12, Phone.Controls(out _).Count(c => c.Row != null));
            Assert.Equal("Code : HW-001 Book Qty : 24 Desc : Claw Hammer 500g Counted Qty : 0", Row("HW-001"));

            Scan("9550000000012");
            Visible<ItemCountPage>();
            // The quantity entry is labelled 0; non-numeric text is refused with a message and
            // turns the entry red.
            Phone.Type("0", "abc");
            Phone.Tap("Save");
            Phone.Controls(out var lines);
            Assert.Contains("    Value must be numeric!", lines);
            Assert.Equal(Color.Red, ((ItemCountPage)Phone.VisiblePage).Content.Descendants().OfType<Entry>().Single().TextColor);
            // 6, plus two taps of add and one of remove, gives 7, the count then shown for HW-001.
            Phone.Type("0", "6");
            Phone.Tap("ic_add_to_queue_black_48dp.png");
            Phone.Tap("ic_add_to_queue_black_48dp.png");
            Phone.Tap("ic_remove_from_queue_black_48dp.png");
            Phone.Tap("Save");
            Visible<StockCountPage>();
            WaitFor(() => Row("HW-001").EndsWith("Counted Qty : 7"), "the count of HW-001");

            // With SearchByItemCode on, the search text is taken as an item code, so HW-004 opens
            // its count page.
            GlobalSettings.SearchByItemCode = true;
            Phone.Type("search", "HW-004");
            Phone.Tap("search");
            Visible<ItemCountPage>();
            Phone.Type("0", "3");
            Phone.Tap("Save");
            Visible<StockCountPage>();
            WaitFor(() => Row("HW-004").EndsWith("Counted Qty : 3"), "the count of HW-004");

            // Two items counted, HW-001 then HW-004 in code order, all at MAIN, and the header's
            // detail count agrees.
            Assert.Equal(new[] { 7m, 3m }, Counted());
            Assert.All(Database().Table<StockCountItem>().ToList(), i => Assert.Equal("MAIN", i.UDF_LOCATION));
            Assert.Equal(2, new StockCountHdrAccess().GetStockCountHdr(GlobalSettings.DocNo).StockCountDetailCount);
        }

        [Fact]
        public void APendingCountAsksToResumeOrStartNew()
        {
            // AutoIncrement makes one scan count 1 without opening the item page.
            GlobalSettings.AutoIncrement = true;
            StartCount();
            Scan("9550000000050");
            WaitFor(() => Counted().SequenceEqual(new[] { 1m }), "the count");
            var firstDocNo = GlobalSettings.DocNo;

            // Back asks whether to quit without posting; Resume keeps the count, so reopening MAIN
            // asks about the pending count, shows HW-005 at 1 and keeps the same DocNo.
            Phone.Back();
            Assert.Contains("Alert!: Do you want quit the stock count without posting? The counted items will be saved automatically and resumable later on.", Phone.Alerts);
            Phone.Answer("Resume");
            OpenLocation("MAIN");
            WaitForAlert("There is pending stock count");
            Assert.EndsWith("Counted Qty : 1", Row("HW-005"));
            Assert.Equal(firstDocNo, GlobalSettings.DocNo);

            // Start New instead drops the counted items: the pending question appears a second
            // time, the row is back at 0, a new DocNo is used and the local item table is empty.
            Phone.Back();
            Phone.Answer("Start New");
            OpenLocation("MAIN");
            WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("There is pending stock count")) == 2, "the second question");
            Assert.EndsWith("Counted Qty : 0", Row("HW-005"));
            Assert.NotEqual(firstDocNo, GlobalSettings.DocNo);
            Assert.Empty(Database().Table<StockCountItem>().ToList());
        }

        [Fact]
        public void AutoIncrementCountsOneMorePerScan()
        {
            GlobalSettings.AutoIncrement = true;
            // Two scans of the same barcode at WH add up to 2, and the page stays on the count
            // list.
            StartCount("WH");
            Scan("9550000000029");
            Scan("9550000000029");
            WaitFor(() => Counted().SequenceEqual(new[] { 2m }), "two scans");
            Assert.EndsWith("Counted Qty : 2", Row("HW-002"));
            Assert.IsType<StockCountPage>(Phone.VisiblePage);
        }

        [Fact]
        public void AnUnknownCodeOrOldDataIsReported()
        {
            LoginAndSync();
            // A last sync two days back triggers the reminder when a location opens.
            GlobalSettings.LastSync = DateTime.Now.AddDays(-2);
            Menu("Stock Count");
            OpenLocation("MAIN");
            WaitForAlert("Reminder: Server last sync was older than a day");

            // An item code given to the scanner finds nothing, as does a search for an unknown
            // code; neither records a count.
            Scan("HW-004");
            WaitForAlert("Not Found: No item found for HW-004");
            Phone.Type("search", "0000");
            Phone.Tap("search");
            WaitForAlert("Not Found: No item found for 0000");
            Assert.Empty(Counted());
            Assert.IsType<StockCountPage>(Phone.VisiblePage);
        }
    }
}
