namespace Mobile3.Viewer.View
{
    /// <summary>
    /// What a viewer page tells its renderer.
    /// </summary>
    public enum RendererEvents
    {
        ON_SCREEN_ONFOCUS
    }
}
