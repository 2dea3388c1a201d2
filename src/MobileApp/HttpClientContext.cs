using LANBERO.Mobile.Infrastructure.Common.Interfaces;

namespace LANBERO.Mobile.App;

/// <summary>
/// The API's address comes from the setting LANBERO_API_URL (an environment variable).
/// </summary>
public class HttpClientContext : IHttpClientContext
{
    private readonly string _baseUrl = Environment.GetEnvironmentVariable("LANBERO_API_URL") ?? "http://localhost:5080/";

    public string GetAndroidBaseUrl => _baseUrl;

    public string GetIOSBaseUrl => _baseUrl;
}
