/*
 * Downloads master data from a server into local tables and uploads stock counts back to it.
 * StartSync drives the download: it first asks for item and barcode counts, then fetches the
 * reference tables and pages through items and barcodes, and moves GlobalSettings.LastSync forward
 * only when every part succeeded. Each download posts a JSON body holding the serialized
 * GlobalVariables.LoginAuth to a path under GlobalVariables.AppSetting.ServerIp, deserializes the
 * reply and upserts the rows by key through a data-access class. The sync and submit methods read
 * LoginAuth and AppSetting.ServerIp, which LoginCloud sets on a successful login. The two submit
 * methods upload the count rows for GlobalSettings.DocNo and, once the server returns a document
 * number, rewrite the local header and copy the header and items to the cloud tables.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JsonDataClass;
using JsonDataClass.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using Xamarin.Forms;
using System.Linq;
using System.IO;
using SQLite.Net;

namespace RenlaLor.Services
{
    /// <summary>
    /// Has no instance fields. Each method that posts builds its own HttpClient and data-access
    /// objects, so a sync shares state with the rest of the app only through the static
    /// GlobalVariables and GlobalSettings.
    /// </summary>
    public class SyncService
    {
        /// <summary>
        /// Neither sb nor sw is used.
        /// </summary>
        private static StringBuilder sb;


        private static StringWriter sw;
        /// <summary>
        /// Runs one download pass and returns true only when both counts, the three whole-table
        /// downloads and both paged downloads succeeded. GlobalVariables.BusySync is true while the
        /// pass runs and is set back to false before either return path.
        /// </summary>
        public async Task<bool> StartSync()
        {
            GlobalVariables.BusySync = true;
            SettingAccess setDb = new SettingAccess();
            var lastSync = GlobalSettings.LastSync;
            // Taken before anything is asked, so a row that changes on the server during the sync
            // is newer than the next LastSync.
            var syncStart = DateTime.Now;

            // The counts come first because the paged downloads use them to size their loops, and
            // a count of -1 marks a failed request. Both counts use the same full-sync flag as the
            // page requests, so each count and its pages are filtered by the same date.
            var totalSize = await this.GetItemSize(GlobalSettings.AlwaysFullSync);
            var barcodeSize = await this.GetBarcodeSize(GlobalSettings.AlwaysFullSync);

            // Locations, per-location quantities and stock groups are fetched in full every time,
            // whatever the full-sync setting.
            var _isLocation = await this.GetItemLocations();
            var _isLocationQty = await this.GetItemLocationQty();
            var _isGroup = await this.GetStockGroup();
            // LastSync moves forward only when every download succeeded, so the next incremental
            // sync asks again for whatever a failed one missed.
            var _isItem = totalSize >= 0 && await this.GetItemsBySegment(totalSize, GlobalSettings.AlwaysFullSync);

            //segment barcode
            var _isBarcode = barcodeSize >= 0 && await this.GetBarcodesBySegment(barcodeSize, GlobalSettings.AlwaysFullSync);

            //update settings
            var _isSynced = _isLocation && _isLocationQty && _isGroup && _isItem && _isBarcode;
            // A single false leaves LastSync, the saved settings and the UI untouched. The method
            // then returns false without an alert.
            if (_isSynced)
            {
                // The device's local clock at the start of the sync is the value sent as
                // lastUpdated next time.
                GlobalSettings.LastSync = syncStart;
                // Persists GlobalVariables.AppSetting right after LastSync moves, and only on the
                // success path.
                setDb.SaveSetting(GlobalVariables.AppSetting);

                // Broadcast after the rows and the settings are stored, so a receiver that reloads
                // sees the new data.
                FormsMessenger messenger = new FormsMessenger();
                messenger.Send<UpdateMessage>(new UpdateMessage(true), null);

                // StartSync's own awaits keep the caller's context, so when it was started from
                // the UI thread this call runs there, even though the helpers continue on pool
                // threads. The task finishes only when the user dismisses the alert.
                await Application.Current.MainPage.DisplayAlert("Sync Done", "Server Sync Completed", "Ok");

            }
            GlobalVariables.BusySync = false;
            return _isSynced;
        }

        /// <summary>
        /// Downloads every item model in one request, with no date filter, and upserts each one by
        /// its ItemModel name: an existing row is updated in place and a missing one is created.
        /// LastUpdate is stamped with the device clock, not with a server value. Returns true only
        /// for a Success reply; an HTTP error, a Success false reply or any exception gives false.
        /// </summary>
        private async Task<bool> GetItemModel()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                // The auth object goes into the body as bytes, and Json.NET writes a byte array
                // inside a JObject as a base64 string.
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);

                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetItemModel");



                // ConfigureAwait(false) lets the rest of this method continue off the caller's
                // context; the code after it only touches data access, not the UI.
                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var itemModelResult = new JsonItemModelResponse();
                    // An empty body keeps the freshly constructed response, so the result then
                    // depends on that type's default Success.
                    if (jsonResult != "")
                    {
                        itemModelResult = JsonConvert.DeserializeObject<JsonItemModelResponse>(jsonResult);
                    }

                    if (itemModelResult.Success)
                    {
                        var itemCodes = itemModelResult.ItemModels;
                        ItemModelAccess db = new ItemModelAccess();
                        // Rows are saved one at a time. An exception part way through leaves the
                        // earlier rows saved, and the method returns false.
                        foreach (var item in itemCodes)
                        {
                            //check if existing
                            var itemData = db.GetItemModel(item.ItemModel);
                            if (itemData == null)
                                itemData = new ItemModel();

                            itemData.CompanyId = item.CompanyId;
                            itemData.Description = item.Description;
                            itemData.Description2 = item.Description2;
                            itemData.ItemModelName = item.ItemModel;
                            itemData.Note = item.Note;
                            itemData.LastUpdate = DateTime.Now;

                            //save
                            db.SaveItemModel(itemData);
                        }

                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;
        }

        /// <summary>
        /// Fetches all locations in one request and upserts them by Code, copying addresses,
        /// contact numbers, email, descriptions and the active flag. This method deletes nothing,
        /// so a location the server stops sending stays in the local table.
        /// </summary>
        private async Task<bool> GetItemLocations()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);

                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetAllItemLocation");



                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var resp = new JsonItemLocationResponse();
                    if (jsonResult != "")
                    {
                        resp = JsonConvert.DeserializeObject<JsonItemLocationResponse>(jsonResult);
                    }

                    if (resp.Success)
                    {
                        var items = resp.Locations;
                        ItemLocationAccess db = new ItemLocationAccess();
                        foreach (var item in items)
                        {
                            //check if existing
                            var data = db.GetItemLocation(item.Code);
                            if (data == null)
                                data = new ItemLocation();

                            data.Address1 = item.Address1;
                            data.Address2 = item.Address2;
                            data.Address3 = item.Address3;
                            data.Address4 = item.Address4;
                            data.CompanyId = item.CompanyId;
                            data.Fax1 = item.Fax1;
                            data.Fax2 = item.Fax2;
                            data.Phone1 = item.Phone1;
                            data.Phone2 = item.Phone2;
                            data.Email = item.Email;
                            data.Description = item.Description;
                            data.Description2 = item.Description2;
                            data.Description3 = item.Description3;
                            // Code is written back on every row, so a newly created row is keyed
                            // by the same value that the lookup used.
                            data.Code = item.Code;
                            data.IsActive = item.IsActive;


                            //save
                            db.SaveItemLocation(data);
                        }

                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;
        }

        /// <summary>
        /// Fetches every item-per-location quantity and upserts on the pair of ItemCode and
        /// LocationCode, so one item stocked at two locations gives two rows. Qty is overwritten
        /// with the server value, not added to the local one.
        /// </summary>
        private async Task<bool> GetItemLocationQty()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);

                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetAllItemLocationQty");



                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var resp = new JsonItemLocationQtyResponse();
                    if (jsonResult != "")
                    {
                        resp = JsonConvert.DeserializeObject<JsonItemLocationQtyResponse>(jsonResult);
                    }

                    if (resp.Success)
                    {
                        var items = resp.Locations;
                        ItemLocationQtyAccess db = new ItemLocationQtyAccess();
                        foreach (var item in items)
                        {
                            //check if existing
                            var data = db.GetItemLocationQty(item.ItemCode, item.LocationCode);
                            if (data == null)
                                data = new ItemLocationQty();

                            data.ItemCode = item.ItemCode;
                            data.LocationCode = item.LocationCode;
                            data.Qty = item.Qty;
                            data.CompanyId = item.CompanyId;


                            //save
                            db.SaveItemLocationQty(data);
                        }

                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;
        }
        /// <summary>
        /// Downloads all item types in one request and upserts each one by its ItemType name, in
        /// the same way GetItemModel handles models. LastUpdate comes from the device clock. A
        /// Success reply gives true; anything else gives false.
        /// </summary>
        private async Task<bool> GetItemType()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);

                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetItemType");



                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var itemModelResult = new JsonItemTypeResponse();
                    if (jsonResult != "")
                    {
                        itemModelResult = JsonConvert.DeserializeObject<JsonItemTypeResponse>(jsonResult);
                    }

                    if (itemModelResult.Success)
                    {
                        var itemCodes = itemModelResult.ItemTypes;
                        ItemTypeAccess db = new ItemTypeAccess();
                        foreach (var item in itemCodes)
                        {
                            //check if existing
                            var itemData = db.GetItemType(item.ItemType);
                            if (itemData == null)
                                itemData = new ItemType();

                            itemData.CompanyId = item.CompanyId;
                            itemData.Description = item.Description;
                            itemData.Description2 = item.Description2;
                            itemData.ItemTypeName = item.ItemType;
                            itemData.Note = item.Note;
                            itemData.LastUpdate = DateTime.Now;

                            //save
                            db.SaveItemType(itemData);
                        }

                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;
        }


        /// <summary>
        /// Writes t with BinaryFormatter into a memory stream and returns the stream's bytes. The
        /// runtime type of t must be marked serializable for BinaryFormatter, or Serialize throws,
        /// and nothing here catches that.
        /// </summary>
        public static byte[] serialize<T>(T t)
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, t);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reverses serialize: it rebuilds the object graph from the bytes and returns it as
        /// object, so the caller must cast it. Bytes that BinaryFormatter did not produce make
        /// Deserialize throw, and the exception reaches the caller.
        /// </summary>
        public static object deserialize(byte[] bytes)
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var ms = new MemoryStream(bytes))
            {
                return bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// Downloads items in a single request with no paging. It always sends
        /// GlobalSettings.LastSync as lastUpdated, whatever AlwaysFullSync says, and upserts the
        /// reply by ItemCode. It copies the fuller item master, including costing, tax, UOM and
        /// audit fields, and takes LastUpdate from the server item instead of the clock.
        /// </summary>
        private async Task<bool> GetItems2()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);
                jObject.Add("lastUpdated", GlobalSettings.LastSync);
                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetItemMaster");

                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var itemCodeResult = new JsonItemsResponse();
                    if (jsonResult != "")
                    {
                        itemCodeResult = JsonConvert.DeserializeObject<JsonItemsResponse>(jsonResult);
                    }

                    if (itemCodeResult.Success)
                    {
                        var itemCodes = itemCodeResult.Items;
                        ItemDataAccess db = new ItemDataAccess();
                        foreach (var item in itemCodes)
                        {
                            //check if existing
                            var itemData = db.GetItem(item.ItemCode.ToString());
                            if (itemData == null)
                                itemData = new ItemData();

                            itemData.CompanyId = item.CompanyId;
                            itemData.ItemBrand = item.ItemBrand;
                            itemData.ItemCode = item.ItemCode;
                            itemData.ItemGroup = item.ItemGroup;
                            itemData.ItemModel = item.ItemModel;
                            itemData.ItemGroup = item.ItemGroup;
                            itemData.ItemType = item.ItemType;
                            itemData.AssemblyCost = item.AssemblyCost;
                            itemData.AutoUOMConversion = item.AutoUOMConversion;
                            itemData.BackOrderControl = item.BackOrderControl;
                            itemData.BaseUOM = item.BaseUOM;
                            itemData.CostingMethod = item.CostingMethod;
                            itemData.CreatedTimeStamp = item.CreatedTimeStamp;
                            itemData.CreatedUserID = item.CreatedUserID;
                            itemData.Desc2 = item.Desc2;
                            itemData.Description = item.Description;
                            itemData.Discontinued = item.Discontinued;
                            itemData.DocKey = item.DocKey;
                            itemData.DutyRate = item.DutyRate;
                            itemData.ExternalLink = item.ExternalLink;
                            itemData.FurtherDescription = item.FurtherDescription;
                            itemData.GlobalCode = item.GlobalCode;
                            itemData.HasBatchNo = item.HasBatchNo;
                            itemData.HasPromoter = item.HasPromoter;
                            itemData.HasSerialNo = item.HasSerialNo;
                            itemData.ImageFileName = item.ImageFileName;
                            itemData.ImageBinStr = item.ImageBinStr;
                            itemData.IsActive = item.IsActive;
                            itemData.IsCalcBonusPoint = item.IsCalcBonusPoint;
                            itemData.LastModified = item.LastModified;
                            itemData.LastModifiedUserID = item.LastModifiedUserID;
                            itemData.LastUpdate = item.LastUpdate;
                            itemData.LeadTime = item.LeadTime;
                            itemData.LeadTimeDay = item.LeadTimeDay;
                            itemData.MarkupRatio = item.MarkupRatio;
                            itemData.Note = item.Note;
                            itemData.PurchaseTaxType = item.PurchaseTaxType;
                            itemData.PurchaseUOM = item.PurchaseUOM;
                            itemData.ReportUOM = item.ReportUOM;
                            itemData.SalesUOM = item.SalesUOM;
                            itemData.SNFormatName = item.SNFormatName;
                            itemData.StockControl = item.StockControl;
                            itemData.Taxtype = item.Taxtype;

                            //save
                            db.SaveItem(itemData);
                        }
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;

        }

        /// <summary>
        /// Pages through the item master in requests of segmentSize rows. Each request carries
        /// lastUpdated, startIdx and size, and each returned item is upserted by ItemCode through
        /// GetCompanyItem. The result is the outcome of the last page tried, so it is true only
        /// when the loop ran through every page.
        /// </summary>
        private async Task<bool> GetItemsBySegment(int totalCount, bool fullSync)
        {
            bool success = false;
            int segmentSize = 5;
            int startIdx = 0;
            // Integer division plus one: 12 gives 12 / 5 + 1 = 3 requests, 10 also gives 3, and 0
            // still makes 1 request.
            int loop = totalCount / segmentSize + 1;
            ItemDataAccess db = new ItemDataAccess();
            // The rows that this sync stored. A full sync deletes the other local items once every
            // page has arrived, so a download that fails part way leaves the table as it was.
            var synced = new HashSet<int>();

            try
            {
                for (int i = 0; i < loop; i++)
                {
                    // Reset for each page, so the break check and the final return see only this
                    // page's outcome.
                    success = false;
                    // Traced for segmentSize 5: i = 0 gives -1, which is clamped to 0; i = 1 gives
                    // 4; i = 2 gives 9.
                    startIdx = (i * segmentSize) - 1;
                    startIdx = startIdx < 0 ? 0 : startIdx;

                    HttpClient httpClient = new HttpClient();

                    var sDate = GlobalSettings.LastSync;
                    // A full sync sends a date fifty years before now, far earlier than any
                    // LastSync the device could hold.
                    if (fullSync)
                        sDate = DateTime.Now.AddYears(-50);
                    //----------------------------------------------
                    var jObject = new JObject();
                    var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                    jObject.Add("auth", serializedAuth);
                    jObject.Add("lastUpdated", sDate);
                    jObject.Add("startIdx", startIdx);
                    jObject.Add("size", segmentSize);
                    var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                    UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetItemMasterSegment");

                    var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonResult = await response.Content.ReadAsStringAsync();
                        var itemCodeResult = new JsonItemsResponse();
                        if (jsonResult != "")
                        {
                            itemCodeResult = JsonConvert.DeserializeObject<JsonItemsResponse>(jsonResult);
                        }

                        if (itemCodeResult.Success)
                        {
                            var itemCodes = itemCodeResult.Items;
                            foreach (var item in itemCodes)
                            {
                                //check if existing
                                var itemData = db.GetCompanyItem(item.ItemCode);
                                if (itemData == null)
                                    itemData = new ItemData();


                                // Only these fields are copied. On an existing row the other
                                // ItemData columns keep their local values, and on a new row they
                                // stay at their defaults.
                                itemData.CompanyId = item.CompanyId;
                                itemData.ItemCode = item.ItemCode;
                                itemData.Description = item.Description;
                                itemData.Desc2 = item.Desc2;
                                itemData.FurtherDescription = item.FurtherDescription;
                                itemData.BalQty = item.BalQty;
                                itemData.BalUOMQty = item.BalUOMQty;
                                itemData.IsActive = item.IsActive;
                                itemData.LastModified = item.LastModified;
                                itemData.MinQty = item.MinQty;
                                itemData.MaxQty = item.MaxQty;
                                itemData.Note = item.Note;
                                itemData.Remark1 = item.Remark1;
                                itemData.Remark2 = item.Remark2;
                                itemData.ReOrderLvl = item.ReOrderLvl;
                                itemData.ReOrderQty = item.ReOrderQty;
                                itemData.HasSerialNo = item.HasSerialNo;
                                itemData.StockControl = item.StockControl;
                                itemData.ItemGroup = item.ItemGroup;
                                itemData.ItemBrand = item.ItemBrand;
                                itemData.ItemModel = item.ItemModel;
                                itemData.ItemType = item.ItemType;
                                itemData.ImageBinStr = item.ImageBinStr;
                                itemData.BaseUOM = item.BaseUOM;
                                itemData.CreatedTimeStamp = item.CreatedTimeStamp;

                                //save
                                synced.Add(db.SaveItem(itemData));
                            }
                            success = true;
                        }
                    }
                    // A page that failed fails the whole download.
                    if (!success)
                        break;
                }

                // An incremental sync skips the delete because its pages were filtered by
                // LastSync, so synced holds only part of the table.
                if (fullSync && success)
                {
                    // ToList takes a snapshot before any row is deleted, so the loop does not
                    // enumerate Items while rows are being removed from it. The ints returned by
                    // SaveItem are matched against each row's Id.
                    foreach (var old in db.Items.Where(x => !synced.Contains(x.Id)).ToList())
                        db.DeleteItem(old);
                }

            }
            catch (Exception ex)
            {

            }

            return success;
        }

        /// <summary>
        /// Fetches all stock groups in one request and upserts each one by its StockGroup name,
        /// copying the description, the company and the active flag. LastUpdate is the device clock
        /// at save time. Nothing is deleted here.
        /// </summary>
        private async Task<bool> GetStockGroup()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);
                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetAllItemGroup");



                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var resp = new JsonStockGroupResponse();
                    if (jsonResult != "")
                    {
                        resp = JsonConvert.DeserializeObject<JsonStockGroupResponse>(jsonResult);
                    }

                    if (resp.Success)
                    {
                        var items = resp.ItemGroups;
                        StockGroupAccess db = new StockGroupAccess();
                        foreach (var item in items)
                        {
                            //check if existing
                            var data = db.GetStockGroup(item.StockGroup);
                            if (data == null)
                                data = new StockGroup();

                            data.CompanyId = item.CompanyId;
                            data.Description = item.Description;
                            data.StockGroupName = item.StockGroup;
                            data.IsActive = item.IsActive;
                            data.LastUpdate = DateTime.Now;

                            //save
                            db.SaveStockGroup(data);
                        }

                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;
        }

        /// <summary>
        /// Uses the same paging, date rule and full-sync cleanup as GetItemsBySegment against the
        /// barcode segment path. Each barcode is upserted by its Barcode value together with its
        /// item code, UOM and company. The loop count and start offsets follow the same arithmetic:
        /// 7 barcodes give 7 / 5 + 1 = 2 requests, starting at 0 and 4.
        /// </summary>
        private async Task<bool> GetBarcodesBySegment(int totalCount, bool fullSync)
        {
            bool success = false;
            int segmentSize = 5;
            int startIdx = 0;
            int loop = totalCount / segmentSize + 1;
            ItemBarcodeAccess db = new ItemBarcodeAccess();
            // As for the items: a full sync deletes the barcodes that it did not store, once every
            // page has arrived.
            var synced = new HashSet<int>();

            try
            {
                for (int i = 0; i < loop; i++)
                {
                    success = false;
                    startIdx = (i * segmentSize) - 1;
                    startIdx = startIdx < 0 ? 0 : startIdx;

                    HttpClient httpClient = new HttpClient();

                    var sDate = GlobalSettings.LastSync;
                    if (fullSync)
                        sDate = DateTime.Now.AddYears(-50);
                    //----------------------------------------------
                    var jObject = new JObject();
                    var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                    jObject.Add("auth", serializedAuth);
                    jObject.Add("lastUpdated", sDate);
                    jObject.Add("startIdx", startIdx);
                    jObject.Add("size", segmentSize);
                    var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                    UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetAllItemBarcodeSegment");

                    var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonResult = await response.Content.ReadAsStringAsync();
                        var itemCodeResult = new JsonItemBarcodeResponse();
                        if (jsonResult != "")
                        {
                            itemCodeResult = JsonConvert.DeserializeObject<JsonItemBarcodeResponse>(jsonResult);
                        }

                        if (itemCodeResult.Success)
                        {
                            var itemCodes = itemCodeResult.Barcodes;
                            foreach (var item in itemCodes)
                            {
                                //check if existing
                                var itemData = db.GetItemBarcode(item.Barcode);
                                if (itemData == null)
                                    itemData = new ItemBarcode();


                                itemData.CompanyId = item.CompanyId;
                                itemData.Barcode = item.Barcode;
                                itemData.ItemCode = item.ItemCode;
                                itemData.UOM = item.UOM;

                                //save
                                synced.Add(db.SaveItemBarcode(itemData));
                            }
                            success = true;
                        }
                    }
                    if (!success)
                        break;
                }

                // The set of ids stored by this pass goes to the data layer in one call, instead
                // of the row-by-row delete that the item download uses.
                if (fullSync && success)
                    db.DeleteItemBarcodesExcept(synced);

            }
            catch (Exception ex)
            {

            }

            return success;
        }

        /// <summary>
        /// Downloads every barcode in one request, with no date filter and no paging, and upserts
        /// each one by its Barcode value. It deletes nothing, so a barcode the server no longer
        /// sends stays local.
        /// </summary>
        private async Task<bool> GetItemBarcode()
        {
            bool success = false;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                jObject.Add("auth", serializedAuth);
                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetAllItemBarcode");



                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var itemModelResult = new JsonItemBarcodeResponse();
                    if (jsonResult != "")
                    {
                        itemModelResult = JsonConvert.DeserializeObject<JsonItemBarcodeResponse>(jsonResult);
                    }

                    if (itemModelResult.Success)
                    {
                        var itemCodes = itemModelResult.Barcodes;
                        ItemBarcodeAccess db = new ItemBarcodeAccess();
                        foreach (var item in itemCodes)
                        {
                            //check if existing
                            var itemData = db.GetItemBarcode(item.Barcode);
                            if (itemData == null)
                                itemData = new ItemBarcode();

                            itemData.CompanyId = item.CompanyId;
                            itemData.Barcode = item.Barcode;
                            itemData.ItemCode = item.ItemCode;
                            itemData.UOM = item.UOM;

                            //save
                            db.SaveItemBarcode(itemData);
                        }

                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }


            return success;
        }

        /// <summary>
        /// Asks the server how many items match the same lastUpdated value that the page requests
        /// will send, with a full sync giving a date fifty years back. A count of 0 is a valid
        /// answer, and StartSync still makes one page request for it.
        /// </summary>
        private async Task<int> GetItemSize(bool fullSync)
        {
            // Stays -1 on any failure, which StartSync takes as a failed item download.
            int size = -1;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                var lastup = GlobalSettings.LastSync;
                if (fullSync)
                {
                    lastup = DateTime.Now.AddYears(-50);
                }
                jObject.Add("auth", serializedAuth);
                jObject.Add("lastUpdated", lastup);
                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetItemMasterCount");

                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var result = new JsonItemCountResponse();
                    if (jsonResult != "")
                    {
                        result = JsonConvert.DeserializeObject<JsonItemCountResponse>(jsonResult);
                    }

                    if (result.Success)
                    {
                        size = result.Count;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return size;
        }

        /// <summary>
        /// Barcode counterpart of GetItemSize. It uses the same date rule and returns -1 for an
        /// HTTP error, a Success false reply or an exception. The reply is read as
        /// JsonItemCountResponse, just as the item count is.
        /// </summary>
        private async Task<int> GetBarcodeSize(bool fullSync)
        {
            int size = -1;
            try
            {
                HttpClient httpClient = new HttpClient();

                var jObject = new JObject();
                var serializedAuth = Serializer.ObjectToByteArray(GlobalVariables.LoginAuth);
                var lastup = GlobalSettings.LastSync;
                if (fullSync)
                {
                    lastup = DateTime.Now.AddYears(-50);
                }
                jObject.Add("auth", serializedAuth);
                jObject.Add("lastUpdated", lastup);
                var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                UriBuilder uri = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/GetBarcodeCount");

                var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    var result = new JsonItemCountResponse();
                    if (jsonResult != "")
                    {
                        result = JsonConvert.DeserializeObject<JsonItemCountResponse>(jsonResult);
                    }

                    if (result.Success)
                    {
                        size = result.Count;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return size;
        }

        /// <summary>
        /// Blocking wrapper: it runs GetItemSize on a pool thread through Task.Run and waits on
        /// Result. The calling thread is held until the count arrives or -1 comes back.
        /// </summary>
        private int GetItemSizeSync()
        {
            return Task.Run(async () => { return await this.GetItemSize(GlobalSettings.AlwaysFullSync); }).Result;
        }

        /// <summary>
        /// Checks the user at GlobalSettings.ServerHost. On success the reply's company becomes
        /// LoginAuth and that server the saved AppSetting.
        /// </summary>
        public static async Task<LoginMessage> LoginCloud(string username, string password)
        {
            // The LoginMessage starts with Success at its default; only a parsed reply with a true
            // Success field sets it.
            var msg = new LoginMessage();
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    var jObject = new JObject();
                    jObject.Add("username", username);
                    jObject.Add("password", password);
                    var httpContent = new StringContent(jObject.ToString(), Encoding.UTF8, "application/json");
                    UriBuilder uri = new UriBuilder(GlobalSettings.ServerHost + "/Api/Login");

                    var response = await httpClient.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);
                    // A non-success status returns at once, with the status code in Message, and
                    // changes no global state.
                    if (!response.IsSuccessStatusCode)
                    {
                        msg.Message = "Server error: " + response.StatusCode;
                        return msg;
                    }

                    // Parsed as a loose JObject, so a missing field reads as null instead of
                    // failing a typed deserialization.
                    var reply = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // A missing or null Success field counts as false.
                    msg.Success = (bool?)reply["Success"] ?? false;
                    msg.Message = (string)reply["Message"];
                    if (msg.Success)
                    {
                        // LoginAuth is replaced only on success. Every later sync and upload
                        // serializes it into its request.
                        GlobalVariables.LoginAuth = reply["Auth"].ToObject<JsonAuth>();
                        // An existing AppSetting is reused so its other values survive, and only
                        // ServerIp changes. Every later request builds its URL from
                        // AppSetting.ServerIp, so it goes to the host that accepted this login.
                        // The object is saved before it becomes GlobalVariables.AppSetting.
                        var setting = GlobalVariables.AppSetting ?? new Settings();
                        setting.ServerIp = GlobalSettings.ServerHost;
                        new SettingAccess().SaveSetting(setting);
                        GlobalVariables.AppSetting = setting;
                    }
                }
            }
            catch (Exception ex)
            {
                // Network errors, unparsable JSON and any other exception come back as a failed
                // message instead of a throw.
                msg.Success = false;
                msg.Message = "Server not reachable: " + ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// Uploads the count rows of the current local document and returns true once the server
        /// has assigned a document number and the header and items have been copied to the cloud
        /// tables. Any exception, HTTP error, Success false reply or empty Message gives false.
        /// </summary>
        public static async Task<bool> SubmitStockCount()
        {
            bool success = false;

            // Read before the try, so a null AppSetting throws to the caller instead of returning
            // false.
            string http = GlobalVariables.AppSetting.ServerIp;
            try
            {
                //convert to data request
                SettingAccess sDb = new SettingAccess();
                // Rows are keyed by GlobalSettings.DocNo, the local document number, which this
                // method never changes.
                var uploadItems = sDb.GetStockCountItems(Helpers.GlobalSettings.DocNo);
                var validItems = uploadItems.Where(x => x.CountedQty > 0).ToList();
                // Json.NET serializes this object as it stands, so unless its members carry naming
                // attributes, the property names of StockCountUploadRequest are the JSON field
                // names the server receives.
                StockCountUploadRequest dataRequest = new StockCountUploadRequest()
                {
                    Auth = GlobalVariables.LoginAuth,
                    StoreCode = GlobalSettings.StoreCode,
                    TerminalCode = GlobalSettings.TerminalId,
                    SubmitStockCountRequest = uploadItems
                };
                using (HttpClient client = new HttpClient())
                {
                    //convert to JObject
                    var dataString = JsonConvert.SerializeObject(dataRequest);
                    var httpContent = new StringContent(dataString, Encoding.UTF8, "application/json");

                    UriBuilder uri = new UriBuilder(http + "/Api/UploadStockCount");
                    var post = await client.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);



                    if (post.IsSuccessStatusCode)
                    {
                        var jsonResult = await post.Content.ReadAsStringAsync();
                        var resultObj = new ResponseMessage();
                        if (jsonResult != "")
                        {
                            resultObj = JsonConvert.DeserializeObject<ResponseMessage>(jsonResult);
                        }

                        if (resultObj.Success)
                        {
                            // The server's Message is read as the document number it assigned. An
                            // empty Message counts as failure even when Success is true.
                            if (!string.IsNullOrEmpty(resultObj.Message))
                            {
                                //update
                                StockCountHdrAccess shDb = new StockCountHdrAccess();
                                // Looked up by the local DocNo. If no header exists, the next line
                                // throws, the catch swallows the exception and the method returns
                                // false.
                                var stock = shDb.GetStockCountHdr(Helpers.GlobalSettings.DocNo);

                                // The header takes the server's number while GlobalSettings.DocNo
                                // keeps the local one, which is why the item lookup below still
                                // finds the rows.
                                stock.DocNo = resultObj.Message;
                                shDb.SaveStockCountHdr(stock);

                                //add hdr to custom db
                                CustomDbAccess cDb = new CustomDbAccess();
                                cDb.AddStockCountHdrCloud(stock);


                                StockCountItemAccess sDb2 = new StockCountItemAccess();
                                var listItem = sDb2.GetStockCountItems(Helpers.GlobalSettings.DocNo);
                                foreach (var item in listItem)
                                {
                                    item.DocNo = resultObj.Message;
                                    // Each item gets the server number in memory before its copy
                                    // goes to the custom database. The local item rows are not
                                    // saved here.
                                    cDb.AddStockCountItemCloud(item);
                                }
                                // Set only after the header and every item have been copied. An
                                // exception in between returns false with some copies already
                                // written.
                                success = true;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return success;
        }

        /// <summary>
        /// Uploads the count rows of the current document, optionally only those for one location,
        /// and returns the server's reply with Success replaced by whether the local follow-up
        /// finished. After a successful reply with a new document number and IsItemFound false, the
        /// header and items are copied to the cloud tables under that number. A whole-document
        /// upload also locks the location status and, when AutoCloseStockCount is set, asks the
        /// server to close the count and marks the header posted if it agrees.
        /// </summary>
        public static async Task<ResponseMessage> SubmitStockCountObj(string locCode = "")
        {
            // Starts as a failure, so an empty body or a failed request still yields Success
            // false.
            ResponseMessage msg = new ResponseMessage() { Success = false };


            bool success = false;

            string http = GlobalVariables.AppSetting.ServerIp;
            try
            {
                //convert to data request
                SettingAccess sDb = new SettingAccess();
                var uploadItems = sDb.GetStockCountItems(Helpers.GlobalSettings.DocNo);
                // An empty locCode uploads every location; any other value keeps only the rows
                // whose UDF_LOCATION matches it exactly.
                if (locCode != "")
                {
                    uploadItems = uploadItems.Where(x => x.UDF_LOCATION == locCode).ToList();
                }
                var validItems = uploadItems.Where(x => x.CountedQty > 0).ToList();
                // Recorded before the upload and kept whatever the outcome.
                GlobalSettings.LocationUpload = locCode;
                StockCountUploadRequest dataRequest = new StockCountUploadRequest()
                {
                    Auth = GlobalVariables.LoginAuth,
                    StoreCode = GlobalSettings.StoreCode,
                    TerminalCode = GlobalSettings.TerminalId,
                    SubmitStockCountRequest = uploadItems
                };
                using (HttpClient client = new HttpClient())
                {
                    //convert to JObject
                    var dataString = JsonConvert.SerializeObject(dataRequest);
                    var httpContent = new StringContent(dataString, Encoding.UTF8, "application/json");

                    UriBuilder uri = new UriBuilder(http + "/Api/UploadStockCount");
                    var post = await client.PostAsync(uri.Uri, httpContent).ConfigureAwait(false);



                    if (post.IsSuccessStatusCode)
                    {
                        var jsonResult = await post.Content.ReadAsStringAsync();
                        var resultObj = new ResponseMessage();
                        if (jsonResult != "")
                        {
                            resultObj = JsonConvert.DeserializeObject<ResponseMessage>(jsonResult);

                            // From here the caller gets the server's reply, including its Message
                            // and IsItemFound, and only Success is overwritten at the end.
                            msg = resultObj;
                        }


                        // When the server sets IsItemFound, no local change is made even if
                        // Success is true; the method then returns the server's message with
                        // Success false.
                        if (resultObj.Success && (!msg.IsItemFound))
                        {
                            if (!string.IsNullOrEmpty(resultObj.Message))
                            {
                                //update
                                StockCountHdrAccess shDb = new StockCountHdrAccess();
                                var stock = shDb.GetStockCountHdr(Helpers.GlobalSettings.DocNo);
                                // Defaults used when no header exists: a detail count of 0, and
                                // the current time as the items' transaction date.
                                var iDetailCount = 0;
                                var iTransactedDate = DateTime.Now;
                                if (stock != null)
                                {
                                    iDetailCount = stock.StockCountDetailCount;

                                    stock.DocNo = resultObj.Message;
                                    shDb.SaveStockCountHdr(stock);

                                    //add hdr to custom db
                                    CustomDbAccess cDb = new CustomDbAccess();
                                    cDb.AddStockCountHdrCloud(stock);

                                    iTransactedDate = stock.TransactionDate;
                                }


                                StockCountItemAccess sDb2 = new StockCountItemAccess();
                                var listItem = sDb2.GetStockCountItems(Helpers.GlobalSettings.DocNo);
                                foreach (var item in listItem)
                                {
                                    item.DocNo = resultObj.Message;
                                    // Every item copy carries the header's TransactionDate, so the
                                    // header and the items agree in the cloud tables.
                                    item.TransactionDate = iTransactedDate;
                                    CustomDbAccess cDb = new CustomDbAccess();
                                    cDb.AddStockCountItemCloud(item);
                                }

                                // Only a whole-document upload locks the count and may close it. A
                                // per-location upload stops after copying the rows.
                                if (locCode == "")
                                {


                                    StockCountLocStatusAccess countAccess = new StockCountLocStatusAccess();
                                    // Looked up by the local DocNo and then given the server's
                                    // number, so the saved status carries the new one.
                                    var stockCountLocStatus = countAccess.GetStockCountLocStatus(Helpers.GlobalSettings.DocNo);

                                    // A value of 1 marks the count as locked in this status row.
                                    stockCountLocStatus.IsLocked = 1;
                                    stockCountLocStatus.DocNo = resultObj.Message;
                                    countAccess.SaveStockCountLocStatus(stockCountLocStatus);

                                    // The cloud access is built with the server's number and
                                    // receives the same status object that was just saved locally.
                                    StockCountLocStatusCloudAccess cloudAccess = new StockCountLocStatusCloudAccess(resultObj.Message);
                                    cloudAccess.SaveStockCountLocStatus(stockCountLocStatus);

                                    // Writes back the detail count that was read before the first
                                    // header save. With no header, stock is null here, so the
                                    // exception ends in the catch and Success is false.
                                    stock.StockCountDetailCount = iDetailCount;
                                    shDb.SaveStockCountHdr(stock);

                                    // Closing is a separate request to CloseStockCount. If it
                                    // fails, IsPosted stays unchanged and the method's result is
                                    // not affected.
                                    if (Helpers.GlobalSettings.AutoCloseStockCount)
                                    {
                                        //close count
                                        JsonCloseStockCountReq jReq = new JsonCloseStockCountReq()
                                        {
                                            Auth = Data.GlobalVariables.LoginAuth,
                                            DocNo = Helpers.GlobalSettings.DocNo,
                                            StoreCode = Helpers.GlobalSettings.StoreCode,
                                            TerminalCode = Helpers.GlobalSettings.TerminalId,
                                        };
                                        // The close request carries GlobalSettings.DocNo, the
                                        // local number, not the one the upload returned.
                                        using (HttpClient client2 = new HttpClient())
                                        {
                                            //convert to JObject
                                            var dataStringClose = JsonConvert.SerializeObject(jReq);
                                            var httpContentClose = new StringContent(dataStringClose, Encoding.UTF8, "application/json");

                                            UriBuilder uriClose = new UriBuilder(GlobalVariables.AppSetting.ServerIp + "/Api/CloseStockCount");
                                            var postClose = await client2.PostAsync(uriClose.Uri, httpContentClose).ConfigureAwait(false);



                                            if (postClose.IsSuccessStatusCode)
                                            {
                                                var jsonResultClose = await postClose.Content.ReadAsStringAsync();
                                                var resultObjClose = new ResponseMessage();
                                                if (jsonResultClose != "")
                                                {
                                                    resultObjClose = JsonConvert.DeserializeObject<ResponseMessage>(jsonResultClose);
                                                }
                                                if (resultObjClose.Success)
                                                {
                                                    // A value of 1 marks the header as posted; it is
                                                    // saved only after the server confirms the close.
                                                    stock.IsPosted = 1;
                                                    shDb.SaveStockCountHdr(stock);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Reached once the server's number has been applied, whether or
                                // not the close ran or succeeded.
                                success = true;
                            }



                        }


                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text replaces any server message, and Success ends false.
                msg.Message = ex.Message;
            }

            // The returned Success reflects local completion, not the server's flag. A Success
            // reply with an empty Message, or with IsItemFound true, still returns false.
            msg.Success = success;
            return msg;
        }
    }
}
