/*
 * On Android, schedules a WorkManager job that calls TokenService.GetTokenAsync every 15 minutes,
 * and cancels that job by the same unique name.
 */
using AndroidX.Work;
using Android.Content;
using Java.Util.Concurrent;
namespace LANBERO.Mobile.Infrastructure.Common.Services;

public class AndroidBackgroundService : IBackgroundService
{
    public void Start()
    {
        PeriodicWorkRequest workRequest = PeriodicWorkRequest.Builder.From<TokenRefreshWorker>(15, TimeUnit.Minutes)
            .Build();

        // The Keep policy leaves an already scheduled job in place, so calling Start again does
        // not reset its timer.
        WorkManager.GetInstance(global::Android.App.Application.Context)
            .EnqueueUniquePeriodicWork("TokenRefresh", ExistingPeriodicWorkPolicy.Keep, workRequest);
          
    }

    public void Stop()
    {
        WorkManager.GetInstance(global::Android.App.Application.Context).CancelUniqueWork("TokenRefresh");
    }
}
public class TokenRefreshWorker : Worker
{
    public TokenRefreshWorker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }

    public override Result DoWork()
    {
        // Blocks the worker thread until GetTokenAsync finishes, then reports success whatever
        // token was returned.
        RefreshTokenAsync().Wait();
        return Result.InvokeSuccess();
    }

    private async Task RefreshTokenAsync()
    {
        // GetTokenAsync refreshes an expired token and stores the new one.
        await AppInit.ServiceProvider.GetRequiredService<TokenService>().GetTokenAsync();
    }
}
