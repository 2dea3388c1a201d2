/*
 * Names the resource keys that ResourceHelper looks up. Color keys go to GetColor, which searches
 * the merged dictionary whose source file name is Colors; for example,
 * "Resources/Styles/Colors.xaml" is keyed "Colors". Font-size keys go to GetDouble, which searches
 * the StyleGuide dictionary. Style keys go to GetStyle, which searches all application resources.
 * A key that matches nothing gives Transparent, 0 or null rather than an error.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Helpers
{
    public static class StyleKeys
    {
        /// <summary>
        /// Resources must be keyed by these string values, not by the property names; in this group
        /// the two are the same.
        /// </summary>
        public static string PrimaryTextColor => "PrimaryTextColor";
        public static string SecondaryTextColor => "SecondaryTextColor";
        public static string AccentTextColor => "AccentTextColor";
        public static string DisabledTextColor => "DisabledTextColor";
        public static string BackgroundColor => "BackgroundColor";
        public static string PrimaryButtonColor => "PrimaryButtonColor";
        public static string SecondaryButtonColor => "SecondaryButtonColor";
        public static string OutlineButtonColor => "OutlineButtonColor";

        #region LIGHT_THEME
        /// <summary>
        /// The property names end in Color but the key strings do not, so for example PrimaryColor
        /// looks up "Primary".
        /// </summary>
        public static string PrimaryColor => "Primary";
        public static string SecondaryColor => "Secondary";
        public static string AccentColor => "Accent";
        public static string WhiteColor => "White";
        public static string BlackColor => "Black";

        /// <summary>
        /// GetDouble only returns these sizes when the resources are declared as doubles; otherwise
        /// it gives 0.
        /// </summary>
        public static string FontSizeH1 => "FontSizeH1";
        public static string FontSizeH2 => "FontSizeH2";
        public static string FontSizeH3 => "FontSizeH3";
        public static string FontSizeH4 => "FontSizeH4";
        public static string FontSizeH5 => "FontSizeH5";
        public static string FontSizeBody => "FontSizeBody";
        public static string FontSizeCaption => "FontSizeCaption";
        public static string FontSizeSmall => "FontSizeSmall";
        public static string FontSizeVerySmall => "FontSizeVerySmall";

        /// <summary>
        /// These keys are resolved through the whole resource tree and must hold Style objects,
        /// otherwise GetStyle gives null.
        /// </summary>
        public static string H1Style => "H1Style";
        public static string H2Style => "H2Style";
        public static string H3Style => "H3Style";
        public static string H4Style => "H4Style";
        public static string H5Style => "H5Style";

        public static string BodyStyle => "BodyStyle";
        public static string BodySecondaryStyle => "BodySecondaryStyle";
        public static string CaptionStyle => "CaptionStyle";
        public static string SmallTextStyle => "SmallTextStyle";
        public static string AccentTextStyle => "AccentTextStyle";
        public static string OverlineTextStyle => "OverlineTextStyle";
        public static string SubtitleTextStyle => "SubtitleTextStyle";

        public static string PrimaryButtonStyle => "PrimaryButtonStyle";
        public static string SecondaryButtonStyle => "SecondaryButtonStyle";
        public static string AccentButtonStyle => "AccentButtonStyle";
        public static string OutlineButtonStyle => "OutlineButtonStyle";

        public static string HyperlinkStyle => "HyperlinkStyle";
        #endregion
    }
}
