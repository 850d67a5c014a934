/*
 * Child record of a document template that holds one product request: warehouse, product, quantity
 * and price. It joins its SablonaDokladu parent through an XPO association, and every property
 * goes through GetMemberValue or SetMemberValue under its own name.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona požadavek na produkt")]
    public class SablonaPozadavekNaProdukt : DatovyObjekt
    {
        public SablonaPozadavekNaProdukt(Session session) : base(session) { }

        /// <summary>
        /// The association string must match the collection end declared on SablonaDokladu;
        /// otherwise XPO cannot pair the two ends.
        /// </summary>
        SablonaDokladu _Sablona;
        [Association("SablonaDokladu-PozadavkyNaProdukt")]
        [AXBindable("Šablona")]
        public SablonaDokladu Sablona
        {
            get => GetMemberValue(nameof(Sablona), ref _Sablona);
            set => SetMemberValue(nameof(Sablona), value, ref _Sablona);
        }

        Sklad _Sklad;
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get => GetMemberValue(nameof(Sklad), ref _Sklad);
            set => SetMemberValue(nameof(Sklad), value, ref _Sklad);
        }

        Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }

        /// <summary>
        /// Mnozstvi is a float and Cena is a decimal. C# has no implicit conversion from float to
        /// decimal, so a line total needs an explicit cast, for example (decimal)Mnozstvi * Cena.
        /// </summary>
        float _Mnozstvi;
        [AXBindable("Množství")]
        public float Mnozstvi
        {
            get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
            set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
        }

        decimal _Cena;
        [AXBindable("Cena")]
        public decimal Cena
        {
            get => GetMemberValue(nameof(Cena), ref _Cena);
            set => SetMemberValue(nameof(Cena), value, ref _Cena);
        }
    }
}
