/*
 * Wraps one item for the detail page, titled by its item code.
 */
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public ItemDetailViewModel(ItemdataImg item)
        {
            Item = item;
            Title = item.ItemCode;
        }

        public ItemdataImg Item { get; }
    }
}
