// Stand-in for DevExpress.XtraScheduler.Localization.SchedulerLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraScheduler.Localization
{
    public class SchedulerLocalizer
    {
        private static SchedulerLocalizer active = new SchedulerLocalizer();

        public static SchedulerLocalizer Active
        {
            get => active;
            set => active = value ?? new SchedulerLocalizer();
        }

        public virtual string GetLocalizedString(SchedulerStringId id) => id.ToString();
    }

    public enum SchedulerStringId
    {
    }
}
