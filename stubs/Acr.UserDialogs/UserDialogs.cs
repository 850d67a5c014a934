// Stand-in for Acr.UserDialogs: the dialogs are shown through the current Xamarin.Forms page
// (DisplayAlert, DisplayActionSheet); only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public ActionSheetOption Cancel { get; set; }
        public ActionSheetOption Destructive { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetCancel(string text = null, Action action = null)
        {
            Cancel = new ActionSheetOption(text ?? "Cancel", action);
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null)
        {
            Options.Add(new ActionSheetOption(text, action));
            return this;
        }
    }

    public class ConfirmConfig
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public Action<bool> OnAction { get; set; }
    }

    public interface IUserDialogs
    {
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        IDisposable ActionSheet(ActionSheetConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        IDisposable Confirm(ConfirmConfig config);
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    /// <summary>Entry point: <see cref="Instance"/> shows the dialogs on the current page; a host may put another in its place.</summary>
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new FormsUserDialogs();
    }

    /// <summary>Dialogs on the current Xamarin.Forms page; loading shows as the page's busy indicator.</summary>
    public class FormsUserDialogs : IUserDialogs
    {
        /// <summary>
        /// Unlike Acr.UserDialogs, every dialog here needs a Forms MainPage, and one is shown
        /// without a page throws InvalidOperationException.
        /// </summary>
        static Page Current => Application.Current?.MainPage ?? throw new InvalidOperationException("No page to show a dialog on.");

        /// <summary>
        /// The cancellation token is ignored in this stub, whereas in the library cancelling it
        /// dismisses the dialog.
        /// </summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
            => Current.DisplayActionSheet(title, cancel, destructive, buttons);

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            Current.DisplayActionSheet(config.Title, config.Cancel?.Text, config.Destructive?.Text, config.Options.Select(o => o.Text).ToArray())
                .ContinueWith(t =>
                {
                    // The chosen button is matched back to its option by its text, so the first
                    // option with that text wins, and the Cancel and Destructive options are
                    // checked only after the listed ones.
                    var chosen = config.Options.FirstOrDefault(o => o.Text == t.Result)
                        ?? (config.Cancel?.Text == t.Result ? config.Cancel : config.Destructive?.Text == t.Result ? config.Destructive : null);
                    chosen?.Action?.Invoke();
                }, TaskScheduler.Default);
            // Disposing the returned object does nothing here, whereas in the library it dismisses
            // the dialog.
            return new Done();
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            => Current.DisplayAlert(title, message, okText ?? "Ok", cancelText ?? "Cancel");

        public IDisposable Confirm(ConfirmConfig config)
        {
            ConfirmAsync(config.Message, config.Title, config.OkText, config.CancelText)
                .ContinueWith(t => config.OnAction?.Invoke(t.Result), TaskScheduler.Default);
            return new Done();
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            AlertAsync(message, title, okText);
            return new Done();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            => Current.DisplayAlert(title, message, okText ?? "Ok");

        public void ShowLoading(string title = null)
        {
            // The title is ignored and no loading dialog appears: only the page's busy flag is
            // set.
            Current.IsBusy = true;
        }

        public void HideLoading()
        {
            if (Application.Current?.MainPage != null) Application.Current.MainPage.IsBusy = false;
        }

        class Done : IDisposable
        {
            public void Dispose() { }
        }
    }
}
