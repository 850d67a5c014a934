// Stand-in for DevExpress.XtraPrinting.Localization.PreviewLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraPrinting.Localization
{
    public class PreviewLocalizer
    {
        private static PreviewLocalizer active = new PreviewLocalizer();

        public static PreviewLocalizer Active
        {
            get => active;
            set => active = value ?? new PreviewLocalizer();
        }

        public virtual string GetLocalizedString(PreviewStringId id) => id.ToString();
    }

    public enum PreviewStringId
    {
        Button_Apply,
        Button_Cancel,
        Button_Help,
        Button_Ok,
        MenuItem_ClosePreview,
        MenuItem_Csv,
        MenuItem_Docx,
        MenuItem_ExportTo,
        MenuItem_Find,
        MenuItem_FirstPage,
        MenuItem_LastPage,
        MenuItem_Magnifier,
        MenuItem_MultiplePages,
        MenuItem_NextPage,
        MenuItem_NoPages,
        MenuItem_Open,
        MenuItem_PageSetup,
        MenuItem_Pdf,
        MenuItem_PrevPage,
        MenuItem_Print,
        MenuItem_QuickPrint,
        MenuItem_Rtf,
        MenuItem_Save,
        MenuItem_Send,
        MenuItem_Text,
        MenuItem_Xls,
        MenuItem_Xlsx,
        MenuItem_Zoom,
        MenuItem_ZoomOut,
        MsgErrorBox_Caption,
        Msg_CreatingDocument,
        Msg_Exporting,
        Msg_NoPagesInDocument,
        Msg_Printing
    }
}
