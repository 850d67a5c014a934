/*
 * Extends the XPO PostgreSQL provider with command timeouts and query timing. Every command gets
 * the instance timeout or SupervisorCore.CommandTimeout. Commands built from queries whose SQL
 * contains "insert" get the instance timeout or 5 seconds instead. SelectData adds the elapsed
 * wall-clock time and the statement count to the totals on SupervisorCore, and FormatSelect passes
 * its arguments straight to the base class.
 */
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System.Data;

namespace Torravio.Framework;

public class AXPostgreProvider : PostgreSqlConnectionProvider{
    public new static bool SelectWithNOLOCK = false;
    private int? timeout;

    public bool ReplaceTop1WithTop20 { get; set; }

    public AXPostgreProvider(IDbConnection connection, AutoCreateOption autoCreateOption, int? timeout = null)
        : base(connection, autoCreateOption){
        this.timeout = timeout;
    }

    public override IDbCommand CreateCommand(){
        var ret = base.CreateCommand();
        ret.CommandTimeout = timeout ?? SupervisorCore.CommandTimeout;
        return ret;
    }

    protected override IDbCommand CreateCommand(Query query){
        var ret = base.CreateCommand(query);
        // The test matches "insert" anywhere in the text regardless of case, and a null Sql skips
        // it.
        if (query.Sql?.ToLower().Contains("insert") == true){
            ret.CommandTimeout = timeout ?? 5;
            foreach (OperandValue item in query.Parameters){
            }
        }
        return ret;
    }

    public override SelectedData SelectData(params SelectStatement[] selects){
        var n = DateTime.Now;
        var ret = base.SelectData(selects);
        SupervisorCore.TotalQueryTime += DateTime.Now - n;
        SupervisorCore.TotalNumberOfQueries += selects.Length;
        return ret;
    }

    public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql,
        int topSelectedRecords){
            return base.FormatSelect(selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, topSelectedRecords);
    }
}
