/*
 * Extension methods send report printing and previewing to the current platform supervisor if it
 * implements IAxPrintInPlatform; otherwise each call does nothing. PrintPreview and
 * PrintPreviewDialog differ only in the flag they pass to the platform.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;
public static class AxReportExtensions
{
    public static void PrintReport(this AXReport report, AXForm form, bool withPrinterSetting, int copies = 1)
    {
        if (SupervisorCore.PlatformSuperVisor is IAxPrintInPlatform platform)
            platform.PrintReportInPlatform(report, withPrinterSetting, copies, form);
    }

    public static void PrintPreview(this AXReport report, AXForm form)
    {
        if (SupervisorCore.PlatformSuperVisor is IAxPrintInPlatform platform)
            platform.PrintPrevievInPlatform(report, form, false);
    }

    public static void PrintPreviewDialog(this AXReport report, AXForm form)
    {
        if (SupervisorCore.PlatformSuperVisor is IAxPrintInPlatform platform)
            platform.PrintPrevievInPlatform(report, form, true);
    }

}
