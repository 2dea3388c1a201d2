/*
 * Shows or hides the Android soft keyboard through the current activity's InputMethodManager and
 * raises KeyboardShown or KeyboardHidden after each request. The events fire when the request is
 * issued, not when the keyboard actually appears or disappears. Neither event fires if the service
 * lookup does not return an InputMethodManager.
 */
using Android.Views.InputMethods;
using Microsoft.Maui.ApplicationModel;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.EventArgs;

namespace LANBERO.Mobile.Infrastructure
{
    public class KeyboardHelper : IKeyboardHelper
    {
        public KeyboardHelper()
        {
        }

        public event EventHandler<KeyboardHelperEventArgs> KeyboardShown;
        public event EventHandler<KeyboardHelperEventArgs> KeyboardHidden;

        public void ShowKeyboard(bool show)
        {
            var service = Platform.CurrentActivity.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
            if (service != null)
            {
                if(show)
                {
                    service.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
                    KeyboardShown?.Invoke(this, new KeyboardHelperEventArgs { Visible = true });
                }
                else
                {
                    // With no focused view the token is null, so the hide request has no window to
                    // target.
                    var windowToken = Platform.CurrentActivity.CurrentFocus == null ? null : Platform.CurrentActivity.CurrentFocus.WindowToken;
                    service.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
                    KeyboardHidden?.Invoke(this, new KeyboardHelperEventArgs { Visible = false });
                }
            }
        }
    }
}
