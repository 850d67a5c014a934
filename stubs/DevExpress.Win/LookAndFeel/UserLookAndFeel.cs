// Stand-in for DevExpress.LookAndFeel (DevExpress isn't served): skins and styles are accepted and kept;
// nothing visible changes.
using System;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>The skin's colours for states of things (plain colours here).</summary>
    public static class DXSkinColors
    {
        public static class FillColors
        {
            public static System.Drawing.Color Danger => System.Drawing.Color.FromArgb(0xD1, 0x34, 0x38);
            public static System.Drawing.Color Warning => System.Drawing.Color.FromArgb(0xE8, 0x9B, 0x00);
            public static System.Drawing.Color Question => System.Drawing.Color.FromArgb(0x2B, 0x57, 0x97);
            public static System.Drawing.Color Success => System.Drawing.Color.FromArgb(0x3C, 0x8A, 0x2E);
        }
    }

    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel(null);

        public UserLookAndFeel(object owner) => Owner = owner;

        public object Owner { get; }

        public string SkinName { get; set; } = "DevExpress Style";

        public string ActiveSkinName => SkinName;

        /// <summary>The look and feel in effect: the default one when this one follows it.</summary>
        public UserLookAndFeel ActiveLookAndFeel => UseDefaultLookAndFeel && this != Default ? Default : this;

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
