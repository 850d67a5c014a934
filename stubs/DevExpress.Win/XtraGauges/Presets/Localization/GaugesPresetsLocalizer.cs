// Stand-in for DevExpress.XtraGauges.Presets.Localization.GaugesPresetsLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraGauges.Presets.Localization
{
    public class GaugesPresetsLocalizer
    {
        private static GaugesPresetsLocalizer active = new GaugesPresetsLocalizer();

        public static GaugesPresetsLocalizer Active
        {
            get => active;
            set => active = value ?? new GaugesPresetsLocalizer();
        }

        public virtual string GetLocalizedString(GaugesPresetsStringId id) => id.ToString();
    }

    public enum GaugesPresetsStringId
    {
    }
}
