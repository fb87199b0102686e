/*
 * Holds a token string together with the time it expires.
 */
using System;

namespace Mobile3.Models
{
    public class AuthToken
    {
        public string Token { get; set; }
        public DateTime ExpirationDateTime { get; set; }
    }
}
