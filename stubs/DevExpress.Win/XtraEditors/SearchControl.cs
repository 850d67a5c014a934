// Stand-in for DevExpress.XtraEditors.SearchControl (DevExpress isn't served): a text editor whose text,
// as it changes, goes through its client's search provider to the client's find filter; Enter adds it to the recent searches.
using System;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class SearchControl : MRUEdit, ISearchControl
    {
        private ISearchControlClient client;

        public new RepositoryItemSearchControl Properties => (RepositoryItemSearchControl)base.Properties;

        public override string EditorTypeName => "SearchControl";

        public ISearchControlClient Client
        {
            get => client;
            set
            {
                client?.SetSearchControl(null);
                client = value;
                client?.SetSearchControl(this);
            }
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (Properties.AllowAutoApply)
                ApplySearch();
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && !Properties.AllowAutoApply)
                ApplySearch();
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
                AddMRUItem(Convert.ToString(EditValue));
        }

        /// <summary>Asked before a search text joins the recent searches (the list's top); a handler may cancel it.</summary>
        public event Controls.AddingMRUItemEventHandler AddingMRUItem;

        private void AddMRUItem(string text)
        {
            if (string.IsNullOrEmpty(text) || Properties.Items.Contains(text))
                return;
            var e = new Controls.AddingMRUItemEventArgs(text);
            AddingMRUItem?.Invoke(this, e);
            if (!e.Cancel)
                Properties.Items.Insert(0, e.Item);
        }

        /// <summary>Filters the client (the editor's own, else its settings') by the text.</summary>
        private void ApplySearch()
        {
            ISearchControlClient target = client ?? Properties.Client;
            if (target == null)
                return;
            using (SearchControlProviderBase provider = target.CreateSearchProvider())
                target.ApplyFindFilter(provider?.GetCriteriaInfo(new SearchControlQueryParamsEventArgs(Convert.ToString(EditValue))));
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public enum ShowDefaultButtonsMode { Default, Always, AutoChangeSearchToClear, AutoShowClear }

    public class RepositoryItemSearchControl : RepositoryItemMRUEdit
    {
        public bool ShowSearchByButton { get; set; }
        public ShowDefaultButtonsMode ShowDefaultButtonsMode { get; set; }
        public int FindDelay { get; set; } = 1000;

        /// <summary>The control the editors of these settings search in.</summary>
        public ISearchControlClient Client { get; set; }

        /// <summary>Whether the search runs as the text changes (else on Enter).</summary>
        public bool AllowAutoApply { get; set; } = true;
    }

    /// <summary>The button that clears a search editor.</summary>
    public class ClearButton : Controls.EditorButton
    {
        public ClearButton() : base(Controls.ButtonPredefines.Clear) { }
    }

    /// <summary>The button that runs a search editor's search.</summary>
    public class SearchButton : Controls.EditorButton
    {
        public SearchButton() : base(Controls.ButtonPredefines.Search) { }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public delegate void AddingMRUItemEventHandler(object sender, AddingMRUItemEventArgs e);

    public class AddingMRUItemEventArgs : System.ComponentModel.CancelEventArgs
    {
        public AddingMRUItemEventArgs(object item) { Item = item; }

        public object Item { get; set; }
    }
}
