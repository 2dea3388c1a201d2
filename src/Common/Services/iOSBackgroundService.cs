/*
 * Start turns iOS background fetch on at the system minimum interval, and Stop turns it off
 * entirely.
 */
using UIKit;

namespace LANBERO.Mobile.Infrastructure.Common.Services;

public class iOSBackgroundService : IBackgroundService
{
    public void Start()
    {
        UIApplication.SharedApplication.SetMinimumBackgroundFetchInterval(UIApplication.BackgroundFetchIntervalMinimum);
    }

    public void Stop()
    {
        UIApplication.SharedApplication.SetMinimumBackgroundFetchInterval(UIApplication.BackgroundFetchIntervalNever);
    }
}
