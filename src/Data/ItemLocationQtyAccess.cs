/*
 * Reads and writes item-by-location quantity rows in a local SQLite table, using a connection
 * obtained from DependencyService. The constructor makes sure the table exists and loads every row
 * into an observable collection. Lookups query the table directly, while the bulk save writes
 * whatever that collection holds. An Id of 0 marks a row as not yet stored, so saves insert it and
 * deletes skip the database.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class ItemLocationQtyAccess
    {
        SQLite.Net.SQLiteConnection database;
        public ObservableCollection<ItemLocationQty> ItemLocationQtys { get; set; }
        public ItemLocationQtyAccess()
        {
            // CreateTable runs before the first read, so a fresh database yields an empty
            // collection.
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<ItemLocationQty>();
            ItemLocationQtys = new ObservableCollection<ItemLocationQty>(database.Table<ItemLocationQty>());

        }

        public IEnumerable<ItemLocationQty> GetFilteredItemLocationQtys(string itemCode, string locationCode)
        {
            lock (collisionLock)
            {

                // The query is deferred: it runs when the caller enumerates the result, after this
                // method has returned.
                return (from qty in database.Table<ItemLocationQty>() where qty.ItemCode == itemCode && qty.LocationCode == locationCode select qty).AsEnumerable();

            }
        }


        public IEnumerable<ItemLocationQty> GetFilteredItemLocationQtySQL(string itemCode, string locationCode)
        {
            lock (collisionLock)
            {
                // Query binds itemCode and locationCode to the two placeholders in order and runs
                // at once, so the rows are read while the lock is held.
                return (from cust in database.Query<ItemLocationQty>("SELECT * FROM ItemLocationQty WHERE ItemCode = ? AND LocationCode = ?", itemCode, locationCode) select cust).AsEnumerable();
            }
        }

        public ItemLocationQty GetItemLocationQty(string itemCode, string locationCode)
        {
            lock (collisionLock)
            {
                return database.Table<ItemLocationQty>().FirstOrDefault(i => i.ItemCode == itemCode && i.LocationCode == locationCode);
            }
        }

        public ItemLocationQty GetItemLocationQty(int itemId, int locationId)
        {
            lock (collisionLock)
            {
                return database.Table<ItemLocationQty>().FirstOrDefault(i => i.ItemId == itemId && i.LocationId == locationId);
            }
        }

        /// <summary>
        /// Example: a stored Qty of 12.5 for itemId 7 at locationId 3 returns 12.5m.
        /// </summary>
        public decimal GetItemLocationCount(int itemId, int locationId)
        {
            lock (collisionLock)
            {
                // No row yet counts as zero.
                return database.Table<ItemLocationQty>().FirstOrDefault(i => i.ItemId == itemId && i.LocationId == locationId)?.Qty ?? 0;
            }
        }

        public ItemLocationQty GetItemLocationQty(int id)
        {
            lock (collisionLock)
            {
                return database.Table<ItemLocationQty>().FirstOrDefault(i => i.Id == id);
            }
        }

        public List<ItemLocationQty> GetAllItemLocationQty()
        {
            lock (collisionLock)
            {
                return (from i in database.Table<ItemLocationQty>() select i).ToList();
            }
        }

        public int SaveItemLocationQty(ItemLocationQty itemInstance)
        {
            lock (collisionLock)
            {
                // Id 0 means the row is inserted; any other Id updates it in place. After an
                // insert, the returned Id is whatever the object carries once Insert returns.
                if (itemInstance.Id != 0)
                {
                    database.Update(itemInstance);
                    return itemInstance.Id;
                }
                else
                {
                    database.Insert(itemInstance);
                    return itemInstance.Id;
                }
            }
        }



        public void SaveAllItemLocationQtys()
        {
            lock (collisionLock)
            {
                // Writes from the in-memory collection, so table rows that are absent from
                // ItemLocationQtys are left untouched.
                foreach (ItemLocationQty item in ItemLocationQtys)
                {
                    if (item.Id != 0)
                    {
                        database.Update(item);
                    }
                    else
                    {
                        database.Insert(item);
                    }
                }

            }
        }

        public int DeleteItem(ItemLocationQty itemInstance)
        {
            var id = itemInstance.Id;
            // An unsaved row is only removed from the collection, and 0 is returned.
            if (id != 0)
            {
                lock (collisionLock)
                {
                    database.Delete<ItemLocationQty>(id);
                }
            }
            this.ItemLocationQtys.Remove(itemInstance);
            return id;
        }

        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                // Dropping and recreating the table removes every row in one step.
                database.DropTable<ItemLocationQty>();
                database.CreateTable<ItemLocationQty>();
            }

            this.ItemLocationQtys = null;
            // The collection is rebuilt outside the lock as a new object, so anything holding the
            // old reference keeps the old contents.
            this.ItemLocationQtys = new ObservableCollection<ItemLocationQty>(database.Table<ItemLocationQty>());
        }

        /// <summary>
        /// Static, so all instances of this class share one lock; it is separate from the lock in
        /// StockCountItemDataAccess.
        /// </summary>
        static object collisionLock = new object();
    }
}
