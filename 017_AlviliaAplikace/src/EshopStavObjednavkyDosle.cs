/*
 * Pairs a StavObjednavkyDosle with a Kod string and a KodRady string for one Eshop. The record is
 * joined to that Eshop through the XPO association Eshop-Stavy. Each property stores its value in
 * a private backing field passed by reference to the base accessors.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Eshop stav objednávky došlé")]
    public class EshopStavObjednavkyDosle : DatovyObjekt
    {
        public EshopStavObjednavkyDosle(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        private Eshop _Eshop;
        [AXBindable("Eshop"), Association("Eshop-Stavy")]
        public Eshop Eshop
        {
            get => GetMemberValue(ref _Eshop);
            set => SetMemberValue(value, ref _Eshop);
        }

        private StavObjednavkyDosle _Stav;
        [AXBindable("Produkt")]
        public StavObjednavkyDosle Stav
        {
            get => GetMemberValue(ref _Stav);
            set => SetMemberValue(value, ref _Stav);
        }

        /// <summary>
        /// The public property is Kod, while its backing field and binding name are KodEshopu.
        /// </summary>
        private string _KodEshopu;
        [AXBindable("KodEshopu")]
        public string Kod
        {
            get => GetMemberValue(ref _KodEshopu);
            set => SetMemberValue(value, ref _KodEshopu);
        }

        private string _KodRady;
        [AXBindable("Kód řady")]
        public string KodRady
        {
            get => GetMemberValue(ref _KodRady);
            set => SetMemberValue(value, ref _KodRady);
        }
    }
}
