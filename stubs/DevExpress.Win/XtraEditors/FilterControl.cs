// Stand-in for DevExpress's filter editor family (DevExpress isn't served): FilterControl and its filter columns, as
// the desktop's AXFilterControl and MyFilteredColumn use them. The editor is plain: the criteria as text (parsed on
// leaving the text, or on Enter) above the list of its columns; a double-click on a column puts its field in the text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Data
{
    /// <summary>A member a filter column stands for, with the column it belongs under.</summary>
    public interface IBoundProperty
    {
        string Name { get; }

        IBoundProperty Parent { get; }
    }

    /// <summary>A data column described by its property.</summary>
    public class DataColumnInfo
    {
        public DataColumnInfo(PropertyDescriptor descriptor, bool visible)
        {
            PropertyDescriptor = descriptor;
            Visible = visible;
        }

        public PropertyDescriptor PropertyDescriptor { get; }

        public bool Visible { get; }

        public string Name => PropertyDescriptor.Name;

        public string Caption => PropertyDescriptor.DisplayName;

        public Type Type => PropertyDescriptor.PropertyType;
    }
}

namespace DevExpress.XtraEditors.Filtering
{
    /// <summary>A column the filter editor offers.</summary>
    public abstract class FilterColumn : IBoundProperty, IDisposable
    {
        public virtual string FieldName { get; set; }

        public virtual string ColumnCaption => FieldName;

        public virtual Type ColumnType => typeof(object);

        /// <summary>The editor for the column's values: a text editor unless a column says otherwise.</summary>
        public virtual RepositoryItem ColumnEditor => new RepositoryItemTextEdit();

        public virtual bool AllowItemCollectionEditor => true;

        public virtual FilterColumnClauseClass ClauseClass => default(FilterColumnClauseClass);

        public virtual Image Image => null;

        public virtual List<IBoundProperty> Children => new List<IBoundProperty>();

        public virtual bool HasChildren => Children.Count > 0;

        public virtual bool IsAggregate => false;

        public virtual bool IsList => false;

        public IBoundProperty Parent { get; set; }

        string IBoundProperty.Name => FieldName;

        public virtual void Dispose() { }
    }

    /// <summary>A filter column over a data column; isList marks a collection member.</summary>
    public class DataColumnInfoFilterColumn : FilterColumn
    {
        private readonly bool isList;

        public DataColumnInfoFilterColumn(DataColumnInfo column, bool isList)
        {
            Column = column;
            this.isList = isList;
            FieldName = column.Name;
        }

        public DataColumnInfo Column { get; }

        public override string ColumnCaption => Column.Caption;

        public override Type ColumnType => Column.Type;

        public override bool IsList => isList;
    }

    public class FilterColumnCollection : Collection<FilterColumn>
    {
    }

    public class FilterChangedEventArgs : EventArgs
    {
    }

    public delegate void FilterChangedEventHandler(object sender, FilterChangedEventArgs e);

    public class CreateCriteriaCustomParseEventArgs : EventArgs
    {
    }

    public class CreateCriteriaParseContextEventArgs : EventArgs
    {
    }

    public enum DateTimeFunctionsShowMode
    {
        Standard,
        Advanced
    }
}

namespace DevExpress.XtraEditors
{
    public enum FilterControlAllowAggregateEditing
    {
        No,
        Aggregate,
        AggregateWithCondition
    }

    public class FilterControl : XtraUserControl
    {
        private readonly TextEdit criteriaEdit = new TextEdit { Dock = DockStyle.Top };
        private readonly ListBox columnList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private CriteriaOperator filterCriteria;

        public FilterControl()
        {
            Controls.Add(columnList);
            Controls.Add(criteriaEdit);
            criteriaEdit.Leave += (s, e) => ApplyText();
            criteriaEdit.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) ApplyText(); };
            columnList.DoubleClick += (s, e) =>
            {
                if (columnList.SelectedIndex >= 0)
                    criteriaEdit.Text = (criteriaEdit.Text + " [" + FilterColumns[columnList.SelectedIndex].FieldName + "]").TrimStart();
            };
        }

        public event FilterChangedEventHandler FilterChanged;

        public event EventHandler<CreateCriteriaCustomParseEventArgs> CreateCriteriaCustomParse;

        public event EventHandler<CreateCriteriaParseContextEventArgs> CreateCriteriaParseContext;

        public CriteriaOperator FilterCriteria
        {
            get => filterCriteria;
            set
            {
                filterCriteria = value;
                criteriaEdit.Text = ReferenceEquals(value, null) ? "" : value.ToString();
                FilterChanged?.Invoke(this, new FilterChangedEventArgs());
            }
        }

        public FilterColumnCollection FilterColumns { get; private set; } = new FilterColumnCollection();

        /// <summary>Whether the column list is shown sorted by caption (otherwise in the collection's order).</summary>
        public bool SortFilterColumns { get; set; } = true;

        /// <summary>The data the columns describe.</summary>
        public object SourceControl { get; set; }

        public void SetFilterColumnsCollection(FilterColumnCollection columns)
        {
            FilterColumns = columns ?? new FilterColumnCollection();
            var captions = new List<string>();
            foreach (FilterColumn column in FilterColumns)
                captions.Add(column.ColumnCaption);
            if (SortFilterColumns)
            {
                var sorted = new List<FilterColumn>(FilterColumns);
                sorted.Sort((a, b) => string.Compare(a.ColumnCaption, b.ColumnCaption, StringComparison.CurrentCulture));
                FilterColumns = new FilterColumnCollection();
                captions.Clear();
                foreach (var column in sorted)
                {
                    FilterColumns.Add(column);
                    captions.Add(column.ColumnCaption);
                }
            }
            columnList.DataSource = captions;
        }

        /// <summary>The editor being typed in, while it has the focus.</summary>
        public BaseEdit ActiveEditor => criteriaEdit.ContainsFocus ? criteriaEdit : null;

        public FilterControlAllowAggregateEditing AllowAggregateEditing { get; set; }

        public DefaultBoolean AllowCustomExpressions { get; set; }

        public int NodeSeparatorHeight { get; set; }

        public DefaultBoolean ShowCustomFunctions { get; set; }

        public DateTimeFunctionsShowMode ShowDateTimeFunctions { get; set; }

        public bool ShowGroupCommandsIcon { get; set; }

        public bool ShowOperandTypeIcon { get; set; }

        public bool UseMenuForOperandsAndOperators { get; set; }

        /// <summary>Parses the typed text into the criteria; text that does not parse stays for the user to mend.</summary>
        private void ApplyText()
        {
            string text = criteriaEdit.Text?.Trim();
            if (text == (ReferenceEquals(filterCriteria, null) ? "" : filterCriteria.ToString()))
                return;
            CreateCriteriaParseContext?.Invoke(this, new CreateCriteriaParseContextEventArgs());
            CriteriaOperator parsed;
            try
            {
                parsed = string.IsNullOrEmpty(text) ? null : CriteriaOperator.Parse(text);
            }
            catch (Exception)
            {
                CreateCriteriaCustomParse?.Invoke(this, new CreateCriteriaCustomParseEventArgs());
                return;
            }
            FilterCriteria = parsed;
        }
    }
}
