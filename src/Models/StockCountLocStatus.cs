/*
 * A SQLite row that a view can bind to, pairing a stock count document number with a location code
 * and a lock flag. Every setter stores its value and raises PropertyChanged, so bound views
 * refresh on each assignment.
 */
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Status of the location that a stock count document counts. IsLocked is 1 once it is posted.
    /// </summary>
    public class StockCountLocStatus : INotifyPropertyChanged
    {
        private int _id;
        string docNo = string.Empty;
        string locationCode = string.Empty;
        /// <summary>
        /// An int rather than a bool, starting at 0, so a new status row is unlocked until
        /// something sets the flag.
        /// </summary>
        int isLocked = 0;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// SQLite.Net assigns this key on insert; before that it is 0.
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

        public string LocationCode
        {
            get => locationCode;
            set
            {
                locationCode = value;
                OnPropertyChanged(nameof(LocationCode));
            }
        }

        public int IsLocked
        {
            get => isLocked;
            set
            {
                isLocked = value;
                OnPropertyChanged(nameof(IsLocked));
            }
        }
    }
}
