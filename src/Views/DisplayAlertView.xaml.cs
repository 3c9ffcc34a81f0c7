/*
 * Shows an alert page with a title, a message, an OK button and an optional Cancel button. It
 * reports the choice through IsOK and PageClosedTask, which completes only after the page has been
 * popped.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using RenlaLor.Views;
using Xamarin.Forms.Xaml;
using ZXing.Client.Result;
using Xamarin.Forms.Internals;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisplayAlertView : ContentPage
    {
        public bool IsOK;
        public EventHandler CloseButtonEventHandler { get; set; }
        public Task PageClosedTask => tcs.Task;
        private TaskCompletionSource<bool> tcs { get; set; }
        public DisplayAlertView(string titleText, string cancelButtonText, string okButtonText, string alertMessage, bool showCancelButton = true)
        {
            InitializeComponent();
            // A fresh source per page means each alert's task completes with true for OK or false
            // for Cancel.
            tcs = new TaskCompletionSource<bool>();
            TitleLabel.Text = titleText;
            CancelButton.Text = cancelButtonText;
            OkButton.Text = okButtonText;
            MessageLabel.Text = alertMessage;
            // When Cancel is hidden, the buttons can only complete the task with true.
            CancelButton.IsVisible = showCancelButton;
        }
        private async void OnCancelButtonClickedAsync(object sender, EventArgs e)
        {
            IsOK = false;
            await Navigation.PopAsync();
            // The result is set after PopAsync, so code awaiting PageClosedTask resumes once the
            // page is off the navigation stack.
            tcs.SetResult(false);
        }
        private async void OnOKButtonClickedAsync(object sender, EventArgs e)
        {
            IsOK = true;
            await Navigation.PopAsync();
            tcs.SetResult(true);
        }
    }
}
