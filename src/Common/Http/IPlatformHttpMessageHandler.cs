namespace LANBERO.Mobile.Infrastructure.Common.Http;
/// <summary>
/// This interface is used to facilitate dependency injection for PlatformHttpMessageHandler
/// </summary>
public interface IPlatformHttpMessageHandler
{
    /// <summary>
    /// Returns the platform-specific handler that HttpClient instances are built on.
    /// </summary>
    HttpMessageHandler GetHttpMessageHandler();
}
