/*
 * Quantity-based price row owned by one CenaProduktu through an XPO association, holding an
 * integer minimum and maximum quantity and a decimal price.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Množstevní sleva")]
    public class MnozstevniSleva : DatovyObjekt
    {
        public MnozstevniSleva(Session session)
            : base(session)
        {
        }
        
        private CenaProduktu _CenaProduktu;
        /// <summary>
        /// The association name must match the collection declared on CenaProduktu for XPO to pair
        /// the two ends and keep them in sync.
        /// </summary>
        [Association("CenaProduktu-MnozstevniSlevy")]
        public CenaProduktu CenaProduktu
        {
            get
            {
                return GetMemberValue("CenaProduktu", ref this._CenaProduktu);
            }
            set
            {
                SetMemberValue("CenaProduktu", value, ref this._CenaProduktu);
            }
        }

        private int _MinMnozstvi;
        /// <summary>
        /// Min and max are ints, so fractional quantities cannot be stored, and both are 0 when
        /// unset.
        /// </summary>
        [AXBindable("Minimální množství")]
        public int MinMnozstvi
        {
            get
            {
                return GetMemberValue("MinMnozstvi", ref this._MinMnozstvi);
            }
            set
            {
                SetMemberValue("MinMnozstvi", value, ref this._MinMnozstvi);
            }
        }

        private int _MaxMnozstvi;
        [AXBindable("Maximální množství")]
        public int MaxMnozstvi
        {
            get
            {
                return GetMemberValue("MaxMnozstvi", ref this._MaxMnozstvi);
            }
            set
            {
                SetMemberValue("MaxMnozstvi", value, ref this._MaxMnozstvi);
            }
        }

        private decimal _Cena;
        /// <summary>
        /// A decimal avoids binary rounding of prices. The "n3" argument matches the .NET numeric
        /// format with three decimals, so 1234.5 would show as 1,234.500 under an English culture.
        /// </summary>
        [AXBindable("Cena", "n3")]
        public decimal Cena
        {
            get
            {
                return GetMemberValue("Cena", ref this._Cena);
            }
            set
            {
                SetMemberValue("Cena", value, ref this._Cena);
            }
        }
    }
}
