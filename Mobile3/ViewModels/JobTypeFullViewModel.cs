/*
 * Holds one job type entry returned by GetJobTypes, with its name, description, abbreviation and
 * urgency flag.
 */
namespace Mobile3.ViewModels
{
    public class JobTypeFullViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsUrgentJobsAllowed { get; set; }
        public string Abbreviation { get; set; }
    }
}
