/*
 * Code-list record (marked Ciselnik) holding an amount Castka tied to a unit and a product, with a
 * free-text name. It is identified by an indexed Kod that also serves as the main display value.
 * Each property persists through GetMemberValue/SetMemberValue keyed by its own name, and the
 * short description joins the code and the name.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Recyklacni poplatek - datový objekt
    /// </summary>
    [DataInfo("Recyklační poplatek")]
    [Ciselnik]
    public class RecyklacniPoplatek : DatovyObjekt
    {
        public RecyklacniPoplatek(Session session) : base(session) { }

        /// <summary>
        /// Stored as a decimal; no sign or range limit is applied here.
        /// </summary>
        private decimal _Castka;
        [AXBindable("Částka")]
        public decimal Castka
        {
            get { return GetMemberValue<decimal>("Castka", ref _Castka); }
            set { SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }

        private Jednotka _Jednotka;
        /// <summary>
        /// Jednotka
        /// </summary>
        [AXBindable("Jednotka")]
        public Jednotka Jednotka
        {
            get { return GetMemberValue<Jednotka>("Jednotka", ref _Jednotka); }
            set { SetMemberValue<Jednotka>("Jednotka", value, ref _Jednotka); }
        }

        private Produkt _Produkt;
        /// <summary>
        /// Produkt
        /// </summary>
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        /// <summary>
        /// Indexed adds a non-unique database index, so two records may share a code.
        /// </summary>
        private string _Kod;
        [AXBindable("Kód")]
        [Indexed]
        [MainDisplay]
        public string Kod
        {
            get { return GetMemberValue<string>("Kod", ref _Kod); }
            set { SetMemberValue<string>("Kod", value, ref _Kod); }
        }

        /// <summary>
        /// A null Kod or Nazev becomes empty text; for example, code "A1" with no name gives "A1 ".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }
    }
}
