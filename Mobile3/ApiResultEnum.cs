namespace Mobile3
{
    /// <summary>
    /// The values of ServiceResponse.Result.
    /// </summary>
    public enum ApiResultEnum
    {
        Error = 0,
        Success = 1
    }
}
