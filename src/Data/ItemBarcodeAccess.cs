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
                return database.Table<ItemBarcode>().FirstOrDefault(i => i.Barcode == barcode && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
        }

        public int SaveItemBarcode(ItemBarcode itemInstance)
        {
            lock (collisionLock)
            {
                if (itemInstance.Id != 0)
                    database.Update(itemInstance);
                else
                    database.Insert(itemInstance);
                return itemInstance.Id;
            }
        }

        public void DeleteAllItemBarcodes()
        {
            lock (collisionLock)
            {
                database.DropTable<ItemBarcode>();
                database.CreateTable<ItemBarcode>();
            }
        }

        static object collisionLock = new object();
    }
}
