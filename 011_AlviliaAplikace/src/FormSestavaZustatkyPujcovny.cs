/*
 * Builds a balance report over product movements (PohybProduktu) as of a chosen day, limited to
 * warehouses flagged JeSkladPujcovny, to stock items and to movements not marked NeskladovyPohyb.
 * Init creates the date field, the balance radio and the filter conditions. DejData reads the date
 * and the radio, then groups movements by product and series, or by warehouse, product and series,
 * depending on the variant. For each group it computes a signed stock quantity and an on-loan
 * quantity. DejObjektPopisu returns the criteria description and the date for the report header.
 * Init must run first, because it creates the date control that the other methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework.Application;
using Alvilia.Komunikace;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormSestavaZustatkyPujcovny : FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Holds the cut-off date. It is created in Init and read by DejData and DejObjektPopisu,
        /// so it is null until Init has run.
        /// </summary>
        private AXDateTimeDataField datetimeEditControl;

        public FormSestavaZustatkyPujcovny() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            this.datetimeEditControl = new AXDateTimeDataField(this, "datetimeEditControlKedni");
            this.datetimeEditControl.Caption = "Ke dni";
            // The default is today's date with the time stripped, so a freshly opened report shows
            // balances up to the end of today.
            this.datetimeEditControl.Data = DateTime.Now.Date;
            this.datetimeEditControl.Enabled = true;

            // Radio choices for filtering by stock balance, read by DejData.
            PridejRadio("omezeniDleZustatku", null, "Bez ohledu na zůstatek", "Nenulové zůstatky množství", "Nulové zůstatky");

            this.Add(this.datetimeEditControl);

            // Each condition pairs a key with a property path on PohybProduktu and a caption.
            // Paths such as Produkt.MS filter movements by their product's attributes, and Sklad
            // filters by the movement's own warehouse.
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);
        }

        /// <summary>
        /// These strings must match the case labels in DejData exactly. Any other value matches
        /// neither case, so DejData returns null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt", "Za sklad, produkt" };
        }

        public override IList DejData()
        {
            // If no rights object exists, the null-coalescing falls back to true and prices are
            // shown. If read access to CenaNaklad is denied, every row gets NakupniCena 0 instead
            // of the last purchase price.
            bool zobrazitCenu = (bool)(DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.DataRead, "CenaNaklad", null) ?? (ActionResult)true);
            IList returnType = null;

            DateTime keDni = ((DateTime)this.datetimeEditControl.Data).Date;
            // The returned label is compared literally with the radio captions in the query
            // filters. Any other text fails both comparisons. It then behaves like the "Nenulové
            // zůstatky" choice and keeps only groups with a nonzero sum.
            string omezeni = DejRadio("omezeniDleZustatku");

            switch (this.ZvolenaVarianta)
            {
                case "Za produkt":
                    // Rows of a group count only up to the end of the chosen day, so a document
                    // dated later that day still counts. Groups whose stock and on-loan sums are
                    // both zero are dropped or kept here, before projection, by the balance choice.
                    var queryNaProduktu = from p in DejQuery()
                                          where p.Sklad.JeSkladPujcovny && !p.NeskladovyPohyb && p.Produkt.JeSkladovaPolozka && p.Doklad.Datum.Date <= keDni
                                          group p by new { produktOid = p.Produkt.Oid, serieOid = p.Serie.Oid } into g
                                          where omezeni == "Bez ohledu na zůstatek" || (omezeni == "Nulové zůstatky") != (g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) != 0 
                                              || g.Sum(x=> (int)x.Strana == -1 && x.DP != null && x.DP.JePrevod && x.Zakazka != null && !x.VazbyVydejeNaPrijmy.Any() ? x.Mnozstvi : 0) != 0)
                                          select g;
                    // Skladem adds movements with Strana 1 and subtracts all others. For example,
                    // a receipt of 5 and an issue of 2 give 3. Zapujceno counts only Strana -1
                    // movements whose DP is a transfer (JePrevod), that have a Zakazka and that
                    // have no VazbyVydejeNaPrijmy; such a transfer of 2 adds 2. Max over product
                    // fields simply picks the shared product's value, since every row in a group
                    // has the same product.
                    returnType = queryNaProduktu.Select(g => new 
                    {
                        PolozkaKod = g.Max(x => x.Produkt.Kod),
                        PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                        PolozkaKodDodavatele = g.Max(x => x.Produkt.KodDodavatele),
                        JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                        MSKod = g.Max(x=> x.Produkt.MS.Kod),
                        MSNazev = g.Max(x=> x.Produkt.MS.Nazev),
                        TypKod = g.Max(x=> x.Produkt.Typ.Kod),
                        TypNazev = g.Max(x=> x.Produkt.Typ.Nazev),
                        DodavatelNazev = g.Max(x=> x.Produkt.Dodavatel.ThisString),
                        ProduktOid = g.Key.produktOid,
                        SerieOid = g.Key.serieOid,
                        SerieCislo = g.Max(x => x.Serie.Cislo),
                        VyrobniCislo = g.Max(x => x.Serie.VyrobniCislo),
                        Skladem = (double)g.Sum(x=> (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
                        Zapujceno = g.Sum(x=> (int)x.Strana == -1 && x.DP != null && x.DP.JePrevod && x.Zakazka != null && !x.VazbyVydejeNaPrijmy.Any() ? x.Mnozstvi : 0),
                        NakupniCena = (decimal)(zobrazitCenu ? g.Max(x => x.Produkt.PosledniNakupCena) : 0)
                    }).ToList();
                    break;
                // Adding the warehouse to the key splits the totals. A product and series held in
                // two warehouses yields two rows, each with that warehouse's code and name.
                case "Za sklad, produkt":
                    var queryNaSklad = from p in DejQuery()
                                          where p.Sklad.JeSkladPujcovny && !p.NeskladovyPohyb && p.Produkt.JeSkladovaPolozka && p.Doklad.Datum.Date <= keDni
                                          group p by new { skladOid = p.Sklad.Oid, produktOid = p.Produkt.Oid, serieOid = p.Serie.Oid } into g
                                          where omezeni == "Bez ohledu na zůstatek" || (omezeni == "Nulové zůstatky") != (g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) != 0 
                                              || g.Sum(x=> (int)x.Strana == -1 && x.DP != null && x.DP.JePrevod && x.Zakazka != null && !x.VazbyVydejeNaPrijmy.Any() ? x.Mnozstvi : 0) != 0)
                                          select g;
                    returnType = queryNaSklad.Select(g => new 
                    {
                        SkladKod = g.Max(x => x.Sklad.Kod),
                        SkladNazev = g.Max(x => x.Sklad.Nazev),
                        PolozkaKod = g.Max(x => x.Produkt.Kod),
                        PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                        PolozkaKodDodavatele = g.Max(x => x.Produkt.KodDodavatele),
                        JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                        MSKod = g.Max(x=> x.Produkt.MS.Kod),
                        MSNazev = g.Max(x=> x.Produkt.MS.Nazev),
                        TypKod = g.Max(x=> x.Produkt.Typ.Kod),
                        TypNazev = g.Max(x=> x.Produkt.Typ.Nazev),
                        DodavatelNazev = g.Max(x=> x.Produkt.Dodavatel.ThisString),
                        ProduktOid = g.Key.produktOid,
                        SerieOid = g.Key.serieOid,
                        SerieCislo = g.Max(x => x.Serie.Cislo),
                        VyrobniCislo = g.Max(x => x.Serie.VyrobniCislo),
                        Skladem = (double)g.Sum(x=> (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
                        Zapujceno = g.Sum(x=> (int)x.Strana == -1 && x.DP != null && x.DP.JePrevod && x.Zakazka != null && !x.VazbyVydejeNaPrijmy.Any() ? x.Mnozstvi : 0),
                        NakupniCena = (decimal)(zobrazitCenu ? g.Max(x => x.Produkt.PosledniNakupCena) : 0)
                    }).ToList();
                    break;
            }

            // The result is null when ZvolenaVarianta matches neither case.
            return returnType;
        }

        public override object DejObjektPopisu()
        {
            // KeDni is the raw control value. Unlike DejData, it does not apply .Date, so any time
            // part the field holds appears here.
            return new { PopisCriteria = DejPopisCriteria(), KeDni = (DateTime)this.datetimeEditControl.Data };
        }
    }
}
