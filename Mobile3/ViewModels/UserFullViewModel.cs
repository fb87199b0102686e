/*
 * Holds the user details nested in CustomerFullViewModel as its User property. LockedDateTime
 * stays null when the reply carries no value, and all string fields stay null when missing.
 */
namespace Mobile3.ViewModels
{
    public class UserFullViewModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string EmailAddress { get; set; }
        public System.DateTime? LockedDateTime { get; set; }
    }
}
