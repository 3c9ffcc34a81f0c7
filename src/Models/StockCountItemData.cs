using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Item fields kept for stock counting, in a table of their own.
    /// </summary>
    [Table("StockCountItems")]
    public class StockCountItemData : ItemData
    {
    }
}
