namespace LANBERO.Mobile.Infrastructure.Common.Services;

/// <summary>
/// This interface is used to facilitate dependency injection for LANBERO.Mobile.Platforms.{Platform}.Services.PlatformBackgroundService
/// </summary>
public interface IBackgroundService
{
    /// <summary>
    /// Starts the platform background work; Stop ends it.
    /// </summary>
    void Start();
    void Stop();
}
