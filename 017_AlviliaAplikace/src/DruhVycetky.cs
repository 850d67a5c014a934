/*
 * Defines a persistent kind of counting sheet with a name, a currency and its own set of
 * PlatidloVycetky items. When a Vycetka picks this kind, VycetkaValidace copies those items into
 * rows in Poradi order.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Druh výčetky")]
    public class DruhVycetky : DatovyObjekt
    {
        private string _Nazev;
        private Mena _Mena;

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue<Mena>("Mena", ref _Mena); }
            set { SetMemberValue("Mena", value, ref _Mena); }
        }

        /// <summary>
        /// Pairs with PlatidloVycetky.DruhVycetky through the shared association name, so an item's
        /// reference and this collection describe the same link.
        /// </summary>
        [Association("DruhVycetky-Platidlo")]
        [AXBindable("Platidla")]
        [PevnaVazba]
        public XPCollection<PlatidloVycetky> Platidla
        {
            get { return GetCollection<PlatidloVycetky>("Platidla"); }
        }

        public DruhVycetky(Session session)
            : base(session)
        {
        }

        public override string DejKratkyPopis()
        {
            // A name of only whitespace falls back to the currency's text, which is empty when
            // Mena is also null.
            if(string.IsNullOrWhiteSpace(Nazev))
                return string.Format("{0}", Mena);
            else
                return string.Format("{0}", Nazev);
        }
    }
}
