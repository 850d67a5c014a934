/*
 * Two static classes of string constants, one for grid column properties and one for column
 * summary properties, for use as arguments of [AXBindable(...)], which accepts only compile-time
 * constants. Code names each caption through its class, so the same caption, such as Mask, can
 * appear in both classes without clashing.
 */
namespace Torravio.Framework.Application
{
    /// <summary>
    /// Captions of the bindable properties of a grid column (AXColumnBase) ([AXBindable(...)] takes constants); each caption is the
    /// property's name.
    /// </summary>
    public static class AXBindableColumns
    {
        /// <summary>
        /// Entries are kept in alphabetical order. Each value equals its constant's name, so a new
        /// entry should follow both rules.
        /// </summary>
        public const string AggregatedStringSeparator = "AggregatedStringSeparator";
        public const string AllowFilter = "AllowFilter";
        public const string ApplyCustomDisplayText = "ApplyCustomDisplayText";
        public const string AutoFixedWidth = "AutoFixedWidth";
        /// <summary>
        /// The value must stay exactly as spelled here. Changing the spelling in this one place
        /// would break its match with the property's name.
        /// </summary>
        public const string AutoGenarated = "AutoGenarated";
        public const string AutoWidth = "AutoWidth";
        public const string ColumnAutoFilterCondition = "ColumnAutoFilterCondition";
        public const string ColumnFilterFieldName = "ColumnFilterFieldName";
        public const string ColumnFilterSortOrder = "ColumnFilterSortOrder";
        public const string ColumnIndex = "ColumnIndex";
        public const string DataType = "DataType";
        public const string DetailColumn = "DetailColumn";
        public const string Editable = "Editable";
        public const string FetchMode = "FetchMode";
        public const string FieldNameSortGroup = "FieldNameSortGroup";
        public const string FixedStyle = "FixedStyle";
        public const string Format = "Format";
        public const string GroupIndex = "GroupIndex";
        public const string GroupInterval = "GroupInterval";
        /// <summary>
        /// HAlignment and VAlignment are separate captions, one for horizontal and one for vertical
        /// alignment.
        /// </summary>
        public const string HAlignment = "HAlignment";
        public const string HeaderImagePosition = "HeaderImagePosition";
        public const string IsHyperButton = "IsHyperButton";
        public const string IsHypertext = "IsHypertext";
        public const string Mask = "Mask";
        public const string MaxWidth = "MaxWidth";
        public const string MinWidth = "MinWidth";
        public const string SortIndex = "SortIndex";
        public const string UnboundExpression = "UnboundExpression";
        public const string UnboundType = "UnboundType";
        public const string VAlignment = "VAlignment";
        /// <summary>
        /// Visibility and Visible are two distinct captions. Binding one does not bind the other.
        /// </summary>
        public const string Visibility = "Visibility";
        public const string Visible = "Visible";
        public const string WordWrap = "WordWrap";
    }

    /// <summary>
    /// Captions of the bindable properties of a column summary (AXColumnSummary) ([AXBindable(...)] takes constants); each caption is the
    /// property's name.
    /// </summary>
    public static class AXBindableColumnSummary
    {
        /// <summary>
        /// The summary captions form their own set, separate from the column captions above.
        /// </summary>
        public const string FieldName = "FieldName";
        public const string Mask = "Mask";
        public const string ShowInColumnName = "ShowInColumnName";
        public const string ShowInMyColumn = "ShowInMyColumn";
        public const string SummaryType = "SummaryType";
    }
}
