/*
 * Looks up, saves and prunes item barcode rows in the local SQLite table. The lookup is limited to
 * the company in GlobalVariables.LoginAuth, so a login must set that value before GetItemBarcode
 * runs. Pruning ignores company and looks at every row.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class ItemBarcodeAccess
    {
        SQLite.Net.SQLiteConnection database;

        public ItemBarcodeAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<ItemBarcode>();
        }

        public ItemBarcode GetItemBarcode(string barcode)
        {
            lock (collisionLock)
            {
                // Returns null when no row matches. If several rows match, the first row SQLite
                // returns is used.
                return database.Table<ItemBarcode>().FirstOrDefault(i => i.Barcode == barcode && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
        }

        public int SaveItemBarcode(ItemBarcode itemInstance)
        {
            lock (collisionLock)
            {
                // An Id of 0 means the row is not stored yet. Insert then fills Id with the new
                // key, and that key is what this method returns.
                if (itemInstance.Id != 0)
                    database.Update(itemInstance);
                else
                    database.Insert(itemInstance);
                return itemInstance.Id;
            }
        }

        /// <summary>
        /// Deletes every barcode whose Id is not among these.
        /// </summary>
        public void DeleteItemBarcodesExcept(ICollection<int> keptIds)
        {
            lock (collisionLock)
            {
                // Loads every row before deleting any. With rows 1, 2 and 3 and keptIds {2}, rows
                // 1 and 3 are deleted. An empty collection deletes every row.
                foreach (var barcode in database.Table<ItemBarcode>().ToList())
                    if (!keptIds.Contains(barcode.Id))
                        database.Delete<ItemBarcode>(barcode.Id);
            }
        }

        static object collisionLock = new object();
    }
}
