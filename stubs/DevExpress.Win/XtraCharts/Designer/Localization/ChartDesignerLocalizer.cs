// Stand-in for DevExpress.XtraCharts.Designer.Localization.ChartDesignerLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraCharts.Designer.Localization
{
    public class ChartDesignerLocalizer
    {
        private static ChartDesignerLocalizer active = new ChartDesignerLocalizer();

        public static ChartDesignerLocalizer Active
        {
            get => active;
            set => active = value ?? new ChartDesignerLocalizer();
        }

        public virtual string GetLocalizedString(ChartDesignerStringId id) => id.ToString();
    }

    public enum ChartDesignerStringId
    {
    }
}
