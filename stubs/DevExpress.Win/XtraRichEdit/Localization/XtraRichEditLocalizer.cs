// Stand-in for DevExpress.XtraRichEdit.Localization.XtraRichEditLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraRichEdit.Localization
{
    public class XtraRichEditLocalizer
    {
        private static XtraRichEditLocalizer active = new XtraRichEditLocalizer();

        public static XtraRichEditLocalizer Active
        {
            get => active;
            set => active = value ?? new XtraRichEditLocalizer();
        }

        /// <summary>
        /// Gives the enum member's name, such as CopyCommandItemCaption, where DevExpress gives the
        /// built-in English caption or description.
        /// </summary>
        public virtual string GetLocalizedString(XtraRichEditStringId id) => id.ToString();
    }

    public enum XtraRichEditStringId
    {
        BulletedNumberedListFormattingCommandDescription,
        BulletedNumberedListFormattingCommandItemCaption,
        ChangeParagraphLeftIndentByDecrementCommandItemCaption,
        ChangeParagraphLeftIndentCommandItemCaption,
        ClearUndoCommandItemCaption,
        CopyCommandDescription,
        CopyCommandItemCaption,
        CuteTextCommandDescription,
        CuteTextCommandItemCaption,
        DecreaseIndentCommandDescription,
        DecreaseIndentCommandItemCaption,
        FontFormattingCommandDescription,
        FontFormattingCommandItemCaption,
        IncreaseIndentCommandDescription,
        IncreaseIndentCommandItemCaption,
        InsertBookmarkCommandDescription,
        InsertBookmarkCommandItemCaption,
        InsertCommentCommandDescription,
        InsertCommentCommandItemCaption,
        InsertHyperlinkCommandDescription,
        InsertHyperlinkCommandItemCaption,
        ParagraphFormattingCommandDescription,
        ParagraphFormattingCommandItemCaption,
        PasteCommandDescription,
        PasteCommandItemCaption,
        PasteSpecialHtmlTextCommandItemCaption,
        PasteSpecialPicturesCommandItemCaption,
        PasteSpecialRtfCommandItemCaption,
        PasteUnformattedTextCommandItemCaption,
        RedoCommandItemCaption,
        SelectAllCommandDescription,
        SelectAllCommandItemCaption,
        ToggleBulletedListCommandDescription,
        ToggleBulletedListCommandItemCaption,
        ToggleFontBoldCommandItemCaption,
        ToggleFontItalicCommandItemCaption,
        ToggleFontStrikeoutCommandItemCaption,
        ToggleFontUnderlineCommandItemCaption,
        ToggleMultiLevelListCommandDescription,
        ToggleMultiLevelListCommandItemCaption,
        ToggleNumberingListCommandDescription,
        ToggleNumberingListCommandItemCaption,
        ToggleParagraphAlignmentCenterCommandDescription,
        ToggleParagraphAlignmentJustifyCommandDescription,
        ToggleParagraphAlignmentLeftCommandDescription,
        ToggleParagraphAlignmentRightCommandDescription,
        ToggleSubscriptCommandItemCaption,
        ToggleSuperscriptCommandItemCaption,
        UndoCommandItemCaption
    }
}
