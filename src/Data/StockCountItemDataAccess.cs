/*
 * Stores and looks up stock-count item records in a local SQLite table. Most reads are limited to
 * rows marked active and belonging to the company of the current login, taken from
 * GlobalVariables.LoginAuth. The constructor makes sure the table exists and loads every row into
 * Items, which AddNewItems and SaveAllItems write back. GetItemListByLocations attaches a location
 * balance from ItemLocationQty, one item at a time, and DeleteItemByLoc uses it to delete the
 * items stocked at a location. Queries and writes take a static lock shared by all instances of
 * this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class StockCountItemDataAccess
    {
        SQLite.Net.SQLiteConnection database;
        public ObservableCollection<StockCountItemData> Items { get; set; }
        public StockCountItemDataAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockCountItemData>();
            // Unlike the queries below, this load applies no company or active filter.
            Items = new ObservableCollection<StockCountItemData>(database.Table<StockCountItemData>());
        }
        public void AddNewItems()
        {
            // SaveAllItems then inserts this new row, because its Id is 0, and also updates every
            // other item in the collection.
            this.Items.Add(new StockCountItemData
            {
                ItemCode = "Item Code...",
                Description = "Description...",
                Desc2 = "Desc2...",
            });
            SaveAllItems();
        }

        public IEnumerable<StockCountItemData> GetFilteredItems(string itemCode)
        {
            lock (collisionLock)
            {

                // Matches the exact code, then narrows to active items of the logged-in company;
                // the query is deferred until the caller enumerates the result.
                return (from cust in database.Table<StockCountItemData>() where cust.ItemCode == itemCode && cust.IsActive && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId select cust).AsEnumerable();

            }
        }

        public StockCountItemData GetItemByCode(string itemCode)
        {
            lock (collisionLock)
            {
                // Returns the first active match for the current company, or null when there is
                // none; GetItem(string) applies the same filter.
                return database.Table<StockCountItemData>().FirstOrDefault(i => i.ItemCode == itemCode && i.IsActive == true && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
        }

        public IEnumerable<StockCountItemData> SearchItems(string keyword, string type = "", string grouping = "")
        {
            lock (collisionLock)
            {
                // An empty type searches every item. "Group" adds an exact ItemGroup match on
                // grouping, and any other type adds an exact ItemType match. Example:
                // SearchItems("bolt", "Model", "Steel") returns active items of the current
                // company that have "bolt" in any of the eight text fields and an ItemType of
                // "Steel".
                if (type == "")
                {
                    // The keyword may appear in any one of the eight text columns; every branch
                    // also applies the company and active filters.
                    return (from cust in database.Table<StockCountItemData>()
                            where (cust.ItemCode.Contains(keyword) ||
                                            cust.Desc2.Contains(keyword) ||
                                            cust.Description.Contains(keyword) ||
                                            cust.FurtherDescription.Contains(keyword) ||
                                            cust.ItemBrand.Contains(keyword) ||
                                            cust.ItemGroup.Contains(keyword) ||
                                            cust.ItemModel.Contains(keyword) ||
                                            cust.ItemType.Contains(keyword)) &&
                                            cust.CompanyId == GlobalVariables.LoginAuth.CompanyId &&
                                            cust.IsActive== true
                            select cust).AsEnumerable();
                }
                else
                {
                    if(type == "Group")
                    {
                        return (from cust in database.Table<StockCountItemData>()
                                where (cust.ItemCode.Contains(keyword) ||
                                                cust.Desc2.Contains(keyword) ||
                                                cust.Description.Contains(keyword) ||
                                                cust.FurtherDescription.Contains(keyword) ||
                                                cust.ItemBrand.Contains(keyword) ||
                                                cust.ItemGroup.Contains(keyword) ||
                                                cust.ItemModel.Contains(keyword) ||
                                                cust.ItemType.Contains(keyword)) && cust.ItemGroup == grouping
                                    && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId && cust.IsActive == true
                                select cust).AsEnumerable();

                    }
                    else
                    {
                        return (from cust in database.Table<StockCountItemData>()
                                where (cust.ItemCode.Contains(keyword) ||
                                                cust.Desc2.Contains(keyword) ||
                                                cust.Description.Contains(keyword) ||
                                                cust.FurtherDescription.Contains(keyword) ||
                                                cust.ItemBrand.Contains(keyword) ||
                                                cust.ItemGroup.Contains(keyword) ||
                                                cust.ItemModel.Contains(keyword) ||
                                                cust.ItemType.Contains(keyword)) && cust.ItemType == grouping
                                    && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId && cust.IsActive == true
                                select cust).AsEnumerable();
                    }
                }
            }
        }


        public IEnumerable<StockCountItemData> GetFilteredItemsSQL(string itemCode)
        {
            lock (collisionLock)
            {
                // Runs a raw query on the table named Item with itemCode bound to the placeholder.
                // It applies neither the company filter nor the active filter that the other
                // lookups use.
                return (from cust in database.Query<StockCountItemData>("SELECT * FROM Item WHERE ItemCode = ?", itemCode) select cust).AsEnumerable();
            }
        }

        /// <summary>
        /// The three GetItem overloads each find one active item of the current company, by Id, by
        /// DocKey or by ItemCode, and return null when nothing matches.
        /// </summary>
        public StockCountItemData GetItem(int id)
        {
            lock (collisionLock)
            {
                return database.Table<StockCountItemData>().FirstOrDefault(i => i.Id == id && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive == true);
            }
        }

        public StockCountItemData GetItem(long docKey)
        {
            lock (collisionLock)
            {
                return database.Table<StockCountItemData>().FirstOrDefault(i => i.DocKey == docKey && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive == true);
            }
        }

        /// <summary>
        /// The group, type, brand and model lookups differ only in which column they compare for
        /// exact equality.
        /// </summary>
        public IEnumerable<StockCountItemData> GetItemsByGroup(string group)
        {
            lock (collisionLock)
            {
                return (from x in database.Table<StockCountItemData>() where x.ItemGroup == @group && x.IsActive == true && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
            }
        }

        public IEnumerable<StockCountItemData> GetItemsByType(string type)
        {
            lock (collisionLock)
            {
                return (from x in database.Table<StockCountItemData>() where x.ItemType == type && x.IsActive == true && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
            }
        }

        public IEnumerable<StockCountItemData> GetItemsByBrand(string brand)
        {
            lock (collisionLock)
            {
                return (from x in database.Table<StockCountItemData>() where x.ItemBrand == brand && x.IsActive == true && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
            }
        }

        public IEnumerable<StockCountItemData> GetItemsByModel(string model)
        {
            lock (collisionLock)
            {
                return (from x in database.Table<StockCountItemData>() where x.ItemModel == model && x.IsActive == true && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
            }
        }

        public IEnumerable<StockCountItemData> GetAllItems()
        {
            lock (collisionLock)
            {
                    return (from x in database.Table<StockCountItemData>() where x.IsActive == true && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
            }
        }

        /// <summary>
        /// Uses the same filter as GetAllItems, but materialises the result into a List while the
        /// lock is held.
        /// </summary>
        public List<StockCountItemData> GetAllItemList()
        {
                lock (collisionLock)
                {
                    return (from i in database.Table<StockCountItemData>() where i.IsActive == true && i.CompanyId == GlobalVariables.LoginAuth.CompanyId select i).ToList();
                }
        }

        public List<StockCountItemData> GetItemListByLocations(string loc)
        {
            lock (collisionLock)
            {
                // Loads all active items of the current company first, then runs one
                // ItemLocationQty lookup per item, matched on location code, item code and
                // company.
                var res = (from i in database.Table<StockCountItemData>() where i.IsActive == true && i.CompanyId == GlobalVariables.LoginAuth.CompanyId select i).ToList();
                List<StockCountItemData> list = new List<StockCountItemData>();
                foreach (var item in res)
                {
                    var locQty = database.Table<ItemLocationQty>().FirstOrDefault(x => x.LocationCode == loc && x.ItemCode == item.ItemCode && x.CompanyId == GlobalVariables.LoginAuth.CompanyId);
                    // Items with no quantity row at the location are left out. Example: item A has
                    // a WH1 row with Qty 12 and item B has none, so asking for WH1 returns only A,
                    // with BalQty 12. BalQty is changed on the returned object only and is not
                    // saved here.
                    if (locQty != null)
                    {
                        item.BalQty = locQty.Qty;
                        list.Add(item);
                    }

                }
                return list;
            }
        }

        public StockCountItemData GetItem(string item)
        {
            lock (collisionLock)
            {
                return database.Table<StockCountItemData>().FirstOrDefault(i => i.ItemCode == item && i.IsActive == true && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
        }

        /// <summary>
        /// Id 0 means insert and any other Id means update; the returned Id is read from the object
        /// after the call.
        /// </summary>
        public int SaveItem(StockCountItemData itemInstance)
        {
            lock (collisionLock)
            {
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



        public void SaveAllItems()
        {
            lock (collisionLock)
            {
                // Every object in Items is written, including rows of other companies or inactive
                // rows that the constructor loaded.
                foreach (StockCountItemData item in Items)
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

        public int DeleteItem(StockCountItemData itemInstance)
        {
            var id = itemInstance.Id;
            // An unsaved item with Id 0 issues no database delete.
            if (id != 0)
            {
                lock (collisionLock)
                {
                    database.Delete<StockCountItemData>(id);
                }
            }
            // The item is removed from Items even when the database delete was skipped.
            this.Items.Remove(itemInstance);
            return id;
        }

        public void DeleteItemByLoc(string location)
        {
            // An empty location is ignored and nothing is deleted.
            if(location != string.Empty)
            {
                // GetItemListByLocations and DeleteItem take this same lock again on the same
                // thread, which C# locks allow.
                lock (collisionLock)
                {
                    List<StockCountItemData> items = GetItemListByLocations(location);
                    foreach(var i in items)
                    {
                        // Deletes the item rows themselves; the ItemLocationQty rows for the
                        // location are left unchanged here.
                        DeleteItem(i);
                    }
                }
            }
        }

        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                // Removes every row, across all companies and active states, then recreates an
                // empty table.
                database.DropTable<StockCountItemData>();
                database.CreateTable<StockCountItemData>();
            }

            this.Items = null;
            // Items is rebuilt outside the lock as a new collection object, so code holding the
            // previous reference keeps the old contents.
            this.Items = new ObservableCollection<StockCountItemData>(database.Table<StockCountItemData>());
        }

        /// <summary>
        /// Static, so every instance of this class shares one lock; it is separate from the lock in
        /// ItemLocationQtyAccess.
        /// </summary>
        static object collisionLock = new object();
    }
}
