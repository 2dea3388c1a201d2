// Stand-in for the phone and MAUI's platform layer: it builds the app, gives the Application, its
// window and each root page a headless handler, shows alerts and the page as text, and taps and types
// as a person would.
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;

namespace Phone;

public sealed class HeadlessPhone
{
    private static readonly MethodInfo SendTapped =
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;

    private readonly MauiContext _context;
    private readonly Window _window;
    private TextWriter _output;

    private HeadlessPhone(MauiApp mauiApp, TextWriter output)
    {
        _output = output;
        _context = new MauiContext(new PhoneServices(mauiApp.Services, ShowAlert));
        var application = (Microsoft.Maui.Controls.Application)mauiApp.Services.GetRequiredService<IApplication>();
        application.Handler = new HeadlessElementHandler(_context);
        _window = (Window)((IApplication)application).CreateWindow(new ActivationState(_context));
        _window.Handler = new HeadlessElementHandler(_context);
        _window.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Window.Page))
            {
                GiveHandler(_window.Page);
            }
        };
        GiveHandler(_window.Page);
        ((IWindow)_window).Created();
    }

    /// <summary>The alerts shown so far, each as "title: message".</summary>
    public List<string> Alerts { get; } = [];

    /// <summary>The page on screen: the top of the window's navigation stack.</summary>
    public Page Page => _window.Page is NavigationPage navigationPage ? navigationPage.CurrentPage : _window.Page!;

    public static NetworkAccess NetworkAccess
    {
        get => Essentials.Connectivity.NetworkAccess;
        set => Essentials.Connectivity.NetworkAccess = value;
    }

    public static DeviceIdiom Idiom
    {
        get => Essentials.DeviceInfo.Idiom;
        set => Essentials.DeviceInfo.Idiom = value;
    }

    /// <summary>
    /// Installs the phone's device services (once a process; its storage lasts as long), so that
    /// anything may use them before an app starts.
    /// </summary>
    public static void Install() => Essentials.Install();

    /// <summary>Builds the app and runs it up to its first page.</summary>
    public static HeadlessPhone Start(Func<MauiApp> createApp, TextWriter? output = null)
    {
        Install();
        return new HeadlessPhone(createApp(), output ?? Console.Out);
    }

    /// <summary>
    /// Taps what shows the text: a button, an image button by its image file, or the nearest element
    /// with a tap gesture around a label showing it. An async command is awaited to its end.
    /// </summary>
    public async Task Tap(string text)
    {
        var visible = Visible(Page).ToList();
        VisualElement tapped;
        ICommand? command;
        if (visible.OfType<Button>().FirstOrDefault(b => b.Text == text) is { } button)
        {
            ((IButton)button).Clicked();
            (tapped, command) = (button, button.Command);
        }
        else if (visible.OfType<ImageButton>().FirstOrDefault(b => (b.Source as FileImageSource)?.File == text) is { } imageButton)
        {
            ((IButton)imageButton).Clicked();
            (tapped, command) = (imageButton, imageButton.Command);
        }
        else
        {
            var label = visible.OfType<Label>().FirstOrDefault(l => l.Text == text || l.FormattedText?.Spans.Any(s => s.Text == text) == true)
                ?? throw new InvalidOperationException($"Nothing on {Page.GetType().Name} shows \"{text}\".");
            Element? element = label;
            while (element is not null && (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().Any() != true)
            {
                element = element.Parent;
            }

            var view = element as View ?? throw new InvalidOperationException($"\"{text}\" cannot be tapped.");
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().First();
            SendTapped.Invoke(tap, [view, null]);
            (tapped, command) = (view, tap.Command);
        }

        if (command is IAsyncRelayCommand { ExecutionTask: { } running })
        {
            await running;
            // The command enables its button again from its own continuation, which may come later.
            for (var wait = 0; !tapped.IsEnabled && wait < 100; wait++)
            {
                await Task.Delay(10);
            }
        }
    }

    /// <summary>Types into the entry named so (for a control holding an entry, its entry).</summary>
    public void Type(string name, string text)
    {
        var named = Page.FindByName<VisualElement>(name) ?? throw new InvalidOperationException($"{Page.GetType().Name} has no \"{name}\".");
        var entry = named as Entry ?? Visible(named).OfType<Entry>().First();
        entry.Text = text;
    }

    /// <summary>The page as text: its type, then its visible labels, buttons and entries.</summary>
    public string Screen()
    {
        var lines = new List<string> { $"== {Page.GetType().Name}" };
        foreach (var element in Visible(Page))
        {
            switch (element)
            {
                case Label label when Text(label) is { Length: > 0 } text:
                    lines.Add(text);
                    break;
                case Button button:
                    lines.Add($"[{button.Text}]");
                    break;
                case ImageButton imageButton:
                    lines.Add($"[{(imageButton.Source as FileImageSource)?.File}]");
                    break;
                case Entry entry when entry.IsReadOnly:
                    lines.Add($"({entry.Text})");
                    break;
                case Entry entry:
                    var shown = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text;
                    lines.Add($"{Name(entry)}: [{shown}]");
                    break;
            }
        }

        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>Reads lines "tap TEXT", "type NAME TEXT", "offline", "online" and "quit", showing the page after each.</summary>
    public void Run(TextReader input, TextWriter output)
    {
        _output = output;
        output.WriteLine(Screen());
        while (input.ReadLine() is { } line && line.Trim() != "quit")
        {
            var words = line.Trim().Split(' ', 2);
            try
            {
                switch (words[0])
                {
                    case "tap" when words.Length == 2:
                        Tap(words[1]).GetAwaiter().GetResult();
                        break;
                    case "type" when words.Length == 2 && words[1].Split(' ', 2) is [var name, var text]:
                        Type(name, text);
                        break;
                    case "offline":
                        NetworkAccess = NetworkAccess.None;
                        break;
                    case "online":
                        NetworkAccess = NetworkAccess.Internet;
                        break;
                    default:
                        output.WriteLine("tap TEXT | type NAME TEXT | offline | online | quit");
                        continue;
                }
            }
            catch (InvalidOperationException e)
            {
                output.WriteLine(e.Message);
            }

            output.WriteLine(Screen());
        }
    }

    private static string Text(Label label) =>
        label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)).Trim() : label.Text?.Trim() ?? string.Empty;

    /// <summary>An entry's name: its own, else the name of the control that holds it.</summary>
    private static string Name(Element element)
    {
        for (var current = element; current is not null; current = current.Parent)
        {
            if (!string.IsNullOrEmpty(current.StyleId))
            {
                return current.StyleId;
            }
        }

        return "entry";
    }

    /// <summary>
    /// The visible elements in screen order. A carousel shows its current item through its template.
    /// </summary>
    private static IEnumerable<Element> Visible(Element element)
    {
        if (element is VisualElement { IsVisible: false })
        {
            yield break;
        }

        yield return element;
        var children = ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
        if (element is CarouselView { ItemTemplate: { } template, ItemsSource: System.Collections.IList { Count: > 0 } items } carousel)
        {
            var slide = (View)template.CreateContent();
            slide.BindingContext = items[carousel.Position];
            children = [slide];
        }

        foreach (var child in children)
        {
            foreach (var descendant in Visible(child))
            {
                yield return descendant;
            }
        }
    }

    private Task<bool> ShowAlert(Page page, AlertArguments alert)
    {
        Alerts.Add($"{alert.Title}: {alert.Message}");
        _output.WriteLine($"[alert] {alert.Title}: {alert.Message} [{alert.Cancel}]");
        return Task.FromResult(false);
    }

    /// <summary>A new root page gets a handler, so navigation on it finishes and alerts can show.</summary>
    private void GiveHandler(Page? page)
    {
        if (page is not null && page.Handler is null)
        {
            page.Handler = new HeadlessPageHandler(_context);
        }
    }

    /// <summary>The platform part of the Application and the window: there is none, so an object.</summary>
    private sealed class HeadlessElementHandler : ElementHandler<IElement, object>
    {
        public HeadlessElementHandler(IMauiContext context) : base(new PropertyMapper<IElement, HeadlessElementHandler>())
        {
            SetMauiContext(context);
        }

        protected override object CreatePlatformElement() => new();
    }

    /// <summary>A root page's platform part; it finishes each stack navigation at once.</summary>
    private sealed class HeadlessPageHandler : ViewHandler<IView, object>
    {
        private static readonly CommandMapper<IView, HeadlessPageHandler> Commands = new()
        {
            [nameof(IStackNavigation.RequestNavigation)] = (_, view, request) =>
                ((IStackNavigation)view).NavigationFinished(((NavigationRequest)request!).NavigationStack)
        };

        public HeadlessPageHandler(IMauiContext context) : base(new PropertyMapper<IView, HeadlessPageHandler>(), Commands)
        {
            SetMauiContext(context);
        }

        protected override object CreatePlatformView() => new();
    }

    /// <summary>The app's services, plus the phone's alert dialog that MAUI asks for by key.</summary>
    private sealed class PhoneServices(IServiceProvider services, Func<Page, AlertArguments, Task<bool>> alert) : IKeyedServiceProvider
    {
        private const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";

        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            AlertKey.Equals(serviceKey) && serviceType == alert.GetType() ? alert : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for {serviceKey}.");
    }
}
