/*
 * Holds one item's count for the count page, starting from the item's CountedQty, with a text copy
 * for an entry to bind to.
 */
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The quantity counted of one item, starting from what was counted so far.
    /// </summary>
    public class ItemCountViewModel : BaseViewModel
    {
        decimal quantity;
        string quantityStr;

        public ItemCountViewModel(ItemData item)
        {
            Item = item;
            Title = item?.ItemCode;
            // With a null item the title is null and the count starts at 0.
            Quantity = item?.CountedQty ?? 0;
            // The text is set once here; this class does not keep Quantity and QuantityStr in step
            // afterwards.
            QuantityStr = Quantity.ToString();
        }

        public ItemData Item { get; }

        public decimal Quantity
        {
            get => quantity;
            set => SetProperty(ref quantity, value);
        }

        public string QuantityStr
        {
            get => quantityStr;
            set => SetProperty(ref quantityStr, value);
        }
    }
}
