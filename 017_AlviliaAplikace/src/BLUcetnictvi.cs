/*
 * Static accounting routines over the persistent entity session. One recomputes the
 * national-currency amount of a foreign-currency settlement entry and keeps a linked
 * exchange-difference entry in step with it. Another creates empty monthly turnover records for
 * every month and account pair that lacks one, and a third closes the open-ended VAT groups of one
 * country and adds successors with new rates. Two importers turn a flat list of rows, sorted by
 * document number, entry and row, into general accounting documents, where row 0 opens an entry
 * and higher rows join it. PrevedNaZapisyLeasing builds such a list from leasing rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class BLUcetnictvi
    {
        /// <summary>
        /// Přepočítá částky rozpisu úhrad saldokonta v cizí měně
        /// </summary>
        /// <remarks>je volána v metodě OnSaving() u UcetněZápisu</remarks>
        /// <returns> true- OK, false - Rozepisujete špatný zápis</returns>
        public static bool RozepisUhraduSalda(UcetniZapis data)
        {
            // The result stays true unless an exchange-difference entry is needed and the gain or
            // loss account cannot be loaded. Every other path returns true, including entries that
            // fail the conditions below.
            bool vysledek = true;

            // The nested conditions limit the work to settlement moves of a saldo item that has a
            // currency, where either the entry's currency or the item's currency is not the
            // national one. In any other case nothing is changed.
            if (data.PohybSalda is PohybSaldokonta pSaldo)
                if (data.PohybSalda?.DruhUcetni == DruhPohybuSaldaUcetniEnum.Vyrovnani)
                    if (data.PolozkaSalda is PolozkaSaldokonta pSaldoPol)
                        if (pSaldoPol.Mena != null)
                            if (data.Mena.Oid != Mena.OidNarodniMeny || pSaldoPol.Mena.Oid != Mena.OidNarodniMeny)
                            {
                                decimal novaCastka = Decimal.Zero;
                                decimal castkaSaldoMena = pSaldo.Castka;
                                // Both signs start at 1 and change only for paid moves booked on
                                // bank or cash documents. Example: Castka 100 with side Oni on a
                                // receivable item gives 100 × -1 × -1 = 100, while side Oni on any
                                // other item kind gives -100.
                                int znaminko = 1;
                                int coMDaniMD = 1;
                                if (pSaldo.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno)
                                    if (data.Doklad is BankovniDoklad || data.Doklad is PokladniDoklad)
                                    {
                                        if (pSaldo.Strana == StranaPohybuSaldokonta.Oni)
                                            znaminko = -1;
                                        if (pSaldoPol.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace || pSaldoPol.Druh == DruhPolozkySaldaEnum.Pohledávka_z_prodejek || pSaldoPol.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka || pSaldoPol.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                                            coMDaniMD = -1;
                                    }
                                castkaSaldoMena = castkaSaldoMena * znaminko * coMDaniMD;


                                // The saldo amount is converted at the item's rate, not the
                                // entry's. With indirect quotation it is divided, otherwise
                                // multiplied, and then rounded to 2 places. Example: 100 at rate
                                // 25 gives 2500.00; with indirect quotation, rate 0.04 gives the
                                // same 2500.00.
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                    novaCastka = AXMath.Round(castkaSaldoMena / Convert.ToDecimal(data.PolozkaSalda.KurzMeny), 2);
                                else
                                    novaCastka = AXMath.Round(castkaSaldoMena * Convert.ToDecimal(data.PolozkaSalda.KurzMeny), 2);

                                data.CastkaKC = novaCastka;

                                // Once the item has nothing left to pay, the remaining imbalance
                                // of its turnovers is added to this entry when it is under one
                                // unit in absolute value. The sum is taken against the entry's
                                // side, so for a Dal entry it is MD minus DAL. Example: 2500.00
                                // with a remnant of 0.30 becomes 2500.30, while a remnant of 1.50
                                // is left alone.
                                if (data.PolozkaSalda.CastkaZbyvaUhradit == decimal.Zero)
                                {
                                    decimal zbytkoveSaldo;
                                    if (data.Strana == StranaObratuUctuEnum.Dal)
                                        zbytkoveSaldo = data.PolozkaSalda.UcetniObraty.Sum(x => x.CastkaMD - x.CastkaDAL);
                                    else
                                        zbytkoveSaldo = data.PolozkaSalda.UcetniObraty.Sum(x => x.CastkaDAL - x.CastkaMD);

                                    if (Math.Abs(zbytkoveSaldo) < 1)
                                        novaCastka = novaCastka + zbytkoveSaldo;
                                }
                                data.CastkaKC = novaCastka;


                                // This is the entry's own amount converted at the entry's own
                                // rate, using the same quotation rule. Its gap to the recomputed
                                // amount is the exchange difference. Example: 102 at rate 25 gives
                                // 2550.00, and against 2500.30 the difference is 49.70.
                                decimal puvodniCastka = 0;
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                    puvodniCastka = AXMath.Round(data.Castka / Convert.ToDecimal(data.KurzMeny), 2);
                                else
                                    puvodniCastka = AXMath.Round(data.Castka * Convert.ToDecimal(data.KurzMeny), 2);

                                decimal rozdil = puvodniCastka - novaCastka;

                                // The difference entry is recognised only by its KurzovyRozdilK
                                // link back to this entry on the same document. A later call
                                // therefore finds and updates it instead of adding another.
                                UcetniZapis kurzyRozdileKtreho = data.Doklad.UcetniZapisy.FirstOrDefault(x => x.KurzovyRozdilK == data);
                                if (rozdil != decimal.Zero)
                                {
                                    if (kurzyRozdileKtreho == null)
                                    {
                                        Ucet ukurz;
                                        // A Dal entry gets the gain account and an MD entry gets
                                        // the loss account. The new entry takes the same side as
                                        // this one, and CastkaKC below receives the difference
                                        // with its sign.
                                        if (data.Strana == StranaObratuUctuEnum.Dal)
                                            ukurz = data.Session.GetObjectByKey<Ucet>(Ucet.OidUcetuKurzovyZisk);
                                        else
                                            ukurz = data.Session.GetObjectByKey<Ucet>(Ucet.OidUcetKurzovaZtrata);

                                        // Without that account no difference entry is created and
                                        // the method returns false. CastkaKC of this entry, set
                                        // above, stays as it is.
                                        if (ukurz != null)
                                        {
                                            kurzyRozdileKtreho = new UcetniZapis(data.Session);
                                            // Rows after this one in the same entry move down by
                                            // one to free Radek + 1 for the difference entry. They
                                            // are taken from the highest Radek down, so a shifted
                                            // row never lands on the number of a row not yet
                                            // shifted. Example: rows 0, 1 and 2, with this entry
                                            // at row 1, become 0, 1 and 3, and the new entry takes
                                            // 2.
                                            foreach (UcetniZapis z in data.Doklad.UcetniZapisy
                                                                    .Where(x => x.Zapis == data.Zapis && x.Radek > data.Radek)
                                                                    .OrderByDescending(x => x.Radek).ToList())
                                                z.Radek = z.Radek + 1;

                                            kurzyRozdileKtreho.Zapis = data.Zapis;
                                            kurzyRozdileKtreho.Radek = data.Radek + 1;


                                            // Razeni is shifted as well, so that the difference
                                            // entry sorts directly after this one.
                                            int poslRazeni = data.Razeni;
                                            if (data.Doklad is BankovniDoklad)
                                            {
                                                //v BV se musí nechat 1 volné číslo za zápisem, aby mohl vzniknout zápis rozdíl kurzu
                                                int zapisProRazeni = data.Zapis;
                                                // An odd entry number is rounded up to the next even
                                                // one. Only rows whose Razeni lies above this
                                                // entry's and below (that number + 1) × 1000000 are
                                                // shifted, and row 0 never is. Example: Zapis 3 and
                                                // Zapis 4 both give a limit of 5000000.
                                                if (zapisProRazeni % 2 == 1)
                                                    zapisProRazeni++;


                                                foreach (UcetniZapis z in data.Doklad.UcetniZapisy.Where(x => x.Radek > 0 && x.Razeni > poslRazeni && x.Razeni < (zapisProRazeni + 1) * 1000000).ToList())
                                                    z.Razeni = z.Razeni + 1;
                                            }
                                            else
                                            {
                                                // Outside bank documents the shift is limited to
                                                // later rows of the same entry, again leaving row 0
                                                // out.
                                                foreach (UcetniZapis z in data.Doklad.UcetniZapisy.Where(x => x.Radek > 0 && x.Zapis == data.Zapis && x.Razeni > poslRazeni).ToList())
                                                    z.Razeni = z.Razeni + 1;
                                            }

                                            kurzyRozdileKtreho.Razeni = data.Razeni + 1;

                                            // The new entry is added to the document before its
                                            // fields are filled. It copies side, date, month,
                                            // currency, rate and saldo move from this entry, and
                                            // points back to it through KurzovyRozdilK.
                                            data.Doklad.UcetniZapisy.Add(kurzyRozdileKtreho);
                                            kurzyRozdileKtreho.Strana = data.Strana;
                                            kurzyRozdileKtreho.Datum = data.Datum;
                                            kurzyRozdileKtreho.UcetniMesic = data.UcetniMesic;
                                            kurzyRozdileKtreho.Mena = data.Mena;
                                            kurzyRozdileKtreho.KurzMeny = data.KurzMeny;
                                            kurzyRozdileKtreho.PohybSalda = data.PohybSalda;
                                            kurzyRozdileKtreho.KurzovyRozdilK = data;

                                            kurzyRozdileKtreho.Ucet = ukurz;
                                            // Centre and activity always come from the overhead
                                            // keys, never from this entry.
                                            kurzyRozdileKtreho.Stredisko = data.Session.GetObjectByKey<Stredisko>(Stredisko.OidRezijniStredisko);
                                            kurzyRozdileKtreho.Cinnost = data.Session.GetObjectByKey<Cinnost>(Cinnost.OidRezijniCinnost);

                                        }
                                        else
                                            vysledek = false;
                                    }
                                    // This runs for a newly created difference entry and for one
                                    // found earlier alike. Its foreign amount is zero and the
                                    // whole difference sits in CastkaKC, so each call refreshes
                                    // the amount.
                                    if (kurzyRozdileKtreho != null)
                                    {
                                        kurzyRozdileKtreho.Castka = decimal.Zero;
                                        kurzyRozdileKtreho.CastkaKC = rozdil;
                                    }
                                }
                                else
                                {
                                    // When the two amounts now agree, a difference entry made
                                    // earlier is deleted.
                                    if (kurzyRozdileKtreho != null)
                                        kurzyRozdileKtreho.Delete();
                                }
                            }
            return vysledek;
        }

        #region NaplňMěsíčníObraty

        /// <summary>
        /// Doplní obraty z hlavní knihy, do měsíčních obratů, pokud pro danou kombinaci měsíc x účet, neexistuje měsíční obrat
        /// </summary>
        [GodFunction]
        public static void NaplnHlavniKnihu()
        {
            // Walks every month and, within it, every account, and saves a new empty monthly
            // turnover record for each pair that has none. Pairs that already have one or more
            // records are left unchanged. One count query runs per pair, so 12 months and 200
            // accounts mean 2400 queries.
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {
                    int newCount = 0;

                    foreach (UcetniMesic mesic in session.Query<UcetniMesic>())
                    {
                        SupervisorCore.ShowWaitWindow(mesic.ThisString);
                        foreach (Ucet ucet in session.Query<Ucet>())
                        {
                            int count = session.Query<MesicniObratUctu>().Where(x => x.UcetniMesic.Oid == mesic.Oid && x.Ucet.Oid == ucet.Oid).Count();
                            if (count == 0)
                            {
                                MesicniObratUctu obrat = new MesicniObratUctu(session) { Ucet = ucet, UcetniMesic = mesic };
                                obrat.Save();
                                newCount++;
                            }
                        }
                    }


                    SupervisorCore.HideWaitForm();
                    // The message reports only the records created in this run; 0 means every pair
                    // was already present.
                    SupervisorCore.ShowDialogMessage(string.Format("Doplněno {0} měsíčních obratůl", newCount), "Info", SupervisorCore.AXDialogButtons.Cancel, SupervisorCore.AXDialogIcons.Information);

                }
                catch (Exception err)
                {
                    // Any exception ends the loop and shows its message. Nothing in this handler
                    // undoes records created before the failure.
                    SupervisorCore.ShowDialogMessage(err.Message, "Chyba", SupervisorCore.AXDialogButtons.Cancel, SupervisorCore.AXDialogIcons.Critical);
                }
            }
        }
        #endregion

        /// <summary>
        /// Metoda, která pro každý zápis zazálohuje - POZOR nepooužívat doklad.UcetniZapisy, vkládat novo, nejlépe doklad.UcetniZapisy.Clear(), ale nejlépe použít vstupní pole a doplnit ho
        /// </summary>
        /// <param name="colZapisu">List zápisů, jeden řádek pro každý zápis</param>
        /// <param name="protokol">protokol průběhu importu</param>
        public static void ImportujObecnéDokladyLeasing(List<CursorSpojovaciSouborUcto> colZapisu, UcetniRok rok, string kodRady, ref string protokol)
        {
            // The log is only ever appended to, so callers can pass in text from earlier steps. A
            // null or empty list adds one note and returns before any data space is opened.
            protokol += Environment.NewLine;
            protokol += "=== Import účetních dokladů ==="+ Environment.NewLine;
            if (colZapisu == null || !colZapisu.Any())
            {
                protokol += "Import nebyl spuštěn - žádná data k importu."+ Environment.NewLine;
                return;
            }
            protokol += "Začátek importu: " + DateTime.Now + Environment.NewLine + Environment.NewLine;


            // All documents are built inside this one data space and written by the single Save
            // call after the loop.
            using (DatovyProstor ucetniProstor = new DatovyProstor<ObecnyUcetniDoklad>())
            {
                HybridUniqueCaseInsensitiveIndex ix = null;

                Mena narodniMena = ucetniProstor.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

                Session session = ucetniProstor.Session;

                // Codes of accounts, centres, activities, jobs and machines are resolved through
                // one index built on the session, instead of a query per row.
                ix = new HybridUniqueCaseInsensitiveIndex(session);
                ix.Register<Ucet>(x => x.Kod);
                ix.Register<Stredisko>(x => x.Kod);
                ix.Register<Cinnost>(x => x.Kod);
                ix.Register<Zakazka>(x => x.Kod);
                ix.Register<Stroj>(x => x.Kod);


                ObecnyUcetniDoklad lastDoklad = null;
                UcetniMesic dokladMesic = null;
                UcetniZapis lastZapis = null, lastZapisRadek = null;

                int pocDokladu = 0;
                int okPocDokladu = 0;
                int chybaPocDokladu = 0;

                int? lastCislo = null;

                // Sorting by document number, then entry, then row puts each entry's row 0 before
                // its higher rows, which the branches below rely on.
                foreach (CursorSpojovaciSouborUcto cur in colZapisu.OrderBy(x => x.DokladCislo).ThenBy(x => x.zapis).ThenBy(x => x.radek))
                {
                    try
                    {
                        // Each new document number starts a new document. Existing documents are
                        // never looked up, so every run creates new ones.
                        if (!lastCislo.HasValue || cur.DokladCislo != lastCislo.Value)
                        {
                            lastCislo = cur.DokladCislo;
                            pocDokladu++;
                            // The document is cleared before creation, so if creating it throws,
                            // the rows of that number find it null and are passed over.
                            lastDoklad = null;
                            lastZapis = null;

                            // Progress counts documents, not rows, and Math.Max keeps the divisor
                            // at least 1. Example: the 3rd of 12 distinct numbers shows 25 %.
                            int procento = pocDokladu * 100 / Math.Max(1, colZapisu.Select(x => x.DokladCislo).Distinct().Count());
                            SupervisorCore.ShowWaitWindow($"Doklad {pocDokladu} ({procento} %)");
                            // Poridit takes its series from DejRadu for the document type, year
                            // and series code. DokladCislo is never assigned to the document; it
                            // only groups the rows.
                            lastDoklad = Doklad.Poridit<ObecnyUcetniDoklad>(RadaDokladu.DejRadu(typeof(ObecnyUcetniDoklad), rok, kodRady, session));

                            lastDoklad.PotlacitNacteniGUID = true;
                            lastDoklad.Popis = $"{cur.Poznamka} za {cur.Datum:M/yyyy}";
                            lastDoklad.Datum = cur.Datum;
                            lastDoklad.UcetniZapisy.SuspendChangedEvents();

                            protokol += $"Zakládám doklad {pocDokladu} | Datum: {cur.Datum:d} | {lastDoklad.Popis}{Environment.NewLine}";
                        }

                        // Rows of a document that could not be created are skipped.
                        if (lastDoklad == null)
                            continue;

                        // Row 0 opens an entry. It takes the month whose range covers the row's
                        // date and whose type is monthly turnover, the national currency at rate
                        // 1, and the same amount as both Castka and CastkaKC. Blank codes are
                        // skipped, so those links stay empty.
                        if (cur.radek == 0)
                        {
                            lastZapis = new UcetniZapis(session);
                            lastDoklad.UcetniZapisy.Add(lastZapis);

                            lastZapis.Zapis = cur.zapis;
                            lastZapis.Radek = 0;
                            dokladMesic = ix.FirstOrDefault<UcetniMesic>(x => x.DatumOd <= cur.Datum && x.DatumDo >= cur.Datum && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat);
                            lastZapis.UcetniMesic = dokladMesic;
                            lastZapis.Datum = cur.Datum;
                            lastZapis.Strana = cur.Strana;
                            ix.TryGet(cur.UcetKod, out Ucet uz);
                            lastZapis.Ucet = uz;
                            lastZapis.Mena = narodniMena;
                            lastZapis.Castka = cur.CastkaKc;
                            lastZapis.CastkaKC = cur.CastkaKc;
                            lastZapis.KurzMeny = 1;
                            lastZapis.Poznamka = cur.Poznamka;
                            if (!string.IsNullOrWhiteSpace(cur.StrediskoKod))
                            {
                                ix.TryGet(cur.StrediskoKod, out Stredisko stred);
                                lastZapis.Stredisko = stred;
                            }
                            if (!string.IsNullOrWhiteSpace(cur.CinnostKod))
                            {
                                ix.TryGet(cur.CinnostKod, out Cinnost cin);
                                lastZapis.Cinnost = cin;
                            }
                            if (!string.IsNullOrWhiteSpace(cur.ZakazkaKod))
                            {
                                ix.TryGet(cur.ZakazkaKod, out Zakazka zak);
                                lastZapis.Zakazka = zak;
                            }
                            if (!string.IsNullOrWhiteSpace(cur.StrojKod))
                            {
                                ix.TryGet(cur.StrojKod, out Stroj stroj);
                                lastZapis.Stroj = stroj;
                            }
                            // The partner is looked up by name and set only on row 0 of an entry.
                            // The first match is used, and no match leaves the partner empty.
                            if (!string.IsNullOrWhiteSpace(cur.Subjekt))
                                lastZapis.Subjekt = lastZapis.Session.Query<Firma>().Where(x => x.Nazev == cur.Subjekt).FirstOrDefault();
                        }

                        else
                        {
                            // Higher rows join the open entry only when their entry number matches
                            // it; otherwise they are dropped without a log line. Each takes its
                            // month and date from row 0, not from its own row.
                            if (lastZapis != null && lastZapis.Zapis == cur.zapis)
                            {
                                lastZapisRadek = new UcetniZapis(session);
                                lastDoklad.UcetniZapisy.Add(lastZapisRadek);

                                lastZapisRadek.Zapis = cur.zapis;
                                lastZapisRadek.Radek = cur.radek;
                                lastZapisRadek.UcetniMesic = lastZapis.UcetniMesic;
                                lastZapisRadek.Datum = lastZapis.Datum;
                                lastZapisRadek.Strana = cur.Strana;
                                ix.TryGet(cur.UcetKod, out Ucet uz);
                                lastZapisRadek.Ucet = uz;
                                lastZapisRadek.Mena = narodniMena;
                                lastZapisRadek.Castka = cur.CastkaKc;
                                lastZapisRadek.CastkaKC = cur.CastkaKc;
                                lastZapisRadek.KurzMeny = 1;
                                lastZapisRadek.Poznamka = cur.Poznamka;
                                if (!string.IsNullOrWhiteSpace(cur.StrediskoKod))
                                {
                                    ix.TryGet(cur.StrediskoKod, out Stredisko stred);
                                    lastZapisRadek.Stredisko = stred;
                                }
                                if (!string.IsNullOrWhiteSpace(cur.CinnostKod))
                                {
                                    ix.TryGet(cur.CinnostKod, out Cinnost cin);
                                    lastZapisRadek.Cinnost = cin;
                                }
                                if (!string.IsNullOrWhiteSpace(cur.ZakazkaKod))
                                {
                                    ix.TryGet(cur.ZakazkaKod, out Zakazka zak);
                                    lastZapisRadek.Zakazka = zak;
                                }
                                if (!string.IsNullOrWhiteSpace(cur.StrojKod))
                                {
                                    ix.TryGet(cur.StrojKod, out Stroj stroj);
                                    lastZapisRadek.Stroj = stroj;
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // This counts failing rows, not documents, so one document can raise the
                        // count more than once. Processing then continues with the next row.
                        chybaPocDokladu++;
                        protokol += $"Chyba dokladu {cur.DokladCislo}: {err.Message}{Environment.NewLine}";
                    }
                }

                SupervisorCore.ShowWaitWindow("Ukládání dokladů");
                // On success, every started document is counted as OK. On failure, one extra error
                // is counted and the validation errors are appended to the log.
                if (ucetniProstor.Save())
                {
                    okPocDokladu = pocDokladu;
                    protokol += Environment.NewLine + "Uložení proběhlo OK." + Environment.NewLine;
                }
                else
                {
                    chybaPocDokladu++;
                    if (ucetniProstor.Exception != null)
                        SupervisorCore.LogException(ucetniProstor.Exception);

                    protokol += Environment.NewLine + "Chyba při ukládání: " + ucetniProstor.GetValidationErrors() + Environment.NewLine;
                }
                SupervisorCore.HideWaitForm();
                protokol += Environment.NewLine;
                protokol +="Konec importu: " + DateTime.Now + Environment.NewLine;
                // The summary lines close the log whether or not the save succeeded.
                protokol += $"Počet dokladů: {pocDokladu}{Environment.NewLine}";
                protokol += $"OK: {okPocDokladu}{Environment.NewLine}";
                protokol += $"Chyby: {chybaPocDokladu}{Environment.NewLine}";
            }
        }


        /// <summary>
        /// Metoda, která pro každý zápis zazálohuje - POZOR nepooužívat doklad.UcetniZapisy, vkládat novo, nejlépe doklad.UcetniZapisy.Clear(), ale nejlépe použít vstupní pole a doplnit ho
        /// </summary>
        /// <param name="colZapisu">List zápisů, jeden řádek pro každý zápis</param>
        /// <param name="protokol">protokol průběhu importu</param>
        public static void ImportujObecnéDoklady(List<CursorSpojovaciSouborUcto> colZapisu, ref string protokol)
        {
            // Unlike the leasing import, this one uses separate per-type indexes and preloaded
            // series and month collections. It also reuses any document that already carries the
            // imported number.
            using (DatovyProstor ucetniProstor = new DatovyProstor())
            {
                UniqueCaseInsensitiveIndex<Ucet> ucetIndex = null;
                XPCollection<RadaDokladu> rady = null;
                XPCollection<UcetniMesic> ucetniMesice = null;
                UniqueCaseInsensitiveIndex<Stredisko> stredIndex = null;
                UniqueCaseInsensitiveIndex<Cinnost> cinnostIndex = null;
                UniqueCaseInsensitiveIndex<Zakazka> zakazkaIndex = null;
                UniqueCaseInsensitiveIndex<Stroj> strojIndex = null;

                Mena narodniMena = ucetniProstor.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                {
                    var session = ucetniProstor.Session;

                    // PŘEDGENERUJ INDEXY ÚČETŮ
                    ucetIndex = new UniqueCaseInsensitiveIndex<Ucet>(session, x => x.Kod);

                    // NAČTI REJSTŘÍKY
                    rady = new XPCollection<RadaDokladu>(session, true);
                    // Series and months are loaded once and then filtered in memory for every
                    // document and row.
                    ucetniMesice = new XPCollection<UcetniMesic>(session, true);

                    // PŘEDGENERUJ INDEXY STŘEDISEK,ČINNOSTÍ,ZAKÁZEK A STROJŮ
                    stredIndex = new UniqueCaseInsensitiveIndex<Stredisko>(session, x => x.Kod);
                    cinnostIndex = new UniqueCaseInsensitiveIndex<Cinnost>(session, x => x.Kod);
                    zakazkaIndex = new UniqueCaseInsensitiveIndex<Zakazka>(session, x => x.Kod);
                    strojIndex = new UniqueCaseInsensitiveIndex<Stroj>(session, x => x.Kod);
                }

                ObecnyUcetniDoklad lastDoklad = null;
                UcetniMesic dokladMesic = null;
                // The key of the document type is used to pick a series whose type matches and
                // whose number range contains the imported number.
                int klic = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad));

                UcetniZapis lastZapis = null, lastZapisRadek = null;

                // Progress here counts rows: hotovo is the position of the current row and cnt is
                // the list size. Example: row 50 of 200 shows 25%.
                int cnt = colZapisu.Count;
                int hotovo = 0;
                int zpracovano_cisel = 0;

                foreach (CursorSpojovaciSouborUcto cur in colZapisu.OrderBy(x => x.DokladCislo).ThenBy(x => x.zapis).ThenBy(x => x.radek))
                {
                    hotovo++;
                    int lnDokladCislo = cur.DokladCislo;

                    // Consecutive rows with the same number share one document, and a change of
                    // number looks the document up again. Because the rows are sorted, each number
                    // is handled in one unbroken run.
                    if (lastDoklad == null || lastDoklad.Cislo != lnDokladCislo)
                    {
                        zpracovano_cisel++;
                        int procento = hotovo * 100 / cnt;
                        SupervisorCore.ShowWaitWindow($"Zpracováno {zpracovano_cisel} ({procento}% zápisů)");


                        lastDoklad = ucetniProstor.Session.Query<ObecnyUcetniDoklad>().Where(x => x.Cislo == lnDokladCislo).FirstOrDefault();
                        // A missing document is created with the imported number, the date of its
                        // first row and the series whose range covers that number. If no series
                        // matches, Rada stays null.
                        if (lastDoklad == null)
                        {
                            lastDoklad = new ObecnyUcetniDoklad(ucetniProstor.Session);
                            lastDoklad.PotlacitNacteniGUID = true;
                            lastDoklad.Rada = rady.FirstOrDefault(x => x.TypDokladu != null && x.TypDokladu.Oid == klic
                                                                        && x.CisloOd <= lnDokladCislo && x.CisloDo >= lnDokladCislo);
                            _ = lastDoklad.GetAXGUID().DataInfo;
                            lastDoklad.Poznamka = String.Format("Založeno při importu účetních obratů");
                            lastDoklad.Cislo = lnDokladCislo;
                            lastDoklad.Datum = cur.Datum;
                        }
                        else
                        {
                            // An existing document keeps its header, but all its current entries
                            // are deleted through the session, so the import replaces them rather
                            // than appending to them.
                            lastDoklad.PotlacitNacteniGUID = true;
                            if (lastDoklad.UcetniZapisy.Count > 0 )
                            {
                                ucetniProstor.Session.Delete(lastDoklad.UcetniZapisy);
                            }
                        }
                        lastDoklad.UcetniZapisy.SuspendChangedEvents();
                    }

                    // Rows are filled as in the leasing import, here through Find on the per-type
                    // indexes. The partner is again set only on row 0.
                    if (cur.radek == 0)
                    {
                        lastZapis = new UcetniZapis(ucetniProstor.Session);
                        lastDoklad.UcetniZapisy.Add(lastZapis);

                        lastZapis.Zapis = cur.zapis;
                        lastZapis.Radek = 0;
                        dokladMesic = ucetniMesice.Where(x => x.DatumOd <= cur.Datum && x.DatumDo >= cur.Datum && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                                                   .FirstOrDefault();
                        lastZapis.UcetniMesic = dokladMesic;
                        lastZapis.Datum = cur.Datum;
                        lastZapis.Strana = cur.Strana;
                        lastZapis.Ucet = AXExtensionsCore.Find(ucetIndex, cur.UcetKod);
                        lastZapis.Mena = narodniMena;
                        lastZapis.Castka = cur.CastkaKc;
                        lastZapis.CastkaKC = cur.CastkaKc;
                        lastZapis.KurzMeny = 1;
                        lastZapis.Poznamka = cur.Poznamka;
                        if (!string.IsNullOrWhiteSpace(cur.StrediskoKod))
                            lastZapis.Stredisko = AXExtensionsCore.Find(stredIndex, cur.StrediskoKod);
                        if (!string.IsNullOrWhiteSpace(cur.CinnostKod))
                            lastZapis.Cinnost = AXExtensionsCore.Find(cinnostIndex, cur.CinnostKod);
                        if (!string.IsNullOrWhiteSpace(cur.ZakazkaKod))
                            lastZapis.Zakazka = AXExtensionsCore.Find(zakazkaIndex, cur.ZakazkaKod);
                        if (!string.IsNullOrWhiteSpace(cur.StrojKod))
                            lastZapis.Stroj = AXExtensionsCore.Find(strojIndex, cur.StrojKod);
                        if (!string.IsNullOrWhiteSpace(cur.Subjekt))
                            lastZapis.Subjekt = lastZapis.Session.Query<Firma>().Where(x => x.Nazev == cur.Subjekt).FirstOrDefault();
                    }

                    else
                    {
                        // Rows whose entry has no row 0 before them are dropped silently.
                        if (lastZapis != null && lastZapis.Zapis == cur.zapis)
                        {
                            lastZapisRadek = new UcetniZapis(ucetniProstor.Session);
                            lastDoklad.UcetniZapisy.Add(lastZapisRadek);

                            lastZapisRadek.Zapis = cur.zapis;
                            lastZapisRadek.Radek = cur.radek;
                            lastZapisRadek.UcetniMesic = lastZapis.UcetniMesic;
                            lastZapisRadek.Datum = lastZapis.Datum;
                            lastZapisRadek.Strana = cur.Strana;
                            lastZapisRadek.Ucet = AXExtensionsCore.Find(ucetIndex, cur.UcetKod);
                            lastZapisRadek.Mena = narodniMena;
                            lastZapisRadek.Castka = cur.CastkaKc;
                            lastZapisRadek.CastkaKC = cur.CastkaKc;
                            lastZapisRadek.KurzMeny = 1;
                            lastZapisRadek.Poznamka = cur.Poznamka;
                            if (!string.IsNullOrWhiteSpace(cur.StrediskoKod))
                                lastZapisRadek.Stredisko = AXExtensionsCore.Find(stredIndex, cur.StrediskoKod);
                            if (!string.IsNullOrWhiteSpace(cur.CinnostKod))
                                lastZapisRadek.Cinnost = AXExtensionsCore.Find(cinnostIndex, cur.CinnostKod);
                            if (!string.IsNullOrWhiteSpace(cur.ZakazkaKod))
                                lastZapisRadek.Zakazka = AXExtensionsCore.Find(zakazkaIndex, cur.ZakazkaKod);
                            if (!string.IsNullOrWhiteSpace(cur.StrojKod))
                                lastZapisRadek.Stroj = AXExtensionsCore.Find(strojIndex, cur.StrojKod);
                        }
                    }
                }

                SupervisorCore.ShowWaitWindow("Ukládání dokladů");
                // Save(true) is the only write. The log gets either OK or the validation errors,
                // with no counts or times.
                if (ucetniProstor.Save(true))
                {
                    protokol += "OK";
                }
                else
                {
                    if (ucetniProstor.Exception != null)
                        SupervisorCore.LogException(ucetniProstor.Exception);

                    protokol += ucetniProstor.GetValidationErrors();
                }
                SupervisorCore.HideWaitForm();
            }
        }




        [GodFunction]
        public static void UpravSkupinyDPHProdejSK2025()
        {
            // Replaces the open-ended VAT groups of country SK with successors at new rates. Each
            // old group is cloned and its own validity is ended. The clone gets the new rate,
            // becomes valid from the following day, and is given an open-ended end.
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {
                    // Without this country nothing else runs.
                    Zeme zemeSK = session.Query<Zeme>().Where(x => x.Kod == "SK").FirstOrDefault();

                    if (zemeSK == null)
                    {
                        ShowDialogMessage($"Nenalezena země s kódem SK");
                        return;
                    }

                    // Only a rate 20 group whose end falls in year 9999 counts as current. After
                    // one run the old group is closed, so a second run finds none and only shows
                    // the message instead of cloning again.
                    SkupinaDPH sazba20 = session.Query<SkupinaDPH>().Where(x => x.Zeme == zemeSK && x.Sazba == 20 && x.PlatnaDo.Year == 9999).FirstOrDefault();

                    if (sazba20 != null)
                    {
                        SkupinaDPH sazba23 = new SkupinaDPH(session);
                        // The clone is taken before the original's end is changed. Its rate,
                        // validity, code and abbreviation are then set below.
                        sazba20.CloneMe(sazba23);
                        sazba20.PlatnaDo = new DateTime(2024, 12, 31);
                        sazba20.Save();

                        sazba23.Sazba = 23;
                        sazba23.PlatnaOd = new DateTime(2025, 1, 1);
                        sazba23.PlatnaDo = new DateTime(9999, 12, 31);

                        // String.Replace changes every occurrence of 20 in the old code and
                        // abbreviation. Example: a code S20 becomes S23, while a code without 20
                        // is copied unchanged.
                        string kod = sazba20.Kod.Replace("20", "23");
                        string zkratka = sazba20.Zkratka.Replace("20", "23");

                        sazba23.Kod = kod;
                        sazba23.Zkratka = zkratka;
                        sazba23.Save();
                    }
                    else
                        ShowDialogMessage($"Nenalezena platná sazba 20%");



                    // The rate 10 lookup runs even when rate 20 was not found; each missing rate
                    // only shows its own message.
                    SkupinaDPH sazba10 = session.Query<SkupinaDPH>().Where(x => x.Zeme == zemeSK && x.Sazba == 10 && x.PlatnaDo.Year == 9999).FirstOrDefault();

                    if (sazba10 != null)
                    {
                        // One rate 10 group is split into two successors, at rates 19 and 5, and
                        // both are cloned from it before it is closed.
                        SkupinaDPH sazba19 = new SkupinaDPH(session);
                        SkupinaDPH sazba5 = new SkupinaDPH(session);
                        sazba10.CloneMe(sazba19);
                        sazba10.CloneMe(sazba5);
                        sazba10.PlatnaDo = new DateTime(2024, 12, 31);
                        sazba10.Save();

                        sazba19.Sazba = 19;
                        sazba19.PlatnaOd = new DateTime(2025, 1, 1);
                        sazba19.PlatnaDo = new DateTime(9999, 12, 31);

                        string kod = sazba10.Kod.Replace("10", "19");
                        string zkratka = sazba10.Zkratka.Replace("10", "19");

                        sazba19.Kod = kod;
                        sazba19.Zkratka = zkratka;
                        sazba19.Save();


                        sazba5.Sazba = 5;
                        sazba5.PlatnaOd = new DateTime(2025, 1, 1);
                        sazba5.PlatnaDo = new DateTime(9999, 12, 31);

                        // kod and zkratka are reused here, again derived from the original rate 10
                        // texts, not from the rate 19 ones.
                        kod = sazba10.Kod.Replace("10", "5");
                        zkratka = sazba10.Zkratka.Replace("10", "5");

                        sazba5.Kod = kod;
                        sazba5.Zkratka = zkratka;
                        // Only the rate 5 group gets a new kind and a fixed text; the rate 19
                        // group keeps the values cloned from rate 10.
                        sazba5.DruhSazby = DruhSazbyDPHEnum.Druhá_snížená_Sazba;
                        sazba5.Text = "Zasílání zboží SK 2.snížená sazba";
                        sazba5.Save();
                    }
                    else
                        ShowDialogMessage($"Nenalezena platná sazba 10%");


                }
                catch (Exception err)
                {

                    // An exception ends the run with a message. Groups saved before the failure
                    // are not reverted here.
                    ShowDialogMessage(err.Message);
                }
            }
        }

        #region Leasing

        public static List<CursorSpojovaciSouborUcto> PrevedNaZapisyLeasing(List<LeasingRadekDto> data, string ucet479, string ucet562, string ucet568)
        {
            // Turns each leasing row into one document with a single entry 0, numbered from 1 in
            // input order. The output uses the row layout the importers read: row 0 is on the Dal
            // side and rows 1 to 3 are on the MD side. An empty input gives an empty list.
            List<CursorSpojovaciSouborUcto> lstZapisu = new List<CursorSpojovaciSouborUcto>();

            int cislo = 1;
            foreach (var item in data)
            {
                int zapis = 0;

                // Row 0 books Celkem to Dal on the ucet479 account, and row 1 books Umoreni to MD
                // on the same account.
                lstZapisu.Add(new CursorSpojovaciSouborUcto() { DokladCislo = cislo, zapis = zapis, radek = 0, Datum = item.Datum, UcetKod = ucet479, Strana = StranaObratuUctuEnum.Dal, CastkaKc = item.Celkem, Poznamka = $"Splátka č. {item.CisloSmlouvy}" });

                lstZapisu.Add(new CursorSpojovaciSouborUcto() { DokladCislo = cislo, zapis = zapis, radek = 1, Datum = item.Datum, UcetKod = ucet479, Strana = StranaObratuUctuEnum.MD, CastkaKc = item.Umoreni, Poznamka = $"Umoření č. {item.CisloSmlouvy}" });
                // The interest and insurance rows are added only when nonzero and keep their fixed
                // numbers 2 and 3, so a document can skip row 2. Example: Celkem 1000, Umoreni
                // 800, Urok 0 and Pojisteni 200 give rows 0, 1 and 3.
                if (item.Urok != decimal.Zero)
                    lstZapisu.Add(new CursorSpojovaciSouborUcto() { DokladCislo = cislo, zapis = zapis, radek = 2, Datum = item.Datum, UcetKod = ucet562, Strana = StranaObratuUctuEnum.MD, CastkaKc = item.Urok, Poznamka = $"Úroky č. {item.CisloSmlouvy}" });
                if (item.Pojisteni != decimal.Zero)
                    lstZapisu.Add(new CursorSpojovaciSouborUcto() { DokladCislo = cislo, zapis = zapis, radek = 3, Datum = item.Datum, UcetKod = ucet568, Strana = StranaObratuUctuEnum.MD, CastkaKc = item.Pojisteni, Poznamka = $"Pojištění č. {item.CisloSmlouvy}" });

                // Each input row takes its own number, so the output holds as many documents as
                // there are input rows.
                cislo++;
            }



            return lstZapisu;
        }

        #endregion
    }
}
