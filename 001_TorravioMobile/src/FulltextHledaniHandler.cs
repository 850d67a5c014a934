/*
 * Shell search box that passes the typed text to the bound page model instead of showing its own
 * results. When the BindingContext implements IQuerableModel, confirming a query calls FilterData
 * with the text, and the clear icon calls it with null to drop the filter. The box's visibility is
 * recalculated each time the binding context changes.
 */
using System;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Mobile.Services;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Xamarin.Forms;



namespace Torravio.Mobile
{
    /// <summary>
    /// - uzivatel si zada nejake klicove slovo
    /// - PAKLIZE je to nejaky model filtrovatelny , pak to povede jemu
    /// </summary>
    public class FulltextHledaniHandler : SearchHandler
    {
        public const string placeholdersearchtext = "zde hledej ...";

        public FulltextHledaniHandler()
        {
            Placeholder = placeholdersearchtext;
            // The results dropdown is off because the bound model filters its own list.
            ShowsResults = false;
            Keyboard = Keyboard.Plain;
            // The clear icon also acts as the reset button; see OnClearPlaceholderClicked.
            ClearPlaceholderIcon = "microphone";
            ClearPlaceholderEnabled = true;
        }

        public System.Windows.Input.ICommand searchcommand { get; private set; }

        private async Task search()
        {
            if (BindingContext is IQuerableModel c)
                await c.FilterData(Query);

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            updatevisibility();
        }

        private void updatevisibility()
        {
            // With a queryable context, the box is expanded while the service has a current model
            // and collapsible otherwise; any other context leaves the visibility unchanged.
            if (BindingContext is IQuerableModel)
                SearchBoxVisibility = SupervisorMobile.TorravioService?.CurrentModel != null ? SearchBoxVisibility.Expanded : SearchBoxVisibility.Collapsible;
        }

        protected override void OnQueryChanged(string oldValue, string newValue)
        {
            base.OnQueryChanged(oldValue, newValue);
        }

        protected override async void OnClearPlaceholderClicked()
        {
            // The filter is reset before the base handling runs, so the model reloads unfiltered
            // data.
            if (BindingContext is IQuerableModel c)
                await c.FilterData(null);
            base.OnClearPlaceholderClicked();
        }

        protected override async void OnQueryConfirmed()
        {
            if (BindingContext is IQuerableModel c)
                await c.FilterData(Query);
        }

        protected override void OnFocused()
        {
            base.OnFocused();
        }
    }
}
