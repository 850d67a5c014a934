// Stand-in for DevExpress.Office.Localization.OfficeLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.Office.Localization
{
    public class OfficeLocalizer
    {
        private static OfficeLocalizer active = new OfficeLocalizer();

        public static OfficeLocalizer Active
        {
            get => active;
            set => active = value ?? new OfficeLocalizer();
        }

        public virtual string GetLocalizedString(OfficeStringId id) => id.ToString();
    }

    public enum OfficeStringId
    {
    }
}
