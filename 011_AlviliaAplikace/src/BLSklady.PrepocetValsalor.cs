using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        /// <summary>
        /// Rebuilds stock card balances and cost prices by replaying every stock movement in date
        /// order, all inside one transaction. It returns false when any card went below zero or
        /// when an exception occurred, and appends the reasons to chyby. pocetOprav is reset to 0
        /// and counts only the changed prices that come from the card average path. A log is
        /// written only when the product code, the warehouse group code and the file name are all
        /// non-blank.
        /// </summary>
        public static bool PrepoctiSkladoveCenyValsalor(ref int pocetOprav, ref string chyby, string ProduktKod = "",
            string SkupinaSkladuKod = "",
            string jmenoSouboruProtokol = "",
            IEnumerable<int> kliceProduktuKPrepoctu = null)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                List<SkladovaKarta> karty = new List<SkladovaKarta>();
                pocetOprav = 0;
                bool vysledek = true;
                DataInfo typPrevodka = SupervisorKlasikCore.DejDataInfo(typeof(Prevodka));
                DataInfo typPrijemka = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka));
                DataInfo typVydejka = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList));
                var prepocitatSeryCeny = false;
                try
                {
                    List<int> KliceProduktuKPrepoctu = null;
                    if (kliceProduktuKPrepoctu != null)
                    {
                        KliceProduktuKPrepoctu = kliceProduktuKPrepoctu.ToList();
                        bool pridalJsemNovyProduktKPrepoctu = false;
                        // This widens the product list. A transfer issue of a listed product may
                        // be linked to a receipt of a different product, and that receipt's cost
                        // depends on the issue. Such products are added unless the receipt has a
                        // fixed cost. The loop runs at most five rounds and stops after the first
                        // round that adds nothing.
                        for (int i = 0; i < 5; i++)
                        {
                            foreach (var pohyb in session.Query<PohybProduktu>()
                                .Where(x => KliceProduktuKPrepoctu.Contains(x.Produkt.Oid)
                                && x.Strana == DruhPrijemVydejEnum.Výdej
                                && x.Doklad.DataInfo.Oid == typPrevodka.Oid
                                && x.VazbaNaPrijmovyDoklad != null)
                                )
                            {
                                if (pohyb.VazbaNaPrijmovyDoklad?.Prijem?.Produkt is not null
                                    && pohyb.VazbaNaPrijmovyDoklad.Prijem.PevnaCenaNaklad != true
                                    && !KliceProduktuKPrepoctu.Contains(pohyb.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid))
                                {
                                    KliceProduktuKPrepoctu.Add(pohyb.VazbaNaPrijmovyDoklad.Prijem.Produkt.Oid);
                                    pridalJsemNovyProduktKPrepoctu = true;
                                }
                            }
                            if (!pridalJsemNovyProduktKPrepoctu)
                                break; 
                        }
                    }

                    bool vytvoritProtokol = false;
                    // Movements dated on or before this closing date keep their cost.
                    DateTime zuzcu = UzaverkaZasob.KompletneUzavrenoPoDatum;
                    Workbook wb = null;
                    Worksheet sh = null;
                    // Rows 0–2 hold the log header, so movements start at row 3.
                    int radek = 3;
                    
                    if (!string.IsNullOrWhiteSpace(ProduktKod) && !string.IsNullOrWhiteSpace(SkupinaSkladuKod) && !string.IsNullOrWhiteSpace(jmenoSouboruProtokol))
                    {
                        vytvoritProtokol = true;
                        wb = new Workbook();
                        sh = wb.Worksheets[0];
                        sh[0, 0].SetValue($"Přepočet cen dne {DateTime.Now} - zásoby uzavřeny po datum {zuzcu}");
                        sh[1, 0].SetValue($"Položka {ProduktKod} Skupina skladu {SkupinaSkladuKod}{Environment.NewLine}");
                        sh[2, 0].SetValue($"DOKLAD");
                        sh.Columns[0].WidthInCharacters = 25;
                        sh[2, 1].SetValue($"Datum");
                        sh.Columns[1].WidthInCharacters = 13;
                        sh[2, 2].SetValue($"DP");
                        sh.Columns[2].WidthInPixels = 25;

                        sh[1, 3].SetValue($"Karta před pohybem");
                        sh[2, 3].SetValue($"Množství K");
                        sh.Columns[3].WidthInPixels = 75;
                        sh[2, 4].SetValue($"Cena K");
                        sh.Columns[4].WidthInPixels = 75;
                        sh[2, 5].SetValue($"Částka K");
                        sh.Columns[5].WidthInPixels = 75;

                        sh[2, 6].SetValue($"+/-");
                        sh.Columns[6].WidthInPixels = 30;

                        sh[1, 7].SetValue($"Pohyb z dokladu");
                        sh[2, 7].SetValue($"Množství D");
                        sh.Columns[7].WidthInPixels = 75;
                        sh[2, 8].SetValue($"Cena D");
                        sh.Columns[8].WidthInPixels = 75;
                        sh[2, 9].SetValue($"Částka D");
                        sh.Columns[9].WidthInPixels = 75;
                        sh[2, 10].SetValue($"Uzavřeno");
                        sh.Columns[10].WidthInPixels = 60;

                        sh[2, 11].SetValue($"NOVÁ CENA");
                        sh.Columns[11].WidthInPixels = 70;

                        sh[1, 12].SetValue($"Zůstatek po pohybu");
                        sh[2, 12].SetValue($"Množství Z");
                        sh.Columns[12].WidthInPixels = 75;
                        sh[2, 13].SetValue($"Cena Z");
                        sh.Columns[13].WidthInPixels = 75;
                        sh[2, 14].SetValue($"Částka Z");
                        sh.Columns[14].WidthInPixels = 75;

                    }
                    // All changes are written in one transaction. An exception rolls back
                    // everything, including prices that were already changed.
                    session.LockingOption = LockingOption.None;
                    session.BeginTransaction();
                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Načtení dat");
                    var skladovekarty = new XPCollection<SkladovaKarta>(session, true);
                    if (KliceProduktuKPrepoctu != null)
                        skladovekarty.Criteria = new InOperator("Polozka.Oid", KliceProduktuKPrepoctu);

                    // Quantities are zeroed because the replay rebuilds them from the full
                    // history. Group amounts are zeroed below for the same reason.
                    foreach (var upd in skladovekarty)
                    {
                        upd.ZustatekMnozstvi = 0;
                    }

                    XPCollection<SkladovaKartaSkupiny> skartyskupiny = new XPCollection<SkladovaKartaSkupiny>(session, true);
                    if (KliceProduktuKPrepoctu != null)
                        skartyskupiny.Criteria = new InOperator("Polozka.Oid", KliceProduktuKPrepoctu);

                    foreach (var upd in skartyskupiny)
                    {
                        upd.ZustatekCastka = 0;
                    }

                    var query = session.Query<PohybProduktu>().Select(x => x);
                    if (KliceProduktuKPrepoctu == null)
                    {
                        // The order decides which balance an issue is priced from. Movements are
                        // grouped by calendar day, not by time. Within a day, rank 0 comes first:
                        // posted accounting documents, movements with (int)Strana 1 on documents
                        // that are not transfers, and fixed-cost lines. Rank 1 is transfers and
                        // rank 2 is everything else. This way, incoming value for a day is in the
                        // average before that day's recalculated issues. The final sort key is
                        // product.
                        query = query.Where(x => x.Sklad != null).OrderBy(x => x.Doklad.Datum.Date)
                            .ThenBy(x =>
                                (x.Doklad.JeUcetniDoklad == true && x.Doklad.JeZuctovan == true)
                                || (x.Doklad.DataInfo.Oid != typPrevodka.Oid && (int)x.Strana == 1)
                                || x.PevnaCenaNaklad == true
                                ? 0
                                : x.Doklad.DataInfo.Oid == typPrevodka.Oid ? 1 : 2)
                                .ThenBy(x => x.Produkt);
                    }
                    else
                    {
                        // This has the same ordering as the unrestricted query, limited to the
                        // product list after it was widened above.
                        query = query.Where(x => x.Sklad != null && KliceProduktuKPrepoctu.Contains(x.Produkt.Oid)).OrderBy(x => x.Doklad.Datum.Date)
                            .ThenBy(x =>
                                (x.Doklad.JeUcetniDoklad == true && x.Doklad.JeZuctovan == true)
                                || (x.Doklad.DataInfo.Oid != typPrevodka.Oid && (int)x.Strana == 1)
                                || x.PevnaCenaNaklad == true
                                ? 0
                                : x.Doklad.DataInfo.Oid == typPrevodka.Oid ? 1 : 2)
                                .ThenBy(x => x.Produkt);
                    }

                    // The count is used only for the progress text, which is refreshed every 1000
                    // movements.
                    int poc = query.Count();
                    int cur = 0;
                    bool obsahujeProduktPrvni = false;

                    // With this settings variant, posted accounting documents keep their cost.
                    bool prepnout = SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.ZahrnutSmlyouvDoEvidSKaSkladuZbozi;
                    int curDokOid = 0;
                    var produktyVEvidSKDokladu = new List<int>(); 
                    foreach (var pohyb in query)
                    {
                        cur++;
                        if (cur % 1000 == 0)
                        {
                            SupervisorCore.ShowWaitWindow("Přepočet skladových cen",
                                $"Rekonstrukce cen {cur}/{poc}");
                        }

                        // Lines without a warehouse, document or product, and lines for non-stock
                        // items, get zero cost and never touch any balance.
                        if (pohyb.Sklad is null || pohyb.Doklad is null || pohyb.Produkt is null || !pohyb.Produkt.JeSkladovaPolozka)
                        {
                            pohyb.CastkaNaklad = 0;
                            pohyb.CenaNaklad = 0;
                        }
                        else
                        {
                            // zamerne first, ne firstordefault - kvuli tomu chci video exceptions, kdyz nema karta produkt nebo sklad (nemelo by se stat)
                            var karta = skladovekarty.First(x => x.Polozka == pohyb.Produkt && x.Sklad == pohyb.Sklad);
                            if (karta == null)
                            {
                                karta = new SkladovaKarta(session);
                                karta.Polozka = pohyb.Produkt;
                                karta.Sklad = pohyb.Sklad;
                                karta.ZustatekMnozstvi = 0;
                                skladovekarty.Add(karta);
                            }

                            // The group card is looked up again only when the card is not already
                            // linked to this product and warehouse group.
                            if (karta.KartaSkupiny?.Polozka?.Oid != pohyb.Produkt?.Oid || karta.KartaSkupiny?.SkupinaSkladu?.Oid != pohyb.Sklad?.Skupina?.Oid)
                            {
                                var kartaSkupiny = skartyskupiny.FirstOrDefault(x => x.Polozka == pohyb.Produkt && x.SkupinaSkladu == pohyb.Sklad.Skupina);
                                if (kartaSkupiny == null)
                                {
                                    kartaSkupiny = new SkladovaKartaSkupiny(session);
                                    kartaSkupiny.SkupinaSkladu = pohyb.Sklad.Skupina;
                                    kartaSkupiny.Polozka = pohyb.Produkt;
                                    kartaSkupiny.ZustatekCastka = 0;
                                    skartyskupiny.Add(kartaSkupiny);
                                }
                                karta.KartaSkupiny = kartaSkupiny;
                            }

                            // The stored cost is kept when any of these hold: the settings variant
                            // treats posted accounting documents as final, the line has a fixed
                            // cost, or the document date is on or before the stock closing date.
                            bool comparison;
                            if ( prepnout&& pohyb.Doklad.JeUcetniDoklad == true && pohyb.Doklad.JeZuctovan == true)
                            {
                                comparison = true;
                            }
                            else if (pohyb.PevnaCenaNaklad == true)
                                comparison = true;
                            else if (pohyb.Doklad?.Datum <= zuzcu)
                                comparison = true;
                            else
                                comparison = false;

                            // Log rows are written only for the requested product code in the
                            // requested warehouse group.
                            obsahujeProduktPrvni = false;
                            if (vytvoritProtokol)
                            {
                                if (pohyb.Produkt.Kod == ProduktKod)
                                {
                                    if (pohyb.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                        obsahujeProduktPrvni = true;
                                }
                            }

                            // When the cost is kept, the movement only adds its quantity and
                            // stored amount to the balances.
                            if (comparison == true)
                            {
                                if (obsahujeProduktPrvni)
                                {
                                    // The logged quantity is the group total across warehouses. It
                                    // matches the total the average is taken from.
                                    doplnprotokol(sh, radek, pohyb, true, skladovekarty.Where(x => x.Polozka == karta.Polozka
                                                      && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu)
                                                      .Sum(x => x.ZustatekMnozstvi), karta.KartaSkupiny.ZustatekCastka);
                                    radek++;
                                }

                                karta.ZustatekMnozstvi += pohyb.Mnozstvi * (int)pohyb.Strana;
                                karta.KartaSkupiny.ZustatekCastka += (decimal)pohyb.CastkaNaklad * (int)pohyb.Strana;

                                if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocitatSeryCeny)
                                {
                                    pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
                                    pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
                                    if (pohyb.Serie.PrepocetZustatekMm > 0)
                                    {
                                        pohyb.Serie.PrepocetPosledniCenaNakup = AXMath.Round((decimal)pohyb.Serie.PrepocetZustatekKc / Convert.ToDecimal(pohyb.Serie.PrepocetZustatekMm), 4);
                                    }
                                }
                                
                            }
                            else
                            {
                                // Transfer receipts, and type "40" receipts linked to an issue,
                                // are skipped here. Their cost and their effect on the balance are
                                // applied when the linked issue is processed below. Counting them
                                // here as well would add them twice.
                                if (!(pohyb.Strana == DruhPrijemVydejEnum.Příjem && (pohyb.Doklad.DataInfo.Oid == typPrevodka.Oid
                                    || (pohyb.Doklad.DataInfo.Oid == typPrijemka.Oid && pohyb.DP.Kod == "40" && pohyb.VazbaNaVydajovyDoklad != null)
                                                    )
                                    ))
                                {
                                    if (obsahujeProduktPrvni)
                                    {
                                        doplnprotokol(sh, radek, pohyb, false,
                                            skladovekarty.Where(x => x.Polozka == karta.Polozka
                                            && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi),
                                            karta.KartaSkupiny.ZustatekCastka);
                                        radek++;
                                    }

                                    // Only issues ((int)Strana -1) and unlinked type "40" receipts
                                    // get a new price. Other receipts that reach this point are
                                    // neither repriced nor added to the balance.
                                    if ((int)pohyb.Strana == -1 || (pohyb.Strana == DruhPrijemVydejEnum.Příjem && pohyb.Doklad.DataInfo.Oid == typPrijemka.Oid && pohyb.DP.Kod == "40" && pohyb.VazbaNaVydajovyDoklad == null))
                                    {
                                        decimal novaCenaNaklad;
                                        if (pohyb.Produkt.DalsiCleneni == DalsiCleneniProduktu.Žádné || pohyb.Serie == null || !prepocitatSeryCeny)
                                        {
                                            // The average covers all cards of this product in the
                                            // same warehouse group, because the amount is kept per
                                            // group. For example, a group quantity of 10 with an
                                            // amount of 250 gives 25.0000, rounded to 4 places.
                                            double zustatekMm = skladovekarty.Where(x => x.Polozka == karta.Polozka
                                            && x.Sklad?.Skupina == karta.KartaSkupiny?.SkupinaSkladu).Sum(x => x.ZustatekMnozstvi);

                                            if (zustatekMm == 0)
                                                novaCenaNaklad = 0;
                                            else
                                            {
                                                novaCenaNaklad = AXMath.Round((decimal)karta.KartaSkupiny.ZustatekCastka / Convert.ToDecimal(zustatekMm), 4);
                                            }

                                            // If the average is 0 (empty group or zero amount),
                                            // the product's stored cost is used. If that is also
                                            // 0, the last purchase price is used.
                                            if (novaCenaNaklad == 0)
                                            {
                                                novaCenaNaklad = pohyb.Produkt.CenaNaklad;
                                            }
                                            if (novaCenaNaklad == 0)
                                            {
                                                novaCenaNaklad = pohyb.Produkt.PosledniNakupCena;
                                            }
                                            if (pohyb.CenaNaklad != novaCenaNaklad)
                                                pocetOprav++;
                                        }
                                        else
                                        {
                                            // serie
                                            double zustatekMm = pohyb.Serie.PrepocetZustatekMm;
                                            if (zustatekMm != 0)
                                            {
                                                novaCenaNaklad = AXMath.Round((decimal)pohyb.Serie.PrepocetZustatekKc / Convert.ToDecimal(zustatekMm), 4);
                                            }
                                            else
                                            {
                                                novaCenaNaklad = pohyb.Serie.PrepocetPosledniCenaNakup;
                                            }
                                        }

                                        pohyb.CenaNaklad = novaCenaNaklad;
                                        // The amount is rounded to 2 places. For example, 3 ×
                                        // 25.1234 = 75.3702 becomes 75.37.
                                        pohyb.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * novaCenaNaklad, 2);

                                        // This writes the new price into the log row added just
                                        // above, which is why it uses radek - 1.
                                        if (obsahujeProduktPrvni)
                                            doplnprotokol(sh, radek - 1, pohyb);

                                        pohyb.Save();

                                        // na prevodce upravit navazujici zdrojove pohyby
                                        if (pohyb.Doklad.DataInfo.Oid == typPrevodka.Oid)
                                        {
                                            // Every receipt linked to this transfer issue takes
                                            // the new price unless the receipt has a fixed
                                            // cost. The amount is computed from the issue
                                            // quantity, not the receipt quantity. The receipt is
                                            // then added to its own card, because the main pass
                                            // skipped it.
                                            foreach (VazbaRadkuPrevodky vazba in pohyb.VazbyVydejeNaPrijmy)
                                            {
                                                PohybProduktu zdrojovyPrijem = vazba.Prijem;
                                                if (zdrojovyPrijem is not null)
                                                {
                                                    var kartaPPRP = skladovekarty.First(x => x.Polozka == zdrojovyPrijem.Produkt
                                                    && x.Sklad == zdrojovyPrijem.Sklad);
                                                    if (kartaPPRP == null)
                                                    {
                                                        kartaPPRP = new SkladovaKarta(session);
                                                        kartaPPRP.Polozka = zdrojovyPrijem.Produkt;
                                                        kartaPPRP.Sklad = zdrojovyPrijem.Sklad;
                                                        kartaPPRP.ZustatekMnozstvi = 0;
                                                        skladovekarty.Add(kartaPPRP);
                                                    }
                                                    if (kartaPPRP.KartaSkupiny == null)
                                                    {
                                                        var kartaSkupinyPPRP = skartyskupiny.FirstOrDefault(x => x.Polozka == zdrojovyPrijem.Produkt
                                                        && x.SkupinaSkladu == zdrojovyPrijem.Sklad.Skupina);
                                                        if (kartaSkupinyPPRP == null)
                                                        {
                                                            kartaSkupinyPPRP = new SkladovaKartaSkupiny(session);
                                                            kartaSkupinyPPRP.SkupinaSkladu = zdrojovyPrijem.Sklad.Skupina;
                                                            kartaSkupinyPPRP.Polozka = zdrojovyPrijem.Produkt;
                                                            kartaSkupinyPPRP.ZustatekCastka = 0;
                                                            skartyskupiny.Add(kartaSkupinyPPRP);
                                                        }
                                                        kartaPPRP.KartaSkupiny = kartaSkupinyPPRP;
                                                    }

                                                    bool prepocitatCenu = zdrojovyPrijem.PevnaCenaNaklad;

                                                    if (vytvoritProtokol && zdrojovyPrijem.Produkt.Kod == ProduktKod)
                                                    {
                                                        if (zdrojovyPrijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                        {
                                                            doplnprotokol(sh, radek, zdrojovyPrijem, prepocitatCenu, skladovekarty.Where(x => x.Polozka == kartaPPRP.Polozka
                                                                      && x.Sklad?.Skupina == kartaPPRP.KartaSkupiny?.SkupinaSkladu)
                                                                      .Sum(x => x.ZustatekMnozstvi), kartaPPRP.KartaSkupiny.ZustatekCastka);
                                                            radek++;
                                                        }
                                                    }

                                                    if (!prepocitatCenu)
                                                    {
                                                        zdrojovyPrijem.CenaVynos = novaCenaNaklad;
                                                        zdrojovyPrijem.CenaNaklad = novaCenaNaklad;

                                                        zdrojovyPrijem.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * novaCenaNaklad, 2);
                                                        zdrojovyPrijem.CastkaVynos = zdrojovyPrijem.CastkaNaklad;
                                                    }

                                                    if (vytvoritProtokol && zdrojovyPrijem.Produkt.Kod == ProduktKod)
                                                    {
                                                        if (zdrojovyPrijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                        {
                                                            doplnprotokol(sh, radek - 1, zdrojovyPrijem);
                                                        }
                                                    }

                                                    kartaPPRP.ZustatekMnozstvi += zdrojovyPrijem.Mnozstvi * (int)zdrojovyPrijem.Strana;
                                                    kartaPPRP.KartaSkupiny.ZustatekCastka += zdrojovyPrijem.CastkaNaklad * (int)zdrojovyPrijem.Strana;

                                                    if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocitatSeryCeny)
                                                    {
                                                        pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
                                                        pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
                                                    }
                                                    zdrojovyPrijem.Save();
                                                }
                                            }
                                        }
                                        else if (pohyb.Doklad.DataInfo.Oid == typVydejka.Oid && pohyb.DP.Kod == "80")
                                        {
                                            // For type "80" delivery notes, only the first line of
                                            // each product per document updates the linked
                                            // receipts. The list of products already handled is
                                            // cleared whenever the current document changes.
                                            if (pohyb.Doklad.Oid != curDokOid)
                                            {
                                                curDokOid = pohyb.Doklad.Oid;
                                                produktyVEvidSKDokladu.Clear();
                                            }

                                            int oidProduktu = pohyb.Produkt.Oid;
                                            if (!produktyVEvidSKDokladu.Exists(x => x == oidProduktu))
                                            {
                                                produktyVEvidSKDokladu.Add(oidProduktu);

                                                // Only the first link is used to find the receipt
                                                // document. All receipt lines of that document for
                                                // the same product are repriced.
                                                var prvnivazba = pohyb.VazbyVydejeNaPrijmy.FirstOrDefault();
                                                if (prvnivazba != null)
                                                {
                                                    var PrijemkaOid = prvnivazba.Prijem?.Doklad?.Oid ?? 0;

                                                    var pohybyPrijemky = session.Query<PohybProduktu>()
                                                            .Where(x => x.Strana == DruhPrijemVydejEnum.Příjem
                                                                        && x.Doklad != null && x.Doklad.Oid == PrijemkaOid
                                                                        && x.Produkt != null && x.Produkt.Oid == oidProduktu);
                                                    foreach (var prijem in pohybyPrijemky)
                                                    {
                                                        var kartaPPPP = skladovekarty.First(x => x.Polozka == prijem.Produkt
                                                            && x.Sklad == prijem.Sklad);
                                                        if (kartaPPPP == null)
                                                        {
                                                            kartaPPPP = new SkladovaKarta(session);
                                                            kartaPPPP.Polozka = prijem.Produkt;
                                                            kartaPPPP.Sklad = prijem.Sklad;
                                                            kartaPPPP.ZustatekMnozstvi = 0;
                                                            skladovekarty.Add(kartaPPPP);
                                                        }
                                                        if (kartaPPPP.KartaSkupiny == null)
                                                        {
                                                            var kartaSkupinyPPPP = skartyskupiny.FirstOrDefault(x => x.Polozka == prijem.Produkt
                                                            && x.SkupinaSkladu == prijem.Sklad.Skupina);
                                                            if (kartaSkupinyPPPP == null)
                                                            {
                                                                kartaSkupinyPPPP = new SkladovaKartaSkupiny(session);
                                                                kartaSkupinyPPPP.SkupinaSkladu = prijem.Sklad.Skupina;
                                                                kartaSkupinyPPPP.Polozka = prijem.Produkt;
                                                                kartaSkupinyPPPP.ZustatekCastka = 0;
                                                                skartyskupiny.Add(kartaSkupinyPPPP);
                                                            }
                                                            kartaPPPP.KartaSkupiny = kartaSkupinyPPPP; 
                                                        }

                                                        bool prepocitatCenu = prijem.PevnaCenaNaklad;

                                                        if (vytvoritProtokol && prijem.Produkt.Kod == ProduktKod)
                                                        {
                                                            if (prijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                            {
                                                                doplnprotokol(sh, radek, prijem, prepocitatCenu, skladovekarty.Where(x => x.Polozka == kartaPPPP.Polozka
                                                                          && x.Sklad?.Skupina == kartaPPPP.KartaSkupiny?.SkupinaSkladu)
                                                                          .Sum(x => x.ZustatekMnozstvi), kartaPPPP.KartaSkupiny.ZustatekCastka);
                                                                radek++;
                                                            }
                                                        }

                                                        if (!prepocitatCenu)
                                                        {
                                                            prijem.CenaVynos = novaCenaNaklad;
                                                            prijem.CenaNaklad = novaCenaNaklad;

                                                            // As with transfers, the receipt amount uses the
                                                            // issuing line's quantity.
                                                            prijem.CastkaNaklad = AXMath.Round((decimal)pohyb.Mnozstvi * novaCenaNaklad, 2);
                                                            prijem.CastkaVynos = prijem.CastkaNaklad;
                                                        }

                                                        if (vytvoritProtokol && prijem.Produkt.Kod == ProduktKod)
                                                        {
                                                            if (prijem.Sklad.Skupina?.Kod == SkupinaSkladuKod)
                                                            {
                                                                doplnprotokol(sh, radek - 1, prijem);
                                                            }
                                                        }

                                                        kartaPPPP.ZustatekMnozstvi += prijem.Mnozstvi * (int)prijem.Strana;
                                                        kartaPPPP.KartaSkupiny.ZustatekCastka += prijem.CastkaNaklad * (int)prijem.Strana;

                                                        if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocitatSeryCeny)
                                                        {
                                                            pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
                                                            pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
                                                        }
                                                        prijem.Save();

                                                    }
                                                }
                                            }
                                        }

                                        // The issue is applied to the balances only after its
                                        // price is set, so the next issue sees the reduced amount.
                                        // Quantity is rounded to 3 places and the amount to 2.
                                        karta.ZustatekMnozstvi += AXMath.Round(pohyb.Mnozstvi * (int)pohyb.Strana,3);
                                        karta.KartaSkupiny.ZustatekCastka += AXMath.Round((decimal)pohyb.CastkaNaklad * (int)pohyb.Strana,2);

                                        if (pohyb.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Žádné && pohyb.Serie != null && prepocitatSeryCeny)
                                        {
                                            pohyb.Serie.PrepocetZustatekMm += pohyb.Mnozstvi * (int)pohyb.Strana;
                                            pohyb.Serie.PrepocetZustatekKc += pohyb.CastkaNaklad * (int)pohyb.Strana;
                                        }

                                        // A card below zero after rounding is reported once per
                                        // product and warehouse. Processing continues, but the
                                        // method will return false.
                                        if (AXMath.Round(karta.ZustatekMnozstvi, 3) < 0)
                                        {
                                            if (karty.Count(x => x.Polozka.Oid == karta.Polozka.Oid && x.Sklad.Oid == pohyb.Sklad.Oid) == 0)
                                            {
                                                karty.Add(karta);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                    // Cards are saved only after the whole replay, so that each card holds its
                    // final balance.
                    foreach (var sk in skladovekarty)
                    {
                        sk.Save();
                    }
                    foreach (var ks in skartyskupiny)
                    {
                        ks.Save();
                    }
                    SupervisorCore.ShowWaitWindow("Přepočet skladových cen", "Uložení dat");
                    session.CommitTransaction();
                    SupervisorCore.HideWaitForm();
                    if (vytvoritProtokol && wb != null)
                    {
                        // The log file is written only after a successful commit.
                        wb.SaveDocument(jmenoSouboruProtokol, DocumentFormat.Xlsx);
                    }
                    if (karty.Count > 0)
                    {

                        // Cards are sorted by product text so the list of negative balances is
                        // stable.
                        foreach (var x in karty.OrderBy(x => x.Polozka.ThisString))
                        {
                            chyby += $"Výdej do mínusu: Produkt {x.Polozka.ThisString} Sklad {x.Sklad.ThisString}{Environment.NewLine}";
                        }
                        vysledek = false;
                    }
                }
                catch (Exception e)
                {
                    // After a rollback no log is saved, but pocetOprav keeps whatever it had
                    // counted so far.
                    if (session.InTransaction)
                    {
                        session.RollbackTransaction();
                    }
                    vysledek = false;
                    chyby += $"Neočekávaná chyba:{Environment.NewLine}{e.Message}{Environment.NewLine}";
                }
                return vysledek;
            }
        }
    }
}
