using RenlaLor.Models;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;


namespace RenlaLor.Data
{
    /// <summary>
    /// Wraps the SQLite table for item types and keeps an in-memory list that screens can bind to
    /// and later write back in one pass.
    /// </summary>
    public class ItemTypeAccess
    {
        public ObservableCollection<ItemType> ItemTypes { get; set; }


        /// <summary>
        /// Static, so every instance of this class shares one lock, but ItemModelAccess has its own
        /// and is not serialized against this one.
        /// </summary>
        static object collisionLock = new object();
        SQLite.Net.SQLiteConnection database;

        public ItemTypeAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();

            // create the tables, if not already there.
            database.CreateTable<ItemType>();

            // first time only table items code
            ItemTypes = new ObservableCollection<ItemType>(database.Table<ItemType>());

            // The placeholder is added only when the table has no rows, so it appears once on
            // first use or after clearing.
            if (!(database.Table<ItemType>().Any()))
            {
                // no records insert a default record

                AddNewItemTypes();
            }

        }

        /// <summary>
        /// Adds to the in-memory list only; nothing reaches the table until SaveAllItemTypes runs,
        /// and Id stays 0 until then.
        /// </summary>
        public void AddNewItemTypes()
        {

            ItemTypes.Add(new ItemType
            {
                ItemTypeName = "Item Code...",
                Description = "Description...",
                Description2 = "Desc2..."
            });

        }

        // Parameters: string ItemTypeName is "item code".
        // Purpose:  Gets list of items that match the given name
        // Modifies: nothing
        public IEnumerable<ItemType> GetFilteredItemTypes(string itemTypeName)
        {
            lock (collisionLock)
            {
                return (from cust in database.Table<ItemType>()
                        where cust.ItemTypeName == itemTypeName
                        select cust).AsEnumerable();
            }
        }


        /// <summary>
        /// Reads straight from the table, so unsaved entries in ItemTypes, such as the placeholder,
        /// are not included.
        /// </summary>
        public IEnumerable<ItemType> GetAllItemTypes()
        {
            lock (collisionLock)
            {
                return (from cust in database.Table<ItemType>()
                    select cust).AsEnumerable();
            }
        }


        public IEnumerable<ItemType> GetFilteredItemTypesSQL(string itemTypeName)
        {
            lock (collisionLock)
            {
                return database.Query<ItemType>("SELECT * FROM ItemType WHERE ItemTypeName = ?", itemTypeName).AsEnumerable();
            }

        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public ItemType GetItemType(int id)
        {
            lock (collisionLock)
            {
                return database.Table<ItemType>().FirstOrDefault(i => i.Id == id);
            }
        }

        /// <summary>
        /// Matches the name exactly, and when several rows share it only the first is returned.
        /// </summary>
        public ItemType GetItemType(string type)
        {
            lock (collisionLock)
            {
                return database.Table<ItemType>().FirstOrDefault(i => i.ItemTypeName == type);
            }
        }

        public int SaveItemType(ItemType itemInstance)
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
                    database.Insert(itemInstance);
                    return itemInstance.Id;
                }
            }

        }


        public void SaveAllItemTypes()
        {
            lock (collisionLock)
            {

                // cycles through the full list and saves
                foreach (ItemType i in ItemTypes)
                {
                    // Same rule as SaveItemType: Id 0 inserts, anything else updates.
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


        public int DeleteItem(ItemType itemInstance)
        {
            var id = itemInstance.Id;
            // A record with Id 0 was never stored, so only the in-memory list is changed.
            if (id != 0)
            {

                lock (collisionLock)
                {
                    database.Delete<ItemType>(id);
                }
            }

            // Removal from the list happens even when no row was deleted.
            ItemTypes.Remove(itemInstance);

            return id;
        }

        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                database.DropTable<ItemType>();      // remove the table
                database.CreateTable<ItemType>();    // make a new blank table
            }

            // This swaps in a new collection object, so anything still holding the previous one
            // keeps the old entries.
            ItemTypes = null;
            // create a new lIst, though we do not fill it so no record gets created
            ItemTypes = new ObservableCollection<ItemType>(database.Table<ItemType>());
        }
    }
}
