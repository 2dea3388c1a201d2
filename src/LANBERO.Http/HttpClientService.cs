/*
 * Sends JSON POST requests through named HttpClients from the factory and can turn the JSON answer
 * into an object. Both PostAsync overloads go through SendAsync, which serializes the body, copies
 * any extra headers and throws on a non-success status, so a caller gets either a successful
 * response or an exception. The serializer settings are built once in the constructor and used
 * both ways, so camel-case names and the converters apply to requests and answers alike. SendAsync
 * returns the response undisposed, and each overload's using releases it.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LANBERO.Http
{
    public interface IHttpClientService
    {
        /// <summary>
        /// Posts the body as JSON through the named client and reads the JSON answer.
        /// </summary>
        Task<TResponse> PostAsync<TResponse>(string clientName, string requestUri, object body, IDictionary<string, string>? headers = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Posts the body as JSON through the named client; the answer's body is not read.
        /// </summary>
        Task PostAsync(string clientName, string requestUri, object body, IDictionary<string, string>? headers = null, CancellationToken cancellationToken = default);
    }

    public class HttpClientService : IHttpClientService
    {
        private readonly IHttpClientFactory _clientFactory;
        private readonly ILogger<HttpClientService> _logger;
        private readonly JsonSerializerSettings _serializerSettings;

        public HttpClientService(IHttpClientFactory clientFactory, ILogger<HttpClientService> logger, IHttpClientServiceConverters converters, JsonConverter[] extraConverters)
        {
            _clientFactory = clientFactory;
            _logger = logger;
            // Concat(...).ToList() copies the injected converters, then the extra ones, when the
            // service is built; converters added to the injected list later are not used by this
            // instance.
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                Converters = converters.Converters.Concat(extraConverters).ToList()
            };
        }

        public async Task<TResponse> PostAsync<TResponse>(string clientName, string requestUri, object body, IDictionary<string, string>? headers = null, CancellationToken cancellationToken = default)
        {
            using var response = await SendAsync(clientName, requestUri, body, headers, cancellationToken);
            var json = await response.Content.ReadAsStringAsync(cancellationToken);
            // A JSON null answer deserializes to null; the ! only silences the nullable warning.
            return JsonConvert.DeserializeObject<TResponse>(json, _serializerSettings)!;
        }

        public async Task PostAsync(string clientName, string requestUri, object body, IDictionary<string, string>? headers = null, CancellationToken cancellationToken = default)
        {
            // Nothing is read: the await only lets SendAsync throw on a failing status, and the
            // using then disposes the response.
            using var response = await SendAsync(clientName, requestUri, body, headers, cancellationToken);
        }

        /// <summary>
        /// A non-success status is logged and thrown as HttpRequestException with that status.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(string clientName, string requestUri, object body, IDictionary<string, string>? headers, CancellationToken cancellationToken)
        {
            var client = _clientFactory.CreateClient(clientName);
            // The request is disposed when SendAsync returns; the response is not, because the
            // caller owns it.
            using var request = new HttpRequestMessage(HttpMethod.Post, requestUri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body, _serializerSettings), Encoding.UTF8, "application/json")
            };
            // A null headers argument means no extra headers.
            foreach (var header in headers ?? new Dictionary<string, string>())
            {
                // Values are added unchecked; a content header name such as Content-Type is
                // refused with false and silently dropped.
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            var response = await client.SendAsync(request, cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                // The error body is read before Dispose so that it can go into the log.
                var answer = await response.Content.ReadAsStringAsync(cancellationToken);
                _logger.LogError("POST {RequestUri} answered {StatusCode}: {Answer}", requestUri, (int)response.StatusCode, answer);
                response.Dispose();
                throw new HttpRequestException($"POST {requestUri} answered {(int)response.StatusCode}.", null, response.StatusCode);
            }

            return response;
        }
    }
}
