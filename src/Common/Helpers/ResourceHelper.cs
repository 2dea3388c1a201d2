using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Infrastructure.Common.Helpers
{
    public static class ResourceHelper
    {
        private static Dictionary<string, ResourceDictionary> ResourceDictionary;

        /// <summary>
        /// Runs on first use and needs Application.Current with its merged dictionaries already
        /// loaded, or it throws.
        /// </summary>
        static ResourceHelper()
        {
            // Initialize dictionary
            ResourceDictionary = [];

            // Fetch all merged resource dictionaries
            foreach (ResourceDictionary resourceDictionary in Microsoft.Maui.Controls.Application.Current.Resources.MergedDictionaries)
            {
                // Keys each dictionary by file name, e.g.
                // "Resources/Styles/Colors.xaml;assembly=X" becomes "Colors"; two files with the
                // same name throw on Add.
                string key = resourceDictionary.Source.OriginalString.Split(';').First().Split('/').Last().Split('.').First();
                ResourceDictionary.Add(key, resourceDictionary);
            }
        }

        public static Style GetStyle(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            // Resolves through the whole application resource tree, unlike the color and double
            // lookups; a missing key gives null.
            return Microsoft.Maui.Controls.Application.Current?.Resources.TryGetValue(key, out object style) == true ? style as Style : null;
        }

        public static Color GetColor(string resourceKey)
        {
            // Check if the resource exists and is of type Color
            if (ResourceDictionary["Colors"].TryGetValue(resourceKey, out object value) && value is Color color)
            {
                return color;
            }

            // Return a default value if the key is missing or not a Color
            return Colors.Transparent; // Default to transparent if no resource is found
        }

        public static double GetDouble(string resourceKey)
        {
            // Check if the resource exists and is of type double
            if (ResourceDictionary["StyleGuide"].TryGetValue(resourceKey, out object value) && value is double doubleValue)
            {
                return doubleValue;
            }

            return 0d;
        }
    }
}
