using Dapper;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Security.Principal;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Totals for one wage type on one payroll document. All quantities are decimal, so fractional
    /// days and hours are kept without rounding. Every total starts at zero when the object is
    /// constructed, until it is assigned.
    /// </summary>
    public class CursorSumarDruhuMzdyNaDokladu
    {
        public CursorSumarDruhuMzdyNaDokladu()
        {
        }

        /// <summary>
        /// Druh mzdy
        /// </summary>
        public DruhMzdy DruhMzdy { get; set; }
        /// <summary>
        /// Živnostiský podnikatel: Počet dnů účasti na pracovní činnosti
        /// </summary>
        public decimal Dny { get; set; }
        /// <summary>
        /// Počet kalendářních dnů nemoci
        /// </summary>
        public decimal KD { get; set; }
        /// <summary>
        /// Počet pracovních dnů nemoci
        /// </summary>
        public decimal PD { get; set; }
        /// <summary>
        /// Počet pracovních hodin nemoci
        /// </summary>
        public decimal PH { get; set; }
        /// <summary>
        /// Podnikatel: Doba trvání ostatních dosažených příjmů
        /// </summary>
        public decimal Hodiny { get; set; }
        /// <summary>
        /// Mzda v troj-míst. formátu
        /// </summary>
        public decimal Castka { get; set; }
    }
}
