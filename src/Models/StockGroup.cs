/*
 * An item group as a SQLite row that a view can bind to: a name and a description under a company,
 * an active flag and a last update time. Each setter stores its value and raises PropertyChanged
 * with the property's name, even when the value is unchanged.
 */
using System;
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    public class StockGroup : INotifyPropertyChanged
    {
        private int _id;
        int companyId = 0;
        string stockGroupName = string.Empty;
        string description = string.Empty;
        /// <summary>
        /// A group built without values is inactive and belongs to company 0.
        /// </summary>
        bool isActive = false;
        DateTime lastUpdate = DateTime.MinValue;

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

        /// <summary>
        /// ItemDataViewModel uses this name both as a group page's title and as the key for looking
        /// up and searching that group's items. Changing the name changes which items the page
        /// shows.
        /// </summary>
        public string StockGroupName
        {
            get => stockGroupName;
            set
            {
                stockGroupName = value;
                OnPropertyChanged(nameof(StockGroupName));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        public DateTime LastUpdate
        {
            get => lastUpdate;
            set
            {
                lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }
    }
}
