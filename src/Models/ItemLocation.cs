/*
 * A location row stored in SQLite and bindable in the UI. Its fields match JsonItemLocation, plus
 * a local auto-increment Id. Each setter writes its backing field and raises PropertyChanged for
 * that property on every assignment, even when the value is equal. That differs from
 * ObservableObject.SetProperty, which skips equal values.
 */
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    public class ItemLocation : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing fields hold the values. SQLite maps the public properties below to columns.
        /// </summary>
        private int _id;
        /// <summary>
        /// Stays 0 until a company is assigned.
        /// </summary>
        int companyId = 0;
        /// <summary>
        /// The text fields start as empty strings, so a new location has no null text unless a
        /// caller sets null explicitly.
        /// </summary>
        string code = string.Empty;
        string description = string.Empty;
        string description2 = string.Empty;
        string description3 = string.Empty;
        string address1 = string.Empty;
        string address2 = string.Empty;
        string address3 = string.Empty;
        string address4 = string.Empty;
        string phone1 = string.Empty;
        string phone2 = string.Empty;
        string fax1 = string.Empty;
        string fax2 = string.Empty;
        string email = string.Empty;
        /// <summary>
        /// A new location is inactive until IsActive is set to true.
        /// </summary>
        bool isActive = false;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is private, so only this class's setters raise the event.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The local SQLite key, assigned on insert. The server's JsonItemLocation has no
        /// counterpart to it.
        /// </summary>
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
        /// No Unique attribute is set, so two rows can share a Code.
        /// </summary>
        public string Code
        {
            get => code;
            set
            {
                code = value;
                OnPropertyChanged(nameof(Code));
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

        public string Description3
        {
            get => description3;
            set
            {
                description3 = value;
                OnPropertyChanged(nameof(Description3));
            }
        }

        public string Address1
        {
            get => address1;
            set
            {
                address1 = value;
                OnPropertyChanged(nameof(Address1));
            }
        }

        public string Address2
        {
            get => address2;
            set
            {
                address2 = value;
                OnPropertyChanged(nameof(Address2));
            }
        }

        public string Address3
        {
            get => address3;
            set
            {
                address3 = value;
                OnPropertyChanged(nameof(Address3));
            }
        }

        public string Address4
        {
            get => address4;
            set
            {
                address4 = value;
                OnPropertyChanged(nameof(Address4));
            }
        }

        public string Phone1
        {
            get => phone1;
            set
            {
                phone1 = value;
                OnPropertyChanged(nameof(Phone1));
            }
        }

        public string Phone2
        {
            get => phone2;
            set
            {
                phone2 = value;
                OnPropertyChanged(nameof(Phone2));
            }
        }

        public string Fax1
        {
            get => fax1;
            set
            {
                fax1 = value;
                OnPropertyChanged(nameof(Fax1));
            }
        }

        public string Fax2
        {
            get => fax2;
            set
            {
                fax2 = value;
                OnPropertyChanged(nameof(Fax2));
            }
        }

        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// Stored as a column like the other properties. A false value raises the event just as
        /// true does.
        /// </summary>
        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
    }
}
