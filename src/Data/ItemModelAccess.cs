using RenlaLor.Models;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;


namespace RenlaLor.Data
{
    /// <summary>
    /// Wraps the SQLite table for item models and keeps an in-memory list that screens can bind to
    /// and later write back in one pass.
    /// </summary>
    public class ItemModelAccess
    {
        /// <summary>
        /// Loaded from the table when constructed; SaveAllItemModels writes every entry in it back
        /// to the database.
        /// </summary>
        public ObservableCollection<ItemModel> ItemModels { get; set; }


        /// <summary>
        /// Static, so every instance of this class shares one lock, but ItemTypeAccess has its own
        /// and is not serialized against this one.
        /// </summary>
        static object collisionLock = new object();
        SQLite.Net.SQLiteConnection database;

        public ItemModelAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();

            // create the tables, if not already there.
            database.CreateTable<ItemModel>();

            // first time only table items code
            ItemModels = new ObservableCollection<ItemModel>(database.Table<ItemModel>());

            // The placeholder is added only when the table has no rows, so it appears once on
            // first use or after clearing.
            if (!(database.Table<ItemModel>().Any()))
            {
                // no records insert a default record

                AddNewItemModels();
            }

        }

        /// <summary>
        /// Adds to the in-memory list only; nothing reaches the table until SaveAllItemModels runs,
        /// and Id stays 0 until then.
        /// </summary>
        public void AddNewItemModels()
        {

            ItemModels.Add(new ItemModel
            {
                ItemModelName = "Item Brand...",
                Description = "Description...",
                Description2 = "Desc2..."
            });

        }

        // Parameters: string ItemModelName in "item".
        // Purpose:  Gets list of items that match the given name
        // Modifies: nothing
        public IEnumerable<ItemModel> GetFilteredItemModels(string ItemModelName)
        {
            // The query is built and returned inside the lock.
            lock (collisionLock)
            {
                return (from cust in database.Table<ItemModel>()
                        where cust.ItemModelName == ItemModelName
                        select cust).AsEnumerable();
            }

        }

        public IEnumerable<ItemModel> GetFilteredItemModelsSQL(string ItemModelName)
        {
            lock (collisionLock)
            {
                return database.Query<ItemModel>("SELECT * FROM ItemModel WHERE ItemModelName = ?", ItemModelName).AsEnumerable();
            }

        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public ItemModel GetItemModel(int id)
        {
            lock (collisionLock)
            {
                return database.Table<ItemModel>().FirstOrDefault(i => i.Id == id);
            }
        }

        /// <summary>
        /// Matches the name exactly, and when several rows share it only the first is returned.
        /// </summary>
        public ItemModel GetItemModel(string itemModel)
        {
            lock (collisionLock)
            {
                return database.Table<ItemModel>().FirstOrDefault(i => i.ItemModelName == itemModel);
            }
        }

        public int SaveItemModel(ItemModel itemInstance)
        {

            lock (collisionLock)
            {
                // An Id of 0 marks a record never stored, so it is inserted; any other Id updates
                // the existing row.
                if (itemInstance.Id != 0)
                {
                    database.Update(itemInstance);
                    return itemInstance.Id;
                }
                else
                {
                    // Returns whatever Id the instance holds after Insert.
                    database.Insert(itemInstance);
                    return itemInstance.Id;
                }
            }

        }


        public void SaveAllItemModels()
        {
            lock (collisionLock)
            {

                // cycles through the full list and saves
                foreach (ItemModel i in ItemModels)
                {
                    // Same rule as SaveItemModel: Id 0 inserts, anything else updates.
                    if (i.Id != 0)
                    {
                        database.Update(i);
                    }
                    else
                    {
                        database.Insert(i);
                    }
                }
            }

        }


        public int DeleteItem(ItemModel itemInstance)
        {
            var id = itemInstance.Id;
            // A record with Id 0 was never stored, so only the in-memory list is changed.
            if (id != 0)
            {

                lock (collisionLock)
                {
                    database.Delete<ItemModel>(id);
                }
            }

            // Removal from the list happens even when no row was deleted.
            ItemModels.Remove(itemInstance);

            return id;
        }

        /// <summary>
        /// Dropping and recreating empties the table in two statements, both held under the lock.
        /// </summary>
        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                database.DropTable<ItemModel>();      // remove the table
                database.CreateTable<ItemModel>();    // make a new blank table
            }

            // This swaps in a new collection object, so anything still holding the previous one
            // keeps the old entries.
            ItemModels = null;
            // create a new lIst, though we do not fill it so no record gets created
            ItemModels = new ObservableCollection<ItemModel>(database.Table<ItemModel>());
        }
    }
}
