/*
 * Stores the quantity of one item at one location for a company as a SQLite row with an
 * autoincrementing Id. The item and the location are each recorded twice, by numeric id and by
 * code. The setters keep no link between each pair, so nothing here keeps them consistent. Every
 * setter raises PropertyChanged with its property name on each assignment.
 */
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// It has no Table attribute, so the table takes the class name, and no unique constraint stops
    /// two rows from existing for the same item and location.
    /// </summary>
    public class ItemLocationQty : INotifyPropertyChanged
    {
        private int _id;
        int companyId = 0;
        int locationId = 0;
        string locationCode = string.Empty;
        int itemId = 0;
        string itemCode = string.Empty;
        /// <summary>
        /// A decimal starting at 0; negative or fractional quantities are accepted unchanged.
        /// </summary>
        decimal qty = 0;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }
        public int CompanyId
        {
            get => companyId;
            set
            {
                companyId = value;
                OnPropertyChanged(nameof(CompanyId));
            }
        }
        public int LocationId
        {
            get => locationId;
            set
            {
                locationId = value;
                OnPropertyChanged(nameof(LocationId));
            }
        }
        public int ItemId
        {
            get => itemId;
            set
            {
                itemId = value;
                OnPropertyChanged(nameof(ItemId));
            }
        }
        public string LocationCode
        {
            get => locationCode;
            set
            {
                locationCode = value;
                OnPropertyChanged(nameof(LocationCode));
            }
        }
        public string ItemCode
        {
            get => itemCode;
            set
            {
                itemCode = value;
                OnPropertyChanged(nameof(ItemCode));
            }
        }

        public decimal Qty
        {
            get => qty;
            set
            {
                qty = value;
                OnPropertyChanged(nameof(Qty));
            }
        }
    }
}
