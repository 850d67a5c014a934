/*
 * Copies master data and movements from the ERP objects into the warehouse tables whose classes
 * start with DS_. The two main imports share one pattern. The first covers account turnovers of
 * one accounting year, the second stock movements of a month range. Each loads existing warehouse
 * rows into dictionaries keyed by code, adds missing rows plus an empty-code fallback row, and
 * saves after each section. It then deletes the target range and rebuilds its movement rows,
 * saving every 2000 records. AktualizujDSFirmy runs first in both imports and fills the company,
 * branch and country dictionaries that movement rows link to, while the static entry points chain
 * an import with company sales totals and DS_Datum.AktualizujRokPrubezny.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo.DB.Exceptions;
using Torravio.Shared;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public partial class BLDatovySKladCore
    {
        /// <summary>
        /// Recomputes sales totals on every ERP company and saves once at the end. Save errors are
        /// shown, not thrown.
        /// </summary>
        [GodFunction]
        public static void AktualizujNapocetProdejuAdresare()
        {
            // The session is opened with PotlacitZaznamPosledniZmeny set to true, which none of
            // the other methods here do. The using block disposes it whether or not the save at
            // the end succeeded.
            using (DatovyProstor session = new DatovyProstor { PotlacitZaznamPosledniZmeny = true })
            {
                // The collection has no criteria, so every Firma in the database is visited,
                // including companies with no sales at all. All of them stay loaded in this one
                // session until the single save below.
                using (DevExpress.Xpo.XPCollection<Firma> colFirmy = new DevExpress.Xpo.XPCollection<Firma>(session))

                {
                    foreach (Firma f in colFirmy)
                    {
                        // Both recompute calls run on each company, in this order, before anything
                        // is saved. Their changes stay pending in the session, and nothing here
                        // catches exceptions. If either call throws for one company, no company's
                        // totals are saved and the exception leaves the method.
                        f.AktualizujNapocetProdejuZDS();
                        f.AktualizujNapocetProdej();
                    }
                    // One save covers every company. On failure the exception is only handed to
                    // ShowException and the method returns normally. Callers such as
                    // AktualizujDatovySkladProdeje therefore go on to
                    // DS_Datum.AktualizujRokPrubezny even though no totals were stored.
                    if (!session.Save())
                    {
                        SupervisorCore.ShowException(session.Exception);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the accounting side for one accounting year. It syncs periods, companies, the
        /// chart of accounts, cost centres and activities, then replaces that year's account
        /// turnovers.
        /// </summary>
        public void AktualizujObratyUctuPolePodleNetklasikAktualniData(UcetniRok zaUcetniRok)
        {
            // kod keeps the year label for the whole method. item is a scratch key reassigned in
            // almost every section, for periods, accounts, cost centres and activities, so its
            // value is meaningful only right after it is set.
            String kod;
            String item;

            // One session spans the whole refresh, and every dictionary below holds objects of
            // this session. The sections call Save one after another, so a throw in a later
            // section leaves the tables of earlier sections already passed to Save.
            using (DatovyProstor session = new DatovyProstor())
            {
                #region Ciselniky

                #region Ucetni obdobi
                // The three period tables are indexed by their natural keys: years by Oznaceni,
                // months by Cislo and periods by Kod. When the warehouse holds duplicates, only
                // the first row read is indexed, and later rows with the same key are never linked
                // to again.
                Dictionary<String, DS_UcetniRok> dicUcetniRoky = new Dictionary<String, DS_UcetniRok>();
                foreach (DS_UcetniRok row in new DevExpress.Xpo.XPCollection<DS_UcetniRok>(session))
                {
                    if (!dicUcetniRoky.ContainsKey(row.Oznaceni)) { dicUcetniRoky.Add(row.Oznaceni, row); }
                }

                Dictionary<Int32, DS_UcetniMesic> dicUcetniMesice = new Dictionary<Int32, DS_UcetniMesic>();
                foreach (DS_UcetniMesic row in new DevExpress.Xpo.XPCollection<DS_UcetniMesic>(session))
                {
                    if (!dicUcetniMesice.ContainsKey(row.Cislo)) { dicUcetniMesice.Add(row.Cislo, row); }
                }

                Dictionary<String, DS_UcetniDatum> dicUcetniObdobi = new Dictionary<String, DS_UcetniDatum>();
                foreach (DS_UcetniDatum row in new DevExpress.Xpo.XPCollection<DS_UcetniDatum>(session))
                {
                    if (!dicUcetniObdobi.ContainsKey(row.Kod)) { dicUcetniObdobi.Add(row.Kod, row); }
                }

                // kod holds the accounting year label. It is used both as the period-key prefix
                // and as the filter when deleting that year's turnovers.
                kod = zaUcetniRok.Rok;
                DS_UcetniRok rok1;
                // An unknown year label creates a DS_UcetniRok with the ERP year's dates and saves
                // it at once. A year row that already exists keeps its stored DatumOd and DatumDo,
                // so a change of the year's dates in the ERP is not copied.
                if (!dicUcetniRoky.TryGetValue(kod, out rok1))
                {
                    rok1 = new DS_UcetniRok(session);
                    rok1.Oznaceni = kod;
                    rok1.DatumOd = zaUcetniRok.DatumOd;
                    rok1.DatumDo = zaUcetniRok.DatumDo;
                    dicUcetniRoky.Add(kod, rok1);
                    rok1.Save();
                }

                // Each ERP month of the year yields at most one month row and one period row. The
                // month row is keyed by number alone and is shared by all years, while the period
                // row is keyed by year and number. Rows already in the dictionaries are reused
                // without any field being updated.
                foreach (UcetniMesic row in zaUcetniRok.UcetniMesice)
                {
                    Int32 mesicCislo = row.Cislo;
                    // The closing-of-accounts month is always stored as number 99. This gives it
                    // its own month row and period key apart from the regular months.
                    if (row.Typ == TypUcetnihoMesiceEnum.UzavřeníÚčtů) { mesicCislo = 99; }
                    DS_UcetniMesic mesic1;
                    // Only the closing month is remapped, to 99. The opening month keeps its ERP
                    // Cislo. Because month rows are shared across years, whichever year first
                    // creates a number fixes that row's Nazev. An opening month therefore gets the
                    // name "Otevření účtů" only if it was the first to use its number.
                    if (!dicUcetniMesice.TryGetValue(mesicCislo, out mesic1))
                    {
                        mesic1 = new DS_UcetniMesic(session);
                        mesic1.Cislo = mesicCislo;
                        if (row.Typ == TypUcetnihoMesiceEnum.OtevřeníÚčtů) { mesic1.Nazev = "Otevření účtů"; }
                        else if (row.Typ == TypUcetnihoMesiceEnum.UzavřeníÚčtů) { mesic1.Nazev = "Uzavření účtů"; }
                        else { mesic1.Nazev = string.Format("{0}. účetní měsíc", mesicCislo); }
                        dicUcetniMesice.Add(mesicCislo, mesic1);
                        mesic1.Save();
                    }

                    // The period key is "year/month", e.g. "2024/3" or "2024/99" for closing. The
                    // lookup when loading turnovers builds the same format, so both must stay in
                    // step.
                    item = string.Format("{0}/{1}", kod, mesicCislo);
                    DS_UcetniDatum obdobi;
                    // A period found by key is left as it is, so its UcetniMesic, TypObdobi and
                    // calendar fields from an earlier run survive a rerun. mesic1 is always set at
                    // this point, either taken from the dictionary or just created, so a new
                    // period never gets a null month.
                    if (!dicUcetniObdobi.TryGetValue(item, out obdobi))
                    {
                        obdobi = new DS_UcetniDatum(session);
                        obdobi.Kod = item;
                        obdobi.UcetniRok = rok1;
                        obdobi.UcetniMesic = mesic1;
                        // Calendar year is taken from the month's start date. The accounting
                        // year's label can differ from it.
                        obdobi.KalendarniRok = row.DatumOd.Year;

                        // The period type follows the ERP month type. Opening and closing months
                        // get their own types, and every other month becomes a monthly turnover
                        // period. This type is fixed when the period is first created.
                        if (row.Typ == TypUcetnihoMesiceEnum.OtevřeníÚčtů) { obdobi.TypObdobi = DS_TypUcetnihoObdobiEnum.OtevřeníÚčtů; }
                        else if (row.Typ == TypUcetnihoMesiceEnum.UzavřeníÚčtů) { obdobi.TypObdobi = DS_TypUcetnihoObdobiEnum.UzavřeníÚčtů; }
                        else
                        {
                            obdobi.TypObdobi = DS_TypUcetnihoObdobiEnum.MěsíčníObrat;
                            Int32 mesicKalendarni = row.DatumOd.Month;
                            obdobi.KalendarniMesic = mesicKalendarni;
                            // Calendar quarter from the month: 1–3 gives I., 4–6 gives II., 7–9
                            // gives III., and 10–12 gives IV. Opening and closing periods get no
                            // calendar month or quarter.
                            if (mesicKalendarni <= 3) { obdobi.KalendarniKvartal = "I."; }
                            else if (mesicKalendarni <= 6) { obdobi.KalendarniKvartal = "II."; }
                            else if (mesicKalendarni <= 9) { obdobi.KalendarniKvartal = "III."; }
                            else { obdobi.KalendarniKvartal = "IV."; }
                        }
                        dicUcetniObdobi.Add(item, obdobi);
                        obdobi.Save();
                    }
                }
                #endregion

                #region Kalendarni datumy
                Dictionary<DateTime, DS_Datum> dicKalendar = new Dictionary<DateTime, DS_Datum>();
                foreach (DS_Datum row in new DevExpress.Xpo.XPCollection<DS_Datum>(session))
                {
                    // Rows with a null Datum are keyed under DateTime.MinValue. That key serves as
                    // the "empty date" entry.
                    if (!dicKalendar.ContainsKey(row.Datum ?? DateTime.MinValue)) dicKalendar.Add(row.Datum ?? DateTime.MinValue, row);
                }
                #endregion

                #region Slovniky

                Dictionary<String, DS_Zeme> dicZeme = new Dictionary<String, DS_Zeme>();
                UniqueCaseInsensitiveIndex<DS_Posta> dicPosty = new UniqueCaseInsensitiveIndex<DS_Posta>(session, x => x.Psc);
                UniqueCaseInsensitiveIndex<DS_Okres> dicOkres = new UniqueCaseInsensitiveIndex<DS_Okres>(session, x => x.Nazev);

                DS_Zeme dsZemeDef = null;
                DS_Posta dsPostaEmpty = null;
                DS_Okres dsOkresEmpty = null;
                // The rows stored under the empty key act as fallbacks. AktualizujDSFirmy assigns
                // dsPostaEmpty and dsOkresEmpty wherever a postal code or a district name finds no
                // match. Both are looked up once here and passed down unchanged.
                dsPostaEmpty = dicPosty.Find("");
                dsOkresEmpty = dicOkres.Find("");

                Dictionary<String, DS_PobockaFirmy> dicPobocky = new Dictionary<String, DS_PobockaFirmy>();
                Dictionary<String, DS_Firma> dicFirmy = new Dictionary<String, DS_Firma>();

                DS_Firma dsFirmaEmpty = null;
                DS_PobockaFirmy dsPobockaEmpty = null;

                // AktualizujDSFirmy fills dicFirmy, dicPobocky and dicZeme, and returns the
                // fallback company, branch and country through ref. It throws when one of its
                // saves fails. A broken company sync therefore ends the refresh before the chart
                // of accounts or any turnover is touched.
                AktualizujDSFirmy(session, dicFirmy, ref dsFirmaEmpty, dicPobocky, ref dsPobockaEmpty, ref dicZeme, ref dsZemeDef, dicPosty, dsPostaEmpty, dicOkres, dsOkresEmpty);

                // Every step shows the same title built from UcetniRok.ToString, and only the
                // second text changes to name the section being processed.
                SupervisorCore.ShowWaitWindow($"Aktualizace datového skladu z ERP za rok {zaUcetniRok.ToString()}", "aktualizuji účtovou osnovu ...");
                #region Ucetni osnova
                // Existing warehouse rows are indexed by code. Duplicates keep the first row met.
                XPCollection<DS_UctovaSkupina> raw = new DevExpress.Xpo.XPCollection<DS_UctovaSkupina>(session, true);
                Dictionary<String, DS_UctovaSkupina> dicOsnovaSkupina = new Dictionary<String, DS_UctovaSkupina>();
                foreach (DS_UctovaSkupina r in raw) { if (!dicOsnovaSkupina.ContainsKey(r.Kod)) { dicOsnovaSkupina.Add(r.Kod, r); } }
                XPCollection<DS_Ucet> raw0 = new DevExpress.Xpo.XPCollection<DS_Ucet>(session, true);
                Dictionary<String, DS_Ucet> dicOsnova = new Dictionary<String, DS_Ucet>();
                foreach (DS_Ucet r in raw0) { if (!dicOsnova.ContainsKey(r.Ucet)) { dicOsnova.Add(r.Ucet, r); } }

                // Every ERP account is mirrored by its code. A new warehouse account takes the ERP
                // name. An existing one keeps the Nazev it already has, so a rename in the ERP is
                // not copied by this refresh.
                foreach (Ucet row in new DevExpress.Xpo.XPCollection<Ucet>(session, true))
                {
                    item = row.Kod;
                    DS_Ucet u;
                    // The account code is used untrimmed as the key, unlike the cost-centre and
                    // activity codes below, so it must match the ERP Kod exactly, spaces included.
                    // The turnover loop later looks accounts up with the same untrimmed code, and
                    // both places must keep this rule together.
                    if (!dicOsnova.TryGetValue(item, out u))
                    {
                        u = new DS_Ucet(session);
                        u.Ucet = item;
                        u.Nazev = row.Nazev;
                        dicOsnova.Add(item, u);
                        u.Save();
                    }

                    // The group is assigned only while the account has none, so a group set
                    // earlier is kept.
                    if (u.Skupina == null)
                    {
                        DS_UctovaSkupina skupina;
                        // The group key is taken from the account code and matched against
                        // DS_UctovaSkupina.Kod. When nothing matches, the account stays without a
                        // group.
                        String kodskupiny = u.Ucet.Trim(2);
                        // The group key comes from u.Ucet. For an account found in the dictionary,
                        // that is the stored warehouse code rather than the ERP row's code. The
                        // group table must already hold rows, as NaplnUctoveTridySkupinyDS creates
                        // them; when it is empty, every account stays without a group.
                        if (dicOsnovaSkupina.TryGetValue(kodskupiny, out skupina))
                        {
                            u.Skupina = skupina;
                            u.Save();
                        }
                    }
                }
                // Saved after each lookup table so later sections see committed rows. A failed
                // save stops the whole refresh by throwing.
                if (!session.Save())
                {
                    // The session's own exception object is rethrown, so the caller receives the
                    // original error type and message. Rethrowing an existing exception this way
                    // restarts its stack trace at this line.
                    throw (session.Exception);
                }
                #endregion

                SupervisorCore.ShowWaitWindow($"Aktualizace datového skladu z ERP za rok {zaUcetniRok.ToString()}", "aktualizuji střediska ...");
                #region Strediska
                XPCollection<DS_Stredisko> raw1 = new DevExpress.Xpo.XPCollection<DS_Stredisko>(session, true);
                Dictionary<String, DS_Stredisko> dicStrediska = new Dictionary<String, DS_Stredisko>();
                foreach (DS_Stredisko r in raw1) { if (!dicStrediska.ContainsKey(r.Kod)) { dicStrediska.Add(r.Kod, r); } }

                // Cost centres are matched by trimmed Kod. Unlike accounts, both new and existing
                // rows take the current ERP Nazev and are saved on each pass, so renames in the
                // ERP are carried over on every run.
                foreach (Stredisko row in new DevExpress.Xpo.XPCollection<Stredisko>(session, true))
                {
                    item = (row.Kod.Trim());

                    DS_Stredisko stredisko;
                    if (!dicStrediska.TryGetValue(item, out stredisko))
                    {
                        stredisko = new DS_Stredisko(session);
                        stredisko.Kod = item;
                        dicStrediska.Add(item, stredisko);
                    }
                    stredisko.Nazev = row.Nazev;
                    stredisko.Save();
                }
                // The empty-code cost centre is the default target for movements without a cost
                // centre. It is created when absent.
                if (!dicStrediska.TryGetValue("", out DS_Stredisko stredisko1))
                {
                    stredisko1 = new DS_Stredisko(session);
                    stredisko1.Kod = "";
                    stredisko1.Nazev = "bez střediska";
                    dicStrediska.Add("", stredisko1);
                    stredisko1.Save();
                }
                // strediskodef is whatever row sits under the empty key. If an ERP cost centre's
                // code trims to empty, the loop above creates that row with the ERP name. It then
                // serves as the default, and the "bez střediska" row is never created.
                DS_Stredisko strediskodef = stredisko1;

                if (!session.Save())
                {
                    throw (session.Exception);
                }
                #endregion


                SupervisorCore.ShowWaitWindow($"Aktualizace datového skladu z ERP za rok {zaUcetniRok.ToString()}", "aktualizuji činnosti ...");
                #region Cinnosti
                XPCollection<DS_Cinnost> raw2 = new DevExpress.Xpo.XPCollection<DS_Cinnost>(session, true);
                Dictionary<String, DS_Cinnost> dicCinnosti = new Dictionary<String, DS_Cinnost>();
                foreach (DS_Cinnost r in raw2) { if (!dicCinnosti.ContainsKey(r.Kod)) { dicCinnosti.Add(r.Kod, r); } }

                // Activities follow the same rules as cost centres: the trimmed code is the key,
                // the name is always refreshed from the ERP, and each row is saved inside the
                // loop.
                foreach (Cinnost row in new DevExpress.Xpo.XPCollection<Cinnost>(session, true))
                {
                    item = (row.Kod.Trim());
                    DS_Cinnost cinnost1;
                    if (!dicCinnosti.TryGetValue(item, out cinnost1))
                    {
                        cinnost1 = new DS_Cinnost(session);
                        cinnost1.Kod = item;
                        dicCinnosti.Add(item, cinnost1);
                    }
                    cinnost1.Nazev = row.Nazev;
                    cinnost1.Save();
                }
                if (!dicCinnosti.TryGetValue("", out DS_Cinnost cinnost))
                {
                    cinnost = new DS_Cinnost(session);
                    cinnost.Kod = "";
                    cinnost.Nazev = "bez činnosti";
                    dicCinnosti.Add("", cinnost);
                    cinnost.Save();
                }
                // As with cost centres, an ERP activity whose code trims to empty becomes the
                // default row, keeping its ERP name instead of "bez činnosti".
                DS_Cinnost cinnostdef = cinnost;
                if (!session.Save())
                {
                    throw (session.Exception);
                }
                #endregion

                #endregion

                #endregion

                #region Obraty uctu
                // Deleting starts only after every lookup table has been saved. A failure while
                // syncing them therefore leaves the year's existing turnovers untouched.
                SupervisorCore.ShowWaitWindow($"Aktualizace datového skladu z ERP za rok {zaUcetniRok.ToString()}", "mažu účetní obraty ...");
                // All turnovers of the year are deleted and saved before new ones are added.
                // Rerunning the same year therefore replaces its turnovers rather than adding to
                // them.
                foreach (DS_ObratUctu row in new DevExpress.Xpo.XPCollection<DS_ObratUctu>(session, CriteriaOperator.Parse("Obdobi.UcetniRok.Oznaceni= (?)", kod)))
                {
                    // Each turnover is deleted through its own Delete call, while the stock import
                    // hands its whole collection to the session in one call. Both are followed by
                    // a save before any new row is created.
                    row.Delete();
                }
                if (!session.Save())
                {
                    throw (session.Exception);
                }

                #endregion

                #region Pohyby na uctech
                // Entries are loaded in one list so the total count is known for the progress
                // text.
                List<UcetniZapis> rk = session.Query<UcetniZapis>().Where(x => x.UcetniMesic.UcetniRok.Oid == zaUcetniRok.Oid).ToList();

                // recordsCount is the divisor for the percentage. The percentage is computed only
                // when a batch of 2000 is reached. With fewer than 2000 entries, or none at all,
                // the division never runs and only the final save happens.
                Int32 recordsCount = rk.Count;
                Int32 recordsCounter = 0;
                decimal percents = 0;

                Int32 cislomesice;
                String firemniIco;
                Int32 rekord = 0;

                SupervisorCore.ShowWaitWindow($"Aktualizace datového skladu z ERP za rok {zaUcetniRok.ToString()}", string.Format("aktualizuji účetní pohyby ... ... {0} % z {1} vět", percents, recordsCount));
                foreach (UcetniZapis row in rk)
                {
                    // rekord counts every entry and feeds the percentage, while recordsCounter
                    // restarts at 0 after each batch. The batch save runs before the current entry
                    // is built. The first save therefore commits 1999 new rows, each later one
                    // 2000, and the remainder goes in the final save.
                    rekord++;
                    recordsCounter++;
                    // Every 2000 records the progress is shown and the session is saved, which
                    // keeps the pending unit of work bounded. For example, record 4000 of 10000
                    // shows 40 %.
                    if (recordsCounter == 2000)
                    {
                        percents = AXMath.Round(100 * Convert.ToDecimal(rekord) / Convert.ToDecimal(recordsCount), 0);
                        SupervisorCore.ShowWaitWindow($"Aktualizace datového skladu z ERP za rok {zaUcetniRok.ToString()}", string.Format("importuji účetní pohyby ... {0} % z {1} vět", percents, recordsCount));
                        recordsCounter = 0;
                        if (!session.Save())
                        {
                            throw (session.Exception);
                        }
                    }

                    DS_ObratUctu pohyb = new DS_ObratUctu(session);
                    // The month number is remapped exactly as when the periods were built: closing
                    // entries look for the 99 key, all others use their ERP Cislo.
                    cislomesice = row.UcetniMesic.Cislo;
                    if (row.UcetniMesic.Typ == TypUcetnihoMesiceEnum.UzavřeníÚčtů) { cislomesice = 99; }
                    item = string.Format("{0}/{1}", kod, cislomesice);
                    // If the period key is not found, Obdobi stays unset on the turnover row.
                    if (dicUcetniObdobi.TryGetValue(item, out DS_UcetniDatum do1)) { pohyb.Obdobi = do1; }

                    // Doklad may be null, and the null-conditional then yields null, which fails
                    // the Firma type test. Legal subjects that are persons are not matched here
                    // either, so their entries go to "Bez firmy" rather than to the shared "Osoba"
                    // row.
                    Subjekt subjektZak = row.Doklad?.PravniSubjekt;
                    if (subjektZak is Firma firmazak)
                    {
                        // Companies are matched by trimmed ICO, the same key AktualizujDSFirmy
                        // uses for dicFirmy. Entries without a company, or with an unmatched one,
                        // fall back to the empty company.
                        firemniIco = (firmazak.Ico?.Trim() ?? "");
                        // The trimmed ICO is the same key AktualizujDSFirmy stores. A company with
                        // a blank ICO therefore finds the empty key and is linked to "Bez firmy".
                        if (dicFirmy.TryGetValue(firemniIco, out DS_Firma firma)) { pohyb.Firma = firma; }
                    }
                    if (pohyb.Firma == null)
                    {
                        pohyb.Firma = dsFirmaEmpty;
                    }

                    // The entry's account code is looked up untrimmed, the same form used as key
                    // when the chart was synced above.
                    item = row.Ucet?.Kod;
                    // Accounts missing from the chart get a new "není v osnově" row. It is added
                    // to the dictionary, so later entries with the same code reuse it.
                    if (!dicOsnova.TryGetValue(item, out DS_Ucet osnova))
                    {
                        osnova = new DS_Ucet(session);
                        osnova.Ucet = item;
                        osnova.Nazev = "není v osnově";
                        dicOsnova.Add(item, osnova);
                        osnova.Save();
                    }
                    pohyb.Ucet = osnova;

                    item = row.Stredisko?.Kod;
                    // Blank or unknown cost-centre codes map to the "bez střediska" row created
                    // above.
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (dicStrediska.TryGetValue(item, out DS_Stredisko stredisko))
                        {
                            pohyb.Stredisko = stredisko;
                        }
                        else
                        {
                            pohyb.Stredisko = strediskodef;
                        }
                    }
                    else
                    {
                        pohyb.Stredisko = strediskodef;
                    }

                    item = row.Cinnost?.Kod;
                    // Blank or unknown activity codes map to the "bez činnosti" row.
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (dicCinnosti.TryGetValue(item, out DS_Cinnost CIN))
                        {
                            pohyb.Cinnost = CIN;
                        }
                        else
                        {
                            pohyb.Cinnost = cinnostdef;
                        }
                    }
                    else
                    {
                        pohyb.Cinnost = cinnostdef;
                    }

                    // The amount goes to the debit (MD) or the credit (Dal) column by the entry's
                    // side. The other column is set to 0 so both are always filled.
                    if (row.Strana == StranaObratuUctuEnum.MD)
                    {
                        pohyb.ObratMD = row.CastkaKC;
                        pohyb.ObratDal = 0;
                    }
                    else
                    {
                        pohyb.ObratDal = row.CastkaKC;
                        pohyb.ObratMD = 0;
                    }

                    pohyb.Save();
                }

                // The last, partial batch is committed here. This method has no catch of its own,
                // so any throw from the section saves reaches the caller.
                // AktualizujDatovySkladUcto then never gets to its final step.
                if (!session.Save())
                {
                    throw (session.Exception);
                }
                #endregion
            }
        }

        /// <summary>
        /// Imports stock movements for all twelve months of the current calendar year, recomputes
        /// company sales totals, and finally calls DS_Datum.AktualizujRokPrubezny. The year comes
        /// from DateTime.Now, not from the accounting year that AktualizujDatovySkladUcto uses.
        /// </summary>
        [GodFunction]
        public static void AktualizujDatovySkladProdeje()
        {
            BLDatovySKladCore bl = new BLDatovySKladCore();
            String chyba = "";
            // Errors inside the import are caught there and only written to chyba, which is not
            // read here. The later steps run either way.
            bl.AktualizujPohybyProduktuPodleNetklasikAktualniData(DateTime.Now.Year, 1, 12, ref chyba);
            AktualizujNapocetProdejuAdresare();
            DS_Datum.AktualizujRokPrubezny();
        }

        /// <summary>
        /// Runs the same three steps as the full-year variant over a shorter window. Movements are
        /// deleted and reimported only inside that window. Earlier months of the year keep whatever
        /// the last full import stored for them.
        /// </summary>
        [GodFunction]
        public static void AktualizujDatovySkladProdejeZaPosl2Mesice()
        {
            // Covers the current month and the two before it, within the current year. In March
            // the range is 1–3. In January, AddMonths(-2) would give November, so the start is
            // clamped to 1. In February it is set to 1. This keeps odMesic ≤ kproMesic in the same
            // year.
            Int32 kproMesic = DateTime.Now.Month;
            Int32 odMesic = (DateTime.Now.AddMonths(-2)).Month;
            if (kproMesic == 1) { odMesic = kproMesic; }
            else if (kproMesic == 2) { odMesic = kproMesic - 1; }
            BLDatovySKladCore bl = new BLDatovySKladCore();
            String chyba = "";
            // For example, in May the window is months 3 to 5, so movements dated from the first
            // day of month 3 to the last day of month 5 are replaced. In February the window is
            // months 1 to 2, and in January only month 1.
            bl.AktualizujPohybyProduktuPodleNetklasikAktualniData(DateTime.Now.Year, odMesic, kproMesic, ref chyba);
            AktualizujNapocetProdejuAdresare();
            DS_Datum.AktualizujRokPrubezny();
        }

        /// <summary>
        /// Runs only the stock import and AktualizujRokPrubezny. The year is the one before
        /// DateTime.Now, so a run early in a new year imports the year that has just ended.
        /// </summary>
        [GodFunction]
        public static void AktualizujDatovySkladProdejePredchoziRok()
        {
            BLDatovySKladCore bl = new BLDatovySKladCore();
            String chyba = "";
            // The previous year is imported in full. Sales totals on companies are not recomputed
            // here.
            bl.AktualizujPohybyProduktuPodleNetklasikAktualniData(DateTime.Now.Year - 1, 1, 12, ref chyba);
            DS_Datum.AktualizujRokPrubezny();
        }

        /// <summary>
        /// Unlike the stock entry points, nothing here catches exceptions. An exception from the
        /// turnover refresh leaves this method before DS_Datum.AktualizujRokPrubezny runs.
        /// </summary>
        [GodFunction]
        public static void AktualizujDatovySkladUcto()
        {
            BLDatovySKladCore bl = new BLDatovySKladCore();
            // Always runs on the current accounting year.
            bl.AktualizujObratyUctuPolePodleNetklasikAktualniData(UcetniRok.AktualniRok);
            DS_Datum.AktualizujRokPrubezny();
        }

        /// <summary>
        /// Instance form of AktualizujDatovySkladProdeje. The import runs on this object for the
        /// current calendar year, chyba is discarded the same way, and the other two steps are the
        /// same static calls.
        /// </summary>
        public void AktualizujPohybyProduktuPodleNetklasikAktualniData()
        {
            String chyba = "";
            AktualizujPohybyProduktuPodleNetklasikAktualniData(DateTime.Now.Year, 1, 12, ref chyba);
            AktualizujNapocetProdejuAdresare();
            DS_Datum.AktualizujRokPrubezny();
        }

        /// <summary>
        /// Instance form of AktualizujDatovySkladUcto with the same ordering. An exception from the
        /// refresh skips AktualizujRokPrubezny.
        /// </summary>
        public void AktualizujObratyUctuPolePodleNetklasikAktualniData()
        {
            AktualizujObratyUctuPolePodleNetklasikAktualniData(UcetniRok.AktualniRok);
            DS_Datum.AktualizujRokPrubezny();
        }

        /// <summary>
        /// Imports stock movements for months ZaMesicOd..zaMesicDo of zaRok, after syncing all
        /// lookup tables. Any exception is logged, and its message is returned in chyba instead of
        /// being thrown.
        /// </summary>
        public void AktualizujPohybyProduktuPodleNetklasikAktualniData(Int32 zaRok, Int32 ZaMesicOd, Int32 zaMesicDo, ref String chyba, Boolean pouzepohyby = false)
        {
            // kod and the three kategoriePolozky variables are scratch keys. Whatever its name,
            // kategoriePolozkyZ is also reused as the lookup key for product types, manufacturers,
            // row.MS codes, cost centres, machines, sales representatives, movement kinds,
            // warehouses and country codes. Each use therefore assigns it just before the lookup.
            String kod;
            String kategoriePolozkyZ;
            String kategoriePolozkyL;
            String kategoriePolozkyB;
            String firemniIco;
            DS_Posta postaFirmy = default;

            // Everything runs inside the try, including the session's disposal. Any exception ends
            // the import, is logged, and comes back only through chyba. Sections already passed to
            // Save are not undone here. A run can therefore stop after the old movements were
            // deleted and before all new ones were stored.
            try
            {
                using (DatovyProstor session = new DatovyProstor())
                {
                    #region Ciselniky
                    kategoriePolozkyZ = "";
                    kategoriePolozkyL = "";
                    kategoriePolozkyB = "";

                    #region retezcove filtry
                    // The range runs from the first day of ZaMesicOd to the last day of zaMesicDo.
                    // For example, 2024 with months 2..4 gives 1 Feb 2024 to 30 Apr 2024. A month
                    // outside 1–12 throws when the DateTime is built.
                    DateTime ldDatumOd = new DateTime(zaRok, ZaMesicOd, 1);
                    DateTime ldDatumDo = new DateTime(zaRok, zaMesicDo, 1).AddMonths(1).AddDays(-1);
                    #endregion

                    #region datumy
                    // Calendar rows are keyed by their Datum. NaplnDatumoveCiselniky stores those
                    // values as whole days, which is why movement dates are looked up by their
                    // Date part below.
                    Dictionary<DateTime, DS_Datum> dicDatum = new Dictionary<DateTime, DS_Datum>();
                    foreach (DS_Datum row in new DevExpress.Xpo.XPCollection<DS_Datum>(session))
                    {
                        if (!dicDatum.ContainsKey(row.Datum ?? DateTime.MinValue)) dicDatum.Add(row.Datum ?? DateTime.MinValue, row);
                    }
                    // The date table must contain a row for MinValue, the empty date. Without it
                    // the import stops, because it is needed as the fallback for unknown dates.
                    if (!dicDatum.TryGetValue(DateTime.MinValue, out DS_Datum dsEmpty)) { throw new Exception("Nekompletní číselník datumů"); }
                    #endregion

                    #region adresar
                    Dictionary<String, DS_Zeme> dicZeme = new Dictionary<String, DS_Zeme>();
                    UniqueCaseInsensitiveIndex<DS_Posta> dicPosty = new UniqueCaseInsensitiveIndex<DS_Posta>(session, x => x.Psc);
                    UniqueCaseInsensitiveIndex<DS_Okres> dicOkres = new UniqueCaseInsensitiveIndex<DS_Okres>(session, x => x.Nazev);

                    DS_Zeme dsZemeDef = null;
                    DS_Posta dsPostaEmpty = null;
                    DS_Okres dsOkresEmpty = null;
                    dsPostaEmpty = dicPosty.Find("");
                    dsOkresEmpty = dicOkres.Find("");

                    Dictionary<String, DS_PobockaFirmy> dicPobocky = new Dictionary<String, DS_PobockaFirmy>();
                    Dictionary<String, DS_Firma> dicFirmy = new Dictionary<String, DS_Firma>();

                    DS_Firma dsFirmaEmpty = null;
                    DS_PobockaFirmy dsPobockaEmpty = null;

                    // Same company sync as in the turnover refresh. The dictionaries it fills keep
                    // growing later in this method, whenever movements reference companies,
                    // persons or branches that it did not create.
                    AktualizujDSFirmy(session, dicFirmy, ref dsFirmaEmpty, dicPobocky, ref dsPobockaEmpty, ref dicZeme, ref dsZemeDef, dicPosty, dsPostaEmpty, dicOkres, dsOkresEmpty);
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji typy ...");
                    #region Typy
                    var raw = new DevExpress.Xpo.XPCollection<DS_TypPolozky1>(session, true);
                    Dictionary<String, DS_TypPolozky1> dicTypyPohybu1 = new Dictionary<String, DS_TypPolozky1>();
                    foreach (DS_TypPolozky1 r in raw) { if (!dicTypyPohybu1.ContainsKey(r.Typ)) { dicTypyPohybu1.Add(r.Typ, r); } }

                    // Product types are keyed by trimmed Kod. A new type takes the ERP name, and
                    // an existing one is renamed only when the name differs. No row is saved one
                    // by one here; the session save at the end of the section commits all of them.
                    foreach (TypProduktu row in new DevExpress.Xpo.XPCollection<TypProduktu>(session, true))
                    {
                        kod = (row.Kod.Trim());
                        if (!dicTypyPohybu1.TryGetValue(kod, out DS_TypPolozky1 typpohybu))
                        {
                            typpohybu = new DS_TypPolozky1(session);
                            typpohybu.Typ = kod;
                            dicTypyPohybu1.Add(kod, typpohybu);
                            typpohybu.Nazev = row.Nazev;
                        }
                        else
                        {
                            String nazev = row.Nazev;
                            if (typpohybu.Nazev != nazev)
                            {
                                typpohybu.Nazev = nazev;
                            }

                        }
                    }
                    // Each lookup table gets an empty-code row. Movements with a missing or
                    // unknown code are pointed at it.
                    if (!dicTypyPohybu1.TryGetValue("", out DS_TypPolozky1 typpohybu1))
                    {
                        typpohybu1 = new DS_TypPolozky1(session);
                        typpohybu1.Typ = "";
                        typpohybu1.Nazev = "bez typu";
                        dicTypyPohybu1.Add("", typpohybu1);
                    }
                    DS_TypPolozky1 typPolozkyDef = typpohybu1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji kategorie ...");
                    #region Kategorie
                    Dictionary<String, DS_KategoriepPolozky0> dicKategorieP0 = new Dictionary<String, DS_KategoriepPolozky0>();
                    // Each category level is indexed by its Kod. When codes repeat, only the first
                    // row read is indexed.
                    foreach (DS_KategoriepPolozky0 row in session.Query<DS_KategoriepPolozky0>())
                    {
                        if (!dicKategorieP0.ContainsKey(row.Kod)) { dicKategorieP0.Add(row.Kod, row); }
                    }
                    Dictionary<String, DS_KategoriepPolozky1> dicKategorieP1 = new Dictionary<String, DS_KategoriepPolozky1>();
                    foreach (DS_KategoriepPolozky1 row in session.Query<DS_KategoriepPolozky1>())
                    {
                        if (!dicKategorieP1.ContainsKey(row.Kod)) { dicKategorieP1.Add(row.Kod, row); }
                    }
                    Dictionary<String, DS_KategoriepPolozky2> dicKategorieP2 = new Dictionary<String, DS_KategoriepPolozky2>();
                    foreach (DS_KategoriepPolozky2 row in session.Query<DS_KategoriepPolozky2>())
                    {
                        if (!dicKategorieP2.ContainsKey(row.Kod)) { dicKategorieP2.Add(row.Kod, row); }
                    }

                    // Categories are walked as a three-level tree from the roots down. Each level
                    // is keyed by its trimmed full code, and a parent is reassigned only when the
                    // name changed.
                    foreach (KategorieProduktu row0 in session.Query<KategorieProduktu>().Where(x => x.Parent == null && x.Nazev != null))
                    {
                        // Roots are taken only when Parent is null and Nazev is set. A root with a
                        // null name, and its whole subtree, is not synced, and its products are
                        // later resolved by the code split alone.
                        kategoriePolozkyZ = row0.CelyKod?.Trim() ?? "";

                        if (!dicKategorieP0.TryGetValue(kategoriePolozkyZ, out DS_KategoriepPolozky0 p0))
                        {
                            p0 = new DS_KategoriepPolozky0(session);
                            p0.Kod = kategoriePolozkyZ;
                            dicKategorieP0.Add(kategoriePolozkyZ, p0);
                            p0.Nazev = row0.Nazev;
                        }
                        else
                        {
                            String nazev = row0.Nazev;
                            if (p0.Nazev != nazev) { p0.Nazev = nazev; }
                        }

                        // Children are fetched with one query per parent, so the number of queries
                        // grows with the number of first- and second-level categories. Levels
                        // below the third are not walked; products linked to such categories are
                        // handled by the code split further down.
                        foreach (KategorieProduktu row1 in session.Query<KategorieProduktu>().Where(x => x.Parent == row0))
                        {
                            kategoriePolozkyL = row1.CelyKod?.Trim() ?? "";
                            if (!dicKategorieP1.TryGetValue(kategoriePolozkyL, out DS_KategoriepPolozky1 p1))
                            {
                                p1 = new DS_KategoriepPolozky1(session);
                                p1.Kod = kategoriePolozkyL;
                                p1.Kategorie0 = p0;
                                dicKategorieP1.Add(kategoriePolozkyL, p1);
                                p1.Nazev = row1.Nazev;
                            }
                            else
                            {
                                String nazev = row1.Nazev;
                                // The parent link is refreshed only when the name differs. A moved
                                // category with an unchanged name keeps its old parent.
                                if (p1.Nazev != nazev)
                                {
                                    p1.Kategorie0 = p0;
                                    p1.Nazev = nazev;
                                }
                            }
                            foreach (KategorieProduktu row in session.Query<KategorieProduktu>().Where(x => x.Parent == row1))
                            {
                                kategoriePolozkyB = row.CelyKod?.Trim() ?? "";
                                if (!dicKategorieP2.TryGetValue(kategoriePolozkyB, out DS_KategoriepPolozky2 p2))
                                {
                                    p2 = new DS_KategoriepPolozky2(session);
                                    p2.Kod = kategoriePolozkyB;
                                    dicKategorieP2.Add(kategoriePolozkyB, p2);
                                    p2.Kategorie1 = p1;
                                    p2.Nazev = row.Nazev;
                                }
                                else
                                {
                                    String nasaz = row.Nazev;
                                    if (p2.Nazev != nasaz)
                                    {
                                        p2.Nazev = nasaz;
                                        p2.Kategorie1 = p1;
                                    }
                                }
                            }
                        }
                    }
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji výrobce ...");
                    #region Vyrobci
                    var raw2 = new DevExpress.Xpo.XPCollection<DS_Vyrobce>(session, true);
                    Dictionary<String, DS_Vyrobce> dicVyrobci = new Dictionary<String, DS_Vyrobce>();
                    foreach (DS_Vyrobce r in raw2) { if (!dicVyrobci.ContainsKey(r.Kod)) { dicVyrobci.Add(r.Kod, r); } }

                    foreach (Vyrobce row in new DevExpress.Xpo.XPCollection<Vyrobce>(session, true))
                    {
                        // A null manufacturer code becomes the empty key. Such a manufacturer
                        // lands on the fallback key and gives that row its ERP name, and the "bez
                        // typu" fallback below is then not created because the key already exists.
                        kod = (row.Kod?.Trim() ?? "");
                        if (!dicVyrobci.TryGetValue(kod, out DS_Vyrobce vyrobce))
                        {
                            vyrobce = new DS_Vyrobce(session);
                            vyrobce.Kod = kod;
                            dicVyrobci.Add(kod, vyrobce);

                            vyrobce.Nazev = row.Nazev;
                        }
                        else
                        {
                            String nazev = row.Nazev;
                            if (vyrobce.Nazev != nazev)
                            {
                                vyrobce.Nazev = nazev;
                            }
                        }
                    }
                    if (!dicVyrobci.TryGetValue("", out DS_Vyrobce vyrobce1))
                    {
                        vyrobce1 = new DS_Vyrobce(session);
                        vyrobce1.Kod = "";
                        vyrobce1.Nazev = "bez typu";
                        dicVyrobci.Add("", vyrobce1);
                    }
                    DS_Vyrobce vyrobceDef = vyrobce1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji ms ...");
                    #region MS
                    var raw3 = new DevExpress.Xpo.XPCollection<DS_MaterialovaSkupina>(session, true);
                    Dictionary<String, DS_MaterialovaSkupina> dicMS = new Dictionary<String, DS_MaterialovaSkupina>();
                    foreach (DS_MaterialovaSkupina r in raw3) { if (!dicMS.ContainsKey(r.Kod)) { dicMS.Add(r.Kod, r); } }

                    // Material groups and warehouses, along with representatives and movement
                    // kinds below, only gain new rows. Names of existing rows are not updated.
                    foreach (MaterialovaSkupina row in new DevExpress.Xpo.XPCollection<MaterialovaSkupina>(session, true))
                    {
                        kod = (row.Kod?.Trim() ?? "");
                        if (!dicMS.TryGetValue(kod, out DS_MaterialovaSkupina ms))
                        {
                            ms = new DS_MaterialovaSkupina(session);
                            ms.Kod = kod;
                            ms.Nazev = row.Nazev;
                            dicMS.Add(kod, ms);
                        }
                    }
                    if (!dicMS.TryGetValue("", out DS_MaterialovaSkupina ms1))
                    {
                        ms1 = new DS_MaterialovaSkupina(session);
                        ms1.Kod = "";
                        ms1.Nazev = "bez MS";
                        dicMS.Add("", ms1);
                    }
                    DS_MaterialovaSkupina MSDef = ms1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji položky ...");
                    #region Polozky
                    var raw4 = new DevExpress.Xpo.XPCollection<DS_Polozka>(session, true);
                    Dictionary<String, DS_Polozka> dicPolozky = new Dictionary<String, DS_Polozka>();
                    foreach (DS_Polozka r in raw4) { if (!dicPolozky.ContainsKey(r.Polozka)) { dicPolozky.Add(r.Polozka, r); } }

                    // When pouzepohyby is set, the product table is not resynced. Movements then
                    // create only minimal product rows for codes seen in them.
                    if (!pouzepohyby)
                    {
                        // Each ERP product is revisited on every run. Name, type, category,
                        // manufacturer and the MaterialovaSkupina link are all rewritten from the
                        // ERP, unlike several lookup tables above that keep existing names.
                        foreach (Produkt row in new DevExpress.Xpo.XPCollection<Produkt>(session, true))
                        {
                            kod = (row.Kod.Trim());
                            if (!dicPolozky.TryGetValue(kod, out DS_Polozka prod))
                            {
                                prod = new DS_Polozka(session);
                                prod.Polozka = kod;
                                dicPolozky.Add(kod, prod);
                            }
                            prod.Polozka = kod;

                            // Names are cut to 100 characters. Longer product names would
                            // otherwise exceed what the warehouse row stores.
                            if (row.Nazev?.Length > 100)
                            {
                                prod.Nazev = row.Nazev.Substring(0, 100);
                            }
                            else
                            {
                                prod.Nazev = row.Nazev;
                            }


                            // The type code is trimmed before lookup, matching how dictionary keys
                            // were trimmed when types were synced above.
                            if (row.Typ != null)
                            {
                                // An unknown type code and a product without a type both get
                                // typPolozkyDef, so Typ1 is never left null for a product synced
                                // in this loop.
                                kategoriePolozkyZ = (row.Typ.Kod.Trim());
                                if (dicTypyPohybu1.TryGetValue(kategoriePolozkyZ, out DS_TypPolozky1 typpoleo))
                                {
                                    prod.Typ1 = typpoleo;
                                }
                                else
                                {
                                    prod.Typ1 = typPolozkyDef;
                                }
                            }
                            else
                            {
                                prod.Typ1 = typPolozkyDef;
                            }

                            #region Kategorie
                            // Only the first category link of a product is used. A product with no
                            // link keeps whatever Kategorie it already had.
                            KategorieProduktu kategorieproduktu = session.Query<VazbaProduktKategorie>().Where(x => x.Produkt.Oid == row.Oid).Select(x => x.Kategorie).FirstOrDefault();
                            if (kategorieproduktu != null)
                            {
                                // A null CelyKod becomes "", which gives Z = "", L = "." and B =
                                // "..". Such products end up under a chain of "Ostatní" rows with
                                // those codes, unless rows with them already exist.
                                String completekod = kategorieproduktu.CelyKod ?? "";
                                Int32 tecka = 0;
                                // The loop runs exactly three times, once per level. tecka carries
                                // the position of the last dot from one pass to the next, and -1
                                // means the code has run out of dots.
                                for (Int32 i = 0; i < 3; i++)
                                {
                                    if (i == 0)
                                    {
                                        // The full category code is split on dots into three
                                        // levels. For "A.B.C.D" the result is Z = "A", L = "A.B",
                                        // B = "A.B.C". For "A.B" it is Z = "A", L = "A.B", B =
                                        // "A.B.". For "A" with no dot it is Z = "A", L = "A.", B =
                                        // "A..". A code that starts with a dot (index 0) is taken
                                        // whole as Z.
                                        tecka = completekod.IndexOf('.');
                                        if (tecka > 0) { kategoriePolozkyZ = completekod.Substring(0, tecka); }
                                        else { kategoriePolozkyZ = completekod; }
                                    }
                                    else if (i == 1)
                                    {
                                        // Once no further dot is found, tecka is -1. The missing
                                        // level is built by appending a dot to the level above, so
                                        // every level still has a distinct key.
                                        if (tecka <= -1) { kategoriePolozkyL = string.Concat(kategoriePolozkyZ, "."); }
                                        else
                                        {
                                            // The search starts after the previous dot. For
                                            // "A.B.C" the second dot is at index 3, giving L =
                                            // "A.B". No third dot follows, so B is the whole code
                                            // "A.B.C" and tecka becomes -1.
                                            tecka = completekod.IndexOf('.', tecka + 1);
                                            if (tecka > 0) { kategoriePolozkyL = completekod.Substring(0, tecka); }
                                            else { kategoriePolozkyL = completekod; }
                                        }
                                    }
                                    else
                                    {
                                        if (tecka <= -1) { kategoriePolozkyB = string.Concat(kategoriePolozkyL, "."); }
                                        else
                                        {
                                            tecka = completekod.IndexOf('.', tecka + 1);
                                            if (tecka > 0) { kategoriePolozkyB = completekod.Substring(0, tecka); }
                                            else { kategoriePolozkyB = completekod; }
                                        }
                                    }
                                }
                                // The product's category is looked up at the deepest level. When
                                // that level, or a parent, is missing from the dictionaries, new
                                // "Ostatní" rows are built with the split codes and linked upward.
                                if (!dicKategorieP2.TryGetValue(kategoriePolozkyB, out DS_KategoriepPolozky2 pol2))
                                {
                                    pol2 = new DS_KategoriepPolozky2(session);
                                    pol2.Nazev = "Ostatní";
                                    if (!dicKategorieP1.TryGetValue(kategoriePolozkyL, out DS_KategoriepPolozky1 pol1))
                                    {
                                        pol1 = new DS_KategoriepPolozky1(session);
                                        pol1.Nazev = "Ostatní";
                                        if (!dicKategorieP0.TryGetValue(kategoriePolozkyZ, out DS_KategoriepPolozky0 pol0))
                                        {
                                            pol0 = new DS_KategoriepPolozky0(session);
                                            pol0.Nazev = "Ostatní";
                                            pol0.Kod = kategoriePolozkyZ;
                                            dicKategorieP0.Add(kategoriePolozkyZ, pol0);
                                        }
                                        // The parent link is set only on a level-1 row built here.
                                        // A level-1 row found by code keeps its existing
                                        // Kategorie0, even when the split code's root differs from
                                        // it.
                                        pol1.Kategorie0 = pol0;
                                        pol1.Kod = kategoriePolozkyL;
                                        dicKategorieP1.Add(kategoriePolozkyL, pol1);
                                    }
                                    pol2.Kategorie1 = pol1;
                                    pol2.Kod = kategoriePolozkyB;
                                    dicKategorieP2.Add(kategoriePolozkyB, pol2);
                                }
                                // prod.Kategorie is reassigned on every run, whether the level-2
                                // row already existed or was just built. Changing a product's
                                // first category link in the ERP therefore moves the product on
                                // the next run.
                                prod.Kategorie = pol2;
                            }
                            #endregion

                            // The manufacturer here and the MaterialovaSkupina link below follow
                            // one scheme. The trimmed code is looked up in its dictionary, and a
                            // missing reference or an unknown code gets the fallback row.
                            if (row.Vyrobce != null)
                            {
                                kategoriePolozkyZ = row.Vyrobce.Kod?.Trim() ?? "";
                                if (dicVyrobci.TryGetValue(kategoriePolozkyZ, out DS_Vyrobce vyrobce))
                                {
                                    prod.Vyrobce = vyrobce;
                                }
                                else
                                {
                                    prod.Vyrobce = vyrobceDef;
                                }
                            }
                            else
                            {
                                prod.Vyrobce = vyrobceDef;
                            }

                            if (row.MS != null)
                            {
                                kategoriePolozkyZ = row.MS.Kod?.Trim() ?? "";
                                if (dicMS.TryGetValue(kategoriePolozkyZ, out DS_MaterialovaSkupina ms))
                                {
                                    prod.MaterialovaSkupina = ms;
                                }
                                else
                                {
                                    prod.MaterialovaSkupina = MSDef;
                                }
                            }
                            else
                            {
                                prod.MaterialovaSkupina = MSDef;
                            }
                        }
                    }
                    // The empty product row is the target for movements without a product. It gets
                    // the fallback type and MSDef but no category or manufacturer. If an ERP
                    // product code trims to empty, that product already holds this key and no "bez
                    // položky" row is made.
                    if (!dicPolozky.TryGetValue("", out DS_Polozka prod1))
                    {
                        prod1 = new DS_Polozka(session);
                        prod1.Polozka = "";
                        prod1.Nazev = "bez položky";
                        prod1.Typ1 = typPolozkyDef;
                        prod1.MaterialovaSkupina = MSDef;
                        dicPolozky.Add("", prod1);
                    }
                    DS_Polozka polozkadef = prod1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji sklady ...");
                    #region Sklady
                    var raw5 = new DevExpress.Xpo.XPCollection<DS_Sklad>(session, true);
                    Dictionary<String, DS_Sklad> dicSklady = new Dictionary<String, DS_Sklad>();
                    foreach (DS_Sklad r in raw5) { if (!dicSklady.ContainsKey(r.Kod)) { dicSklady.Add(r.Kod, r); } }

                    foreach (Sklad row in new DevExpress.Xpo.XPCollection<Sklad>(session, true))
                    {
                        kod = (row.Kod.Trim());
                        if (!dicSklady.TryGetValue(kod, out DS_Sklad sklad))
                        {
                            sklad = new DS_Sklad(session);
                            sklad.Kod = kod;
                            sklad.Nazev = row.Nazev;
                            dicSklady.Add(kod, sklad);
                        }
                    }
                    if (!dicSklady.TryGetValue("", out DS_Sklad sklad1))
                    {
                        sklad1 = new DS_Sklad(session);
                        sklad1.Kod = "";
                        sklad1.Nazev = "bez skladu";
                        dicSklady.Add("", sklad1);
                    }
                    DS_Sklad skladdef = sklad1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji obchodní zástupce ...");
                    #region Obchodni zastupci
                    var raw6 = new DevExpress.Xpo.XPCollection<DS_ObchodniZastupce>(session, true);
                    Dictionary<String, DS_ObchodniZastupce> dicOZ = new Dictionary<String, DS_ObchodniZastupce>();
                    foreach (DS_ObchodniZastupce r in raw6) { if (!dicOZ.ContainsKey(r.Kod)) { dicOZ.Add(r.Kod, r); } }

                    foreach (ObchodniZastupce row in new DevExpress.Xpo.XPCollection<ObchodniZastupce>(session, true))
                    {
                        kod = (row.Kod.Trim());
                        if (!dicOZ.TryGetValue(kod, out DS_ObchodniZastupce oz))
                        {
                            oz = new DS_ObchodniZastupce(session);
                            oz.Kod = kod;
                            oz.Nazev = row.Nazev;
                            dicOZ.Add(kod, oz);
                        }
                    }
                    if (!dicOZ.TryGetValue("", out DS_ObchodniZastupce oz1))
                    {
                        oz1 = new DS_ObchodniZastupce(session);
                        oz1.Kod = "";
                        oz1.Nazev = "bez zástupce";
                        dicOZ.Add("", oz1);
                    }
                    DS_ObchodniZastupce OZDef = oz1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji dp ...");
                    #region Druhy pohybu
                    var raw7 = new DevExpress.Xpo.XPCollection<DS_DruhPohybu>(session, true);
                    Dictionary<String, DS_DruhPohybu> dicDP = new Dictionary<String, DS_DruhPohybu>();
                    foreach (DS_DruhPohybu r in raw7) { if (!dicDP.ContainsKey(r.Kod)) { dicDP.Add(r.Kod, r); } }

                    foreach (DruhPohybuMaterialu row in new DevExpress.Xpo.XPCollection<DruhPohybuMaterialu>(session, true))
                    {
                        kod = (row.Kod.Trim());
                        // An existing movement kind keeps both its name and its SmerPohybu, even
                        // when the ERP Strana has changed since the row was created.
                        if (!dicDP.TryGetValue(kod, out DS_DruhPohybu dp))
                        {
                            dp = new DS_DruhPohybu(session);
                            dp.Kod = kod;
                            dp.Nazev = row.Nazev;

                            // Anything that is not Příjem is stored as Výdej.
                            if (row.Strana == DruhPrijemVydejEnum.Příjem)
                            {
                                dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Příjem;
                            }
                            else
                            {
                                dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Výdej;
                            }
                            dicDP.Add(kod, dp);
                        }
                    }
                    if (!dicDP.TryGetValue("", out DS_DruhPohybu dp1))
                    {
                        dp1 = new DS_DruhPohybu(session);
                        dp1.Kod = "";
                        dp1.Nazev = "bez druhu pohybu";
                        // The empty movement kind is stored as Příjem.
                        dp1.SmerPohybu = DS_SmerPohybuProduktuEnum.Příjem;
                        dicDP.Add("", dp1);
                    }
                    DS_DruhPohybu DPDef = dp1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji střediska ...");
                    #region Strediska
                    var raw8 = new DevExpress.Xpo.XPCollection<DS_Stredisko>(session, true);
                    Dictionary<String, DS_Stredisko> dicStrediska = new Dictionary<String, DS_Stredisko>();
                    foreach (DS_Stredisko r in raw8) { if (!dicStrediska.ContainsKey(r.Kod)) { dicStrediska.Add(r.Kod, r); } }

                    // Matching is the same as in the turnover refresh, and names are refreshed on
                    // every run. No row is saved inside the loop; the session save after the
                    // section commits them all.
                    foreach (Stredisko row in new DevExpress.Xpo.XPCollection<Stredisko>(session, true))
                    {
                        kod = (row.Kod.Trim());
                        if (!dicStrediska.TryGetValue(kod, out DS_Stredisko stredisko))
                        {
                            stredisko = new DS_Stredisko(session);
                            stredisko.Kod = kod;
                            dicStrediska.Add(kod, stredisko);
                        }
                        stredisko.Nazev = row.Nazev;
                    }
                    if (!dicStrediska.TryGetValue("", out DS_Stredisko stredisko1))
                    {
                        stredisko1 = new DS_Stredisko(session);
                        stredisko1.Kod = "";
                        stredisko1.Nazev = "bez střediska";
                        dicStrediska.Add("", stredisko1);
                    }
                    DS_Stredisko strediskodef = stredisko1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion


                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji činnosti ...");
                    #region Cinnosti
                    var raw9 = new DevExpress.Xpo.XPCollection<DS_Cinnost>(session, true);
                    Dictionary<String, DS_Cinnost> dicCinnosti = new Dictionary<String, DS_Cinnost>();
                    foreach (DS_Cinnost r in raw9) { if (!dicCinnosti.ContainsKey(r.Kod)) { dicCinnosti.Add(r.Kod, r); } }

                    foreach (Cinnost row in new DevExpress.Xpo.XPCollection<Cinnost>(session, true))
                    {
                        kod = (row.Kod.Trim());
                        if (!dicCinnosti.TryGetValue(kod, out DS_Cinnost cin))
                        {
                            cin = new DS_Cinnost(session);
                            cin.Kod = kod;
                            dicCinnosti.Add(kod, cin);
                        }
                        cin.Nazev = row.Nazev;
                    }
                    if (!dicCinnosti.TryGetValue("", out DS_Cinnost cin1))
                    {
                        cin1 = new DS_Cinnost(session);
                        cin1.Kod = "";
                        cin1.Nazev = "bez činnosti";
                        dicCinnosti.Add("", cin1);
                    }
                    DS_Cinnost cinnostdef = cin1;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji stroje ...");
                    #region Stroje
                    var raw10 = new DevExpress.Xpo.XPCollection<DS_Stroj>(session, true);
                    Dictionary<String, DS_Stroj> dicStroje = new Dictionary<String, DS_Stroj>();
                    foreach (DS_Stroj r in raw10) { if (!dicStroje.ContainsKey(r.Kod)) { dicStroje.Add(r.Kod, r); } }

                    // Machines with a null or empty code are skipped. The empty-code row is
                    // created separately below.
                    foreach (Stroj row in session.Query<Stroj>().Where(x => x.Kod != null && x.Kod != ""))
                    {
                        kod = (row.Kod.Trim());
                        if (!dicStroje.TryGetValue(kod, out DS_Stroj cin))
                        {
                            cin = new DS_Stroj(session);
                            cin.Kod = kod;
                            dicStroje.Add(kod, cin);
                        }
                        // Nazev is assigned twice. The second assignment, the serial number alone,
                        // is the value that remains.
                        cin.Nazev = row.Nazev + " v.č." + row.VyrobniCislo;
                        cin.Nazev = row.VyrobniCislo;
                    }

                    // The query above skips null and empty codes, but a code made only of spaces
                    // passes it and trims to empty. That machine then takes the empty key, and
                    // "bez stroje" is not created.
                    if (!dicStroje.TryGetValue("", out DS_Stroj stroj))
                    {
                        stroj = new DS_Stroj(session);
                        stroj.Kod = "";
                        stroj.Nazev = "bez stroje";
                        dicStroje.Add("", stroj);
                    }
                    DS_Stroj strojDef = stroj;
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion

                    #endregion

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "mažu skladové pohyby ...");
                    #region Pohyby
                    // Deletes every movement whose date falls in the range, inclusive at both
                    // ends, before reimporting. Rerunning the same months therefore replaces them.
                    XPCollection<DS_PohybProduktu> rrr = new DevExpress.Xpo.XPCollection<DS_PohybProduktu>(session, CriteriaOperator.Parse("Datum.Datum between (?,?)", ldDatumOd, ldDatumDo));
                    // The delete goes through the underlying Session and is saved straight away.
                    // Old movements are gone before the reimport query even runs.
                    session.Session.Delete(rrr);

                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }

                    SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", "importuji skladové pohyby ...");

                    // Only the needed fields are projected, with null guards on every reference.
                    // This way the loop works on flat values instead of loading full documents,
                    // products and related objects.
                    var pohybyProduktu = session.Query < PohybProduktu>().Where(x => x.Doklad.Datum.Date >= ldDatumOd.Date && x.Doklad.Datum.Date <= ldDatumDo.Date).Select(x => new { DokladDatum = x.Doklad != null ? (DateTime?)x.Doklad.Datum : null, DokladThisString = x.Doklad != null ? x.Doklad.ThisString : null, DokladSubjekt = x.Doklad != null ? x.Doklad.Subjekt : null, DokladPravniSubjekt = x.Doklad != null ? x.Doklad.PravniSubjekt : null,
                                                        ObchodniZastupceKod = x.Doklad != null && x.Doklad.ObchodniZastupce != null ? x.Doklad.ObchodniZastupce.Kod : null, 
                                                        ProduktKod = x.Produkt != null ? x.Produkt.Kod : null, ProduktNazev = x.Produkt != null ? x.Produkt.Nazev : null,
                                                        StrediskoKod = x.Stredisko != null ? x.Stredisko.Kod : null, StrojKod = x.Stroj != null ? x.Stroj.Kod : null,
                                        SkladKod = x.Sklad != null ? x.Sklad.Kod : null,
                                        DpKod = x.DP != null ? x.DP.Kod : null,
                                        x.Mnozstvi, x.CastkaNaklad, x.VynosKc}).ToList();

                    // The query compares date parts only. A document timed at any hour of the last
                    // day is included, which matches the inclusive range of the delete above.
                    Int32 recordsCount = pohybyProduktu.Count;
                    Int32 recordsCounter = 0;
                    Int32 rekord = 0;

                    // Saves in batches of 2000 like the turnover import. The progress text shows
                    // counts rather than percent.
                    foreach (var muj in pohybyProduktu)
                    {
                        rekord++;
                        recordsCounter++;
                        if (recordsCounter == 2000)
                        {
                            SupervisorCore.ShowWaitWindow($"Import pohybu zásob z ERP za rok {zaRok.ToString()}", string.Format("importuji skladové pohyby ... {0}/{1}", rekord, recordsCount));
                            recordsCounter = 0;
                            if (!session.Save())
                            {
                                throw (session.Exception);
                            }
                        }

                        // Each projected movement yields exactly one new DS_PohybProduktu,
                        // whatever its references resolve to. Unresolved references get fallback
                        // rows, so no movement is skipped.
                        DS_PohybProduktu row = new DS_PohybProduktu(session);

                        // A movement whose document has no date keeps Datum unset. A date missing
                        // from the calendar maps to the empty date row.
                        if (muj.DokladDatum != null)
                        {           
                            // The lookup uses the date part, so a document's time of day does not
                            // stop a match. Dates outside the calendar table, which
                            // NaplnDatumoveCiselniky fills only for a fixed span of years, go to
                            // dsEmpty.
                            if (dicDatum.TryGetValue(muj.DokladDatum.Value.Date, out DS_Datum ddatum))
                            {
                                row.Datum = ddatum;
                            }
                            else { row.Datum = dsEmpty; }
                        }

                        //ADRESAR
                        DS_Firma dsFirma = null;
                        // Companies and persons not seen during the sync are created on the fly
                        // with the same keys, trimmed ICO or the person's code. They are added to
                        // dicFirmy so repeats reuse them.
                        if (muj.DokladSubjekt != null)
                        {
                            // FIRMA
                            if (muj.DokladPravniSubjekt is Firma firmaOdberatel)
                            {
                                // The key is the trimmed ICO. A company with a blank ICO maps to
                                // the empty key, which already holds "Bez firmy". Its movements
                                // are attached there and no new row is built.
                                firemniIco = firmaOdberatel.Ico?.Trim() ?? "";
                                if (!dicFirmy.TryGetValue(firemniIco, out dsFirma))
                                {
                                    dsFirma = new DS_Firma(session);
                                    dsFirma.Kod = firemniIco;
                                    dsFirma.Ico = firemniIco;
                                    dsFirma.Nazev = firmaOdberatel.Nazev;

                                    if (firmaOdberatel.Sidlo != null)
                                    {
                                        dsFirma.Ulice = firmaOdberatel.Sidlo.Ulice;
                                        dsFirma.Obec = firmaOdberatel.Sidlo.Obec;
                                        dsFirma.psc = firmaOdberatel.Sidlo.PSC;
                                        if (firmaOdberatel.Sidlo.Zeme != null)
                                        {
                                            kategoriePolozkyZ = firmaOdberatel.Sidlo.Zeme.Kod;
                                            // Country codes are looked up untrimmed. A blank code,
                                            // an unknown code or a missing country all give
                                            // dsZemeDef, the CZ row set by AktualizujDSFirmy.
                                            if (!string.IsNullOrWhiteSpace(kategoriePolozkyZ) && dicZeme.TryGetValue(kategoriePolozkyZ, out DS_Zeme zemeFirmy))
                                            {
                                                dsFirma.Zeme = zemeFirmy;
                                            }
                                            else
                                            {
                                                dsFirma.Zeme = dsZemeDef;
                                            }
                                        }
                                        else { dsFirma.Zeme = dsZemeDef; }

                                        // The post office is matched by the postal code exactly as
                                        // stored on the company. A blank or unknown code gives the
                                        // empty post office row.
                                        if (!string.IsNullOrWhiteSpace(dsFirma.psc) && dicPosty.TryGetValue(dsFirma.psc, out postaFirmy))
                                        {
                                            dsFirma.Posta = postaFirmy;
                                        }
                                        else
                                        {
                                            dsFirma.Posta = dsPostaEmpty;
                                        }
                                    }
                                    else
                                    {
                                        dsFirma.Zeme = dsZemeDef;
                                        dsFirma.Posta = dsPostaEmpty;
                                    }
                                    dicFirmy.Add(firemniIco, dsFirma);
                                }
                            }
                            // OSOBA
                            else if (muj.DokladPravniSubjekt is Osoba osobaOdberatel)
                            {
                                // Persons without a code all share the "Osoba" record.
                                firemniIco = osobaOdberatel.KodProDatovySklad?.Trim() ?? "Osoba";
                                if (!dicFirmy.TryGetValue(firemniIco, out dsFirma))
                                {
                                    dsFirma = new DS_Firma(session);
                                    dsFirma.Kod = firemniIco;
                                    dsFirma.Ico = "";
                                    dsFirma.Nazev = osobaOdberatel.CeleJmeno;
                                    PostovniAdresa s = osobaOdberatel.SoukromaVazba?.Sidlo;
                                    if (s != null)
                                    {
                                        dsFirma.Ulice = s.Ulice;
                                        dsFirma.Obec = s.Obec;
                                        dsFirma.psc = s.PSC;
                                        if (s.Zeme != null)
                                        {
                                            kategoriePolozkyZ = s.Zeme.Kod;
                                            if (!string.IsNullOrWhiteSpace(kategoriePolozkyZ) && dicZeme.TryGetValue(kategoriePolozkyZ, out DS_Zeme zemeFirmy))
                                            {
                                                dsFirma.Zeme = zemeFirmy;
                                            }
                                            else
                                            {
                                                dsFirma.Zeme = dsZemeDef;
                                            }
                                        }
                                        else { dsFirma.Zeme = dsZemeDef; }

                                        if (!string.IsNullOrWhiteSpace(dsFirma.psc) && dicPosty.TryGetValue(dsFirma.psc, out postaFirmy))
                                        {
                                            dsFirma.Posta = postaFirmy;
                                        }
                                        else
                                        {
                                            dsFirma.Posta = dsPostaEmpty;
                                        }
                                    }
                                    else
                                    {
                                        dsFirma.Zeme = dsZemeDef;
                                        dsFirma.Posta = dsPostaEmpty;
                                    }
                                    dicFirmy.Add(firemniIco, dsFirma);
                                }
                            }
                            // Other subject kinds, or none, fall back to the empty company.
                            if (dsFirma == null) { dsFirma = dsFirmaEmpty; }


                            //POBOCKA
                            String firmaICO1 = dsFirma.Kod;
                            String mistoPobocky = "";
                            if (muj.DokladSubjekt is Pobocka pobocka)
                            {
                                mistoPobocky = pobocka.Misto;
                                firmaICO1 += pobocka.Nazev;
                            }
                            // A branch created here copies name and address from the company,
                            // takes Misto from the branch, and gets no Zeme. An existing branch is
                            // only relinked when it points at a different company row.
                            if (!dicPobocky.TryGetValue(firmaICO1, out DS_PobockaFirmy dsPobocka))
                            {
                                dsPobocka = new DS_PobockaFirmy(session);
                                dsPobocka.Kod = firmaICO1;
                                dsPobocka.Firma = dsFirma;
                                dsPobocka.Misto = mistoPobocky;
                                dsPobocka.Nazev = dsFirma.Nazev;
                                dsPobocka.Ulice = dsFirma.Ulice;
                                dsPobocka.Obec = dsFirma.Obec;
                                dsPobocka.psc = dsFirma.psc;
                                dsPobocka.Posta = dsFirma.Posta;
                                dicPobocky.Add(firmaICO1, dsPobocka);
                            }
                            else if (dsPobocka.Firma != dsFirma) { dsPobocka.Firma = dsFirma; }

                            // The district is copied from the post office, so it follows whatever
                            // Posta the branch has.
                            if (dsPobocka != null && dsPobocka.Posta != null)
                            {
                                dsPobocka.Okres = dsPobocka.Posta.Okres;
                            }
                            // Pobocka is set only inside this block. A movement whose document has
                            // no Subjekt keeps Pobocka unset, rather than pointing at the empty
                            // branch as other references point at their fallback rows.
                            row.Pobocka = dsPobocka;
                            }


                        // POLOZKA
                        if (muj.ProduktKod != null)
                        {
                            kod = (muj.ProduktKod.Trim());
                            // A product code seen only in movements gets a row with its movement's
                            // product name, the fallback type and MSDef, and no category or
                            // manufacturer. With pouzepohyby set, every product not yet stored is
                            // created this way.
                            if (!dicPolozky.TryGetValue(kod, out DS_Polozka polozka))
                            {
                                polozka = new DS_Polozka(session);
                                polozka.Polozka = kod;
                                polozka.Nazev = muj.ProduktNazev;
                                polozka.Typ1 = typPolozkyDef;
                                polozka.MaterialovaSkupina = MSDef;
                                dicPolozky.Add(kod, polozka);
                            }
                            row.Polozka = polozka;
                        }
                        else
                        {
                            row.Polozka = polozkadef;
                        }


                        // Cost-centre codes from movements are trimmed before the lookup, matching
                        // the keys stored in the section above. A null or unknown code gets
                        // strediskodef.
                        if (muj.StrediskoKod != null)
                        {
                            kategoriePolozkyZ = (muj.StrediskoKod.Trim());
                            if (dicStrediska.TryGetValue(kategoriePolozkyZ, out DS_Stredisko stredisko))
                            {
                                row.Stredisko = stredisko;
                            }
                            else
                            {
                                row.Stredisko = strediskodef;
                            }
                        }
                        else
                        {
                            row.Stredisko = strediskodef;
                        }
                        // Stock movements always get the empty activity.
                        row.Cinnost = cinnostdef;

                        if (muj.StrojKod != null)
                        {
                            kategoriePolozkyZ = (muj.StrojKod?.Trim() ?? "");
                            if (dicStroje.TryGetValue(kategoriePolozkyZ, out DS_Stroj dsStroj))
                            {
                                row.Stroj = dsStroj;
                            }
                            else
                            {
                                row.Stroj = strojDef;
                            }
                        }
                        else
                        {
                            row.Stroj = strojDef;
                        }

                        // The document's representative code is trimmed and matched against the
                        // synced rows. A document without a representative, or with an unknown
                        // code, gets OZDef.
                        if (muj.ObchodniZastupceKod != null)
                        {
                            kategoriePolozkyZ = (muj.ObchodniZastupceKod.Trim());
                            if (dicOZ.TryGetValue(kategoriePolozkyZ, out DS_ObchodniZastupce dsoz))
                            {
                                row.ObchodniZastupce = dsoz;
                            }
                            else
                            {
                                row.ObchodniZastupce = OZDef;
                            }
                        }
                        else
                        {
                            row.ObchodniZastupce = OZDef;
                        }

                        if (muj.DpKod != null)
                        {
                            kategoriePolozkyZ = (muj.DpKod.Trim());
                            if (dicDP.TryGetValue(kategoriePolozkyZ, out DS_DruhPohybu sdp))
                            {
                                row.DruhPohybu = sdp;
                            }
                            else
                            {
                                row.DruhPohybu = DPDef;
                            }
                        }
                        else
                        {
                            row.DruhPohybu = DPDef;
                        }

                        if (muj.SkladKod != null)
                        {
                            kategoriePolozkyZ = (muj.SkladKod.Trim());
                            // Warehouse codes not synced above are created on the fly, with no
                            // name.
                            if (!dicSklady.TryGetValue(kategoriePolozkyZ, out DS_Sklad sklad))
                            {
                                sklad = new DS_Sklad(session);
                                sklad.Kod = kategoriePolozkyZ;
                                dicSklady.Add(kategoriePolozkyZ, sklad);
                            }
                            row.Sklad = sklad;
                        }
                        else
                        {
                            row.Sklad = skladdef;
                        }

                        // The quantity is stored as Double in the warehouse.
                        row.Mnozstvi = (Double)muj.Mnozstvi;
                        row.CastkaSklad = muj.CastkaNaklad;
                        row.Castka = muj.VynosKc;
                        // The document is stored as its display text, not as a reference.
                        row.Doklad = muj.DokladThisString;
                    }

                    // Commits the last partial batch. A failure here is thrown, caught below, and
                    // reported only through chyba.
                    if (!session.Save())
                    {
                        throw (session.Exception);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before chyba is set. The log therefore holds the full
                // exception, while callers only get its message.
                SupervisorCore.LogException(ex);
                chyba = ex.Message;
            }
        }

        /// <summary>
        /// Provede vymazáni všech dat z datového skladu.
        /// </summary>
        [GodFunction]
        public void VymazatKompletDatovySklad(Session session)
        {
            // Movements are deleted first, then branches before companies, so rows that reference
            // others go before the rows they point to. Nothing is saved here; the caller's session
            // holds the deletions.
            XPCollection<DS_PohybProduktu> colPohybyProduktu = new DevExpress.Xpo.XPCollection<DS_PohybProduktu>(session);
            session.Delete(colPohybyProduktu);

            #region adresar
            XPCollection<DS_PobockaFirmy> xx = new DevExpress.Xpo.XPCollection<DS_PobockaFirmy>(session, true);
            session.Delete(xx);
            XPCollection<DS_Firma> firma = new DevExpress.Xpo.XPCollection<DS_Firma>(session, true);
            session.Delete(firma);
            XPCollection<DS_Zeme> zeme = new DevExpress.Xpo.XPCollection<DS_Zeme>(session, true);
            session.Delete(zeme);
            #endregion


            // Products are removed before the product types, MaterialovaSkupina rows and
            // warehouses their rows point to. Warehouse tables not listed here, such as turnovers,
            // accounts, categories and calendar rows, keep their rows.
            XPCollection<DS_Polozka> prod = new DevExpress.Xpo.XPCollection<DS_Polozka>(session, true);
            session.Delete(prod);
            XPCollection<DS_TypPolozky1> tpoloz = new DevExpress.Xpo.XPCollection<DS_TypPolozky1>(session, true);
            session.Delete(tpoloz);
            XPCollection<DS_MaterialovaSkupina> MS = new DevExpress.Xpo.XPCollection<DS_MaterialovaSkupina>(session, true);
            session.Delete(MS);
            XPCollection<DS_Sklad> tsklad = new DevExpress.Xpo.XPCollection<DS_Sklad>(session, true);
            session.Delete(tsklad);
            XPCollection<DS_DruhPohybu> tpohyb = new DevExpress.Xpo.XPCollection<DS_DruhPohybu>(session, true);
            session.Delete(tpohyb);
            XPCollection<DS_Stredisko> tstred = new DevExpress.Xpo.XPCollection<DS_Stredisko>(session, true);
            session.Delete(tstred);
            XPCollection<DS_Cinnost> trizeni = new DevExpress.Xpo.XPCollection<DS_Cinnost>(session, true);
            session.Delete(trizeni);

        }

        [GodFunction]
        public static void NaplnUctoveTridySkupinyDS()
        {
            DS_UctovaSkupina vs;
            DS_UctovaTrida vt;

            // Every call inserts the full set of classes and groups. Nothing here looks up rows
            // that already exist.
            using (DatovyProstor session = new DatovyProstor<DS_UctovaSkupina>())
            {
                // Each class is created first. The groups that follow link to it through vs.Trida
                // until vt is replaced by the next class. All new objects belong to the session
                // and are committed together by the single save at the end.
                vt = new DS_UctovaTrida(session);
                vt.Kod = "0";
                vt.Nazev = "Dlouhodobý majetek";
                vs = new DS_UctovaSkupina(session);
                // These two-digit codes are the keys the turnover refresh matches when it assigns
                // a DS_UctovaSkupina to an account. Changing a code here changes which accounts
                // find a group.
                vs.Kod = "01";
                vs.Nazev = "Dlouhodobý nehmotný majetek";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "02";
                vs.Nazev = "Dlouhodobý hmotný majetek odepisovaný";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "03";
                vs.Nazev = "Dlouhodobý hmotný majetek neodepisovaný";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "04";
                vs.Nazev = "Nedokončený dlouhodobý majetek";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "05";
                vs.Nazev = "Poskytnuté zálohy na dlouhodobý hmotný majetek";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "06";
                vs.Nazev = "Dlouhodobý finanční majetek";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "07";
                vs.Nazev = "Oprávky k dlouhodobému nehmotnému majetku";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "08";
                vs.Nazev = "Oprávky k dlouhodobému hmotnému majetku";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "09";
                vs.Nazev = "Opravné položky k dlouhodobému majetku";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "1";
                vt.Nazev = "Zásoby";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "11";
                vs.Nazev = "Materiál";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "12";
                vs.Nazev = "Zásoby vlastní výroby";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "13";
                vs.Nazev = "Zboží";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "15";
                vs.Nazev = "Poskytnuté zálohy na zásoby";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "19";
                vs.Nazev = "Opravné položky k zásobám";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "2";
                vt.Nazev = "Krátkodobý fianační majetek";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "21";
                vs.Nazev = "Peníze";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "22";
                vs.Nazev = "Účty v bankách";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "23";
                vs.Nazev = "Krátkodobé bankovní úvěry";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "24";
                vs.Nazev = "Krátkodobé finanční výpomoci";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "25";
                vs.Nazev = "Krátkodobé cenné papíry a podíly a pořízovaný krátkodobý finanční majetek";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "26";
                vs.Nazev = "Převod mezi finančními účty";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "29";
                vs.Nazev = "Opravné položky ke krátkodobému finančnímu majetku";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "3";
                vt.Nazev = "Zúčtovací vztahy";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "31";
                vs.Nazev = "Pohledávky";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "32";
                vs.Nazev = "Závazky krátkodobé";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "33";
                vs.Nazev = "Zúčtování se zaměstnanci a institucemi";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "34";
                vs.Nazev = "Zúčtování daní a dotací";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "35";
                vs.Nazev = "Pohledávky za společníky, za účastníky sdružení a za členy družstva";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "36";
                vs.Nazev = "Závazky ke společníkům, k účastníkům sdružení a ke členům družstva";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "37";
                vs.Nazev = "Jiné pohledávky a závazky";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "38";
                vs.Nazev = "Přechodné účty aktiv a pasiv";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "39";
                vs.Nazev = "Opravná položka k zúčtovacím vztahům a vnitřní zúčtování ";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "4";
                vt.Nazev = "Kapitálové účty a dlouhodobé závazky";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "41";
                vs.Nazev = "Základní kapitál a kapitálové fondy";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "42";
                vs.Nazev = "Rezervní fondy, nedělitelný fond a ostatní fondy ze zisku a převedené výsledky hospodaření";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "43";
                vs.Nazev = "Výsledek hospodaření";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "45";
                vs.Nazev = "Rezervy";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "46";
                vs.Nazev = "Dlouhodobé bankovní úvěry";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "47";
                vs.Nazev = "Dlouhodobé závazky ";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "48";
                vs.Nazev = "Odložený daňový závazek a pohledávka";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "49";
                vs.Nazev = "Individuální podnikatel";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "5";
                vt.Nazev = "Náklady";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "50";
                vs.Nazev = "Spotřebované nákupy";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "51";
                vs.Nazev = "Služby";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "52";
                vs.Nazev = "Osobní náklady";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "53";
                vs.Nazev = "Daně a poplatky";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "54";
                vs.Nazev = "Jiné provozní náklady";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "55";
                vs.Nazev = "Odpisy, rezervy, komplexní náklady příštích období a opravné položky v provozní oblasti";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "56";
                vs.Nazev = "Finanční náklady";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "57";
                vs.Nazev = "Rezervy a opravné položky ve finanční oblasti";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "58";
                vs.Nazev = "Mimořádné náklady";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "59";
                vs.Nazev = "Daně z příjmů, převodové účty a rezerva na daň z příjmů";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "6";
                vt.Nazev = "Výnosy";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "60";
                vs.Nazev = "Tržby za vlastní výkony a zboží";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "61";
                vs.Nazev = "Změny stavu zásob vlastní činnosti";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "62";
                vs.Nazev = "Aktivace";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "64";
                vs.Nazev = "Jiné provozní výnosy";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "66";
                vs.Nazev = "Finanční výnosy";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "68";
                vs.Nazev = "Mimořádné výnosy";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "69";
                vs.Nazev = "Převodové účty";
                vs.Trida = vt;

                vt = new DS_UctovaTrida(session);
                vt.Kod = "7";
                vt.Nazev = "Závěrkové a podrozvahové účty";
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "70";
                vs.Nazev = "Účty rozvažné";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "71";
                vs.Nazev = "Účet zisků a ztrát";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "75";
                vs.Nazev = "Podrozvahové účty";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "76";
                vs.Nazev = "Podrozvahové účty";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "77";
                vs.Nazev = "Podrozvahové účty";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "78";
                vs.Nazev = "Podrozvahové účty";
                vs.Trida = vt;
                vs = new DS_UctovaSkupina(session);
                vs.Kod = "79";
                vs.Nazev = "Podrozvahové účty";
                vs.Trida = vt;

                // Classes 8 and 9 get no groups.
                vt = new DS_UctovaTrida(session);
                vt.Kod = "8";
                vt.Nazev = "Vnitropodnikové náklady";
                vt = new DS_UctovaTrida(session);
                vt.Kod = "9";
                vt.Nazev = "Vnitropodnikové výnosy";

                // A failed save is only logged.
                if (!session.Save() && session.Exception != null)
                {
                    // Logging happens only when Exception is set. A failed save without one passes
                    // without any trace.
                    SupervisorCore.LogException(session.Exception);
                }
            }
        }

        /// <summary>
        /// Fills calendar tables for every day from 1 Jan 2000 to 31 Dec 2030. Rows that already
        /// exist are found by filter and skipped, so the method can be rerun.
        /// </summary>
        [GodFunction]
        public static void NaplnDatumoveCiselniky()
        {
            using (DatovyProstor session = new DatovyProstor())
            {
                DevExpress.Xpo.XPCollection<DS_KalendarniDen> colDen = new DevExpress.Xpo.XPCollection<DS_KalendarniDen>(session);
                DevExpress.Xpo.XPCollection<DS_KalendarniMesic> colMesic = new DevExpress.Xpo.XPCollection<DS_KalendarniMesic>(session);
                DevExpress.Xpo.XPCollection<DS_KalendarniCtvrtleti> colCtvrtleti = new DevExpress.Xpo.XPCollection<DS_KalendarniCtvrtleti>(session);
                DevExpress.Xpo.XPCollection<DS_KalendarniRok> colRok = new DevExpress.Xpo.XPCollection<DS_KalendarniRok>(session);
                DevExpress.Xpo.XPCollection<DS_Datum> colDatum = new DevExpress.Xpo.XPCollection<DS_Datum>(session);

                // The loop walks every day from the start date through the end date, 11,323 days
                // in all: 31 years of 365 days plus eight leap days. Each day is visited exactly
                // once.
                DateTime dtmDatum = new DateTime(2000, 1, 1);

                Int32 rokCislo;
                Int32 mesicCislo;
                Int32 ctvrtleti;
                Int32 denCislo;
                Int32 objectCounter = 0;

                while (dtmDatum <= new DateTime(2030, 12, 31))
                {
                    rokCislo = dtmDatum.Year;
                    mesicCislo = dtmDatum.Month;
                    denCislo = dtmDatum.Day;

                    // The quarter comes from the month number; for example, month 8 gives quarter
                    // 3. Quarter rows carry only that number, with no year.
                    if (mesicCislo <= 3) { ctvrtleti = 1; }
                    else if (mesicCislo <= 6) { ctvrtleti = 2; }
                    else if (mesicCislo <= 9) { ctvrtleti = 3; }
                    else { ctvrtleti = 4; }

                    #region rok
                    // Each collection is refiltered to the current value. Index 0 after the check
                    // is the existing or just-added row that the later links use.
                    colRok.Filter = new BinaryOperator("Rok", rokCislo);
                    if (colRok.Count == 0)
                    {
                        // Adding the new object to the filtered collection is what lets colRok[0]
                        // return it in this same iteration, before it has been saved.
                        colRok.Add(new DS_KalendarniRok(session) { Rok = rokCislo });
                        objectCounter++;
                    }
                    #endregion

                    #region kvartal
                    colCtvrtleti.Filter = new BinaryOperator("Ctvrtleti", ctvrtleti);
                    if (colCtvrtleti.Count == 0)
                    {
                        colCtvrtleti.Add(new DS_KalendarniCtvrtleti(session) { Ctvrtleti = ctvrtleti });
                        objectCounter++;
                    }
                    #endregion

                    #region mesic
                    colMesic.Filter = new BinaryOperator("Mesic", mesicCislo);
                    if (colMesic.Count == 0)
                    {
                        // Month rows are keyed by month number only, so one row per month is
                        // shared across all years. The same holds for quarters and days.
                        DS_KalendarniMesic mesic = new DS_KalendarniMesic(session) { Mesic = mesicCislo, Ctvrtleti = colCtvrtleti[0] };
                        if (mesicCislo >= 1 && mesicCislo <= 12)
                        {
                            // Month names come from the current culture's DateTimeFormatInfo. The
                            // stored Nazev depends on the culture of the process in the run that
                            // creates the month, and later runs find the month and never rename
                            // it.
                            mesic.Nazev = DateTimeFormatInfo.CurrentInfo.GetMonthName(mesicCislo);
                        }
                        colMesic.Add(mesic);
                        objectCounter++;
                    }
                    #endregion

                    #region den
                    // Day rows are keyed by day of month alone, so at most 31 of them ever exist,
                    // and every date points at one of them.
                    colDen.Filter = new BinaryOperator("Den", denCislo);
                    if (colDen.Count == 0)
                    {
                        colDen.Add(new DS_KalendarniDen(session) { Den = denCislo });
                        objectCounter++;
                    }
                    #endregion

                    #region datum
                    colDatum.Filter = new BinaryOperator("Datum", dtmDatum);
                    if (colDatum.Count == 0)
                    {
                        // DS_Datum links day, month and year directly. The quarter is reached only
                        // through KalendarniMesic.Ctvrtleti.
                        DS_Datum datum = new DS_Datum(session)
                        {
                            Datum = dtmDatum,
                            KalendarniDen = colDen[0],
                            KalendarniMesic = colMesic[0],
                            KalendarniRok = colRok[0]
                        };
                        colDatum.Add(datum);
                        objectCounter++;
                    }
                    #endregion



                    // Saves after every 100 new objects to keep the pending unit of work small.
                    // Save errors are logged and the loop continues.
                    if (objectCounter >= 100)
                    {
                        if (!session.Save())
                        {
                            SupervisorCore.LogException(session.Exception);
                        }
                        objectCounter = 0;
                    }


                    // AddDays(1) keeps the time at midnight, so every Datum stored and filtered
                    // here is a whole day.
                    dtmDatum = dtmDatum.AddDays(1);
                }

                // The final save commits whatever was created since the last batch save, fewer
                // than 100 objects.
                if (!session.Save())
                {
                    SupervisorCore.LogException(session.Exception);
                }
            }
        }

        /// <summary>
        /// Funkce, k vypocteni ceny bez dph.
        /// </summary>
        public static decimal oddanitcastku(decimal castkasdph, Int32 skupina, DateTime datum)
        {
            decimal bez_dph = castkasdph;
            // A rate of 0 means no VAT is removed. This applies to any group other than 2 or 7,
            // and the amount comes back only rounded.
            float koef = 0;

            // With group 2 and a rate of 15, for example, 230.00 becomes 230 × 100/115 = 200.00.
            if (skupina == 2)
            {
                // Boundaries are compared against the whole DateTime. Any time on 1 Jan 2013
                // already falls in the newest band, and each band's lower date is inclusive.
                if (datum >= new DateTime(2013, 1, 1))
                { koef = 15; }
                else if (datum >= new DateTime(2012, 1, 1) && datum < new DateTime(2013, 1, 1))
                { koef = 14; }
                else if (datum >= new DateTime(2010, 1, 1) && datum < new DateTime(2012, 1, 1))
                { koef = 10; }
                else if (datum >= new DateTime(2008, 1, 1) && datum < new DateTime(2010, 1, 1))
                { koef = 9; }
                else if (datum < new DateTime(2008, 1, 1))
                { koef = 5; }
            }
            else if (skupina == 7)
            {
                // Group 7 has one boundary on 1 May 2004 rather than a year start. Dates before
                // 1995 fall into the last branch.
                if (datum >= new DateTime(2013, 1, 1))
                { koef = 21; }
                else if (datum >= new DateTime(2010, 1, 1) && datum < new DateTime(2013, 1, 1))
                { koef = 20; }
                else if (datum >= new DateTime(2004, 5, 1) && datum < new DateTime(2010, 1, 1))
                { koef = 19; }
                else if (datum >= new DateTime(1995, 1, 1) && datum < new DateTime(2004, 5, 1))
                { koef = 22; }
                else if (datum < new DateTime(1995, 1, 1))
                { koef = 23; }
            }
            // Strips VAT with the factor 100 / (100 + rate). For example, with a rate of 21,
            // 121.00 gives 121 × 100/121 = 100.00. The factor is computed in float and then cast
            // to decimal, so the result carries float precision before rounding.
            if (koef > 0) { bez_dph = castkasdph * (decimal)(100 / (100 + koef)); }
            // Always rounded to 2 decimal places, including when no rate applied.
            return AXMath.Round(bez_dph, 2);
        }

        /// <summary>
        /// Syncs countries, companies, persons, branches and their empty defaults into the
        /// warehouse, filling the dictionaries passed in. Both import methods call it first, so
        /// later lookups can find every company by its key.
        /// </summary>
        private void AktualizujDSFirmy(DatovyProstor session, Dictionary<String, DS_Firma> dicFirmy, ref DS_Firma dsfirmaempty,
    Dictionary<String, DS_PobockaFirmy> dicPobocky, ref DS_PobockaFirmy dspobockaempty,
    ref Dictionary<String, DS_Zeme> dicZeme, ref DS_Zeme dszemedef,
        UniqueCaseInsensitiveIndex<DS_Posta> dicPosty, DS_Posta postaempty,
        UniqueCaseInsensitiveIndex<DS_Okres> dicOkresy, DS_Okres okresempty)
        {
            // These locals are out targets shared by the loops below. Each is read only right
            // after the TryGetValue that fills it.
            DS_Zeme zemeFirmy = default;
            DS_Zeme zemePobocky = default;
            DS_Okres okresFirmy = default;
            DS_Posta postaFirmy = default;

            // The dictionary is replaced, which is why it is passed by ref.
            dicZeme = new Dictionary<String, DS_Zeme>();

            // Existing warehouse countries are indexed by Kod. When codes repeat, only the first
            // row read is indexed.
            foreach (DS_Zeme row in session.Query< DS_Zeme>())
            {
                if (!dicZeme.ContainsKey(row.Kod)) { dicZeme.Add(row.Kod, row); }
            }

            Dictionary < String, String > dicPSCs = new Dictionary<String, String>();
            // Maps each postal code to one district name. When a code has several districts, Max
            // picks one. A code with no district maps to null.
            dicPSCs = session.Query<PSC>().GroupBy(x => x.Psc).ToDictionary(x => x.Key, x => x.Max(y => y.Okres?.Nazev));

            // ERP countries are matched by their untrimmed Kod. A country not yet stored is added
            // with its mapped type, while a stored one keeps its name and Typ.
            foreach (Zeme row in session.Query<Zeme>())
            {
                var kod = row.Kod;
                if (!dicZeme.TryGetValue(kod, out DS_Zeme zeme1))
                {
                    zeme1 = new DS_Zeme(session);
                    zeme1.Kod = kod;
                    zeme1.Nazev = row.Nazev;
                    // Tuzemsko is the default if the ERP type matches none of the three cases.
                    zeme1.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;

                    if (row.Typ == MistoPlneniDPHEnum.Tuzemsko) { zeme1.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko; }
                    else if (row.Typ == MistoPlneniDPHEnum.EU) { zeme1.Typ = DS_Zeme.TypZemeDSEnum.EvropskáUnie; }
                    else if (row.Typ == MistoPlneniDPHEnum.MimoEU) { zeme1.Typ = DS_Zeme.TypZemeDSEnum.TřetíZemě; }
                    dicZeme.Add(kod, zeme1);
                    zeme1.Save();
                }
            }

            // CZ is the fallback country for addresses without a known country. It is created when
            // absent.
            if (!dicZeme.TryGetValue("CZ", out DS_Zeme zeme))
            {
                zeme = new DS_Zeme(session);
                zeme.Kod = "CZ";
                zeme.Nazev = "Česká republika";
                zeme.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;
                dicZeme.Add(zeme.Kod, zeme);
                zeme.Save();
            }

            if (!session.Save())
            {
                throw (session.Exception);
            }
            // dszemedef is set only after the save. A failing save throws before the caller's ref
            // variable changes.
            dszemedef = zeme;

            // firma
            foreach (DS_Firma firma in session.Query< DS_Firma>().Where(x => x.Kod != null))
            {
                if (!dicFirmy.ContainsKey(firma.Kod)) { dicFirmy.Add(firma.Kod, firma); }
            }

            foreach (Firma f in session.Query<Firma>())
            {
                String ic = f.Ico ?? "";
                // The key is the trimmed ICO, while Ico keeps the untrimmed text: for " 123 " the
                // key is "123" and Ico still holds the spaces. Companies found by key get name and
                // address rewritten on every run.
                String kod = ic.Trim();
                // A blank ICO leaves kod blank, and the company is skipped. Such companies are
                // matched only by the empty or on-the-fly rows.
                if (string.IsNullOrWhiteSpace(kod)) { kod = ic; }

                if (!string.IsNullOrWhiteSpace(kod))
                {
                    if (!dicFirmy.TryGetValue(kod, out DS_Firma df))
                    {
                        df = new DS_Firma(session);
                        df.Kod = kod;
                        dicFirmy.Add(kod, df);
                    }
                    df.Ico = ic;
                    df.Nazev = f.Nazev ?? "";
                    if (f.Sidlo != null)
                    {
                        df.Ulice = f.Sidlo.Ulice;
                        df.Obec = f.Sidlo.Obec;
                        df.psc = f.Sidlo.PSC;
                        if (f.Sidlo.Zeme != null)
                        {
                            kod = f.Sidlo.Zeme.Kod;
                            if (!string.IsNullOrWhiteSpace(kod) && dicZeme.TryGetValue(kod, out zemeFirmy))
                            {
                                df.Zeme = zemeFirmy;
                            }
                            else
                            {
                                df.Zeme = dszemedef;
                            }
                        }
                        else { df.Zeme = dszemedef; }

                        // The district name is upper-cased before the lookup in the district
                        // index.
                        if (f.Sidlo.PSC != null && dicPSCs.TryGetValue(f.Sidlo.PSC, out string nazevOkresu) &&
                            nazevOkresu != null && dicOkresy.TryGetValue(nazevOkresu?.ToUpper(), out okresFirmy))
                        {
                            // For a postal code whose district name is "Abc", the district index
                            // is searched for "ABC".
                            df.Okres = okresFirmy;
                        }
                        else
                        {
                            df.Okres = okresempty;
                        }

                        if (!string.IsNullOrWhiteSpace(df.psc) && dicPosty.TryGetValue(df.psc, out postaFirmy))
                        {
                            df.Posta = postaFirmy;
                        }
                        else
                        {
                            df.Posta = postaempty;
                        }
                    }
                    else
                    {
                        df.Zeme = dszemedef;
                        df.Posta = postaempty;
                        df.Okres = okresempty;
                    }
                    df.Save();
                }
            }

            // Osoby
            foreach (Osoba osobaOdberatel in session.Query<Osoba>().Where(x => x.JeOdberatel))
            {
                // Persons without a code collapse into the shared "Osoba" record.
                String kod = (osobaOdberatel.KodProDatovySklad ?? "Osoba").Trim();
                // Persons share dicFirmy with companies, so a person code equal to a company's ICO
                // rewrites that company's row. A code that is blank but not null trims to the
                // empty key and lands on the "Bez firmy" row, whose fields are reset below.
                if (!dicFirmy.TryGetValue(kod, out DS_Firma df))
                {
                    df = new DS_Firma(session);
                    df.Kod = kod;
                    dicFirmy.Add(kod, df);
                }
                df.Nazev = osobaOdberatel.CeleJmeno;
                df.Ico = "";
                PostovniAdresa s = osobaOdberatel.SoukromaVazba?.Sidlo;
                if (s != null)
                {
                    df.Ulice = s.Ulice;
                    df.Obec = s.Obec;
                    df.psc = s.PSC;
                    if (s.Zeme != null)
                    {
                        kod = s.Zeme.Kod;
                        if (!string.IsNullOrWhiteSpace(kod) && dicZeme.TryGetValue(kod, out zemeFirmy))
                        {
                            df.Zeme = zemeFirmy;
                        }
                        else
                        {
                            df.Zeme = dszemedef;
                        }
                    }
                    else { df.Zeme = dszemedef; }
                    if (s.PSC != null && dicPSCs.TryGetValue(s.PSC, out string nazevOkresu) && nazevOkresu != null && dicOkresy.TryGetValue(nazevOkresu.ToUpper(), out okresFirmy))
                    {
                        df.Okres = okresFirmy;
                    }
                    else
                    {
                        df.Okres = okresempty;
                    }

                    if (!string.IsNullOrWhiteSpace(df.psc) && dicPosty.TryGetValue(df.psc, out postaFirmy))
                    {
                        df.Posta = postaFirmy;
                    }
                    else
                    {
                        df.Posta = postaempty;
                    }
                }
                else
                {
                    df.Zeme = dszemedef;
                    df.Posta = postaempty;
                    df.Okres = okresempty;
                }
                df.Save();
            }

            // Prazdny
            if (!dicFirmy.TryGetValue("", out DS_Firma df1))
            {
                df1 = new DS_Firma(session);
                df1.Kod = "";
                df1.Ico = "";
                dicFirmy.Add("", df1);
            }
            df1.Nazev = "Bez firmy";
            df1.Ulice = "";
            df1.Obec = "";
            df1.psc = "";
            df1.Zeme = dszemedef;
            df1.Posta = postaempty;
            df1.Okres = okresempty;
            df1.Save();
            dsfirmaempty = df1;

            // Pouze firmy
            if (!dicFirmy.TryGetValue("Osoba", out df1))
            {
                df1 = new DS_Firma(session);
                df1.Kod = "Osoba";
                df1.Ico = "";
                dicFirmy.Add("Osoba", df1);
            }
            df1.Nazev = "Fyzická osoba";
            df1.Ulice = "";
            df1.Obec = "";
            df1.psc = "";
            df1.Zeme = dszemedef;
            df1.Posta = postaempty;
            df1.Okres = okresempty;
            df1.Save();
            if (!session.Save())
            {
                throw (session.Exception);
            }

            // pobocka
            foreach (DS_PobockaFirmy pobocka in session.Query<DS_PobockaFirmy>())
            {
                // Stored branches with a null Kod are indexed under the empty key, the same key
                // the fallback branch uses at the end.
                if (!dicPobocky.ContainsKey(pobocka.Kod ?? "")) { dicPobocky.Add(pobocka.Kod ?? "", pobocka); }
            }

            // Branches are keyed by trimmed ICO plus trimmed branch name. The same key is built
            // when movements are imported.
            foreach (Pobocka p in session.Query<Pobocka>())
            {
                Firma firma1 = p.Firma;
                if (firma1 != null)
                {
                    // firmaICO is looked up in dicFirmy as built above. A blank ICO trims to the
                    // empty key, which already holds "Bez firmy", so such a branch is attached to
                    // that row rather than to a new company.
                    var firmaICO = firma1.Ico?.Trim() ?? "";
                    var nazevPobocky = (p.Nazev ?? "").Trim();
                    var firmaICO1 = firmaICO + nazevPobocky;

                    // A branch whose company was not synced above, for example one with a blank
                    // ICO, gets its company created here.
                    if (!dicFirmy.TryGetValue(firmaICO, out df1))
                    {
                        df1 = new DS_Firma(session);
                        df1.Kod = firmaICO;
                        df1.Ico = firmaICO;
                        df1.Nazev = firma1.Nazev ?? "";
                        if (firma1.Sidlo != null)
                        {
                            df1.Ulice = firma1.Sidlo.Ulice;
                            df1.Obec = firma1.Sidlo.Obec;
                            df1.psc = firma1.Sidlo.PSC;
                            if (firma1.Sidlo.Zeme != null)
                            {
                                String kod = firma1.Sidlo.Zeme.Kod;
                                if (!string.IsNullOrWhiteSpace(kod) && dicZeme.TryGetValue(kod, out zemePobocky))
                                {
                                    df1.Zeme = zemePobocky;
                                }
                                else
                                {
                                    df1.Zeme = dszemedef;
                                }
                            }
                            else { df1.Zeme = dszemedef; }

                            if (!string.IsNullOrWhiteSpace(df1.psc) && dicPosty.TryGetValue(df1.psc, out postaFirmy))
                            {
                                df1.Posta = postaFirmy;
                            }
                            else
                            {
                                df1.Posta = postaempty;
                            }
                        }
                        dicFirmy.Add(firmaICO, df1);
                        df1.Save();
                    }

                    // An existing branch keeps its Firma link. Only its name, Misto and address
                    // are refreshed below.
                    if (!dicPobocky.TryGetValue(firmaICO1, out DS_PobockaFirmy pobocka))
                    {
                        pobocka = new DS_PobockaFirmy(session);
                        pobocka.Kod = firmaICO1;
                        pobocka.Firma = df1;
                        dicPobocky.Add(firmaICO1, pobocka);
                    }

                    // Nazev keeps the branch name as the ERP has it, while Misto gets the trimmed
                    // name, the same text used in the key.
                    pobocka.Nazev = p.Nazev;
                    pobocka.Misto = nazevPobocky;

                    // A branch without an address keeps its other address fields and gets only the
                    // empty post office.
                    if (p.Sidlo == null) { pobocka.Posta = postaempty; }
                    else
                    {
                        pobocka.Ulice = p.Sidlo.Ulice;
                        pobocka.Obec = p.Sidlo.Obec;
                        pobocka.psc = p.Sidlo.PSC;

                        // The district is resolved as for companies: postal code to district name,
                        // upper-cased, then the district index. Any missing step gives okresempty.
                        if (p.Sidlo.PSC != null && dicPSCs.TryGetValue(p.Sidlo.PSC, out string nazevOkresu) && nazevOkresu != null && dicOkresy.TryGetValue(nazevOkresu.ToUpper(), out okresFirmy))
                        {
                            pobocka.Okres = okresFirmy;
                        }
                        else
                        {
                            pobocka.Okres = okresempty;
                        }

                        if (!string.IsNullOrWhiteSpace(pobocka.psc) && dicPosty.TryGetValue(pobocka.psc, out postaFirmy))
                        {
                            pobocka.Posta = postaFirmy;
                        }
                        else
                        {
                            pobocka.Posta = postaempty;
                        }
                    }
                    pobocka.Save();
                }
            }

            // Empty pobocka
            if (!dicPobocky.TryGetValue("", out DS_PobockaFirmy pobocka1))
            {
                pobocka1 = new DS_PobockaFirmy(session);
                pobocka1.Kod = "";
                pobocka1.Firma = dsfirmaempty;
                dicPobocky.Add("", pobocka1);
            }
            pobocka1.Nazev = "Bez firmy";
            pobocka1.Ulice = "";
            pobocka1.Obec = "";
            pobocka1.psc = "";
            pobocka1.Zeme = dszemedef;
            pobocka1.Posta = postaempty;
            pobocka1.Okres = okresempty;
            pobocka1.Save();
            // The fallback branch is returned through ref only after all branches are indexed. The
            // final save throws on failure.
            dspobockaempty = pobocka1;
            if (!session.Save())
            {
                throw (session.Exception);
            }
        }


    }
}
