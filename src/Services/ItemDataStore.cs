/*
 * Holds items in a list in memory for as long as the store lives. Every access locks that list,
 * and reads hand back an array copy, so a caller can enumerate it while others add.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenlaLor.Models;

namespace RenlaLor.Services
{
    /// <summary>
    /// The items that ItemsViewModel browses, kept in memory.
    /// </summary>
    public class ItemDataStore
    {
        readonly List<Item> items = new List<Item>();

        public Task<bool> AddItemAsync(Item item)
        {
            lock (items)
                items.Add(item);
            return Task.FromResult(true);
        }

        public Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            lock (items)
                return Task.FromResult<IEnumerable<Item>>(items.ToArray());
        }
    }
}
