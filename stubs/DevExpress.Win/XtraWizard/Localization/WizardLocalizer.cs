// Stand-in for DevExpress.XtraWizard.Localization.WizardLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraWizard.Localization
{
    public class WizardLocalizer
    {
        private static WizardLocalizer active = new WizardLocalizer();

        public static WizardLocalizer Active
        {
            get => active;
            set => active = value ?? new WizardLocalizer();
        }

        public virtual string GetLocalizedString(WizardStringId id) => id.ToString();
    }

    public enum WizardStringId
    {
    }
}
