/*
 * Holds a template entry returned by GetTemplates, with file name, file URL, creation time and
 * optional customer and group ids.
 */
using System;

namespace Mobile3.ViewModels
{
    public class TemplateFullViewModel
    {
        public string Description { get; set; }
        public string FileName { get; set; }
        public string FileUrl { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int Id { get; set; }
        public int? CustomerId { get; set; }
        public int? GroupId { get; set; }
    }
}
