/*
 * Carries a success flag, a message, and whether an item was found.
 */
namespace RenlaLor.Models
{
    public class ResponseMessage
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool IsItemFound { get; set; }
    }
}
