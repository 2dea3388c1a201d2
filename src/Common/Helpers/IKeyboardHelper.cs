using LANBERO.Mobile.Infrastructure.Common.EventArgs;

namespace LANBERO.Mobile.Infrastructure.Common.Helpers;

/// <summary>
/// This interface is used to facilitate dependency injection for KeyboardHelper
/// </summary>
public interface IKeyboardHelper
{
    /// <summary>
    /// Event occurs when the keyboard appears
    /// </summary>
    event EventHandler<KeyboardHelperEventArgs>? KeyboardShown;

    /// <summary>
    /// Event occurs when the keyboard disappears
    /// </summary>
    event EventHandler<KeyboardHelperEventArgs>? KeyboardHidden;
}
