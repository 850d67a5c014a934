using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// A tree list column shown for a framework column (AXTreeList builds one per view column), as
    /// AXGridColumn is for the grid: the column model, its appearance per row, its hyperlink flag and the
    /// editor used while the tree is read-only. Written from its callers and its grid counterpart.
    /// </summary>
    public class AXTreeColumn : TreeListColumn
    {
        public RepositoryItem ReadOnlyEdit;

        public AXColumnBase AXColumn { get; set; }

        public virtual void CustomAppearance(object row, AppearanceObject appearance)
        {
            AXColumn.CustomAppearance(row, appearance);
        }

        bool? isHyperlink;

        /// <summary>Read from the column model once.</summary>
        public bool IsHyperlink
        {
            get
            {
                if (isHyperlink == null)
                    isHyperlink = AXColumn.IsHypertext;
                return isHyperlink.Value;
            }
        }
    }
}
