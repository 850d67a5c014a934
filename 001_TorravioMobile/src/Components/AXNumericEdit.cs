/*
 * DevExpress numeric editor styled from application resources, with two bindable strings that set
 * its suffix and display format. When its binding context is a DetailDataBaseViewModel, its
 * read-only state is bound to that model. Completing input removes focus.
 */
namespace Torravio.Mobile.Components
{
    using Torravio.Mobile.ViewModels;
    using DevExpress.XamarinForms.Editors;
    using Xamarin.Forms;

    public class AXNumericEdit : NumericEdit
    {
        public AXNumericEdit()
        {
            Completed += AXNumericEdit_Completed;
            // These casts throw if a resource key is missing or holds another type, so the app
            // resources must define them before the control is created.
            BoxMode = (BoxMode)Application.Current.Resources["boxmode"];
            TextFontSize = (double)Application.Current.Resources["NormalTextSize"];
            BackgroundColor = (Color)Application.Current.Resources["TextBackgroudColor"];
            // Focused colours copy the unfocused ones, so gaining focus leaves the border and
            // label colours unchanged.
            FocusedBorderColor = BorderColor;
            FocusedLabelColor = LabelColor;
            BoxPadding = (Thickness)Application.Current.Resources["boxpadding"];
            Margin = (Thickness)Application.Current.Resources["boxmargin"];
        }

        public string CultureFieldName
        {
            get; set;
        }

        public string PostfixFieldName
        {
            get; set;
        }

        public static readonly BindableProperty CultureFieldNameProperty =
           BindableProperty.Create("CultureFieldName",
           typeof(string),
           typeof(string),
           defaultValue: default,
           defaultBindingMode: BindingMode.TwoWay, propertyChanged: CultureFieldNamePropertyChanged);

        public static readonly BindableProperty PostfixFieldNameProperty =
          BindableProperty.Create("PostfixFieldName",
          typeof(string),
          typeof(string),
          defaultValue: default,
          defaultBindingMode: BindingMode.TwoWay, propertyChanged: PostfixFieldNamePropertyChanged);

        private static void CultureFieldNamePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AXNumericEdit axNumericEdit)
            {
                if (newValue is string culture)
                {
                    // Only the exact string "EUR" keeps "EUR"; any other string gives the suffix
                    // "Kč", while a null value leaves the suffix as it was.
                    if (culture == "EUR")
                    {
                        axNumericEdit.Suffix = "EUR";
                    }
                    else
                    {
                        axNumericEdit.Suffix = "Kč";
                    }
                }
            }
        }

        private static void PostfixFieldNamePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is AXNumericEdit axNumericEdit)
            {
                if (newValue is string postfix)
                {
                    // Blank or whitespace values keep the previous DisplayFormat; a postfix such
                    // as "m" gives "0.# m", showing 2.5 as "2.5 m", 2.56 as "2.6 m" and 3 as "3
                    // m".
                    if (!string.IsNullOrWhiteSpace(postfix))
                    {
                        axNumericEdit.DisplayFormat = $"0.# {postfix}";
                    }
                }
            }
        }

        private void AXNumericEdit_Completed(object sender, System.EventArgs e)
        {
            this.Unfocus();
        }

        private void AXNumericEdit_Focused(object sender, FocusEventArgs e)
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Other binding contexts leave IsReadOnly as it was set elsewhere.
            if (this.BindingContext is DetailDataBaseViewModel)
            {
                this.SetBinding(EditBase.IsReadOnlyProperty, "JeReadOnly");
            }
        }
    }
}
