/*
 * Backs an application settings page. The constructor copies the stored GlobalSettings flags into
 * bindable properties, fetches the paired Bluetooth devices through the platform IBth service and
 * preselects the device whose name matches the saved scanner. The page edits these properties, and
 * SaveItem or the SaveChange command writes them back to GlobalSettings and leaves the page. Each
 * property setter raises PropertyChanged with its own name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RenlaLor.Helpers;
using Xamarin.Forms;
using RenlaLor.Services;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    public class SettingsViewModel : INotifyPropertyChanged
    {
        bool autoIncrement;
        bool alwaysFullSync;

        bool useBluetoothScanner;
        bool scanItemCode;
        List<BluetoothModel> bluetoothDevices;
        BluetoothModel selectedDev;
        string title = string.Empty;
        /// <summary>
        /// The page sets this before SaveItem or SaveChange runs, because both call PopAsync and
        /// PopToRootAsync on it.
        /// </summary>
        public INavigation navigation;

        public SettingsViewModel()
        {
            // Gives SelectedDev a non-null value for the case where no scanner name is saved or
            // the device lookup below is never reached.
            SelectedDev = new BluetoothModel();
            Title = "Application Settings";

            // Any exception in this block, for example from the Bluetooth service, is swallowed
            // and skips the remaining steps. The properties set so far keep their values, and
            // BluetoothDevices stays null if the device fetch threw.
            try
            {
                this.ScanItemCode = GlobalSettings.SearchByItemCode;
                this.UseBluetoothScanner = GlobalSettings.UseBluetoothScanner;
                this.AutoIncrement = GlobalSettings.AutoIncrement;
                this.AlwaysFullSync = GlobalSettings.AlwaysFullSync;

                BluetoothDevices = DependencyService.Get<IBth>().PairedDevicesList();
                // When the saved name matches no paired device, FirstOrDefault returns null, so
                // SelectedDev becomes null.
                if (GlobalSettings.ScannerName != "")
                {
                    SelectedDev = BluetoothDevices.Where(x => x.DeviceName == GlobalSettings.ScannerName).FirstOrDefault();
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the edited values back to GlobalSettings. ScannerName changes only when a device
        /// is selected, so a null SelectedDev keeps the scanner that was stored before.
        /// </summary>
        public void SaveItem()
        {
            if (SelectedDev != null)
            {
                GlobalSettings.ScannerName = SelectedDev.DeviceName;
            }

            GlobalSettings.AutoIncrement = this.AutoIncrement;
            GlobalSettings.UseBluetoothScanner = this.UseBluetoothScanner;
            GlobalSettings.SearchByItemCode = this.ScanItemCode;
            GlobalSettings.AlwaysFullSync = this.AlwaysFullSync;
            navigation.PopAsync();
            navigation.PopToRootAsync();
        }

        /// <summary>
        /// Each read of this property builds a new Command that does the same work as SaveItem,
        /// except that it writes SearchByItemCode first instead of last.
        /// </summary>
        public Command SaveChange
        {
            get
            {
                return new Command(() =>
                {
                    GlobalSettings.SearchByItemCode = this.ScanItemCode;
                    if (SelectedDev != null)
                    {
                        GlobalSettings.ScannerName = SelectedDev.DeviceName;
                    }
                    GlobalSettings.AutoIncrement = this.AutoIncrement;
                    GlobalSettings.UseBluetoothScanner = this.UseBluetoothScanner;
                    GlobalSettings.AlwaysFullSync = this.AlwaysFullSync;
                    navigation.PopAsync();
                    navigation.PopToRootAsync();
                });
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public bool AutoIncrement
        {
            get { return autoIncrement; }
            set
            {
                autoIncrement = value;
                this.OnPropertyChanged("AutoIncrement");
            }
        }

        public bool AlwaysFullSync
        {
            get { return alwaysFullSync; }
            set
            {
                alwaysFullSync = value;
                this.OnPropertyChanged("AlwaysFullSync");
            }
        }


        public bool UseBluetoothScanner
        {
            get { return useBluetoothScanner; }
            set
            {
                useBluetoothScanner = value;
                this.OnPropertyChanged("UseBluetoothScanner");
            }
        }

        public bool ScanItemCode
        {
            get { return scanItemCode; }
            set
            {
                scanItemCode = value;
                this.OnPropertyChanged("ScanItemCode");
            }
        }

        public List<BluetoothModel> BluetoothDevices
        {
            get { return bluetoothDevices; }
            set
            {
                bluetoothDevices = value;
                this.OnPropertyChanged("BluetoothDevices");
            }
        }
        public BluetoothModel SelectedDev
        {
            get { return selectedDev; }
            set
            {
                selectedDev = value;
                this.OnPropertyChanged("SelectedDev");
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
