// Stand-in for DevExpress.XtraRichEdit.Localization.RichEditExtensionsLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.XtraRichEdit.Localization
{
    public class RichEditExtensionsLocalizer
    {
        private static RichEditExtensionsLocalizer active = new RichEditExtensionsLocalizer();

        public static RichEditExtensionsLocalizer Active
        {
            get => active;
            set => active = value ?? new RichEditExtensionsLocalizer();
        }

        public virtual string GetLocalizedString(RichEditExtensionsStringId id) => id.ToString();
    }

    public enum RichEditExtensionsStringId
    {
    }
}
