/*
 * Date picker whose enabled state is bound to JeEditovan of any binding context.
 */
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class AxDatePicker : DatePicker
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            this.SetBinding(InputView.IsEnabledProperty, "JeEditovan");
        }
    }
}
