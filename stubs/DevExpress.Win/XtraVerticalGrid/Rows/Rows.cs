// Stand-in for DevExpress.XtraVerticalGrid.Rows (DevExpress isn't served): rows of a vertical grid by the
// field they show.
namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool ReadOnly { get; set; }
    }

    public abstract class BaseRow
    {
        public RowProperties Properties { get; } = new RowProperties();
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public string Caption { get => Properties.Caption; set => Properties.Caption = value; }
    }

    public class EditorRow : BaseRow
    {
        public EditorRow() { }
        public EditorRow(string fieldName) { Properties.FieldName = fieldName; }
    }

    public class CategoryRow : BaseRow
    {
        public CategoryRow() { }
        public CategoryRow(string caption) { Caption = caption; }
    }
}
