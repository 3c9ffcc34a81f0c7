/*
 * Lets the user enter a quantity on a pushed page and hands it back to the awaiting caller. GetQty
 * pushes the page, then waits on the page's TaskCompletionSource, which only the OK handler
 * completes, once the view model's QuantityStr parses as a decimal. The plus and minus buttons
 * parse that text, step it by one and write it back, so the text stays the value that is returned.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenlaLor.ViewModels;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemCountPage : ContentPage
    {
        ItemCountViewModel viewModel;
        /// <summary>
        /// Each constructor makes a fresh source, so each page instance yields at most one result.
        /// </summary>
        private TaskCompletionSource<decimal> tcs { get; set; }
        public decimal Quantity;
        public Task PageClosedTask { get { return tcs.Task; } }
        public ItemCountPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ItemCountViewModel(null);
            tcs = new TaskCompletionSource<decimal>();
        }

        public ItemCountPage(ItemCountViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
            tcs = new TaskCompletionSource<decimal>();
        }

        /// <summary>
        /// Pushes the page and returns the counted value once Save closes it.
        /// </summary>
        public static async Task<decimal> GetQty(INavigation navigation, ItemCountViewModel viewModel)
        {
            var page = new ItemCountPage(viewModel);
            await navigation.PushAsync(page);
            return await page.tcs.Task;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public async Task PopAwaitableAsync()
        {
        }

        async void BtnAdd_ClickedAsync(object sender, EventArgs e)
        {
            // A failed parse sets Quantity to 0, so text "abc" becomes "1" after one press.
            decimal.TryParse(viewModel.QuantityStr, out Quantity);
            viewModel.Quantity = Quantity;
            viewModel.Quantity += 1;
            Quantity += 1;
            viewModel.QuantityStr = viewModel.Quantity.ToString();
        }

        async void BtnMinus_ClickedAsync(object sender, EventArgs e)
        {
            // There is no lower bound: "0" becomes "-1".
            decimal.TryParse(viewModel.QuantityStr, out Quantity);
            viewModel.Quantity = Quantity;
            viewModel.Quantity -= 1;
            Quantity -= 1;
            viewModel.QuantityStr = viewModel.Quantity.ToString();
        }

        async void BtnOK_ClickedAsync(object sender, EventArgs e)
        {
            ValidationLabel.Text = "";
            // Unparsable text leaves the page open and the caller's task pending until a valid
            // value is saved.
            if (decimal.TryParse(viewModel.QuantityStr, out Quantity))
            {
                // The result is set only after the pop completes, so the caller resumes with the
                // page already gone.
                await Navigation.PopAsync();
                tcs.SetResult(Quantity);
            }
            else
            {
                ValidationLabel.Text = "Value must be numeric!";
            }
        }
    }
}
