/*
 * Holds one line of a SablonaVykazPrace template as a DatovyObjekt in an XPO Session. The line
 * links to its template through the association whose other end is SablonaVykazPrace.Radky. It
 * stores a work item, days, hours, a quantity, text and analytic references, each passing through
 * GetMemberValue and SetMemberValue. Days, hours and quantity are separate doubles that nothing
 * here converts or reconciles.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek výkazu práce")]
    public class SablonaRadekVykazuPrace : DatovyObjekt
    {
        public SablonaRadekVykazuPrace(Session session) : base(session) { }

        SablonaVykazPrace _Sablona;
        /// <summary>
        /// Identical string to the Radky collection on SablonaVykazPrace; assigning a template here
        /// is what makes this line one of that template's Radky.
        /// </summary>
        [Association("SablonaVykazPrace-RadkySablonyVykazPrace"), AXBindable(nazev: "Šablona")]
        public SablonaVykazPrace Sablona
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

        /// <summary>
        /// Reference to the PolozkaPrace being reported; null until set.
        /// </summary>
        PolozkaPrace _Prace;
        [AXBindable(nazev: "Prace")]
        public PolozkaPrace Prace
        {
            get
            {
                return GetMemberValue(ref _Prace);
            }
            set
            {
                SetMemberValue(value, ref _Prace);
            }
        }

        /// <summary>
        /// Dny and Hodiny are stored independently. Setting 1 day does not change Hodiny, so both
        /// must be filled if both are needed.
        /// </summary>
        double _Dny;
        [AXBindable(nazev: "Dny")]
        public double Dny
        {
            get
            {
                return GetMemberValue(ref _Dny);
            }
            set
            {
                SetMemberValue(value, ref _Dny);
            }
        }

        double _Hodiny;
        [AXBindable(nazev: "Hodiny")]
        public double Hodiny
        {
            get
            {
                return GetMemberValue(ref _Hodiny);
            }
            set
            {
                SetMemberValue(value, ref _Hodiny);
            }
        }

        /// <summary>
        /// Unlike the float quantities on the other template lines, this one is a double, keeping
        /// about 15 to 17 significant digits.
        /// </summary>
        double _Mnozstvi;
        [AXBindable(nazev: "Mnozstvi")]
        public double Mnozstvi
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

        string _Text;
        [AXBindable(nazev: "Text")]
        public string Text
        {
            get
            {
                return GetMemberValue(ref _Text);
            }
            set
            {
                SetMemberValue(value, ref _Text);
            }
        }

        Stredisko _Stredisko;
        [AXBindable(nazev: "Středisko")]
        public Stredisko Stredisko
        {
            get
            {
                return GetMemberValue(ref _Stredisko);
            }
            set
            {
                SetMemberValue(value, ref _Stredisko);
            }
        }

        Cinnost _Cinnost;
        [AXBindable(nazev: "Činnost")]
        public Cinnost Cinnost
        {
            get
            {
                return GetMemberValue(ref _Cinnost);
            }
            set
            {
                SetMemberValue(value, ref _Cinnost);
            }
        }

        Zakazka _Zakazka;
        [AXBindable(nazev: "Zakázka")]
        public Zakazka Zakazka
        {
            get
            {
                return GetMemberValue(ref _Zakazka);
            }
            set
            {
                SetMemberValue(value, ref _Zakazka);
            }
        }
    }
}
