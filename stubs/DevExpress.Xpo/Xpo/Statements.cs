// Stand-in for DevExpress XPO (not served here): the shapes of XPO's SQL statements and their results
// (DevExpress.Xpo.DB). The in-memory store works on objects and never builds them; they exist for the
// project's providers and caches that read them.
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace DevExpress.Xpo.DB
{
    [Serializable]
    public class DBTable
    {
        public DBTable() { }
        public DBTable(string name) { Name = name; }
        public string Name { get; set; }
    }

    public class JoinNodeCollection : List<JoinNode> { }

    public class JoinNode
    {
        public JoinNode() { }
        public JoinNode(DBTable table, string alias) { Table = table; Alias = alias; }
        public DBTable Table { get; set; }
        public string Alias { get; set; }
        public CriteriaOperator Condition { get; set; }
        public JoinNodeCollection SubNodes { get; } = new JoinNodeCollection();
    }

    public abstract class BaseStatement : JoinNode
    {
        protected BaseStatement() { }
        protected BaseStatement(DBTable table, string alias) : base(table, alias) { }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
    }

    public class SortingColumn
    {
        public SortingColumn(CriteriaOperator property, SortingDirection direction) { Property = property; Direction = direction; }
        public CriteriaOperator Property { get; set; }
        public SortingDirection Direction { get; set; }
    }

    public class QuerySortingCollection : List<SortingColumn> { }

    public class SelectStatement : BaseStatement
    {
        public SelectStatement() { }
        public SelectStatement(DBTable table, string alias) : base(table, alias) { }
        public QuerySortingCollection SortProperties { get; } = new QuerySortingCollection();
        public int SkipSelectedRecords { get; set; }
        public int TopSelectedRecords { get; set; }
    }

    public abstract class ModificationStatement : BaseStatement
    {
        protected ModificationStatement() { }
        protected ModificationStatement(DBTable table, string alias) : base(table, alias) { }
        /// <summary>The values written, one for each column of Operands.</summary>
        public QueryParameterCollection Parameters { get; } = new QueryParameterCollection();
        /// <summary>The number of rows the statement must change; another number fails the write.</summary>
        public int RecordsAffected { get; set; }
    }

    /// <summary>
    /// Sets columns (Operands, values in Parameters) of the rows of a class that fit Condition. The
    /// stand-in keeps the class and its members, so that the data layer evaluates the condition on the store.
    /// </summary>
    public class UpdateStatement : ModificationStatement
    {
        public UpdateStatement() { }
        public UpdateStatement(DBTable table, string alias) : base(table, alias) { }
        internal DevExpress.Xpo.Metadata.XPClassInfo ClassInfo { get; set; }
        internal List<DevExpress.Xpo.Metadata.XPMemberInfo> Members { get; } = new List<DevExpress.Xpo.Metadata.XPMemberInfo>();
    }

    public class QueryParameterCollection : List<OperandValue>
    {
        public QueryParameterCollection() { }
        public QueryParameterCollection(params OperandValue[] parameters) : base(parameters) { }
    }

    /// <summary>A column of a table of a statement.</summary>
    public class QueryOperand : CriteriaOperator
    {
        public QueryOperand() { }
        public QueryOperand(string columnName, string nodeAlias) { ColumnName = columnName; NodeAlias = nodeAlias; }
        public string ColumnName { get; set; }
        public string NodeAlias { get; set; }
    }

    /// <summary>A subquery (an aggregate over joined rows) of a statement.</summary>
    public class QuerySubQueryContainer : CriteriaOperator
    {
        public QuerySubQueryContainer() { }
        public QuerySubQueryContainer(BaseStatement node, CriteriaOperator aggregateProperty, Aggregate aggregateType)
        {
            Node = node;
            AggregateProperty = aggregateProperty;
            AggregateType = aggregateType;
        }
        public BaseStatement Node { get; set; }
        public CriteriaOperator AggregateProperty { get; set; }
        public Aggregate AggregateType { get; set; }
    }

    [Serializable]
    public class SelectStatementResultRow
    {
        public SelectStatementResultRow() { }
        public SelectStatementResultRow(object[] values) { Values = values; }
        public object[] Values { get; set; }
    }

    [Serializable]
    public class SelectStatementResult
    {
        public SelectStatementResult() { }
        public SelectStatementResult(params SelectStatementResultRow[] rows) { Rows = rows; }
        public SelectStatementResultRow[] Rows { get; set; }
    }

    public class SelectedData
    {
        public SelectedData(params SelectStatementResult[] resultSet) { ResultSet = resultSet; }
        public SelectStatementResult[] ResultSet { get; }
    }

}

namespace DevExpress.Xpo.DB.Helpers
{
    /// <summary>SQL text with its parameters.</summary>
    public class Query
    {
        public Query(string sql) { Sql = sql; }
        public string Sql { get; }
        public QueryParameterCollection Parameters { get; } = new QueryParameterCollection();
    }
}
