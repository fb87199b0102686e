/*
 * Holds the in-memory session shared through DependencyService: token, customer id, email and the
 * current service URLs.
 */
using Mobile3.Models;

namespace Mobile3.Services
{
    public class CachingService
    {
        public AuthToken AuthToken { get; set; }
        public int CustomerId { get; set; }
        public string Email { get; set; }
        public string MemberUrl { get; set; }
        public string AuthUrl { get; set; }
    }
}
