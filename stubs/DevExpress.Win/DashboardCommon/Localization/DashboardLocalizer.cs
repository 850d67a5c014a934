// Stand-in for DevExpress.DashboardCommon.Localization.DashboardLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.DashboardCommon.Localization
{
    public class DashboardLocalizer
    {
        private static DashboardLocalizer active = new DashboardLocalizer();

        public static DashboardLocalizer Active
        {
            get => active;
            set => active = value ?? new DashboardLocalizer();
        }

        public virtual string GetLocalizedString(DashboardStringId id) => id.ToString();
    }

    public enum DashboardStringId
    {
    }
}
