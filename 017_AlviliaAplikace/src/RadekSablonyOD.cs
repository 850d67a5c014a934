/*
 * Stores one row of an order template: a product, a quantity in a chosen unit and an optional
 * PozadavekNaProdukt, tied to an ObjednavkaDosla through the "Objednavka-RadekSablony"
 * association. Each property reads and writes through GetMemberValue/SetMemberValue keyed by its
 * own name, so the string must match the property. Limit and Cena are NonPersistent, so they live
 * only on the loaded object and are not saved. RadekSablonyODValidace watches Mnozstvi on these
 * rows and copies the converted quantity into the linked or matching request.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Řádek šablony od - datový objekt
    /// </summary>
    [DataInfo("Řádek šablony OD")]
    public class RadekSablonyOD : DatovyObjekt
    {
        public RadekSablonyOD(Session session) : base(session) { }

        /// <summary>
        /// Returns false for every row of this type.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private ObjednavkaDosla _Objednavka;
        /// <summary>
        /// Objednávka
        /// </summary>
        [AXBindable("Objednávka")]
        [Association("Objednavka-RadekSablony")]
        public ObjednavkaDosla Objednavka
        {
            get { return GetMemberValue<ObjednavkaDosla>("Objednavka", ref _Objednavka); }
            set { SetMemberValue<ObjednavkaDosla>("Objednavka", value, ref _Objednavka); }
        }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        private double _Mnozstvi;
        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>("Mnozstvi", ref _Mnozstvi); }
            set { SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi); }
        }

        /// <summary>
        /// The unit Mnozstvi is expressed in. The validator converts from this unit to the
        /// request's Jednotka.
        /// </summary>
        private Jednotka _Jednotka2;
        [AXBindable("Jednotka")]
        public Jednotka Jednotka2
        {
            get { return GetMemberValue<Jednotka>("Jednotka2", ref _Jednotka2); }
            set { SetMemberValue<Jednotka>("Jednotka2", value, ref _Jednotka2); }
        }

        /// <summary>
        /// Optional direct link to the request. When it is null, the validator looks up a request
        /// on the order by product and unit Oid.
        /// </summary>
        private PozadavekNaProdukt _Pozadavek;
        [AXBindable("Požadavek")]
        public PozadavekNaProdukt Pozadavek
        {
            get { return GetMemberValue<PozadavekNaProdukt>("Pozadavek", ref _Pozadavek); }
            set { SetMemberValue<PozadavekNaProdukt>("Pozadavek", value, ref _Pozadavek); }
        }

        /// <summary>
        /// NonPersistent: the value is held only in memory and is lost when the object is reloaded.
        /// </summary>
        private double _Limit;
        [AXBindable("Limit")]
        [NonPersistent]
        public double Limit
        {
            get { return GetMemberValue<double>("Limit", ref _Limit); }
            set { SetMemberValue<double>("Limit", value, ref _Limit); }
        }

        private decimal _Cena;
        [AXBindable("Cena")]
        [NonPersistent]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>("Cena", ref _Cena); }
            set { SetMemberValue<decimal>("Cena", value, ref _Cena); }
        }

        /// <summary>
        /// string.Format renders a null reference as empty text, so a row without a unit yields the
        /// product followed by a trailing space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Produkt, Jednotka2);
        }
    }
}
