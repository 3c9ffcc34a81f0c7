/*
 * Checks what the sync button brings from the server into the phone's store: items, barcodes,
 * stock groups and per-location quantities of the logged-in company, plus the refreshed location
 * list and the LastSync time. Other tests edit the server's data file between syncs to show that
 * an incremental sync takes the items marked changed, that a full sync takes all, that no item is
 * stored twice, and that a broken download or a stopped server leaves LastSync and the stored rows
 * as they were.
 */
using System;
using System.Linq;
using PhoneHost;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Views;
using Xunit;

namespace RenlaLor.Tests
{
    public class SyncTests : PhoneTest
    {
        [Fact]
        public void SyncFromTheMenuStoresTheCompanysDataAndRefreshesTheLocations()
        {
            // Taken before the sync, so LastSync can be checked to be no earlier.
            var before = DateTime.Now;
            Login();
            Visible<AboutPage>();
            Menu("Stock Count");
            Visible<LocationPage>();
            // No sync yet, so there are no locations to list.
            Assert.Empty(Rows());

            Phone.Menu();
            Phone.Tap("ic_cached_black_48dp");
            WaitForAlert("Sync Done");
            Phone.Back();
            Visible<LocationPage>();
            Assert.Equal(new[] { "MAIN Main Store", "WH Warehouse" }, Rows());

            var db = Database();
            var company = ServerData()["Companies"][0];
            // Stored codes are sorted before comparing, so the check holds only while the server's
            // item list is in code order.
            Assert.Equal(company["Items"].Select(i => (string)i["ItemCode"]), db.Table<ItemData>().ToList().Select(i => i.ItemCode).OrderBy(c => c));
            Assert.Equal(company["Barcodes"].Select(b => (string)b["Barcode"] + b["ItemCode"]), db.Table<ItemBarcode>().ToList().Select(b => b.Barcode + b.ItemCode).OrderBy(b => b));
            Assert.Equal(new[] { "ELECTRIC", "PAINT", "TOOLS" }, db.Table<StockGroup>().ToList().Select(g => g.StockGroupName).OrderBy(g => g));
            Assert.Equal(company["LocationQtys"].Count(), db.Table<ItemLocationQty>().Count());
            // Quantity of one item at one location, as held on the server.
            Assert.Equal(10m, db.Table<ItemLocationQty>().First(q => q.ItemCode == "HW-002" && q.LocationCode == "WH").Qty);
            Assert.All(db.Table<ItemData>().ToList(), i => Assert.Equal(1, i.CompanyId));
            Assert.True(GlobalSettings.LastSync >= before);
            Assert.False(GlobalVariables.BusySync);
        }

        [Fact]
        public void IncrementalSyncTakesOnlyWhatChangedAndFullSyncTakesAll()
        {
            Login();
            Visible<AboutPage>();
            Phone.Tap("ic_cached_black_48dp");
            // Captured while the first sync runs; an item marked with this time is still taken by
            // the next incremental sync.
            var duringSync = DateTime.Now;
            WaitForAlert("Sync Done");
            var data = ServerData();
            // Index 2 gets a later mark and is taken, index 3 changes without a new mark and is
            // not, index 4 is marked with the in-sync time and is taken.
            var items = data["Companies"][0]["Items"];
            items[2]["Description"] = "Wrench changed since";
            items[2]["LastModified"] = DateTime.Now.AddSeconds(1);
            items[3]["Description"] = "Tape changed, not marked";
            items[4]["Description"] = "Paint changed during the sync";
            items[4]["LastModified"] = duringSync;
            SaveServerData(data);

            Phone.Tap("ic_cached_black_48dp");
            WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("Sync Done")) == 2, "second sync");
            var db = Database();
            Assert.Equal("Wrench changed since", db.Table<ItemData>().First(i => i.ItemCode == "HW-003").Description);
            Assert.Equal("Measuring Tape 5m", db.Table<ItemData>().First(i => i.ItemCode == "HW-004").Description);
            Assert.Equal("Paint changed during the sync", db.Table<ItemData>().First(i => i.ItemCode == "HW-005").Description);

            // AlwaysFullSync fetches every item, so the unmarked tape change arrives too.
            GlobalSettings.AlwaysFullSync = true;
            Phone.Tap("ic_cached_black_48dp");
            WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("Sync Done")) == 3, "full sync");
            Assert.Equal("Tape changed, not marked", db.Table<ItemData>().First(i => i.ItemCode == "HW-004").Description);
        }

        [Fact]
        public void EachItemIsStoredOnceAcrossOverlappingPagesAndSyncs()
        {
            LoginAndSync();
            var data = ServerData();
            // Marking every item changed makes the second sync fetch them all again; the store
            // must still hold 13 distinct codes and 6 barcodes.
            foreach (var item in data["Companies"][0]["Items"])
                item["LastModified"] = DateTime.Now.AddSeconds(1);
            SaveServerData(data);
            Phone.Tap("ic_cached_black_48dp");
            WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("Sync Done")) == 2, "second sync");

            var codes = Database().Table<ItemData>().ToList().Select(i => i.ItemCode).ToList();
            Assert.Equal(13, codes.Count);
            Assert.Equal(codes.Count, codes.Distinct().Count());
            Assert.Equal(6, Database().Table<ItemBarcode>().Count());
        }

        [Fact]
        public void AFailedDownloadOrAServerDownKeepsLastSyncAndTheLocalData()
        {
            LoginAndSync();
            var lastSync = GlobalSettings.LastSync;
            GlobalSettings.AlwaysFullSync = true;
            // Each round breaks one step: the first count call, the second item page, the first
            // barcode page, then a stopped server. Earlier FailRequest hooks stay active, but
            // their counters are already past nth, so they redirect nothing more.
            foreach (var (path, nth) in new[] { ("/Api/GetItemMasterCount", 1), ("/Api/GetItemMasterSegment", 2), ("/Api/GetAllItemBarcodeSegment", 1), (null, 0) })
            {
                if (path != null)
                    FailRequest(path, nth);
                else
                    Server.StopAsync().Wait();
                Phone.Menu();
                Phone.Tap("ic_cached_black_48dp");
                // Waits for BusySync to drop back to false before checking.
                WaitFor(() => !GlobalVariables.BusySync, "the sync to end");
                // After each failure LastSync, the 13 items and the 6 barcodes are as before, and
                // only the first Sync Done alert exists.
                Assert.Equal(lastSync, GlobalSettings.LastSync);
                Assert.Equal(13, Database().Table<ItemData>().Count());
                Assert.Equal(6, Database().Table<ItemBarcode>().Count());
                Assert.Single(Phone.Alerts, a => a.StartsWith("Sync Done"));
            }
        }
    }
}
