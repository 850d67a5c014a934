// Stand-in for DevExpress.XtraGauges.Core.Localization.GaugesCoreLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraGauges.Core.Localization
{
    public class GaugesCoreLocalizer
    {
        private static GaugesCoreLocalizer active = new GaugesCoreLocalizer();

        public static GaugesCoreLocalizer Active
        {
            get => active;
            set => active = value ?? new GaugesCoreLocalizer();
        }

        public virtual string GetLocalizedString(GaugesCoreStringId id) => id.ToString();
    }

    public enum GaugesCoreStringId
    {
    }
}
