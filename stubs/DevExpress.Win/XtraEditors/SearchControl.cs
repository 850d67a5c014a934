// Stand-in for DevExpress.XtraEditors.SearchControl (DevExpress isn't served): a text editor whose text,
// as it changes, goes through its client's search provider to the client's find filter.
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
            if (client == null)
                return;
            using (SearchControlProviderBase provider = client.CreateSearchProvider())
                client.ApplyFindFilter(provider?.GetCriteriaInfo(new SearchControlQueryParamsEventArgs(Convert.ToString(EditValue))));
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
    }
}
