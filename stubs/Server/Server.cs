// Stand-in for the company's server, which can't be had here: the endpoints that the app
// calls, served by ASP.NET Core on 127.0.0.1. Its data (companies, users, the item master and
// the stock counts it took) is one JSON file, read for every request; uploads are written back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JsonDataClass;
using JsonDataClass.Request;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenlaLor.Models;

namespace CompanyServer
{
    public class ServerData
    {
        public List<Company> Companies { get; set; } = new List<Company>();
        public List<TakenStockCount> StockCounts { get; set; } = new List<TakenStockCount>();
    }

    public class Company
    {
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<JsonItem> Items { get; set; } = new List<JsonItem>();
        public List<Barcode> Barcodes { get; set; } = new List<Barcode>();
        public List<JsonStockGroup> ItemGroups { get; set; } = new List<JsonStockGroup>();
        public List<JsonItemLocation> Locations { get; set; } = new List<JsonItemLocation>();
        public List<JsonItemLocationQty> LocationQtys { get; set; } = new List<JsonItemLocationQty>();
    }

    public class User
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class Barcode : JsonItemBarcode
    {
        public DateTime LastModified { get; set; }
    }

    public class TakenStockCount
    {
        public string DocNo { get; set; }
        public int CompanyId { get; set; }
        public string StoreCode { get; set; }
        public string TerminalCode { get; set; }
        public bool Closed { get; set; }
        public List<StockCountItem> Items { get; set; } = new List<StockCountItem>();
    }

    public static class Server
    {
        static readonly object fileLock = new object();

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
            var app = Start("http://127.0.0.1:" + port, dataFile);
            Console.WriteLine("[server] listening on " + string.Join(", ", app.Urls) + ", data in " + dataFile);
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the server at url (port 0 takes a free one) and returns it running; its Urls
        /// then give the address.
        /// </summary>
        public static WebApplication Start(string url, string dataFile)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            var app = builder.Build();
            app.Urls.Add(url);

            app.Use(async (context, next) =>
            {
                await next();
                Console.WriteLine("[server] " + context.Request.Method + " " + context.Request.Path + " -> " + context.Response.StatusCode);
            });

            Map(app, "/Api/Login", dataFile, (data, body) =>
            {
                var user = data.Companies.SelectMany(c => c.Users.Select(u => new { Company = c, User = u }))
                    .FirstOrDefault(x => x.User.UserName == (string)body["username"]);
                if (user == null || user.User.Password != (string)body["password"])
                    return new { Success = false, Message = "Invalid user name or password." };
                return new { Success = true, Message = "Welcome to " + user.Company.Name + ".", Auth = new JsonAuth { CompanyId = user.Company.CompanyId } };
            });

            MapCompany(app, "/Api/GetItemMasterCount", dataFile, (company, body) =>
                new JsonItemCountResponse { Success = true, Count = ChangedItems(company, body).Count() });

            MapCompany(app, "/Api/GetBarcodeCount", dataFile, (company, body) =>
                new JsonItemCountResponse { Success = true, Count = ChangedBarcodes(company, body).Count() });

            MapCompany(app, "/Api/GetItemMasterSegment", dataFile, (company, body) =>
                new JsonItemsResponse { Success = true, Items = Segment(ChangedItems(company, body), body) });

            MapCompany(app, "/Api/GetAllItemBarcodeSegment", dataFile, (company, body) =>
                new JsonItemBarcodeResponse { Success = true, Barcodes = Segment(ChangedBarcodes(company, body), body).Cast<JsonItemBarcode>().ToList() });

            MapCompany(app, "/Api/GetAllItemLocation", dataFile, (company, body) =>
                new JsonItemLocationResponse { Success = true, Locations = company.Locations });

            MapCompany(app, "/Api/GetAllItemLocationQty", dataFile, (company, body) =>
                new JsonItemLocationQtyResponse { Success = true, Locations = company.LocationQtys });

            MapCompany(app, "/Api/GetAllItemGroup", dataFile, (company, body) =>
                new JsonStockGroupResponse { Success = true, ItemGroups = company.ItemGroups });

            Map(app, "/Api/UploadStockCount", dataFile, (data, body) =>
            {
                var request = body.ToObject<StockCountUploadRequest>();
                var company = FindCompany(data, request.Auth);
                if (company == null)
                    return new ResponseMessage { Success = false, Message = "Invalid auth." };
                var items = request.SubmitStockCountRequest ?? new List<StockCountItem>();
                if (items.Count == 0)
                    return new ResponseMessage { Success = false, Message = "No counted items to upload." };

                // The same document's items at the same location, taken before, are not taken again.
                var taken = data.StockCounts.FirstOrDefault(s => s.CompanyId == company.CompanyId
                    && s.Items.Any(t => items.Any(i => i.DocNo == t.DocNo && i.UDF_LOCATION == t.UDF_LOCATION)));
                if (taken != null)
                    return new ResponseMessage { Success = true, IsItemFound = true, Message = "Stock count " + items[0].DocNo + " was already uploaded as " + taken.DocNo + "." };

                var count = new TakenStockCount
                {
                    DocNo = "SV" + company.CompanyId + "-" + (data.StockCounts.Count(s => s.CompanyId == company.CompanyId) + 1).ToString("D5"),
                    CompanyId = company.CompanyId,
                    StoreCode = request.StoreCode,
                    TerminalCode = request.TerminalCode,
                    Items = items,
                };
                data.StockCounts.Add(count);
                Console.WriteLine("[server] stock count " + count.DocNo + " taken from " + items[0].DocNo + ":");
                foreach (var item in items)
                    Console.WriteLine("[server]   " + item.UDF_LOCATION + " " + item.ItemCode + " " + item.CountedQty);
                return new ResponseMessage { Success = true, Message = count.DocNo };
            });

            Map(app, "/Api/CloseStockCount", dataFile, (data, body) =>
            {
                var request = body.ToObject<JsonCloseStockCountReq>();
                var company = FindCompany(data, request.Auth);
                var count = data.StockCounts.FirstOrDefault(s => company != null && s.CompanyId == company.CompanyId
                    && (s.DocNo == request.DocNo || s.Items.Any(i => i.DocNo == request.DocNo)));
                if (count == null)
                    return new ResponseMessage { Success = false, Message = "No stock count " + request.DocNo + "." };
                count.Closed = true;
                return new ResponseMessage { Success = true, Message = count.DocNo };
            });

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static void Map(WebApplication app, string path, string dataFile, Func<ServerData, JObject, object> handler)
        {
            app.MapPost(path, async (HttpContext context) =>
            {
                var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                string reply;
                lock (fileLock)
                {
                    var data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(dataFile));
                    reply = JsonConvert.SerializeObject(handler(data, body));
                    if (path.EndsWith("StockCount"))
                        File.WriteAllText(dataFile, JsonConvert.SerializeObject(data, Formatting.Indented));
                }
                return Results.Content(reply, "application/json");
            });
        }

        /// <summary>
        /// An endpoint that answers for the company in the request's "auth", and Success false
        /// for a bad one.
        /// </summary>
        static void MapCompany(WebApplication app, string path, string dataFile, Func<Company, JObject, object> handler)
        {
            Map(app, path, dataFile, (data, body) =>
            {
                Company company = null;
                try
                {
                    company = FindCompany(data, Serializer.ByteArrayToObject<JsonAuth>((byte[])body["auth"]));
                }
                catch (Exception)
                {
                }
                if (company == null)
                    return new { Success = false };
                foreach (var row in company.Items) row.CompanyId = company.CompanyId;
                foreach (var row in company.Barcodes) row.CompanyId = company.CompanyId;
                foreach (var row in company.ItemGroups) row.CompanyId = company.CompanyId;
                foreach (var row in company.Locations) row.CompanyId = company.CompanyId;
                foreach (var row in company.LocationQtys) row.CompanyId = company.CompanyId;
                return handler(company, body);
            });
        }

        static Company FindCompany(ServerData data, JsonAuth auth) =>
            auth == null ? null : data.Companies.FirstOrDefault(c => c.CompanyId == auth.CompanyId);

        static DateTime LastUpdated(JObject body) => (DateTime?)body["lastUpdated"] ?? DateTime.MinValue;

        static IEnumerable<JsonItem> ChangedItems(Company company, JObject body) =>
            company.Items.Where(i => i.LastModified > LastUpdated(body)).OrderBy(i => i.ItemCode, StringComparer.Ordinal);

        static IEnumerable<Barcode> ChangedBarcodes(Company company, JObject body) =>
            company.Barcodes.Where(b => b.LastModified > LastUpdated(body)).OrderBy(b => b.Barcode, StringComparer.Ordinal);

        static List<T> Segment<T>(IEnumerable<T> rows, JObject body) =>
            rows.Skip((int)body["startIdx"]).Take((int)body["size"]).ToList();
    }
}
