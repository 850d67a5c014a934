// Stand-in for DevExpress.Utils appearance types (DevExpress isn't served): an appearance keeps the colours,
// font and text options the code sets and tells its owner when they change.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum WordWrap { Default, Wrap, NoWrap }

    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseImage { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }
    }

    public class AppearanceObject : System.IDisposable
    {
        /// <summary>Frees nothing: the appearance holds no resources of its own.</summary>
        public void Dispose() { }

        private Color backColor, foreColor, borderColor, backColor2;
        private Font font;

        public event EventHandler Changed;

        /// <summary>The font appearances without a font of their own use (the program sets it at start).</summary>
        public static Font DefaultFont { get; set; } = SystemFonts.DefaultFont;

        /// <summary>Takes over the colors and font the other appearance sets (added for 018 AXExtensions.CopyFrom).</summary>
        public void Combine(AppearanceObject appearance)
        {
            if (appearance == null) return;
            if (!appearance.BackColor.IsEmpty) BackColor = appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty) ForeColor = appearance.ForeColor;
            if (appearance.font != null) Font = appearance.font;
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public TextOptions TextOptions { get; } = new TextOptions();

        /// <summary>The back colour in use: the one set, else the window's.</summary>
        public Color GetBackColor() => BackColor.IsEmpty ? SystemColors.Window : BackColor;

        /// <summary>The font in use: the one set, else the default.</summary>
        public Font GetFont() => Font ?? DefaultFont;

        public Color BackColor
        {
            get => backColor;
            set { backColor = value; Options.UseBackColor = !value.IsEmpty; OnChanged(); }
        }

        public Color BackColor2
        {
            get => backColor2;
            set { backColor2 = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get => foreColor;
            set { foreColor = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); }
        }

        public Color BorderColor
        {
            get => borderColor;
            set { borderColor = value; Options.UseBorderColor = !value.IsEmpty; OnChanged(); }
        }

        public Font Font
        {
            get => font;
            set { font = value; Options.UseFont = value != null; OnChanged(); }
        }

        public FontStyle FontStyleDelta
        {
            get => font?.Style ?? FontStyle.Regular;
            set => Font = new Font(Font ?? SystemFonts.DefaultFont, value);
        }

        public float FontSizeDelta
        {
            // Always reads 0, and each set adds to the current font's size at once, so setting 2
            // twice grows a 9pt font to 13pt. DevExpress keeps the delta that was set and reads it
            // back.
            get => 0;
            set { Font f = Font ?? SystemFonts.DefaultFont; Font = new Font(f.FontFamily, f.Size + value, f.Style); }
        }

        public Image Image { get; set; }

        /// <summary>
        /// Writes the fields directly and raises Changed once, but leaves UseBorderColor, UseImage
        /// and TextOptions.Trimming as they were, while DevExpress's Assign copies every appearance
        /// setting.
        /// </summary>
        public void Assign(AppearanceObject source)
        {
            if (source == null)
                return;
            backColor = source.backColor; foreColor = source.foreColor; borderColor = source.borderColor;
            backColor2 = source.backColor2; font = source.font; Image = source.Image;
            Options.UseFont = source.Options.UseFont; Options.UseBackColor = source.Options.UseBackColor;
            Options.UseForeColor = source.Options.UseForeColor; Options.UseTextOptions = source.Options.UseTextOptions;
            TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment;
            TextOptions.WordWrap = source.TextOptions.WordWrap;
            OnChanged();
        }

        /// <summary>
        /// Image, TextOptions, UseBorderColor and UseImage keep their values here, while
        /// DevExpress's Reset restores every appearance setting to its default.
        /// </summary>
        public void Reset()
        {
            backColor = foreColor = borderColor = backColor2 = Color.Empty;
            font = null;
            Options.UseFont = Options.UseBackColor = Options.UseForeColor = Options.UseTextOptions = false;
            OnChanged();
        }

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }
}
