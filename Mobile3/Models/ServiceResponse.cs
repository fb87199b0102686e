/*
 * Holds a service reply as a numeric result, a message and a string payload.
 */
namespace Mobile3.Models
{
    public class ServiceResponse
    {
        public int Result { get; set; }
        public string Message { get; set; }
        public string Payload { get; set; }
    }
}
