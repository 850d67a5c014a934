/*
 * Single-line text editor with the same resource styling, confirmed clearing and
 * Completed-to-unfocus behaviour as the multiline editor. When bound to a DetailDataBaseViewModel
 * it binds read-only to JeReadOnly and switches its icons from JeEditovan, both on binding and on
 * each PropertyChanged of the model.
 */
using DevExpress.XamarinForms.Editors;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    /// <summary>
    /// Tato komponenta je pou_v_na pro zad_v_n_ textov__ch informaci
    /// </summary>
    public class AXTextEdit : TextEdit
    {
        public AXTextEdit()
        {
            this.Completed += AXTextEdit_Completed;
            // The handler names mirror the multiline editor, but these handlers belong to this
            // class.
            ClearIconClicked += AXMultilineEdit_ClearIconClicked;
            this.BoxMode = (BoxMode)Application.Current.Resources["boxmode"];
            this.TextFontSize = (double)Application.Current.Resources["NormalTextSize"];
            this.BackgroundColor = (Color)Application.Current.Resources["TextBackgroudColor"];
            this.FocusedBorderColor = this.BorderColor;
            this.FocusedLabelColor = this.LabelColor;
            this.BoxPadding = (Thickness)Application.Current.Resources["boxpadding"];
            Margin = (Thickness)Application.Current.Resources["boxmargin"];
        }

        private async void AXMultilineEdit_ClearIconClicked(object sender, HandledEventArgs e)
        {
            // Handled suppresses the built-in clear; the text is set to null only when the
            // confirmation returns true.
            e.Handled = true;
            var odpoved = await SupervisorMobile.ConfirmAsync("Přejete si opravdu vymazat celý text?");
            if (odpoved)
            {
                Text = null;
            }
        }

        private void AXTextEdit_Completed(object sender, EventArgs e)
        {
            Unfocus();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel viewModel)
            {
                this.SetBinding(EditBase.IsReadOnlyProperty, "JeReadOnly");
                viewModel.PropertyChanged += Model_PropertyChanged;
                this.ClearIconVisibility = viewModel.JeEditovan ? IconVisibility.WhileEditing : IconVisibility.Never;
                // The end icon is the opposite of the clear icon: with JeEditovan true the clear
                // icon shows while editing and the end icon is hidden; with false the clear icon
                // never shows and the end icon is visible.
                this.IsEndIconVisible = !viewModel.JeEditovan;
            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the model re-applies both icon states, keeping them in step
            // with JeEditovan.
            if (BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel model)
            {
                this.ClearIconVisibility = model.JeEditovan ? IconVisibility.WhileEditing : IconVisibility.Never;
                this.IsEndIconVisible = !model.JeEditovan;
            }
        }
    }
}
