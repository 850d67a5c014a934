// Stand-in for DevExpress.PivotGrid.DataBinding (DevExpress isn't served): where a pivot field takes its
// values from, a data-source column or an expression.
namespace DevExpress.PivotGrid.DataBinding
{
    public abstract class DataBindingBase
    {
    }

    public class DataSourceColumnBinding : DataBindingBase
    {
        public DataSourceColumnBinding() { }
        public DataSourceColumnBinding(string columnName) { ColumnName = columnName; }
        public string ColumnName { get; set; }
    }

    public class ExpressionDataBinding : DataBindingBase
    {
        public ExpressionDataBinding() { }
        public ExpressionDataBinding(string expression) { Expression = expression; }
        public string Expression { get; set; }
    }
}
