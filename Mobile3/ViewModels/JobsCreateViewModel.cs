/*
 * Forms the request body that CreateJob posts as JSON, listing uploaded files by the
 * FileUploadMetadata that UploadFileToAzure returns.
 */
using Mobile3.Models;
using System.Collections.Generic;

namespace Mobile3.ViewModels
{
    public class JobsCreateViewModel
    {
        /// <summary>
        /// The list starts empty, so callers can add uploads without a null check, and it
        /// serializes as [] when none are added.
        /// </summary>
        public JobsCreateViewModel()
        {
            FileUploadMetadatas = new List<FileUploadMetadata>();
        }

        public int JobTypeId { get; set; }
        public string CustomFilename { get; set; }
        public bool IsUrgent { get; set; }
        public string JobInstruction { get; set; }
        public int? TemplateId { get; set; }
        public JobSource JobSource { get; set; }
        public string MobileVersion { get; set; }
        public string IpAddress { get; set; }
        public string ReferenceNumber { get; set; }

        public List<FileUploadMetadata> FileUploadMetadatas { get; set; }
    }
}
