// Stand-in for DevExpress.XtraScheduler.Localization.SchedulerExtensionsLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraScheduler.Localization
{
    public class SchedulerExtensionsLocalizer
    {
        private static SchedulerExtensionsLocalizer active = new SchedulerExtensionsLocalizer();

        public static SchedulerExtensionsLocalizer Active
        {
            get => active;
            set => active = value ?? new SchedulerExtensionsLocalizer();
        }

        public virtual string GetLocalizedString(SchedulerExtensionsStringId id) => id.ToString();
    }

    public enum SchedulerExtensionsStringId
    {
    }
}
