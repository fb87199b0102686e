using System.Net.Http.Headers;

namespace RalviVik.Services.Http
{
    /// <summary>
    /// A response's content, read as T, with the content's headers.
    /// </summary>
    public class DeserializedHttpResponse<T>
    {
        public T Content { get; set; }
        public HttpContentHeaders ContentHeaders { get; set; }
    }
}
