namespace Mobile3.Upload.Model
{
    /// <summary>
    /// The platform's document picker; the picked file comes back with the "DocumentSelected"
    /// message.
    /// </summary>
    public interface IDocumentSelector
    {
        void SelectDocument();
    }
}
