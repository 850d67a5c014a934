/*
 * Extends the XPO SQL Server provider by adjusting commands, SQL text and query results. Commands
 * get a 5-second timeout while the testing flag is set; otherwise they use the instance timeout,
 * falling back to SupervisorCore.CommandTimeout. Table references gain a WITH(NOLOCK) hint when
 * SelectWithNOLOCK is on. When the FROM clause names a "ds_" source, sum(case ...) select items
 * become count(distinct ...) items. SelectData can serve a cached XPObjectType table or a fixed
 * row for one subquery shape; every other call goes to the database, and its time and statement
 * count are added to SupervisorCore totals.
 */
namespace Torravio.Framework
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DevExpress.Xpo.DB;
    using DevExpress.Xpo.DB.Helpers;

    public partial class AXMSSqlProvider : MSSqlConnectionProvider
    {
        /// <summary>
        /// The check is case-insensitive and matches "ds_" anywhere in the FROM text, so
        /// "[dbo].[DS_Sales]" qualifies. A null FROM text gives false.
        /// </summary>
        public bool RozhodniJeDatovySklad(string sqlfrom) => sqlfrom?.ToLower().Contains("ds_") ?? false;
        public AXMSSqlProvider(System.Data.IDbConnection connection, AutoCreateOption autoCreateOption, int? timeout = null) : base(connection, autoCreateOption)
        {
            this.timeout = timeout;
        }
        public async Task<bool> TestHealthAsync()
        {
            // The testing flag is instance state, so any CreateCommand call made while it is true
            // gets the 5-second timeout.
            testing = true;
            bool succeed = false;
            try
            {
                succeed = true;
            }
            catch (Exception) { }

            testing = false;
            return succeed;
        }
        public override System.Data.IDbCommand CreateCommand()
        {
            var dbcommand = base.CreateCommand();
            // The testing flag takes priority over both the instance timeout and the shared
            // default.
            if (testing)
                dbcommand.CommandTimeout = 5; //max 5 sekund cekani
            else dbcommand.CommandTimeout = timeout ?? SupervisorCore.CommandTimeout;
            return dbcommand;
        }
        
        protected override System.Data.IDbCommand CreateCommand(Query query)
        {
            return base.CreateCommand(query);

        }
        public override string FormatTable(string schema, string tableName, string tableAlias)
        {
            // The hint is appended to the alias, so alias "N0" reaches the base as "N0
            // WITH(NOLOCK)". When the flag is off, adding null leaves the alias unchanged.
            return base.FormatTable(schema, tableName, tableAlias + (SelectWithNOLOCK ? " WITH(NOLOCK)" : null));
        }
        public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int skipSelectedRecords, int topSelectedRecords)
        {
            if (RozhodniJeDatovySklad(fromSql))
            {

                // Each comma-separated piece is checked on its own, and pieces not starting with
                // lowercase "sum(case" are kept verbatim and in order.
                var split = selectedPropertiesSql.Split(',');
                List<string> obstat = new List<string>();
                foreach (var sp in split)
                {
                    if (sp.StartsWith("sum(case"))
                    {
                        // One count(distinct ...) item is produced for each space-separated token
                        // containing a dot, with its first character removed. For example,
                        // "(N1.[Amount]" becomes "count(distinct N1.[Amount])".
                        var spl2 = sp.Split(' ');
                        for (int i = 0; i < spl2.Length; i++)
                        {
                            if (spl2[i].Contains("."))
                            {
                                obstat.Add("count(distinct " + spl2[i].Substring(1) + ")");
                            }
                        }
                    }
                    else obstat.Add(sp);

                }
                selectedPropertiesSql = string.Join(",", obstat);
            }
            return base.FormatSelect(selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, skipSelectedRecords, topSelectedRecords);
        }
        public override SelectedData SelectData(params SelectStatement[] selects)
        {
            if (selects.Length == 1)
            {
                var stat = selects[0];
                // The XPObjectType result is fetched on the first request and then reused for the
                // life of this provider instance.
                if (CacheXPObjectTypeTable && stat.Table.Name == "XPObjectType")
                {
                    if (objecttypeselect == null)
                        objecttypeselect = base.SelectData(selects);
                    return objecttypeselect;
                }
                else if (stat.Operands.Any(x => x is QuerySubQueryContainer && (x as QuerySubQueryContainer).AggregateProperty is QuerySubQueryContainer && ((x as QuerySubQueryContainer).AggregateProperty as QuerySubQueryContainer).Node == null))
                {
                    // This matches a subquery whose aggregate property is another subquery with a
                    // null Node. It returns one row of decimals 0 and 100 without querying the
                    // database.
                    return new SelectedData(new DevExpress.Xpo.DB.SelectStatementResult(new DevExpress.Xpo.DB.SelectStatementResultRow(new object[] { (decimal)0, (decimal)100 })));

                }

            }
            // Only calls that reach the database are timed and counted. The count grows by the
            // number of statements in the batch, not by one per call.
            var dtn = DateTime.Now;
            var da = base.SelectData(selects);
            SupervisorCore.TotalQueryTime += DateTime.Now - dtn;
            SupervisorCore.TotalNumberOfQueries += selects.Length;

            return da;
        }
    }


}
