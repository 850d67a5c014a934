// Stand-in for DevExpress.LookAndFeel (DevExpress isn't served): skins and styles are accepted and kept;
// nothing visible changes.
using System;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(null);

        public UserLookAndFeel(object owner) => Owner = owner;

        public object Owner { get; }

        public string SkinName { get; set; } = "DevExpress Style";

        public string ActiveSkinName => SkinName;

        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;

        public bool UseDefaultLookAndFeel { get; set; } = true;

        public bool UseWindowsXPTheme { get; set; }

        public event EventHandler StyleChanged;

        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetSkinStyle(string skinName, string paletteName)
        {
            PaletteName = paletteName;
            SetSkinStyle(skinName);
        }

        public string PaletteName { get; set; }

        public string ActiveSvgPaletteName => PaletteName;

        /// <summary>The mask colours a skin is tinted with (kept; nothing is drawn with them).</summary>
        public System.Drawing.Color SkinMaskColor { get; set; }

        public System.Drawing.Color SkinMaskColor2 { get; set; }
    }
}
