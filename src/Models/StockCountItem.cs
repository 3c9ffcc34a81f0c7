/*
 * A row of a SQLite table that a view can also bind to. Each setter stores its value and then
 * raises PropertyChanged with the property's name. A bound view therefore refreshes after every
 * assignment, even when the value is unchanged.
 */
using System;
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// One counted item of a stock count document at the location in UDF_LOCATION.
    /// </summary>
    public class StockCountItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 0. With the PrimaryKey and AutoIncrement attributes on Id, SQLite.Net gives
        /// the row its key when it is inserted.
        /// </summary>
        private int _id;
        string docNo = string.Empty;
        string udfLocation = string.Empty;
        string itemCode = string.Empty;
        /// <summary>
        /// A decimal, so a counted quantity keeps a fractional part exactly, such as 2.5.
        /// </summary>
        decimal countedQty = 0m;
        /// <summary>
        /// Stays DateTime.MinValue until a real time is assigned.
        /// </summary>
        DateTime transactionDate = DateTime.MinValue;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            // With no listener attached, the null-conditional call makes raising the event do
            // nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }

        public string DocNo
        {
            get => docNo;
            set
            {
                docNo = value;
                OnPropertyChanged(nameof(DocNo));
            }
        }

        public string UDF_LOCATION
        {
            get => udfLocation;
            set
            {
                udfLocation = value;
                OnPropertyChanged(nameof(UDF_LOCATION));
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

        public decimal CountedQty
        {
            get => countedQty;
            set
            {
                countedQty = value;
                OnPropertyChanged(nameof(CountedQty));
            }
        }

        public DateTime TransactionDate
        {
            get => transactionDate;
            set
            {
                transactionDate = value;
                OnPropertyChanged(nameof(TransactionDate));
            }
        }
    }
}
