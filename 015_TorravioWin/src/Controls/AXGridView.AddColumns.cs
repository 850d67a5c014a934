using System.Collections;
using System.Linq;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    public partial class AXGridView
    {
        /// <summary>
        /// Shows the view's columns (AXColumnBase items of the list) in the grid, each as an AXGridColumn; a
        /// column already shown is not added twice, and with refresh it takes its column's settings again; a
        /// lookup column gets its lookup editor.
        /// Written from its callers (the view's column list changing, and UpdateColumnsFromDataField).
        /// </summary>
        public void AddColumns(IList columns, bool refresh = false)
        {
            if (columns == null)
                return;
            BeginUpdate();
            try
            {
                foreach (object item in columns)
                {
                    if (!(item is AXColumnBase column))
                        continue;
                    AXGridColumn shown = Columns.OfType<AXGridColumn>().FirstOrDefault(c => c.AXColumn == column);
                    if (shown != null)
                    {
                        if (refresh)
                            shown.UpdateControl();
                        continue;
                    }
                    var gridColumn = new AXGridColumn();
                    // A reference column picks its value in the lookup, as AXTreeList gives its columns their editors.
                    if (column is AXLookupColumn lookup)
                        gridColumn.ColumnEdit = new AXRepositoryItemHledacek() { LookupInfoProvider = lookup, EditorProvider = this };
                    Columns.Add(gridColumn);
                    gridColumn.AXColumn = column;
                }
            }
            finally
            {
                EndUpdate();
            }
            InvalidateAXColumnCache();
        }
    }
}
