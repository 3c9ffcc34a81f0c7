/*
 * SQLite row for a brand name with two descriptions, a note, a company id and a last-update time.
 * Its Id column is the autoincrementing primary key, which SQLite.Net fills in on insert. Every
 * setter writes its field and raises PropertyChanged with the property's name, even when the value
 * is unchanged.
 */
using System;
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// It has no Table attribute, so the table name follows the class name; nothing in the schema
    /// keeps brand names unique per company.
    /// </summary>
    public class ItemBrand : INotifyPropertyChanged
    {
        private int _id;
        string itemBrandName = string.Empty;
        string description = string.Empty;
        string description2 = string.Empty;
        int companyId = 0;
        string note = string.Empty;
        /// <summary>
        /// Starts at DateTime.MinValue until a value is assigned.
        /// </summary>
        DateTime lastUpdate = DateTime.MinValue;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Private, so only these setters raise notifications; a subclass could not raise one for
        /// its own properties.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set
            {
                _id = value; OnPropertyChanged(nameof(Id));
            }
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

        public string ItemBrandName
        {
            get => itemBrandName;
            set
            {
                itemBrandName = value;
                OnPropertyChanged(nameof(ItemBrandName));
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

        public string Description2
        {
            get => description2;
            set
            {
                description2 = value;
                OnPropertyChanged(nameof(Description2));
            }
        }

        public string Note
        {
            get => note;
            set
            {
                note = value;
                OnPropertyChanged(nameof(Note));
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
