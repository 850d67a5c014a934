/*
 * Multi-line editor that, on every binding context change, binds IsReadOnly to a JeReadOnly
 * property of the new context, whatever its type.
 */
namespace Torravio.Mobile.Components
{
    using Torravio.Mobile.ViewModels;
    using Xamarin.Forms;

    public class AxEditor : Xamarin.Forms.Editor
    {
        public AxEditor()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            this.SetBinding(Xamarin.Forms.Editor.IsReadOnlyProperty, "JeReadOnly");
        }
    }
}
