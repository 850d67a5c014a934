/*
 * Persistent record of one product packaging: it links to a Produkt through the "Produkt-Baleni"
 * association and holds the packaging code, barcode, ordering number, unit, weight, width, height,
 * length and description, plus a collection of barcode objects joined through "Baleni-CaroveKody".
 * Every scalar and reference property reads and writes its private backing field by passing the
 * property name and the field by reference to GetMemberValue and SetMemberValue. The short
 * description shown for the record is the packaging code alone.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Balení produktu.
    /// </summary>
    [DataInfo("Balení­ produktu")]
    public class BaleniProduktu : DatovyObjekt
    {
        /// <summary>
        /// Backing field for the owning product; it holds this side of the "Produkt-Baleni"
        /// association, so each packaging belongs to at most one product.
        /// </summary>
        private Produkt _Produkt;
        /// <summary>
        /// Produkt.
        /// </summary>
        [AXBindable("Produkt")]
        [Association("Produkt-Baleni")]
        public Produkt Produkt { get { return GetMemberValue(nameof(Produkt), ref _Produkt); } set { SetMemberValue(nameof(Produkt), value, ref _Produkt); } }
        private string _Kod;
        /// <summary>
        /// Kód balení.
        /// </summary>
        [AXBindable("Kód")]
        public string Kod { get { return GetMemberValue(nameof(Kod), ref _Kod); } set { SetMemberValue(nameof(Kod), value, ref _Kod); } }
        private string _CarovyKod;
        /// <summary>
        /// Čárový kód.
        /// </summary>
        [AXBindable("Čárový kód")]
        public string CarovyKod { get { return GetMemberValue(nameof(CarovyKod), ref _CarovyKod); } set { SetMemberValue(nameof(CarovyKod), value, ref _CarovyKod); } }
        /// <summary>
        /// Poradi is a plain int that defaults to 0 on a new packaging until it is set.
        /// </summary>
        private int _Poradi;
        /// <summary>
        /// Pořadí.
        /// </summary>
        [AXBindable("Pořadí")]
        public int Poradi { get { return GetMemberValue(nameof(Poradi), ref _Poradi); } set { SetMemberValue(nameof(Poradi), value, ref _Poradi); } }
        private Jednotka _Jednotka;
        /// <summary>
        /// Jednotka.
        /// </summary>
        [AXBindable("Jednotka")]
        public Jednotka Jednotka { get { return GetMemberValue(nameof(Jednotka), ref _Jednotka); } set { SetMemberValue(nameof(Jednotka), value, ref _Jednotka); } }
        /// <summary>
        /// Weight and the three dimensions are unitless doubles that default to 0; nothing in this
        /// class checks their range or ties them to Jednotka.
        /// </summary>
        private double _Vaha;
        /// <summary>
        /// Váha.
        /// </summary>
        [AXBindable("Váha")]
        public double Vaha { get { return GetMemberValue(nameof(Vaha), ref _Vaha); } set { SetMemberValue(nameof(Vaha), value, ref _Vaha); } }
        private double _Sirka;
        /// <summary>
        /// Šířka.
        /// </summary>
        [AXBindable("Šířka")]
        public double Sirka { get { return GetMemberValue(nameof(Sirka), ref _Sirka); } set { SetMemberValue(nameof(Sirka), value, ref _Sirka); } }
        private double _Vyska;
        /// <summary>
        /// Výška.
        /// </summary>
        [AXBindable("Výška")]
        public double Vyska { get { return GetMemberValue(nameof(Vyska), ref _Vyska); } set { SetMemberValue(nameof(Vyska), value, ref _Vyska); } }
        private double _Delka;
        /// <summary>
        /// Délka.
        /// </summary>
        [AXBindable("Délka")]
        public double Delka { get { return GetMemberValue(nameof(Delka), ref _Delka); } set { SetMemberValue(nameof(Delka), value, ref _Delka); } }
        private string _Popis;
        /// <summary>
        /// Popis.
        /// </summary>
        [AXBindable("Popis")]
        public string Popis { get { return GetMemberValue(nameof(Popis), ref _Popis); } set { SetMemberValue(nameof(Popis), value, ref _Popis); } }

        /// <summary>
        /// DejKratkyPopis.
        /// </summary>
        public override string DejKratkyPopis()
        {
            // The code is formatted alone, and a null Kod gives an empty string rather than an
            // exception.
            return string.Format("{0}", Kod);
        }

        /// <summary>
        /// Čárové kódy.
        /// </summary>
        [AXBindable("Čárové kódy")]
        [Association("Baleni-CaroveKody")]
        [PevnaVazba]
        public XPCollection<CarovyKodObjektu> CaroveKody
        {
            get
            {
                // The collection is fetched by the property name, which carries the
                // "Baleni-CaroveKody" association; there is no setter, so callers add or remove
                // items in it instead of replacing it.
                return GetCollection<CarovyKodObjektu>(nameof(CaroveKody));
            }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public BaleniProduktu(Session session) : base(session) { }
    }
}
