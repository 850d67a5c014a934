/*
 * Marks hypertext-capable editors by switching an appearance to italic or back to the regular
 * style, and supplies the Czech tooltip text shown for them.
 */
using DevExpress.Utils;

using System.Drawing;

namespace Torravio.Win.Controls
{
    public static class HyperTextHelper
    {
        public static void SetAppearance(AppearanceObject a, bool hypertext)
        {
            if (hypertext)
                a.FontStyleDelta = FontStyle.Italic;
            else
                a.FontStyleDelta = 0;
        }

        public static string HypertextTooltip
        {
            get { return "Pro odskok CTRL + kliknutí ..."; }
        }
    }
}
