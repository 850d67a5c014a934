// Stand-in for DevExpress.XtraEditors.WindowsFormsSettings (DevExpress isn't served): application-wide
// display settings are kept; nothing visible changes.
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum ScrollUIMode { Default, Desktop, Touch, Fluent }

    public enum AnimationMode { Default, EnableAll, DisableAll, DemosOnly }

    public static class WindowsFormsSettings
    {
        public static TouchUIMode TouchUIMode { get; set; }
        public static ScrollUIMode ScrollUIMode { get; set; }
        public static AnimationMode AnimationMode { get; set; }
        public static DefaultBoolean AllowPixelScrolling { get; set; }
        public static DefaultBoolean AutoCorrectForeColor { get; set; }
        public static DefaultBoolean CompactUIMode { get; set; }
        public static DefaultBoolean UseAdvancedFilterEditorControl { get; set; }
        public static bool FormThickBorder { get; set; }
        public static Utils.Svg.SvgImageRenderingMode SvgImageRenderingMode { get; set; }

        /// <summary>
        /// This stub does nothing here, whereas DevExpress switches the application's controls to
        /// DirectX rendering.
        /// </summary>
        public static void ForceDirectXPaint() { }

        /// <summary>
        /// This stub ignores the level and settings, while DevExpress turns on paint API
        /// diagnostics at the given level.
        /// </summary>
        public static void ForcePaintApiDiagnostics(Utils.Diagnostics.PaintApiDiagnosticsLevel level, object settings) { }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum TouchUIMode { Default, True, False }
}

namespace DevExpress.Utils.Svg
{
    public enum SvgImageRenderingMode { Default, HighQuality, HighSpeed }
}

namespace DevExpress.Utils.Diagnostics
{
    public enum PaintApiDiagnosticsLevel { Default, Disable, Trace, Throw }
}
