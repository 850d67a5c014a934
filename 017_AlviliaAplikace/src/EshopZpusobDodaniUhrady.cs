/*
 * Configures, for one Eshop, a pairing of ZpusobDodani and ZpusobUhrady with a Produkt, a Kod
 * string, the VkladatRadekSNulovouCastkou flag and three optional decimal amounts. The reference,
 * flag and Kod properties keep private backing fields passed by reference to the base accessors.
 * The three decimals have no field and use the generic overloads. The record joins its Eshop
 * through the XPO association Eshop-Zpusoby.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Eshop způsob dodání úhrady")]
    public class EshopZpusobDodaniUhrady : DatovyObjekt
    {
        public EshopZpusobDodaniUhrady(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        private Eshop _Eshop;
        [AXBindable("Eshop"), Association("Eshop-Zpusoby")]
        public Eshop Eshop
        {
            get => GetMemberValue(ref _Eshop);
            set => SetMemberValue(value, ref _Eshop);
        }

        private ZpusobDodani _ZpusobDodani;
        [AXBindable("ZpusobDodani")]
        public ZpusobDodani ZpusobDodani
        {
            get => GetMemberValue(ref _ZpusobDodani);
            set => SetMemberValue(value, ref _ZpusobDodani);
        }

        private ZpusobUhrady _ZpusobUhrady;
        [AXBindable("ZpusobUhrady")]
        public ZpusobUhrady ZpusobUhrady
        {
            get => GetMemberValue(ref _ZpusobUhrady);
            set => SetMemberValue(value, ref _ZpusobUhrady);
        }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue(ref _Produkt);
            set => SetMemberValue(value, ref _Produkt);
        }

        private bool _VkladatRadekSNulovouCastkou;
        [AXBindable("VkladatRadekSNulovouCastkou")]
        public bool VkladatRadekSNulovouCastkou
        {
            get => GetMemberValue(ref _VkladatRadekSNulovouCastkou);
            set => SetMemberValue(value, ref _VkladatRadekSNulovouCastkou);
        }

        private string _KodEshopu;
        /// <summary>
        /// Exposed as Kod but bound under the name KodEshopu, which matches its backing field.
        /// </summary>
        [AXBindable("KodEshopu")]
        public string Kod
        {
            get => GetMemberValue(ref _KodEshopu);
            set => SetMemberValue(value, ref _KodEshopu);
        }

        /// <summary>
        /// CenaZaJednotku, CenaZaObjednavku and ZdarmaOd are nullable decimals, so null stays
        /// distinct from an explicit 0. None of them is bounded or cross-checked in this class.
        /// </summary>
        [AXBindable("CenaZaJednotku")]
        public decimal? CenaZaJednotku
        {
            get => GetMemberValue<decimal?>();
            set => SetMemberValue(value);
        }

        [AXBindable("CenaZaObjednavku")]
        public decimal? CenaZaObjednavku
        {
            get => GetMemberValue<decimal?>();
            set => SetMemberValue(value);
        }

        [AXBindable("ZdarmaOd")]
        public decimal? ZdarmaOd
        {
            get => GetMemberValue<decimal?>();
            set => SetMemberValue(value);
        }
    }
}
