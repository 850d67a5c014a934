// Stand-in for the search-client contract of DevExpress.Utils (DevExpress isn't served): a SearchControl
// asks its client for a provider, the provider turns the typed text into search info, and the client
// applies it.
using System;

namespace DevExpress.Utils
{
    public interface ISearchControl
    {
        ISearchControlClient Client { get; set; }
    }

    public interface ISearchControlClient
    {
        void SetSearchControl(ISearchControl searchControl);
        SearchControlProviderBase CreateSearchProvider();
        void ApplyFindFilter(SearchInfoBase searchInfo);
        bool IsAttachedToSearchControl { get; }
    }

    public abstract class SearchInfoBase
    {
        public abstract string SearchText { get; }
    }

    public class SearchControlQueryParamsEventArgs : EventArgs
    {
        public SearchControlQueryParamsEventArgs(string searchText) => SearchText = searchText;
        public string SearchText { get; }
        /// <summary>How the text is matched (Contains unless set).</summary>
        public DevExpress.Data.Filtering.FilterCondition FilterCondition { get; set; } = DevExpress.Data.Filtering.FilterCondition.Contains;
    }

    public abstract class SearchControlProviderBase : IDisposable
    {
        internal SearchInfoBase GetCriteriaInfo(SearchControlQueryParamsEventArgs args) => GetCriteriaInfoCore(args);

        protected abstract SearchInfoBase GetCriteriaInfoCore(SearchControlQueryParamsEventArgs args);

        protected virtual void DisposeCore() { }

        public void Dispose() => DisposeCore();
    }

    /// <summary>Hands the typed text on as it is, as the find text of the client.</summary>
    internal sealed class FindTextSearchProvider : SearchControlProviderBase
    {
        protected override SearchInfoBase GetCriteriaInfoCore(SearchControlQueryParamsEventArgs args) => new FindText(args.SearchText);

        private sealed class FindText : SearchInfoBase
        {
            private readonly string text;

            public FindText(string text) => this.text = text;

            public override string SearchText => text;
        }
    }
}
