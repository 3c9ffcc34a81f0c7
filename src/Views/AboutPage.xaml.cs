using RenlaLor.ViewModels;
using RenlaLor.Services;
using RenlaLor.Models;
using RenlaLor.Data;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite.Net;
using System.Net.Http;

namespace RenlaLor.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        ActivityIndicator ai;
        Label label;
        StackLayout sl;
        public AboutPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// This is async void because event handlers cannot return a Task. The busy message is
        /// removed once StartSync's task completes or fails; a failure is shown, not thrown.
        /// </summary>
        async void Snyc_Clicked(System.Object sender, System.EventArgs e)
        {
            showLoading(true);
            SyncService s = new SyncService();
            try
            {
                await s.StartSync();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Failed", ex.Message, "Ok");
            }
            showLoading(false);

        }

		/// <summary>
		/// Each busy call builds a new stack holding the message and spinner and keeps it in sl, so
		/// the later non-busy call can remove that same stack. A stack still shown from an earlier
		/// busy call is removed first.
		/// </summary>
		private void showLoading(bool busy)
		{
            try
            {
                if (busy)
                {
                    if (sl != null)
                        MainLayout.Children.Remove(sl);
                    ai = new ActivityIndicator
                    {

                        IsEnabled = busy,
                        IsRunning = busy,
                        IsVisible = busy,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,

                    };
                    label = new Label
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Text = "Server Synching...",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = 20,

                    };
                    ai.IsRunning = busy;
                    ai.IsEnabled = busy;

                    sl = new StackLayout
                    {
                        Children = { label, ai },
                    };
                    // It is added after the Grid, so the message appears below the about content.
                    MainLayout.Children.Add(sl);
                }

                else
                {
                    MainLayout.Children.Remove(sl);
                }
            }
            catch
            {

            }

		}

	}
}
