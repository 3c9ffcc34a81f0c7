/*
 * Starts the app on the login page and hands that page this App instance. IsUserLoggedIn is a
 * static flag that any code can read or set.
 */
using RenlaLor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static bool IsUserLoggedIn { get; set; }

        public App()
        {
            InitializeComponent();
            MainPage = new LoginAppPage(this);
        }
    }
}
