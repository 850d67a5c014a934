using DevExpress.XtraPrinting.Preview;

namespace Alvilia.Win
{
    /// <summary>
    /// The program's print dialog runner, installed for all report printing on the first print
    /// (PrintReportInPlatform); it shows the print dialog as the runner it derives from does.
    /// </summary>
    public class MyPrintDialogRunner : PrintDialogRunner
    {
    }
}
