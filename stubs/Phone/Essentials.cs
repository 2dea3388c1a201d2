// Stand-in for the phone's device services behind MAUI Essentials, which throw on plain .NET:
// secure storage, connectivity, device and app info, the main thread and the dispatcher.
using System.Reflection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Devices;

namespace Phone;

internal sealed class PhoneSecureStorage : ISecureStorage
{
    /// <summary>
    /// Values are kept unencrypted in memory and lost when the process ends; MAUI's SecureStorage
    /// persists them encrypted in the platform's keystore.
    /// </summary>
    private readonly Dictionary<string, string> _values = [];

    public Task<string?> GetAsync(string key)
    {
        lock (_values)
        {
            return Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);
        }
    }

    public Task SetAsync(string key, string value)
    {
        lock (_values)
        {
            _values[key] = value;
        }

        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        lock (_values)
        {
            return _values.Remove(key);
        }
    }

    public void RemoveAll()
    {
        lock (_values)
        {
            _values.Clear();
        }
    }
}

internal sealed class PhoneConnectivity : IConnectivity
{
    private NetworkAccess _networkAccess = NetworkAccess.Internet;

    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        _networkAccess == NetworkAccess.Internet ? [ConnectionProfile.WiFi] : [];

    public NetworkAccess NetworkAccess
    {
        get => _networkAccess;
        set
        {
            _networkAccess = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
}

internal sealed class PhoneDeviceInfo : IDeviceInfo
{
    public string Model => "Headless";

    public string Manufacturer => "Stand-in";

    public string Name => "Headless phone";

    /// <summary>
    /// Fixed values for a virtual Android 14 phone; MAUI reports the actual device.
    /// </summary>
    public string VersionString => "14";

    public Version Version => new(14, 0);

    public DevicePlatform Platform => DevicePlatform.Android;

    public DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;

    public DeviceType DeviceType => DeviceType.Virtual;
}

/// <summary>The app's name is the title of the running Application's assembly.</summary>
internal sealed class PhoneAppInfo : IAppInfo
{
    private static Assembly AppAssembly => Microsoft.Maui.Controls.Application.Current?.GetType().Assembly ?? typeof(PhoneAppInfo).Assembly;

    public string PackageName => AppAssembly.GetName().Name!;

    public string Name => AppAssembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? PackageName;

    public string VersionString => Version.ToString();

    public Version Version => AppAssembly.GetName().Version!;

    public string BuildString => Version.Build.ToString();

    /// <summary>
    /// Always Light here; MAUI follows the system theme.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;

    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    /// <summary>
    /// Does nothing here; MAUI opens the app's settings page.
    /// </summary>
    public void ShowSettingsUI()
    {
    }
}

/// <summary>The headless phone has one thread of its own at a time: work is run where it is asked for.</summary>
internal sealed class PhoneDispatcher : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => false;

    public IDispatcher? GetForCurrentThread() => this;

    /// <summary>
    /// Runs the action inline on the caller's thread; MAUI's dispatcher queues it onto the UI
    /// thread.
    /// </summary>
    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => new PhoneTimer();

    private sealed class PhoneTimer : IDispatcherTimer
    {
        private Timer? _timer;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => _timer is not null;

        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ =>
            {
                if (!IsRepeating)
                {
                    Stop();
                }

                Tick?.Invoke(this, EventArgs.Empty);
            }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}

internal static class Essentials
{
    public static readonly PhoneSecureStorage SecureStorage = new();
    public static readonly PhoneConnectivity Connectivity = new();
    public static readonly PhoneDeviceInfo DeviceInfo = new();
    private static bool _installed;

    /// <summary>
    /// Hands the stand-ins to Essentials through its internal setters; once a process.
    /// </summary>
    public static void Install()
    {
        if (_installed)
        {
            return;
        }

        SetInternal(typeof(Microsoft.Maui.Storage.SecureStorage), "SetDefault", SecureStorage);
        SetInternal(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", Connectivity);
        SetInternal(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", DeviceInfo);
        SetInternal(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        // IsMainThread is always true, and BeginInvokeOnMainThread runs the action inline on the
        // calling thread.
        SetInternal(typeof(MainThread), "SetCustomImplementation", () => true, (Action<Action>)(action => action()));
        DispatcherProvider.SetCurrent(new PhoneDispatcher());
        _installed = true;
    }

    private static void SetInternal(Type type, string method, params object[] arguments) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, arguments);
}
