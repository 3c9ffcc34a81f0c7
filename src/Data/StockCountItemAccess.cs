/*
 * Lists, saves and deletes the counted item rows of stock count documents in the local SQLite
 * table. Every call holds this class's lock, so calls made through any instance of this class run
 * one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class StockCountItemAccess
    {
        SQLite.Net.SQLiteConnection database;

        public StockCountItemAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockCountItem>();
        }

        public List<StockCountItem> GetStockCountItems(string docNo)
        {
            lock (collisionLock)
            {
                // Returns an empty list when the document has no items. The query does not filter
                // by company.
                return database.Table<StockCountItem>().Where(i => i.DocNo == docNo).ToList();
            }
        }

        public int SaveStockCountItem(StockCountItem itemInstance)
        {
            lock (collisionLock)
            {
                // An Id of 0 inserts a new row and receives its key. Any other Id updates the row
                // that has that key.
                if (itemInstance.Id != 0)
                    database.Update(itemInstance);
                else
                    database.Insert(itemInstance);
                return itemInstance.Id;
            }
        }

        public void DeleteStockCountItem(StockCountItem itemInstance)
        {
            lock (collisionLock)
            {
                // Deletes by primary key only. An item that was never saved has Id 0 and matches
                // no row.
                database.Delete<StockCountItem>(itemInstance.Id);
            }
        }

        static object collisionLock = new object();
    }
}
