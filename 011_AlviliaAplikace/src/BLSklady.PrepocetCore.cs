/*
 * Recomputes stock cost prices by replaying every stock movement in date order and rebuilding the
 * balances of the stock cards as it goes. Each issue that isn't fixed is priced at the moving
 * average of its product within the warehouse group, or within its series when the series setting
 * is on. Each transfer receipt takes the amount of the issues it is linked to. Movements are
 * committed one year bucket at a time, and the cards at the end. An optional spreadsheet log
 * traces one product in one warehouse group.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

public partial class BLSklady
{
    /// <summary>
    /// Pass ProduktKod, SkupinaSkladuKod and jmenoSouboruProtokol together to write the log
    /// workbook to that file. kliceProduktuKPrepoctu limits the run to those product Oids, widened
    /// along transfer links; null recalculates every product.
    /// </summary>
    public static ActionResult PrepoctiSkladoveCenyCore(string ProduktKod = "",
        string SkupinaSkladuKod = "",
        string jmenoSouboruProtokol = "",
        IEnumerable<int> kliceProduktuKPrepoctu = null!)
    {
        using var S = SupervisorCore.GetSession(false);

        // Cards whose quantity fell below zero after a recomputed issue, at most one per product
        // and warehouse; if any are listed, the run reports failure.
        var ZapornaPolozkaSeznam = new List<SkladovaKarta>();
        // Counts recomputed issues whose new cost price differs from the stored one; it is
        // reported in the success message.
        var OpravaCenKvydejum = 0;
        var priznakUspech = true;
        // Starts as null and is only appended with +=; C# treats a null string as empty when
        // concatenating.
        string poznamkaPrepoctu = null!;

        DataInfo typPrevodka = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka));
        DataInfo typDodaciList = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList));

        bool bolo10008 = SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie;
        // The text describing the last step reached, put into the error message when an exception
        // is caught.
        string contextLastOid = "Start";

        try
        {
            // The keys are copied into a List so that products reached through transfer links can
            // be added to the set.
            List<int>? KliceProduktuKPrepoctu = null;
            if (kliceProduktuKPrepoctu != null)
            {
                KliceProduktuKPrepoctu = kliceProduktuKPrepoctu.ToList();

                var pocitadloOprav = false;
                // Widens the key set to a closure. On each pass, issues on transfer documents of
                // included products add the product of their linked receipt, and transfer receipts
                // add the product of their linked issue. At most five passes are made.
                for (var oprava = 0; oprava < 5; oprava++)
                {
                    var pohybyProduktu = S.Query<PohybProduktu>()
                        .Where(x =>
                                KliceProduktuKPrepoctu.Contains(x.Produkt.Oid)
                                && x.Strana == DruhPrijemVydejEnum.Výdej
                                && x.Doklad.DataInfo.Oid == typPrevodka.Oid
                                && x.VazbyVydejeNaPrijmy.Any()
                            );

                    // Prefetching the links and their receipts in bulk avoids a separate load for
                    // each movement in the loop below.
                    S.PreFetch(pohybyProduktu, nameof(PohybProduktu.VazbyVydejeNaPrijmy));
                    S.PreFetch(pohybyProduktu.SelectMany(x => x.VazbyVydejeNaPrijmy), nameof(VazbaRadkuPrevodky.Prijem));

                    foreach (var pohyb in pohybyProduktu)
                    {
                        // A linked receipt with a fixed cost, or one whose document type isn't a
                        // transfer, keeps its own amount, so its product doesn't need adding.
                        if (pohyb.VazbaNaPrijmovyDoklad?.Prijem?.Produkt != null
                            && !pohyb.VazbaNaPrijmovyDoklad.Prijem.PevnaCenaNaklad
                            && pohyb.VazbaNaPrijmovyDoklad.Prijem.DP.JePrevod
                            && !KliceProduktuKPrepoctu.Contains(pohyb.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid))
                        {
                            KliceProduktuKPrepoctu.Add(pohyb.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid);
                            pocitadloOprav = true;
                        }
                    }

                    pohybyProduktu = null;

                    pohybyProduktu = S.Query<PohybProduktu>()
                       .Where(x =>
                                KliceProduktuKPrepoctu.Contains(x.Produkt.Oid)
                                && x.Strana == DruhPrijemVydejEnum.Příjem
                                && x.Doklad.DataInfo.Oid == typPrevodka.Oid
                                && x.VazbyPrijmuNaVydeje.Any()
                            );
                    S.PreFetch(pohybyProduktu, nameof(PohybProduktu.VazbyPrijmuNaVydeje));
                    S.PreFetch(pohybyProduktu.SelectMany(x => x.VazbyPrijmuNaVydeje), nameof(VazbaRadkuPrevodky.Vydej));

                    foreach (var pohyb in pohybyProduktu)
                    {
                        if (pohyb.VazbaNaVydajovyDoklad?.Vydej?.Produkt != null
                            && pohyb.VazbaNaVydajovyDoklad.Vydej.DP.JePrevod
                            && !KliceProduktuKPrepoctu.Contains(pohyb.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid))
                        {
                            KliceProduktuKPrepoctu.Add(pohyb.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid);
                            pocitadloOprav = true;
                        }
                    }

                    // The loop stops early on the first pass that adds nothing. The flag is
                    // cleared after passes 1 to 4 but not after pass 5, so after the loop it is
                    // true only if pass 5 still added a product.
                    if (!pocitadloOprav)
                        break;
                    if (oprava < 4)
                        pocitadloOprav = false;
                }

                // Aborts before any transaction begins, so no data has been changed yet.
                if (pocitadloOprav)
                {
                    poznamkaPrepoctu = "Nelze přepočíst, velký počet položkových převodů";
                    return new ActionResult(false, poznamkaPrepoctu);
                }
            }


            var uzavreno = false;
            // Movements dated on or before this date keep their stored cost.
            var UzavrenoPoDatum = UzaverkaZasob.KompletneUzavrenoPoDatum;
            DevExpress.Spreadsheet.Worksheet? plan1 = null;
            DevExpress.Spreadsheet.Workbook? workbook = null;
            // Rows 0 to 2 hold the title and the column headings, so log rows start at index 3 and
            // advance by one per traced movement.
            int pomRadekProtokol = 3;
            // The log is created only when all three strings are non-blank. After that, uzavreno
            // marks that the log is active.
            if (!string.IsNullOrWhiteSpace(ProduktKod) &&
                !string.IsNullOrWhiteSpace(SkupinaSkladuKod) &&
                !string.IsNullOrWhiteSpace(jmenoSouboruProtokol))
            {
                uzavreno = true;
                workbook = new DevExpress.Spreadsheet.Workbook();
                plan1 = workbook.Worksheets[0];
                plan1[0, 0].SetValue($"Přepočet cen dne {DateTime.Now} - zásoby uzavřeny po datum {UzavrenoPoDatum}");
                plan1[1, 0].SetValue($"Položka {ProduktKod} Skupina skladu {SkupinaSkladuKod}{Environment.NewLine}");
                plan1[2, 0].SetValue("DOKLAD");
                plan1.Columns[0].WidthInCharacters = 25;
                plan1[2, 1].SetValue("Datum");
                plan1.Columns[1].WidthInCharacters = 13;
                plan1[2, 2].SetValue("DP");
                plan1.Columns[2].WidthInPixels = 25;
                plan1[1, 3].SetValue("Karta před pohybem");
                plan1[2, 3].SetValue("Množství K");
                plan1.Columns[3].WidthInPixels = 75;
                plan1[2, 4].SetValue("Cena K");
                plan1.Columns[4].WidthInPixels = 75;
                plan1[2, 5].SetValue("Částka K");
                plan1.Columns[5].WidthInPixels = 75;
                plan1[2, 6].SetValue("+/-");
                plan1.Columns[6].WidthInPixels = 30;
                plan1[1, 7].SetValue("Pohyb z dokladu");
                plan1[2, 7].SetValue("Množství D");
                plan1.Columns[7].WidthInPixels = 75;
                plan1[2, 8].SetValue("Cena D");
                plan1.Columns[8].WidthInPixels = 75;
                plan1[2, 9].SetValue("Částka D");
                plan1.Columns[9].WidthInPixels = 75;
                plan1[2, 10].SetValue("Uzavřeno");
                plan1.Columns[10].WidthInPixels = 60;
                plan1[2, 11].SetValue("NOVÁ CENA");
                plan1.Columns[11].WidthInPixels = 70;
                plan1[1, 12].SetValue("Zůstatek po pohybu");
                plan1[2, 12].SetValue("Množství Z");
                plan1.Columns[12].WidthInPixels = 75;
                plan1[2, 13].SetValue("Cena Z");
                plan1.Columns[13].WidthInPixels = 75;
                plan1[2, 14].SetValue("Částka Z");
                plan1.Columns[14].WidthInPixels = 75;
                plan1[2, 16].SetValue("Série");
                plan1.Columns[16].WidthInPixels = 75;

            }

            // With XPO locking off, saving the cards and movements isn't checked against
            // concurrent changes made elsewhere.
            S.LockingOption = LockingOption.None;
            S.BeginTransaction();

            SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení dat");

            // With keys, only the cards of those products are loaded and rebuilt; otherwise every
            // card is.
            var XPCzZKarty = new XPCollection<SkladovaKarta>(S, true);
            if (KliceProduktuKPrepoctu != null)
                XPCzZKarty.Criteria = new InOperator(nameof(SkladovaKarta.Polozka) + "." + nameof(DatovyObjekt.Oid),
                    KliceProduktuKPrepoctu);

            var dicZKarty = new Dictionary<string, SkladovaKarta>();
            // The quantities are zeroed so that the balance is rebuilt purely from the replayed
            // movements. A card is indexed by product code followed by warehouse code only when
            // Find returns null for that key.
            foreach (SkladovaKarta zk in XPCzZKarty.ToList())
            {
                zk.ZustatekMnozstvi = 0;
                var key = $"{zk.Polozka?.Kod}{zk.Sklad?.Kod}";
                if (dicZKarty.Find(key) == null)
                    dicZKarty.Add(key, zk);
            }

            var XPCzZKartySkupiny = new XPCollection<SkladovaKartaSkupiny>(S, true);
            if (KliceProduktuKPrepoctu != null)
                XPCzZKartySkupiny.Criteria = new InOperator(nameof(SkladovaKartaSkupiny.Polozka) + "." + nameof(DatovyObjekt.Oid), KliceProduktuKPrepoctu);

            var dicZKartySkupiny = new Dictionary<string, SkladovaKartaSkupiny>();
            foreach (SkladovaKartaSkupiny zk in XPCzZKartySkupiny)
            {
                // A group card carries the amount for a product in a warehouse group. The group
                // quantity is the sum over the warehouse cards whose warehouse belongs to that
                // group.
                zk.ZustatekCastka = 0;
                var key = $"{zk.Polozka?.Kod}{zk.SkupinaSkladu?.Kod}";
                if (dicZKartySkupiny.Find(key) == null)
                    dicZKartySkupiny.Add(key, zk);
            }

            // One running quantity, amount and last price per series Oid, kept across all year
            // buckets.
            var sledovacListprepoctuCenSeriiu = new Dictionary<int, CursorPrepocetCenySerie>();
            int pocitadlozpracovano = 0;
            var PevnacenaNaklad = false;



            // pohyby načítat postupně po letech 
            bool ucetni = SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby;
            // Five buckets are loaded from oldest to newest. With current year Y they are:
            // everything up to Y−4, then Y−3, Y−2 and Y−1 exactly, then Y and later.
            int RozsahPohybuZLet = 5;
            int pocitadloCelkem = 0;

            for (var intRok = RozsahPohybuZLet - 1; intRok >= 0; intRok--)
            {
                // Non-stock movements, rental items and movements without a product never change
                // the balances.
                var dotaz = S.Query<PohybProduktu>()
                    .Where(x => !x.NeskladovyPohyb && x.Produkt != null && !x.Produkt.JePolozkaPujcovny);

                if (intRok == 0)
                    dotaz = dotaz.Where(x => x.Doklad.Datum.Year >= DateTime.Today.Year);
                else if (intRok == RozsahPohybuZLet - 1)
                    dotaz = dotaz.Where(x => x.Doklad.Datum.Year <= DateTime.Today.Year - intRok);
                else
                    dotaz = dotaz.Where(x => x.Doklad.Datum.Year == DateTime.Today.Year - intRok);

                // Within a day the order is PoradiPrepocetCen, then non-transfer receipts, then
                // transfer issues, then transfer receipts, then everything else. Issues are priced
                // from the balance built so far, and a transfer receipt copies the amount of its
                // already-priced issue. With keys the order is the same.
                if (KliceProduktuKPrepoctu != null)
                    dotaz = dotaz.Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid));
                // Movements without a warehouse are excluded because the card key needs the
                // warehouse code.
                dotaz = dotaz.Where(x => x.Sklad != null)
                    .OrderBy(x => x.Doklad.Datum.Date)
                    .ThenBy(x => x.PoradiPrepocetCen)
                    .ThenBy(x => x.Strana == DruhPrijemVydejEnum.Příjem && !x.DP.JePrevod ? 0 :
                                 x.DP.JePrevod && x.Strana == DruhPrijemVydejEnum.Výdej ? 1 :
                                 x.DP.JePrevod && x.Strana == DruhPrijemVydejEnum.Příjem ? 2 : 3)
                     .ThenBy(x => x.Produkt);

                SupervisorCore.ShowWaitWindow("Přepočet skladových cen", string.Format("Načtení pohybů rok {0}", DateTime.Today.Year - intRok));
                contextLastOid = $"Načtení pohybů rok {DateTime.Today.Year - intRok}";

                var obj = S.GetObjectByKey<PohybProduktu>(35021);

                var pohyby = dotaz.ToList();

                // The total grows as each bucket loads, so the progress text only counts the years
                // loaded so far.
                pocitadloCelkem += pohyby.Count();

                foreach (var pohyb in pohyby)
                {
                    contextLastOid = $"Pohyb Oid {pohyb.Oid} Produkt {pohyb.Produkt?.ThisString} Doklad{(pohyb.Doklad)?.ThisString}";
                    pocitadlozpracovano++;
                    // The wait window is refreshed every 1000 movements, not on every one.
                    if ((pocitadlozpracovano) % 1000 == 0)
                        SupervisorCore.ShowWaitWindow("Přepočet skladových cen",
                                                      string.Format("Rekonstrukce cen rok {2} - {1}/{0}",
                                                      pocitadloCelkem, pocitadlozpracovano, DateTime.Today.Year - intRok));

                    // Products that aren't stock items are skipped entirely and are neither saved
                    // nor counted.
                    if (pohyb.Sklad is not null && pohyb.Doklad is not null && pohyb.Produkt is not null && pohyb.Produkt.JeSkladovaPolozka)
                    {
                        var key = $"{pohyb.Produkt?.Kod}{pohyb.Sklad?.Kod}";

                        // A movement for a product and warehouse with no existing card creates
                        // one. It is added to the collection so that it is saved at the end and
                        // included in the group quantity sums.
                        if (!(dicZKarty!.TryGetValue(key, out var karta)))
                        {
                            karta = new SkladovaKarta(S);
                            karta.Polozka = pohyb.Produkt;
                            karta.Sklad = pohyb.Sklad;
                            karta.ZustatekMnozstvi = 0;
                            XPCzZKarty.Add(karta);
                            dicZKarty.Add(key, karta);
                        }

                        // The group card is reattached when it is missing or no longer matches the
                        // product or the warehouse's current group. It is looked up, or created,
                        // by product code followed by group code.
                        if (karta.KartaSkupiny == null ||
                            karta.KartaSkupiny?.Polozka?.Oid != pohyb.Produkt?.Oid ||
                            karta.KartaSkupiny?.SkupinaSkladu?.Oid != pohyb.Sklad?.Skupina?.Oid)
                        {
                            var keyZkSkupiny = $"{pohyb.Produkt?.Kod}{pohyb.Sklad?.Skupina?.Kod}";
                            if (!(dicZKartySkupiny!.TryGetValue(keyZkSkupiny, out var kartaSkupiny)))
                            {
                                kartaSkupiny = new SkladovaKartaSkupiny(S);
                                kartaSkupiny.SkupinaSkladu = pohyb.Sklad.Skupina;
                                kartaSkupiny.Polozka = pohyb.Produkt;
                                kartaSkupiny.ZustatekCastka = 0;
                                XPCzZKartySkupiny.Add(kartaSkupiny);
                                dicZKartySkupiny.Add(keyZkSkupiny, kartaSkupiny);
                            }

                            karta.KartaSkupiny = kartaSkupiny;
                        }

                        // The checks run in order and the first match decides. A movement keeps
                        // its amount if it is a posted accounting document under variant A, is
                        // flagged with a fixed cost, falls on or before the closure date, is a
                        // zero-quantity issue carrying only a value correction, or is a
                        // non-transfer receipt. Everything else is recomputed.
                        if (ucetni && pohyb.Doklad.JeUcetniDoklad && pohyb.Doklad.JeZuctovan)
                            PevnacenaNaklad = true;
                        else if (pohyb.PevnaCenaNaklad)
                            PevnacenaNaklad = true;
                        else if (pohyb.Doklad?.Datum <= UzavrenoPoDatum)
                            PevnacenaNaklad = true;
                        else if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.Mnozstvi == 0 && (pohyb.CenaNaklad == 0 && pohyb.CastkaNaklad != 0))
                            PevnacenaNaklad = true;
                        else if (pohyb.Strana == DruhPrijemVydejEnum.Příjem && !pohyb.DP.JePrevod)
                            PevnacenaNaklad = true;
                        else if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.DP.JePrevod && pohyb.Doklad.DataInfo.Oid != typPrevodka.Oid)
                        {
                            // A transfer issue on a document other than a Prevodka stays fixed
                            // once any linked receipt's document is posted, so its amount isn't
                            // moved away from a posted receipt.
                            if (pohyb.VazbyVydejeNaPrijmy.Any(x => x.Prijem.Doklad.JeZuctovan))
                                PevnacenaNaklad = true;
                            else
                                PevnacenaNaklad = false;
                        }
                        else
                            PevnacenaNaklad = false;

                        // Only movements of the traced product inside the traced warehouse group
                        // are written to the log.
                        var ZapSeznamPrvni = false;
                        if (uzavreno)
                        {
                            if (ProduktKod == pohyb.Produkt.Kod)
                            {
                                if (pohyb.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                {
                                    ZapSeznamPrvni = true;
                                }
                            }
                        }

                        if (PevnacenaNaklad)
                        {
                            if (ZapSeznamPrvni)
                            {
                                // Logs the state before the movement: the quantity summed over the
                                // group's cards and the group card's amount.
                                doplnprotokol(plan1!, pomRadekProtokol, pohyb, true,
                                    XPCzZKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi),
                                    karta.KartaSkupiny!.ZustatekCastka);

                                pomRadekProtokol += 1;
                            }
                            // Quantity and amount are multiplied by (int)Strana, so the enum's
                            // numeric value gives the sign. The quantity is kept to 3 decimals and
                            // the amount to 2.
                            karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
                            karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (int)pohyb.Strana, 2);

                            // Fixed movements feed the series cursor too, so later issues from the
                            // same series are priced from all of its movements.
                            if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && bolo10008)
                            {
                                if (!sledovacListprepoctuCenSeriiu.TryGetValue(pohyb.Serie.Oid, out CursorPrepocetCenySerie? pomCursor))
                                {
                                    pomCursor = new CursorPrepocetCenySerie();
                                    pomCursor.SerieOid = pohyb.Serie.Oid;
                                    sledovacListprepoctuCenSeriiu.Add(pomCursor.SerieOid, pomCursor);
                                }
                                pomCursor.Mnozstvi += (pohyb.Mnozstvi * (int)(pohyb.Strana));
                                pomCursor.Castka += (pohyb.CastkaNaklad * (int)(pohyb.Strana));
                                // PosledniCena is updated only while the series quantity is
                                // non-zero. This keeps the last valid price for when the series is
                                // fully issued.
                                if (pomCursor.Mnozstvi != 0d)
                                    pomCursor.PosledniCena = AXMath.Round((pomCursor.Castka / Convert.ToDecimal(pomCursor.Mnozstvi)), 4);
                            }
                        }
                        else
                        {
                            if (ZapSeznamPrvni)
                            {
                                doplnprotokol(plan1!, pomRadekProtokol, pohyb, false,
                                    XPCzZKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi),
                                    karta.KartaSkupiny.ZustatekCastka);
                                pomRadekProtokol += 1;
                            }

                            if (pohyb.Strana == DruhPrijemVydejEnum.Výdej)
                            {
                                decimal pomCenaNaklad = 0m;
                                if (pohyb.PevnaCenaNaklad)
                                {
                                    pomCenaNaklad = pohyb.CenaNaklad;
                                }
                                else
                                {
                                    // The average runs over the whole warehouse group, not one
                                    // warehouse. For example, a group quantity of 10 with an
                                    // amount of 125.50 gives 12.5500.
                                    if (pohyb.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || pohyb.Serie == null || !bolo10008)
                                    {
                                        double zustatekMnozstvi = XPCzZKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi);
                                        zustatekMnozstvi = AXMath.Round(zustatekMnozstvi, 4);
                                        if (zustatekMnozstvi == 0d)
                                            pomCenaNaklad = 0m;
                                        else
                                            pomCenaNaklad = AXMath.Round(karta.KartaSkupiny.ZustatekCastka / Convert.ToDecimal(zustatekMnozstvi), 4);

                                        // A zero average, including an empty group, falls back to
                                        // the product's own cost price, and then to its last
                                        // purchase price.
                                        if (pomCenaNaklad == 0m)
                                            pomCenaNaklad = pohyb.Produkt.CenaNaklad;
                                        if (pomCenaNaklad == 0m)
                                            pomCenaNaklad = pohyb.Produkt.PosledniNakupCena;
                                    }
                                    else
                                    {
                                        // A series with no earlier movements is priced at 0. A
                                        // series brought back to zero quantity uses its last
                                        // price.
                                        if (!sledovacListprepoctuCenSeriiu.TryGetValue(pohyb.Serie.Oid, out CursorPrepocetCenySerie? cursorSerie))
                                        {
                                            pomCenaNaklad = 0m;
                                        }
                                        else
                                        {
                                            double mnozstviSerie = AXMath.Round(cursorSerie.Mnozstvi, 4);
                                            if (mnozstviSerie != 0d)
                                                pomCenaNaklad = AXMath.Round(cursorSerie.Castka / Convert.ToDecimal(mnozstviSerie), 4);
                                            else
                                                pomCenaNaklad = cursorSerie.PosledniCena;
                                        }
                                    }

                                    // Only a changed price is counted, but the price and amount
                                    // are written in every case.
                                    if (pohyb.CenaNaklad != pomCenaNaklad)
                                        OpravaCenKvydejum++;
                                    pohyb.CenaNaklad = pomCenaNaklad;
                                    // The amount is recomputed from the new price. For example,
                                    // quantity 3 at 12.5500 gives 37.65.
                                    pohyb.CastkaNaklad = AXMath.Round(((decimal)(pohyb.Mnozstvi) * pomCenaNaklad), 2);
                                }

                                if (ZapSeznamPrvni)
                                {
                                    // Completes the row that was just logged, using the movement's
                                    // new values.
                                    doplnprotokol(plan1!, pomRadekProtokol - 1, pohyb);
                                }

                                // Issues are priced before being subtracted, so the average
                                // reflects the balance before this movement.
                                karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
                                karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (int)pohyb.Strana, 2);
                                if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && bolo10008)
                                {
                                    if (!sledovacListprepoctuCenSeriiu.TryGetValue(pohyb.Serie.Oid, out CursorPrepocetCenySerie? pomCursor))
                                    {
                                        pomCursor = new CursorPrepocetCenySerie();
                                        pomCursor.SerieOid = pohyb.Serie.Oid;
                                        sledovacListprepoctuCenSeriiu.Add(pomCursor.SerieOid, pomCursor);
                                    }
                                    pomCursor.Mnozstvi += (pohyb.Mnozstvi * (int)(pohyb.Strana));
                                    pomCursor.Castka += (pohyb.CastkaNaklad * (int)(pohyb.Strana));
                                    if (pomCursor.Mnozstvi != 0d)
                                        pomCursor.PosledniCena = AXMath.Round((pomCursor.Castka / Convert.ToDecimal(pomCursor.Mnozstvi)), 4);
                                }

                                // Only recomputed issues are checked. Fixed issues that drive a
                                // card negative aren't listed.
                                if (AXMath.Round(karta.ZustatekMnozstvi, 3) < 0.0d && ZapornaPolozkaSeznam.Count(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid) == 0)
                                {
                                    ZapornaPolozkaSeznam.Add(karta);
                                }
                            }
                            else
                            {
                                decimal pomCenaNaklad;
                                pomCenaNaklad = 0;
                                // A receipt document linked to a delivery note is valued at its
                                // quantity times the highest cost price on that note's lines for
                                // the same product, or 0 if there is none.
                                if (pohyb.Doklad is Prijemka && ((Prijemka)pohyb.Doklad).DLprevod is not null)
                                {
                                    pomCenaNaklad = Convert.ToDecimal(pohyb.Mnozstvi) * (((Doklad)((Prijemka)pohyb.Doklad).DLprevod).PohybyProduktu.Where(x => x.Produkt.Oid == pohyb.Produkt.Oid).Max(x => (decimal?)x.CenaNaklad) ?? 0.0m);
                                }
                                else
                                {
                                    // Otherwise the amount is the sum of the linked issue amounts.
                                    // These were already priced because transfer issues sort ahead
                                    // of transfer receipts on the same day.
                                    pomCenaNaklad = pohyb.VazbyPrijmuNaVydeje.Sum(x => x.Vydej.CastkaNaklad);
                                }

                                pohyb.CastkaVynos = pomCenaNaklad;
                                pohyb.CastkaNaklad = pomCenaNaklad;

                                decimal pomCenaNaklad2;
                                pomCenaNaklad2 = pohyb.CenaNaklad;

                                // The unit price is rounded to zero decimals, for example 37.65 /
                                // 3 = 12.55 gives 13. The amount, not the price, feeds the
                                // balance. With zero quantity the stored price is kept.
                                if (pohyb.Mnozstvi != 0d)
                                {
                                    pomCenaNaklad2 = AXMath.Round(pomCenaNaklad / Convert.ToDecimal(pohyb.Mnozstvi), 0);
                                }

                                pohyb.CenaVynos = pomCenaNaklad2;
                                pohyb.CenaNaklad = pomCenaNaklad2;

                                if (ZapSeznamPrvni)
                                {
                                    doplnprotokol(plan1!, pomRadekProtokol - 1, pohyb);
                                }

                                karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
                                karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (int)pohyb.Strana, 2);
                                if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && bolo10008)
                                {
                                    if (!sledovacListprepoctuCenSeriiu.TryGetValue(pohyb.Serie.Oid, out CursorPrepocetCenySerie? pomCursor))
                                    {
                                        pomCursor = new CursorPrepocetCenySerie();
                                        pomCursor.SerieOid = pohyb.Serie.Oid;
                                        sledovacListprepoctuCenSeriiu.Add(pomCursor.SerieOid, pomCursor);
                                    }
                                    pomCursor.Mnozstvi += (pohyb.Mnozstvi * (int)(pohyb.Strana));
                                    pomCursor.Castka += (pohyb.CastkaNaklad * (int)(pohyb.Strana));
                                    if (pomCursor.Mnozstvi != 0d)
                                        pomCursor.PosledniCena = AXMath.Round((pomCursor.Castka / Convert.ToDecimal(pomCursor.Mnozstvi)), 4);
                                }
                            }
                            // Only recomputed movements are saved; fixed ones are left untouched.
                            pohyb.Save();
                        }
                    }
                }

                pohyby = null;


                SupervisorCore.ShowWaitWindow("Přepočet skladových cen", string.Format("Uložení dat rok {0}", DateTime.Today.Year - intRok));

                // Committing after each year bucket keeps transactions smaller. A later failure
                // rolls back only the current bucket, and earlier years stay recalculated.
                S.CommitTransaction();
                S.BeginTransaction();

                // The year's movement list has been dropped, so a forced collection can free
                // memory before the next bucket loads.
                GC.Collect();

            }

            // The cards are saved only after all buckets, so their balances are those after the
            // last movement.
            foreach (SkladovaKarta zk in XPCzZKarty)
            {
                zk.Save();
            }

            foreach (SkladovaKartaSkupiny zk in XPCzZKartySkupiny)
            {
                zk.Save();
            }


            SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Závěrečné uložení dat");

            // Commits the card and group card balances together with the movements of the last
            // bucket.
            S.CommitTransaction();
            SupervisorCore.HideWaitForm();

            if (uzavreno)
            {
                // The workbook is written after the commit, so a failed save of the file can't
                // roll back the recalculation.
                workbook?.SaveDocument(jmenoSouboruProtokol, DevExpress.Spreadsheet.DocumentFormat.Xlsx);
            }

            // At this point the recalculated prices are already committed. Negative balances only
            // turn the result into a failure that lists the affected product and warehouse pairs.
            if (ZapornaPolozkaSeznam.Count > 0)
            {
                foreach (var seznam in ZapornaPolozkaSeznam.OrderBy(x => x.Polozka.ThisString))
                {
                    poznamkaPrepoctu += $"Výdej do mínusu: Produkt {seznam.Polozka.ThisString} Sklad {seznam.Sklad.ThisString}{Environment.NewLine}";
                }
                priznakUspech = false;
            }
        }
        catch (Exception exc)
        {
            // Only the open bucket or the final save is undone. Commits from earlier years remain.
            if (S.InTransaction)
                S.RollbackTransaction();

            priznakUspech = false;
            poznamkaPrepoctu += $"Neočekávaná chyba:{Environment.NewLine}" +
                $"{contextLastOid}{Environment.NewLine}{exc.ToString()}{Environment.NewLine}";
        }

        // The success message reports the number of issues whose cost price changed. On failure,
        // the accumulated note is returned instead.
        return priznakUspech ?
            new ActionResult(priznakUspech, $"Přepočet ukončen, skladová cena opravena u {OpravaCenKvydejum} výdejů.") :
            new ActionResult(priznakUspech, poznamkaPrepoctu);
    }
}
