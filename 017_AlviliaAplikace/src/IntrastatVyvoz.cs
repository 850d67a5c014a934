/*
 * Builds a monthly export Intrastat report from issued-invoice lines. It rebuilds the Detail rows
 * from the invoices of the chosen month, then fills in default codes and per-row error text. It
 * then regroups the detail rows into Sumar totals and can write those totals out as
 * semicolon-separated text. Each step deletes and recreates its own rows, so rerunning it replaces
 * earlier results. The report-level Transakce, DruhDopravy and DodaciPodminky serve as defaults
 * wherever an invoice or row lacks a value.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Intrastat vyvoz")]
    public class IntrastatVyvoz : DatovyObjekt
    {
        public IntrastatVyvoz(Session session)
            : base(session)
        {
        }

        private int _KalendarniRok;
        [AXBindable("Kalendářní rok")]
        public int KalendarniRok
        {
            get { return GetMemberValue<int>("KalendarniRok", ref _KalendarniRok); }
            set { SetMemberValue<int>("KalendarniRok", value, ref _KalendarniRok); }
        }

        private int _KalendarniMesic;
        [AXBindable("Kalendářní měsíc")]
        public int KalendarniMesic
        {
            get { return GetMemberValue<int>("KalendarniMesic", ref _KalendarniMesic); }
            set { SetMemberValue<int>("KalendarniMesic", value, ref _KalendarniMesic); }
        }

        private int _Verze;
        /// <summary>
        /// XPO builds one unique index over Verze, KalendarniRok and KalendarniMesic, so two
        /// reports for the same month must differ in version.
        /// </summary>
        [Indexed("KalendarniRok;KalendarniMesic", Unique = true), AXBindable("Verze")]
        public int Verze
        {
            get { return GetMemberValue<int>("Verze", ref _Verze); }
            set { SetMemberValue<int>("Verze", value, ref _Verze); }
        }


        public override string DejKratkyPopis()
        {
            // Month comes first: month 3, version 2 gives "3/<year> v.2".
            return string.Format("{1}/{0} v.{2}", KalendarniRok, KalendarniMesic, Verze);
        }

        private TransakceIntrastat _Transakce;
        [AXBindable("Transakce výchozí")]
        public TransakceIntrastat Transakce
        {
            get { return GetMemberValue<TransakceIntrastat>("Transakce", ref _Transakce); }
            set { SetMemberValue<TransakceIntrastat>("Transakce", value, ref _Transakce); }
        }

        private DruhDopravyIntrastat _DruhDopravy;
        [AXBindable("Druh dopravy výchozí")]
        public DruhDopravyIntrastat DruhDopravy
        {
            get { return GetMemberValue<DruhDopravyIntrastat>("DruhDopravy", ref _DruhDopravy); }
            set { SetMemberValue<DruhDopravyIntrastat>("DruhDopravy", value, ref _DruhDopravy); }
        }

        private DodaciPodminkyIntrastat _DodaciPodminky;
        [AXBindable("Dodací podmínky výchozí")]
        public DodaciPodminkyIntrastat DodaciPodminky
        {
            get { return GetMemberValue<DodaciPodminkyIntrastat>("DodaciPodminky", ref _DodaciPodminky); }
            set { SetMemberValue<DodaciPodminkyIntrastat>("DodaciPodminky", value, ref _DodaciPodminky); }
        }

        /// <summary>
        /// Per-line rows built by sestavitHlaseni; the association name pairs with
        /// IntrastatVyvozDetail.Hlavicka.
        /// </summary>
        [PevnaVazba, AXBindable("Detail"), Association("IntrastatVyvoz-Detail")]
        public XPCollection<IntrastatVyvozDetail> Detail
        {
            get { return GetCollection<IntrastatVyvozDetail>("Detail"); }
        }

        /// <summary>
        /// Grouped rows rebuilt by aktualizovatSumar from Detail.
        /// </summary>
        [PevnaVazba, AXBindable("Sumář"), Association("IntrastatVyvoz-Sumar")]
        public XPCollection<IntrastatVyvozSumar> Sumar
        {
            get { return GetCollection<IntrastatVyvozSumar>("Sumar"); }
        }

        /// <summary>
        /// Returns silently without touching any rows unless the year is above 2000 and the month
        /// lies in 1..12.
        /// </summary>
        public void sestavitHlaseni()
        {
            if (KalendarniRok <= 2000 || KalendarniMesic < 1 || KalendarniMesic > 12) return;

            DateTime odeDne = new DateTime(KalendarniRok, KalendarniMesic, 1);
            // Last day of the month: for month 2 of a leap year this is the 29th, because the
            // first of the next month minus one day is used.
            DateTime poDen = odeDne.AddMonths(1).AddDays(-1);


            // Selects lines whose invoice date falls in the month, whose customer seat country is
            // of the EU type, and whose product is a stock item not excluded from Intrastat;
            // comparing .Date keeps invoices timed late on the last day inside the range.
            var pohyby = from pohyb in Session.Query<RadekFakturyVystavene>()
                         where pohyb.Faktura.Datum.Date >= odeDne.Date && pohyb.Faktura.Datum.Date <= poDen.Date
                         && pohyb.Faktura.SubjektSidlo.Zeme.Typ == MistoPlneniDPHEnum.EU
                         && pohyb.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka
                         && pohyb.Produkt.MS.NeniIntrastat == false
                         select pohyb;

            // Paired with ResumeChangedEvents at the end, so the many adds and edits below do not
            // raise a change event each.
            Detail.SuspendChangedEvents();

            // Existing rows are deleted first so that a rebuild replaces them instead of adding
            // duplicates.
            Session.Delete(Detail);

            IntrastatVyvozDetail hlaseniDetail = null;

            foreach (var p in pohyby)
            {
                var faktura = p.Faktura;
                var kombinovanaNomenklatura = p.Produkt?.KombinovanaNomenklatura;

                hlaseniDetail = new IntrastatVyvozDetail(Session);
                hlaseniDetail.Faktura = faktura;

                // A missing DIČ becomes an empty string rather than null, so the summary groups
                // such rows together and the export writes an empty field.
                if (string.IsNullOrWhiteSpace(faktura.DIC))
                {
                    hlaseniDetail.Dic = "";
                }
                else
                {
                    hlaseniDetail.Dic = faktura.DIC.Trim();
                }

                hlaseniDetail.Produkt = p.Produkt;
                hlaseniDetail.KombinovanaNomenklatura = kombinovanaNomenklatura;

                // This weight is provisional: zkontrolovatHlaseni recomputes it with three
                // decimals, e.g. 0.1234 kg × 2 is 0.25 here and then 0.247.
                hlaseniDetail.Vaha = Convert.ToDecimal(AXMath.Round(p.Produkt.VahaKg * p.Mnozstvi, 2));

                hlaseniDetail.Castka = p.CastkaBezDphKc;
                // Invoice-level codes take precedence; the report's own defaults fill in only
                // where the invoice has none.
                if (faktura.Transakce != null)
                {
                    hlaseniDetail.Transakce = faktura.Transakce;
                }
                else hlaseniDetail.Transakce = Transakce;

                if (faktura.DruhDopravy != null)
                {
                    hlaseniDetail.DruhDopravy = faktura.DruhDopravy;
                }
                else hlaseniDetail.DruhDopravy = DruhDopravy;

                if (faktura.DodaciPodminky != null)
                {
                    hlaseniDetail.DodaciPodminky = faktura.DodaciPodminky;
                }
                else hlaseniDetail.DodaciPodminky = DodaciPodminky;

                hlaseniDetail.ZemeOdeslani = faktura.SubjektSidlo?.Zeme;
                hlaseniDetail.ZemePuvodu = p.Produkt?.ZemePuvodu;
                hlaseniDetail.Mnozstvi = p.Mnozstvi;


                Detail.Add(hlaseniDetail);
            }

            // The check runs before the summary, so the filled-in defaults and recomputed weights
            // are already present when rows are grouped.
            zkontrolovatHlaseni();
            aktualizovatSumar();

            Detail.ResumeChangedEvents();
        }

        public void aktualizovatSumar()
        {
            // Rows that share all seven keys, including DIČ and every code, become one summary
            // line with summed weight, quantity and amount.
            var sumar = Detail.GroupBy(detail => new { detail.KombinovanaNomenklatura, detail.ZemeOdeslani, detail.Dic, detail.ZemePuvodu, detail.Transakce, detail.DodaciPodminky, detail.DruhDopravy })
                .Select(g => new
                {
                    kn = g.Key.KombinovanaNomenklatura,
                    zemeOdeslani = g.Key.ZemeOdeslani,
                    zemePuvodu = g.Key.ZemePuvodu,
                    dic = g.Key.Dic,
                    transakce = g.Key.Transakce,
                    dodaciPodminky = g.Key.DodaciPodminky,
                    druhDopravy = g.Key.DruhDopravy,
                    popisZbozi = g.Max(x => x.KombinovanaNomenklatura?.Popis),
                    mj = g.Max(x => x.KombinovanaNomenklatura?.KodMJ),

                    vaha = g.Sum(x => x.Vaha),
                    mnozstvi = g.Sum(x => x.Mnozstvi),
                    castka = g.Sum(x => x.Castka)
                });

            // Old summary rows are removed so the summary always mirrors the current Detail.
            Session.Delete(Sumar);

            // Lines are ordered by KN code, then by country code; a null KN or country sorts
            // through the null key.
            foreach (var detail in sumar.OrderBy(x => x.kn?.Kod).ThenBy(x => x.zemeOdeslani?.Kod))
            {
                IntrastatVyvozSumar s = new IntrastatVyvozSumar(Session);
                s.KombinovanaNomenklatura = detail.kn;
                s.ZemeOdeslani = detail.zemeOdeslani;
                s.Dic = detail.dic;
                s.Transakce = detail.transakce;
                s.DruhDopravy = detail.druhDopravy;
                s.DodaciPodminky = detail.dodaciPodminky;
                s.ZemeOdeslani = detail.zemeOdeslani;
                s.ZemePuvodu = detail.zemePuvodu;
                s.Vaha = AXMath.Round(detail.vaha, 3);

                // Weight is kept to three decimals below one and rounded to whole units from one
                // upward: 0.4567 becomes 0.457 and 12.3456 becomes 12.
                if (s.Vaha >= 1) s.Vaha = AXMath.Round(s.Vaha, 0);
                // Quantity is 0 without a KN or with unit code "ZZZ", a whole number for "PCE" or
                // for totals above one, and otherwise three decimals, e.g. 0.25 stays 0.25 and 2.6
                // becomes 3.
                if (detail.kn == null || detail.kn.KodMJ == "ZZZ")
                {
                    s.Mnozstvi = 0;
                }
                else
                if (detail.kn != null && detail.kn.KodMJ == "PCE")
                {
                    s.Mnozstvi = AXMath.Round(detail.mnozstvi, 0);
                }
                else if (detail.mnozstvi > 1) s.Mnozstvi = AXMath.Round(detail.mnozstvi, 0);
                else s.Mnozstvi = AXMath.Round(detail.mnozstvi, 3);

                s.Castka = AXMath.Round(detail.castka, 0);
                Sumar.Add(s);
            }
        }
        /// <summary>
        /// Fills missing codes from the report defaults and writes each row's problems into its
        /// Chyby; when the period is invalid it returns before touching any row.
        /// </summary>
        public void zkontrolovatHlaseni()
        {
            string err = "";

            if (KalendarniRok <= 2000 || KalendarniMesic < 0 || KalendarniMesic > 12)
            {
                err = "Nezadáno období";
                return;
            }

            foreach (var detail in Detail)
            {
                string err2 = "";

                // doplnit defaultni hodnoty pokud některý položky chybí

                if (detail.Transakce == null) detail.Transakce = Transakce;
                // Each check follows the default fill, so a message appears only when both the row
                // and the report lack the value.
                if (detail.Transakce == null) err2 += "chybí kód transakce";
                if (detail.DodaciPodminky == null) detail.DodaciPodminky = DodaciPodminky;
                if (detail.DodaciPodminky == null) err2 += "chybí dodací podmínky";
                if (detail.DruhDopravy == null) detail.DruhDopravy = DruhDopravy;
                if (detail.DruhDopravy == null) err2 += "chybí druh dopravy";
                if (detail.KombinovanaNomenklatura == null) detail.KombinovanaNomenklatura = detail.Produkt?.KombinovanaNomenklatura;
                // The missing-KN message depends on the product's KN, not on the value just set on
                // the row.
                if (detail.Produkt.KombinovanaNomenklatura == null) err2 += "chybí tarik(KN) ";
                // With no product weight, the weight of the first category that has a KN is used
                // if it is positive; otherwise the row gets a weight message and keeps its
                // previous Vaha.
                if (detail.Produkt.VahaKg == 0)
                {
                    // zkusit dohledat v kategoriích
                    var kategorie = detail.Produkt.Kategorie.FirstOrDefault(x => x.Kategorie.KombinovanaNomenklatura != null)?.Kategorie;
                    if (kategorie != null && kategorie.VahaKg > 0)
                    {
                        detail.Vaha = Convert.ToDecimal(AXMath.Round(kategorie.VahaKg * detail.Mnozstvi, 3));
                    }
                    else err2 += "chybí váha ";
                }
                else
                {
                    detail.Vaha = Convert.ToDecimal(AXMath.Round(detail.Produkt.VahaKg * detail.Mnozstvi, 3));
                }

                // A country counts as present only when it also has a non-blank Kod.
                if (detail.ZemeOdeslani == null || string.IsNullOrWhiteSpace(detail.ZemeOdeslani.Kod)) err2 += "chybí země přijetí ";
                if (detail.ZemePuvodu == null || string.IsNullOrWhiteSpace(detail.ZemePuvodu.Kod)) err2 += "chybí země původu ";


                if (!string.IsNullOrWhiteSpace(err2))
                    err += string.Format("Doklad {0} Produkt {1} : {2}", detail.Faktura.ThisString, detail.Produkt.Kod, err2);

                // Assigned on every run, so an empty err2 clears messages left from an earlier
                // check.
                detail.Chyby = err2;
            }
        }
        /// <summary>
        /// Refreshes the summary and returns one line per summary row, ordered by KN code, with
        /// fields joined by ';'. Fixed fields include "2", "ST" and several blanks. Any exception
        /// is caught, and the text built up to that point is returned.
        /// </summary>
        public string ExporovatHlaseniDoCSV()
        {
            aktualizovatSumar();

            string csv = "";
            try
            {
                foreach (var polozkaVeSumari in Sumar.OrderBy(x => x.KombinovanaNomenklatura?.Kod))
                {
                    string[] vypisPolozky = new[] {
                        KalendarniMesic.ToString(),
                        KalendarniRok.ToString(),
                        SupervisorKlasikCore.FirmaMajiteleLicence?.Dic?.Trim(),
                        "2",
                        polozkaVeSumari.Dic ?? "",
                        polozkaVeSumari.ZemeOdeslani?.Kod ?? "",
                        "",
                        polozkaVeSumari.ZemePuvodu?.Kod ?? "",
                        polozkaVeSumari.Transakce?.Kod ?? "",
                        polozkaVeSumari.DruhDopravy?.Kod ?? "",
                        polozkaVeSumari.DodaciPodminky?.Kod ?? "",
                        "ST",
                        polozkaVeSumari.KombinovanaNomenklatura?.Kod ?? "",
                        "",//popis
                        "",
                        AXMath.Round(polozkaVeSumari.Vaha,3).ToString("f3").Replace(",","."),
                        AXMath.Round(polozkaVeSumari.Mnozstvi,3).ToString("f3").Replace(",","."),
                        AXMath.Round(polozkaVeSumari.Castka,0).ToString(),
                        "",
                        ""
                    };

                    // A newline is added only between rows, so the text has no trailing line
                    // break.
                    if (!string.IsNullOrWhiteSpace(csv)) csv += Environment.NewLine;

                    csv += string.Join(";", vypisPolozky);
                }

            }
            catch { }

            return csv;
        }

    }
}
