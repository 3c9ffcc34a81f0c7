// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerPage, which no registry serves. The camera
// is a device: this page shows the overlay texts and takes the code that the camera would
// read as typed text; "Scan" raises OnScanResult with it as a ZXing.Result.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        readonly Label topText = new Label();
        readonly Label bottomText = new Label();
        readonly Entry codeEntry = new Entry { Placeholder = "code" };

        public ZXingScannerPage()
        {
            Title = "Scan";
            var scanButton = new Button { Text = "Scan" };
            scanButton.Clicked += (sender, e) =>
            {
                if (IsScanning && !string.IsNullOrEmpty(codeEntry.Text))
                    OnScanResult?.Invoke(new Result(codeEntry.Text, null, null, BarcodeFormat.All_1D));
            };
            Content = new StackLayout { Children = { topText, codeEntry, scanButton, bottomText } };
        }

        public string DefaultOverlayTopText
        {
            get => topText.Text;
            set => topText.Text = value;
        }

        public string DefaultOverlayBottomText
        {
            get => bottomText.Text;
            set => bottomText.Text = value;
        }

        public bool IsScanning { get; set; } = true;

        /// <summary>A typed code needs no focusing.</summary>
        public void AutoFocus() { }
    }
}
