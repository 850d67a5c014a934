// Stand-in for DevExpress XPO (not served here): members the framework's views (021 AXView, AXViewRecord)
// and forms (018 AXForm) call that the stand-in did not have yet, added with Torravio.Core:
// the grouped form of Session.SelectData, the IdList of a compound key and the reason of an object change.
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>Why an object changed (ObjectChangeEventArgs.Reason).</summary>
    public enum ObjectChangeReason { PropertyChanged, Reset, CancelEdit, EndEdit, BeginEdit }

    public static class SessionSelectDataExtensions
    {
        /// <summary>
        /// SelectData with grouping and paging: the rows of the expressions for the objects that fit the
        /// criteria; with group properties, one row per distinct group (rows with equal values count once);
        /// then <paramref name="skipSelectedRecords"/> rows are skipped and at most <paramref name="topSelectedRecords"/>
        /// (0: all) returned.
        /// </summary>
        public static List<object[]> SelectData(this Session session, XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria,
            CriteriaOperatorCollection groupProperties, CriteriaOperator groupCriteria, bool selectDeleted, int skipSelectedRecords, int topSelectedRecords,
            SortingCollection sorting)
        {
            IEnumerable<object[]> rows = session.SelectData(classInfo, properties, criteria, selectDeleted, 0, sorting);
            if (groupProperties != null && groupProperties.Count > 0)
                rows = rows.GroupBy(r => string.Join("\u0001", r.Select(v => v?.ToString() ?? "\u0000"))).Select(g => g.First());
            if (skipSelectedRecords > 0)
                rows = rows.Skip(skipSelectedRecords);
            if (topSelectedRecords > 0)
                rows = rows.Take(topSelectedRecords);
            return rows.ToList();
        }
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>The values of a compound key, in the order of its members.</summary>
    public class IdList : List<object>
    {
    }
}

