/*
 * Passes a database name and a list of names to DocasnyAutomat.RunAutomat. Any text it returns is
 * logged in full to the supervisor event log under "Automat " plus the database, and its first 100
 * characters are stored on the request. The run reports success whenever RunAutomat returns
 * without throwing.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class FennodexParams : AXAutomatParams
    {
        public FennodexParams()
        {
        }

        public FennodexParams(string database, List<string> names)
        {
            // A null list keeps the empty default.
            if (names != null)
            {
                Names = names;
            }
            Database = database;
        }
        public List<string> Names { get; set; } = new List<string> { };
        public string Database { get; set; }
    }
    public class Fennodex : AXAutomatMetadataExplicit<FennodexParams>
    {
        public Fennodex() { }
        protected async override Task<bool> Run(FennodexParams input)
        {
            var outx = await DocasnyAutomat.RunAutomat(input);
            if (!String.IsNullOrEmpty(outx))
            {
                SupervisorCore.LogEvent("Automat " + input.Database, outx, LogSeverityEnum.Information);
                input.Log(outx.Length > 100 ? outx.Substring(0, 100) : outx);
            }
            return true;

        }
    }
}
