/*
 * Supplies the list of item locations for a location picker and keeps it current. The constructor
 * starts a first load on the main thread and subscribes to UpdateMessage through FormsMessenger,
 * so any later message with Refresh set reloads the list; RefreshCommand reloads it on demand.
 * Each load replaces Locations as a whole, and its setter raises PropertyChanged so that bound
 * views show the new list.
 */
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    public class LocationViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;


        private List<ItemLocation> locations = new List<ItemLocation>();
        private bool isBusy;
        private string title = string.Empty;
        private bool _isRefreshing;
        private ItemLocationAccess db = new ItemLocationAccess();
        private Command _refreshCommand;

        public LocationViewModel()
        {
            Locations = new List<ItemLocation>();
            _refreshCommand = new Command(RefreshList);
            // The load is queued, not awaited, so the constructor returns with the empty list set
            // above, and Locations is swapped in once the query finishes.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
           {
               this.Locations = await this.ExecuteLoadLocationsCommand();
           });

            Title = "Select Location";
            FormsMessenger messenger = new FormsMessenger();
            messenger.Subscribe<UpdateMessage>(this, DataUpdated);
        }

        void DataUpdated(object sender, UpdateMessage message)
        {
            if (message.Refresh)
            {
                RefreshList();
            }
        }

        async void RefreshList()
        {
            this.Locations = await this.ExecuteLoadLocationsCommand();
        }

        /// <summary>
        /// Reads every location from db synchronously and returns the result. If the read throws,
        /// the message is shown in an alert on the main page and an empty list is returned instead.
        /// IsBusy is true only while the read runs.
        /// </summary>
        async Task<List<ItemLocation>> ExecuteLoadLocationsCommand()
        {
            this.IsBusy = true;
            List<ItemLocation> ret = new List<ItemLocation>();
            try
            {
                ret = db.GetAllItemLocation();
            }
            catch (System.Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                this.IsBusy = false;
            }
            return ret;
        }

        public List<ItemLocation> Locations
        {
            get { return locations; }
            set
            {
                // List raises no change events of its own, so bound views update only when the
                // whole list is replaced through this setter.
                locations = value;
                this.OnPropertyChanged("Locations");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.OnPropertyChanged("IsBusy");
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
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                this.OnPropertyChanged("IsRefreshing");
            }
        }
        public Command RefreshCommand
        {
            get { return _refreshCommand; }
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
