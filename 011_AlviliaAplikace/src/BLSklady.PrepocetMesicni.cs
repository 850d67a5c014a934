/*
 * Rebuilds stock balances and recalculates the cost of stock movements from zero, either for all
 * products or for a given set of products widened through transfer links. Quantity balances on
 * per-warehouse cards and money balances on per-warehouse-group cards are reset, then movements
 * are replayed in a fixed order: four passes for earlier years, then one pass for each month of
 * the current year. Closed movements add their stored values, open issues get an average or
 * per-series price, and open transfer receipts take the cost of their linked issues. Each pass
 * commits, cards are saved at the end, and an optional spreadsheet traces one product in one
 * warehouse group.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        
        /// <summary>
        /// Metoda sloužící na kompletní přepočet skladových cen.
        /// </summary>
        /// <param name="ProduktKod">Je-li zadán (společně s parametrem SkupinaSkladuKod) bude tvořen protokol z veškerého přepočtu cen konkrétní položky na konkrétní skupině skladu</param>
        /// <param name="jmenoSouboruProtokol">Název protokolu z přepočtu s cestou k souboru</param>
        /// <param name="SkupinaSkladuKod">Viz 1. parametr</param>
        public static Torravio.Framework.ActionResult PrepoctiSkladoveCenyMesicniCore(String ProduktKod = "", String SkupinaSkladuKod = "", String jmenoSouboruProtokol = "", IEnumerable<int> kliceProduktuKPrepoctu = null)
        {
            // All reads, writes and transactions of the recalculation run on this single session,
            // which is disposed when the method returns, including on the early failure return
            // below.
            using (Session uow = Torravio.Framework.SupervisorCore.GetSession(false))
            {
                // Collects cards whose quantity dropped below zero after an open issue, at most
                // one entry per product and warehouse; a non-empty list turns the result into a
                // failure listing them.
                List<SkladovaKarta> zaporneZustatky = new List<SkladovaKarta>();
                // Counts only open issues whose recalculated price differs from the price they
                // held before; this number appears in the success message.
                int pocetPrepocteno = 0;
                // Passed as the first argument of the result: true selects the success message,
                // and it is set to false when negative balances are found or an exception is
                // caught.
                bool chyba = true;
                // Starts as null; appending with += to a null string yields just the appended
                // text, so the first message needs no special case.
                string poznamkaChyby = null;

                // Its Oid is compared with each document's DataInfo Oid to tell transfer documents
                // apart from other documents.
                DataInfo typPrevodka = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka));
                DataInfo typDodaciList = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList));

                // When this setting is on, products with further breakdown track a separate
                // running quantity, amount and price per series, and open issues are priced from
                // that series instead of from the group card.
                bool jeNastaveneZasobyPrepocetCenySerii = SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie;
                // Holds the last step or movement reached, so the exception message can say where
                // the recalculation stopped.
                String lastPohyb = "Start";
                try
                {
                    // Null means every product is recalculated; otherwise only movements, cards
                    // and group cards of these product keys are touched.
                    List<int> KliceProduktuKPrepoctu = null;
                    if (kliceProduktuKPrepoctu != null)
                    {
                        // The caller's keys are copied into a list so that products reached
                        // through transfers can be appended to it.
                        KliceProduktuKPrepoctu = kliceProduktuKPrepoctu.ToList();
                        // Set when a pass appends at least one new product key; it decides whether
                        // another pass is needed.
                        bool jeStavProtoze = false;
                        // Widens the product set over at most five passes. Example: with keys {A},
                        // a transfer issue of A linked to a receipt of B adds B in pass 1, a
                        // transfer issue of B linked to C adds C in pass 2, and pass 3 finds
                        // nothing new and stops.
                        for (int i = 0; i < 5; i++)
                        {
                            // Issues on transfer documents of the listed products that are linked
                            // to at least one receipt; the linked receipt may belong to another
                            // product.
                            var pohybyKPrepoctuProdukty = new XPQuery<PohybProduktu>(uow)
                                        .Where(f =>
                                               KliceProduktuKPrepoctu.Contains(f.Produkt.Oid)
                                        && f.Strana == DruhPrijemVydejEnum.Výdej && f.Doklad.DataInfo.Oid == typPrevodka.Oid
                                        && f.VazbyVydejeNaPrijmy.Any()
                                        );

                            // Loads the links, and then the receipts they point to, in bulk, so
                            // the loop below does not load them one object at a time.
                            uow.PreFetch(pohybyKPrepoctuProdukty, "VazbyVydejeNaPrijmy");
                            uow.PreFetch(pohybyKPrepoctuProdukty.SelectMany(x => x.VazbyVydejeNaPrijmy), "Prijem");

                            foreach (var item in pohybyKPrepoctuProdukty)
                            {
                                // The receipt's product is added only when that receipt has no
                                // fixed cost, is itself a transfer movement and its product is not
                                // yet in the list.
                                if (item.VazbaNaPrijmovyDoklad?.Prijem?.Produkt != null && item.VazbaNaPrijmovyDoklad.Prijem.PevnaCenaNaklad == false && item.VazbaNaPrijmovyDoklad.Prijem.DP.JePrevod
                                    && !KliceProduktuKPrepoctu.Contains(item.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid))
                                {
                                    KliceProduktuKPrepoctu.Add(item.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid);
                                    jeStavProtoze = true;
                                }
                            }

                            pohybyKPrepoctuProdukty = null;

                            // The reverse direction: receipts on transfer documents of the listed
                            // products that are linked to issues, whose product is added when not
                            // yet listed.
                            pohybyKPrepoctuProdukty = new XPQuery<PohybProduktu>(uow)
                                .Where(f => KliceProduktuKPrepoctu.Contains(f.Produkt.Oid) && f.Strana == DruhPrijemVydejEnum.Příjem && f.Doklad.DataInfo.Oid == typPrevodka.Oid 
                                && f.VazbyPrijmuNaVydeje.Any());

                            uow.PreFetch(pohybyKPrepoctuProdukty, "VazbyPrijmuNaVydeje");
                            uow.PreFetch(pohybyKPrepoctuProdukty.SelectMany(x => x.VazbyPrijmuNaVydeje), "Vydej"); 

                            foreach (var item in pohybyKPrepoctuProdukty)
                            {
                                // Unlike the issue side, the linked issue's fixed-cost flag is not
                                // checked here; only its transfer flag and product are.
                                if (item.VazbaNaVydajovyDoklad?.Vydej?.Produkt != null && item.VazbaNaVydajovyDoklad.Vydej.DP.JePrevod 
                                    && !KliceProduktuKPrepoctu.Contains(item.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid))
                                {
                                    KliceProduktuKPrepoctu.Add(item.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid);
                                    jeStavProtoze = true;
                                }
                            }

                            // No new product was added in this pass, so the set is complete and
                            // the loop ends early.
                            if (!jeStavProtoze) break;

                            // The flag is reset on passes 1 to 4 only, so it can still be true
                            // after the loop only when the fifth pass added something.
                            if (i < 4) jeStavProtoze = false;
                        }
                        // The product set did not settle within five passes, so the method fails
                        // before any transaction starts or any data is changed.
                        if (jeStavProtoze)
                        {
                            poznamkaChyby = "Nelze přepočíst, velký počet položkových převodů";
                            return new ActionResult(false, poznamkaChyby);
                        }
                    }

                    // The log is built only when a product code, a group code and a file name are
                    // all given and not blank.
                    bool vytvoritProtokol = false;
                    // Movements whose document is dated on or before this date are treated as
                    // closed and keep their stored values.
                    DateTime datumProUzavrenyZasoby = UzaverkaZasob.KompletneUzavrenoPoDatum;
                    Workbook protokol = null;
                    Worksheet tabulka = null;
                    // Index of the next log row; rows 0 to 2 hold the title, the product and group
                    // line, and the column headings.
                    int PrepocetProtokolRadek = 3;
                    if (!string.IsNullOrWhiteSpace(ProduktKod) && !string.IsNullOrWhiteSpace(SkupinaSkladuKod)
                        && !string.IsNullOrWhiteSpace(jmenoSouboruProtokol))
                    {
                        vytvoritProtokol = true;

                        protokol = new Workbook();
                        tabulka = protokol.Worksheets[0];
                        // Row 0 carries the run time and closing date, row 1 the product and group
                        // plus the labels over the column blocks, and row 2 the column headings.
                        tabulka[0, 0].SetValue(string.Format("Přepočet cen dne {0} - zásoby uzavřeny po datum {1}", DateTime.Now, datumProUzavrenyZasoby));
                        tabulka[1, 0].SetValue(string.Format("Položka {1} Skupina skladu {2}{0}", Environment.NewLine, ProduktKod, SkupinaSkladuKod));

                        tabulka[2, 0].SetValue("DOKLAD");
                        tabulka.Columns[0].WidthInCharacters = 25;

                        tabulka[2, 1].SetValue("Datum");
                        tabulka.Columns[1].WidthInCharacters = 13;

                        tabulka[2, 2].SetValue("DP");
                        tabulka.Columns[2].WidthInPixels = 25;

                        // Columns 3 to 6 show the group state before the movement: summed
                        // quantity, price and amount, followed by the sign column.
                        tabulka[1, 3].SetValue("Karta před pohybem");
                        tabulka[2, 3].SetValue("Množství K");
                        tabulka.Columns[3].WidthInPixels = 75;

                        tabulka[2, 4].SetValue("Cena K");
                        tabulka.Columns[4].WidthInPixels = 75;

                        tabulka[2, 5].SetValue("Částka K");
                        tabulka.Columns[5].WidthInPixels = 75;

                        tabulka[2, 6].SetValue("+/-");
                        tabulka.Columns[6].WidthInPixels = 30;

                        // Columns 7 to 9 show the movement's own quantity, price and amount as
                        // taken from the document.
                        tabulka[1, 7].SetValue("Pohyb z dokladu");
                        tabulka[2, 7].SetValue("Množství D");
                        tabulka.Columns[7].WidthInPixels = 75;

                        tabulka[2, 8].SetValue("Cena D");
                        tabulka.Columns[8].WidthInPixels = 75;

                        tabulka[2, 9].SetValue("Částka D");
                        tabulka.Columns[9].WidthInPixels = 75;


                        // Columns 10 and 11 show whether the movement was closed and the price it
                        // ended up with.
                        tabulka[2, 10].SetValue("Uzavřeno");
                        tabulka.Columns[10].WidthInPixels = 60;

                        tabulka[2, 11].SetValue("NOVÁ CENA");
                        tabulka.Columns[11].WidthInPixels = 70;

                        // Columns 12 to 14 show the state after the movement; column 15 is left
                        // empty.
                        tabulka[1, 12].SetValue("Zůstatek po pohybu");
                        tabulka[2, 12].SetValue("Množství Z");
                        tabulka.Columns[12].WidthInPixels = 75;

                        tabulka[2, 13].SetValue("Cena Z");
                        tabulka.Columns[13].WidthInPixels = 75;

                        tabulka[2, 14].SetValue("Částka Z");
                        tabulka.Columns[14].WidthInPixels = 75;

                        tabulka[2, 16].SetValue("Série");
                        tabulka.Columns[16].WidthInPixels = 75;
                    }

                    // Locking is turned off for this session and the first transaction starts; it
                    // is committed and restarted after every pass.
                    uow.LockingOption = LockingOption.None;
                    uow.BeginTransaction();

                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení dat");

                    // Načtení všech skladových karet
                    // Neprovádí se nazačátku každého roku, protože po prepocteni je pak nutné najít a
                    // načíst i další karty, které se tam vyskytly v dalším roce

                    XPCollection<SkladovaKarta> skladoveKarty = new XPCollection<SkladovaKarta>(uow, true);
                    if (KliceProduktuKPrepoctu != null)
                    {
                        // With a product set, only cards of those products are loaded, so cards of
                        // other products keep their stored balances.
                        skladoveKarty.Criteria = new InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
                    }

                    // Cards are found by product code joined to warehouse code; parts that are
                    // null become empty text in the key.
                    Dictionary<String, SkladovaKarta> cacheSkladovychKaret = new Dictionary<string, SkladovaKarta>();
                    // Every loaded card's quantity is reset to zero because it is rebuilt from the
                    // replayed movements.
                    foreach (var k in skladoveKarty.ToList())
                    {
                        k.ZustatekMnozstvi = 0;
                        var ckey = $"{k.Polozka?.Kod}{k.Sklad?.Kod}";
                        // A card goes into the cache only when Find returns null for its key, so
                        // the first card seen for a key is the one that receives movements.
                        if (cacheSkladovychKaret.Find(ckey) == null)
                        {
                            cacheSkladovychKaret.Add(ckey, k);
                        }
                    }

                    // Načtení všech skupin skladů
                    XPCollection<SkladovaKartaSkupiny> skupinySkladovychKaret = new XPCollection<SkladovaKartaSkupiny>(uow, true);
                    if (KliceProduktuKPrepoctu != null)
                    {
                        skupinySkladovychKaret.Criteria = new InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
                    }

                    // Group cards are keyed by product code joined to warehouse-group code, and
                    // each money balance starts from zero.
                    Dictionary<String, SkladovaKartaSkupiny> cacheSkupinSkladovychKaret = new Dictionary<string, SkladovaKartaSkupiny>();
                    foreach (var k in skupinySkladovychKaret)
                    {
                        k.ZustatekCastka = 0;
                        var ckey = $"{k.Polozka?.Kod}{k.SkupinaSkladu?.Kod}";
                        if (cacheSkupinSkladovychKaret.Find(ckey) == null)
                        {
                            cacheSkupinSkladovychKaret.Add(ckey, k);
                        }
                    }

                    // Uchování série před pohybem
                    Dictionary<int, CursorPrepocetCenySerie> serieKurzory = new Dictionary<int, CursorPrepocetCenySerie>();

                    // Counts movements across all passes and drives the progress message shown
                    // every 1000 movements.
                    int ipohyb = 0;
                    // Recomputed for every movement by the chain of rules below; true means the
                    // stored values are kept and only added to the balances.
                    bool pohybPodleVychozihoDokladu = false;
                    // Only under this stock accounting variant does a posted accounting document
                    // close its movements.
                    bool chceName = SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby;
                    // Four passes cover earlier years and the last covers the current year; intRok
                    // counts years back from today.
                    int pocetRoku = 5;
                    // Running total of movements loaded so far, used as the denominator in the
                    // progress message.
                    int pocetPohybu = 0;

                    // Prochom se provede vždy pro letošní rok a čtyři předchozí roky
                    for (int intRok = pocetRoku - 1; intRok >= 0; intRok--)
                    {
                        // Earlier years take one pass each; the current year is split into 12
                        // monthly passes, so for current year Y the passes are up to Y-4, Y-3,
                        // Y-2, Y-1, then months 1 to 12 of Y.
                        int pocetMesicu = 0;
                        string kompletniNacitaniDat = string.Format("Uložení pohybů rok {0}", DateTime.Today.Year - intRok);
                        string prubeznyNacitaniDat = string.Format("Načtení pohybů rok {0}", DateTime.Today.Year - intRok);
                        if (intRok == 0)
                        {
                            pocetMesicu = 12;
                        }
                        else
                        {
                            pocetMesicu = 1;
                        }

                        for (int intMesic = 1; intMesic <= pocetMesicu; intMesic++)
                        {
                            // Non-stock movements and items of the rental flag are skipped in
                            // every pass.
                            var pohybyRok = new XPQuery<PohybProduktu>(uow)
                                .Where(x => !x.NeskladovyPohyb && !x.Produkt.JePolozkaPujcovny);
                            if (intRok == 0) //aktuální rok
                            {
                                // The year test is "greater or equal", so in monthly pass M the
                                // current year's month M and the same month of any later-dated
                                // documents are loaded together.
                                pohybyRok = pohybyRok.Where(d => d.Doklad.Datum.Year >= DateTime.Today.Year && d.Doklad.Datum.Month == intMesic);
                                prubeznyNacitaniDat = string.Format("Načtení pohybů rok {0} měsíc {1}", DateTime.Today.Year - intRok, intMesic);
                                kompletniNacitaniDat = string.Format("Uložení pohybů rok {0} měsíc {1}", DateTime.Today.Year - intRok, intMesic);
                            }
                            else if (intRok == (pocetRoku - 1))
                            {
                                // The oldest pass takes everything up to four years back, so all
                                // earlier history is replayed in one go.
                                pohybyRok = pohybyRok.Where(d => d.Doklad.Datum.Year <= (DateTime.Today.Year - intRok));
                            }
                            else
                            {
                                pohybyRok = pohybyRok.Where(d => d.Doklad.Datum.Year == (DateTime.Today.Year - intRok));
                            }
                            if (KliceProduktuKPrepoctu != null)
                            {
                                // The same product filter as for the cards, so only movements of
                                // the chosen products are replayed.
                                pohybyRok = pohybyRok.Where(f => KliceProduktuKPrepoctu.Contains(f.Produkt.Oid));
                            }
                            // Order is year, month, PoradiPrepocetCen, then side: non-transfer
                            // receipts rank 0, transfer issues 1, transfer receipts 2, all other
                            // issues 3. Within one year, month and PoradiPrepocetCen, a transfer
                            // issue is therefore priced before the transfer receipt that sums its
                            // cost, and stock is received before ordinary issues draw on it.
                            pohybyRok = pohybyRok
                                .Where(f => f.Sklad != null)
                                .OrderBy(f => f.Doklad.Datum.Year)
                                .ThenBy(f => f.Doklad.Datum.Month)
                                .ThenBy(f => f.PoradiPrepocetCen)
                                .ThenBy(f => f.Strana == DruhPrijemVydejEnum.Příjem && !f.DP.JePrevod ? 0 :
                                f.DP.JePrevod && f.Strana == DruhPrijemVydejEnum.Výdej ? 1 :
                                f.DP.JePrevod && f.Strana == DruhPrijemVydejEnum.Příjem ? 2 : 3)
                                .ThenBy(f => f.Produkt);

                            SupervisorCore.ShowWaitWindow("Přepočet skladových cen", prubeznyNacitaniDat);

                            // Marks the loading step, so a failure during the query is reported
                            // with its year.
                            lastPohyb = string.Format("Načtení pohybů rok {0}", DateTime.Today.Year - intRok);

                            var epsilon = uow.GetObjectByKey<PohybProduktu>(35021);
                            // The movements are materialised into a list before the loop, and the
                            // loop only iterates over that fixed list while it changes and saves
                            // movements.
                            var listcurbohyby = pohybyRok.ToList();
                            pocetPohybu += listcurbohyby.Count();

                            foreach (var pohyb in listcurbohyby) // iterování pevným ListLocal
                            {
                                // Updated before each movement is handled, so the error message
                                // can name the movement, product and document that failed.
                                lastPohyb = $"Pohyb Oid {pohyb.Oid} Produkt {pohyb.Produkt?.ThisString} Doklad{pohyb.Doklad?.ThisString}";
                                ipohyb++;
                                // Updates the wait window only every 1000 movements, with
                                // processed count over the total loaded so far.
                                if (ipohyb % 1000 == 0)
                                {
                                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen",
                                        string.Format("Rekonstrukce cen rok {2} - {1}/{0}", pocetPohybu, ipohyb, DateTime.Today.Year - intRok));
                                }
                                //kontrola na "prazdny pohyb" kterej vznikl nekdy az spatne
                                if (pohyb.Sklad != null && pohyb.Doklad != null && pohyb.Produkt != null && pohyb.Produkt.JeSkladovaPolozka)
                                {

                                    #region Skladová dvojice zboží na skladě
                                    // vyhledáme skladovou kartu pro pohyb
                                    SkladovaKarta karta = null;
                                    // Same key format as the card cache; a movement in a warehouse
                                    // without a card gets a new card with zero quantity.
                                    string cacheKeyForKarta = $"{pohyb.Produkt?.Kod}{pohyb.Sklad?.Kod}";
                                    if (!cacheSkladovychKaret.TryGetValue(cacheKeyForKarta, out karta))
                                    {
                                        karta = new SkladovaKarta(uow);
                                        karta.Polozka = pohyb.Produkt;
                                        karta.Sklad = pohyb.Sklad;
                                        karta.ZustatekMnozstvi = 0;
                                        // The new card is added to the collection as well, so the
                                        // final save loop saves it and the group-wide quantity
                                        // sums include it.
                                        skladoveKarty.Add(karta);
                                        cacheSkladovychKaret.Add(cacheKeyForKarta, karta);
                                    }

                                    // The card's group card is replaced when it is missing or
                                    // belongs to another product or warehouse group, which happens
                                    // for new cards and for warehouses whose group differs from
                                    // the stored link.
                                    if (karta.KartaSkupiny == null ||
                                        karta.KartaSkupiny.Polozka?.Oid != pohyb.Produkt?.Oid ||
                                        karta.KartaSkupiny.SkupinaSkladu?.Oid != pohyb.Sklad?.Skupina?.Oid)
                                    {
                                        String cacheKeyForKartaSkupiny = $"{pohyb.Produkt?.Kod}{pohyb.Sklad?.Skupina?.Kod}";
                                        SkladovaKartaSkupiny kartaSkupiny = null;
                                        // A group card found in the cache keeps the amount
                                        // accumulated so far in this run; a new one starts at
                                        // zero.
                                        if (!cacheSkupinSkladovychKaret.TryGetValue(cacheKeyForKartaSkupiny, out kartaSkupiny))
                                        {
                                            // je pointa tohoto kódu v tom, že pokud se skladovka zjavila až tady, tak ZustatekCastka je 0,
                                            // pokud bylo ZSK pripravené už dříve, tak se patřičně uchová v cache
                                            kartaSkupiny = new SkladovaKartaSkupiny(uow);
                                            kartaSkupiny.SkupinaSkladu = pohyb.Sklad.Skupina;
                                            kartaSkupiny.Polozka = pohyb.Produkt;
                                            kartaSkupiny.ZustatekCastka = 0;
                                            skupinySkladovychKaret.Add(kartaSkupiny);
                                            cacheSkupinSkladovychKaret.Add(cacheKeyForKartaSkupiny, kartaSkupiny);
                                        }
                                        // Links the card to its group card, so every movement in
                                        // any warehouse of that group adds to one shared money
                                        // balance.
                                        karta.KartaSkupiny = kartaSkupiny;
                                    }                              

                                    #endregion

                                    #region Přepočet skladové ceny

                                    // Zjištění zda se má pohyb uzavřít podle uzávěrky zásob nebo podle účetního dokladu
                                    if (chceName && pohyb.Doklad.JeUcetniDoklad && pohyb.Doklad.JeZuctovan)
                                    {
                                        // The first matching rule decides: a posted accounting
                                        // document under the stock variant closes the movement.
                                        pohybPodleVychozihoDokladu = true;
                                    }
                                    // Pokud je napevno nastavena cena pohybu, pak se zacena uzavřou vždy
                                    else if (pohyb.PevnaCenaNaklad)
                                    {
                                        // A movement with a fixed cost is always closed, so every
                                        // issue priced below has no fixed cost.
                                        pohybPodleVychozihoDokladu = true;
                                    }
                                    // Pokud je doklad uzavřený podle uzávěrky zásob
                                    else if (pohyb.Doklad?.Datum <= datumProUzavrenyZasoby)
                                    {
                                        // Documents dated on or before the stock closing date keep
                                        // their values.
                                        pohybPodleVychozihoDokladu = true;
                                    }
                                    // Uzavře se PP
                                    else if ((pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.Mnozstvi == 0 && pohyb.CenaNaklad == 0 && pohyb.CastkaNaklad != 0))
                                    {
                                        // An issue with zero quantity and zero price but a
                                        // non-zero amount is an amount-only movement and is kept
                                        // as stored.
                                        pohybPodleVychozihoDokladu = true;
                                    }
                                    // Uzavře se PL a ostatní příjmy kromě převodek
                                    else if (pohyb.Strana == DruhPrijemVydejEnum.Příjem && !pohyb.DP.JePrevod)
                                    {
                                        // Every receipt that is not a transfer is closed here, so
                                        // any receipt reaching the open branch below is a transfer
                                        // receipt.
                                        pohybPodleVychozihoDokladu = true;
                                    }
                                    // Uzavře se výdej z převodky pokud byl provedený ze zaúčtované převodky
                                    else if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.DP.JePrevod && pohyb.Doklad.DataInfo.Oid != typPrevodka.Oid
                                        && pohyb.VazbyVydejeNaPrijmy.Any(itemPrijemZPrevodky => itemPrijemZPrevodky.Prijem.Doklad.JeZuctovan))
                                    {
                                        // A transfer issue on a non-transfer document is closed
                                        // when any receipt linked to it lies on a posted document.
                                        pohybPodleVychozihoDokladu = true;
                                    }
                                    else
                                    {
                                        // Everything else is open and gets a recalculated cost.
                                        pohybPodleVychozihoDokladu = false;
                                    }

                                    #endregion

                                    // má se pohyb zapsat do protokolu?
                                    bool firstPohybInCurrentMonth = false;
                                    // Set for every movement of the logged product in the logged
                                    // warehouse group, not only the first one in a month.
                                    if (vytvoritProtokol && pohyb.Produkt.Kod == ProduktKod)
                                    {
                                        if (pohyb.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                        {
                                            firstPohybInCurrentMonth = true;

                                        }
                                    }

                                    #region Základní pravidlo přepočtu ceny pohybu

                                    // Pokud je pohyb uzavřen podle dokladu
                                    if (pohybPodleVychozihoDokladu)
                                    {
                                        if (firstPohybInCurrentMonth)
                                        {
                                            // Logs the group state before the movement: the
                                            // quantity summed over all cards of the product in
                                            // this warehouse group, and the group's money balance.
                                            doplnprotokol(tabulka, PrepocetProtokolRadek, pohyb, true,
                                                skladoveKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu)
                                                .Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);

                                            PrepocetProtokolRadek++;
                                        }
                                        // Closed movements add their stored quantity, rounded to 3
                                        // places, and their stored amount, rounded to 2 places,
                                        // multiplied by the integer value of Strana, so the side
                                        // sets the sign of the change.
                                        karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (Int32)pohyb.Strana, 3);
                                        karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (Int32)pohyb.Strana, 2);
                                        // Series balances are updated only for products with
                                        // further breakdown, a series set on the movement and the
                                        // series setting on.
                                        if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && jeNastaveneZasobyPrepocetCenySerii)
                                        {
                                            int urcSerieId = pohyb.Serie.Oid;
                                            CursorPrepocetCenySerie urcSerieCursor;
                                            // A series met for the first time gets a new cursor
                                            // with zero quantity and amount.
                                            serieKurzory.TryGetValue(urcSerieId, out urcSerieCursor);
                                            if (urcSerieCursor == null)
                                            {
                                                urcSerieCursor = new CursorPrepocetCenySerie();
                                                urcSerieCursor.SerieOid = urcSerieId;
                                                serieKurzory.Add(urcSerieId, urcSerieCursor);
                                            }
                                            urcSerieCursor.Mnozstvi += pohyb.Mnozstvi * (Int32)pohyb.Strana;
                                            urcSerieCursor.Castka += pohyb.CastkaNaklad * (Int32)pohyb.Strana;
                                            // The last price is refreshed only while the series
                                            // quantity is non-zero, so after a series is used up
                                            // it keeps its last average for later issues.
                                            if (urcSerieCursor.Mnozstvi != 0)
                                            {
                                                urcSerieCursor.PosledniCena = AXMath.Round(urcSerieCursor.Castka / Convert.ToDecimal(urcSerieCursor.Mnozstvi), 4);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (firstPohybInCurrentMonth)
                                        {
                                            // Logs the state before the open movement; its new
                                            // values are filled into the same row once they are
                                            // known.
                                            doplnprotokol(tabulka, PrepocetProtokolRadek, pohyb, false,
                                                skladoveKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu)
                                                .Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
                                            PrepocetProtokolRadek++;
                                        }

                                        if (pohyb.Strana == DruhPrijemVydejEnum.Výdej)
                                        {
                                            #region Výpočet nákladu u výdejů

                                            decimal cenaPohybu = 0;

                                            if (pohyb.PevnaCenaNaklad)
                                            {
                                                // Zvláštní pohyb s určenou cenou třeba při uskladnění
                                                cenaPohybu = pohyb.CenaNaklad;
                                            }
                                            else
                                            {
                                                // Pokud se jedná o evidenci položky pouze jako celek, tak se cena počítá ze skladové karty,
                                                // pokud je vedena položka jako série, pak se vrací cena vedena u série
                                                if (pohyb.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || pohyb.Serie == null || !jeNastaveneZasobyPrepocetCenySerii)
                                                {
                                                    // The quantity is summed over all cards of this
                                                    // product whose warehouse lies in this card's group,
                                                    // matching the scope of the group's money balance.
                                                    // Example: group amount 1500.00 with cards holding
                                                    // 120 and 30 gives 150 and a price of 10.0000.
                                                    double karZustSum = skladoveKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu)
                                                                   .Sum(x => x.ZustatekMnozstvi);
                                                    // Rounding to 4 places lets tiny leftovers from
                                                    // repeated additions count as zero stock.
                                                    karZustSum = AXMath.Round(karZustSum, 4);
                                                    // With no stock in the group the average cannot be
                                                    // formed, so the price falls back below.
                                                    if (karZustSum == 0)
                                                    {
                                                        cenaPohybu = 0;
                                                    }
                                                    else
                                                    {
                                                        cenaPohybu = AXMath.Round(karta.KartaSkupiny.ZustatekCastka / Convert.ToDecimal(karZustSum), 4);
                                                    }
                                                    // A zero average falls back to the product's cost
                                                    // price, then to its last purchase price.
                                                    if (cenaPohybu == 0)
                                                    {
                                                        cenaPohybu = pohyb.Produkt.CenaNaklad;
                                                    }
                                                    if (cenaPohybu == 0)
                                                    {
                                                        cenaPohybu = pohyb.Produkt.PosledniNakupCena;
                                                    }
                                                }
                                                else
                                                {
                                                    // Series pricing: the series' own running amount
                                                    // divided by its quantity, or its last price when
                                                    // the quantity has reached zero.
                                                    int urcSerieId = pohyb.Serie.Oid;
                                                    CursorPrepocetCenySerie urcSerieCursor;
                                                    serieKurzory.TryGetValue(urcSerieId, out urcSerieCursor);
                                                    if (urcSerieCursor == null)
                                                    {
                                                        // A series with no earlier movement in this run has
                                                        // no cursor and is priced at zero, without the
                                                        // product-level fallbacks.
                                                        cenaPohybu = 0;
                                                    }
                                                    else
                                                    {
                                                        double urcSerieCursorMnozstvi = AXMath.Round(urcSerieCursor.Mnozstvi, 4);
                                                        if (urcSerieCursorMnozstvi != 0)
                                                        {
                                                            cenaPohybu = AXMath.Round(urcSerieCursor.Castka / Convert.ToDecimal(urcSerieCursorMnozstvi), 4);
                                                        }
                                                        else
                                                        {
                                                            cenaPohybu = urcSerieCursor.PosledniCena;
                                                        }
                                                    }
                                                }
                                                // Pokud se cena liší od aktuálně vedené ceny, pak se to započítá mezi opravené
                                                if (pohyb.CenaNaklad != cenaPohybu) pocetPrepocteno++;

                                                // The issue takes the new price, and its amount is
                                                // recomputed from quantity. Example: 7 units at
                                                // 10.0000 give 70.00, rounded to 2 places.
                                                pohyb.CenaNaklad = cenaPohybu;
                                                pohyb.CastkaNaklad = AXMath.Round((Convert.ToDecimal(pohyb.Mnozstvi) * cenaPohybu), 2);
                                            }

                                            if (firstPohybInCurrentMonth)
                                            {
                                                // Completes the log row written above with the
                                                // recalculated values.
                                                doplnprotokol(tabulka, PrepocetProtokolRadek - 1, pohyb);
                                            }

                                            // The issue is applied to the balances with its new
                                            // amount, so later issues in the group are averaged
                                            // from the updated stock.
                                            karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (Int32)pohyb.Strana, 3);
                                            karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (Int32)pohyb.Strana, 2);
                                            if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && jeNastaveneZasobyPrepocetCenySerii)
                                            {
                                                int urcSerieId = pohyb.Serie.Oid;
                                                CursorPrepocetCenySerie urcSerieCursor;
                                                serieKurzory.TryGetValue(urcSerieId, out urcSerieCursor);
                                                if (urcSerieCursor == null)
                                                {
                                                    urcSerieCursor = new CursorPrepocetCenySerie();
                                                    urcSerieCursor.SerieOid = urcSerieId;
                                                    serieKurzory.Add(urcSerieId, urcSerieCursor);
                                                }
                                                urcSerieCursor.Mnozstvi += pohyb.Mnozstvi * (Int32)pohyb.Strana;
                                                urcSerieCursor.Castka += pohyb.CastkaNaklad * (Int32)pohyb.Strana;
                                                if (urcSerieCursor.Mnozstvi != 0)
                                                {
                                                    urcSerieCursor.PosledniCena = AXMath.Round(urcSerieCursor.Castka / Convert.ToDecimal(urcSerieCursor.Mnozstvi), 4);
                                                }
                                            }

                                            // Only open issues are checked: a card below zero
                                            // after rounding to 3 places is recorded once per
                                            // product and warehouse.
                                            if (AXMath.Round(karta.ZustatekMnozstvi, 3) < 0 && zaporneZustatky.Count(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid) == 0)
                                            {
                                                zaporneZustatky.Add(karta);
                                            }

                                            #endregion
                                        }
                                        else
                                        {
                                            #region Výpočet výnosu u příjmů

                                            decimal nakladPohybu = 0;

                                            // For a receipt linked to a delivery-note transfer,
                                            // the cost is quantity times the highest cost price
                                            // among that delivery note's movements of the same
                                            // product, or zero when there is none.
                                            if (pohyb.Doklad is Prijemka && ((Prijemka)pohyb.Doklad).DLprevod != null)
                                            {
                                                nakladPohybu = Convert.ToDecimal(pohyb.Mnozstvi) *
                                                    ((Prijemka)pohyb.Doklad).DLprevod.PohybyProduktu.Where(x => x.Produkt.Oid == pohyb.Produkt.Oid).Max(x => (decimal?)x.CenaNaklad) ?? 0;
                                            }
                                            else
                                            {
                                                // Otherwise the cost is the sum of the linked
                                                // issues' amounts, which the ordering has already
                                                // recalculated when they share year, month and
                                                // PoradiPrepocetCen.
                                                nakladPohybu = pohyb.VazbyPrijmuNaVydeje.Sum(x => x.Vydej.CastkaNaklad);
                                            }

                                            // The receipt's revenue and cost amounts are both set
                                            // to the transferred cost.
                                            pohyb.CastkaVynos = nakladPohybu;
                                            pohyb.CastkaNaklad = nakladPohybu;

                                            decimal pohybCena = pohyb.CenaNaklad;
                                            // With non-zero quantity the price is the cost divided
                                            // by quantity rounded to whole units, e.g. 100.00 for
                                            // 3 units gives 33; with zero quantity the stored
                                            // price stays.
                                            if (pohyb.Mnozstvi != 0)
                                            {
                                                pohybCena = (AXMath.Round(nakladPohybu / Convert.ToDecimal(pohyb.Mnozstvi), 0));
                                            }

                                            // Revenue price and cost price are set to the same
                                            // value.
                                            pohyb.CenaVynos = pohybCena;
                                            pohyb.CenaNaklad = pohybCena;

                                            if (firstPohybInCurrentMonth)
                                            {
                                                doplnprotokol(tabulka, PrepocetProtokolRadek - 1, pohyb);
                                            }

                                            // The receipt adds its quantity and its transferred
                                            // cost to the card and group balances, so later issues
                                            // are averaged including it.
                                            karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (Int32)pohyb.Strana, 3);
                                            karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (Int32)pohyb.Strana, 2);
                                            if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && jeNastaveneZasobyPrepocetCenySerii)
                                            {
                                                int urcSerieId = pohyb.Serie.Oid;
                                                CursorPrepocetCenySerie urcSerieCursor;
                                                serieKurzory.TryGetValue(urcSerieId, out urcSerieCursor);
                                                if (urcSerieCursor == null)
                                                {
                                                    urcSerieCursor = new CursorPrepocetCenySerie();
                                                    urcSerieCursor.SerieOid = urcSerieId;
                                                    serieKurzory.Add(urcSerieId, urcSerieCursor);
                                                }
                                                urcSerieCursor.Mnozstvi += pohyb.Mnozstvi * (Int32)pohyb.Strana;
                                                urcSerieCursor.Castka += pohyb.CastkaNaklad * (Int32)pohyb.Strana;
                                                if (urcSerieCursor.Mnozstvi != 0)
                                                {
                                                    urcSerieCursor.PosledniCena = AXMath.Round(urcSerieCursor.Castka / Convert.ToDecimal(urcSerieCursor.Mnozstvi), 4);
                                                }
                                            }

                                            #endregion
                                        }

                                        // Only open movements are saved; closed ones were not
                                        // changed.
                                        pohyb.Save();
                                    }

                                    #endregion
                                }
                            }

                            SupervisorCore.ShowWaitWindow("Přepočet skladových cen", kompletniNacitaniDat);
                            // Committing after each pass keeps each transaction limited to one
                            // pass; a later failure rolls back only the pass in progress.
                            uow.CommitTransaction();
                            uow.BeginTransaction();
                            listcurbohyby = null;
                            // The pass's movement list is dropped and memory collected before the
                            // next pass loads its movements.
                            GC.Collect();
                        }

                    }

                    // uložení skladovek s prepočítanýma zůstatkama za všechny roky
                    foreach (var zaz in skladoveKarty)
                    {
                        // Cards, including those created during the run, are saved only after all
                        // passes, with balances covering the whole history.
                        zaz.Save();
                    }

                    foreach (var zaz in skupinySkladovychKaret)
                    {
                        // Group cards are saved the same way, holding the money balance
                        // accumulated over all passes.
                        zaz.Save();
                    }

                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Závěrečné uložení dat");
                    // Commits the card saves in the transaction opened after the last pass.
                    uow.CommitTransaction();

                    SupervisorCore.HideWaitForm();

                    if (vytvoritProtokol && protokol != null)
                    {
                        // The log is written as an Xlsx file only when it was requested and built.
                        protokol.SaveDocument(jmenoSouboruProtokol, DocumentFormat.Xlsx);
                    }
                    // Negative balances make the result a failure whose message lists each product
                    // and warehouse, sorted by product text, while the recalculated data stays
                    // committed.
                    if (zaporneZustatky.Count != 0)
                    {
                        foreach (var item in zaporneZustatky.OrderBy(x => x.Polozka.ThisString))
                        {
                            poznamkaChyby += string.Format("Výdej do mínusu: Produkt {0} Sklad {1}{2}", item.Polozka.ThisString, item.Sklad.ThisString, Environment.NewLine);
                        }
                        chyba = false;
                    }
                }
                catch (Exception ex)
                {
                    // Rolls back only the open transaction; passes committed before the failure
                    // stay in the database.
                    if (uow.InTransaction) uow.RollbackTransaction();
                    chyba = false;
                    // The message carries the last step or movement reached and the full exception
                    // text, each on its own line.
                    poznamkaChyby += string.Format("Neočekávaná chyba:{2}{0}{2}{1}{2}",lastPohyb, ex.ToString(), Environment.NewLine);
                }
                // The success message reports how many open issues changed their price; otherwise
                // the collected messages are returned.
                return new ActionResult(chyba, chyba ? String.Format("Přepočet ukončen, skladová cena opravena u {0} výdejů.", pocetPrepocteno)
                      : poznamkaChyby);
            }
        }
    }
}
