/*
 * Copies stock count headers, stock count items and location statuses into their own cloud tables
 * in the platform's SQLite database. Each constructor gets the connection from DependencyService
 * and creates its tables if they are missing, so the platform must have registered
 * IDatabaseConnection before either class is built. Every add builds a new cloud object and copies
 * chosen fields into it. The source's Id is never copied, so each call inserts a new row and never
 * updates an existing one.
 */
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    /// <summary>
    /// Keeps the posted copies of stock counts, apart from the local ones, under the server's
    /// document number.
    /// </summary>
    public class CustomDbAccess
    {
        SQLite.Net.SQLiteConnection database;

        public CustomDbAccess()
        {
            // The connection comes from the platform implementation. CreateTable leaves an
            // existing table in place, so building this class more than once is harmless.
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockCountHdrCloud>();
            database.CreateTable<StockCountItemCloud>();
        }

        public int AddStockCountHdrCloud(StockCountHdr hdr)
        {
            lock (collisionLock)
            {
                // The copy keeps Id at 0, so SQLite gives it a new key. Insert returns the number
                // of rows added, not that key. Calling this twice for the same header stores two
                // rows.
                return database.Insert(new StockCountHdrCloud
                {
                    DocNo = hdr.DocNo,
                    TransactionDate = hdr.TransactionDate,
                    StockCountDetailCount = hdr.StockCountDetailCount,
                    IsPosted = hdr.IsPosted,
                });
            }
        }

        public int AddStockCountItemCloud(StockCountItem item)
        {
            lock (collisionLock)
            {
                // Only these five fields are copied. Any other field of the item keeps its default
                // value in the copy.
                return database.Insert(new StockCountItemCloud
                {
                    DocNo = item.DocNo,
                    UDF_LOCATION = item.UDF_LOCATION,
                    ItemCode = item.ItemCode,
                    CountedQty = item.CountedQty,
                    TransactionDate = item.TransactionDate,
                });
            }
        }

        /// <summary>
        /// All instances of this class share this one lock. It does not serialize calls against the
        /// other access classes, because each of them holds a lock of its own.
        /// </summary>
        static object collisionLock = new object();
    }

    /// <summary>
    /// Keeps the posted copy of a location's stock count status under the server's document
    /// number given at construction.
    /// </summary>
    public class StockCountLocStatusCloudAccess
    {
        SQLite.Net.SQLiteConnection database;
        string docNo;

        public StockCountLocStatusCloudAccess(string docNo)
        {
            // Every status saved through this instance is filed under this number, whatever DocNo
            // the status itself carries.
            this.docNo = docNo;
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockCountLocStatusCloud>();
        }

        public int SaveStockCountLocStatus(StockCountLocStatus status)
        {
            lock (collisionLock)
            {
                // Returns the row count from Insert. Each call adds a new row, so saving the same
                // location twice stores two copies.
                return database.Insert(new StockCountLocStatusCloud
                {
                    DocNo = docNo,
                    LocationCode = status.LocationCode,
                    IsLocked = status.IsLocked,
                });
            }
        }

        static object collisionLock = new object();
    }
}
