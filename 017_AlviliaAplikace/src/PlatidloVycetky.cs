/*
 * Defines a persistent denomination item of a DruhVycetky, with a name, a face value and a
 * position Poradi within its kind. PlatidloVycetkyValidace fills Poradi when a new item is
 * attached, and VycetkaValidace reads the items in Poradi order to build sheet rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Platidlo výčetky")]
    public class PlatidloVycetky : DatovyObjekt
    {
        private DruhVycetky _DruhVycetky;
        private int _Poradi;
        private string _Nazev;
        private decimal _Hodnota;

        /// <summary>
        /// This is the other end of DruhVycetky.Platidla; setting it links the item into that
        /// collection.
        /// </summary>
        [AXBindable("Druh výčetky")]
        [Association("DruhVycetky-Platidlo")]
        public DruhVycetky DruhVycetky
        {
            get { return GetMemberValue<DruhVycetky>("DruhVycetky", ref _DruhVycetky); }
            set { SetMemberValue("DruhVycetky", value, ref _DruhVycetky); }
        }

        [AXBindable("Pořadi")]
        [Poradi("DruhVycetky")]
        public int Poradi
        {
            get { return GetMemberValue<int>("Poradi", ref _Poradi); }
            set { SetMemberValue("Poradi", value, ref _Poradi); }
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue("Nazev", value, ref _Nazev); }
        }

        [AXBindable("Hodnota")]
        public decimal Hodnota
        {
            get { return GetMemberValue<decimal>("Hodnota", ref _Hodnota); }
            set { SetMemberValue("Hodnota", value, ref _Hodnota); }
        }

        public override bool GenerujeGUID => false;

        public PlatidloVycetky(Session session)
            : base(session)
        {
        }

        public override string DejKratkyPopis()
        {
            // Shows the face value in the current culture's number format.
            return string.Format("{0}", Hodnota);
        }
    }
}
