/*
 * Holds a customer's permission flags, fetched by GetPermission and also nested in
 * CustomerFullViewModel. Each of the seven features has an Enabled and an Allowed flag, and both
 * are plain booleans that are false when the reply omits them.
 */
namespace Mobile3.ViewModels
{
    public class PermissionFullViewModel
    {
        public bool IsApiIntegrationEnabled { get; set; }
        public bool IsApiIntegrationAllowed { get; set; }
        public bool IsUrgentJobsEnabled { get; set; }
        public bool IsUrgentJobsAllowed { get; set; }
        public bool IsAudioEmailEnabled { get; set; }
        public bool IsAudioEmailAllowed { get; set; }
        public bool IsCallRecordEnabled { get; set; }
        public bool IsCallRecordAllowed { get; set; }
        public bool IsJobInstructionsEnabled { get; set; }
        public bool IsJobInstructionsAllowed { get; set; }
        public bool IsTemplatesEnabled { get; set; }
        public bool IsTemplatesAllowed { get; set; }
        public bool IsRequireReferenceNumberEnabled { get; set; }
        public bool IsRequireReferenceNumberAllowed { get; set; }
    }
}
