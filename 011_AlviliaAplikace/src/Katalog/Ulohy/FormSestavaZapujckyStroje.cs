/*
 * Produces a rental evaluation report over rentable machines for a chosen date range. Init builds
 * the date fields, the category checkbox and lookup, and the filter conditions. DejData then sums
 * service material and labour revenue, received invoice amounts and the part of each rental line
 * that falls inside the range, per machine. It left-joins these sums onto the machine list, gives
 * each machine one category, and can narrow the rows to a chosen category. DejObjektPopisu reads
 * the filterKategorie text that DejData sets, so its description matches only after DejData has
 * run.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Report form over Stroj that offers one variant, with the date range and category controls
    /// added on top of the base form.
    /// </summary>
    public class FormSestavaZapujckyStroje : FormSestavaTyp2<Stroj>
    {
        AXDateTimeDataField datetimeEditControlOd;
        AXDateTimeDataField datetimeEditControlDo;
        AXCheckBoxControl checkKategorie;
        AXLookUpControl hledacekKategorie;

        /// <summary>
        /// Kept in a field because DejData checks whether this condition is selected and appends
        /// its criteria to the rental line query.
        /// </summary>
        PodminkaSestavy<KategorieProduktu> podminkaHlavniKategorieProduktu;

        public FormSestavaZapujckyStroje() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOd");
            datetimeEditControlOd.Caption = "Od data";
            datetimeEditControlOd.Data = DateTime.Now.Date;
            datetimeEditControlOd.Enabled = true;
            this.Add(datetimeEditControlOd);

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po datum";
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            this.Add(datetimeEditControlDo);

            checkKategorie = new AXCheckBoxControl(this, "checkKategorie");
            checkKategorie.Caption = "Jen kategorie";
            checkKategorie.AlwaysEditable = true;
            checkKategorie.Checked = false;
            this.Add(checkKategorie);

            hledacekKategorie = new AXLookUpControl(this, "hledacekKategorie");
            hledacekKategorie.Caption = "Kategorie";
            hledacekKategorie.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(KategorieProduktu));
            hledacekKategorie.DataMemberInfo = new AXMemberInfo(typeof(KategorieProduktu));
            hledacekKategorie.AlwaysEditable = true;
            this.Add(hledacekKategorie);

            // Of these conditions, only the main product category condition is stored and read
            // again in this class.
            Podminky.PridejPodminku<string>("Strojkod", "Kod", "Kód stroje");
            Podminky.PridejPodminku<string>("StrojNazev", "Nazev", "Název stroje");

            Podminky.PridejPodminku<TypProduktu>("TypProduktu", "Produkt.Typ", "Typ produktu");
            Podminky.PridejPodminku<MaterialovaSkupina>("MS", "Produkt.MS", "MS produktu");
            podminkaHlavniKategorieProduktu = Podminky.PridejPodminku<KategorieProduktu>("HlavniKategorieProduktu", "Produkt.HlavniKategorie", "Hlavní kategorie produktu");
            Podminky.PridejPodminku<KategorieProduktu>("Kategorie", "Kategorie", "Kategorie");


            ComboVarianty.DataChanged += ComboVarianty_DataChanged;

            listNazvy = new List<cursorNazevStroje>();
        }

        private void FormSestavaZapujckyStroje_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        /// <summary>
        /// DejData compares ZvolenaVarianta with this exact text, so the two strings must stay
        /// identical or DejData returns null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>
            {
                "Vyhodnocení zápujček"
            };
        }

        void ComboVarianty_DataChanged(object sender, EventArgs e)
        {
        }

        public override IList DejData()
        {
            // The day count includes both ends. For example, from 1 Mar to 31 Mar gives 1 Apr
            // minus 1 Mar, which is 31 days. If the end date is before the start, the value is
            // zero or negative, and dnyObdobi further down clamps it to 0.
            var obdobi = new
            {
                datumOd = (DateTime)datetimeEditControlOd.Data,
                datumDo = (DateTime)datetimeEditControlDo.Data,
                dnyObdobi = (((DateTime)datetimeEditControlDo.Data).AddDays(1) - (DateTime)datetimeEditControlOd.Data).Days
            };

            // Stays null for any variant other than the one handled below.
            IList result = null;

            if (ZvolenaVarianta == "Vyhodnocení zápujček")
            {

                // Key of the service order data info, used to limit the material and labour
                // movements to service orders.
                var serzakdi = SupervisorKlasikCore.DejKlicDataInfa(typeof(ServisniZakazka));

                var servis = DataSpace.Query<PohybProduktu>();
                // Sums CastkaVynos of issue-side product movements that have DP set, belong to a
                // service order and name a machine, grouped by machine Oid. There is no date
                // condition, so the totals cover all matching records. The result is materialised
                // for the per-machine lookups below.
                var queryservisMat = servis
                                        .Where(x => x.Strana == DruhPrijemVydejEnum.Výdej
                                                    && x.DP != null && x.Zakazka.DataInfo.Oid == serzakdi
                                                    && x.Stroj != null)
                                        .GroupBy(x => x.Stroj.Oid)
                                        .Select(xg => new
                                        {
                                            StrojOid = xg.Key,
                                            castka = xg.Sum(x => x.CastkaVynos)
                                        }).ToList();

                var servisp = DataSpace.Query<PohybPrace>();
                // Labour movements on service orders, summed per machine. Unlike material, no
                // issue side or DP condition applies, and again no date limit.
                var queryservisPrace = servisp
                                        .Where(x => x.Zakazka.DataInfo.Oid == serzakdi
                                                    && x.Stroj != null)
                                        .GroupBy(x => x.Stroj.Oid)
                                        .Select(xg => new
                                        {
                                            StrojOid = xg.Key,
                                            castka = xg.Sum(x => x.CastkaVynos)
                                        }).ToList();


                var faktury = DataSpace.Query<RadekFakturyDosle>();
                // Received invoice lines tied to a machine, summed per machine over all dates.
                var queryFD = faktury
                                        .Where(x => x.Stroj != null)
                                        .GroupBy(x => x.Stroj.Oid)
                                        .Select(xg => new
                                        {
                                            StrojOid = xg.Key,
                                            castka = xg.Sum(x => x.Castka)
                                        }).ToList();


                IQueryable<RadekZapujcky> queryPreDny = DataSpace.Query<RadekZapujcky>();
                // When the main category condition is selected, its criteria are converted to a
                // LINQ expression and appended. The condition affects only the rental lines, not
                // the machine list.
                if (podminkaHlavniKategorieProduktu?.Vybrana ?? false)
                {
                    var _converter = new DevExpress.Data.Linq.CriteriaToExpressionConverter();
                    queryPreDny = queryPreDny.AppendWhere(_converter, podminkaHlavniKategorieProduktu.Criteria) as IQueryable<RadekZapujcky>;
                }
                // Keeps lines with a machine that start on or before the period end. The start is
                // the line's own date, or the rental's start when the line has none. Lines must
                // also be returned on or after the period start, or belong to a rental with no end
                // date. The first projection fills start and end from the line, then the rental,
                // then the period bounds. The second clips the start to the period start and the
                // end to the return time or planned end. The end is capped at midnight after the
                // last period day.
                var queryPreFinal1 = queryPreDny
                    .Where(x => x.Stroj != null
                        && (((x.DatumZapujcky != null && x.DatumZapujcky <= obdobi.datumDo)
                        || (x.DatumZapujcky == null && x.Zapujcka.DatumZahajeni <= obdobi.datumDo)))
                     && (((x.DatumVratky >= obdobi.datumOd) || x.Zapujcka.DatumUkonceni == null)))
                    .Select(x => new
                    {
                        strojId = x.Stroj.Oid,
                        dny = x.DnyZapujcky,
                        datumZahajeni = x.DatumZapujcky ?? x.Zapujcka.DatumZahajeni ?? obdobi.datumOd,
                        datumUkonceni = x.DatumVratky ?? x.Zapujcka.DatumUkonceniPlan ?? obdobi.datumDo,
                        oddata = x.DatumZapujcky ?? x.Zapujcka.DatumZahajeni ?? obdobi.datumOd,
                        podatum = x.DatumVratky ?? x.Zapujcka.DatumUkonceniPlan ?? obdobi.datumDo,
                        datumvratky = x.DatumVratky,
                        Castka = x.Castka
                    })
                    .Select(x => new
                    {
                        strojId = x.strojId,
                        dny = x.dny,
                        datumZahajeni = x.datumZahajeni,
                        datumUkonceni = x.datumUkonceni,
                        oddata = x.oddata,
                        podatum = x.podatum,
                        oddata2 = x.oddata >= obdobi.datumOd ? x.oddata : obdobi.datumOd,
                        podatum2 = x.datumvratky == null
                                    ? x.podatum <= obdobi.datumDo ? x.podatum : obdobi.datumDo.AddDays(1)
                                    : x.datumvratky.Value.Date <= obdobi.datumDo.Date
                                        ? x.datumvratky.Value
                                        : obdobi.datumDo.AddDays(1),
                        Castka = x.Castka
                    });
                // Grouping runs in memory after ToList. Each line's Castka is prorated by the
                // clipped days divided by the line's full length, then rounded to whole units. The
                // full length counts as 1 when start and end fall on the same date, which avoids
                // dividing by zero. For example, 3000 for 1 Mar to 31 Mar (30 days) in a period
                // starting 16 Mar gives 3000 × 15 / 30 = 1500. pocetpujcek adds an extra day when
                // the clipped end is after 8 o'clock. pujceckydny holds whole-day hours, and dny
                // sums the unclipped DnyZapujcky.
                var querystrstrojPreDny = queryPreFinal1.ToList()
                        .GroupBy(x => new { x.strojId })
                        .Select(g => new
                        {
                            StrojOid = g.Key.strojId,
                            castka = g.Sum(x => AXMath.Round(
                                                    (x.Castka * Convert.ToDecimal((x.podatum2 - x.oddata2).TotalDays)
                                                        / (x.datumUkonceni.Date == x.datumZahajeni.Date
                                                            ? decimal.One
                                                            : Convert.ToDecimal((x.datumUkonceni - x.datumZahajeni).TotalDays))), 0)),
                            dny = g.Sum(x => x.dny),
                            pocetpujcek = g.Sum(x => (x.podatum2.Date - x.oddata2.Date).Days + (x.podatum2.Hour > 8 ? 1 : 0)),
                            pujceckydny = g.Sum(x => (x.podatum2.Date - x.oddata2.Date).TotalHours)

                        });

                #region moderni verze pujcky
                // Machines whose product is a rental item and that were not retired before the
                // period start. Each is left-joined to its rental sums, so machines without
                // rentals get zeros. Service, labour and invoice totals are found by a linear
                // FirstOrDefault scan of the lists above. servis adds material and labour
                // together. The acquisition date falls back from purchase, to inclusion, to
                // manufacture date.
                var queryStroje =
                        DataSpace.Query<Stroj>()
                            .Where(s => s.Produkt != null
                                        && s.Produkt.JePolozkaPujcovny
                                        && (s.DatumVyrazeni == null || s.DatumVyrazeni >= obdobi.datumOd)
                                        )
                            .ToList()
                            .GroupJoin(querystrstrojPreDny,
                                        s => s.Oid,
                                        z => z.StrojOid,
                                        (a, sz) => new { s = a, sz = sz })
                            .SelectMany(a => a.sz.DefaultIfEmpty(),
                            (a, g) => new
                            {
                                oidStroj = a.s.Oid,
                                codeStroj = a.s.Kod,
                                nazevStroj = a.s.Nazev,
                                snStroj = a.s.VyrobniCislo,
                                datumPor = a.s.DatumKoupe ?? a.s.DatumZarazeni ?? a.s.DatumVyroby,
                                porizovaciCena = a.s.PorizovaciCena,
                                castkaZap = g?.castka ?? decimal.Zero,
                                pocetPujcek = g?.pocetpujcek ?? 0,
                                dnyZapujcky = g?.dny ?? 0,
                                hodinyZapujcky = g?.pujceckydny ?? 0,
                                servis = (queryservisMat.FirstOrDefault(y => y.StrojOid == a.s.Oid)?.castka ?? decimal.Zero)
                                        + (queryservisPrace.FirstOrDefault(y => y.StrojOid == a.s.Oid)?.castka ?? decimal.Zero),
                                servisPrace = queryservisPrace.FirstOrDefault(y => y.StrojOid == a.s.Oid)?.castka ?? decimal.Zero,
                                faktury = queryFD.FirstOrDefault(y => y.StrojOid == a.s.Oid)?.castka ?? decimal.Zero,
                                datumVyrazeni = a.s.DatumVyrazeni
                            });


                IQueryable<Stroj> querystroje = DataSpace.Query<Stroj>();
                IQueryable<VazbaProduktKategorie> queryvazby = DataSpace.Query<VazbaProduktKategorie>();
                // A product can link to several categories. The highest category Oid is taken per
                // machine, so each machine gets at most one category.
                var querystrojvazby = querystroje.Join(queryvazby, st => st.Produkt.Oid, va => va.Produkt.Oid, (st, va) => new { strojOid = st.Oid, kategorieOid = va.Kategorie.Oid })
                    .GroupBy(x => new { x.strojOid })
                    .Select(xg => new { strojOid = xg.Key.strojOid, kategorieOid = xg.Max(x => x.kategorieOid) })
                    .ToList();

                // The first source is a list, so this join runs in memory over every
                // KategorieProduktu. A category without a parent gets parent Oid 0 and a null
                // parent name.
                var te = querystrojvazby.Join(DataSpace.Query<KategorieProduktu>(), x => x.kategorieOid, ka => ka.Oid, (y, ka) =>
                new
                {
                    strojOid = y.strojOid,
                    kategorieOid = y.kategorieOid,
                    kategorieNazev = ka.Nazev,
                    nadkategorieOid = ka.Parent != null ? ka.Parent.Oid : 0,
                    nadkategorieNazev = ka.Parent != null ? ka.Parent.Nazev : null,
                }).ToList();

                // Category names per machine through its series' products. One machine can have
                // several entries here.
                var queryserie = DataSpace.Query<Serie>().Where(x => x.Produkt != null && x.Stroj != null);
                IQueryable<VazbaProduktKategorie> queryvazby2 = DataSpace.Query<VazbaProduktKategorie>();
                var querynazvyStroju = queryserie.Join(queryvazby2, se => se.Produkt, va => va.Produkt, (se, va) => new cursorNazevStroje
                {
                    oidStroj = se.Stroj.Oid,
                    Nazev = va.Kategorie.Nazev
                }).ToList();

                // Replaced on each run. dejKategorii reads the first entry for a machine.
                listNazvy = new List<cursorNazevStroje>(querynazvyStroju);

                // Each machine has at most one row in te, so the left join yields exactly one row
                // per machine, with null category fields when it has none. dnyObdobi subtracts the
                // days before acquisition when a machine was acquired inside the period. For
                // example, 31 period days and acquisition on 11 Mar with the period starting 1 Mar
                // give 31 − 10 = 21.
                var queryfinal = queryStroje.ToList().GroupJoin(te, x => x.oidStroj, k => k.strojOid, (x, xk) => new { x = x, xk = xk })
                .SelectMany(a => a.xk.DefaultIfEmpty(), (a, g) => new
                {
                    codeStroj = a.x.codeStroj,
                    nazevStroj = a.x.nazevStroj,
                    snStroj = a.x.snStroj,
                    datumPor = a.x.datumPor,
                    porizovaciCena = a.x.porizovaciCena,
                    castkaZap = a.x.castkaZap,
                    dnyZapujcky = a.x.dnyZapujcky,
                    hodinyZapujcky = a.x.hodinyZapujcky,
                    servis = a.x.servis,
                    faktury = a.x.faktury,
                    kategorieNazev = g?.kategorieNazev,
                    kategorieOid = (int?)g?.kategorieOid,
                    nadkategorieNazev = g?.nadkategorieNazev,
                    nadkategorieOid = (int?)g?.nadkategorieOid,
                    datumVyrazeni = a.x.datumVyrazeni,
                    dnyObdobi = obdobi.dnyObdobi > 0
                                    ? obdobi.dnyObdobi
                                        - ((a.x.datumPor.HasValue && a.x.datumPor.Value.Date > obdobi.datumOd.Date)
                                            ? (a.x.datumPor.Value.Date - obdobi.datumOd.Date).Days
                                            : 0)
                                    : 0
                });
                #endregion

                // Reset on every run so the description does not carry a category text from an
                // earlier run.
                filterKategorie = "";

                // Narrowing happens only when a category is chosen and the checkbox is ticked.
                // Without the tick, all rows are returned even with a category chosen.
                if (hledacekKategorie.Data is KategorieProduktu produktKategorie)
                {
                    if (checkKategorie?.Checked ?? false)
                    {
                        filterKategorie = string.Format("Jen kategorie {0}, ", produktKategorie.Nazev);

                        // Only the chosen category and its direct children are listed; deeper
                        // descendants are not included. Rows without a category are dropped.
                        List<int> listKategorie = new List<int>();
                        listKategorie.Add(produktKategorie.Oid);
                        foreach (var item in produktKategorie.Children)
                        {
                            listKategorie.Add(item.Oid);
                        }

                        result = queryfinal.Where(x => x.kategorieOid != null && listKategorie.Contains((int)x.kategorieOid)).ToList();
                    }
                    else
                    {
                        result = queryfinal.ToList();
                    }
                }
                else
                {
                    result = queryfinal.ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// Created empty in Init, so dejKategorii returns null before DejData has filled it.
        /// </summary>
        List<cursorNazevStroje> listNazvy;
        /// <summary>
        /// Pairs a machine Oid with one category name from its series' product.
        /// </summary>
        private class cursorNazevStroje
        {
            public int oidStroj { get; set; }
            public string Nazev { get; set; }
        }

        /// <summary>
        /// Returns the first name recorded for the machine, or null when none matches.
        /// </summary>
        private string dejKategorii(int Oid)
        {
            return listNazvy.FirstOrDefault(x => x.oidStroj == Oid)?.Nazev;
        }

        /// <summary>
        /// Description text is the category filter prefix followed by the base criteria
        /// description, plus both range ends cut to whole dates.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                zadaneKriterium = filterKategorie + DejPopisCriteria(),
                dnyOd = ((DateTime)datetimeEditControlOd.Data).Date,
                dnyDo = ((DateTime)datetimeEditControlDo.Data).Date
            };
        }
        /// <summary>
        /// Filled by DejData when the category filter applies, and empty otherwise.
        /// </summary>
        string filterKategorie = "";
    }
}
