/*
 * Sets its title to Home and adds nothing else.
 */
namespace RenlaLor.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "Home";
        }
    }
}
