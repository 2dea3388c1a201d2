/*
 * Refreshes the access token during an iOS background fetch by reading the stored refresh token
 * from secure storage and passing it to the resolved token service. The result goes back through
 * the system completion handler. The work runs on a thread-pool task, so the method returns before
 * the refresh finishes.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using LANBERO.Mobile.Infrastructure.Common.Services;
using UIKit;

namespace LANBERO.Mobile.Infrastructure;

public class AppDelegateFunctions
{
    public static void RegisterTokenRefresh(
        UIApplication application,
        Action<UIBackgroundFetchResult> completionHandler,
        IServiceProvider serviceProvider)
    {
        Task.Run(async () =>
        {
            try
            {
                var tokenService = serviceProvider.GetService<TokenService>(); // Service containing the RefreshAccessTokenAsync method
                var refreshToken = await SecureStorage.GetAsync("RefreshToken");

                if (!string.IsNullOrEmpty(refreshToken))
                {
                    await tokenService.RefreshAccessTokenAsync(refreshToken);
                    completionHandler(UIBackgroundFetchResult.NewData); // New data fetched successfully
                }
                else
                {
                    completionHandler(UIBackgroundFetchResult.NoData); // No data require fetching, no token
                }
            }
            catch
            {
                completionHandler(UIBackgroundFetchResult.Failed); // Background api request failed due to some error
            }
        });
    }
}
