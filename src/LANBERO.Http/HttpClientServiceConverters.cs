using Newtonsoft.Json;

namespace LANBERO.Http
{
    /// <summary>
    /// The converters that every request of HttpClientService uses.
    /// </summary>
    public interface IHttpClientServiceConverters
    {
        IList<JsonConverter> Converters { get; }
    }

    public class HttpClientServiceConverters : IHttpClientServiceConverters
    {
        public IList<JsonConverter> Converters { get; } = new List<JsonConverter>();
    }
}
