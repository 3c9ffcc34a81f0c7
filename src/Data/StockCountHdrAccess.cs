/*
 * Finds stock count headers by document number and saves them in the local SQLite table. Save
 * either inserts or updates, depending on the Id.
 */
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class StockCountHdrAccess
    {
        SQLite.Net.SQLiteConnection database;

        public StockCountHdrAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockCountHdr>();
        }

        public StockCountHdr GetStockCountHdr(string docNo)
        {
            lock (collisionLock)
            {
                // Returns null when no header has this DocNo. Nothing prevents duplicate DocNo
                // rows; if they exist, the first row SQLite returns wins.
                return database.Table<StockCountHdr>().FirstOrDefault(i => i.DocNo == docNo);
            }
        }

        public int SaveStockCountHdr(StockCountHdr itemInstance)
        {
            lock (collisionLock)
            {
                // A nonzero Id updates that row. An Id of 0 inserts a new row, and Insert writes
                // the new key back to Id, which is then returned.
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
