/*
 * Counts at MAIN with three searches that the checks expect as HW-001 twice and HW-006 once, then
 * uploads the count. The server stores it under its own number, and the phone replaces its local
 * header with one under that number and keeps cloud copies, while the local item rows stay under
 * the old number. A repeat upload is refused with a message naming both numbers, and a stopped
 * server gives a failure without duplicating the cloud copies.
 */
using System.Linq;
using PhoneHost;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using RenlaLor.Views;
using Xunit;

namespace RenlaLor.Tests
{
    public class UploadTests : PhoneTest
    {
        string CountTwoItemsAtMain()
        {
            // AutoIncrement makes each search add one, so the three searches need no item page.
            GlobalSettings.AutoIncrement = true;
            LoginAndSync();
            Menu("Stock Count");
            Visible<LocationPage>();
            Phone.Tap("MAIN");
            Visible<StockCountPage>();
            foreach (var code in new[] { "9550000000012", "9550000000012", "9550000000067" })
            {
                Phone.Type("search", code);
                Phone.Tap("search");
            }
            // The local document number, which the upload replaces.
            return GlobalSettings.DocNo;
        }

        [Fact]
        public void UploadSendsTheCountedItemsAndTheHeaderTakesTheServersNumber()
        {
            var localDocNo = CountTwoItemsAtMain();
            Phone.Tap("ic_cloud_upload_black_48dp");
            WaitForAlert("Success: Data Saved and Posted to cloud.");
            Assert.True(StockCountViewModel.IsPosted);

            var taken = ServerData()["StockCounts"].Single();
            // SV1-00001 is the number the server gives its first stored count.
            Assert.Equal("SV1-00001", (string)taken["DocNo"]);
            Assert.Equal(new[] { "MAIN HW-001 2", "MAIN HW-006 1" },
                taken["Items"].Select(i => i["UDF_LOCATION"] + " " + i["ItemCode"] + " " + (decimal)i["CountedQty"]));

            // The header moves to the server's number, while the two item rows stay under the
            // local one and the location status is left unlocked.
            Assert.Null(new StockCountHdrAccess().GetStockCountHdr(localDocNo));
            Assert.NotNull(new StockCountHdrAccess().GetStockCountHdr("SV1-00001"));
            var db = Database();
            Assert.Equal("SV1-00001", db.Table<StockCountHdrCloud>().Single().DocNo);
            Assert.Equal(new[] { "SV1-00001 HW-001 2", "SV1-00001 HW-006 1" },
                db.Table<StockCountItemCloud>().ToList().Select(i => i.DocNo + " " + i.ItemCode + " " + i.CountedQty));
            Assert.Equal(2, new StockCountItemAccess().GetStockCountItems(localDocNo).Count);
            Assert.Equal(0, new StockCountLocStatusAccess().GetStockCountLocStatus(localDocNo).IsLocked);

            Phone.Back();
            Visible<LocationPage>();
        }

        [Fact]
        public void ASecondUploadOfTheSameCountOrAServerDownFails()
        {
            var localDocNo = CountTwoItemsAtMain();
            Phone.Tap("ic_cloud_upload_black_48dp");
            WaitForAlert("Success");
            // Two more uploads of the same count are each refused naming both numbers; no progress
            // text remains, IsPosted is false, and neither server nor phone gains a second copy.
            Phone.Tap("ic_cloud_upload_black_48dp");
            Phone.Tap("ic_cloud_upload_black_48dp");
            WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("Failed: Stock count " + localDocNo + " was already uploaded as SV1-00001.")) == 2, "two refused uploads");
            Phone.Controls(out var lines);
            Assert.DoesNotContain("    Uploading Data...", lines);
            Assert.False(StockCountViewModel.IsPosted);
            Assert.Single(ServerData()["StockCounts"]);
            Assert.Single(Database().Table<StockCountHdrCloud>().ToList());

            // With the server stopped the upload fails, and the cloud item copies stay under one
            // DocNo.
            Server.StopAsync().Wait();
            Phone.Tap("ic_cloud_upload_black_48dp");
            WaitFor(() => Phone.Alerts.Count(a => a.StartsWith("Failed: ")) == 3, "a failed upload");
            Assert.Single(Database().Table<StockCountItemCloud>().ToList().GroupBy(i => i.DocNo));
        }
    }
}
