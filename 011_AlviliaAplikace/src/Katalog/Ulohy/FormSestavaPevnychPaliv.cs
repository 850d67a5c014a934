/*
 * Builds a filterable report form over product movements, restricted to delivery-note documents
 * within a chosen date range. Init creates two date fields and registers the filter conditions.
 * DejData then reads those dates and checks whether the user may read stored cost. It runs one of
 * three LINQ shapes chosen by the selected variant: per product, per customer, or one row per fuel
 * movement. When the read right is missing, cost figures come out as zero. DejObjektPopisu pairs
 * the filter description with the same two dates.
 */
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Rows are PohybProduktu movements whose base query comes from DejQuery.
    /// </summary>
    public class FormSestavaPevnychPaliv : Alvilia.Aplikace.Forms.FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Lower bound of the document-date filter; DejData casts its Data to DateTime, so it must
        /// hold a date when DejData runs.
        /// </summary>
        private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlOd;
        /// <summary>
        /// Upper bound of the document-date filter, inclusive, read the same way as the lower
        /// bound.
        /// </summary>
        private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlDo;

        public FormSestavaPevnychPaliv() : base(null)
        {
        }

        protected override void Init()
        {
            // The base setup runs before the controls and conditions below are added.
            base.Init();
            // Both date fields start at today's date without a time part, so the default range
            // covers today only.
            this.datetimeEditControlOd = new(this, "datetimeEditControlOdeDne")
            {
                Caption = "Ode dne",
                Data = System.DateTime.Now.Date,
                Enabled = true
            };
            Add(datetimeEditControlOd);
            this.datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;
            this.datetimeEditControlDo = new(this, "datetimeEditControlPoDen")
            {
                Caption = "Po den",
                Data = System.DateTime.Now.Date,
                Enabled = true
            };
            Add(datetimeEditControlDo);
            // Each condition takes a key, a property path on PohybProduktu such as "Produkt.MS",
            // and a caption.
            this.Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt");
            this.Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu");
            this.Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS");
            this.Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu");
            this.Podminky.PridejPodminku<Sklad>("SKlad", "Sklad", "Sklad");
            this.Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů");
            this.Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "DP", "Druh pohybu");
        }

        private void DatetimeEditControlOd_DataChanged(object sender, System.EventArgs e)
        {
        }

        public override System.Collections.Generic.List<string> DejVarianty()
        {
            // Only this one variant name is offered, and it matches the detailed case in DejData.
            return new System.Collections.Generic.List<string>() { "Prodeje paliv detailně", };
        }

        public override System.Collections.IList DejData()
        {
            // Values are captured once per call so the query lambdas read them rather than the
            // controls.
            var cns = new
            {
                datumOd = (System.DateTime)this.datetimeEditControlOd.Data,
                datumDo = (System.DateTime)this.datetimeEditControlDo.Data,
                pravoNaSkladovouCenu = (bool)(DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(Torravio.Framework.RightEnum.Read, "CenaNaklad") ?? (Torravio.Framework.ActionResult)true)
            };

            // A variant name that matches no case leaves this null, and null is what gets
            // returned.
            System.Collections.IList? vysledek = null;
            switch (this.ZvolenaVarianta)
            {
                case "Za produkt":
                    // The filter compares Datum.Date, so with Od and Do both set to the same day,
                    // every document time on that day is included. If Od is later than Do, no rows
                    // are returned.
                    vysledek = DejQuery()
                        .Where(p => p.Doklad is DodaciList && p.Doklad.Datum.Date >= cns.datumOd && p.Doklad.Datum.Date <= cns.datumDo)
                        .GroupBy(p => new
                        {
                            ProduktOid = p.Produkt.Oid
                        })
                        .Select(g => new
                        {
                            ProduktOid = g.Key.ProduktOid,
                            ProduktKod = g.Max(p => p.Produkt.Kod),
                            ProduktNazev = g.Max(p => p.Produkt.Nazev),
                            JednotkaKod = g.Max(p => p.Produkt.Jednotka.Kod),
                            MSKod = g.Max(p => p.Produkt.MS.Kod),
                            MSNazev = g.Max(p => p.Produkt.MS.Nazev),
                            MSUcetKod = g.Max(p => p.Produkt.MS.Ucet.Kod),
                            TypKod = g.Max(p => p.Produkt.Typ.Kod),
                            TypNazev = g.Max(p => p.Produkt.Typ.Nazev),
                            DodavatelNazev = g.Max(p => p.Produkt.Dodavatel.ThisString),
                            Mnozstvi = g.Sum(p => p.Mnozstvi),
                            CastkaNaklad = g.Sum(x => cns.pravoNaSkladovouCenu
                                                        ? x.CastkaNaklad
                                                        : 0),
                            CastkaVynos = g.Sum(p => p.VynosKc)
                        })
                        .ToList();
                    break;
                case "Za odběratele":
                    vysledek = DejQuery()
                        .Where(p => p.Doklad is DodaciList && p.Doklad.Datum.Date >= cns.datumOd && p.Doklad.Datum.Date <= cns.datumDo)
                        .GroupBy(p => new
                        {
                            Jmeno = p.Doklad.PravniSubjektJmeno,
                            p.Doklad.Ico,
                        })
                        .Select(g => new
                        {
                            OdberatelJmeno = g.Key.Jmeno,
                            Ico = g.Key.Ico,
                            Mnozstvi = g.Sum(p => p.Mnozstvi),
                            CastkaNaklad = g.Sum(x => cns.pravoNaSkladovouCenu
                                                        ? x.CastkaNaklad
                                                        : 0),
                            CastkaVynos = g.Sum(p => p.VynosKc)
                        })
                        .ToList();
                    break;
                case "Prodeje paliv detailně":
                    vysledek = DejQuery()
                        .Where(p => p.Doklad is DodaciList
                               && p.Doklad.Datum.Date >= cns.datumOd && p.Doklad.Datum.Date <= cns.datumDo
                               && p.Produkt != null && (int)p.Produkt.DruhSpotrebniDane == 4)
                        .Select(p => new
                        {
                            Doklad = p.Doklad.ThisString,
                            DokladCislo = p.Doklad.Cislo,
                            Datum = p.Doklad.Datum,
                            OdberatelNazev = p.Doklad.PravniSubjektJmeno,
                            OdberatelIco = p.Doklad.Ico,
                            OdberatelUlice = p.Doklad.SubjektSidlo.Ulice,
                            OdberatelPsc = p.Doklad.SubjektSidlo.PSC,
                            OdberatelObec = p.Doklad.SubjektSidlo.Obec,
                            OdberatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
                            OdberatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
                            ProduktKod = p.Produkt.Kod,
                            ProduktNazev = p.Produkt.Nazev,
                            Jednotka = p.Jednotka.Kod,
                            Text1 = p.Text1,
                            Text2 = p.Text2,
                            Mnozstvi = p.Mnozstvi,
                            CenaNaklad = cns.pravoNaSkladovouCenu
                                            ? p.CenaNaklad
                                            : 0,
                            CastkaNaklad = cns.pravoNaSkladovouCenu
                                            ? p.CastkaNaklad
                                            : 0,
                            CenaVynos = p.CenaVynos,
                            MenaKod = p.Doklad.Mena.Kod,
                            Sleva = p.Sleva,
                            Sleva2 = p.Sleva2,
                            CastkaVynos = p.VynosKc,
                            ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
                            StrediskoKod = p.Stredisko.Kod,
                            Cinnost = p.Cinnost.Kod,
                            DPKod = p.DP.Kod,
                            SkladKod = p.Sklad.Kod,
                            SpalneTeplo = p.SpalneTeploProdukt,
                            Dan = p.SpotrebniDan,
                            Faktura = ((DodaciList)p.Doklad).Faktura.ThisString
                        })
                        .ToList();
                    break;
            }

            return vysledek!;
        }

        public override object DejObjektPopisu()
        {
            // The dates are cast from the controls again, so this also expects both fields to hold
            // a value.
            return new { Criteria = DejPopisCriteria(), Od = (System.DateTime)this.datetimeEditControlOd.Data, Do = (System.DateTime)this.datetimeEditControlDo.Data };
        }
    }
}
