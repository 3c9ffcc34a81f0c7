using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Copies of a posted stock count as the server took it, under the server's document number.
    /// </summary>
    [Table("StockCountHdrCloud")]
    public class StockCountHdrCloud : StockCountHdr
    {
    }

    [Table("StockCountItemCloud")]
    public class StockCountItemCloud : StockCountItem
    {
    }

    [Table("StockCountLocStatusCloud")]
    public class StockCountLocStatusCloud : StockCountLocStatus
    {
    }
}
