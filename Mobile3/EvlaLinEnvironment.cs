namespace Mobile3
{
    /// <summary>
    /// Dev is 0, so it is the default for an uninitialised EvlaLinEnvironment.
    /// </summary>
    public enum EvlaLinEnvironment
    {
        Dev = 0,
        Prod = 1
    }
}
