/*
 * Child record of a document template that describes one predefined product movement: movement
 * kind, warehouse, product, quantity and price. It derives from DatovyObjekt, not SablonaDokladu,
 * and links to its parent only through an XPO association.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona pohyb produktu")]
    public class SablonaPohybProduktu : DatovyObjekt
    {
        public SablonaPohybProduktu(Session session) : base(session) { }

        /// <summary>
        /// XPO pairs this reference with its collection end by the association name. The collection
        /// declared in SablonaDokladu must therefore carry exactly the string
        /// SablonaDokladu-PohybyProduktu.
        /// </summary>
        SablonaDokladu _Sablona;
        [Association("SablonaDokladu-PohybyProduktu")]
        [AXBindable("Šablona")]
        public SablonaDokladu Sablona
        {
            get => GetMemberValue(nameof(Sablona), ref _Sablona);
            set => SetMemberValue(nameof(Sablona), value, ref _Sablona);
        }

        DruhPohybuMaterialu _DP;
        [AXBindable("DP")]
        public DruhPohybuMaterialu DP
        {
            get => GetMemberValue(nameof(DP), ref _DP);
            set => SetMemberValue(nameof(DP), value, ref _DP);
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
        /// A float keeps about seven significant digits, so 0.1 is stored as roughly 0.100000001.
        /// Cena is a decimal and holds base-10 amounts like that exactly.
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
