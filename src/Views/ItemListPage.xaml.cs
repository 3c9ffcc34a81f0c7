/*
 * Code-behind for a swipeable carousel page whose content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace RenlaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemListPage : CarouselPage
	{
        public ItemListPage ()
		{
			// Builds the XAML-declared child pages; must run before they are accessed.
			InitializeComponent ();
		}
        
	}
}
