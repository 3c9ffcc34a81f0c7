/*
 * Base for the app's view models: a bindable title and busy flag whose changes are announced
 * through SetProperty.
 */
using RenlaLor.Helpers;
using RenlaLor.Services;

namespace RenlaLor.ViewModels
{
    public class BaseViewModel : ObservableObject
    {
        /// <summary>
        /// Static, so every view model shares one item store.
        /// </summary>
        static readonly ItemDataStore dataStore = new ItemDataStore();

        bool isBusy = false;
        string title = string.Empty;

        public ItemDataStore DataStore => dataStore;

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }
    }
}
