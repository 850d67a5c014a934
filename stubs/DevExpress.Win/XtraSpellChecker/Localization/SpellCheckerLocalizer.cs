// Stand-in for DevExpress.XtraSpellChecker.Localization.SpellCheckerLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraSpellChecker.Localization
{
    public class SpellCheckerLocalizer
    {
        private static SpellCheckerLocalizer active = new SpellCheckerLocalizer();

        public static SpellCheckerLocalizer Active
        {
            get => active;
            set => active = value ?? new SpellCheckerLocalizer();
        }

        public virtual string GetLocalizedString(SpellCheckerStringId id) => id.ToString();
    }

    public enum SpellCheckerStringId
    {
    }
}
