using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Glob\u00e1ln\u00ed prom\u011bnn\u00e1 \u00fadaj\u016f o aktu\u00e1ln\u00ed verzi aplikace
    /// </summary>
    public static class AktualniVerzeAplikace
    {
        /// <summary>
        /// Four-part version: major 26, minor 10, build 10, revision 1430.
        /// </summary>
        public static Version Verze { get; } = new Version(26, 10, 10, 1430);

        /// <summary>
        /// Fixed value, not read from the repository.
        /// </summary>
        public static string CommitID { get; } = "DEBUG";
    }
}
