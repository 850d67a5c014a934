/*
 * Ties a control's IsEnabled to the JeEditovan flag of a DetailDataBaseViewModel. The constructor
 * reads the control's current binding context once, applies the flag, and reapplies it on each
 * PropertyChanged notification for that property.
 */
namespace Torravio.Mobile.Components
{
    using Torravio.Mobile.ViewModels;
    using System.ComponentModel;
    using Xamarin.Forms;
    using DevExpress.XamarinForms.Editors;

    public class AxControlBindingHelper
    {
        private DetailDataBaseViewModel model;
        private VisualElement control;

        public AxControlBindingHelper(VisualElement control)
        {
            // If the context is not yet a DetailDataBaseViewModel, nothing is stored or
            // subscribed, so the helper stays inert; later context changes are not tracked.
            if(control?.BindingContext is DetailDataBaseViewModel model)
            {
                this.model = model;
                this.control = control;
                model.PropertyChanged += Model_PropertyChanged;
                this.setEnabled();
            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(DetailDataBaseViewModel.JeEditovan))
            {
                this.setEnabled();
            }
        }

        private void setEnabled()
        {
            if(this.control!=null)
            {
                if(this.model?.JeEditovan!=null)
                {
                    this.control.IsEnabled = this.model.JeEditovan;
                }
            }
        }

    }
}
