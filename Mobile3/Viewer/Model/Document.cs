namespace Mobile3.Viewer.Model
{
    /// <summary>
    /// A completed job's document: Id is the job's id, TargetId the customer's.
    /// </summary>
    public class Document
    {
        public int Id { get; set; }
        public string TargetId { get; set; }
    }
}
