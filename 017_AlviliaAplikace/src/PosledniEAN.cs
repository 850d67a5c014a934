/*
 * A persisted record of one numbering configuration: a prefix, the last number issued (cislo), an
 * internal length value, an optional Produkt and an Aktualni flag. The rights and validation
 * classes for this type treat cislo 0 as unused, and once numbers are issued the configuration is
 * frozen. DejKratkyPopis shows the prefix and number for display.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Poslední EAN")]
    public class PosledniEAN : DatovyObjekt
    {
        public PosledniEAN(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID { get { return false; } }

        private string _Prefix;
        /// <summary>
        /// Stored as long, so the counter is not limited to the int range.
        /// </summary>
        private long _cislo;
        private int _DelkaInternalEAN;

        [AXBindable("Prefix")]
        public string Prefix
        {
            get => GetMemberValue(nameof(Prefix), ref _Prefix);
            set => SetMemberValue(nameof(Prefix), value, ref _Prefix);
        }

        [AXBindable("Poslední číslo")]
        public long cislo
        {
            get => GetMemberValue(nameof(cislo), ref _cislo);
            set => SetMemberValue(nameof(cislo), value, ref _cislo);
        }

        [AXBindable("Délka interního EAN")]
        public int DelkaInternalEAN
        {
            get => GetMemberValue(nameof(DelkaInternalEAN), ref _DelkaInternalEAN);
            set => SetMemberValue(nameof(DelkaInternalEAN), value, ref _DelkaInternalEAN);
        }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }

        private bool _Aktualni;
        [AXBindable("Aktuální")]
        public bool Aktualni
        {
            get => GetMemberValue(nameof(Aktualni), ref _Aktualni);
            set => SetMemberValue(nameof(Aktualni), value, ref _Aktualni);
        }

        public override string DejKratkyPopis()
        {
            // A null prefix prints as empty text, so prefix null with cislo 42 gives "-42", while
            // prefix "A" gives "A-42".
            return $"{Prefix ?? ""}-{cislo}";

        }
    }
}
