// Stand-in for DevExpress.XtraPivotGrid.Localization.PivotGridLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraPivotGrid.Localization
{
    public class PivotGridLocalizer
    {
        private static PivotGridLocalizer active = new PivotGridLocalizer();

        public static PivotGridLocalizer Active
        {
            get => active;
            set => active = value ?? new PivotGridLocalizer();
        }

        public virtual string GetLocalizedString(PivotGridStringId id) => id.ToString();
    }

    public enum PivotGridStringId
    {
        EditFilter,
        EditPrefilter,
        FilterEditor,
        FilterEditorPrefilter,
        HideCustomizationForm,
        HideFilterEditor,
        HidePrefilter,
        PopupMenuRefreshData,
        ShowCustomizationForm,
        ShowFilterEditor,
        ShowPrefilter
    }
}
