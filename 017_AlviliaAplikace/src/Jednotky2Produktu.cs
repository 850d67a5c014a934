/*
 * Links a Produkt to one further Jednotka through the XPO association Produkt-Jednotka2 and builds
 * a short text from both.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Jednotky 2 produktu")]
    public class Jednotky2Produktu : DatovyObjekt
    {
        public Jednotky2Produktu(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        private Produkt _Produkt;
        [AXBindable("Produkt"), Association("Produkt-Jednotka2")]
        public Produkt Produkt
        {
            get => GetMemberValue(ref _Produkt);
            set => SetMemberValue(value, ref _Produkt);
        }

        private Jednotka _Jednotka2;
        [AXBindable("Jednotka 2", ShortDisplayName = "MJ2")]
        public Jednotka Jednotka2
        {
            get => GetMemberValue(ref _Jednotka2);
            set => SetMemberValue(value, ref _Jednotka2);
        }

        /// <summary>
        /// Formats Produkt with its ToString and appends the Kod of Jednotka2. A null Jednotka2 or
        /// Kod leaves the second part empty, so a Produkt printing as P1 gives "P1 " with a
        /// trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Produkt, Jednotka2?.Kod);
        }
    }
}
