/*
 * Reads and saves location status rows for stock count documents in the local SQLite table. Save
 * inserts when Id is 0 and updates otherwise.
 */
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class StockCountLocStatusAccess
    {
        SQLite.Net.SQLiteConnection database;

        public StockCountLocStatusAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockCountLocStatus>();
        }

        public StockCountLocStatus GetStockCountLocStatus(string docNo)
        {
            lock (collisionLock)
            {
                // Matches on DocNo alone. If statuses for several locations share the DocNo, only
                // the first one SQLite returns comes back, and null comes back when none match.
                return database.Table<StockCountLocStatus>().FirstOrDefault(i => i.DocNo == docNo);
            }
        }

        public int SaveStockCountLocStatus(StockCountLocStatus itemInstance)
        {
            lock (collisionLock)
            {
                // Same rule as the other access classes: an Id of 0 inserts and receives a key,
                // any other Id updates.
                if (itemInstance.Id != 0)
                    database.Update(itemInstance);
                else
                    database.Insert(itemInstance);
                return itemInstance.Id;
            }
        }

        static object collisionLock = new object();
    }
}
