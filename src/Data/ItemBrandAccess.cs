/*
 * Keeps item brands in a local SQLite table and mirrors them in the ItemBrands collection for
 * binding. The constructor opens the platform connection, creates the table if it is missing and
 * loads the collection once. Later edits to the collection reach the table only through
 * SaveAllItemBrands. Database calls run under one static lock shared by every instance of this
 * class.
 */
using RenlaLor.Models;
using SQLite.Net;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace RenlaLor.Data
{
  public class ItemBrandAccess
  {
    private SQLiteConnection database;
    static object collisionLock = new object();
    public ObservableCollection<ItemBrand> ItemBrands { get; set; }

    public ItemBrandAccess()
    {
      database = DependencyService.Get<IDatabaseConnection>().DbConnection();
      database.CreateTable<ItemBrand>();

      ItemBrands = new ObservableCollection<ItemBrand>(database.Table<ItemBrand>());
    }

    public void AddNewItemBrands()
    {
      // Adds an unsaved placeholder with Id 0 to the collection only; it is inserted on the next
      // SaveAllItemBrands.
      ItemBrands.Add(new ItemBrand
      {
        ItemBrandName = "Item Brand...",
        Description = "Description...",
        Description2 = "Desc2..."
      });
    }

    public IEnumerable<ItemBrand> GetFilteredItemBrands(string itemBrandName)
    {
      lock (collisionLock)
      {
        return (from cust in database.Table<ItemBrand>()
                where cust.ItemBrandName == itemBrandName
                select cust).AsEnumerable<ItemBrand>();
      }
    }

    public IEnumerable<ItemBrand> GetFilteredItemBrandsSQL(string itemBrandName)
    {
      lock (collisionLock)
      {
        return (from cust in database.Query<ItemBrand>("SELECT * FROM ItemBrand WHERE ItemBrand = ?", itemBrandName)
                select cust).AsEnumerable<ItemBrand>();
      }
    }

    public ItemBrand GetItemBrand(string brand)
    {
      lock (collisionLock)
      {
        return database.Table<ItemBrand>().FirstOrDefault(i => i.ItemBrandName == brand);
      }
    }

    public ItemBrand GetItemBrand(int id)
    {
      lock (collisionLock)
      {
        return database.Table<ItemBrand>().FirstOrDefault(i => i.Id == id);
      }
    }

    /// <summary>
    /// An Id of 0 marks a row never stored, so it is inserted; any other Id updates the matching
    /// row. The Id is returned after either call.
    /// </summary>
    public int SaveItemBrand(ItemBrand itemInstance)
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

    public void SaveAllItemBrands()
    {
      lock (collisionLock)
      {
        foreach (var item in ItemBrands)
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
    /// Unsaved brands (Id 0) skip the database and are only removed from the collection, and 0 is
    /// returned for them.
    /// </summary>
    public int DeleteItem(ItemBrand itemInstance)
    {
      var id = itemInstance.Id;
      if (id != 0)
      {
        lock (collisionLock)
        {
          database.Delete<ItemBrand>(id);
        }
      }

      ItemBrands.Remove(itemInstance);
      return id;
    }

    /// <summary>
    /// Dropping and recreating the table empties it. ItemBrands then becomes a new, empty
    /// collection, so views still bound to the old instance keep their old rows.
    /// </summary>
    public void DeleteAllItems()
    {
      lock (collisionLock)
      {
        database.DropTable<ItemBrand>();
        database.CreateTable<ItemBrand>();
      }
      ItemBrands = null;
      ItemBrands = new ObservableCollection<ItemBrand>(database.Table<ItemBrand>());
    }
  }
}
