// Stand-in for the Android API (Mono.Android and AndroidX.Work) that the library's Android files call:
// AndroidHttpMessageHandler, FormHandler, KeyboardHelper and AndroidBackgroundService. Only the
// members they use, doing that work on plain .NET.
using Microsoft.Maui.ApplicationModel;

namespace Xamarin.Android.Net
{
    /// <summary>Android's native HTTP handler; here .NET's own handler does the real requests.</summary>
    public class AndroidMessageHandler : HttpClientHandler
    {
    }
}

namespace Android.Graphics
{
    public readonly record struct Color(int Argb)
    {
        public static Color Transparent => new(0);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class ColorDrawable(Android.Graphics.Color color) : Drawable
    {
        public Android.Graphics.Color Color { get; } = color;
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        private ColorStateList(Android.Graphics.Color color) => DefaultColor = color;

        public Android.Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new(color);
    }
}

namespace Android.Views
{
    using Android.Content.Res;
    using Android.Graphics.Drawables;

    public class View
    {
        public Drawable? Background { get; set; }

        public ColorStateList? BackgroundTintList { get; set; }

        public object WindowToken { get; } = new();

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new ColorDrawable(color);
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Forced = 2
    }

    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>The soft keyboard: it keeps whether it is shown.</summary>
    public class InputMethodManager
    {
        public bool IsAcceptingText { get; private set; }

        /// <summary>
        /// Here the flag just flips on each call; on Android, IsAcceptingText reports whether the
        /// focused view takes text input, not the toggle state.
        /// </summary>
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsAcceptingText = !IsAcceptingText;

        public bool HideSoftInputFromWindow(object? windowToken, HideSoftInputFlags flags)
        {
            var wasShown = IsAcceptingText;
            IsAcceptingText = false;
            return wasShown;
        }
    }
}

namespace Android.Content
{
    using Android.Views.InputMethods;

    public class Context
    {
        public const string InputMethodService = "input_method";

        private static readonly InputMethodManager Keyboard = new();

        /// <summary>
        /// Only the keyboard service exists here, and any other name gives null; on Android, names
        /// such as the connectivity or window service return their services.
        /// </summary>
        public object? GetSystemService(string name) => name == InputMethodService ? Keyboard : null;
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        public Android.Views.View? CurrentFocus { get; set; }
    }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>Adds Android's Platform.CurrentActivity to MAUI's (memberless on plain .NET) Platform class.</summary>
    public static class AndroidPlatform
    {
        private static readonly Android.App.Activity Activity = new();

        extension(Platform)
        {
            // Always the same fixed Activity, never null, whereas MAUI's CurrentActivity is null
            // while no activity is running.
            public static Android.App.Activity CurrentActivity => Activity;
        }
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color color) => new(color.ToInt());
    }
}

namespace Java.Util.Concurrent
{
    public sealed class TimeUnit
    {
        private TimeUnit(TimeSpan unit) => Unit = unit;

        public static TimeUnit Minutes { get; } = new(TimeSpan.FromMinutes(1));

        internal TimeSpan Unit { get; }
    }
}

namespace AndroidX.Work
{
    using Android.Content;
    using Java.Util.Concurrent;

    public class WorkerParameters
    {
    }

    public abstract class Worker
    {
        /// <summary>
        /// The context and parameters are ignored here; AndroidX's Worker keeps them and exposes
        /// the application context.
        /// </summary>
        protected Worker(Context context, WorkerParameters workerParams)
        {
        }

        public abstract Result DoWork();

        public abstract class Result
        {
            public static Result InvokeSuccess() => new Success();

            private sealed class Success : Result
            {
            }
        }
    }

    public sealed class PeriodicWorkRequest
    {
        private PeriodicWorkRequest(Type workerType, TimeSpan interval)
        {
            WorkerType = workerType;
            Interval = interval;
        }

        internal Type WorkerType { get; }

        internal TimeSpan Interval { get; }

        public sealed class Builder
        {
            private readonly Type _workerType;
            private readonly TimeSpan _interval;

            private Builder(Type workerType, TimeSpan interval)
            {
                _workerType = workerType;
                _interval = interval;
            }

            /// <summary>
            /// No minimum applies here; AndroidX raises any periodic interval below 15 minutes to
            /// 15 minutes.
            /// </summary>
            public static Builder From<T>(long repeatInterval, TimeUnit unit) where T : Worker =>
                new(typeof(T), unit.Unit * repeatInterval);

            public PeriodicWorkRequest Build() => new(_workerType, _interval);
        }
    }

    public enum ExistingPeriodicWorkPolicy
    {
        Keep
    }

    /// <summary>Keeps unique periodic work by name and runs its worker once each interval.</summary>
    public sealed class WorkManager
    {
        private static readonly Dictionary<Context, WorkManager> Instances = [];
        private readonly Dictionary<string, Timer> _work = [];
        private readonly Context _context;

        private WorkManager(Context context) => _context = context;

        public static WorkManager GetInstance(Context context)
        {
            lock (Instances)
            {
                if (!Instances.TryGetValue(context, out var workManager))
                {
                    Instances[context] = workManager = new WorkManager(context);
                }

                return workManager;
            }
        }

        public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
        {
            lock (_work)
            {
                if (_work.ContainsKey(uniqueWorkName) && policy == ExistingPeriodicWorkPolicy.Keep)
                {
                    return;
                }

                CancelUniqueWork(uniqueWorkName);
                // An in-process timer that first fires after one interval and is lost when the
                // process ends; Android's WorkManager persists work across restarts.
                _work[uniqueWorkName] = new Timer(_ => Run(request.WorkerType), null, request.Interval, request.Interval);
            }
        }

        public void CancelUniqueWork(string uniqueWorkName)
        {
            lock (_work)
            {
                if (_work.Remove(uniqueWorkName, out var timer))
                {
                    timer.Dispose();
                }
            }
        }

        /// <summary>
        /// The returned Result is discarded, so a failure or retry result has no effect, unlike in
        /// WorkManager.
        /// </summary>
        private void Run(Type workerType) => ((Worker)Activator.CreateInstance(workerType, _context, new WorkerParameters())!).DoWork();
    }
}
