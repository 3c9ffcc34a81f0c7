/*
 * A barcode row that SQLite stores and the UI can bind to. Each setter stores its value and raises
 * PropertyChanged for that property on every assignment, even when the value is unchanged.
 * ItemBarcodeAccess reads these rows by Barcode and CompanyId.
 */
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    public class ItemBarcode : INotifyPropertyChanged
    {
        private int _id;
        int companyId = 0;
        /// <summary>
        /// The strings start empty rather than null, so a new row has "" until a caller sets
        /// another value.
        /// </summary>
        string barcode = string.Empty;
        string itemCode = string.Empty;
        string uOM = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// SQLite assigns this key on insert. The access classes treat 0 as not yet stored and any
        /// other value as a row to update.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }

        /// <summary>
        /// GetItemBarcode compares this to the signed-in company. A row left at the default 0 is
        /// found only when that company id is also 0.
        /// </summary>
        public int CompanyId
        {
            get => companyId;
            set
            {
                companyId = value;
                OnPropertyChanged(nameof(CompanyId));
            }
        }

        public string Barcode
        {
            get => barcode;
            set
            {
                barcode = value;
                OnPropertyChanged(nameof(Barcode));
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

        public string UOM
        {
            get => uOM;
            set
            {
                uOM = value;
                OnPropertyChanged(nameof(UOM));
            }
        }
    }
}
