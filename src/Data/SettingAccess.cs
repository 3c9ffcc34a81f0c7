/*
 * Saves the single settings row in SQLite so that saves overwrite it instead of adding rows. It
 * also passes stock count item lookups through to StockCountItemAccess.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class SettingAccess
    {
        SQLite.Net.SQLiteConnection database;

        public SettingAccess()
        {
            database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            database.CreateTable<Settings>();
        }

        /// <summary>
        /// The table holds one settings row: a new instance takes the id of the stored row.
        /// </summary>
        public int SaveSetting(Settings setting)
        {
            lock (collisionLock)
            {
                // A new Settings object with Id 0 takes the stored row's Id, say 1, and then
                // overwrites that row. If the table is empty, Id stays 0 and a first row is
                // inserted.
                if (setting.Id == 0)
                    setting.Id = database.Table<Settings>().FirstOrDefault()?.Id ?? 0;
                if (setting.Id != 0)
                    database.Update(setting);
                else
                    database.Insert(setting);
                return setting.Id;
            }
        }

        public List<StockCountItem> GetStockCountItems(string docNo)
        {
            // Builds a new StockCountItemAccess on each call. That read is guarded by that class's
            // lock, not by this class's lock.
            return new StockCountItemAccess().GetStockCountItems(docNo);
        }

        static object collisionLock = new object();
    }
}
