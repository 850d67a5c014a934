/*
 * Holds one line of a SablonaPokladniDoklad template as a DatovyObjekt in an XPO Session. Each
 * line stores a movement kind, an amount, text, and the Stredisko, Cinnost, Zakazka and Ucet
 * references. Every property goes through GetMemberValue and SetMemberValue on its backing field.
 * No value is computed from another, so the line is a plain record that the template owns through
 * the association on Sablona.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek pokladny")]
    public class SablonaRadekPokladny : DatovyObjekt
    {
        public SablonaRadekPokladny(Session session) : base(session) { }

        SablonaPokladniDoklad _Sablona;
        /// <summary>
        /// XPO links this reference to the template's collection by the string
        /// "SablonaPO-RadkySablonyPO", which must match on both ends.
        /// </summary>
        [Association("SablonaPO-RadkySablonyPO"), AXBindable(nazev: "Šablona")]
        public SablonaPokladniDoklad Sablona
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
        /// Typed as DruhPohybuPokladny; the same-named property on SablonaRadekPrikazuKUhrade uses
        /// DruhPohybuBanky instead, so code shared between the two cannot treat the property as one
        /// type.
        /// </summary>
        DruhPohybuPokladny _DruhPohybuHodnota;
        [AXBindable(nazev: "DruhPohybuHodnota")]
        public DruhPohybuPokladny DruhPohybuHodnota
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
        /// A decimal amount with no sign rule or range check applied here.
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
        /// Analytic references stored as-is and null until assigned.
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
