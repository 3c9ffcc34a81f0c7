/*
 * The local header row of a stock count document. SQLite stores it and the UI can bind to it.
 * StockCountHdrCloud inherits these columns in a table of its own, and CustomDbAccess fills that
 * table by copying every field except Id. Each setter raises PropertyChanged on every assignment.
 */
using System;
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Header of a stock count document. IsPosted is 1 once the server has closed the document.
    /// </summary>
    public class StockCountHdr : INotifyPropertyChanged
    {
        private int _id;
        string docNo = string.Empty;
        /// <summary>
        /// DateTime.MinValue means no date has been set yet.
        /// </summary>
        DateTime transactionDate = DateTime.MinValue;
        /// <summary>
        /// A stored number that is not computed from the item rows. CustomDbAccess copies it
        /// unchanged.
        /// </summary>
        int stockCountDetailCount = 0;
        /// <summary>
        /// An int, not a bool. 0 is the default, and CustomDbAccess copies the value unchanged into
        /// the cloud header.
        /// </summary>
        int isPosted = 0;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// An Id of 0 makes StockCountHdrAccess insert the row. Cloud copies get their own keys in
        /// their own table.
        /// </summary>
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

        public DateTime TransactionDate
        {
            get => transactionDate;
            set
            {
                transactionDate = value;
                OnPropertyChanged(nameof(TransactionDate));
            }
        }

        public int StockCountDetailCount
        {
            get => stockCountDetailCount;
            set
            {
                stockCountDetailCount = value;
                OnPropertyChanged(nameof(StockCountDetailCount));
            }
        }

        public int IsPosted
        {
            get => isPosted;
            set
            {
                isPosted = value;
                OnPropertyChanged(nameof(IsPosted));
            }
        }
    }
}
