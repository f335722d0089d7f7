/*
 * Same shape as ResponseDTO but a separate type; neither converts to the other.
 */
namespace MyApp.Models
{
    public class SecurityResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
