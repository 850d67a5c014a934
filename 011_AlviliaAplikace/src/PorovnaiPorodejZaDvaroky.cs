/*
 * Holds a pair of decimal amounts for the current and the previous year as plain properties over
 * private fields, with no validation or derived values; both start at zero.
 */
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Porovnání TentoRok + PredchoziRok
    /// </summary>
    public class PorovnaiPorodejZaDvaroky
    {
        private decimal _PredchoziRok;
        private decimal _TentoRok;

        /// <summary>
        /// Tento rok
        /// </summary>
        public decimal TentoRok 
        {
            
            get
            {
                return _TentoRok;
            }
            set
            {
                _TentoRok = value;
            }
        }
        /// <summary>
        /// Minulý rok
        /// </summary>
        public decimal PredchoziRok 
        {
          
            get
            {
                return _PredchoziRok;
            }
            set 
            { 
                _PredchoziRok = value;
            }
        }
    }
}
