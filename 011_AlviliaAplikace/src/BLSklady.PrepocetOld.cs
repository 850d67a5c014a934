using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        /// <summary>
        /// Přepočítá skladové karty. Pokud je u zapnuto uzamykání zásob, pak uzamčené období je vynecháno.
        /// </summary>
        /// <param name="ProduktKod">Pokud je zadáno spolu se skupinou skladu a jménem souboru, vytvoří se protokol přepočtu této karty</param>
        /// <param name="SkupinaSkladuKod">Pokud je zadáno spolu s kódem produktu a jménem souboru, vytvoří se protokol přepočtu této karty</param>
        /// <param name="jmenoSouboruProtokol">Lze zadat jméno souboru, do kterého se uloží protokol</param>
        /// <param name="kliceProduktuKPrepoctu">Přepočítají se pouze produkty s těmito klíči</param>
        public static bool PrepoctiSkladoveCenyOld(ref int pocetOprav, ref string chyby, string ProduktKod = "", string SkupinaSkladuKod = "", string jmenoSouboruProtokol = "", IEnumerable<int> kliceProduktuKPrepoctu = null)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                #region Přeskládání pole

                // The working list is kept apart from the parameter, because it is extended with
                // linked products below.
                List<int> KliceProduktuKPrepoctu;

                #endregion

                // Collects cards that fall below zero during the replay, for the report at the
                // end.
                List<SkladovaKarta> vydejDoMinusCol = new List<SkladovaKarta>();
                pocetOprav = 0;
                bool vysledek = true;
                DataInfo typPrevodka = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka));
                DataInfo typPrijemka = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka));
                DataInfo typFA = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList));
                bool prepocetZaSerie = SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie;

                try
                {
                    #region Přeskládání pole

                    KliceProduktuKPrepoctu = null;
                    if (kliceProduktuKPrepoctu != null)
                    {
                        KliceProduktuKPrepoctu = kliceProduktuKPrepoctu.ToList();
                        bool novyprvek = false;
                        // At most five passes follow transfer chains one link deeper each time. If
                        // the fifth pass still adds a product, the chain is treated as too deep
                        // and the method returns false before any data is changed.
                        for (int i = 0; i < 5; i++)
                        {
                            // Each pass adds the products that feed receipts through linked
                            // transfer issues, so a transfer's receiving side is recalculated with
                            // its source. Receipts with a fixed cost price are skipped because
                            // their price does not depend on the source.
                            foreach (PohybProduktu ppPP in session.Query<PohybProduktu>().Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid) && x.Strana == DruhPrijemVydejEnum.Výdej && x.Doklad.DataInfo.Oid == typPrevodka.Oid && x.VazbaNaPrijmovyDoklad != null))
                            {
                                if (ppPP.VazbaNaPrijmovyDoklad?.Prijem?.Produkt != null && (!ppPP.VazbaNaPrijmovyDoklad.Prijem.PevnaCenaNaklad && !KliceProduktuKPrepoctu.Contains(ppPP.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid)))
                                {
                                    KliceProduktuKPrepoctu.Add(ppPP.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid);
                                    novyprvek = true;
                                }
                            }
                            // A pass that adds nothing means the key list is closed under transfer
                            // links, so further passes would repeat the same query.
                            if (!novyprvek)
                            {
                                break;
                            }
                            if (i < 4)
                            {
                                novyprvek = false;
                            }
                        }
                        // The flag survives only when the fifth pass still found new products.
                        if (novyprvek)
                        {
                            chyby = ("Nelze přepočíst, velký počet položkových převodů");
                            return false;
                        }
                    }
                    #endregion

                    #region Vytvoření protokolu

                    bool protokol = false;
                    // Movements dated up to this date keep their stored prices. The date also
                    // appears in the protocol header.
                    DateTime oUcetniPrepocet = UzaverkaZasob.KompletneUzavrenoPoDatum;
                    Workbook book = null;
                    Worksheet sheet = null;
                    // Protocol data starts after the two header rows and the column title row.
                    int row = 3;
                    // The protocol is written only when the product code, the warehouse group code
                    // and the file name are all given.
                    if (!string.IsNullOrWhiteSpace(ProduktKod) && !string.IsNullOrWhiteSpace(SkupinaSkladuKod) && !string.IsNullOrWhiteSpace(jmenoSouboruProtokol))
                    {
                        protokol = true;
                        book = new Workbook();
                        sheet = book.Worksheets[0];

                        sheet[0, 0].SetValue($"Přepočet cen dne {DateTime.Now} - zásoby uzavřeny po datum {oUcetniPrepocet}");
                        sheet[1, 0].SetValue($"Položka {ProduktKod} Skupina skladu {SkupinaSkladuKod}{Environment.NewLine}");
                        sheet[2, 0].SetValue("DOKLAD");
                        sheet.Columns[0].WidthInCharacters = 25;

                        sheet[2, 1].SetValue("Datum");
                        sheet.Columns[1].WidthInCharacters = 13;

                        sheet[2, 2].SetValue("DP");
                        sheet.Columns[2].WidthInPixels = 25;


                        sheet[1, 3].SetValue("Karta před pohybem");
                        sheet[2, 3].SetValue("Množství K");
                        sheet.Columns[3].WidthInPixels = 75;
                        sheet[2, 4].SetValue("Cena K");
                        sheet.Columns[4].WidthInPixels = 75;
                        sheet[2, 5].SetValue("Částka K");
                        sheet.Columns[5].WidthInPixels = 75;
                        sheet[2, 6].SetValue("+/-");
                        sheet.Columns[6].WidthInPixels = 30;

                        sheet[1, 7].SetValue("Pohyb z dokladu");
                        sheet[2, 7].SetValue("Množství D");
                        sheet.Columns[7].WidthInPixels = 75;
                        sheet[2, 8].SetValue("Cena D");
                        sheet.Columns[8].WidthInPixels = 75;
                        sheet[2, 9].SetValue("Částka D");
                        sheet.Columns[9].WidthInPixels = 75;
                        sheet[2, 10].SetValue("Uzavřeno");
                        sheet.Columns[10].WidthInPixels = 60;
                        sheet[2, 11].SetValue("NOVÁ CENA");
                        sheet.Columns[11].WidthInPixels = 70;

                        sheet[1, 12].SetValue("Zůstatek po pohybu");
                        sheet[2, 12].SetValue("Množství Z");
                        sheet.Columns[12].WidthInPixels = 75;
                        sheet[2, 13].SetValue("Cena Z");
                        sheet.Columns[13].WidthInPixels = 75;
                        sheet[2, 14].SetValue("Částka Z");
                        sheet.Columns[14].WidthInPixels = 75;
                    }
                    #endregion

                    // Locking is turned off so that saving the many changed objects does not fail
                    // on optimistic locking conflicts during the bulk rewrite.
                    session.LockingOption = LockingOption.None;
                    session.BeginTransaction();

                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení dat");
                    #region Načtení karet
                    XPCollection<SkladovaKarta> dtbKarty = new XPCollection<SkladovaKarta>(session, true);
                    if (KliceProduktuKPrepoctu != null)
                    {
                        dtbKarty.Criteria = new InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
                    }
                    foreach (SkladovaKarta karta in dtbKarty.ToList())
                    {
                        // Card balances are rebuilt from zero by replaying every movement, so
                        // stale stored balances cannot leak into the new average prices.
                        karta.ZustatekMnozstvi = 0;
                    }


                    XPCollection<SkladovaKartaSkupiny> dtbKartySkupiny = new XPCollection<SkladovaKartaSkupiny>(session, true);
                    if (KliceProduktuKPrepoctu != null)
                    {
                        dtbKartySkupiny.Criteria = new InOperator("Polozka.Oid", KliceProduktuKPrepoctu);
                    }
                    foreach (SkladovaKartaSkupiny karta in dtbKartySkupiny)
                    {
                        // Group card amounts are reset for the same reason. Quantity lives on the
                        // per-warehouse card and amount on the group card, so the average for a
                        // group is the sum of quantities across its warehouses divided by one
                        // amount.
                        karta.ZustatekCastka = 0;
                    }
                    #endregion

                    #region Načtení dokladů

                    XPCollection<PohybProduktu> dtbPohyby = new XPCollection<PohybProduktu>(session);
                    if (KliceProduktuKPrepoctu == null)
                    {
                        // Only movements with a warehouse take part. Movements without one never
                        // touch a card.
                        dtbPohyby.Criteria = new NullOperator("Sklad").Not();
                    }
                    else
                    {
                        dtbPohyby.Criteria = new NullOperator("Sklad").Not() & new InOperator("Produkt.Oid", KliceProduktuKPrepoctu);
                    }
                    // Movements are replayed in document date order, for all products as for a
                    // key list.
                    dtbPohyby.Sorting.Add(new SortProperty(CriteriaOperator.Parse("GetDate(Doklad.Datum)"), DevExpress.Xpo.DB.SortingDirection.Ascending));
                    // The total is used only for the progress text.
                    int pocet = dtbPohyby.Count();
                    int radek = 0;
                    bool uzaverka = false;
                    bool varianta = SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.B_třída_5_Náklady;
                    int oidUzivVyjiReservační = 0;
                    List<int> KliceProduktuPrijmoveDoklayUreservující = new List<int>();//Uchovává klíče produktů již zpracovaných v aktuálním dokladu
                    #endregion

                    foreach (PohybProduktu pohyb in dtbPohyby)
                    {
                        #region Aktualizace postupu načítání

                        radek++;
                        // Progress is shown every 1000 movements to limit UI updates.
                        if (radek % 1000 == 0)
                        {
                            SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Rekonstrukce cen " + radek + "/" + pocet);
                        }
                        #endregion
                        #region Aktualizace nuly



                        // Movements that cannot be posted to a card lose their cost, so they add
                        // nothing to any balance later in the run.
                        if (pohyb.Sklad == null || pohyb.Doklad == null || pohyb.Produkt == null || !pohyb.Produkt.JeSkladovaPolozka)
                        {
                            pohyb.CastkaNaklad = 0;
                            pohyb.CenaNaklad = 0;
                        }
                        else
                        #endregion
                        {
                            #region Nalezení karty a skupiny
                            SkladovaKarta karta = dtbKarty.FirstOrDefault(x => x.Polozka == pohyb.Produkt && x.Sklad == pohyb.Sklad);
                            // A movement whose card does not exist gets a new card, which is added
                            // to the in-memory collection so that later movements of the same
                            // product and warehouse find it.
                            if (karta == null)//Pro nekonzistence
                            {
                                karta = new SkladovaKarta(session);
                                karta.Polozka = pohyb.Produkt;
                                karta.Sklad = pohyb.Sklad;
                                karta.ZustatekMnozstvi = 0;
                                dtbKarty.Add(karta);
                            }
                            // The link is rebuilt when it is missing or points to a group card of
                            // another product or warehouse group. Otherwise the amount would go to
                            // the wrong group card.
                            if (karta.KartaSkupiny == null || karta.KartaSkupiny.Polozka?.Oid != pohyb.Produkt?.Oid || karta.KartaSkupiny.SkupinaSkladu?.Oid != pohyb.Sklad?.Skupina?.Oid)
                            {
                                SkladovaKartaSkupiny ksk = dtbKartySkupiny.FirstOrDefault(x => x.Polozka == pohyb.Produkt && x.SkupinaSkladu == pohyb.Sklad.Skupina);//Pro nekonzistence
                                if (ksk == null)//Pro nekonzistence
                                {
                                    ksk = new SkladovaKartaSkupiny(session);
                                    ksk.SkupinaSkladu = pohyb.Sklad.Skupina;
                                    ksk.Polozka = pohyb.Produkt;
                                    ksk.ZustatekCastka = 0;
                                    dtbKartySkupiny.Add(ksk);
                                }
                                karta.KartaSkupiny = ksk;
                            }
                            #endregion
                            #region Je doklad před uzávěrkou?
                            // Under this stock accounting variant, an accounting document that is
                            // already posted keeps its cost.
                            if (varianta && pohyb.Doklad.JeUcetniDoklad && pohyb.Doklad.JeZuctovan)
                            {
                                uzaverka = true;
                            }
                            else if (pohyb.PevnaCenaNaklad)
                            {
                                uzaverka = true;
                            }
                            else if (pohyb.Doklad?.Datum <= oUcetniPrepocet)
                            {
                                uzaverka = true;
                            }
                            else
                            {
                                uzaverka = false;
                            }
                            #endregion
                            #region Nastavení přeskládání pro protokol
                            // Only movements of the requested product in the requested warehouse
                            // group are written to the protocol.
                            bool protokolovatTuCislo = false;
                            if (protokol)
                            {
                                if (pohyb.Produkt.Kod == ProduktKod)
                                {
                                    if (pohyb.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                    {
                                        protokolovatTuCislo = true;
                                    }
                                }
                            }
                            #endregion
                            #region Přepočet pevné ceny PP a výstupních dokladů PP se sérií
                            // Closed or fixed movements still update quantity, amount and series
                            // balances with their stored cost. Later issues depend on these
                            // balances for their averages.
                            if (uzaverka)
                            {
                                if (protokolovatTuCislo)
                                {
                                    // The protocol row shows the group quantity and amount before
                                    // the movement is applied.
                                    doplnprotokol(sheet, row, pohyb, true, dtbKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
                                    row++;
                                }
                                #region 28.5.2016 aktualizace karty a KSK
                                // The sign of Strana turns receipts into additions and issues into
                                // subtractions.
                                karta.ZustatekMnozstvi += pohyb.Mnozstvi * ((int)pohyb.Strana);
                                karta.KartaSkupiny.ZustatekCastka += pohyb.CastkaNaklad * ((int)pohyb.Strana);
                                if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocetZaSerie)
                                {
                                    pohyb.Serie.PrepocetZustatekMm += (pohyb.Mnozstvi * ((int)pohyb.Strana));
                                    pohyb.Serie.PrepocetZustatekKc += (pohyb.CastkaNaklad * ((int)pohyb.Strana));
                                    // The last series purchase price is refreshed only while the
                                    // series balance is positive. This avoids dividing by zero and
                                    // keeps a meaningful price for later issues from an empty
                                    // series.
                                    if (pohyb.Serie.PrepocetZustatekMm > 0)
                                    {
                                        // Worked number: a series amount of 150 for a quantity of
                                        // 4 gives a price of 37.5000, rounded to 4 decimals.
                                        pohyb.Serie.PrepocetPosledniCenaNakup = AXMath.Round(pohyb.Serie.PrepocetZustatekKc / Convert.ToDecimal(pohyb.Serie.PrepocetZustatekMm), 4);
                                    }
                                }
                                #endregion
                            }
                            #endregion
                            #region Přepočet vstupů z nepevných PP a reservace
                            else if (!(pohyb.Strana == DruhPrijemVydejEnum.Příjem && (pohyb.Doklad.DataInfo.Oid == typPrevodka.Oid || (pohyb.Doklad.DataInfo.Oid == typPrijemka.Oid && pohyb.DP.Kod == "40" && pohyb.VazbaNaVydajovyDoklad != null))))
                            {
                                #region Protokol

                                if (protokolovatTuCislo)
                                {
                                    doplnprotokol(sheet, row, pohyb, false, dtbKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
                                    row++;
                                }

                                #endregion
                                #region Přepočet výstupních dokladů PP

                                if (pohyb.Strana == DruhPrijemVydejEnum.Výdej)
                                {
                                    decimal novaceny;
                                    #region položkové pevné ceny

                                    // The plain card average is used when the product has no
                                    // further breakdown, when there is no series, or when pricing
                                    // per series is off.
                                    if (pohyb.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || pohyb.Serie == null || !prepocetZaSerie)
                                    {
                                        // The average uses the quantity of all warehouses in the
                                        // group. The amount is kept once per group, so the
                                        // quantity must cover the same scope.
                                        double stav = dtbKarty.Where(x => x.Polozka == karta.Polozka && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi);
                                        // With zero stock the division is skipped. The fallbacks
                                        // below then supply a price.
                                        if (stav == 0)
                                        {
                                            novaceny = 0;
                                        }
                                        else
                                        {
                                            // Worked number: a group amount of 1000 and a group
                                            // quantity of 8 give 125.0000. A negative group
                                            // quantity gives a negative average.
                                            novaceny = AXMath.Round(karta.KartaSkupiny.ZustatekCastka / Convert.ToDecimal(stav), 4);
                                        }

                                        // 03082016 Aktualizace ceny výdejky
                                        if (novaceny == 0)
                                        {
                                            novaceny = pohyb.Produkt.CenaNaklad;
                                        }
                                        if (novaceny == 0)
                                        {
                                            novaceny = pohyb.Produkt.PosledniNakupCena;
                                        }
                                        // A correction is counted only for non-series issues whose
                                        // stored price differs from the new one. Series issues are
                                        // repriced without being counted.
                                        if (pohyb.CenaNaklad != novaceny)
                                        {
                                            pocetOprav++;
                                        }
                                    }
                                    #endregion
                                    #region serie

                                    else
                                    {
                                        double stavsse = pohyb.Serie.PrepocetZustatekMm;
                                        // An empty series falls back to its last purchase price
                                        // from the replay, so an issue from an empty series is not
                                        // priced at zero.
                                        if (stavsse != 0)
                                        {
                                            novaceny = AXMath.Round(pohyb.Serie.PrepocetZustatekKc / Convert.ToDecimal(stavsse), 4);
                                        }
                                        else
                                        {
                                            novaceny = pohyb.Serie.PrepocetPosledniCenaNakup;
                                        }
                                    }
                                    #endregion

                                    #region Save all
                                    pohyb.CenaNaklad = novaceny;
                                    // The amount is rounded to 2 decimals. Worked number: 3 ×
                                    // 125.0000 gives 375.00.
                                    pohyb.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * novaceny, 2);
                                    if (protokolovatTuCislo)
                                    {
                                        // The row is decreased by one because this completes the
                                        // protocol row written just before the repricing, adding
                                        // the new price.
                                        doplnprotokol(sheet, row - 1, pohyb);
                                    }
                                    // The issue is saved before its price is passed to the
                                    // receipts.
                                    pohyb.Save();
                                    #endregion
                                    #region Přepočet vstupů z pevných PP
                                    // For a transfer, every linked receipt takes the new
                                    // price. This is how the price passes to the target warehouse.
                                    if (pohyb.Doklad.DataInfo.Oid == typPrevodka.Oid)
                                    {
                                        foreach (VazbaRadkuPrevodky vazba in pohyb.VazbyVydejeNaPrijmy)//Pro pevné ceny
                                        {
                                            PohybProduktu prijem = vazba.Prijem;
                                            if (prijem != null)
                                            {
                                                #region Nalezení karty a skupiny
                                                SkladovaKarta kartaPP = dtbKarty.FirstOrDefault(x => x.Polozka == prijem.Produkt && x.Sklad == prijem.Sklad);
                                                if (kartaPP == null)//Pro nekonzistence
                                                {
                                                    kartaPP = new SkladovaKarta(session);
                                                    kartaPP.Polozka = prijem.Produkt;
                                                    kartaPP.Sklad = prijem.Sklad;
                                                    kartaPP.ZustatekMnozstvi = 0;
                                                    dtbKarty.Add(kartaPP);
                                                }
                                                // Unlike the main lookup, only a missing group card
                                                // is repaired here. An existing link is not checked
                                                // against the product or warehouse group.
                                                if (kartaPP.KartaSkupiny == null)
                                                {
                                                    SkladovaKartaSkupiny ksk = dtbKartySkupiny.FirstOrDefault(x => x.Polozka == prijem.Produkt && x.SkupinaSkladu == prijem.Sklad.Skupina);//Pro nekonzistence
                                                    if (ksk == null)//Pro nekonzistence
                                                    {
                                                        ksk = new SkladovaKartaSkupiny(session);
                                                        ksk.SkupinaSkladu = prijem.Sklad.Skupina;
                                                        ksk.Polozka = prijem.Produkt;
                                                        ksk.ZustatekCastka = 0;
                                                        dtbKartySkupiny.Add(ksk);
                                                    }
                                                    kartaPP.KartaSkupiny = ksk;
                                                }
                                                #endregion
                                                // A receipt with a fixed price keeps its own price
                                                // but is still posted to the card.
                                                bool PrijemPevneCeny = prijem.PevnaCenaNaklad;
                                                if (protokol && prijem.Produkt.Kod == ProduktKod)
                                                {
                                                    if (prijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                    {
                                                        doplnprotokol(sheet, row, prijem, PrijemPevneCeny, dtbKarty.Where(x => x.Polozka == kartaPP.Polozka && x.Sklad?.Skupina == kartaPP.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), kartaPP.KartaSkupiny.ZustatekCastka);
                                                        row++;
                                                    }
                                                }

                                                if (!PrijemPevneCeny)
                                                {
                                                    prijem.CenaVynos = novaceny;
                                                    prijem.CenaNaklad = novaceny;
                                                    // The receipt amount uses the quantity, not
                                                    // the receipt's own. The two are assumed to be
                                                    // equal.
                                                    prijem.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * novaceny, 2);
                                                    prijem.CastkaVynos = prijem.CastkaNaklad;
                                                }

                                                if (protokol && prijem.Produkt.Kod == ProduktKod)
                                                {
                                                    if (prijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                    {
                                                        doplnprotokol(sheet, row - 1, prijem);
                                                    }
                                                }

                                                // The receipt is posted to its own card right away,
                                                // because its row was excluded from the main replay
                                                // when it comes up.
                                                kartaPP.ZustatekMnozstvi += prijem.Mnozstvi * ((int)prijem.Strana);
                                                kartaPP.KartaSkupiny.ZustatekCastka += prijem.CastkaNaklad * ((int)prijem.Strana);
                                                // The series balance changed here belongs to the
                                                // issue, not to the receipt, and it comes on top of
                                                // the update made after the issue.
                                                if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocetZaSerie)
                                                {
                                                    pohyb.Serie.PrepocetZustatekMm += (pohyb.Mnozstvi * ((int)pohyb.Strana));
                                                    pohyb.Serie.PrepocetZustatekKc += (pohyb.CastkaNaklad * ((int)pohyb.Strana));
                                                }
                                                prijem.Save();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        #region Prevod
                                        // Issues of this document type with DP code 80 pass their
                                        // price to the receipt document linked through their first
                                        // transfer link.
                                        if (pohyb.Doklad.DataInfo.Oid == typFA.Oid && pohyb.DP.Kod == "80")
                                        {
                                            // The list of products already handled is kept per
                                            // document. It is cleared whenever a new document
                                            // starts. The check works only while the lines of one
                                            // document come one after another.
                                            if (pohyb.Doklad.Oid != oidUzivVyjiReservační)
                                            {
                                                oidUzivVyjiReservační = pohyb.Doklad.Oid;
                                                KliceProduktuPrijmoveDoklayUreservující.Clear();
                                            }
                                            int oidProduktu = pohyb.Produkt.Oid;
                                            // Each product is passed on only once per document, so
                                            // several issue lines of one product do not post the
                                            // same receipts more than once.
                                            if (!KliceProduktuPrijmoveDoklayUreservující.Exists(x => x == oidProduktu))
                                            {
                                                KliceProduktuPrijmoveDoklayUreservující.Add(oidProduktu);
                                                // Only the first link is used to find the receipt
                                                // document.
                                                VazbaRadkuPrevodky vazba = pohyb.VazbyVydejeNaPrijmy.FirstOrDefault();
                                                if (vazba != null)
                                                {
                                                    int? PrijemkaOid = vazba.Prijem?.Doklad?.Oid;
                                                    if (PrijemkaOid != null)
                                                    {
                                                        // Every receipt line of that product in the linked
                                                        // document is updated, not only the linked line.
                                                        foreach (PohybProduktu prijem in session.Query<PohybProduktu>().Where(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad != null && x.Doklad.Oid == PrijemkaOid && x.Produkt != null && x.Produkt.Oid == oidProduktu))
                                                        {
                                                            //Vytvoření karty a skupiny
                                                            SkladovaKarta kartaPP = dtbKarty.FirstOrDefault(x => x.Polozka == prijem.Produkt && x.Sklad == prijem.Sklad);
                                                            if (kartaPP == null)
                                                            {
                                                                kartaPP = new SkladovaKarta(session);
                                                                kartaPP.Polozka = prijem.Produkt;
                                                                kartaPP.Sklad = prijem.Sklad;
                                                                kartaPP.ZustatekMnozstvi = 0;
                                                                dtbKarty.Add(kartaPP);
                                                            }

                                                            if (kartaPP.KartaSkupiny == null)
                                                            {
                                                                SkladovaKartaSkupiny ksk = dtbKartySkupiny.FirstOrDefault(x => x.Polozka == prijem.Produkt && x.SkupinaSkladu == prijem.Sklad.Skupina); //Pro nekonzistence
                                                                if (ksk == null) //Pro nekonzistence
                                                                {
                                                                    ksk = new SkladovaKartaSkupiny(session);
                                                                    ksk.SkupinaSkladu = prijem.Sklad.Skupina;
                                                                    ksk.Polozka = prijem.Produkt;
                                                                    ksk.ZustatekCastka = 0;
                                                                    dtbKartySkupiny.Add(ksk);
                                                                }
                                                                kartaPP.KartaSkupiny = ksk;
                                                            }
                                                            bool PrijemPevneCeny = prijem.PevnaCenaNaklad;
                                                            if (protokol && prijem.Produkt.Kod == ProduktKod)
                                                            {
                                                                if (prijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                                {
                                                                    doplnprotokol(sheet, row, prijem, PrijemPevneCeny, dtbKarty.Where(x => x.Polozka == kartaPP.Polozka && x.Sklad?.Skupina == kartaPP.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi), kartaPP.KartaSkupiny.ZustatekCastka);
                                                                    row++;
                                                                }
                                                            }
                                                            if (!PrijemPevneCeny)
                                                            {
                                                                prijem.CenaVynos = novaceny;
                                                                prijem.CenaNaklad = novaceny;
                                                                // The amount uses the quantity of the current issue
                                                                // line, not the receipt line's own quantity.
                                                                prijem.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * novaceny, 2);
                                                                prijem.CastkaVynos = prijem.CastkaNaklad;
                                                            }

                                                            if (protokol && prijem.Produkt.Kod == ProduktKod)
                                                            {
                                                                if (prijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                                {
                                                                    doplnprotokol(sheet, row - 1, prijem);
                                                                }
                                                            }

                                                            kartaPP.ZustatekMnozstvi += prijem.Mnozstvi * ((int)prijem.Strana);
                                                            kartaPP.KartaSkupiny.ZustatekCastka += prijem.CastkaNaklad * ((int)prijem.Strana);
                                                            if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocetZaSerie)
                                                            {
                                                                pohyb.Serie.PrepocetZustatekMm += (pohyb.Mnozstvi * ((int)pohyb.Strana));
                                                                pohyb.Serie.PrepocetZustatekKc += (pohyb.CastkaNaklad * ((int)pohyb.Strana));
                                                            }
                                                            prijem.Save();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                    #endregion
                                }
                                #endregion


                                #region Přepočet vstupních dokladů PP

                                //pokud to není pevná cena pokračuji zde.

                                karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * ((int)pohyb.Strana), 3);
                                karta.KartaSkupiny.ZustatekCastka += AXMath.Round(pohyb.CastkaNaklad * ((int)pohyb.Strana), 2);
                                if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocetZaSerie)
                                {
                                    pohyb.Serie.PrepocetZustatekMm += (pohyb.Mnozstvi * ((int)pohyb.Strana));
                                    pohyb.Serie.PrepocetZustatekKc += (pohyb.CastkaNaklad * ((int)pohyb.Strana));
                                }

                                // Negative stock is checked per warehouse card, after rounding, so
                                // tiny residues from rounding are not reported.
                                if (AXMath.Round(karta.ZustatekMnozstvi, 3) < 0)
                                {
                                    // Each card is listed at most once, however often it goes
                                    // negative.
                                    if (vydejDoMinusCol.Count(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid) == 0)
                                    {
                                        vydejDoMinusCol.Add(karta);
                                    }
                                }
                                #endregion
                            }
                            #endregion
                        }
                    }

                    #region uložení karet a ksk
                    // The cards are saved only after the full replay, so each balance is written
                    // once with its final value.
                    foreach (SkladovaKarta karta in dtbKarty)
                    {
                        karta.Save();
                    }
                    foreach (SkladovaKartaSkupiny kartaSkupiny in dtbKartySkupiny)
                    {
                        kartaSkupiny.Save();
                    }
                    #endregion
                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Uložení dat");
                    // The commit comes before the protocol file is written. If the file cannot be
                    // saved, the exception lands in the catch below after the data is already
                    // committed.
                    session.CommitTransaction();
                    SupervisorCore.HideWaitForm();
                    if (protokol && book != null)
                    {
                        book.SaveDocument(jmenoSouboruProtokol, DocumentFormat.Xlsx);
                    }
                    #region Protokol komu dochází zásoby
                    // Negative stock does not undo the recalculation. Prices stay committed, and
                    // the method only reports the products and returns false.
                    if (vydejDoMinusCol.Count > 0)
                    {
                        // Sorted by product text so that the report is easy to read.
                        foreach (SkladovaKarta kartaMinus in vydejDoMinusCol.OrderBy(x => x.Polozka.ThisString))
                        {
                            chyby += string.Format("Výdej do mínusu: Produkt {0} Sklad {1}{2}", kartaMinus.Polozka.ThisString, kartaMinus.Sklad.ThisString, Environment.NewLine);
                        }
                        // The method returns false whenever any stock went negative, even though
                        // the data was saved.
                        vysledek = false;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // The guard handles failures that happen before the transaction starts, for
                    // example during key expansion.
                    if (session.InTransaction)
                    {
                        session.RollbackTransaction();
                    }
                    vysledek = false;
                    // Text is appended to the incoming error text, never replacing it.
                    chyby += string.Format("Neočekávaná chyba:{1}{0}{1}", ex.Message, Environment.NewLine);
                }
                return vysledek;
            }
        }

    }
}
