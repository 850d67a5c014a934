using System.Transactions;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Část aplikace pro Mzdy
    /// </summary>
    public partial class BLMzdy
    {
        /// <summary>
        /// Druhy dnů v měsíci - počítají se kalendářní dny?
        /// </summary>
        public enum KtereDnyEnum
        {
            /// <summary>
            /// Values are bit flags: PD_Svátky 3 is 1|2, and Kalendářní_dny 7 is 1|2|4, combining
            /// all three day kinds.
            /// </summary>
            Pracovní_dny = 1, Svátky = 2, PD_Svátky = 3, So_a_Ne = 4, Kalendářní_dny = 7
        }
    }
}
