/*
 * Reads and saves stock groups in the local SQLite table. Both reads filter by the company in
 * GlobalVariables.LoginAuth, so a login must set it first.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class StockGroupAccess
    {
        SQLite.Net.SQLiteConnection database;

        public StockGroupAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<StockGroup>();
        }

        public StockGroup GetStockGroup(string stockGroupName)
        {
            lock (collisionLock)
            {
                // Matches on the name and the current company but ignores IsActive, so an inactive
                // group can still be returned here. Returns null when nothing matches.
                return database.Table<StockGroup>().FirstOrDefault(i => i.StockGroupName == stockGroupName && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
        }

        public List<StockGroup> GetAllStockGroup()
        {
            lock (collisionLock)
            {
                // Returns only the active groups of the current company. The result is an empty
                // list when there are none.
                return database.Table<StockGroup>().Where(i => i.IsActive && i.CompanyId == GlobalVariables.LoginAuth.CompanyId).ToList();
            }
        }

        public int SaveStockGroup(StockGroup itemInstance)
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

        static object collisionLock = new object();
    }
}
