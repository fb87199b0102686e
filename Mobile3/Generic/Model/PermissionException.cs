using System;

namespace Mobile3.Generic.Model
{
    /// <summary>
    /// A permission the user did not grant.
    /// </summary>
    public class PermissionException : Exception
    {
        public PermissionException(string message) : base(message)
        {
        }
    }
}
