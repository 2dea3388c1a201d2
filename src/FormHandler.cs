/*
 * Removes the Android background and underline from every MAUI Entry and Picker by appending a
 * "Borderless" step to each handler mapper. That step clears the native background drawable,
 * paints it transparent and sets a transparent tint list on the platform View. RemoveBorders must
 * run before those controls are created.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;

namespace LANBERO.Mobile.Infrastructure
{
    public static class FormHandler
    {
        public static void RemoveBorders()
        {
            Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping("Borderless", (handler, view) =>
            {
                // Casts to the base Android View so one body serves both handler types.
                var platformView = (Android.Views.View)handler.PlatformView;
                platformView.Background = null;
                platformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                platformView.BackgroundTintList = ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
            });

            Microsoft.Maui.Handlers.PickerHandler.Mapper.AppendToMapping("Borderless", (handler, view) =>
            {
                var platformView = (Android.Views.View)handler.PlatformView;
                platformView.Background = null;
                platformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                platformView.BackgroundTintList = ColorStateList.ValueOf(Colors.Transparent.ToAndroid());
            });
        }
    }
}
