// Stand-in for DevExpress.XtraEditors.TableLayout (DevExpress isn't served): the rows, columns and spans
// of a tile template's table, kept as the code sets them.
namespace DevExpress.XtraEditors.TableLayout
{
    public class TableColumnDefinition
    {
        public TableDefinitionLength Length { get; set; } = new TableDefinitionLength();
    }

    public class TableRowDefinition
    {
        public TableDefinitionLength Length { get; set; } = new TableDefinitionLength();
    }

    public class TableDefinitionLength
    {
        public double Value { get; set; }
        public TableDefinitionLengthType Type { get; set; }
    }

    public enum TableDefinitionLengthType { Star, Pixel }

    public class TableSpan
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; } = 1;
        public int ColumnSpan { get; set; } = 1;
    }
}
