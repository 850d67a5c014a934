/*
 * Recomputes the stock cost of product movements by replaying them in date order. It keeps running
 * balances per product: quantity on each warehouse card and amount on each warehouse-group card.
 * An optional product list is first widened to the products linked to it through item transfers.
 * Movements are then loaded in five year buckets. Each movement either keeps its stored values or
 * gets a new cost: issues take the running average, and transfer receipts take the amount of their
 * linked issues or of a delivery-note transfer. Each bucket is committed in its own transaction
 * and the cards are saved in a final one; issues that leave a card below zero turn the result into
 * a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Spreadsheet;
using Torravio.Framework;
using System.Data.OleDb;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using Microsoft.Data.SqlClient;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        /// <summary>
        /// Passing null for the key list recalculates every product. The spreadsheet log is written
        /// only when the product code, the warehouse group code and the file name are all
        /// non-blank. The result is false with a message on negative stock, on too many chained
        /// transfer links, or on any exception. Otherwise it is true, with the count of issues
        /// whose cost changed.
        /// </summary>
        public static ActionResult PrepoctiSkladoveCenyCore2(string ProduktKod = "", string SkupinaSkladuKod = "", string jmenoSouboruProtokol = "", IEnumerable<int> kliceProduktuKPrepoctu = null)
        {
            // One session carries every query, change and transaction. It is disposed on every
            // return path, including the early return for transfer links.
            using (Session cs = SupervisorCore.GetSession())
            {

                // Cards that went below zero after a recalculated issue, held once per product and
                // warehouse, and listed in the final message.
                List<SkladovaKarta> zaporneKarty = new List<SkladovaKarta>();
                // Counts recalculated issues whose new cost differs from the stored one; it
                // appears only in the success message.
                int opravenych = 0;
                bool vysledek = true;
                string hlaseni = null;

                // Movements are compared against this Oid to tell item-transfer documents from
                // other documents with transfer movement types.
                DataInfo typPrevodka = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka));
                DataInfo typDodaciList = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList));


                // When set, products with further breakdown that carry a series are priced from
                // the series' own running balance instead of from the group card.
                bool seriovyPrepocet = SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie;

                // Updated before each load and each movement, so the exception message shows where
                // processing stopped.
                string posledniCtenyPohyb = "Start";

                try
                {

                    // Stays null when no keys are passed, and null later means no product filter
                    // on cards or movements.
                    List<int> KliceProduktuKPrepoctu = null;

                    if (kliceProduktuKPrepoctu != null)
                    {

                        // Copied into a list because it grows while linked products are added.
                        KliceProduktuKPrepoctu = kliceProduktuKPrepoctu.ToList();
                        
                        bool nejakyNovyProdukt = false;
                        
                            // Each pass follows transfer links one step further. A chain that
                            // still yields new products on the fifth pass is refused rather than
                            // followed.
                            for (int i = 0; i < 5; i++)
                            {

                            // Takes the outgoing side of item-transfer documents for products
                            // already in the list. The product received at the other end of the
                            // link is added when it has no fixed cost and its movement type is a
                            // transfer, because its cost depends on this issue.
                            foreach (PohybProduktu vazbaProPrev in cs.Query<PohybProduktu>().Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid) && x.Strana == DruhPrijemVydejEnum.Výdej && x.Doklad.DataInfo.Oid == typPrevodka.Oid && x.VazbyVydejeNaPrijmy.Any()))
                            {
                                if (vazbaProPrev.VazbaNaPrijmovyDoklad?.Prijem?.Produkt != null && !vazbaProPrev.VazbaNaPrijmovyDoklad.Prijem.PevnaCenaNaklad 
                                    && vazbaProPrev.VazbaNaPrijmovyDoklad.Prijem.DP.JePrevod
                                    && !KliceProduktuKPrepoctu.Contains(vazbaProPrev.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid))
                                {
                                    KliceProduktuKPrepoctu.Add(vazbaProPrev.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid);
                                    nejakyNovyProdukt = true;



                                }

                            }

                            // Takes the incoming side of item-transfer documents. The product
                            // issued at the other end is added, because this receipt takes its
                            // amount from that issue.
                            foreach (PohybProduktu vazbaProPrev in cs.Query<PohybProduktu>().Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid) && x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad.DataInfo.Oid == typPrevodka.Oid && x.VazbyPrijmuNaVydeje.Any()))
                            {
                                if (vazbaProPrev.VazbaNaVydajovyDoklad?.Vydej?.Produkt != null && vazbaProPrev.VazbaNaVydajovyDoklad.Vydej.DP.JePrevod
                                    && !KliceProduktuKPrepoctu.Contains(vazbaProPrev.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid))
                                {
                                    KliceProduktuKPrepoctu.Add(vazbaProPrev.VazbaNaVydajovyDoklad.Vydej.Produkt.Oid);
                                    nejakyNovyProdukt = true;

                                    

                                }

                            }
                            // When a pass adds nothing, the list already contains every product
                            // reachable through transfer links.
                            if (!nejakyNovyProdukt)
                            {
                                break;
                            }
                            // The flag is not cleared after the fifth pass, so the check below can
                            // see that the chain was still growing.
                            if (i < 4)
                            {
                                nejakyNovyProdukt = false;
                            }
                        }

                        // The flag is reset at the end of every earlier pass that found something. It is
                        // still set here only when the fifth pass found new products.
                        if (nejakyNovyProdukt)
                        {
                            // This return happens before any transaction begins, so nothing has
                            // been changed yet.
                            hlaseni = "Nelze přepočíst, velký počet položkových převodů";
                            return new ActionResult(false, hlaseni);
                        }


                    }

                    bool vypisProtokol = false;
                    // Movements dated on or before this date keep their stored values and only
                    // feed the balances.
                    DateTime uzavrenoPoDatum = UzaverkaZasob.KompletneUzavrenoPoDatum;

                    Workbook workBook = null;
                    Worksheet workSheet = null;
                    // Log data starts at zero-based row 3, below the title row, the group-heading
                    // row and the column-name row.
                    int pocRadekZaznamu = 3;
                    if (!string.IsNullOrWhiteSpace(ProduktKod) && !string.IsNullOrWhiteSpace(SkupinaSkladuKod) && !string.IsNullOrWhiteSpace(jmenoSouboruProtokol))
                    {
                        vypisProtokol = true;
                        workBook = new Workbook();

                        workSheet = workBook.Worksheets[0];

                        // Row 0 holds the run time and the closing date. Row 1 holds the product
                        // and group plus the column-group headings, and row 2 holds the column
                        // names. Column 15 is left empty before the series column.
                        workSheet[0, 0].SetValue(string.Format("Přepočet cen dne {0} - zásoby uzavřeny po datum {1}", DateTime.Now, uzavrenoPoDatum));

                        workSheet[1, 0].SetValue(string.Format("Položka {1} Skupina skladu {2}{0}", Environment.NewLine, ProduktKod, SkupinaSkladuKod));
                        workSheet[2, 0].SetValue("DOKLAD");
                        workSheet.Columns[0].WidthInCharacters = 25;

                        workSheet[2, 1].SetValue("Datum");
                        workSheet.Columns[1].WidthInCharacters = 13;

                        workSheet[2, 2].SetValue("DP");
                        workSheet.Columns[2].WidthInPixels = 25;

                        // Column groups: card state before the movement (3 to 5), the movement
                        // itself (7 to 9), a closed flag and the new price (10, 11), and the
                        // balance after it (12 to 14).
                        workSheet[1, 3].SetValue("Karta před pohybem");
                        workSheet[2, 3].SetValue("Množství K");
                        workSheet.Columns[3].WidthInPixels = 75;

                        workSheet[2, 4].SetValue("Cena K");
                        workSheet.Columns[4].WidthInPixels = 75;

                        workSheet[2, 5].SetValue("Částka K");
                        workSheet.Columns[5].WidthInPixels = 75;

                        workSheet[2, 6].SetValue("+/-");
                        workSheet.Columns[6].WidthInPixels = 30;

                        workSheet[1, 7].SetValue("Pohyb z dokladu");
                        workSheet[2, 7].SetValue("Množství D");
                        workSheet.Columns[7].WidthInPixels = 75;

                        workSheet[2, 8].SetValue("Cena D");
                        workSheet.Columns[8].WidthInPixels = 75;

                        workSheet[2, 9].SetValue("Částka D");
                        workSheet.Columns[9].WidthInPixels = 75;

                        workSheet[2, 10].SetValue("Uzavřeno");
                        workSheet.Columns[10].WidthInPixels = 60;

                        workSheet[2, 11].SetValue("NOVÁ CENA");
                        workSheet.Columns[11].WidthInPixels = 70;

                        workSheet[1, 12].SetValue("Zůstatek po pohybu");
                        workSheet[2, 12].SetValue("Množství Z");
                        workSheet.Columns[12].WidthInPixels = 75;

                        workSheet[2, 13].SetValue("Cena Z");
                        workSheet.Columns[13].WidthInPixels = 75;

                        workSheet[2, 14].SetValue("Částka Z");
                        workSheet.Columns[14].WidthInPixels = 75;

                        workSheet[2, 16].SetValue("Série");
                        workSheet.Columns[16].WidthInPixels = 75;

                    }



                    // With XPO locking set to None, the session does not check loaded objects for
                    // concurrent changes when saving.
                    cs.LockingOption = LockingOption.None;
                    cs.BeginTransaction();
                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení dat");

                    // Cards stay in memory for the whole run. Their balances restart from zero and
                    // are rebuilt only from the movements replayed below.
                    XPCollection<SkladovaKarta> karty = new XPCollection<SkladovaKarta>(cs, true);
                    if (KliceProduktuKPrepoctu != null)
                    {
                        karty.Criteria= new DevExpress.Data.Filtering.InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
                    }
                    
                    // The key is the product code directly followed by the warehouse code. Every
                    // loaded card has its balance zeroed, but when two cards give the same key
                    // only the first one is indexed.
                    Dictionary<string, SkladovaKarta> dicKarta = new Dictionary<string, SkladovaKarta>();
                    foreach (SkladovaKarta karta in karty.ToList())
                    {
                        karta.ZustatekMnozstvi = 0;
                        string klic = string.Format("{0}{1}", karta.Polozka?.Kod, karta.Sklad?.Kod);
                        if (dicKarta.Find(klic) == null)
                        {
                            dicKarta.Add(klic, karta);
                        };
                    }

                    XPCollection<SkladovaKartaSkupiny> cKarty = new XPCollection<SkladovaKartaSkupiny>(cs, true);
                    if (KliceProduktuKPrepoctu != null)
                    {
                        cKarty.Criteria = new DevExpress.Data.Filtering.InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
                    }

                    // Group cards are keyed the same way, by product code and warehouse group
                    // code. They hold the running amount, while quantity stays on the warehouse
                    // cards.
                    Dictionary<string, SkladovaKartaSkupiny> dicSKarty = new Dictionary<string, SkladovaKartaSkupiny>();
                    foreach (SkladovaKartaSkupiny skarta in cKarty)
                    {
                        skarta.ZustatekCastka = 0;
                        string klic = string.Format("{0}{1}", skarta.Polozka?.Kod, skarta.SkupinaSkladu?.Kod);
                        if (dicSKarty.Find(klic) == null)
                        {
                            dicSKarty.Add(klic, skarta);
                        };
                    }


                    

                    int zpracovanychPohybu = 0;
                    // Under this accounting variant, movements on accounting documents that are
                    // already posted keep their stored values.
                    bool iniNeskladovePohyby = SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.UzavreneUkonceni;


                    
                    // For current year Y, the buckets are Y-4 and earlier, then Y-3, Y-2 and Y-1
                    // each on their own, then Y and later. They run oldest first, so balances
                    // carry forward from one bucket to the next.
                    int rocniky = 5;
                    int pocPohybuCelkem = 0;
                    for (int intRok = rocniky-1; intRok >= 0; intRok--)
                    {
                        // Non-stock movements are never loaded and never affect the balances.
                        IQueryable<PohybProduktu> dotaz = cs.Query<PohybProduktu>().Where(x => !x.NeskladovyPohyb);
                        if (intRok == 0)
                        {
                            dotaz = dotaz.Where(x=> x.Doklad.Datum.Year >= DateTime.Today.Year);
                        } else if (intRok == rocniky-1)
                        {
                            dotaz = dotaz.Where(x => x.Doklad.Datum.Year <= DateTime.Today.Year - intRok);
                        } else
                        {
                            dotaz = dotaz.Where(x => x.Doklad.Datum.Year == DateTime.Today.Year -intRok);
                        }

                        // With a product filter the order is the same as the unfiltered one.
                        if (KliceProduktuKPrepoctu != null)
                        {
                            // The key list is read when the query runs, so the products added
                            // through transfer links are included.
                            dotaz = dotaz.Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid));
                        }
                        // Within one day and the same PoradiPrepocetCen, ordinary receipts sort
                        // first (0), then transfer issues (1), then transfer receipts (2), then
                        // other issues (3). This puts a transfer receipt after the issues whose
                        // recalculated amounts it sums. It also puts that day's ordinary receipts
                        // into the average before ordinary issues are priced.
                        dotaz = dotaz.Where(x => x.Sklad != null).OrderBy(x => x.Doklad.Datum.Date)
                            .ThenBy(x => x.PoradiPrepocetCen)
                        .ThenBy(x => (x.Strana == DruhPrijemVydejEnum.Příjem && !x.DP.JePrevod) ? 0 : (x.DP.JePrevod && x.Strana == DruhPrijemVydejEnum.Výdej) ? 1 : (x.DP.JePrevod && x.Strana == DruhPrijemVydejEnum.Příjem) ? 2 : 3)
                        .ThenBy(x => x.Produkt);



                        SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení pohybů rok " + (DateTime.Today.Year - intRok));

                        posledniCtenyPohyb = "Načtení pohybů rok " + (DateTime.Today.Year - intRok);

                        List<PohybProduktu> pohyby = dotaz.ToList();
                        // The total grows only as each bucket loads, so the progress text counts
                        // just the buckets read so far.
                        pocPohybuCelkem += pohyby.Count();  


                        foreach (PohybProduktu pohyb in pohyby)
                        {

                            posledniCtenyPohyb = string.Format("Pohyb Oid {0} Produkt {1} Doklad{2}", pohyb.Oid, pohyb.Produkt?.ThisString, pohyb.Doklad?.ThisString);
                            
                            zpracovanychPohybu++;
                            if (zpracovanychPohybu % 1000 == 0)
                            {
                                SupervisorCore.ShowWaitWindow("Přepočet skladových cen", string.Format("Rekonstrukce cen rok {2} - {1}/{0}", pocPohybuCelkem, zpracovanychPohybu, DateTime.Today.Year - intRok));
                            }
                            // Movements without a warehouse, document or product, and movements of
                            // non-stock items, are skipped entirely.
                            if (pohyb.Sklad != null && pohyb.Doklad != null && pohyb.Produkt != null && pohyb.Produkt.JeSkladovaPolozka)
                            {
                                string klic = string.Format("{0}{1}", pohyb.Produkt?.Kod, pohyb.Sklad?.Kod);
                                // A missing card is created and added to both the collection and
                                // the index, so later movements find it and the final save
                                // includes it.
                                if (!dicKarta.TryGetValue(klic, out SkladovaKarta karta))
                                {
                                    karta = new SkladovaKarta(cs);
                                    karta.Polozka = pohyb.Produkt;
                                    karta.Sklad = pohyb.Sklad;
                                    karta.ZustatekMnozstvi = 0;
                                    karty.Add(karta);
                                    dicKarta.Add(klic, karta);
                                }


                                // The existing link is kept only when it points to this product
                                // and to this warehouse's group. Otherwise the card is relinked to
                                // the current group card, which is created if needed.
                                if (karta.KartaSkupiny != null && karta.KartaSkupiny.Polozka?.Oid == pohyb.Produkt?.Oid && karta.KartaSkupiny.SkupinaSkladu?.Oid == pohyb.Sklad?.Skupina?.Oid)
                                {
                                }
                                else
                                {
                                    string klicSkupiny = string.Format("{0}{1}", pohyb.Produkt?.Kod, pohyb.Sklad?.Skupina?.Kod);
                                    if (!dicSKarty.TryGetValue(klicSkupiny, out SkladovaKartaSkupiny skarta))
                                    {
                                        skarta = new SkladovaKartaSkupiny(cs);
                                        skarta.SkupinaSkladu = pohyb.Sklad.Skupina;
                                        skarta.Polozka = pohyb.Produkt;
                                        skarta.ZustatekCastka = 0;
                                        cKarty.Add(skarta);
                                        dicSKarty.Add(klicSkupiny, skarta);
                                    }
                                    karta.KartaSkupiny = skarta;
                                }

                                bool prepisKartuZavrit;
                                // The first matching case decides. When it yields true, the
                                // movement keeps its stored quantity and amount, which are only
                                // added to the balances; otherwise a new cost is computed below.
                                if (iniNeskladovePohyby &&  pohyb.Doklad.JeUcetniDoklad && pohyb.Doklad.JeZuctovan)
                                {
                                    prepisKartuZavrit = true;
                                }
                                else if (pohyb.PevnaCenaNaklad)
                                {
                                    prepisKartuZavrit = true;
                                }
                                else if (pohyb.Doklad?.Datum <= uzavrenoPoDatum)
                                {
                                    prepisKartuZavrit = true;
                                }
                                else if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.Mnozstvi == 0 && pohyb.CenaNaklad == 0 && pohyb.CastkaNaklad != 0)
                                {
                                    //výdej bez množství a s nějakou cenou - odlišování zisku - ponechá se cena
                                    prepisKartuZavrit = true;
                                }
                                else if (pohyb.Strana == DruhPrijemVydejEnum.Příjem && !pohyb.DP.JePrevod)
                                {
                                    //běžný příjem, ten přeúčtovává výdeje, nepřepočítávají se
                                    prepisKartuZavrit = true;
                                }
                                else if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && pohyb.DP.JePrevod && pohyb.Doklad.DataInfo.Oid != typPrevodka.Oid)
                                {
                                    //skladový převod, u skladového převodu výdej odkazuje na příjem, přeúčtovává se v příjmu.
                                    if (pohyb.VazbyVydejeNaPrijmy.Any(x => x.Prijem.Doklad.JeZuctovan))
                                    {
                                        prepisKartuZavrit = true;
                                        
                                    }
                                    else
                                    {
                                        prepisKartuZavrit = false;
                                    }
                                }
                                else
                                {
                                    prepisKartuZavrit = false;
                                }

                                bool krok = false;
                                // Log rows are written only for the requested product code in the
                                // requested warehouse group.
                                if (vypisProtokol && pohyb.Produkt.Kod == ProduktKod)
                                {
                                    if (pohyb.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                    {
                                        krok = true;
                                    }
                                }

                                if (prepisKartuZavrit)
                                {
                                    if (krok)
                                    {
                                        // The quantity passed is summed over all warehouse cards
                                        // of this product in the same group, which is the same
                                        // base the average price uses.
                                        doplnprotokol(workSheet, pocRadekZaznamu, pohyb, true, karty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
                                        pocRadekZaznamu++;

                                    }

                                    // The side enum's integer value is the multiplier, so the side
                                    // decides how quantity and amount change the balances.
                                    // Quantity is rounded to 3 decimals and amount to 2.
                                    karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana, 3);
                                    karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * (decimal)(int)pohyb.Strana, 2);


                                    if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && seriovyPrepocet)
                                    {
                                        pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
                                        pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (decimal)(int)pohyb.Strana;
                                        // The series' last purchase price is refreshed only while
                                        // its quantity is positive. The recalculated branch below
                                        // updates the series balances but not this price.
                                        if (pohyb.Serie.PrepocetZustatekMm > 0)
                                        {
                                            pohyb.Serie.PrepocetPosledniCenaNakup = AXMath.Round(pohyb.Serie.PrepocetZustatekKc /
                                                Convert.ToDecimal(pohyb.Serie.PrepocetZustatekMm), 4);
                                        }




                                    }

                                }
                                else
                                {
                                    if (krok)
                                    {
                                        // The row is written with the values before recalculation
                                        // and completed after the new cost is set.
                                        doplnprotokol(workSheet, pocRadekZaznamu, pohyb, false, karty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
                                        pocRadekZaznamu++;
                                    }
                                    if (pohyb.Strana == DruhPrijemVydejEnum.Výdej)
                                    {
                                        decimal cena;
                                        if (pohyb.PevnaCenaNaklad)
                                        {
                                            cena = pohyb.CenaNaklad;
                                        }
                                        else
                                        {
                                            // Uses the group's average price: the group amount
                                            // divided by the quantity summed over the product's
                                            // warehouse cards in that group. Example: an amount of
                                            // 1000.00 with cards holding 30 and 10 gives 1000 / 40
                                            // = 25.0000.
                                            if (pohyb.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || pohyb.Serie == null || seriovyPrepocet == false)
                                            {

                                                double mj = karty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi);
                                                mj = AXMath.Round(mj, 4);
                                                // The quantity is rounded to 4 decimals first, so
                                                // tiny leftovers count as empty stock instead of
                                                // producing a huge price.
                                                if (mj == 0)
                                                {
                                                    cena = 0;
                                                }
                                                else
                                                {
                                                    cena = AXMath.Round(karta.KartaSkupiny.ZustatekCastka / Convert.ToDecimal(mj), 4);
                                                }

                                                // A zero average, from empty stock or a zero amount,
                                                // falls back to the product's cost price and then to
                                                // its last purchase price.
                                                if (cena == 0)
                                                {
                                                    cena = pohyb.Produkt.CenaNaklad;
                                                }
                                                if (cena == 0)
                                                {
                                                    cena = pohyb.Produkt.PosledniNakupCena;
                                                }
                                            }
                                            else
                                            {
                                                // Series pricing uses the series balance; with no
                                                // series quantity left, the series' last purchase
                                                // price is used.
                                                double mj = AXMath.Round(pohyb.Serie.PrepocetZustatekMm, 4);
                                                if (mj != 0)
                                                {
                                                    cena = AXMath.Round(pohyb.Serie.PrepocetZustatekKc / Convert.ToDecimal(mj), 4);
                                                }
                                                else
                                                {
                                                    cena = pohyb.Serie.PrepocetPosledniCenaNakup;
                                                }
                                            }

                                            if (pohyb.CenaNaklad != cena)
                                            {
                                                opravenych++;
                                            }

                                            pohyb.CenaNaklad = cena;
                                            // The amount is quantity times the new price, rounded
                                            // to 2 decimals; at 25.0000, an issue of 4 gets
                                            // 100.00.
                                            pohyb.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * cena, 2);
                                        }
                                    }
                                    else
                                    {
                                        decimal cenaVynos;


                                        // For a receipt from a delivery-note transfer, the amount
                                        // is quantity times the highest cost price among that
                                        // note's movements of the same product. With no such
                                        // movement the product is null and ?? gives 0.
                                        if (pohyb.Doklad is Prijemka && ((Prijemka)pohyb.Doklad).DLprevod != null)
                                        {
                                            cenaVynos = Convert.ToDecimal(pohyb.Mnozstvi) * ((Doklad)((Prijemka)pohyb.Doklad).DLprevod).PohybyProduktu.Where(x => x.Produkt.Oid == pohyb.Produkt.Oid).Max(x => (decimal?)x.CenaNaklad) ?? 0;


                                        }
                                        else
                                        {
                                            // Otherwise the receipt sums the amounts of its linked
                                            // issues, which the sort places before transfer
                                            // receipts on the same day.
                                            cenaVynos = pohyb.VazbyPrijmuNaVydeje.Sum(x => x.Vydej.CastkaNaklad);
                                        }

                                        // The revenue and cost sides of the receipt get the same
                                        // amount.
                                        pohyb.CastkaVynos = cenaVynos;
                                        pohyb.CastkaNaklad = cenaVynos;

                                        decimal cen = pohyb.CenaNaklad;
                                        if (pohyb.Mnozstvi != 0)
                                        {
                                            // The unit price is rounded to whole units: 100.00
                                            // over a quantity of 3 gives 33. With zero quantity
                                            // the stored price stays.
                                            cen = AXMath.Round(cenaVynos / Convert.ToDecimal(pohyb.Mnozstvi), 0);
                                        }
                                        pohyb.CenaVynos = cen;
                                        pohyb.CenaNaklad = cen;

                                    }

                                    if (krok)
                                    {
                                        // The row index was already advanced, so this fills in the
                                        // row just written with the recalculated values.
                                        doplnprotokol(workSheet, pocRadekZaznamu - 1, pohyb);
                                    }
                                    karta.ZustatekMnozstvi += AXMath.Round((pohyb.Mnozstvi * (int)pohyb.Strana), 3);
                                    karta.KartaSkupiny.ZustatekCastka += AXMath.Round((pohyb.CastkaNaklad * (decimal)(int)pohyb.Strana), 2);

                                    if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && seriovyPrepocet)
                                    {
                                        pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
                                        pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (decimal)(int)pohyb.Strana;
                                    }

                                    // Negative stock is checked only here, after recalculated
                                    // issues, on the warehouse card quantity rounded to 3
                                    // decimals.
                                    if (pohyb.Strana == DruhPrijemVydejEnum.Výdej && AXMath.Round(karta.ZustatekMnozstvi, 3) < 0)
                                    {
                                        // A card is listed only once for each product and
                                        // warehouse pair, compared by Oid.
                                        if (zaporneKarty.Count(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid) == 0)
                                        {
                                            zaporneKarty.Add(karta);
                                        }
                                    }

                                    ((XPBaseObject)pohyb).Save();
                                }
                            }
                        }
                        SupervisorCore.ShowWaitWindow("Přepočet skladových cen", string.Format("Uložení dat rok {0}",DateTime.Today.Year - intRok));
                        // Each bucket's changes are committed before a new transaction starts,
                        // which keeps each transaction to one year of movements.
                        cs.CommitTransaction();
                        cs.BeginTransaction();

                        // Drops the bucket's list and forces a collection before the next year is
                        // loaded.
                        pohyby = null;

                        GC.Collect();

                    }
                    // Cards are saved only after all buckets, in the last transaction, since their
                    // balances build up across years.
                    foreach (SkladovaKarta karta in karty)
                    {
                        ((XPBaseObject)karta).Save();
                    }

                    foreach (SkladovaKartaSkupiny skarta in cKarty)
                    {
                        ((XPBaseObject)skarta).Save();
                    }

                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", $"Závěrečné uložení dat");

                    cs.CommitTransaction();

                    SupervisorCore.HideWaitForm();

                    if (vypisProtokol && workBook != null)
                    {
                        workBook.SaveDocument(jmenoSouboruProtokol, DocumentFormat.Xlsx);
                    }


                    // Negative stock makes the result false even though every change is already
                    // committed. The message lists each card, sorted by product.
                    if (zaporneKarty.Count > 0)
                    {

                        foreach (SkladovaKarta kartaminus in zaporneKarty.OrderBy(x => x.Polozka.ThisString))
                        {


                            hlaseni += $"Výdej do mínusu: Produkt {kartaminus.Polozka.ThisString} Sklad {kartaminus.Sklad.ThisString}{Environment.NewLine}";
                        }


                        vysledek = false;

                        
                    }



                }
                catch (Exception e)
                {
                    // Only the transaction still open is rolled back; buckets committed earlier
                    // stay in the database.
                    if (cs.InTransaction)
                    {
                        cs.RollbackTransaction();
                    }
                    vysledek = false;
                    // The error text is appended to any earlier message and holds the last
                    // progress marker and the full exception text.
                    hlaseni += $"Neočekávaná chyba:{Environment.NewLine}{posledniCtenyPohyb}{Environment.NewLine}{e.ToString()}{Environment.NewLine}";

                }

                // On success the message reports how many issue costs changed; on failure it
                // carries the collected negative-stock or error text.
                return new ActionResult(vysledek, vysledek ? string.Format("Přepočet ukončen, skladová cena opravena u {0} výdejů.", opravenych) : hlaseni);
            }

        }
    }
}
