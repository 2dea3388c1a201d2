using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Shapes;

namespace LANBERO.Mobile.Infrastructure.Controls;

public class LANBEROIcon : Border
{
    public readonly Image Icon;

    /// <summary>
    /// Reads TintColor, Color and ImageSource while they still hold their defaults; values set
    /// later reach the border, image and tint through LANBEROIconProperties' change callbacks.
    /// </summary>
    public LANBEROIcon()
    {
        BackgroundColor = Colors.White;
        
        StrokeThickness = 2;
        Stroke = Color;
        
        Padding = new Thickness(5);
        
        StrokeShape = new RoundRectangle { CornerRadius = 50 };
        
        Shadow = new Shadow
        {
            Brush = Colors.Black,
            Opacity = 0.2f,
            Radius = 3,
            Offset = new Point(0, 2)
        };

        // Gives any Image inside this border a default glyph and the same shadow as the border.
        Resources.Add(new Style(typeof(Image))
        {
            Setters =
            {
                new Setter { Property = Image.SourceProperty, Value = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = "\uF007" } },
                new Setter { Property = VisualElement.ShadowProperty, Value = Shadow }
            }
        });

        Icon = new Image
        {
            Source = ImageSource,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0),
            MaximumHeightRequest = 60,
            MaximumWidthRequest = 60,
        };
        
        IconTintColorBehavior = new IconTintColorBehavior
        {
            TintColor = TintColor
        };

        // The tint behaviour is attached only when the default tint is not Transparent; a
        // TintColor set later adds or removes it.
        if (TintColor != Colors.Transparent)
        {
            Icon.Behaviors.Add(IconTintColorBehavior);
        }
        
        Content = Icon;
        
        var tapGestureRecognizer = new TapGestureRecognizer();
        GestureRecognizers.Add(tapGestureRecognizer);
        tapGestureRecognizer.NumberOfTapsRequired = 1;
        // Taps on a disabled control, or when the command is missing or refuses, do nothing.
        // CanExecute and Execute both receive CommandParameter.
        tapGestureRecognizer.Tapped += (s, e) =>
        {
            if (IsEnabled)
            {
                if (Command?.CanExecute(CommandParameter) is true)
                {
                    Command.Execute(CommandParameter);
                }
            }
        };
    }
    
    public readonly IconTintColorBehavior IconTintColorBehavior;
    
    public Color TintColor
    {
        get => (Color)GetValue(LANBEROIconProperties.TintColorProperty);
        set => SetValue(LANBEROIconProperties.TintColorProperty, value);
    }
    
    
    public Color Color
    {
        get => (Color)GetValue(LANBEROIconProperties.ColorProperty);
        set => SetValue(LANBEROIconProperties.ColorProperty, value);
    }
    
    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(LANBEROIconProperties.ImageSourceProperty);
        set => SetValue(LANBEROIconProperties.ImageSourceProperty, value);
    }
    
    public ICommand Command
    {
        get => (ICommand)GetValue(LANBEROIconProperties.CommandProperty);
        set => SetValue(LANBEROIconProperties.CommandProperty, value);
    }
    
    public object CommandParameter
    {
        get => GetValue(LANBEROIconProperties.CommandParameterProperty);
        set => SetValue(LANBEROIconProperties.CommandParameterProperty, value);
    }
}
