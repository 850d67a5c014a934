// Stand-in for DevExpress.XtraReports.Localization.ReportDesignerLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraReports.Localization
{
    public class ReportDesignerLocalizer
    {
        private static ReportDesignerLocalizer active = new ReportDesignerLocalizer();

        public static ReportDesignerLocalizer Active
        {
            get => active;
            set => active = value ?? new ReportDesignerLocalizer();
        }

        public virtual string GetLocalizedString(ReportBoxDesignerStringId id) => id.ToString();
    }

    public enum ReportBoxDesignerStringId
    {
    }
}
