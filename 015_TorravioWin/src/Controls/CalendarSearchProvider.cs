/*
 * Search control provider that turns a query into a CalendarSearchInfo carrying the typed text and
 * filter condition unchanged, with no criteria built here. DisposeCore is empty because the
 * provider holds nothing to release.
 */
using DevExpress.Utils;
using DevExpress.Data.Filtering;

namespace Torravio.Win.Controls
{
    public class CalendarSearchProvider : SearchControlProviderBase
    {
        public CalendarSearchProvider()
        {
        }
        protected override void DisposeCore()
        {
        }
        protected override DevExpress.Utils.SearchInfoBase GetCriteriaInfoCore(SearchControlQueryParamsEventArgs args)
        {
            return new CalendarSearchInfo(args.SearchText, args.FilterCondition);
        }
    }
    /// <summary>
    /// Holds the search text read-only and the filter condition as a settable property.
    /// </summary>
    public class CalendarSearchInfo : SearchInfoBase
    {
        string text;
        public CalendarSearchInfo(string t, FilterCondition condition)
        {
            text = t;
            FilterCondition = condition;
        }
        public override string SearchText
        {
            get
            {
                return text;
            }
        }

        public FilterCondition FilterCondition { get; set; }
    }
}
