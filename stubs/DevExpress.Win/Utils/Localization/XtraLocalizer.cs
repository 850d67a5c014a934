// Stand-in for DevExpress.Utils.Localization.XtraLocalizer (DevExpress isn't served): the base of the
// localizers. Each kind of localizer has one active instance, which gives the text of a string id.
namespace DevExpress.Utils.Localization
{
    public abstract class XtraLocalizer<T> where T : struct
    {
        private static XtraLocalizer<T> active;

        /// <summary>The localizer in use; the default one gives each id's name.</summary>
        public static XtraLocalizer<T> Active
        {
            get => active ?? (active = new DefaultLocalizer());
            set => active = value;
        }

        public virtual string GetLocalizedString(T id) => id.ToString();

        private sealed class DefaultLocalizer : XtraLocalizer<T>
        {
        }
    }
}
