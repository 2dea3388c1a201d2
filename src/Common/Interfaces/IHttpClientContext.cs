namespace LANBERO.Mobile.Infrastructure.Common.Interfaces;

/// <summary>
/// This interface is used to facilitate dependency injection for HttpClient
/// Implementation of this interface returns base url to be used by <see cref="HttpClient"/>
/// </summary>
/// <remarks>This implementation is platform specific</remarks>
public interface IHttpClientContext
{
    /// <summary>
    /// This method returns base url of server to be used by <see cref="HttpClient"/> for android platform
    /// </summary>
    string GetAndroidBaseUrl { get; }

    /// <summary>
    /// This method returns base url of server to be used by <see cref="HttpClient"/> for ios platform
    /// </summary>
    string GetIOSBaseUrl { get; }

}
