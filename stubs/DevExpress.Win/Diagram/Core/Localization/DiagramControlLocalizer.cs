// Stand-in for DevExpress.Diagram.Core.Localization.DiagramControlLocalizer (DevExpress isn't served): the texts of the UI by id; the default text of
// an id is its name, and the code replaces the active localizer with its own.
namespace DevExpress.Diagram.Core.Localization
{
    public class DiagramControlLocalizer
    {
        private static DiagramControlLocalizer active = new DiagramControlLocalizer();

        public static DiagramControlLocalizer Active
        {
            get => active;
            set => active = value ?? new DiagramControlLocalizer();
        }

        public virtual string GetLocalizedString(DiagramControlStringId id) => id.ToString();
    }

    public enum DiagramControlStringId
    {
    }
}
