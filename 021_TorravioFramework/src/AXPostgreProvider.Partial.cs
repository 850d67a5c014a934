/*
 * Extends the XPO PostgreSQL provider with the same command timeout and query accounting as the
 * SQL Server provider. Commands use the instance timeout or SupervisorCore.CommandTimeout. Query
 * commands whose SQL contains "insert" instead fall back to 5 seconds. SelectData adds each call's
 * elapsed time and statement count to SupervisorCore totals.
 */
namespace Torravio.Framework
{
    using System;
    using DevExpress.Xpo.DB;
    public partial class AXPostgreProvider : PostgreSqlConnectionProvider
    {
        public AXPostgreProvider(System.Data.IDbConnection connection, AutoCreateOption autoCreateOption, int? timeout = null) : base(connection, autoCreateOption)
        {
            this.timeout = timeout;
        }
        public override System.Data.IDbCommand CreateCommand()
        {
            var dbcommand = base.CreateCommand();
            dbcommand.CommandTimeout = timeout ?? SupervisorCore.CommandTimeout;
            return dbcommand;
        }
        protected override System.Data.IDbCommand CreateCommand(DevExpress.Xpo.DB.Helpers.Query query)
        {
            var dbcommand = base.CreateCommand(query);
            // The match is a case-insensitive substring, so any SQL text containing "insert"
            // qualifies. This includes an identifier with that word in its name.
            if (query.Sql?.ToLower().Contains("insert") ?? false)
            {
                dbcommand.CommandTimeout = timeout ?? 5; //u insertu bez nastaveneho timeoutu dám jen 5 sekund, aby to dlouho neceklo..
                foreach (DevExpress.Data.Filtering.OperandValue a in query.Parameters)
                {

                };
            }
            return dbcommand;
        }
        public override SelectedData SelectData(params SelectStatement[] selects)
        {
            var dtn = DateTime.Now;
            var selectedData = base.SelectData(selects);
            // The elapsed time is measured with DateTime.Now, so it includes everything the base
            // call does.
            SupervisorCore.TotalQueryTime += DateTime.Now - dtn;
            SupervisorCore.TotalNumberOfQueries += selects.Length;

            return selectedData;
        }
        public override string FormatSelect(string selectedPropertiesSql, string fromSql, string whereSql, string orderBySql, string groupBySql, string havingSql, int topSelectedRecords)
        {
            return base.FormatSelect(selectedPropertiesSql, fromSql, whereSql, orderBySql, groupBySql, havingSql, topSelectedRecords);
        }
    }
}
