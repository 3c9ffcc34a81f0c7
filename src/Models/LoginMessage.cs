/*
 * Carries a success flag and a message text, with no behaviour.
 */
namespace RenlaLor.Models
{
    public class LoginMessage
    {
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
