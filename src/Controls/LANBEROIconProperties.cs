using CommunityToolkit.Maui.Behaviors;
using System.Windows.Input;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;
using ImageSource = Microsoft.Maui.Controls.ImageSource;
using Brush = Microsoft.Maui.Controls.Brush;
using Image = Microsoft.Maui.Controls.Image;

namespace LANBERO.Mobile.Infrastructure.Controls;

/// <summary>
/// Bindable properties for LANBEROIcon. Each change callback passes the new value on to one of the
/// control's own visual parts.
/// </summary>
public static class LANBEROIconProperties
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(LANBEROIcon.Command), typeof(ICommand), typeof(LANBEROIcon));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(LANBEROIcon.CommandParameter), typeof(object), typeof(LANBEROIcon));

    /// <summary>
    /// Defaults to black. Every change is cast to a brush and stored as the control's Stroke, so
    /// the outline follows Color.
    /// </summary>
    public static readonly BindableProperty ColorProperty =
        BindableProperty.Create(
            nameof(LANBEROIcon.Color),
            typeof(Color),
            typeof(LANBEROIcon),
            Colors.Black,
            propertyChanged: (b, _, n) => ((LANBEROIcon)b).Stroke = (Brush)(Color)n);

    /// <summary>
    /// Passes the source straight to the inner Icon image. A null source is forwarded unchanged.
    /// </summary>
    public static readonly BindableProperty ImageSourceProperty =
        BindableProperty.Create(
            nameof(LANBEROIcon.ImageSource),
            typeof(ImageSource),
            typeof(LANBEROIcon),
            null,
            propertyChanged: (b, _, n) => ((LANBEROIcon)b).Icon.SetValue(Image.SourceProperty, (ImageSource)n));

    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(
            nameof(LANBEROIcon.TintColor),
            typeof(Color),
            typeof(LANBEROIcon),
            Colors.Transparent,
            propertyChanged: (b, _, n) =>
            {
                var lanberoIcon = (LANBEROIcon)b;
                lanberoIcon.TintColor = (Color)n;
                // Transparent is the default and means no tint. The behaviour is attached only for
                // any other colour, and removed again for Transparent, so an untinted icon keeps its
                // own colours.
                if (!Equals(lanberoIcon.TintColor, Colors.Transparent))
                {
                    // The colour is set on the behaviour before it is added to the image, once.
                    lanberoIcon.IconTintColorBehavior.SetValue(IconTintColorBehavior.TintColorProperty, lanberoIcon.TintColor);
                    if (!lanberoIcon.Icon.Behaviors.Contains(lanberoIcon.IconTintColorBehavior))
                    {
                        lanberoIcon.Icon.Behaviors.Add(lanberoIcon.IconTintColorBehavior);
                    }
                }
                else
                {
                    lanberoIcon.Icon.Behaviors.Remove(lanberoIcon.IconTintColorBehavior);
                }
            });
}
