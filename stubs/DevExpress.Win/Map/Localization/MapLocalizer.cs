// Stand-in for DevExpress.Map.Localization.MapLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.Map.Localization
{
    public class MapLocalizer
    {
        private static MapLocalizer active = new MapLocalizer();

        public static MapLocalizer Active
        {
            get => active;
            set => active = value ?? new MapLocalizer();
        }

        public virtual string GetLocalizedString(MapStringId id) => id.ToString();
    }

    public enum MapStringId
    {
    }
}
