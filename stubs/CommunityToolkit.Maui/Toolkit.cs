// Stand-in for CommunityToolkit.Maui's toast, converter base and enums (the package is not served here).
using System.Globalization;
using CommunityToolkit.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        DarkContent
    }

    public enum ToastDuration
    {
        Short
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    /// <summary>A toast; the phone stand-in's screen is the console, so showing it writes it there.</summary>
    public class Toast
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        public static Toast Make(string text, ToastDuration duration = ToastDuration.Short) => new(text);

        public Task Show(CancellationToken token = default)
        {
            Console.WriteLine($"[toast] {_text}");
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>A one-way converter from TFrom to TTo; any other input gives DefaultConvertReturnValue.</summary>
    public abstract class BaseConverterOneWay<TFrom, TTo> : IValueConverter
    {
        public abstract TTo DefaultConvertReturnValue { get; set; }

        public abstract TTo ConvertFrom(TFrom value, CultureInfo? culture);

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is TFrom from ? ConvertFrom(from, culture) : DefaultConvertReturnValue;

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException("One-way converter.");
    }
}
