/*
 * Holds the one row that SettingAccess keeps. Its setters raise PropertyChanged on every
 * assignment.
 */
using System.ComponentModel;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// The app's settings row: the server that answered the last login.
    /// </summary>
    public class Settings : INotifyPropertyChanged
    {
        private int _id;
        /// <summary>
        /// Empty until a value is set.
        /// </summary>
        string serverIp = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// SettingAccess.SaveSetting replaces a 0 here with the stored row's Id, so only the first
        /// save ever inserts a row.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }

        public string ServerIp
        {
            get => serverIp;
            set
            {
                serverIp = value;
                OnPropertyChanged(nameof(ServerIp));
            }
        }
    }
}
