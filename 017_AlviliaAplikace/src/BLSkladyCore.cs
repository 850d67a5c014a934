/*
 * Maintains stock data in batch jobs. One job flags slow-moving products and clears the slow-mover
 * discount on the others. Two jobs post or unpost documents over a date range one at a time, and
 * others fill in last purchase prices, repair stock cards in chunks and recalculate stock prices
 * by the configured variant. The flagging, posting and price-filling jobs open their own session
 * or data space and write results straight back. The posting routines carry OK and error counters
 * and a text protocol through ref parameters and update a wait window after each document. Private
 * cache classes keep working quantities beside their original values and are keyed by pipe-joined
 * Oid strings; helpers format numbers with a dot decimal separator and describe products,
 * warehouses, groups, locations and series by Oid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;
using Torravio.Model;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using Torravio.Model;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    public partial class BLSkladyCore
    {
        /// <summary>
        /// Označí produkty bez obrátky (poslední výdej starší než 200 dnů) a u produktů s obrátkou vynuluje slevu ležáku
        /// </summary>
        [GodFunction()]
        public static void NactiDatumBezObratky()
        {
            // One session serves the query and both FastUpdate passes and is disposed at the end;
            // FastUpdate writes by criteria without loading the products.
            using (Session session = SupervisorCore.GetSession())
            {
                // Today is both the latest document date counted and the anchor for the 200-day
                // window.
                var keDni = DateTime.Today;

                int back = 200;
                // If today is day D, datumObratu is D minus 200 days. A product whose last
                // turnover issue was 201 days ago qualifies; one issued 199 days ago does not.
                var datumObratu = keDni.AddDays(-back);
                // A null DateTime?, so movements that are not turnover receipts add no date to the
                // Min; a product without such a receipt gets a null first-receipt date.
                var nulDate = new DateTime?();

                // Groups movements of stock products per product, skipping non-stock movements,
                // documents after today and rows with no DP. The final filter needs only the last
                // turnover issue, the opening quantity before the cutoff and the current balance.
                // Only ProduktOid survives, and ToArray materialises it for reuse below. Example:
                // 10 received 300 days ago and 3 issued 250 days ago leave opening 7 and balance
                // 7, last issue before the cutoff, so the product is selected. A product with no
                // turnover issue gets the fixed early sentinel date and passes the issue test.
                var query = session
                    .Query<PohybProduktu>()
                    .Where(p => p.Produkt.JeSkladovaPolozka
                                && !p.NeskladovyPohyb
                                && p.Doklad.Datum.Date <= keDni
                                && p.DP != null)
                    .GroupBy(p => new { ProduktOid = p.Produkt.Oid })
                    .Select(g => new
                    {
                        ProduktOid = g.Key.ProduktOid,
                        PolozkaKod = g.Max(x => x.Produkt.Kod),
                        PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                        JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                        MSKod = g.Max(x => x.Produkt.MS.Kod),
                        MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                        MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                        TypKod = g.Max(x => x.Produkt.Typ.Kod),
                        TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                        DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                        DatumPrvniPrijem = g.Min(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.DP.JeObrat ? (DateTime?)x.Doklad.Datum : nulDate),
                        DatumPosledniPrijem = g.Max(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.DP.JeObrat ? x.Doklad.Datum : new DateTime(1900, 1, 1)),
                        DatumPosledniVydej = g.Max(x => x.Strana == DruhPrijemVydejEnum.Výdej && x.DP.JeObrat ? x.Doklad.Datum : new DateTime(1900, 1, 1)),
                        PocatekCastka = g.Sum(x => x.Doklad.Datum < datumObratu ? (x.Strana == DruhPrijemVydejEnum.Příjem ? x.CastkaNaklad : -x.CastkaNaklad) : 0),
                        PocatekMnozstvi = g.Sum(x => x.Doklad.Datum < datumObratu ? (x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi) : 0),
                        ZustatekCastka = g.Sum(x => (x.Strana == DruhPrijemVydejEnum.Příjem ? x.CastkaNaklad : -x.CastkaNaklad)),
                        ZustatekMnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi),
                        BezObratuDnu = 0
                    })
                    .Where(x => x.DatumPosledniVydej.Date <= datumObratu.Date && x.PocatekMnozstvi > 0 && x.ZustatekMnozstvi > 0)
                    .Select(p => p.ProduktOid)
                    .ToArray();

                //ted oznac produkty bez obratky
                foreach (var slice in query.EnumerateInBatches(1000))
                {
                    // Oids go in slices of 1000 so each IN criterion stays bounded in size.
                    var produktOids = slice.ToArray();
                    // Sets the start date only where it is still null, so products already flagged
                    // keep their original slow-mover date.
                    session.FastUpdate<Produkt>("LezakSlevaOd", DateTime.Today, new InOperator("Oid", produktOids) & new NullOperator("LezakSlevaOd"));
                }

                //pak oznac produkty s lezakem ale s obratkou a pro jistotu nuluj datum
                var produktyPovolene = session
                    .Query<Produkt>()
                    .Where(x => x.LezakSlevaCelkem > 0)
                    .Select(x => x.Oid)
                    .ToList();
                // Products with a positive total slow-mover discount that are not slow movers now;
                // Except also drops duplicates. It is deferred and is enumerated again for the
                // log.
                var query2 = produktyPovolene.Except(query);
                foreach (var slice2 in query2.EnumerateInBatches(1000))
                {
                    var produktOids2 = slice2.ToArray();
                    var oper = new InOperator("Oid", produktOids2);
                    // Both fields are cleared with the same criterion; clearing LezakSlevaOd lets
                    // a later run flag the product with a fresh date, since the update above only
                    // fills null dates.
                    session.FastUpdate<Produkt>("LezakSlevaCelkem", 0, oper);
                    session.FastUpdate<Produkt>("LezakSlevaOd", null, oper);
                }

                // Logs the comma-joined Oids whose discount was cleared, or an empty string when
                // there were none.
                SupervisorCore.LogEvent("Vynulovani slev", string.Join(",", query2));
            }
        }

        /// <summary>
        /// Zúčtování dokladů s datem v daném rozmezí
        /// </summary>
        public static void ZuctujDoklady<T>(DateTime odeDne, DateTime poDen, ref int pocetOK, ref int pocetChyb, ref string protokol, bool prijemkyJenBezPrevodu = false) where T : Doklad
        {
            // All loading and saving goes through this data space: Ulozit commits the current
            // changes and Prerusit is called after a failure.
            using (DatovyProstor<T> databaze = new DatovyProstor<T>("uctovani"))
            {
                try
                {
                    // DateTime.MinValue as odeDne disables the date range and takes every unposted
                    // accounting document. Otherwise the range is inclusive on both ends and
                    // compares dates only, so a document at any time on poDen is included.
                    var doklady = new XPQuery<T>(databaze)
                        .Where(x => (odeDne == DateTime.MinValue || (x.Datum.Date >= odeDne.Date && x.Datum.Date <= poDen.Date)) && x.JeUcetniDoklad && !x.JeZuctovan);
                    // In this mode in-progress documents are also excluded here, so they are not
                    // reported as errors later.
                    if (prijemkyJenBezPrevodu)
                        doklady = doklady.Where(x => !x.JeRozpracovan && !x.PohybyProduktu.Any(y => y.DP.Kod == "40"));  //pokud je to prijemka a pro ni existuje prevod, nebudeme ji vubec zuctovavat

                    // Posting runs in document number order.
                    doklady = doklady.OrderBy(x => x.Cislo);

                    // Count runs as its own query and only feeds the progress text; the loop below
                    // enumerates the query again.
                    int pocet = doklady.Count();

                    foreach (Doklad doklad in doklady)
                    {
                        // An in-progress document counts as one error with a fixed message and is
                        // skipped without a progress update.
                        if (doklad.JeRozpracovan)
                        {
                            pocetChyb++;
                            protokol += string.Format("Doklad {0}: {1}{2}", doklad.ThisString, "Není kompletní", Environment.NewLine);
                        }
                        else
                        {
                            doklad.OtevrenJenKZuctovani = true;
                            string Chyba = "";
                            // ZuctujDoklad reports success and fills Chyba by ref. A document
                            // counts as OK only when both posting and Ulozit succeed; either
                            // failure adds a protocol line and calls Prerusit before the next
                            // document.
                            if (doklad.ZuctujDoklad(ref Chyba))
                            {
                                if (databaze.Ulozit())
                                {
                                    pocetOK++;
                                }
                                else
                                {
                                    // The line joins the posting message with the save exception
                                    // text; the null-conditional leaves that part empty when no
                                    // exception is stored.
                                    protokol += string.Format("Doklad {0}:{1}{2}{3}", doklad.ThisString, Chyba, databaze.Exception?.Message, Environment.NewLine);
                                    databaze.Prerusit();
                                    pocetChyb++;
                                }
                            }
                            else
                            {
                                protokol += string.Format("Doklad {0}:{1}{2}", doklad.ThisString, Chyba, Environment.NewLine);
                                databaze.Prerusit();
                                pocetChyb++;
                            }

                            // Shows processed (OK plus errors) out of the total. The first two
                            // characters of ThisString label the line, e.g. after 5 posted and 1
                            // failed out of 20 the text ends "6 z 20 (chyby celkem 1)".
                            SupervisorCore.ShowWaitWindow("Průběh zúčtování", string.Format("Zúčtováno {3}: {0} z {1} (chyby celkem {2})", pocetOK + pocetChyb, pocet, pocetChyb, doklad.ThisString.Substring(0, 2)));
                        }
                    }



                }
                catch (Exception ex)
                {
                    // Any exception ends the whole run; counters keep the values they had reached,
                    // and the protocol records the message and that posting stopped.
                    SupervisorCore.ShowWaitWindow("Průběh zúčtování", string.Format("Neočekávaná chyba {0}", ex.Message));
                    protokol += string.Format("Neočekávána chyba {0}{1}účtováni přerušeno{1}", ex.Message, Environment.NewLine);
                }
                // Runs after both a normal finish and a caught exception, before the data space is
                // disposed.
                SupervisorCore.HideWaitForm();

            }
        }

        /// <summary>
        /// Odúčtování dokladů s datem v daném rozmezí
        /// </summary>
        public static void OductujDoklady<T>(DateTime odeDne, DateTime poDen, ref int pocetOK, ref int pocetChyb, ref string protokol) where T : Doklad
        {
            using (DatovyProstor databaze = new DatovyProstor())
            {
                try
                {
                    // Takes posted documents dated from odeDne onward in number order; unlike
                    // posting, it does not filter on JeUcetniDoklad.
                    var doklady = new XPQuery<T>(databaze)
                        .Where(x => x.Datum.Date >= odeDne.Date && x.JeZuctovan).OrderBy(x => x.Cislo);

                    int pocet = doklady.Count();

                    foreach (Doklad doklad in doklady)
                    {
                        // Documents in a closed accounting month count as errors and are not
                        // unposted.
                        if (doklad.JeUzavrenUcetniMesic)
                        {
                            pocetChyb++;
                            protokol += string.Format("Doklad {0}: {1}{2}", doklad.ThisString, "Účetní měsíc uzavřen", Environment.NewLine);
                        }
                        else
                        {
                            doklad.OtevrenJenKZuctovani = true;
                            // OductujDoklad returns nothing, so only the save result decides OK or
                            // error.
                            doklad.OductujDoklad();
                            if (databaze.Ulozit())
                            {
                                pocetOK++;
                            }
                            else
                            {
                                databaze.Prerusit();
                                protokol += string.Format("Doklad {0}: {1} {2}{3}", doklad.ThisString, "Chyba při uloženi dokladu", databaze.Exception?.Message, Environment.NewLine);
                                pocetChyb++;
                            }
                        }
                        // Progress updates after every document, including those rejected for a
                        // closed month.
                        SupervisorCore.ShowWaitWindow("Průběh odúčtování", string.Format("Odúčtováno {3}: {0} z {1} (chyby celkem {2})", pocetOK + pocetChyb, pocet, pocetChyb, doklad.ThisString.Substring(0, 2)));
                    }
                }
                catch (Exception ex)
                {
                    // The exception message goes only to the wait window; protokol gets no line
                    // here.
                    SupervisorCore.ShowWaitWindow("Průběh zúčtování", string.Format("Neočekávaná chyba {0}", ex.Message));
                }
                SupervisorCore.HideWaitForm();

            }
        }

        /// <summary>
        /// Doplní nákupní cenu z posledního nákupu pro produkty, které to mají prázdné
        /// </summary>
        [GodFunction()]
        public static void DoplnPosledniNakupniCenu()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                // Goes through every product and runs one movement query per product, so the cost
                // grows with the product count.
                foreach (var produkt in session.Query<Produkt>())
                {
                    // Picks the purchase movement with a positive cost price on the latest
                    // document date; among movements on the same date, whichever the query returns
                    // first wins.
                    var pohyb = session.Query<PohybProduktu>().Where(x => x.Produkt.Oid == produkt.Oid && x.DP.JeNakup && x.CenaNaklad > 0).OrderByDescending(x => x.Doklad.Datum).Select(x => new { cena = x.CenaNaklad, datum = x.Doklad.Datum }).FirstOrDefault();
                    // Products with no such movement keep their current values; all others are
                    // overwritten, filled or not.
                    if (pohyb != null)
                    {
                        produkt.PosledniNakupCena = pohyb.cena;
                        produkt.PosledniNakupDatum = pohyb.datum;
                        // Each product is saved on its own inside the loop.
                        produkt.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Exposed to the API; repairs all products with no progress display.
        /// </summary>
        [Api()]
        [GodFunction()]
        public static void OpravSkladoveKarty()
        {
            OpravSkladoveKartyCore(null, false);
        }

        /// <summary>
        /// Repairs the stock cards of the products (all with null) through BLSklady.OpravSkladoveKarty;
        /// the corrections made go to the event log.
        /// </summary>
        static void OpravSkladoveKartyCore(int[] produkty, bool zobrazitPrubeh)
        {
            string protokol = null;
            // The protocol comes back through the ref argument and stays null if nothing sets it.
            BLSklady.OpravSkladoveKarty(true, ref protokol, produkty, zobrazitPrubeh);
            if (!string.IsNullOrWhiteSpace(protokol))
                SupervisorCore.LogEvent(nameof(OpravSkladoveKarty), protokol);
        }

        /// <summary>
        /// Oprava skladovych karet pro produkty, u kterych doslo za posledni 1 den ke zmene napoctu skladove karty
        /// </summary>
        [GodFunction()]
        public static void OpravSkladoveKartyZaPosledniDen()
        {
            var protokol = "";
            // DateTime.Now keeps the time of day, so the window is the last 24 hours, not
            // everything since midnight yesterday.
            DateTime datumOd = DateTime.Now.AddDays(-1);

            using (Session session = SupervisorCore.GetSession())
            {
                // Selects products with any stock balance whose count changed after that moment.
                int[] produktyOidy = session
                .Query<Produkt>()
                .Where(x => x.SkladoveZustatky.Any(y => y.PosledniZmenaNapoctu > datumOd))
                .Select(x => x.Oid).ToArray();

                // Products go in chunks of 1500. Example: 3200 Oids give chunks of 1500, 1500 and
                // 200, then Skip(4500) is empty and the loop stops.
                int zarazka = 1500;
                var produktyOkrouhle = produktyOidy.Take(zarazka).ToArray();
                int i = 0;

                while (produktyOkrouhle.Any())
                {
                    // Each chunk is a separate repair call that logs its own protocol.
                    OpravSkladoveKartyCore(produktyOkrouhle, false);
                    i++;
                    produktyOkrouhle = produktyOidy.Skip(i * zarazka).Take(zarazka).ToArray();
                }

                SupervisorCore.ShowDialogMessage(protokol);
            }
        }

        /// <summary>
        /// Přepočítá skladové ceny na skladových kartách
        /// </summary>
        [GodFunction()]
        public static void PrepoctiSkladoveCeny()
        {
            // The setting picks the monthly or the other recalculation. Both get empty strings and
            // no product key list; the returned result is ignored here.
            if (SupervisorKlasikCore.Nastaveni.VariantaPrepoctuSkladovychCen == PrepocetSkladovychCenVariantaEnum.Po_měsících)
            {
                BLSklady.PrepoctiSkladoveCenyMesicniCore("", "", "", null);
            }
            else
            {
                BLSklady.PrepoctiSkladoveCenyCore("", "", "", null);
            }
        }

        /// <summary>
        /// Overload for a job runner: the Message of the returned object becomes the job log text,
        /// or null when the call returns null.
        /// </summary>
        public static void PrepoctiSkladoveCeny(PrubehBehuUlohy p)
        {
            if (SupervisorKlasikCore.Nastaveni.VariantaPrepoctuSkladovychCen == PrepocetSkladovychCenVariantaEnum.Po_měsících)
            {
                p.TextLogu = BLSklady.PrepoctiSkladoveCenyMesicniCore("", "", "", null)?.Message;
            }
            else
            {
                p.TextLogu = BLSklady.PrepoctiSkladoveCenyCore("", "", "", null)?.Message;
            }
        }

        [Api()]
        public static string PrepoctiSkladoveCenyVybranychPolozek(IEnumerable<int> kliceProduktuKPrepoctu)
        {
            // When connected to the API, the recalculation runs on the server and its reply is
            // returned.
            if (API.IsConnected)
            {
                //info musi zaznit na serveru 
                return API.GET<string>("PrepoctiSkladoveCenyVybranychPolozek", kliceProduktuKPrepoctu);
            }

            // Locally the same variant switch applies, limited to the given product keys.
            if (SupervisorKlasikCore.Nastaveni.VariantaPrepoctuSkladovychCen == PrepocetSkladovychCenVariantaEnum.Po_měsících)
            {
                return BLSklady.PrepoctiSkladoveCenyMesicniCore("", "", "", kliceProduktuKPrepoctu)?.Message;
            }
            else
            {
                return BLSklady.PrepoctiSkladoveCenyCore("", "", "", kliceProduktuKPrepoctu)?.Message;
            }
        }

        /// <summary>
        /// A flat in-memory copy of one product movement: its keys, quantities, prices, amounts and
        /// flags, plus a Save flag. Members with internal setters can be assigned only within this
        /// assembly.
        /// </summary>
        private class PohybProduktuCache
        {
            public int Oid { get; set; }
            public double Mnozstvi { get; set; }
            public decimal CenaVynos { get; set; }
            public decimal CastkaVynos { get; set; }
            public decimal CenaNaklad { get; set; }
            public decimal CastkaNaklad { get; set; }
            public decimal SpotrebniDan { get; set; }
            public int SkladOid { get; set; }
            public int ProduktOid { get; set; }
            public DateTime Datum { get; set; }
            public DruhPrijemVydejEnum Strana { get; set; }
            public int SerieOid { get; set; }
            public bool JeUcetniDoklad { get; set; }
            public int SkladSkupinaOid { get; set; }

            public bool JeZuctovan { get; internal set; }
            public bool PevnaCenaNaklad { get; internal set; }
            public bool JePrevod { get; internal set; }
            public bool JePrevodka { get; internal set; }
            public DalsiCleneniProduktu DalsiCleneni { get; internal set; }
            public decimal ProduktCenaNaklad { get; internal set; }
            public decimal ProduktPosledniNakupCena { get; internal set; }
            public int DokladOid { get; internal set; }
            public bool Save { get; internal set; }
        }

        /// <summary>
        /// Working stock-card figures for one product in one warehouse. Each quantity sits next to
        /// its original value and a copy rounded to three decimals, so changes are judged after
        /// rounding.
        /// </summary>
        private class SkladovaKartaCache
        {
            public int Oid { get; internal set; }
            public int ProduktOid { get; set; }
            public int SkladOid { get; set; }
            public int KartaSkupinyOid { get; set; }
            public SkladovaKartaSkupinyCache KartaSkupiny { get; set; }

            public int SkupinaOid { get; set; }
            public double ZustatekMnozstvi { get; set; }
            /// <summary>
            /// Rounded with AXMath.Round to three decimals, the precision used in the comparison in
            /// Zmeneno.
            /// </summary>
            public double ZustatekMnozstvi2 { get { return AXMath.Round(ZustatekMnozstvi, 3); } }
            public double ZustatekMnozstviPuvodni { get; set; }
            public double ObjednaneMnozstvi { get; set; }
            public double ObjednaneMnozstvi2 { get { return AXMath.Round(ObjednaneMnozstvi, 3); } }
            public int Verze { get; set; }
            public double ObjednaneMnozstviPuvodni { get; set; }
            public double AvizoMnozstvi { get; set; }
            public double AvizoMnozstvi2 { get { return AXMath.Round(AvizoMnozstvi, 3); } }
            public double AvizoMnozstviPuvodni { get; set; }
            public double NaCesteMnozstvi { get; set; }
            public double NaCesteMnozstvi2 { get { return AXMath.Round(NaCesteMnozstvi, 3); } }
            public double NaCesteMnozstviPuvodni { get; set; }
            public double RezervaceMnozstvi { get; set; }
            public double RezervaceMnozstvi2 { get { return AXMath.Round(RezervaceMnozstvi, 3); } }
            public double RezervaceMnozstviPuvodni { get; set; }

            public bool Save { get; internal set; }
            /// <summary>
            /// True when any rounded quantity differs from its original, the group card is missing,
            /// its Oid differs from KartaSkupinyOid, or its amount changed. The null check comes
            /// first so the later members are never read from a null card. Example: 5.0004 rounds
            /// to 5.000, so against an original of 5 it is no change.
            /// </summary>
            public bool Zmeneno
            {
                get
                {
                    return ZustatekMnozstvi2 != ZustatekMnozstviPuvodni
                    || RezervaceMnozstvi2 != RezervaceMnozstviPuvodni
                    || AvizoMnozstvi2 != AvizoMnozstviPuvodni
                    || ObjednaneMnozstvi2 != ObjednaneMnozstviPuvodni
                    || NaCesteMnozstvi2 != NaCesteMnozstviPuvodni
                    || KartaSkupiny == null
                    || KartaSkupinyOid != KartaSkupiny.Oid
                    || KartaSkupiny.ZustatekCastka != KartaSkupiny.ZustatekCastkaPuvodni;
                }
            }

            /// <summary>
            /// Key "produkt|sklad", e.g. Oids 12 and 3 give "12|3".
            /// </summary>
            public static string dejklic(int produktOid, int skladOid)
            {
                return $"{produktOid}|{skladOid}";
            }

            public string dejklic()
            {
                return dejklic(this.ProduktOid, this.SkladOid);
            }

            /// <summary>
            /// Builds the group key with the group card's format from ProduktOid and SkupinaOid.
            /// </summary>
            public string dejklicskupiny()
            {
                return SkladovaKartaSkupinyCache.dejklic(this.ProduktOid, this.SkupinaOid);
            }
        }

        /// <summary>
        /// Stock balance per product, location and series. The warehouse is not part of the key,
        /// e.g. product 12, location 7, series 0 give "12|7|0".
        /// </summary>
        private class SkladovaKartaSerieLokaceCache
        {
            public int ProduktOid { get; set; }
            public int SkladOid { get; set; }
            public int LokaceOid { get; set; }
            public int SerieOid { get; set; }
            public double ZustatekMnozstvi2 { get { return AXMath.Round(ZustatekMnozstvi, 3); } }
            public double ZustatekMnozstvi { get; set; }
            public double ZustatekMnozstviPuvodni { get; set; }
            public int Oid { get; internal set; }
            public bool Save { get; internal set; }

            public static string dejklic(int produktOid, int lokaceOid, int serieOid)
            {
                return $"{produktOid}|{lokaceOid}|{serieOid}";
            }

            public string dejklic()
            {
                return dejklic(this.ProduktOid, this.LokaceOid, this.SerieOid);
            }
        }

        /// <summary>
        /// Amount balance of one product in one warehouse group, with its original value;
        /// ZustatekCastka2 rounds to two decimals.
        /// </summary>
        private class SkladovaKartaSkupinyCache
        {
            public int Oid { get; set; }
            public int SkupinaOid { get; set; }
            public int ProduktOid { get; set; }
            public decimal ZustatekCastka { get; set; }
            public decimal ZustatekCastka2 { get { return AXMath.Round(ZustatekCastka, 2); } }
            public decimal ZustatekCastkaPuvodni { get; set; }
            public bool Save { get; internal set; }

            public static string dejklic(int produktOid, int skupinaOid)
            {
                return $"{produktOid}|{skupinaOid}";
            }

            public string dejklic()
            {
                return dejklic(this.ProduktOid, this.SkupinaOid);
            }
        }

        /// <summary>
        /// "f4" gives four decimals in the current culture, and the comma is replaced with a dot,
        /// so 1.5 always prints as "1.5000".
        /// </summary>
        private static string formatujMnozstvi(double cislo)
        {
            return cislo.ToString("f4").Replace(',', '.');
        }

        private static string popisProduktu(int produktOid, Session session)
        {
            // A missing Oid gives a fixed "not found" text instead of an exception, so messages
            // can still be built.
            var produkt = session.GetObjectByKey<Produkt>(produktOid);
            if (produkt != null)
            {
                return "Produkt " + produkt.Kod + " " + produkt.Nazev;
            }
            else
            {
                return "Produkt nenalezen";
            }
        }

        private static string popisSkladu(int skladOid, Session session)
        {
            var sklad = session.GetObjectByKey<Sklad>(skladOid);
            if (sklad != null)
            {
                return "sklad " + sklad.Kod + " " + sklad.Nazev;
            }
            else
            {
                return "Sklad nenalezen";
            }
        }

        private static string popisSkupiny(int skupinaOid, Session session)
        {
            var sklad = session.GetObjectByKey<SkupinaSkladu>(skupinaOid);
            if (sklad != null)
            {
                return "skupina skladu " + sklad.Kod + " " + sklad.Nazev;
            }
            else
            {
                return "skupina skladu nenalezena";
            }
        }

        /// <summary>
        /// Returns the cached group card or creates and stores an empty one. The key is
        /// comma-joined, e.g. "12,3", and a new card starts with Oid 0 and zero amounts.
        /// </summary>
        private static SkladovaKartaSkupinyCache dejKartuSkupiny(int produktOid, int skupinaOid, Dictionary<string, SkladovaKartaSkupinyCache> dicKartySkupinyProdukty)
        {
            string klic = string.Format("{0},{1}", produktOid, skupinaOid);
            if (!dicKartySkupinyProdukty.TryGetValue(klic, out SkladovaKartaSkupinyCache kartaSkupiny))
            {
                kartaSkupiny = new SkladovaKartaSkupinyCache()
                {
                    ProduktOid = produktOid,
                    SkupinaOid = skupinaOid,
                };
                dicKartySkupinyProdukty.Add(klic, kartaSkupiny);
            }

            return kartaSkupiny;
        }

        static string popisLokace(int lokaceOid, Session session)
        {
            var lo = session.GetObjectByKey<UlozneMisto>(lokaceOid);
            // A missing location returns the "not filled" text, so an Oid of 0 still gives a
            // readable message.
            return (lo != null) ? "lokace " + lo.Kod + " " + lo.Nazev : "lokace nevyplněna";
        }

        static string popisSerie(int serieOid, Session session)
        {
            var sr = session.GetObjectByKey<Serie>(serieOid);
            // The series is described by its Cislo; a missing series gives the "not filled" text.
            return (sr != null) ? "série " + sr.Cislo : "série nevyplněna";
        }

        private static string formatujCastku(decimal cislo)
        {
            // Same dot-separated four-decimal format as for quantities, for amounts.
            return cislo.ToString("f4").Replace(',', '.');
        }

        private static string formatujCenu(decimal cislo)
        {
            // The same format again, for unit prices.
            return cislo.ToString("f4").Replace(',', '.');
        }
    }
}
