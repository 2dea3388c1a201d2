/*
 * Holds app-wide startup state: a service provider captured by Initialize, optional landing and
 * home page overrides, and helpers that choose the first page depending on whether an auth marker
 * exists in Storage. A user counts as signed in only when that stored marker is non-blank. SignOut
 * removes the marker and the token, then checks the marker again. SetupAppErrorHandling hooks
 * three process-level exception events to handlers that write the message to the console.
 * SetLandingPage and SetHomePage must run before GetLandingPage or OnLoadPage for their pages to
 * be used.
 */
using System.Text.Json;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.DependencyInjection;
using LANBERO.Mobile.Infrastructure.Common.Constants;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Views.Identity;
using LANBERO.Shared.Utility;

namespace LANBERO.Mobile.Infrastructure
{
    public static class AppInit
    {
        /// <summary>
        /// Set by SetLandingPage; while null, GetLandingPage falls back to a LoginPage from the
        /// container.
        /// </summary>
        private static Page _landingPage;
        private static Page _homePage;

        /// <summary>
        /// Stays null until Initialize runs.
        /// </summary>
        public static IServiceProvider ServiceProvider { get; private set; }

        public static void Initialize(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Each call adds another subscription, so calling this twice makes every handler run twice
        /// per exception.
        /// </summary>
        public static void SetupAppErrorHandling(this Microsoft.Maui.Controls.Application app)
        {
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        public static async Task<bool> IsAuthenticated()
        {
            // A missing or whitespace-only value counts as signed out.
            return !string.IsNullOrWhiteSpace(await Storage.Get(AppUserConstants.AUTH_SET_KEY));
        }

        public static async Task<bool> SignOut()
        {
            Storage.Delete(AppUserConstants.AUTH_SET_KEY);

            Storage.RemoveToken();
            // Returns true when the marker no longer reads as set after both removals.
            return !await IsAuthenticated();
        }

        public static async Task<string> GetUserName()
        {
            // Reads the "unique_name" claim from the token that Storage.GetToken returns.
            return DecodeTokenUtility.GetClaimValue(await Storage.GetToken(), "unique_name");
        }

        public static async Task<Page> OnLoadPage(IServiceProvider serviceProvider, Func<Page> authCallBack = null)
        {
            if (await IsAuthenticated())
            {
                // Priority is the callback's page, then the page from SetHomePage, then a HomePage
                // from the container; a callback that returns null falls through to the next.
                return authCallBack?.Invoke() ?? _homePage ?? serviceProvider.GetService<HomePage>();
            }

            // Signed-out users get OnBoardingPage whatever _landingPage holds.
            return serviceProvider.GetService<OnBoardingPage>();
        }

        public static void SetLandingPage(Page page)
        {
            _landingPage = page;
        }

        public static void SetHomePage(Page page)
        {
            _homePage = page;
        }

        public static Page GetLandingPage(IServiceProvider serviceProvider)
        {
            // The final ContentPage keeps the result non-null when LoginPage cannot be resolved.
            return _landingPage ?? serviceProvider.GetService<LoginPage>() ?? new ContentPage();
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            LogException(e.Exception);
            ShowErrorMessage("An unexpected error occurred. Please try again later.");
            // Marks the exception as observed so the runtime no longer treats it as unobserved.
            e.SetObserved();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is not always an Exception; in that case the as-cast yields null and
            // LogException returns early.
            LogException(e.ExceptionObject as Exception);
            ShowErrorMessage("An unexpected error occurred. Please try again later. Unhandled");
        }

        /// <summary>
        /// FirstChanceException is raised for every thrown exception before any catch block runs,
        /// so this also logs exceptions that the code goes on to handle.
        /// </summary>
        private static void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            Console.WriteLine("***** Handling Unhandled Exception *****: " + e.Exception.Message);
            LogException(e.Exception);
            ShowErrorMessage("An unexpected error occurred. Please try again later. First Chance");
        }

        private static void LogException(Exception exception)
        {
            // Covers the null that the as-cast in the unhandled-exception handler can produce.
            if(exception is null)
            {
                return;
            }

            Console.WriteLine(exception.Message);
        }

        private static void ShowErrorMessage(string message)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                return;
            });
        }
    }
}
