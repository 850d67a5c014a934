/*
 * Builds a transfer-check report over product movements. Init adds two date fields and six filter
 * conditions. DejData runs the chosen variant's query on DejQuery() and returns anonymous rows.
 * Issues or delivery notes are compared with their receipts, or receipts lacking any link to an
 * issue are listed. Cost amounts are blanked when the user cannot read PohybProduktu.CenaNaklad.
 * Init must run before DejData or DejObjektPopisu, because both read the date fields it creates.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraLayout;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaKontrolaPrevodu : FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Start and end of the document-date range. They stay null until Init runs, and DejData
        /// unboxes their Data to DateTime, so each needs a value.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;

        public FormSestavaKontrolaPrevodu() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Both fields start at today's date, so the default range covers a single day.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
            {
                Caption = "Datum vystavení ode dne",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(datetimeEditControlOd);

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            {
                Caption = "Po den",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(datetimeEditControlDo);

            // Each condition has a key, a property path on PohybProduktu (for example Produkt.MS),
            // a caption and the Where variant.
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);
        }

        /// <summary>
        /// These strings must match the case labels in DejData exactly; a name with no matching
        /// case makes DejData return null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return
            [
                "Nesoulad VY x PR",
                "Nesoulad DL x PR",
                "PR bez vazby na výdej"
            ];
        }


        public override IList DejData()
        {
            var datumOd = (DateTime)datetimeEditControlOd.Data;
            var datumDo = (DateTime)datetimeEditControlDo.Data;

            // When no rights object is returned, the ?? true treats the user as allowed to see
            // costs.
            bool opravneniCena = DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Read, nameof(PohybProduktu.CenaNaklad)) ?? true;

            IList vysledek = null;

            // Each case fills vysledek with a list; a variant that matches no case leaves it null.
            switch (ZvolenaVarianta)
            {
                case "PR bez vazby na výdej":
                    {
                        // Lists transfer receipts with no link to any issue and no DLprevod
                        // delivery note. The range end is moved one month later, so datumDo 31
                        // January becomes 28 or 29 February.
                        var q = DejQuery().Where(x =>
                            x.Produkt != null &&
                            x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo.AddMonths(1) &&
                            x.Doklad is Prijemka &&
                            x.DP.JePrevod &&
                            !x.VazbyPrijmuNaVydeje.Any() &&
                            ((Prijemka)x.Doklad).DLprevod == null
                        );
                        // The projection runs in the query. AsEnumerable moves the rest into
                        // memory, where the with expression can reset CastkaSklad to its default
                        // when opravneniCena is false.
                        vysledek = q.Select(p => new
                        {
                            Doklad = p.Doklad.ThisString,
                            Datum = p.Doklad.Datum,
                            Prijemce = p.Doklad.Subjekt.ThisString,
                            ProduktKod = p.Produkt.Kod,
                            ProduktNazev = p.Produkt.Nazev,
                            ProduktMS = p.Produkt.MS.Kod,
                            RadekText = p.Text1,
                            SkladKod = p.Sklad.Kod,
                            SkladNazev = p.Sklad.Nazev,
                            SerioveCislo = p.Serie.Cislo,
                            Mnozstvi = p.Mnozstvi,
                            CastkaSklad = p.CastkaNaklad
                        }).AsEnumerable().Select(x => opravneniCena ? x : x with { CastkaSklad = default }).ToList();
                    }
                    break;

                case "Nesoulad VY x PR":
                    {
                        // Takes transfer issue lines in the range and computes per line whether
                        // linked receipts exist and the sum of their CastkaNaklad. Lines are kept
                        // if they have no receipt or differ by at least 1. Issue 100.40 against
                        // receipt 99.60 differs by 0.80 and is dropped; against 98.90 it differs
                        // by 1.50 and is kept.
                        var mezivypocet = DejQuery().Where(x =>
                                x.Produkt != null &&
                                x.Doklad is Vydejka &&
                                x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo &&
                                x.DP.JePrevod
                    ).Select(p =>
                             new
                             {
                                 Doklad = p.Doklad.ThisString,
                                 Datum = p.Doklad.Datum,
                                 CisloRadku = p.CisloRadku,
                                 ProduktKod = p.Produkt.Kod,
                                 ProduktNazev = p.Produkt.Nazev,
                                 ProduktMS = p.Produkt.MS.Kod,
                                 RadekText = p.Text1,
                                 SkladKod = p.Sklad.Kod,
                                 SkladNazev = p.Sklad.Nazev,
                                 SerioveCislo = p.Serie.Cislo,
                                 MnozstviVydej = p.Mnozstvi,
                                 CastkaVydej = p.CastkaNaklad,
                                 CenaSklad = p.CenaNaklad,
                                 ExistujePrijem = p.VazbyVydejeNaPrijmy.Any(),
                                 CastkaPrijem = p.VazbyVydejeNaPrijmy.Sum(x => x.Prijem.CastkaNaklad),
                             })

                        .Where(x => !x.ExistujePrijem || Math.Abs(x.CastkaPrijem - x.CastkaVydej) >= 1m);

                        // Without the cost right, all three money fields are reset after the rows
                        // are loaded.
                        vysledek = mezivypocet.AsEnumerable().Select(x => opravneniCena ? x : x with { CastkaVydej = default, CenaSklad = default, CastkaPrijem = default }).ToList();
                    }
                    break;

                case "Nesoulad DL x PR":
                    {
                        // Outgoing lines (Strana cast to int equals -1) of transfer delivery notes
                        // in the unextended range.
                        IQueryable<PohybProduktu> zakladniData =
                           DejQuery().Where(x =>
                               x.Produkt != null &&
                               x.Doklad is DodaciList &&
                               x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo &&
                               x.DP.JePrevod &&
                               (int)x.Strana == -1
                   );

                        // One row per delivery note and product. Quantities and costs are summed.
                        // Max only picks the shared text and date values, which are equal within a
                        // group keyed by document and product.
                        var mezivypocet = zakladniData.GroupBy(p => new { dokladOid = p.Doklad.Oid, produktOid = p.Produkt.Oid })
                        .Select(pg => new
                        {
                            produktOid = pg.Key.produktOid,
                            dokladOid = pg.Key.dokladOid,
                            Doklad = pg.Max(x => x.Doklad.ThisString),
                            Datum = pg.Max(x => x.Doklad.Datum),
                            ProduktKod = pg.Max(x => x.Produkt.Kod),
                            ProduktNazev = pg.Max(x => x.Produkt.Nazev),
                            ProduktMS = pg.Max(x => x.Produkt.MS.Kod),
                            Mnozstvi = pg.Sum(x => x.Mnozstvi),
                            CastkaSklad = pg.Sum(x => x.CastkaNaklad),
                        });

                        // Incoming lines (Strana 1) of transfer receipts linked to a delivery note
                        // through DLprevod. The range is extended by a month, as in the
                        // receipt-only variant.
                        IQueryable<PohybProduktu> zakladniData2 =
                            DejQuery().Where(x =>
                                x.Doklad is Prijemka &&
                                ((Prijemka)x.Doklad).DLprevod != null &&
                                x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo.AddMonths(1) &&
                                x.DP.JePrevod &&
                                (int)x.Strana == 1);


                        // Grouping by the linked DLprevod Oid and product gives keys that line up
                        // with dokladOid and produktOid of the first grouping.
                        var mezivypocet2 = zakladniData2.GroupBy(p => new { DLOid = ((Prijemka)p.Doklad).DLprevod.Oid, produktOid = p.Produkt.Oid })
                        .Select(pg => new
                        {
                            produktOid = pg.Key.produktOid,
                            DLOid = pg.Key.DLOid,
                            ProduktNazev = pg.Max(x => x.Produkt.Nazev),
                            Mnozstvi = pg.Sum(x => x.Mnozstvi),
                            CastkaSklad = pg.Sum(x => x.CastkaNaklad),
                        });


                        // spárování do struktury gradu
                        var spolecna = (from x in mezivypocet.ToList()
                                        join p in mezivypocet2.ToList() on new { dokladOid = x.dokladOid, produktOid = x.produktOid } equals new { dokladOid = p.DLOid, produktOid = p.produktOid } into Xpsg
                                        from g in (Xpsg.DefaultIfEmpty())
                                        select new
                                        {
                                            // The left join keeps every delivery-note group. Both
                                            // sides are loaded with ToList before joining. When no
                                            // receipt group matches, g is null and the receipt
                                            // quantity and amount become 0. Receipt groups whose
                                            // delivery note is not in the first set do not appear.
                                            Doklad = x.Doklad,
                                            Datum = x.Datum,
                                            ProduktKod = x.ProduktKod,
                                            ProduktNazev = x.ProduktNazev,
                                            ProduktMS = x.ProduktMS,
                                            MnozstviVydej = x.Mnozstvi,
                                            CastkaVydej = x.CastkaSklad,
                                            MnozstviPrijem = g == null ? 0 : g.Mnozstvi,
                                            CastkaPrijem = g == null ? 0 : g.CastkaSklad,
                                        });

                        // A row is kept when the amounts or the quantities differ by at least 1.
                        // Delivering 10 units for 500 with no receipt gives differences of 10 and
                        // 500, so the row is kept. 10 against 9.5 units with equal amounts is
                        // dropped.
                        vysledek = spolecna.
                            Where(x => Math.Abs(x.CastkaPrijem - x.CastkaVydej) >= 1m ||
                                Math.Abs(x.MnozstviPrijem - x.MnozstviVydej) >= 1)
                            .Select(x => opravneniCena ? x : x with { CastkaVydej = default, CastkaPrijem = default })
                            .ToList();

                    }
                    break;
            }

            // Returns null if ZvolenaVarianta matched none of the three cases.
            return vysledek;
        }

        /// <summary>
        /// Pairs the filter-criteria description with the two chosen dates; the dates are unboxed
        /// the same way as in DejData.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new {
              Popis = DejPopisCriteria(),
              datumOd = (DateTime)datetimeEditControlOd.Data,
              datumDo = (DateTime)datetimeEditControlDo.Data
            };
        }
    }
}
