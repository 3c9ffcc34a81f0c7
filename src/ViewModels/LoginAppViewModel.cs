/*
 * Adds nothing to the base title and busy flag.
 */
namespace RenlaLor.ViewModels
{
    public class LoginAppViewModel : BaseViewModel
    {
    }
}
