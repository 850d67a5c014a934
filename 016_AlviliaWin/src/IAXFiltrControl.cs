using System;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.Filtering;
using Torravio.Framework.Application;

namespace Alvilia.Win
{
    /// <summary>The filter editor of a named filter (AXFilterControl): the filter edited, its criteria and columns, and its source.</summary>
    public interface IAXFiltrControl
    {
        event EventHandler FilterChanged;

        AXNamedFilter Filter { get; set; }

        CriteriaOperator FilterCriteria { get; }

        FilterColumnCollection FilterColumns { get; }

        IAXNamedFiltersProvider DataSource { get; set; }
    }
}
