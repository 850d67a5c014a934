/*
 * Holds one line of a SablonaPrikazKUhrade template as a DatovyObjekt in an XPO Session. Its
 * properties match those of SablonaRadekPokladny in name and order. Only the template type, the
 * association string and the movement type differ. Each value passes through GetMemberValue and
 * SetMemberValue on its backing field, and none is derived from another.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek příkazu k úhradě")]
    public class SablonaRadekPrikazuKUhrade : DatovyObjekt
    {
        public SablonaRadekPrikazuKUhrade(Session session) : base(session) { }

        SablonaPrikazKUhrade _Sablona;
        /// <summary>
        /// Must equal the association string on SablonaPrikazKUhrade's collection end for XPO to
        /// connect the two.
        /// </summary>
        [Association("SablonaPU-RadkySablonyPU"), AXBindable(nazev: "Šablona")]
        public SablonaPrikazKUhrade Sablona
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
        /// Uses DruhPohybuBanky, not the DruhPohybuPokladny type of the cash-register line, even
        /// though the property name is the same.
        /// </summary>
        DruhPohybuBanky _DruhPohybuHodnota;
        [AXBindable(nazev: "DruhPohybuHodnota")]
        public DruhPohybuBanky DruhPohybuHodnota
        {
            get
            {
                return GetMemberValue(ref _DruhPohybuHodnota);
            }
            set
            {
                SetMemberValue(value, ref _DruhPohybuHodnota);
            }
        }

        /// <summary>
        /// Decimal amount stored as given, with no validation in this class.
        /// </summary>
        decimal _Castka;
        [AXBindable(nazev: "Castka")]
        public decimal Castka
        {
            get
            {
                return GetMemberValue(ref _Castka);
            }
            set
            {
                SetMemberValue(value, ref _Castka);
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

        /// <summary>
        /// Stredisko, Cinnost, Zakazka and Ucet are nullable references carried over unchanged.
        /// </summary>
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

        Ucet _Ucet;
        [AXBindable(nazev: "Účet")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue(ref _Ucet);
            }
            set
            {
                SetMemberValue(value, ref _Ucet);
            }
        }
    }
}
