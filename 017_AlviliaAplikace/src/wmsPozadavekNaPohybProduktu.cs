/*
 * Defines a request row that holds product, series, quantity and source and target locations as
 * object references. It belongs to one wmsPrikazSkladu through the Prikaz-Pozadavky association,
 * can point to another request, and holds two plain movement ids.
 */
using Torravio;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class wmsPozadavekNaPohybProduktu : DatovyObjekt
    {
        public wmsPozadavekNaPohybProduktu(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// This side pairs with wmsPrikazSkladu.Pozadavky under the same association name, so XPO
        /// keeps this reference and that collection in step.
        /// </summary>
        [AXBindable("Příkaz")]
        [Association("Prikaz-Pozadavky")]
        public wmsPrikazSkladu Prikaz
        {
            get => GetMemberValue<wmsPrikazSkladu>();
            set => SetMemberValue(value, nameof(Prikaz));
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue<Produkt>(); set => SetMemberValue(value, nameof(Produkt));
        }

        [AXBindable("Série")]
        public Serie Serie
        {
            get => GetMemberValue<Serie>(); set => SetMemberValue(value, nameof(Serie));
        }

        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get => GetMemberValue<double>(); set => SetMemberValue(value);
        }
        public UlozneMisto ZLokace
        {
            get => GetMemberValue<UlozneMisto>(); set => SetMemberValue(value);
        }
        public UlozneMisto NaLokaci
        {
            get => GetMemberValue<UlozneMisto>(); set => SetMemberValue(value);
        }
        public wmsPozadavekNaPohybProduktu NavazanyPozadavek
        {
            get => GetMemberValue<wmsPozadavekNaPohybProduktu>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// These are bare int ids with no lookup property, unlike the reference members above.
        /// </summary>
        public int? ZdrojovyPohybId
        {
            get => GetMemberValue<int?>(); set => SetMemberValue(value);
        }

        public int? NavazanyPohybId
        {
            get => GetMemberValue<int?>(); set => SetMemberValue(value);
        }

        /// <summary>
        /// Size(240) caps the column at 240 characters, the same as
        /// wmsVychystavaciVlna.GeneracniKlic; the command class uses 200.
        /// </summary>
        [Size(240)]
        public string GeneracniKlic
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value, nameof(GeneracniKlic));
        }
    }
}
