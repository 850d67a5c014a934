/*
 * Links one Produkt with one Subjekt, each end on its own association ("Produkt-Subjekty",
 * "Subjekt-Produkty"), so data specific to that pair can be stored. The pair carries a cost price
 * CenaNaklad, a revenue price CenaVynos, a note and two default flags. Both ends are plain
 * references and may be null. This class does not limit how many records a pair may have or how
 * many carry a default flag.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Subjekt pro produkt - datový objekt
    /// </summary>
    [DataInfo("Subjekt pro produkt")]
    public class SubjektProProdukt : DatovyObjekt
    {
        public SubjektProProdukt(Session session) : base(session) { }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        [Association("Produkt-Subjekty")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        private Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        [Association("Subjekt-Produkty")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>("Subjekt", ref _Subjekt); }
            set { SetMemberValue<Subjekt>("Subjekt", value, ref _Subjekt); }
        }

        /// <summary>
        /// CenaNaklad and CenaVynos are independent decimals; no relation between them is enforced
        /// here.
        /// </summary>
        private decimal _CenaNaklad;
        [AXBindable("Cena náklad")]
        public decimal CenaNaklad
        {
            get { return GetMemberValue<decimal>("CenaNaklad", ref _CenaNaklad); }
            set { SetMemberValue<decimal>("CenaNaklad", value, ref _CenaNaklad); }
        }

        private decimal _CenaVynos;
        [AXBindable("Cena výnos")]
        public decimal CenaVynos
        {
            get { return GetMemberValue<decimal>("CenaVynos", ref _CenaVynos); }
            set { SetMemberValue<decimal>("CenaVynos", value, ref _CenaVynos); }
        }

        private string _Poznamka;
        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        /// <summary>
        /// A plain stored flag, as is VychoziSubjekt; this class applies no rule to either.
        /// </summary>
        private bool _VychoziProdukt;
        [AXBindable("VychoziProdukt")]
        public bool VychoziProdukt
        {
            get { return GetMemberValue<bool>("VychoziProdukt", ref _VychoziProdukt); }
            set { SetMemberValue<bool>("VychoziProdukt", value, ref _VychoziProdukt); }
        }

        private bool _VychoziSubjekt;
        [AXBindable("VychoziSubjekt")]
        public bool VychoziSubjekt
        {
            get { return GetMemberValue<bool>("VychoziSubjekt", ref _VychoziSubjekt); }
            set { SetMemberValue<bool>("VychoziSubjekt", value, ref _VychoziSubjekt); }
        }

        /// <summary>
        /// Subject and product are formatted with their own ToString and separated by a space. A
        /// null side becomes empty text.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Subjekt, Produkt);
        }
    }
}
