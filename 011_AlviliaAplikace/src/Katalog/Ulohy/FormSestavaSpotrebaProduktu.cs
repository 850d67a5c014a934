/*
 * Builds a consumption report over product movements (PohybProduktu) and returns its rows as a
 * list for the grid. Init sets up two date fields, "Ode dne" and "Po den", and registers filter
 * conditions in Podminky. The supplier condition supplies its own criteria through a handler.
 * DejData takes the filtered query from DejQuery and keeps only consumption movements on delivery
 * notes or issue slips dated inside the chosen range. It then either totals them per product or
 * lists each document line, depending on ZvolenaVarianta. DejObjektPopisu reads the same date
 * fields, so Init must have run before either method is called.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;


namespace Alvilia.Aplikace.Katalog.Ulohy
{
    using DevExpress.Data.Filtering;

    /// <summary>
    /// Report form whose rows come from PohybProduktu records; the constructor passes null to the
    /// FormSestavaTyp2 base.
    /// </summary>
    public class FormSestavaSpotrebaProduktu : FormSestavaTyp2<PohybProduktu>
    {
        #region Controls

        /// <summary>
        /// Lower bound of the document-date range, inclusive; DejData compares only the date part.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        /// <summary>
        /// Upper bound, also inclusive by date, so a movement dated late on this day is still
        /// counted. For example, Od and Do both set to the same day take every movement from that
        /// whole day.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlDo;
        #endregion

        public FormSestavaSpotrebaProduktu() : base(null)
        {
        }

        #region Init



        protected override void Init()
        {
            base.Init();

            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlOd.Caption = "Ode dne";
            // Both fields start at today's date, so until the user changes them the report covers
            // only today's movements.
            datetimeEditControlOd.Data = DateTime.Now.Date;
            datetimeEditControlOd.Enabled = true;
            this.Add(datetimeEditControlOd);
            // Only the lower-bound field gets a change handler; the upper field has none.
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po den";
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            this.Add(datetimeEditControlDo);
            // Each PridejPodminku call registers one filter with a key, a property path relative
            // to PohybProduktu, a caption and the Where variant. Paths such as "Produkt.MS" reach
            // through the related product.
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<string>("ProduktNazev", "Produkt." + nameof(Produkt.Nazev), "Název produktu", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.MaterialovaSkupina>("ProduktMS", "Produkt." + nameof(Produkt.MS), "MS", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.TypProduktu>("ProduktTyp", "Produkt." + nameof(Produkt.Typ), "Typ produktu", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Vyrobce>("Vyrobce", "Produkt." + nameof(Produkt.Vyrobce), "Výrobce", VariantaPodminkySestavyEnum.Where);
            // The supplier condition is kept in a variable so that a custom-criteria handler can
            // be attached to it. That handler then decides how the condition is turned into a
            // filter.
            var podminkaDodavatel = this.Podminky.PridejPodminku<Alvilia.Aplikace.Subjekt>("ProduktDodavatel", "Produkt." + nameof(Produkt.Dodavatel), "Dodavatel", VariantaPodminkySestavyEnum.Where);
            podminkaDodavatel.CustomCriteria += SestavaDodavatelSubjekt_CustomCriteria;
            // The key is spelled "SKlad" with a capital K; any lookup by key must use exactly this
            // spelling.
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Sklad>("SKlad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.SkupinaSkladu>("SkladSkupina", "Sklad." + nameof(Sklad.Skupina), "Skupina skladů", VariantaPodminkySestavyEnum.Where);

            this.Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo výdejky", VariantaPodminkySestavyEnum.Where, null, 0);
            // Filters by the document series object itself.
            this.Podminky.PridejPodminku<Alvilia.Aplikace.RadaDokladu>("RadaDokladu", "Doklad.Rada", "Řada výdejek", VariantaPodminkySestavyEnum.Where);
             // Filters by the code string of the series instead of the series object from the line
             // above.
             this.Podminky.PridejPodminku<string>("KodRadyDokladu", "Doklad.Rada.Rada", "Kód řady výdejek", VariantaPodminkySestavyEnum.Where);

            this.Podminky.PridejPodminku<Alvilia.Aplikace.DruhPohybuMaterialu>("DP", "DP", "Druh pohybu", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Stredisko>("Stredisko", nameof(Stredisko), "Středisko", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Cinnost>("Cinnost",nameof(Cinnost), "Činnost", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Zakazka>("Zakazka", nameof (Zakazka), "Zakázka", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Alvilia.Aplikace.Stroj>("Stroj", nameof(Stroj), "Stroj", VariantaPodminkySestavyEnum.Where);
        }

        /// <summary>
        /// Returns the incoming criteria unchanged. The date range is not added here; DejData
        /// applies it in its LINQ Where instead.
        /// </summary>
        public override CriteriaOperator OnDejCriteria(CriteriaOperator criteria)
        {
            return criteria;
        }


        private void FormSestavaProdejeProduktu_DataChanged(object sender, EventArgs e)
        {
            this.VynutitVyber = true;
        }

        /// <summary>
        /// Expression test custom filter
        /// </summary>
        /// <param name="sender">custom filter underlaying podminka</param>
        /// <param name="e">event</param>
        private void SestavaDodavatelSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Looks the condition up by the key "ProduktDodavatel" registered in Init, so the two
            // strings must stay identical. If the condition is not selected or its value is null,
            // e.Criteria is left as it is.
            if (this.Podminky.JePodminkaVybrana("ProduktDodavatel"))
            {
                Subjekt subjekt = this.Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel");
                if (subjekt != null)
                {
                    // A row matches when the product's supplier is the selected subject, or when
                    // that supplier's PravniSubjekt is the selected subject. Either match is
                    // enough because the two operators are joined with OR.
                    e.Criteria = new BinaryOperator("Produkt.Dodavatel", subjekt) |
                            new BinaryOperator("Produkt.Dodavatel.PravniSubjekt", subjekt);

                    IPodminkaSestavy podminka = sender as IPodminkaSestavy;
                    // With the "not equal" operator the whole OR is negated. Rows are then
                    // excluded when either the supplier or its PravniSubjekt equals the subject,
                    // not just the first case.
                    if (podminka != null && podminka.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }
        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (this.datetimeEditControlOd.Data is DateTime)
            {
                DateTime date = (DateTime)this.datetimeEditControlOd.Data;
            }
        }
        #endregion

        /// <summary>
        /// Carried unchanged into the object returned by DejObjektPopisu; the class itself only
        /// reads this field.
        /// </summary>
        public string vuciCene = "";

        #region Override

        /// <summary>
        /// These strings are the variant names that DejData's switch compares against, so any
        /// rename must be made in both places.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>()
                {
                    "Za produkt",
                    "Za řádek dokladu"
                };
        }

        public override IList DejData()
        {
            //Save vars for expression access
            var datumOd = (DateTime)this.datetimeEditControlOd.Data;
            var datumDo = (DateTime)this.datetimeEditControlDo.Data;
            // Reads whether the user may see the CenaNaklad column of PohybProduktu. If no rights
            // object is returned, the null-coalescing falls back to true and costs are shown.
            // Without the right, cost values become zero rather than being removed, so both
            // variants keep the same columns.
            var pravoNaSkladovouCenu = this.DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Read, "CenaNaklad") ?? true;

            IList list = null;

            switch (this.ZvolenaVarianta)
            {
                case "Za produkt":
                    {
                        // Groups the filtered movements by product Oid. The descriptive fields are
                        // the same within one group, so Max is only a way to bring them into the
                        // grouped projection. Mnozstvi and CastkaNaklad are real sums over the
                        // group.
                        list = this.DejQuery()
                            .Where(p => ((p.Doklad is Alvilia.Aplikace.DodaciList || p.Doklad is Alvilia.Aplikace.Vydejka) &&
                                p.DP.JeSpotreba && p.Doklad.Datum.Date >= datumOd.Date && p.Doklad.Datum.Date <= datumDo.Date))
                            .GroupBy(p => new { ProduktOid = p.Produkt.Oid })
                            .Select(p =>
                                new
                                {
                                    ProduktOid = p.Key.ProduktOid,
                                    ProduktKod = p.Max(x => x.Produkt.Kod),
                                    ProduktNazev = p.Max(x => x.Produkt.Nazev),
                                    JednotkaKod = p.Max(x => x.Produkt.Jednotka.Kod),
                                    MSKod = p.Max(x => x.Produkt.MS.Kod),
                                    MSNazev = p.Max(x => x.Produkt.MS.Nazev),
                                    MSUcetKod = p.Max(x => x.Produkt.MS.Ucet.Kod),
                                    TypKod = p.Max(x => x.Produkt.Typ.Kod),
                                    TypNazev = p.Max(x => x.Produkt.Typ.Nazev),
                                    VyrobceKod = p.Max(x => x.Produkt.Vyrobce.Kod),
                                    VyrobceNazev = p.Max(x => x.Produkt.Vyrobce.Nazev),
                                    DodavatelNazev = p.Max(x=>x.Produkt.Dodavatel.ThisString),
                                    Mnozstvi = p.Sum(x => x.Mnozstvi),
                                    CastkaNaklad = p.Sum(x => pravoNaSkladovouCenu ? x.CastkaNaklad : 0m)

                                }).ToList();
                    }
                    // Ends the per-product variant after its list has been materialized with
                    // ToList.
                    break;
                case "Za řádek dokladu":
                    {
                        // If any ParametrProduktu with code "VNM" exists, the product's
                        // VnitroMarze is taken into Vnitromarze. Otherwise the else branch fills
                        // that column with 0m.
                        if (this.DataSpace.Query<Alvilia.Aplikace.ParametrProduktu>().Any(x => x.Kod == "VNM"))
                        {
                            // Produces one row per movement with document, product, cost and
                            // cost-centre codes and names. The text fields Text1 and Text2 and the
                            // unit of the movement line are taken from the line itself, not from
                            // the product.
                            list = this.DejQuery()
                               .Where(p => ((p.Doklad is Alvilia.Aplikace.DodaciList || p.Doklad is Alvilia.Aplikace.Vydejka) &&
                                   p.DP.JeSpotreba && p.Doklad.Datum.Date >= datumOd.Date && p.Doklad.Datum.Date <= datumDo.Date))
                               .Select(p =>
                                   new
                                   {
                                       Doklad = p.Doklad.ThisString,
                                       DokladCislo = p.Doklad.Cislo,
                                       Datum = p.Doklad.Datum,
                                       ProduktKod = p.Produkt.Kod,
                                       ProduktNazev = p.Produkt.Nazev,
                                       Jednotka = p.Jednotka.Kod,
                                       Text1 = p.Text1,
                                       Text2 = p.Text2,
                                       Mnozstvi = p.Mnozstvi,
                                       CenaNaklad = pravoNaSkladovouCenu ? p.CenaNaklad : 0,
                                       CastkaNaklad = pravoNaSkladovouCenu ? p.CastkaNaklad : 0,
                                       StrediskoKod = p.Stredisko.Kod,
                                       ZakazkaKod = p.Zakazka.Kod,
                                       Cinnost = p.Cinnost.Kod,
                                       DPKod = p.DP.Kod,
                                       SkladKod = p.Sklad.Kod,

                                       StrojKod = p.Stroj.Kod,
                                       StrojNazev = p.Stroj.Nazev,
                                       StrediskoNazev = p.Stredisko.Nazev,
                                       CinnostNazev = p.Cinnost.Nazev,
                                       ZakazkaNazev = p.Zakazka.Nazev,

                                       Vnitromarze = p.Produkt.VnitroMarze,

                                   }).ToList();
                        }
                        else
                        {
                            // Same filter and columns as the branch above, except Vnitromarze,
                            // which is the constant 0m.
                            list = this.DejQuery()
                                .Where(p => ((p.Doklad is Alvilia.Aplikace.DodaciList || p.Doklad is Alvilia.Aplikace.Vydejka) &&
                                   p.DP.JeSpotreba && p.Doklad.Datum.Date >= datumOd.Date && p.Doklad.Datum.Date <= datumDo.Date))
                               .Select(p =>
                                   new
                                   {
                                       Doklad = p.Doklad.ThisString,
                                       DokladCislo = p.Doklad.Cislo,
                                       Datum = p.Doklad.Datum,
                                       ProduktKod = p.Produkt.Kod,
                                       ProduktNazev = p.Produkt.Nazev,
                                       Jednotka = p.Jednotka.Kod,
                                       Text1 = p.Text1,
                                       Text2 = p.Text2,
                                       Mnozstvi = p.Mnozstvi,
                                       CenaNaklad = pravoNaSkladovouCenu ? p.CenaNaklad : 0,
                                       CastkaNaklad = pravoNaSkladovouCenu ? p.CastkaNaklad : 0,
                                       StrediskoKod = p.Stredisko.Kod,
                                       ZakazkaKod = p.Zakazka.Kod,
                                       Cinnost = p.Cinnost.Kod,
                                       DPKod = p.DP.Kod,
                                       SkladKod = p.Sklad.Kod,
                                       StrojKod = p.Stroj.Kod,
                                       StrojNazev = p.Stroj.Nazev,
                                       StrediskoNazev = p.Stredisko.Nazev,
                                       CinnostNazev = p.Cinnost.Nazev,
                                       ZakazkaNazev = p.Zakazka.Nazev,
                                       Vnitromarze = 0m
                                   }).ToList();
                        }
                    }
                    break;
                // Any variant name other than the two listed leaves list null, so DejData returns
                // null.
                default:
                    break;
            }

            return list;
        }

        /// <summary>
        /// Returns an anonymous object with the condition description, both dates and vuciCene. The
        /// dates are cast the same way as in DejData, so this throws if either field is empty.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                podminka = DejPopisCriteria(),
                datumOd = (DateTime)datetimeEditControlOd.Data,
                datumDo = (DateTime)datetimeEditControlDo.Data,
                vuciCene = vuciCene
            };
        }

        #endregion
    }



}
