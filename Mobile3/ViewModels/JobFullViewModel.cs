/*
 * Holds a job record received in the member API's active and completed job lists, carrying ids,
 * status, lengths, proofing positions and timestamps. No logic lives here; Newtonsoft.Json fills
 * the properties by name, nullable ids and times accept JSON null, and any field missing from the
 * reply stays 0, false or null.
 */
using System;

namespace Mobile3.ViewModels
{
    public class JobFullViewModel
    {
        public int Id { get; set; }
        public int JobTypeId { get; set; }
        public int CustomerId { get; set; }
        public JobStatus JobStatus { get; set; }
        public bool IsPartialJob { get; set; }
        public bool NeedsProofing { get; set; }
        public string JobIdentifier { get; set; }
        public string CustomFilename { get; set; }
        public int JobLengthInSecs { get; set; }
        public int JobLengthInPages { get; set; }
        public bool IsUrgent { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string SourceFileUrl { get; set; }
        public bool ProofingRequired { get; set; }
        public int LastAudioPositionTypedInSecs { get; set; }
        public int LastAudioPositionProofedInSecs { get; set; }
        public int MaxAudioPositionNeedingProofInSecs { get; set; }
        public int? AssignedTypistId { get; set; }
        public string AssignedTypistName { get; set; }
        public DateTime? MaturityDateTime { get; set; }
        public int? GroupId { get; set; }
        public int? TemplateId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        /// <summary>
        /// These URLs are plain strings; GetFileDownloadStreamForDocumentAsync fetches a job's
        /// document through the API by job id instead.
        /// </summary>
        public string JobDocumentUrl { get; set; }
        public JobSource JobSource { get; set; }
        public int BillingId { get; set; }
        public bool NoAudio { get; set; }
        public JobWordFormat? JobWordFormat { get; set; }
        public DateTime? AssignedDateTime { get; set; }
        public DateTime? CompletedDateTime { get; set; }
        public DateTime? TypistSubmittedDateTime { get; set; }
        public string SourceFileName { get; set; }
        public int? TypistId { get; set; }
        public int? ProofreaderId { get; set; }
        public int GrossWords { get; set; }
    }
}
