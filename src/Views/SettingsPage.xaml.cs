/*
 * Hands this page's Navigation to the view model before binding.
 */
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            var viewModel = new SettingsViewModel();
            viewModel.navigation = Navigation;
            BindingContext = viewModel;
        }
    }
}
