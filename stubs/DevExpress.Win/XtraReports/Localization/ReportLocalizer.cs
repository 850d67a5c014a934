// Stand-in for DevExpress.XtraReports.Localization.ReportLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraReports.Localization
{
    public class ReportLocalizer
    {
        private static ReportLocalizer active = new ReportLocalizer();

        public static ReportLocalizer Active
        {
            get => active;
            set => active = value ?? new ReportLocalizer();
        }

        public virtual string GetLocalizedString(ReportStringId id) => id.ToString();
    }

    public enum ReportStringId
    {
    }
}
