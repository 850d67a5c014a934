/*
 * Lets a form print a report, or preview it, through the platform.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public interface IAxPrintInPlatform
    {
        /// <summary>
        /// Takes a copy count and a flag for asking first.
        /// </summary>
        void PrintReportInPlatform(AXReport report, bool sDotazem, int pocetKopii,AXForm form);
        void PrintPrevievInPlatform(AXReport report, AXForm form, bool dialog = false);
    }
}
