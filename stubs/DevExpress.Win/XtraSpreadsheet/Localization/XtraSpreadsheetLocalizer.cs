// Stand-in for DevExpress.XtraSpreadsheet.Localization.XtraSpreadsheetLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraSpreadsheet.Localization
{
    public class XtraSpreadsheetLocalizer
    {
        private static XtraSpreadsheetLocalizer active = new XtraSpreadsheetLocalizer();

        public static XtraSpreadsheetLocalizer Active
        {
            get => active;
            set => active = value ?? new XtraSpreadsheetLocalizer();
        }

        public virtual string GetLocalizedString(XtraSpreadsheetStringId id) => id.ToString();
    }

    public enum XtraSpreadsheetStringId
    {
    }
}
