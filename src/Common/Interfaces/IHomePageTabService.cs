using Microsoft.Maui.Controls;
using LANBERO.Mobile.Infrastructure.Controls.Models;

namespace LANBERO.Mobile.Infrastructure.Common.Interfaces;

/// <summary>
/// This interface is used to facilitate tab setup in HomePage
/// </summary>
public interface IHomePageTabService
{
    /// <summary>
    /// Event stands for when ContentPage for selected tab is loaded
    /// </summary>
    event Action<ContentPage>? OnNavigate;

    /// <summary>
    /// Returns list of TabItems
    /// </summary>
    IList<TabItem> GetTabs { get; }

    /// <summary>
    /// Method which navigates to the default page i.e. HomePage
    /// </summary>
    void NavigateToDefaultPage();
}
