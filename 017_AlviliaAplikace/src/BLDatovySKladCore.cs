/*
 * Adds to the partial class a nested enum whose two values name a database type.
 */
using Torravio.Framework;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo;
using DevExpress.Utils.Menu;
using DevExpress.Utils;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public partial class BLDatovySKladCore
    {
        /// <summary>
        /// With default numbering VFP is 0 and MSSQL is 1, so reordering changes their integer
        /// values.
        /// </summary>
        public enum TypDatabaseProImportEnum
        {
            VFP,
            MSSQL
        }
    }
}
