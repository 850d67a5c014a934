/*
 * Extends the XPO SQL Server provider to give every command a timeout, optionally add NOLOCK hints
 * to table references, and adjust generated selects and their results. When the FROM clause
 * contains "ds_", FormatSelect splits the select list at top-level commas with
 * SplitSelectedProperties and turns single-argument sum(case ...) columns into count(distinct ...)
 * over the first quoted column they reference. SelectData answers two kinds of single-statement
 * queries without a database round trip. For every other call it adds the elapsed time and the
 * statement count to the totals kept on SupervisorCore.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace Torravio.Framework;

public class AXMSSqlProvider : MSSqlConnectionProvider{
    /// <summary>
    /// Hides the base field of the same name; when true, FormatTable appends " WITH(NOLOCK)" to
    /// each table alias, so alias N0 becomes "N0 WITH(NOLOCK)". Being static, it applies to every
    /// instance at once.
    /// </summary>
    public new static bool SelectWithNOLOCK = false;


    /// <summary>
    /// Per-instance command timeout in seconds; null makes CreateCommand use
    /// SupervisorCore.CommandTimeout.
    /// </summary>
    private int? timeout;

    public bool JeDatovySklad{ get; set; }

    /// <summary>
    /// Case-insensitive test for "ds_" anywhere in the FROM text; a null argument yields false.
    /// </summary>
    public bool RozhodniJeDatovySklad(string sqlfrom){
        return sqlfrom?.ToLower().Contains("ds_") == true;
    }

    /// <summary>
    /// When true, SelectData keeps the first unfiltered XPObjectType result for the life of this
    /// provider instance and returns it on later calls.
    /// </summary>
    public static bool CacheXPObjectTypeTable{ get; set; } = true;

    public AXMSSqlProvider(IDbConnection connection, AutoCreateOption autoCreateOption, int? timeout = null)
        : base(connection, autoCreateOption){
        this.timeout = timeout;
    }

    public override IDbCommand CreateCommand(){
        var ret = base.CreateCommand();
        ret.CommandTimeout = timeout ?? SupervisorCore.CommandTimeout;
        return ret;
    }

    protected override IDbCommand CreateCommand(Query query){
        return base.CreateCommand(query);
    }

    public override string FormatTable(string schema, string tableName, string tableAlias){
        return base.FormatTable(schema, tableName, tableAlias + (SelectWithNOLOCK ? " WITH(NOLOCK)" : null));
    }

    public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql,
        int skipSelectedRecords, int topSelectedRecords){
        var je = RozhodniJeDatovySklad(fromSql);
        if (je){
            var items = SplitSelectedProperties(selectedPropertiesSql);
            var parts = new List<string>();
            foreach (var item in items){
                // Only items that start with exactly "sum(case" and contain no comma are
                // rewritten, using the first alias."column" the regex finds: sum(case when N1."Id"
                // is null then 0 else 1 end) becomes count(distinct N1."Id"). Items where the
                // pattern is absent stay unchanged.
                if (item.StartsWith("sum(case") && item.IndexOf(',') < 0){
                    var match = Regex.Match(item, @"[A-Za-z_][A-Za-z0-9_]*\.""[^""]+""");
                    if (match.Success){
                        parts.Add("count(distinct " + match.Value + ")");
                    } else{
                        parts.Add(item);
                    }
                } else{
                    parts.Add(item);
                }
            }
            // Rejoining with a bare comma restores the original text apart from rewritten items,
            // because the splitter drops only the separating commas.
            selectedPropertiesSql = string.Join(",", parts);
        }
        return base.FormatSelect(selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, skipSelectedRecords,
            topSelectedRecords);
    }

    /// <summary>
    /// Splits on commas outside parentheses and quotes and keeps surrounding whitespace; inside a
    /// quoted run a doubled quote is an escaped quote and does not end it. For example
    /// a,f(b,c),'x,y' gives the three items a, f(b,c) and 'x,y', and an empty string gives one
    /// empty item.
    /// </summary>
    private static IEnumerable<string> SplitSelectedProperties(string sql){
        var result = new List<string>();
        var current = new StringBuilder();
        var depth = 0;
        var quote = '\0';
        for (var i = 0; i < sql.Length; i++){
            var c = sql[i];
            if (quote != '\0'){
                current.Append(c);
                if (c == quote){
                    if (i + 1 < sql.Length && sql[i + 1] == quote){
                        current.Append(sql[++i]);
                    } else{
                        quote = '\0';
                    }
                }
                continue;
            }
            if (c == '\'' || c == '"'){
                quote = c;
            } else if (c == '('){
                depth++;
            } else if (c == ')' && depth > 0){
                depth--;
            }
            if (c == ',' && depth == 0){
                result.Add(current.ToString());
                current.Clear();
            } else{
                current.Append(c);
            }
        }
        result.Add(current.ToString());
        return result;
    }

    private SelectedData objecttypeselect;

    public override SelectedData SelectData(params SelectStatement[] selects){
        if (selects.Length == 1){
            var statement = selects[0];
            // The cached result is returned before the timing code runs, so these calls add
            // nothing to the SupervisorCore totals.
            if (CacheXPObjectTypeTable && statement.Table.Name == "XPObjectType" && object.Equals(statement.Condition, null)){
                if (objecttypeselect == null){
                    objecttypeselect = base.SelectData(selects);
                }
                return objecttypeselect;
            }
            // A statement with a subquery whose aggregate property is itself a subquery container
            // without a Node gets one fixed row holding the decimals 0 and 100, and the database
            // is not queried.
            if (statement.Operands
                .Any(x => x is QuerySubQueryContainer q && q.AggregateProperty is QuerySubQueryContainer w && w.Node == null)){
                return new SelectedData(new SelectStatementResult(new SelectStatementResultRow(new object[]{0M, 100M})));
            }
        }
        // Wall-clock time from DateTime.Now covers the whole batch, and the query count rises by
        // the number of statements in it.
        var n = DateTime.Now;
        var ret = base.SelectData(selects);
        SupervisorCore.TotalQueryTime += DateTime.Now - n;
        SupervisorCore.TotalNumberOfQueries += selects.Length;
        return ret;
    }
}
