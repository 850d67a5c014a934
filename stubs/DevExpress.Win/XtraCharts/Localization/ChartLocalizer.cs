// Stand-in for DevExpress.XtraCharts.Localization.ChartLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraCharts.Localization
{
    public class ChartLocalizer
    {
        private static ChartLocalizer active = new ChartLocalizer();

        public static ChartLocalizer Active
        {
            get => active;
            set => active = value ?? new ChartLocalizer();
        }

        public virtual string GetLocalizedString(ChartStringId id) => id.ToString();
    }

    public enum ChartStringId
    {
    }
}
