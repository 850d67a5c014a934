/*
 * Date editor that takes its box style, font size, background, padding and margin from application
 * resources, so the keys "boxmode", "NormalTextSize", "TextBackgroudColor", "boxpadding" and
 * "boxmargin" must exist with matching types. When bound to a DetailDataBaseViewModel, its
 * read-only state and date icon follow that model.
 */
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class AXDateEdit : DateEdit
    {
        public AXDateEdit()
        {
            this.IsLabelFloating = false;
            this.BoxMode = (BoxMode)Application.Current.Resources["boxmode"];
            this.TextFontSize = (double)Application.Current.Resources["NormalTextSize"];
            this.BackgroundColor= (Color)Application.Current.Resources["TextBackgroudColor"];
            // Focused colours are copied from the normal ones, so focusing the field does not
            // change its look.
            this.FocusedBorderColor = this.BorderColor;
            this.FocusedLabelColor = this.LabelColor;
            this.BoxPadding = (Thickness)Application.Current.Resources["boxpadding"];
            Margin = (Thickness)Application.Current.Resources["boxmargin"];
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel viewModel)
            {
                // Binding InputTransparent rather than read-only makes taps pass through the field
                // when JeReadOnly is true.
                this.SetBinding(Xamarin.Forms.VisualElement.InputTransparentProperty, "JeReadOnly");
                this.SetBinding(IsDateIconVisibleProperty, "JeEditovan");
            }
        }
    }
}
