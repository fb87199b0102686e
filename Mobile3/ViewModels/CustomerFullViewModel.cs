/*
 * Holds a customer record returned by the member API's lookup by email and deserialized by
 * Newtonsoft.Json, with nested user details and permission flags. Nullable properties accept JSON
 * null, and fields absent from the reply keep their defaults, 0 or false.
 */
using System;

namespace Mobile3.ViewModels
{
    public class CustomerFullViewModel
    {
        public int Id { get; set; }
        public int? GroupId { get; set; }
        public bool IsGroupManager { get; set; }
        public UserFullViewModel User { get; set; }
        public DateTime? DeletedDateTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Company { get; set; }
        public string Title { get; set; }
        public decimal SpendingCap { get; set; }
        public decimal Credits { get; set; }
        public int? PreferenceId { get; set; }
        public int? PermissionId { get; set; }
        public int? AdminSettingId { get; set; }
        public int? JobTypeSettingId { get; set; }
        public int? BillingId { get; set; }
        public int ProofingFrequency { get; set; }
        public string LegacyAccountNumber { get; set; }
        public string Pin { get; set; }
        public Industry Industry { get; set; }
        public PermissionFullViewModel Permission { get; set; }
    }
}
