/*
 * Holds one line of a SablonaZalohaVystavena template as a DatovyObjekt in an XPO Session. It
 * stores only a product, a quantity and a price. Every property reads and writes its backing field
 * through GetMemberValue and SetMemberValue.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek zálohy vystavené")]
    public class SablonaRadekZalohyVystavene : DatovyObjekt
    {
        public SablonaRadekZalohyVystavene(Session session) : base(session) { }

        SablonaZalohaVystavena _Sablona;
        /// <summary>
        /// Association string that XPO matches against the template's collection end; both must
        /// stay identical.
        /// </summary>
        [Association("SablonaZV-RadkySablonyZV"), AXBindable(nazev: "Šablona")]
        public SablonaZalohaVystavena Sablona
        {
            get
            {
                return GetMemberValue(ref _Sablona);
            }
            set
            {
                SetMemberValue(value, ref _Sablona);
            }
        }

        Produkt _Produkt;
        [AXBindable(nazev: "Produkt")]
        public Produkt Produkt
        {
            get
            {
                return GetMemberValue(ref _Produkt);
            }
            set
            {
                SetMemberValue(value, ref _Produkt);
            }
        }

        /// <summary>
        /// Float quantity, so values beyond about seven significant digits are rounded when stored.
        /// </summary>
        float _Mnozstvi;
        [AXBindable(nazev: "Množství")]
        public float Mnozstvi
        {
            get
            {
                return GetMemberValue(ref _Mnozstvi);
            }
            set
            {
                SetMemberValue(value, ref _Mnozstvi);
            }
        }

        /// <summary>
        /// Decimal price; no amount is stored or computed for this line.
        /// </summary>
        decimal _Cena;
        [AXBindable(nazev: "Cena")]
        public decimal Cena
        {
            get
            {
                return GetMemberValue(ref _Cena);
            }
            set
            {
                SetMemberValue(value, ref _Cena);
            }
        }
    }
}
