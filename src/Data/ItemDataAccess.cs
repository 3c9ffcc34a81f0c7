/*
 * Stores items in a local SQLite table and answers the app's item lookups. The constructor opens
 * the platform connection, creates the table if needed and loads every row into Items. Most
 * queries read the table directly and keep only active rows of the company in
 * GlobalVariables.LoginAuth, so LoginAuth must be set before they run. Barcode lookups go through
 * ItemBarcodeAccess and location stock through the ItemLocationQty table, all under one static
 * lock shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite.Net;
using Xamarin.Forms;
using RenlaLor.Models;
using System.Collections.ObjectModel;
using JsonDataClass;
using System.Net.Http;

namespace RenlaLor.Data
{
  public class ItemDataAccess
  {
    
    private SQLiteConnection database;
    static object collisionLock = new object();
    /// <summary>
    /// Loaded at construction from every row, active or not and of any company; SaveAllItems writes
    /// it back.
    /// </summary>
    public ObservableCollection<ItemData> Items { get; set; }

    public ItemDataAccess()
    {
      database = DependencyService.Get<IDatabaseConnection>().DbConnection();
      database.CreateTable<ItemData>();

      Items = new ObservableCollection<ItemData>(database.Table<ItemData>());
    }

    /// <summary>
    /// Unlike the brand placeholder, this one is stored at once, because SaveAllItems inserts each
    /// Id 0 entry and updates all the others.
    /// </summary>
    public void AddNewItems()
    {
      Items.Add(new ItemData
      {
        ItemCode = "Item Code...",
        Description = "Description...",
        Desc2 = "Desc2..."
      });
      SaveAllItems();
    }

    /// <summary>
    /// The value is compared with the Barcode column, not ItemCode, among active rows of the
    /// logged-in company.
    /// </summary>
    public IEnumerable<ItemData> GetFilteredItems(string itemCode)
    {
      lock (collisionLock)
      {
        return (from cust in database.Table<ItemData>()
                where cust.Barcode == itemCode && cust.IsActive && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId
                select cust).AsEnumerable<ItemData>();
      }
    }

    /// <summary>
    /// Resolves the code first as a barcode through ItemBarcodeAccess and, on a hit, returns the
    /// active company item carrying that barcode's ItemCode. A code with no barcode record falls
    /// back to a direct ItemCode match only when SearchByItemCode is on. With the setting off it
    /// returns null. Example: code A1 with no barcode row yields the item coded A1 only when the
    /// setting is on.
    /// </summary>
    public ItemData GetItemByCode(string itemCode)
    {
      lock (collisionLock)
      {
        if (Helpers.GlobalSettings.SearchByItemCode)
        {
          var access = new ItemBarcodeAccess();
          var barcode = access.GetItemBarcode(itemCode);
          if (barcode != null)
            return database.Table<ItemData>().FirstOrDefault(i => i.ItemCode == barcode.ItemCode && i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
          else
            return database.Table<ItemData>().FirstOrDefault(i => i.ItemCode == itemCode && i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
        }
        else
        {
          var access = new ItemBarcodeAccess();
          var barcode = access.GetItemBarcode(itemCode);
          if (barcode != null)
            return database.Table<ItemData>().FirstOrDefault(i => i.ItemCode == barcode.ItemCode && i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
        }


        return null;
      }
    }

    /// <summary>
    /// Every branch matches keyword as a substring of any of nine text fields among active company
    /// items. An empty type adds no further filter, and type Group also requires ItemGroup to equal
    /// grouping. Any other type requires ItemType to equal grouping; for example, type Brand with
    /// grouping X filters on ItemType X.
    /// </summary>
    public IEnumerable<ItemData> SearchItems(string keyword, string type = "", string grouping = "")
    {
      lock (collisionLock)
      {
        if (type == "")
          return (from cust in database.Table<ItemData>()
                    where (cust.ItemCode.Contains(keyword) || cust.Desc2.Contains(keyword) || cust.Description.Contains(keyword) || cust.FurtherDescription.Contains(keyword) || cust.Barcode.Contains(keyword) || cust.ItemBrand.Contains(keyword) || cust.ItemGroup.Contains(keyword) || cust.ItemModel.Contains(keyword) || cust.ItemType.Contains(keyword)) && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId && cust.IsActive
                    select cust).AsEnumerable<ItemData>();
        else if (type == "Group")
        {
          return (from cust in database.Table<ItemData>()
                  where (cust.ItemCode.Contains(keyword) || cust.Desc2.Contains(keyword) || cust.Description.Contains(keyword) || cust.FurtherDescription.Contains(keyword) || cust.Barcode.Contains(keyword) || cust.ItemBrand.Contains(keyword) || cust.ItemGroup.Contains(keyword) || cust.ItemModel.Contains(keyword) || cust.ItemType.Contains(keyword)) && cust.ItemGroup == grouping && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId && cust.IsActive
                  select cust).AsEnumerable<ItemData>();
        }

        return (from cust in database.Table<ItemData>()
                where (cust.ItemCode.Contains(keyword) || cust.Desc2.Contains(keyword) || cust.Description.Contains(keyword) || cust.FurtherDescription.Contains(keyword) || cust.Barcode.Contains(keyword) || cust.ItemBrand.Contains(keyword) || cust.ItemGroup.Contains(keyword) || cust.ItemModel.Contains(keyword) || cust.ItemType.Contains(keyword)) && cust.ItemType == grouping && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId && cust.IsActive
                select cust).AsEnumerable<ItemData>();
      }
    }

    public IEnumerable<ItemData> GetFilteredItemsSQL(string itemCode)
    {
      lock (collisionLock)
      {
        string item = "SELECT * FROM Items WHERE ItemCode = ?";
        return (from cust in database.Query<ItemData>(item, itemCode)
                select cust).AsEnumerable<ItemData>();
      }

    }

    /// <summary>
    /// The three GetItem overloads differ by key: int matches Id, long matches DocKey and string
    /// matches ItemCode. Each returns null when no active company row matches.
    /// </summary>
    public ItemData GetItem(int id)
    {
      lock (collisionLock)
      {
        return database.Table<ItemData>().FirstOrDefault(i => i.Id == id && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive);
      }
    }

    public ItemData GetItem(long docKey)
    {
      lock (collisionLock)
      {
        return database.Table<ItemData>().FirstOrDefault(i => i.DocKey == docKey && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive);
      }
    }

    /// <summary>
    /// Each GetItemsBy method keeps rows where one column exactly equals the argument, plus the
    /// active and company conditions.
    /// </summary>
    public IEnumerable<ItemData> GetItemsByGroup(string group)
    {
      lock (collisionLock)
      {
        return (from x in database.Table<ItemData>() where x.ItemGroup == @group && x.IsActive && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
      }
    }

    public IEnumerable<ItemData> GetItemsByType(string type)
    {
      lock (collisionLock)
      {
        return (from x in database.Table<ItemData>() where x.ItemType == type && x.IsActive && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
      }
    }

    public IEnumerable<ItemData> GetItemsByBrand(string brand)
    {
      lock (collisionLock)
      {
        return (from x in database.Table<ItemData>() where x.ItemBrand == brand && x.IsActive && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
      }
    }

    public IEnumerable<ItemData> GetItemsByModel(string model)
    {
      lock (collisionLock)
      {
        return (from x in database.Table<ItemData>() where x.ItemModel == model && x.IsActive && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
      }
    }

    public IEnumerable<ItemData> GetAllItems()
    {
        lock (collisionLock)
        {
            return (from x in database.Table<ItemData>() where x.IsActive && x.CompanyId == GlobalVariables.LoginAuth.CompanyId select x).AsEnumerable();
        }
    }

    /// <summary>
    /// Returns the same rows as GetAllItems, materialized into a List by ToList.
    /// </summary>
    public List<ItemData> GetAllItemList()
    {
      lock (collisionLock)
      {
        return (database.Table<ItemData>().Where(i => i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId)).ToList();
      }
    }

    /// <summary>
    /// Loads the active company items, then looks up each one's ItemLocationQty row for loc. Items
    /// without such a row are left out, and the rest get BalQty set from that row's Qty. Because
    /// the returned objects themselves are changed, BalQty reflects the last location asked for.
    /// One lookup runs per item, so cost grows with the item count.
    /// </summary>
    public List<ItemData> GetItemListByLocations(string loc)
    {
      lock (collisionLock)
      {
        List<ItemData> itemList = new List<ItemData>();
        List<ItemData> items = (database.Table<ItemData>().Where(i => i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId)).ToList();
        foreach (var item in items)
        {
          var locationQty = database.Table<ItemLocationQty>().FirstOrDefault(x => x.LocationCode == loc && x.ItemCode == item.ItemCode && x.CompanyId == GlobalVariables.LoginAuth.CompanyId);
          if (locationQty != null)
          {
            item.BalQty = locationQty.Qty;
            itemList.Add(item);
          }
        }
        return itemList;
      }
    }

    public ItemData GetItem(string item)
    {
      lock (collisionLock)
      {
        return database.Table<ItemData>().FirstOrDefault(i => i.ItemCode == item && i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
      }
    }

    /// <summary>
    /// The company's row of this item code, active or not: the one that a sync updates.
    /// </summary>
    public ItemData GetCompanyItem(string item)
    {
      lock (collisionLock)
      {
        return database.Table<ItemData>().FirstOrDefault(i => i.ItemCode == item && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
      }
    }

    /// <summary>
    /// An Id of 0 means the item was never stored, so it is inserted; otherwise the row with that
    /// Id is updated. The Id is returned after either call.
    /// </summary>
    public int SaveItem(ItemData itemInstance)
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

    /// <summary>
    /// Walks the whole Items collection, so every loaded row is written again, not only the changed
    /// ones.
    /// </summary>
    public void SaveAllItems()
    {
      lock (collisionLock)
      {
        foreach (var item in Items)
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

    /// <summary>
    /// An Id of 0 means the item was never saved, so only the in-memory entry is removed and 0 is
    /// returned.
    /// </summary>
    public int DeleteItem(ItemData itemInstance)
    {
      var id = itemInstance.Id;
      if(id != 0)
      {
        lock (collisionLock)
        {
          database.Delete<ItemData>(id);
        }
      }

      Items.Remove(itemInstance);
      return id;
    }

    /// <summary>
    /// Drops and recreates the table, which removes the items of every company. Items is then
    /// replaced with a new, empty collection, so bindings to the old instance do not see the
    /// change.
    /// </summary>
    public void DeleteAllItems()
    {
      lock (collisionLock)
      {
        database.DropTable<ItemData>();
        database.CreateTable<ItemData>();
      }
      Items = null;
      Items = new ObservableCollection<ItemData>(database.Table<ItemData>());
    }
  }
}
