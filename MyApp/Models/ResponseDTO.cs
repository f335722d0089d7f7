/*
 * Pairs a success flag with a message; these default to false and null.
 */
namespace MyApp.Models
{
    public class ResponseDTO
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
