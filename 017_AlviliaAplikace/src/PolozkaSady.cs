/*
 * Represents one component line of a product set. It links the set product (Sada) to a component
 * product (Polozka) through two separate associations, and stores the line's order, quantity and
 * price coefficient. Quantity is displayed with three decimals and the coefficient with four.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Torravio.Shared;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Položka sady")]
    public class PolozkaSady : DatovyObjekt
    {
        public PolozkaSady(Session session) : base(session) { }


        /// <summary>
        /// Sada and Polozka are both Produkt but use different associations. A product's set lines
        /// and its memberships in other sets therefore stay in separate collections.
        /// </summary>
        [AXBindable("Sada")]
        [Association("Sada-PolozkaSady")]
        public Produkt Sada
        {
            get { return GetMemberValue<Produkt>(nameof(Sada), ref _Sada); }
            set { SetMemberValue<Produkt>(nameof(Sada), value, ref _Sada); }
        }

        [AXBindable("Pořadí")]
        [Poradi("Sada")]
        public int Poradi
        {
            get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue<int>(nameof(Poradi), value, ref _Poradi); }
        }

        [AXBindable("Položka v sadě")]
        [Association("Polozka-PolozkaSady")]
        public Produkt Polozka
        {
            get { return GetMemberValue<Produkt>(nameof(Polozka), ref _Polozka); }
            set { SetMemberValue<Produkt>(nameof(Polozka), value, ref _Polozka); }
        }

        [AXBindable("Množství", formatnimerka: "n3")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue<double>(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }

        [AXBindable("Koeficient ceny", formatnimerka: "n4")]
        public decimal KoeficientCeny
        {
            get { return GetMemberValue<decimal>(nameof(KoeficientCeny), ref _KoeficientCeny); }
            set { SetMemberValue<decimal>(nameof(KoeficientCeny), value, ref _KoeficientCeny); }
        }

        public override string DejKratkyPopis()
        {
            // Gives text like "Set 2. Component". A missing product leaves its place empty.
            return $"{Sada?.ThisString} {Poradi}. {Polozka?.ThisString}";
        }

        private Produkt _Sada;
        private int _Poradi;
        private Produkt _Polozka;
        private double _Mnozstvi;
        private decimal _KoeficientCeny;
    }
}
