/*
 * Multiline text editor styled from the same application resources as the other editors. Clearing
 * needs a confirmation dialog, and Completed removes focus. When the binding context is a
 * DetailDataBaseViewModel, read-only state is bound to JeReadOnly and the clear icon follows
 * JeEditovan. The icon is recomputed on every PropertyChanged of that model.
 */
using DevExpress.XamarinForms.Editors;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class AXMultilineEdit : MultilineEdit
    {
        public AXMultilineEdit()
        {
            this.Completed += AXTextEdit_Completed;
            ClearIconClicked += AXMultilineEdit_ClearIconClicked;
            this.BoxMode = (BoxMode)Application.Current.Resources["boxmode"];
            this.TextFontSize = (double)Application.Current.Resources["NormalTextSize"];
            this.BackgroundColor= (Color)Application.Current.Resources["TextBackgroudColor"];
            this.FocusedBorderColor = this.BorderColor;
            this.FocusedLabelColor = this.LabelColor;
            this.BoxPadding = (Thickness)Application.Current.Resources["boxpadding"];
            Margin = (Thickness)Application.Current.Resources["boxmargin"];
        }

        private async void AXMultilineEdit_ClearIconClicked(object sender, HandledEventArgs e)
        {
            // Marking the event handled stops the editor's default clear, so the text is emptied
            // only after the user confirms.
            e.Handled = true;
            var odpoved = await SupervisorMobile.ConfirmAsync("Přejete si opravdu vymazat celý text?");
            if (odpoved)
            {
                // Setting null rather than an empty string empties the text.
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
                // Sets the starting state here because PropertyChanged only reports later changes:
                // JeEditovan true shows the clear icon while editing, false never shows it.
                this.ClearIconVisibility = viewModel.JeEditovan ? IconVisibility.WhileEditing : IconVisibility.Never;

            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-reads the current binding context instead of the sender, and updates for any
            // property name, not only JeEditovan.
            if (BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel model)
            {
                this.ClearIconVisibility = model.JeEditovan ? IconVisibility.WhileEditing : IconVisibility.Never;
            }
        }
    }
}
