/*
 * Declares enumerations for how filters combine, which viewer control is used, three-state
 * switches, when columns are shown and what kind of data source is bound, each with explicit
 * numeric values.
 */
namespace Torravio.Framework.Application
{
    public enum AXFilterOperationEnum
    {
        And = 0,
        Or = 1,
    }

    public enum AXViewerControlType
    {
        Grid = 0,
        Tree = 1,
        Calendar = 2,
        Pivot = 3,
        Custom = 4,
        None = 5,
        CategoryView = 6,
    }

    public enum AlwaysNeverEnum
    {
        Default = 0,
        Always = 1,
        Never = 2,
    }

    public enum ColumnsViewModeEnum
    {
        OnlyWhenVisible = 0,
        Always = 1,
        Summary = 2,
    }

    public enum DataSourceTypeEnum
    {
        DataObject = 0,
        Collection = 1,
        View = 2,
        Site = 3,
        Other = 4,
    }
}
