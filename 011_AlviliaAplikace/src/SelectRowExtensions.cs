/*
 * Holds extension methods that read typed values out of an XPO SelectStatementResultRow by column
 * index, plus a set of one-off data repair routines marked GodFunction. The repairs renumber
 * issued invoices in one series, copy the VAT group of the request onto delivery note lines,
 * unpost, correct and repost invoices with negative advance deductions, fill Stroj on loan and
 * invoice rows, rebuild the VyuctovaniRadkuZapujcky links between loan rows and delivery note
 * lines, and append unbilled loan rows to one delivery note. Both link rebuilds first delete the
 * whole link table, then walk documents by date and commit every 1000 new links. While doing so
 * they carry sets of used loan-row Oids across documents, and the private helpers read and update
 * those sets.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rozšiřující metody pro pohodlné načítání hodnot ze SelectStatementResultRow
    /// s bezpečným zpracováním NULL (vrací null nebo default hodnotu).
    /// </summary>
    public static class SelectRowExtensions
    {
        // === Nullable a non-nullable verze ===

        public static int GetInt32(this SelectStatementResultRow row, int index)
        {
            // Only the value at the given index is read, and an index outside Values throws.
            // Convert.ToInt32 turns a null into 0 rather than throwing, rounds a double to the
            // nearest even integer (2.5 gives 2, 3.5 gives 4), and parses a string with the
            // current culture.
            return Convert.ToInt32(row.Values[index]);
        }

        public static int? GetInt32Nullable(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // Only a null reference maps to null. Any other value goes through the same
            // Convert.ToInt32 as GetInt32, so a long 7 gives 7 and a non-numeric string throws.
            return val != null ? Convert.ToInt32(val) : null;
        }

        public static string GetString(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // Convert.ToString formats numbers and dates with the current culture, so a decimal
            // 1.5 comes out as "1,5" under a culture with a decimal comma.
            return val != null ? Convert.ToString(val) : null;
        }

        public static decimal GetDecimal(this SelectStatementResultRow row, int index)
        {
            // A null cell yields 0m here, so the caller cannot tell a missing value from a real
            // zero. GetDecimalNullable keeps the two apart.
            return Convert.ToDecimal(row.Values[index]);
        }

        public static decimal? GetDecimalNullable(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // The cast to decimal? is needed so that both branches of the conditional have the
            // same type.
            return val != null ? Convert.ToDecimal(val) : (decimal?)null;
        }

        public static bool GetBoolean(this SelectStatementResultRow row, int index)
        {
            // Convert.ToBoolean gives false for null and true for any non-zero number (0 gives
            // false, 2 gives true). A string has to read "True" or "False", in any letter case, or
            // the call throws.
            return Convert.ToBoolean(row.Values[index]);
        }

        public static bool? GetBooleanNullable(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // Null stays null. Every other value follows the same Convert.ToBoolean rules as
            // GetBoolean.
            return val != null ? Convert.ToBoolean(val) : (bool?)null;
        }

        public static DateTime GetDateTime(this SelectStatementResultRow row, int index)
        {
            // A null cell becomes DateTime.MinValue, and a string is parsed with the current
            // culture.
            return Convert.ToDateTime(row.Values[index]);
        }

        public static DateTime? GetDateTimeNullable(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // Returns null for a null cell, so a missing date is not turned into DateTime.MinValue
            // as it is in GetDateTime.
            return val != null ? Convert.ToDateTime(val) : (DateTime?)null;
        }

        public static Guid GetGuid(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // Accepts only a boxed Guid or a string that Guid.TryParse can read. A null or any
            // other type, such as a byte array, ends in the InvalidCastException that names the
            // column index.
            if (val is Guid guid)
                return guid;
            // Guid.TryParse accepts the common text forms, for example with or without hyphens and
            // braces.
            if (val is string str && Guid.TryParse(str, out var parsed))
                return parsed;
            throw new InvalidCastException($"Cannot convert value at index {index} to Guid.");
        }

        public static Guid? GetGuidNullable(this SelectStatementResultRow row, int index)
        {
            var val = row.Values[index];
            // The early null return is the only difference from GetGuid, which throws for a null
            // cell.
            if (val == null)
                return null;
            if (val is Guid guid)
                return guid;
            if (val is string str && Guid.TryParse(str, out var parsed))
                return parsed;
            throw new InvalidCastException($"Cannot convert value at index {index} to Guid.");
        }

        /// <summary>
        /// Renumbers every FakturaVystavena whose Rada has Oid 77, in order of its current Cislo,
        /// with consecutive numbers from 2510717. The same number is also written as text into
        /// VariabilniSymbol and EvidencniCisloDD. For example, three invoices with Cislo 5, 9 and
        /// 12 become 2510717, 2510718 and 2510719. All changes stay in the DatovyProstor until the
        /// single Save at the end.
        /// </summary>
        [GodFunction()]
        public static void PrecislujFakturyVystavene()
        {          
            using (DatovyProstor dp = new DatovyProstor())
            {
                List<FakturaVystavena> list = dp.Query<FakturaVystavena>()
                    .Where(x => x.Rada.Oid == 77)
                    .OrderBy(x => x.Cislo)
                    .ToList();

                // The counter is a long, so the values assigned to Cislo and their text copies
                // come from the same variable and stay equal.
                long cilovaRada = 2510717;

                foreach (var doklad in list)
                {
                    // The order produced by OrderBy decides which invoice gets which new number.
                    // Because the old Cislo order is kept, the old relative order of the invoices
                    // is preserved.
                    doklad.Cislo = cilovaRada;
                    doklad.VariabilniSymbol = cilovaRada.ToString();
                    doklad.EvidencniCisloDD = cilovaRada.ToString();

                    cilovaRada = cilovaRada + 1;
                }

                // All renumbered invoices go out in one Save call. When Save returns false, only
                // dp.Exception is logged and the user gets no dialog.
                if (!dp.Save(true))
                {
                    SupervisorCore.LogException(dp.Exception);
                }
            }
        }

        /// <summary>
        /// Goes through every DodaciList dated on or after a fixed cutoff date, ordered by Cislo.
        /// On each line that has a Pozadavek, the line's SkupinaDPH is replaced by the Pozadavek's
        /// group only when the line has DruhSazby Snizena and the Pozadavek has Zakladni. Every
        /// other combination is left as it is. index counts documents for the progress window, and
        /// one Save at the end writes everything.
        /// </summary>
        [GodFunction()]
        public static void OpravDLTalretix()
        {
            var index = 0;
            using (DatovyProstor dp = new DatovyProstor())
            {

                // Comparing Datum.Date drops the time part, so a document from late on the cutoff
                // day is still included.
                var list = dp.Query<DodaciList>().Where(x => x.Datum.Date >= new DateTime(2025, 6, 29)).OrderBy(x => x.Cislo).ToList();
                foreach (var x in list)
                {
                    index++;
                    foreach (var radek in x.PohybyProduktu)
                    {
                        var pozadavek = radek.Pozadavek;
                        if (pozadavek != null)
                        {
                            var dphPozadavek = pozadavek.SkupinaDPH;
                            // The change goes in one direction only, from Snizena on the line to
                            // Zakladni on the Pozadavek. A line already at Zakladni, or a
                            // Pozadavek with another rate kind, is skipped.
                            if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snizena && dphPozadavek.DruhSazby == DruhSazbyDPHEnum.Zakladni)
                            {
                                radek.SkupinaDPH = dphPozadavek;
                            }
                        }
                    }
                    // The wait window is refreshed once per document with the running count, not
                    // once per line.
                    SupervisorCore.ShowWaitWindow(index.ToString());
                }
                // The wait form is hidden before saving, so a failed Save shows nothing on screen
                // and is only logged.
                SupervisorCore.HideWaitForm();

                if (!dp.Save(true))
                {
                    SupervisorCore.LogException(dp.Exception);
                }
            }
        }

        /// <summary>
        /// Repairs FakturaVystavena records that have a negative CastkaOdpocetZalohy and a DUZP in
        /// one fixed year. After a confirmation, each qualifying invoice is unposted, its first
        /// advance deduction is flipped to the positive prescribed amount, and the invoice is
        /// posted again. The invoice is saved only when that reposting succeeds. Every invoice adds
        /// one line to a text log, which is written to a fixed file at the end.
        /// </summary>
        [GodFunction()]
        public static void OpravMinusoveOdpoctyZalohZalbeNo()
        {
            using (DatovyProstor dp = new DatovyProstor(datovaTrida: "FakturaVystavena"))
            {
                var list = dp.Query<FakturaVystavena>()
                             .Where(x => x.CastkaOdpocetZalohy < 0m && x.DUZP.Year == 2025)
                             .OrderBy(x => x.Cislo)
                             .ToList();

                int opraveno = 0, chyba = 0, index = 0;
                string log = "";

                int celkemFaktur = list.Count;
                // The dialog shows how many invoices were found. Only Cancel stops the run, and it
                // stops before anything has been changed, so any other result continues.
                if (SupervisorCore.ShowDialogMessage($"Bylo vybráno {celkemFaktur} faktur k opravě. Oprava může chvíli trvat, chcete pokračovat?", "",
                    SupervisorCore.AXDialogButtons.OKCancel) == SupervisorCore.AXDialogResultEnum.Cancel)
                    return;

                // This first message is replaced on the first pass of the loop by the per-invoice
                // counter.
                SupervisorCore.ShowWaitWindow($"Opravuji {celkemFaktur} faktur ZalbeNo s minusovými odpočty zálohy ...");

                foreach (var faktura in list)
                {
                    index++;
                    SupervisorCore.ShowWaitWindow($"Opravuji fakturu {index}/{celkemFaktur}");
                    // Only the first entry of OdpoctyZaloh is examined. Any further deductions on
                    // the same invoice are not looked at.
                    var odpocet = faktura.OdpoctyZaloh.FirstOrDefault();
                    var chybaUlozeni = false;
                    // An invoice is repaired only when its deduction is negative, exactly the
                    // negation of PolozkaSaldaZalohy.CastkaPredpis, and has no OdpocetDPH entries.
                    // For example, Castka -1000 with CastkaPredpis 1000 qualifies, while -500 with
                    // CastkaPredpis 1000 is logged as JINÝ PROBLÉM.
                    if (odpocet.Castka < 0 && odpocet.Castka == -odpocet.PolozkaSaldaZalohy.CastkaPredpis &&
                        !odpocet.OdpocetDPH.Any())
                    {
                        log += $"FV {faktura.Cislo} odpocet {odpocet.Castka:n2} -";
                        // The invoice is unposted before its amount changes, so that ZuctujDoklad
                        // afterwards posts the corrected amount. The order is unpost, change
                        // Castka, repost.
                        faktura.OductujDoklad();
                        // This sets the sign-flipped amount. In the example, -1000 becomes 1000,
                        // taken from CastkaPredpis.
                        odpocet.Castka = odpocet.PolozkaSaldaZalohy.CastkaPredpis;
                        string chybaUctovani = "";
                        // ZuctujDoklad reports success through its return value and fills in the
                        // error text through the ref argument. That text is appended to the log on
                        // failure.
                        if (faktura.ZuctujDoklad(ref chybaUctovani))
                        {
                            log += $" OPRAVENO";
                            // chybaUlozeni becomes true only on this success path, and it is the
                            // flag that allows the Save below.
                            chybaUlozeni = true;
                            opraveno++;
                        }
                        else
                        {
                            log += $" CHYBA ZÚČTOVÁNÍ{Environment.NewLine}  {chybaUctovani}";
                            // The original amount is restored and the invoice posted again, so a
                            // later save does not store it unposted with the changed amount.
                            odpocet.Castka = -odpocet.PolozkaSaldaZalohy.CastkaPredpis;
                            // The error from this second, restoring post goes into the log under
                            // the first error. The invoice is still counted only once in chyba.
                            string chybaObnovy = "";
                            if (!faktura.ZuctujDoklad(ref chybaObnovy))
                                log += $"{Environment.NewLine}  {chybaObnovy}";
                            chybaUlozeni = false;
                            chyba++;
                        }
                    }
                    else
                    {
                        log += $"FV {faktura.Cislo} odpocet {odpocet.Castka:n2} JINÝ PROBLÉM";
                        chyba++;
                    }

                    // Each successful invoice triggers its own Save on the shared DatovyProstor.
                    // Invoices that failed, or that were logged as JINÝ PROBLÉM, do not call Save.
                    if (chybaUlozeni)
                    {
                        if (dp.Save(true))
                        {
                            log += " ULOŽENO";
                        }
                        else
                        {
                            log += $"CHYBA ULOŽENÍ {dp.Exception}";
                        }
                    }

                    // Ends the log line of the current invoice, so the file has one entry per
                    // invoice whatever its outcome.
                    log += Environment.NewLine;
                }

                SupervisorCore.HideWaitForm();

                // File.WriteAllText overwrites any earlier log, and it throws if the target
                // directory does not exist.
                File.WriteAllText(@"C:\zrus\oprava_FV_ZalbeNo.txt", log);

                SupervisorCore.ShowDialogMessage("Protokol uložen do souboru C:\\zrus\\oprava_FV_ZalbeNo.txt");
            }
        }



        /// <summary>
        /// For every RadekZapujcky whose product code equals the interruption code, looks for a
        /// preceding row of the same Zapujcka that carries a Stroj and copies that Stroj. When no
        /// such row is found, Stroj is cleared. Each row is saved on its own through the session,
        /// so one failing row does not stop the others.
        /// </summary>
        [GodFunction()]
        public static void DoplneniStrojeUPreruseniZapujcky()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // The code comes from the settings. The literal "PRERUSENI" is used only when the
                // setting is null or empty.
                string kodPreruseni = SupervisorKlasikCore.Nastaveni.KodPreruseniZapujcky;
                if (string.IsNullOrEmpty(kodPreruseni))
                    kodPreruseni = "PRERUSENI";

                var list = session.Query<RadekZapujcky>()
                    .Where(x => x.Produkt.Kod == kodPreruseni)
                    .ToList();

                int celkem = list.Count;
                int opraveno = 0;

                foreach (var radek in list)
                {
                    try
                    {
                        // A source row must belong to the same Zapujcka, have another product
                        // code, have Poradi no greater than this row, have a trimmed Text1
                        // contained in this row's Text1, have the same Cena, and have a Stroj.
                        // Sorting by Poradi descending picks the closest preceding match. If rows
                        // with Poradi 2 and 4 both qualify for a row at Poradi 5, row 4 is used.
                        var sekvencniRadek = session.Query<RadekZapujcky>()
                            .Where(x => x.Zapujcka == radek.Zapujcka &&
                                        x.Produkt.Kod != kodPreruseni &&
                                        x.Poradi <= radek.Poradi &&
                                        radek.Text1.Contains(x.Text1.Trim()) &&
                                        x.Cena == radek.Cena &&
                                        x.Stroj != null)
                            .OrderByDescending(x => x.Poradi)
                            .FirstOrDefault();

                        if (sekvencniRadek != null)
                        {
                            opraveno++;
                            radek.Stroj = sekvencniRadek.Stroj;

                        }
                        else
                        {
                            // Clearing Stroj on a miss overwrites any Stroj the row had before, so
                            // a second run gives the same result as the first.
                            radek.Stroj = null;
                        }

                        // The row is saved right away, inside the try. An exception is logged and
                        // the loop moves to the next row.
                        radek.Save();
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                    }
                }

                // The count covers only rows that got a Stroj. Rows that were cleared are not
                // counted.
                SupervisorCore.ShowDialogMessage($"Doplněno {opraveno}");
            }
        }

        /// <summary>
        /// Does the same as the loan-row variant, but on RadekFakturyVystavene. Faktura takes the
        /// place of Zapujcka, CisloRadku the place of Poradi, and Text the place of Text1.
        /// </summary>
        [GodFunction()]
        public static void DoplneniStrojeUPreruseniNaFakture()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                string kodPreruseni = SupervisorKlasikCore.Nastaveni.KodPreruseniZapujcky;
                if (string.IsNullOrEmpty(kodPreruseni))
                    kodPreruseni = "PRERUSENI";

                var list = session.Query<RadekFakturyVystavene>()
                    .Where(x => x.Produkt.Kod == kodPreruseni)
                    .ToList();

                int celkem = list.Count;
                int opraveno = 0;

                foreach (var radek in list)
                {
                    try
                    {
                        // The closest preceding invoice line wins: it must have a matching Text,
                        // the same Cena and a Stroj, and the largest CisloRadku not above this
                        // row.
                        var sekvencniRadek = session.Query<RadekFakturyVystavene>()
                            .Where(x => x.Faktura == radek.Faktura &&
                                        x.Produkt.Kod != kodPreruseni &&
                                        x.CisloRadku <= radek.CisloRadku &&
                                        radek.Text.Contains(x.Text.Trim()) &&
                                        x.Cena == radek.Cena &&
                                        x.Stroj != null)
                            .OrderByDescending(x => x.CisloRadku)
                            .FirstOrDefault();

                        if (sekvencniRadek != null)
                        {
                            opraveno++;
                            radek.Stroj = sekvencniRadek.Stroj;
                        }
                        else
                        {
                            radek.Stroj = null;
                        }

                        // Each invoice line is saved on its own. A failure is logged and does not
                        // affect the other lines.
                        radek.Save();
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                    }
                }

                SupervisorCore.ShowDialogMessage($"Doplněno řádku faktur {opraveno}");
            }
        }

        /// <summary>
        /// Rebuilds all VyuctovaniRadkuZapujcky links. The table is emptied with raw SQL, then the
        /// DodaciList-based DokladZapujcky records are walked in date order. For the three return
        /// kinds, every delivery note line is matched to a loan row, first by product and serie and
        /// then by product alone, and a link is saved for each match. Unmatched lines and the final
        /// count go into a log that the finally block writes to the desktop.
        /// </summary>
        [GodFunction()]
        public static void DoplneniVazbyVyuctovaniZapujcky()
        {            
            using (Session session = SupervisorCore.GetSession())
            {
                string protokol = "";
                try
                {
                    //Smazani celé tabulky
                    session.ExecuteNonQuery("delete VyuctovaniRadkuZapujcky");
                    // The log is started here and only grows, so whatever has been collected is in
                    // the file even when an exception ends the run.
                    protokol = $"Vymazány všechny existující vazby VyuctovaniRadkuZapujcky{Environment.NewLine}";

                    //Dohledání dodacích listů z historie a zápůjček k opravení.
                    int pocetObracenoZapujcek = 0;
                    int pouziti = 0;
                    int doplneno = 0;
                    // Ordering by Doklad.Datum and then Oid makes the assignment chronological.
                    // This matters because pouziteRadkyCelkem carries used one-off rows from
                    // earlier documents into later ones.
                    var zapujcky = session.Query<DokladZapujcky>()
                           .Where(x => x.Doklad is DodaciList && x.DruhDokladu != DruhDokladuZapujckyEnum.VydejHistorie && x.DruhDokladu != DruhDokladuZapujckyEnum.PrijmyDenik && x.DruhDokladu != DruhDokladuZapujckyEnum.VypravaDoOpravy && x.DruhDokladu != DruhDokladuZapujckyEnum.VydejDenik)
                           .OrderBy(x => x.Doklad.Datum).ThenBy(x => x.Oid);

                    // Count runs the query once only for the progress total. The foreach below
                    // enumerates the query again.
                    int celkem = zapujcky.Count();

                    // Links are written in transactions of up to 1000 and committed batch by
                    // batch, so a failure rolls back only the current batch.
                    session.BeginTransaction();
                    // Holds the Oids of non-per-day loan rows that any document has already
                    // linked, so such a row is linked at most once in the whole run.
                    var pouziteRadkyCelkem = new HashSet<int>();
                    foreach (var zapujcka in zapujcky)
                    {
                        // Only VratkaPoskozeni, VratkaPojistovna and VratkaHistorie documents
                        // create links. Other kinds that passed the query are skipped and are not
                        // counted in the progress.
                        if (zapujcka.DruhDokladu == DruhDokladuZapujckyEnum.VratkaPoskozeni || zapujcka.DruhDokladu == DruhDokladuZapujckyEnum.VratkaPojistovna || zapujcka.DruhDokladu == DruhDokladuZapujckyEnum.VratkaHistorie)
                        {
                            var doklad = zapujcka.Doklad as DodaciList;
                            if (doklad != null)
                            {
                                // The matching date is KeDni when it is set, otherwise the
                                // document date, with the time part dropped. Candidate rows dated
                                // after it are excluded.
                                var datum = (zapujcka.KeDni ?? doklad.Datum).Date;
                                // Collects every loan row linked by this document, per-day rows
                                // included, so no two lines of one delivery note link to the same
                                // row.
                                var pouziteRadky = new List<int>();
                                foreach (var radek in doklad.PohybyProduktu)
                                {
                                    // When the loan has more rows of this product and serie than
                                    // the delivery note has lines, zero-amount loan rows are
                                    // skipped in both passes so that they do not take up a line.
                                    bool vynechatRadkySNulovouCastkou = JeViceRadkuZapujckyNezRadkuDLProProduktASerii(zapujcka.Zapujcka, doklad, radek);
                                    bool nasel = false;
                                    // shoda produktu a série
                                    foreach (var m in DejRadkyZapujckyProRekonstrukciVyuctovani(zapujcka.Zapujcka, pouziteRadky, pouziteRadkyCelkem, datum, doklad, radek))
                                    {
                                        // The candidates come from the overload without a closed
                                        // per-day set, so they are ordered with one-off rows first
                                        // and the most recent date first.
                                        if (m.Produkt == radek.Produkt && m.Serie == radek.Serie)
                                        {
                                            if (vynechatRadkySNulovouCastkou && m.Castka == 0)
                                                continue;

                                            var vazba = new VyuctovaniRadkuZapujcky(m.Session)
                                            {
                                                RadekZapujcky = m,
                                                RadekDL = radek,
                                                DruhDokladu = zapujcka.DruhDokladu,
                                                DoData = doklad.Datum
                                            };
                                            vazba.Save();
                                            pouziti++;
                                            doplneno++;
                                            // After every 1000th link the open transaction is
                                            // committed and a new one begins, and the batch
                                            // counter resets.
                                            if (pouziti >= 1000)
                                            {
                                                session.CommitTransaction();
                                                session.BeginTransaction();
                                                pouziti = 0;
                                            }
                                            nasel = true;
                                            pouziteRadky.Add(m.Oid);
                                            // A per-day row leaves the loop before reaching
                                            // pouziteRadkyCelkem, so later documents can still
                                            // link it. A one-off row is recorded there before the
                                            // break.
                                            if (m.JeUctovaniZaDny)
                                                break;
                                            pouziteRadkyCelkem.Add(m.Oid);
                                            break;
                                        }
                                    }
                                    // shoda pouze produktu
                                    if (!nasel)
                                    {
                                        foreach (var m in DejRadkyZapujckyProRekonstrukciVyuctovani(zapujcka.Zapujcka, pouziteRadky, pouziteRadkyCelkem, datum, doklad, radek))
                                        {
                                            if (m.Produkt == radek.Produkt)
                                            {
                                                if (vynechatRadkySNulovouCastkou && m.Castka == 0)
                                                    continue;

                                                var vazba = new VyuctovaniRadkuZapujcky(m.Session)
                                                {
                                                    RadekZapujcky = m,
                                                    RadekDL = radek,
                                                    DruhDokladu = zapujcka.DruhDokladu,
                                                    DoData = doklad.Datum
                                                };
                                                vazba.Save();
                                                pouziti++;
                                                doplneno++;
                                                if (pouziti >= 1000)
                                                {
                                                    session.CommitTransaction();
                                                    session.BeginTransaction();
                                                    pouziti = 0;
                                                }
                                                nasel = true;
                                                pouziteRadky.Add(m.Oid);
                                                if (m.JeUctovaniZaDny)
                                                    break;
                                                pouziteRadkyCelkem.Add(m.Oid);
                                                break;
                                            }
                                        }
                                    }
                                    // A line with no loan row gets a log entry with the loan
                                    // number, its state, and the line's ThisString, Text1 and
                                    // Text2.
                                    if (!nasel)
                                    {
                                        protokol += $"Zápůjčka {zapujcka.Zapujcka.Cislo} {zapujcka.Zapujcka?.StavZapujcky}";
                                        protokol += $"DL {radek.ThisString} {radek.Text1} {radek.Text2}{Environment.NewLine}{Environment.NewLine}";
                                    }
                                }
                            }
                            pocetObracenoZapujcek++;
                            SupervisorCore.ShowWaitWindow($"{pocetObracenoZapujcek}/{celkem}");
                        }
                    }
                    // Commits the last batch, which holds fewer than 1000 links.
                    if (session.InTransaction)
                        session.CommitTransaction();

                    protokol += $"Doplneno vazeb: {doplneno}{Environment.NewLine}";
                }
                catch (Exception ex)
                {
                    // Only the open batch is rolled back. Batches committed earlier stay in the
                    // database.
                    if (session.InTransaction)
                        session.RollbackTransaction();

                    SupervisorCore.ShowDialogMessage(ex.Message, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                    SupervisorCore.LogException(ex);
                    protokol += ex.Message;
                }
                finally
                {
                    // The file is written in the finally block, so it appears after both success
                    // and failure and replaces any earlier file of the same name.
                    File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Protokol doplneni vazeb zapujcky.txt"), protokol);
                }
            }
        }

        /// <summary>
        /// Doplní chybějící nevyúčtovanou část zápůjček k jednomu dodacímu listu.
        /// Cílový doklad je dodací list s OID 10560
        /// </summary>
        [GodFunction()]
        public static void DoplnNevyuctovaneRadkyZapujcekNaDL10560()
        {
            // Appends to the delivery note with Oid 10560 one PohybProduktu per RadekZapujcky that
            // was returned before datumDo, has one of the product MS codes in the query, has no
            // link to a delivery note line, and belongs to a loan in state ZbozJeVepujceno with
            // the Rada given in the query. Each new line gets a VratkaHistorie link to its loan
            // row. The work runs in one DatovyProstor: a count dialog, one Save, then a check read
            // back from the saved objects.
            var datumDo = new DateTime(2026, 8, 1);

            using (var dp = new DatovyProstor<DodaciList>())
            {
                try
                {
                    // When the key does not exist, the method stops with an error dialog before
                    // anything is queried or changed.
                    var cilovyDL = dp.GetObjectByKey<DodaciList>(10560);
                    if (cilovyDL == null)
                    {
                        SupervisorCore.ShowDialogMessage($"Dodací list s OID {10560} nebyl nalezen. Oprava nebyla provedena.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                        return;
                    }


                    // Vstupními daty jsou řádky zápůjček, které byly do uvedeného data vráceny
                    // a pro které dosud neexistuje žádná vazba na řádek dodacího listu.
                    var radkyZapujcek = dp.Query<RadekZapujcky>()
                        .Where(x => x.Produkt != null
                            && x.Produkt.MS != null
                            && (x.Produkt.MS.Kod == "1" || x.Produkt.MS.Kod == "8")
                            && x.DatumVratky != null
                            && x.DatumVratky < datumDo
                            && !x.RadkyVyuctovani.Any(y => y.RadekDL != null)
                            && x.Zapujcka != null
                            && x.Zapujcka.StavZapujcky == StavZapujckyEnum.ZbozJeVepujceno
                            && x.Zapujcka.Rada != null
                            && x.Zapujcka.Rada.Rada == "VPU")
                        .OrderBy(x => x.Zapujcka.Oid)
                        .ThenBy(x => x.Poradi)
                        .ThenBy(x => x.Oid)
                        .ToList();

                    // The billing data of each row comes from its RadekZapujckyValidace. If that
                    // data yields CastkaVynos 0 but the stored Castka is not 0, the stored amount
                    // is used. For example, computed 0 and stored 350 gives 350 with
                    // PouzitUlozenouCastku true, while computed 120 gives 120 whatever is stored.
                    // Rows whose final amount is 0 are dropped.
                    var pohybyKeVytvoreni = radkyZapujcek
                        .Select(x =>
                        {
                            var validace = x.DejValidace<RadekZapujckyValidace>();
                            if (validace == null)
                                throw new InvalidOperationException($"Pro řádek zápůjčky OID {x.Oid} nebyla nalezena validace.");
                            var udajeVyuctovani = validace.nastavUdajeVyuctovani(
                                x,
                                null,
                                null
                            );
                            var pouzitUlozenouCastku = udajeVyuctovani.CastkaVynos == 0 &&
                                                       x.Castka != 0;

                            var vyslednaCastka = pouzitUlozenouCastku
                                ? x.Castka
                                : udajeVyuctovani.CastkaVynos;

                            return new
                            {
                                Radek = x,
                                UdajeVyuctovani = udajeVyuctovani,
                                PouzitUlozenouCastku = pouzitUlozenouCastku,
                                VyslednaCastka = vyslednaCastka
                            };
                        })
                        .Where(x => x.VyslednaCastka != 0)
                        .ToList();

                    var celkemRadkuZapujcek = radkyZapujcek.Count;
                    var celkemPohybuKVytvoreni = pohybyKeVytvoreni.Count;
                    var pocetPuvodnichPohybu = cilovyDL.PohybyProduktu.Count;
                    // Counts the rows that will use the stored Castka instead of the computed
                    // CastkaVynos. This figure is shown separately in the dialog.
                    var pocetPouzitychPredvypocitanychCastek = pohybyKeVytvoreni.Count(x => x.PouzitUlozenouCastku);

                    var result = SupervisorCore.ShowDialogMessage(
                        $"Nalezeno řádků zápůjček: {celkemRadkuZapujcek}.{Environment.NewLine}" +
                        $"Pohybů určených k vytvoření po vynechání nulových řádků: {celkemPohybuKVytvoreni}.{Environment.NewLine}" +
                        $"Z toho pohybů vytvořených z uložené částky historického řádku: {pocetPouzitychPredvypocitanychCastek}.{Environment.NewLine}" +
                        $"Na cílovém DL bude zachováno původních pohybů: {pocetPuvodnichPohybu}.{Environment.NewLine}{Environment.NewLine}" +
                        "Pokračovat a uložit změny?",
                        "",
                        SupervisorCore.AXDialogButtons.OKCancel,
                        SupervisorCore.AXDialogIcons.Question
                    );

                    // Cancel discards the DatovyProstor with Prerusit(false) before any line has
                    // been added.
                    if (result == SupervisorCore.AXDialogResultEnum.Cancel)
                    {
                        dp.Prerusit(false);
                        return;
                    }
                    // With nothing left to create, the method only reports the count of existing
                    // lines and returns.
                    if (pohybyKeVytvoreni.Count == 0)
                    {
                        SupervisorCore.ShowDialogMessage($"Nebyl vytvořen žádný pohyb. Zachováno původních pohybů: {pocetPuvodnichPohybu}.");
                        return;
                    }

                    // New lines are numbered on from the highest existing CisloRadku.
                    // DefaultIfEmpty(0) lets an empty delivery note start at 1. If the highest
                    // number is 12, new lines get 13, 14 and so on.
                    int cisloRadkuDL = cilovyDL.PohybyProduktu.Select(x => x.CisloRadku).DefaultIfEmpty(0).Max();

                    // The Oids are taken before the save so that the check afterwards can confirm
                    // the original lines are still on the delivery note.
                    var idPuvodnichPohybuCilovehoDL = cilovyDL.PohybyProduktu
                        .Select(x => x.Oid)
                        .ToArray();

                    var vazbyKVytvoreni = new List<Tuple<RadekZapujcky, PohybProduktu>>();

                    foreach (var p in pohybyKeVytvoreni)
                    {
                        var radekZapujcky = p.Radek;
                        var udajeVyuctovani = p.UdajeVyuctovani;

                        var pohyb = new PohybProduktu(dp);
                        // The line is attached to the delivery note first, and its fields are
                        // filled in afterwards.
                        cilovyDL.PohybyProduktu.Add(pohyb);

                        pohyb.CisloRadku = ++cisloRadkuDL;
                        pohyb.Produkt = radekZapujcky.Produkt;
                        pohyb.Serie = radekZapujcky.Serie;
                        pohyb.Text1 = radekZapujcky.Text1;
                        pohyb.Poznamka = radekZapujcky.Poznamka;

                        // The stored-amount path copies only the row's Castka and the computed
                        // Text2. Quantity, price and unit are not set.
                        if (p.PouzitUlozenouCastku)
                        {
                            // Použije se uložená částka historického řádku zápůjčky.
                            pohyb.CastkaVynos = radekZapujcky.Castka;
                            pohyb.Text2 = udajeVyuctovani.Text2;
                        }
                        else
                        {
                            var jednotkaProduktu = radekZapujcky.Produkt.Jednotka;
                            // For products whose unit Typ is Doba, Text2 is built from Zapujceno,
                            // DnyZapujcky and Cena, with one decimal for the first two and two for
                            // the price, formatted in the current culture. CastkaVynos is taken
                            // from the computed data.
                            if (jednotkaProduktu != null && jednotkaProduktu.Typ == Jednotka.TypJednotkyEnum.Doba)
                            {
                                pohyb.Text2 = $"{radekZapujcky.Zapujceno:f1} % x {radekZapujcky.DnyZapujcky:f1} dny x {radekZapujcky.Cena:f2}";
                                pohyb.CastkaVynos = udajeVyuctovani.CastkaVynos;
                            }
                            else
                            {
                                // For other units the computed quantity, price, discount and unit
                                // are copied. CastkaVynos is assigned here only when both Cislo
                                // and Cena are zero.
                                pohyb.Jednotka = udajeVyuctovani.Jednotka;
                                pohyb.Mnozstvi = udajeVyuctovani.Cislo;
                                pohyb.CenaVynos = udajeVyuctovani.Cena;
                                pohyb.Sleva = udajeVyuctovani.Sleva;
                                pohyb.Text2 = udajeVyuctovani.Text2;

                                // Při nulovém množství i ceně se přebírá přímo vypočtená částka.
                                if (udajeVyuctovani.Cislo == 0 && udajeVyuctovani.Cena == 0m)
                                    pohyb.CastkaVynos = udajeVyuctovani.CastkaVynos;
                            }
                        }

                        // A row with JeProdej becomes a stock movement from the row's Sklad. Every
                        // other row is marked NeskladovyPohyb with no Sklad.
                        if (radekZapujcky.JeProdej)
                        {
                            pohyb.Sklad = radekZapujcky.Sklad;
                            pohyb.NeskladovyPohyb = false;
                        }
                        else
                        {
                            pohyb.Sklad = null;
                            pohyb.NeskladovyPohyb = true;
                        }

                        // RadekDL is not set in the initializer. The line is tied through
                        // pohyb.RadkyVyuctovani below, and the check after saving reads it back
                        // through RadekDL.
                        var vyuctovani = new VyuctovaniRadkuZapujcky(dp)
                        {
                            RadekZapujcky = radekZapujcky,
                            DruhDokladu = DruhDokladuZapujckyEnum.VratkaHistorie,
                            OdData = radekZapujcky.DatumZapujcky,
                            DoData = cilovyDL.Datum
                        };

                        pohyb.RadkyVyuctovani.Add(vyuctovani);
                        // Each pair of loan row and new line is kept for the check after saving.
                        vazbyKVytvoreni.Add(Tuple.Create(radekZapujcky, pohyb));
                    }

                    // Everything is written in this single Save. On failure the message shows
                    // dp.Exception, or the validation errors when there is no exception.
                    if (!dp.Save(true))
                    {
                        var chyba = dp.Exception?.Message ?? dp.GetValidationErrors();
                        SupervisorCore.ShowDialogMessage("Opravu se nepodařilo uložit. Nebyla uložena žádná část změn." + Environment.NewLine + chyba,
                            "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                        return;
                    }

                    // Confirms that every line that existed before the change is still among the
                    // delivery note's PohybyProduktu after the save.
                    var zachovanePuvodniPohyby = idPuvodnichPohybuCilovehoDL.All(oid =>
                        cilovyDL.PohybyProduktu.Any(x => x.Oid == oid));

                    // For each pair, the loan row must now have a link whose RadekDL is exactly
                    // the new line, and that line's Doklad must have Oid 10560.
                    var vsechnyNoveVazby = vazbyKVytvoreni.All(x =>
                        x.Item1.RadkyVyuctovani.Any(y => y.RadekDL == x.Item2 && y.RadekDL.Doklad != null && y.RadekDL.Doklad.Oid == 10560));

                    // A failed check throws into the catch block below, which calls
                    // Prerusit(false), logs the exception and shows the message.
                    if (!zachovanePuvodniPohyby || !vsechnyNoveVazby)
                        throw new InvalidOperationException("Kontrola po uložení selhala: původní pohyby nebo vazby nových řádků neodpovídají cílovému DL 10560.");

                    SupervisorCore.ShowDialogMessage($"Oprava byla úspěšně uložena.{Environment.NewLine}" +
                                                     $"Vytvořeno pohybů: {vazbyKVytvoreni.Count}.{Environment.NewLine}" +
                                                     $"Zachováno původních pohybů: {pocetPuvodnichPohybu}.");
                }
                catch (Exception ex)
                {
                    dp.Prerusit(false);
                    SupervisorCore.LogException(ex);
                    SupervisorCore.ShowDialogMessage("Oprava nebyla dokončena: " + ex.Message,
                        "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                }

            }

        }



        /// <summary>
        /// Doplní chybějící vazby mezi jednotlivými řádky zápůjček a dodacích listů.
        /// </summary>
        [GodFunction()]
        public static void DoplneniVazbyVyuctovaniZapujcky2()
        {
            // Opens a session, runs the rebuild on it, and disposes of it when the rebuild
            // returns.
            using (Session session = SupervisorCore.GetSession())
            {
                DoplneniVazbyVyuctovaniZapujcky2(session);
            }
        }

        /// <summary>
        /// Rebuilds all VyuctovaniRadkuZapujcky links like DoplneniVazbyVyuctovaniZapujcky, with
        /// three differences. Only loans in state ZbozJeVepujceno or VyuctovanoZakaznikovi are
        /// processed. The matching date is always the document date. The matching is delegated to
        /// DoplnVazbuVyuctovaniZapujcky, which also tracks per-day rows that have been closed.
        /// Batching, logging and the desktop log file work the same way as in the first variant.
        /// </summary>
        public static void DoplneniVazbyVyuctovaniZapujcky2(Session session)
        {
            string protokol = "";
            var nevyuctovaneVYP = false;
            try
            {
                //Smazani celé tabulky
                session.ExecuteNonQuery("delete VyuctovaniRadkuZapujcky");
                protokol = $"Vymazány všechny existující vazby VyuctovaniRadkuZapujcky{Environment.NewLine}";

                //Dohledání dodacích listů z historie a zápůjček k opravení.
                int pocetObracenoZapujcek = 0;
                int pouziti = 0;
                int doplneno = 0;
                IQueryable<DokladZapujcky> zapujcky = session.Query<DokladZapujcky>()
                       .Where(x => x.Doklad is DodaciList && x.DruhDokladu != DruhDokladuZapujckyEnum.VydejHistorie && x.DruhDokladu != DruhDokladuZapujckyEnum.PrijmyDenik && x.DruhDokladu != DruhDokladuZapujckyEnum.VypravaDoOpravy && x.DruhDokladu != DruhDokladuZapujckyEnum.VydejDenik);

                // nevyuctovaneVYP is a local set to false, so the state filter and its note in the
                // log are applied on every run.
                if (!nevyuctovaneVYP)
                {
                    zapujcky = zapujcky.Where(x => x.Zapujcka.StavZapujcky == StavZapujckyEnum.ZbozJeVepujceno || x.Zapujcka.StavZapujcky == StavZapujckyEnum.VyuctovanoZakaznikovi);
                    protokol += $"Doplění pouze pro nevyúčtované{Environment.NewLine}";
                }

                // Ordering by document date and then Oid keeps the shared used and closed sets
                // chronological across documents.
                var zapujcky2 = zapujcky.OrderBy(x => x.Doklad.Datum).ThenBy(x => x.Oid);

                

                int celkem = zapujcky2.Count();

                // Like the first variant, this starts the first batch. Batches are committed after
                // every 1000 links and at the end.
                session.BeginTransaction();
                // Passed down as pouziteJednorazoveRadkyCelkem: the Oids of non-per-day rows
                // already linked by any document in this run.
                var pouziteRadkyCelkem = new HashSet<int>();
                // Oids of per-day rows that were returned on or before the date of a document they
                // were linked to. Such rows are no longer offered to later documents.
                var uzavreneDenniRadkyCelkem = new HashSet<int>();
                foreach (var zapujcka in zapujcky2)
                {
                    if (JeDokladRekonstrukceVyuctovaniZapujcky(zapujcka))
                    {
                        var doklad = zapujcka.Doklad as DodaciList;
                        if (doklad != null)
                        {
                            // Unlike the first variant, KeDni is ignored, and the document date
                            // without its time is the matching date.
                            var datum = doklad.Datum.Date;
                            var pouziteRadky = new List<int>();
                            foreach (var pohyb in doklad.PohybyProduktu)
                            {
                                // Creates at most one link for this line and reports whether it
                                // found a loan row.
                                bool nasel = DoplnVazbuVyuctovaniZapujcky(
                                    zapujcka,
                                    doklad,
                                    pohyb,
                                    pouziteRadky,
                                    pouziteRadkyCelkem,
                                    uzavreneDenniRadkyCelkem,
                                    datum);

                                // Only lines that got a link count towards doplneno and towards
                                // the 1000-link batch limit.
                                if (nasel)
                                {
                                    doplneno++;
                                    pouziti++;

                                    if (pouziti >= 1000)
                                    {
                                        session.CommitTransaction();
                                        session.BeginTransaction();
                                        pouziti = 0;
                                    }
                                }
                                else
                                {
                                    // An unmatched line is logged in the same form as in the first
                                    // variant.
                                    protokol += $"Zápůjčka {zapujcka.Zapujcka.Cislo} {zapujcka.Zapujcka?.StavZapujcky}";
                                    protokol += $"DL {pohyb.ThisString} {pohyb.Text1} {pohyb.Text2}{Environment.NewLine}{Environment.NewLine}";
                                }
                            }
                        }
                        pocetObracenoZapujcek++;
                        SupervisorCore.ShowWaitWindow($"{pocetObracenoZapujcek}/{celkem}");
                    }
                }
                if (session.InTransaction)
                    session.CommitTransaction();

                protokol += $"Doplneno vazeb: {doplneno}{Environment.NewLine}";
            }
            catch (Exception ex)
            {
                if (session.InTransaction)
                    session.RollbackTransaction();

                SupervisorCore.ShowDialogMessage(ex.Message, "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                SupervisorCore.LogException(ex);
                protokol += ex.Message;
            }
            finally
            {
                // The log file is written even when the catch block ran, and it replaces any
                // earlier file with the same name.
                File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Protokol doplneni vazeb zapujcky.txt"), protokol);
            }
        }

        private static bool JeDokladRekonstrukceVyuctovaniZapujcky(DokladZapujcky doklad)
        {
            // Selects the same three return kinds that DoplneniVazbyVyuctovaniZapujcky tests
            // inline, and also requires the document to be a DodaciList.
            return doklad.Doklad is DodaciList &&
                   (doklad.DruhDokladu == DruhDokladuZapujckyEnum.VratkaPoskozeni ||
                    doklad.DruhDokladu == DruhDokladuZapujckyEnum.VratkaPojistovna ||
                    doklad.DruhDokladu == DruhDokladuZapujckyEnum.VratkaHistorie);
        }

        private static bool DoplnVazbuVyuctovaniZapujcky(
            DokladZapujcky doklad,
            DodaciList dl,
            PohybProduktu pohyb,
            List<int> pouziteRadky,
            HashSet<int> pouziteJednorazoveRadkyCelkem,
            HashSet<int> uzavreneDenniRadkyCelkem,
            DateTime datumVyuctovani)
        {
            // Computed once and used in both passes: when the loan has more rows of this product
            // and serie than the delivery note has lines, zero-amount rows cannot be chosen.
            bool vynechatRadkySNulovouCastkou = JeViceRadkuZapujckyNezRadkuDLProProduktASerii(doklad.Zapujcka, dl, pohyb);
            // The first pass takes the first ordered candidate that matches both Produkt and
            // Serie. Because the closed set is passed, one-off rows come before per-day rows.
            var radekZapujcky = DejRadkyZapujckyProRekonstrukciVyuctovani(
                doklad.Zapujcka,
                pouziteRadky,
                pouziteJednorazoveRadkyCelkem,
                uzavreneDenniRadkyCelkem,
                datumVyuctovani,
                dl,
                pohyb)
                .FirstOrDefault(x => x.Produkt == pohyb.Produkt
                                     && x.Serie == pohyb.Serie
                                     && (!vynechatRadkySNulovouCastkou || x.Castka != 0));

            if (radekZapujcky == null)
            {
                // The fallback pass asks for Produkt only. It runs only when the first pass found
                // nothing, and it keeps the zero-amount rule.
                radekZapujcky = DejRadkyZapujckyProRekonstrukciVyuctovani(
                    doklad.Zapujcka,
                    pouziteRadky,
                    pouziteJednorazoveRadkyCelkem,
                    uzavreneDenniRadkyCelkem,
                    datumVyuctovani,
                    dl,
                    pohyb)
                    .FirstOrDefault(x => x.Produkt == pohyb.Produkt
                                         && (!vynechatRadkySNulovouCastkou || x.Castka != 0));
            }

            if (radekZapujcky == null)
                return false;

            // The link is created in the loan row's own session, with the document kind and the
            // delivery note date as DoData.
            var vazba = new VyuctovaniRadkuZapujcky(radekZapujcky.Session)
            {
                RadekZapujcky = radekZapujcky,
                RadekDL = pohyb,
                DruhDokladu = doklad.DruhDokladu,
                DoData = dl.Datum
            };
            vazba.Save();

            // Every linked row goes into the per-document list, per-day rows included, so the next
            // line of the same delivery note cannot take it.
            pouziteRadky.Add(radekZapujcky.Oid);
            // Marking here decides whether later documents can still use the row. One-off rows are
            // used up, while per-day rows are used up only once they are returned by the matching
            // date.
            OznacPouzityRadekProRekonstrukciVyuctovani(radekZapujcky, datumVyuctovani, pouziteJednorazoveRadkyCelkem, uzavreneDenniRadkyCelkem);

            return true;
        }

        private static bool JeViceRadkuZapujckyNezRadkuDLProProduktASerii(Zapujcka zapujcka, DodaciList dl, PohybProduktu pohyb)
        {
            // For example, three loan rows of product P and serie S against two delivery note
            // lines of P and S give true. Zero-amount rows are then held back so that the non-zero
            // rows fill the two lines.
            int radkyZapujckyProSerii = zapujcka.Radky
                .Count(x => x.Produkt == pohyb.Produkt && x.Serie == pohyb.Serie);

            int pohybyDLProSerii = dl.PohybyProduktu
                .Count(x => x.Produkt == pohyb.Produkt && x.Serie == pohyb.Serie);

            return radkyZapujckyProSerii > pohybyDLProSerii;
        }

        private static IEnumerable<RadekZapujcky> DejRadkyZapujckyProRekonstrukciVyuctovani(
            Zapujcka zapujcka,
            List<int> pouziteRadky,
            HashSet<int> pouziteJednorazoveRadkyCelkem,
            DateTime datumVyuctovani,
            DodaciList dl,
            PohybProduktu pohyb)
        {
            // Passing null for the closed per-day set selects the older ordering in the main
            // overload and turns off the closed-row check.
            return DejRadkyZapujckyProRekonstrukciVyuctovani(
                zapujcka,
                pouziteRadky,
                pouziteJednorazoveRadkyCelkem,
                null,
                datumVyuctovani,
                dl,
                pohyb);
        }

        private static IEnumerable<RadekZapujcky> DejRadkyZapujckyProRekonstrukciVyuctovani(
            Zapujcka zapujcka,
            List<int> pouziteRadky,
            HashSet<int> pouziteJednorazoveRadkyCelkem,
            HashSet<int> uzavreneDenniRadkyCelkem,
            DateTime datumVyuctovani,
            DodaciList dl,
            PohybProduktu pohyb)
        {
            // First keeps only the rows that LzePouzitRadekProRekonstrukciVyuctovani accepts. It
            // then orders them, and when the delivery note has several lines of the same product,
            // it may move one row with a matching amount to the front.
            var kandidatniRadky = zapujcka.Radky
                .Where(x => LzePouzitRadekProRekonstrukciVyuctovani(x, pouziteRadky, pouziteJednorazoveRadkyCelkem, uzavreneDenniRadkyCelkem, datumVyuctovani))
                .ToList();

            // Nedenní řádky mají přednost před denními.
            // Mezi denními řádky jsou první ty, které jsou k datu DL již vráceny.
            var kandidatniRadkyPreferovaneDleDni = uzavreneDenniRadkyCelkem == null
                ? kandidatniRadky
                    .OrderBy(x => x.JeUctovaniZaDny ? 1 : 0)
                    .ThenByDescending(x => x.JeUctovaniZaDny ? x.DatumZapujckyVypocteny : x.DatumVratky)
                    .ThenByDescending(x => x.Oid)
                    .ToList()
                : kandidatniRadky
                    .Where(x => !x.JeUctovaniZaDny)
                    .OrderByDescending(x => x.DatumVratky)
                    .ThenByDescending(x => x.Oid)
                    .Concat(kandidatniRadky
                        .Where(x => x.JeUctovaniZaDny)
                        .OrderBy(x => x.DatumVratky.HasValue && x.DatumVratky.Value.Date <= datumVyuctovani.Date ? 0 : 1)
                        .ThenBy(x => x.DatumVratky ?? DateTime.MaxValue)
                        .ThenByDescending(x => x.DatumZapujckyVypocteny)
                        .ThenByDescending(x => x.Oid))
                    .ToList();

            // Counts the lines of this product on the delivery note. The amount-based preference
            // below is worked out only when there are at least two.
            int pocetPohybuStejnehoProduktu = dl.PohybyProduktu.Count(x => x.Produkt == pohyb.Produkt);

            // Při nejvýše jednom pohybu daného produktu na DL není třeba kandidáty dále řadit.
            if (pocetPohybuStejnehoProduktu <= 1)
                return kandidatniRadkyPreferovaneDleDni;

            bool vynechatRadkySNulovouCastkou = JeViceRadkuZapujckyNezRadkuDLProProduktASerii(zapujcka, dl, pohyb);

            // These are the candidates the amount preference can apply to: same product, non-zero
            // if the zero rule is on, non-per-day, billed by quantity, and with a return date.
            var denikyProStejnyProdukt = kandidatniRadkyPreferovaneDleDni
                .Where(x => x.Produkt == pohyb.Produkt
                    && (!vynechatRadkySNulovouCastkou || x.Castka != 0)
                    && !x.JeUctovaniZaDny
                    && x.JeUctovaniDleMnozstvi
                    && x.DatumVratky.HasValue)
                .ToList();

            // Shoda série jen zpřesňuje kandidáty. Pokud neodpovídá žádný řádek, zachová se původní seznam.
            var denikyProStejnouSerii = denikyProStejnyProdukt
                .Where(x => x.Serie == pohyb.Serie)
                .ToList();

            // The serie filter is used only when at least one row matches. Otherwise the
            // product-level list stays, so a serie mismatch never empties the candidates.
            if (denikyProStejnouSerii.Any())
                denikyProStejnyProdukt = denikyProStejnouSerii;

            // The first of these rows, in the preferred order, decides which calendar month is
            // examined.
            var prvniDenik = denikyProStejnyProdukt.FirstOrDefault();

            // Je-li v měsíci vratky prvního kandidáta více takových řádků, upřednostní se řádek se shodnou částkou.
            if (prvniDenik == null || !prvniDenik.DatumVratky.HasValue)
                return kandidatniRadkyPreferovaneDleDni;

            // The year and the month are compared together, so the same month in different years
            // does not match.
            int rokVratky = prvniDenik.DatumVratky.Value.Year;
            int mesicVratky = prvniDenik.DatumVratky.Value.Month;

            var stejneDenikyNaVratceVMesici = denikyProStejnyProdukt
                .Where(x => x.DatumVratky.Value.Year == rokVratky && x.DatumVratky.Value.Month == mesicVratky)
                .ToList();

            // With only one such row in that month there is no choice to make, and the order stays
            // as it is.
            if (stejneDenikyNaVratceVMesici.Count <= 1)
                return kandidatniRadkyPreferovaneDleDni;

            // Needs exact equality between the row's Castka and the line's CastkaVynos. The first
            // equal row in the preferred order wins.
            var shodnyRadek = stejneDenikyNaVratceVMesici
                .FirstOrDefault(x => x.Castka == pohyb.CastkaVynos);

            // OrderByDescending on the bool puts the single matching row first, and the stable
            // sort keeps the rest in their order. [X, Y, Z] with Z matching becomes [Z, X, Y].
            return shodnyRadek != null
                ? kandidatniRadkyPreferovaneDleDni.OrderByDescending(x => x == shodnyRadek)
                : kandidatniRadkyPreferovaneDleDni;
        }

        private static bool LzePouzitRadekProRekonstrukciVyuctovani(
            RadekZapujcky radek,
            List<int> pouziteRadky,
            HashSet<int> pouziteJednorazoveRadkyCelkem,
            DateTime datumVyuctovani)
        {
            // Delegates with a null closed set, so per-day rows are not checked against closed
            // rows.
            return LzePouzitRadekProRekonstrukciVyuctovani(radek, pouziteRadky, pouziteJednorazoveRadkyCelkem, null, datumVyuctovani);
        }

        private static bool LzePouzitRadekProRekonstrukciVyuctovani(
            RadekZapujcky radek,
            List<int> pouziteRadky,
            HashSet<int> pouziteJednorazoveRadkyCelkem,
            HashSet<int> uzavreneDenniRadkyCelkem,
            DateTime datumVyuctovani)
        {
            // A row already linked by this delivery note is never offered again, whatever its
            // billing kind.
            if (pouziteRadky.Contains(radek.Oid))
                return false;

            if (!radek.JeUctovaniZaDny)
            {
                // Nedenní řádky se vyúčtovávají nejvýše jednorázově.
                // Pokud už k řádku existuje vazba, další doklad nesmí vzít stejný řádek znovu.
                if (pouziteJednorazoveRadkyCelkem.Contains(radek.Oid))
                    return false;

                // Rejects a one-off row that already has a link which is not deleted, even when
                // this run has not marked it in the shared set.
                if (RadekMaJednorazoveVyuctovaniProRekonstrukci(radek))
                    return false;
            }

            if (radek.JeUctovaniZaDny)
            {
                // The closed-set check is skipped when the set is null, as it is in the older
                // overloads.
                if (uzavreneDenniRadkyCelkem != null && uzavreneDenniRadkyCelkem.Contains(radek.Oid))
                    return false;

                // A per-day row needs a computed loan date, and that date must not be later than
                // the matching date. The time part is ignored in the comparison.
                if (!radek.DatumZapujckyVypocteny.HasValue)
                    return false;

                // Denní řádek zapůjčený až po datu DL nelze použít.
                if (radek.DatumZapujckyVypocteny.Value.Date > datumVyuctovani.Date)
                    return false;
            }
            else
            {
                // A one-off row needs a return date on or before the matching date. A row with no
                // return date is never a candidate.
                if (!radek.DatumVratky.HasValue)
                    return false;

                // Nedenní řádek vrácený až po datu DL nelze použít.
                if (radek.DatumVratky.Value.Date > datumVyuctovani.Date)
                    return false;
            }

            // A row reaches this point only after passing the checks for its own billing kind.
            return true;
        }

        /// <summary>
        /// A one-off row is always added to the shared used set. A per-day row is added to the
        /// closed set only when its DatumVratky falls on or before the matching date. For example,
        /// a row returned on day 5 that is linked to a document of day 10 is closed. The same row
        /// linked to a document of day 3 stays open.
        /// </summary>
        private static void OznacPouzityRadekProRekonstrukciVyuctovani(
            RadekZapujcky radek,
            DateTime datumVyuctovani,
            HashSet<int> pouziteJednorazoveRadkyCelkem,
            HashSet<int> uzavreneDenniRadkyCelkem)
        {
            if (!radek.JeUctovaniZaDny)
            {
                pouziteJednorazoveRadkyCelkem.Add(radek.Oid);
                return;
            }

            // Denní řádek zůstává k dispozici dalším DL, dokud není k datu DL vrácen.
            // Po uzavření se už nesmí přiřazovat dalším dokladům.
            if (radek.DatumVratky.HasValue && radek.DatumVratky.Value.Date <= datumVyuctovani.Date)
                uzavreneDenniRadkyCelkem.Add(radek.Oid);
        }

        private static bool RadekMaJednorazoveVyuctovaniProRekonstrukci(RadekZapujcky radek)
        {
            // Per-day rows are never treated as already billed by this check. Only one-off rows
            // are looked up.
            if (radek.JeUctovaniZaDny)
                return false;

            // Nedenní řádek s aktivní vazbou vyúčtování je už obsazený.
            return radek.DejVazbyVyuctovani().Any(x => !x.IsDeleted);
        }
    }
}
