// Stand-in for DevExpress.XtraPivotGrid (DevExpress isn't served): the field settings the framework's pivot
// field (018 AXPivotField) keeps; added by the Torravio.Core work (issue 5). Only the default values, as no
// caller names another.
namespace DevExpress.XtraPivotGrid
{
    /// <summary>How a pivot field groups its values.</summary>
    public enum PivotGroupInterval
    {
        Default,
    }

    /// <summary>How the number of top values a pivot field shows is counted.</summary>
    public enum PivotTopValueType
    {
        Absolute,
    }
}
