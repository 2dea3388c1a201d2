namespace LANBERO.Mobile.Infrastructure.Controls;
/// <summary>
/// Defines the <see cref="ITabItemPage" />
/// </summary>
public interface ITabItemPage
{
    /// <summary>
    /// Lets a tab host forward appearance events to pages that do not receive them themselves.
    /// </summary>
    void TriggerOnAppearing();
    void TriggerOnDisappearing();
}
