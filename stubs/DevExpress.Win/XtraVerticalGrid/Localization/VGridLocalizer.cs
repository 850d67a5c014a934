// Stand-in for DevExpress.XtraVerticalGrid.Localization.VGridLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraVerticalGrid.Localization
{
    public class VGridLocalizer
    {
        private static VGridLocalizer active = new VGridLocalizer();

        public static VGridLocalizer Active
        {
            get => active;
            set => active = value ?? new VGridLocalizer();
        }

        public virtual string GetLocalizedString(VGridStringId id) => id.ToString();
    }

    public enum VGridStringId
    {
    }
}
