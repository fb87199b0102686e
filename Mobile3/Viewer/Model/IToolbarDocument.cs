namespace Mobile3.Viewer.Model
{
    /// <summary>
    /// The native toolbar of a document viewer page, which the page asks to follow its state.
    /// </summary>
    public interface IToolbarDocument
    {
        void updateButtonsState(bool stampChanged = false);
    }
}
