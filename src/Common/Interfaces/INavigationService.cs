using Microsoft.Maui.Controls;

namespace LANBERO.Mobile.Infrastructure.Common.Interfaces;

/// <summary>
/// This interface is used to facilitate dependency injection for <see cref="Microsoft.Maui.Controls.Application.Current.MainPage"/>.
/// 
/// <remarks>
/// As .NET Maui doesn't support singleton MainPage property for Application instance this is
///  mechanism adopted to implement it.
/// </remarks>
/// </summary>
public interface INavigationService
{
    /// <summary>
    /// Null when no navigation is available yet, so callers must check before navigating.
    /// </summary>
    INavigation? CurrentNavigation { get; }
    
}
