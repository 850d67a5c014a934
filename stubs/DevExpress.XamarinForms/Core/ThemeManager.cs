// Stand-in for DevExpress.XamarinForms.Core.Themes.ThemeManager: only the members the project calls.
using System;

namespace DevExpress.XamarinForms.Core.Themes
{
    /// <summary>Holds the name of the current theme ("Light" or "Dark") and tells when it changes.</summary>
    public static class ThemeManager
    {
        static string themeName = "Light";

        public static string ThemeName
        {
            get => themeName;
            set
            {
                if (themeName == value) return;
                themeName = value;
                ThemeChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static event EventHandler ThemeChanged;
    }
}
