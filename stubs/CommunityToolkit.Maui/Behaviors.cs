// Stand-in for CommunityToolkit.Maui's behaviours (the package is not served here): the members that
// LANBERO.Mobile.Infrastructure's controls and pages use.
using System.Reflection;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Tints an image on a phone; here there is nothing to draw, so it only holds the colour.</summary>
public class IconTintColorBehavior : Behavior<View>
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}

/// <summary>Runs Command each time the attached element raises the event named by EventName.</summary>
public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    private EventInfo? _eventInfo;
    private Delegate? _handler;

    public string? EventName { get; set; }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
        var onEvent = GetType().GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic)!;
        _handler = onEvent.CreateDelegate(_eventInfo.EventHandlerType!, this);
        _eventInfo.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _eventInfo?.RemoveEventHandler(bindable, _handler);
        base.OnDetachingFrom(bindable);
    }

    private void OnEvent(object? sender, object eventArgs)
    {
        if (Command?.CanExecute(null) is true)
        {
            Command.Execute(null);
        }
    }
}

/// <summary>Colours the phone's status bar; the headless phone has none, so it only holds the settings.</summary>
public class StatusBarBehavior : Behavior<Page>
{
    public Color? StatusBarColor { get; set; }

    public StatusBarStyle StatusBarStyle { get; set; }
}
