/*
 * Shows a login form that fills in the saved username and, when auto-login is on, the decrypted
 * saved password, then checks the credentials through SyncService.LoginCloud. While that call
 * runs, showLoading adds a container with a label and a spinner to MainLayout and removes it
 * afterward; the fields ai, label and sl hold that container between the two calls. On success the
 * username, the auto-login flag and an optional encrypted password go to GlobalSettings, and the
 * application's main page becomes the main menu. On failure auto-login is cleared and an alert
 * shows the returned message.
 */
using System;

using Xamarin.Forms;

namespace RenlaLor.Views
{
	public partial class LoginAppPage : ContentPage
	{
		Xamarin.Forms.Application Current;
        RenlaLor.ViewModels.LoginAppViewModel viewModel;
		
		ActivityIndicator ai;
		Label label;
		StackLayout sl;

		/// <summary>
		/// app is kept in Current and used to replace MainPage after a successful login, so that
		/// step needs a non-null app.
		/// </summary>
		public LoginAppPage(Xamarin.Forms.Application app = null )
		{
			Current = app;
			InitializeComponent();
			
			this.BindingContext = viewModel = new RenlaLor.ViewModels.LoginAppViewModel();
            usernameEntry.Text = RenlaLor.Helpers.GlobalSettings.Username;
            // Any exception while decrypting the stored password is swallowed, and the password
            // field is then not filled in.
            try
            {
                if (RenlaLor.Helpers.GlobalSettings.AutoLogin == true)
                {
                    passwordEntry.Text = RenlaLor.Helpers.Crypto.PreDecrypt( RenlaLor.Helpers.GlobalSettings.Password,true );
                }
            }
            catch
            {

            }
            // Overwrites the server host setting on every construction, before any login call is
            // made.
            RenlaLor.Helpers.GlobalSettings.ServerHost = "https://demo-server.example";
            autoLogin.IsToggled = RenlaLor.Helpers.GlobalSettings.AutoLogin;
		}

		private async void OnSignUpButtonClicked(object sender, EventArgs e)
		{
		}

		private async  void OnLoginButtonClicked(object sender, EventArgs e)
		{
            // The loading container is added before the await and removed after it, so it stays
            // visible for the whole cloud check.
            showLoading(true);
            var ok = await Services.SyncService.LoginCloud(usernameEntry.Text , passwordEntry.Text);
            showLoading(false);

            if (ok.Success == true)
            {
                RenlaLor.Helpers.GlobalSettings.Username = usernameEntry.Text;
                // This runs only after a successful cloud check. The password is stored encrypted
                // for auto-login only; without it no password is kept.
                RenlaLor.Helpers.GlobalSettings.Password = this.autoLogin.IsToggled ? RenlaLor.Helpers.Crypto.PreEncrypt(passwordEntry.Text,true) : string.Empty;
                if (this.autoLogin.IsToggled == true)
                {
                    RenlaLor.Helpers.GlobalSettings.AutoLogin = true;
                }
                else
                {
                    RenlaLor.Helpers.GlobalSettings.AutoLogin = false;
                }
                App.IsUserLoggedIn = true;
                Current.MainPage = new MainMenuPage(Current) { Title = "Main Page" };
            }
            else
            {
                // A failed login also turns off auto-login, and the password field is cleared only
                // after the alert is dismissed.
                autoLogin.IsToggled = false;
                RenlaLor.Helpers.GlobalSettings.AutoLogin = false;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ok.Message, "Ok");
                passwordEntry.Text = string.Empty;
            }
		}

		private void showLoading(bool busy)
		{
			try
			{
				if (busy == true)
				{
					// A container still shown from an earlier call goes first, so only one stays.
					if (sl != null)
						MainLayout.Children.Remove(sl);
					// ai and label are built anew on each busy call rather than reused.
					ai = new ActivityIndicator
					{
						IsEnabled = busy,
						IsRunning = busy,
						IsVisible = busy,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.CenterAndExpand
					};

					label = new Label
					{
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "Logging In...",
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						FontSize = 20
					};
					ai.IsRunning = busy;
					ai.IsEnabled = busy;
					sl = new StackLayout();
					sl.Children.Add(label);
					sl.Children.Add(ai);
					MainLayout.Children.Add(sl);
				}
				else
				{
					// Removes the container built when busy was true.
					MainLayout.Children.Remove(sl);
				}
			}
			catch
			{

			}
           
		}

		private async void autoLogin_Toggeld(object sender, ToggledEventArgs e)
		{
			// e.Value is the switch's new state, and it is saved right away, even if no login
			// follows.
			if (e.Value == true)
			{
				RenlaLor.Helpers.GlobalSettings.AutoLogin = true;
			}
			else
			{
				RenlaLor.Helpers.GlobalSettings.AutoLogin = false;
			}

		}
	}
}
