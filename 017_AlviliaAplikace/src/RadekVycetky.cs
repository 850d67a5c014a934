/*
 * Defines a persistent row of a Vycetka that holds a denomination's name and value and the counted
 * number of pieces. Castka is computed as the number of pieces times the value. VycetkaValidace
 * creates the rows from the kind's denominations, and RadekVycetkyValidace tells the parent sheet
 * to refresh its total when Pocet changes.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek výčetky")]
    public class RadekVycetky : DatovyObjekt
    {
        private Vycetka _Vycetka;
        private decimal _Hodnota;
        private string _Nazev;
        private int _Pocet;

        /// <summary>
        /// This is the other end of Vycetka.Radky through the shared association name.
        /// </summary>
        [AXBindable("Výčetka")]
        [Association("Vycetka-RadekVycetky")]
        public Vycetka Vycetka
        {
            get { return GetMemberValue<Vycetka>("Vycetka", ref _Vycetka); }
            set { SetMemberValue("Vycetka", value, ref _Vycetka); }
        }

        [AXBindable("Hodnota")]
        public decimal Hodnota
        {
            get { return GetMemberValue<decimal>("Hodnota", ref _Hodnota); }
            set { SetMemberValue("Hodnota", value, ref _Hodnota); }
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        [AXBindable("Počet ks")]
        public int Pocet
        {
            get { return GetMemberValue<int>("Pocet", ref _Pocet); }
            set { SetMemberValue("Pocet", value, ref _Pocet); }
        }

        /// <summary>
        /// Pocet is converted to decimal before multiplying, so 3 pieces of value 200 give a
        /// decimal 600.
        /// </summary>
        [AXBindable("Částka", "n2")]
        [PersistentAlias("ToDecimal(Pocet)*Hodnota")]
        public decimal Castka
        {
            get { return AXEvaluateAlias<decimal>("Castka", true, false); }
        }

        public RadekVycetky(Session session)
            : base(session)
        {
        }

        public override string DejKratkyPopis()
        {
            return string.Format("{0}", Hodnota);
        }

        public override bool GenerujeGUID => false;
    }
}
