/*
 * Data-repair routines that move stock movements onto serial numbers (Serie), rebuild opening
 * balances, and merge duplicate balance items. The first two routines switch selected products to
 * serial tracking. They attach every movement that has no series to one shared placeholder series
 * per product, each product in its own transaction. VytvorPocatecniStavyVC2 then reads the
 * per-warehouse balance held on the PS000 placeholder. In a new receipt of the PSS document
 * series, it cancels that balance and enters it again as one-unit movements on new series PS001,
 * PS002 and so on. OpravPocatecniStavyVC reprices those receipt movements, and
 * OpravaDuplicitSaldoKartyBC folds duplicate Druh 3 saldo items of a document into one.
 */
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using Torravio.Framework;
using System;
using System.Linq;
using System.Windows.Forms;


namespace Alvilia.Aplikace
{
    public partial class BLOpravyDat
    {
        /// <summary>
        /// For every product whose Kod starts with 20 or 21, switches the product to serial
        /// tracking and assigns all its movements without a series to one new series named Bez výr.
        /// čísla; a product with no such movements gets no series.
        /// </summary>
        [GodFunction]
        public static void VytvorPocatecniStavySolrozoProtektory()
        {
            using (Session uow = SupervisorCore.GetSession())
            {
                try
                {
                    // ToList materialises the product list before the loop, so the set of products
                    // is fixed before any of them is saved inside it.
                    foreach (Produkt produkt in new XPQuery<Produkt>(uow).Where(x => x.Kod.StartsWith("20") || x.Kod.StartsWith("21")).ToList())
                    {
                        // Each product runs in its own transaction, so products committed earlier
                        // stay saved if a later one throws; the exception then ends the whole loop
                        // and is only logged.
                        uow.BeginTransaction();
                        produkt.DalsiCleneni = DalsiCleneniProduktu.Výrobní_čísla;
                        // Konfigurovat mirrors whether a Konfigurator is set, and is cleared for
                        // products without one.
                        if (produkt.Konfigurator != null)
                            produkt.Konfigurovat = true;
                        else
                            produkt.Konfigurovat = false;
                        produkt.Save();
                        // The series is created lazily on the first unassigned movement, so a
                        // single series per product collects every such movement.
                        Serie serie = null;
                        foreach (PohybProduktu pohyb in from x in new XPQuery<PohybProduktu>(uow) where x.Produkt.Oid == produkt.Oid && x.Serie == null select x)
                        {
                            if (serie == null)
                            {
                                serie = new Serie(uow);
                                serie.Produkt = produkt;
                                serie.Cislo = "Bez výr. čísla";
                                serie.Save();
                            }
                            pohyb.Serie = serie;
                            pohyb.Save();
                        }
                        uow.CommitTransaction();
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged as critical and not rethrown, so the caller gets no
                    // signal.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
                }
            }

        }

        /// <summary>
        /// Same procedure as the method above, but the placeholder series is named PS000, which
        /// VytvorPocatecniStavyVC2 and OpravPocatecniStavyVC later look up by that exact number.
        /// </summary>
        [GodFunction]
        public static void VytvorPocatecniStavyVC1()
        {
            using (Session uow = SupervisorCore.GetSession())
            {
                try
                {
                    // Only products whose MS has code "31" are tagged here, the same ones that VC2
                    // and the repricing handle.
                    foreach (Produkt produkt in new XPQuery<Produkt>(uow).Where(x => x.MS != null  && x.MS.Kod == "31" ).ToList())
                    {
                        uow.BeginTransaction();
                        produkt.DalsiCleneni = DalsiCleneniProduktu.Výrobní_čísla;
                        if (produkt.Konfigurator != null)
                            produkt.Konfigurovat = true;
                        else
                            produkt.Konfigurovat = false;
                        produkt.Save();
                        Serie serie = null;
                        foreach (PohybProduktu pohyb in from x in new XPQuery<PohybProduktu>(uow) where x.Produkt.Oid == produkt.Oid && x.Serie == null select x)
                        {
                            if (serie == null)
                            {
                                serie = new Serie(uow);
                                serie.Produkt = produkt;
                                // Both later methods find the placeholder by this exact Cislo, so
                                // changing it here alone would make them skip every product.
                                serie.Cislo = "PS000";
                                serie.Save();
                            }
                            pohyb.Serie = serie;
                            pohyb.Save();
                        }
                        uow.CommitTransaction();
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
                }
            }

        }
        /// <summary>
        /// Turns the PS000 balance of each product into individually numbered units. Products
        /// without a PS000 series are skipped, as are warehouses whose balance rounds up to zero or
        /// less. Each warehouse with a positive balance gets its own receipt, saved on its own.
        /// </summary>
        [GodFunction]
        public static void VytvorPocatecniStavyVC2()
        {
            using (var space = new DatovyProstor())
            {
                try
                {
                    Prijemka prijemka = null;
                    Serie serie = null;
                    // The movement kind with code 10 is stamped on every created movement; if no
                    // such kind exists, druh stays null.
                    DruhPohybuMaterialu druh = space.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "10");
                    // zalozeni nove prijemky 

                    RadaDokladu rada = RadaDokladu.DejRadu(typeof(Prijemka), UcetniRok.DejRokProDatum(DateTime.Today, space), "PSS", space);
                    // Without the PSS receipt series for the current fiscal year nothing is
                    // created; a message is shown and the method returns.
                    if (rada == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nenalezena řada příjemek PPS", "");
                        return;
                    }
                    foreach (Produkt produkt in space.Query<Produkt>().Where(x => x.MS != null && x.MS.Kod == "31" ).ToList())
                    {
                        serie = space.Query<Serie>().FirstOrDefault(x => x.Produkt.Oid == produkt.Oid && x.Cislo == "PS000" );
                        if (serie != null)
                        {
/// zjistim zustatky 
                        var vydane =  from pohyb in space.Query<PohybProduktu>() where pohyb.Produkt.Oid == produkt.Oid && pohyb.Serie != null && pohyb.Serie.Cislo == "PS000" 
                                     group pohyb by pohyb.Sklad into grupa select new { sklad = grupa.Key, zustatekMn = grupa.Sum(x=> (int) x.Strana *  x.Mnozstvi), zustatekKc = grupa.Sum(x => (int)x.Strana * x.CastkaNaklad) };

                        // Each group is one warehouse: quantities and costs are multiplied by the
                        // integer value of Strana, so zustatekMn and zustatekKc are the signed
                        // balance left on PS000 in that warehouse.
                        foreach (var v in vydane)
                        {
                                // The balance is rounded up to whole units, e.g. 2.3 gives 3 and
                                // 0.4 gives 1; Convert.ToInt16 throws OverflowException above
                                // 32767, which ends the run in the catch. A positive pocet also
                                // means zustatekMn is positive, so the price division below cannot
                                // divide by zero.
                                int pocet = Convert.ToInt16(Math.Ceiling(v.zustatekMn));
                                if (pocet > 0)
                                {
                                    // Poridit may return null, in which case this warehouse is
                                    // skipped.
                                    prijemka = (Prijemka) Prijemka.Poridit(rada);
                                    if (prijemka != null)
                                    {
                                        // The unit price is the average cost rounded to 4 places;
                                        // e.g. a cost of 300 over 3 units gives 100.
                                        decimal   cena = AXMath.Round( v.zustatekKc / Convert.ToDecimal( v.zustatekMn),4);
                                        // This movement cancels the PS000 balance: it is a receipt
                                        // with negated quantity and cost, e.g. -3 units and -300
                                        // against a balance of 3 units costing 300.
                                        var pohyb = new PohybProduktu(space);
                                        pohyb.Doklad = prijemka;
                                        pohyb.DP = druh;
                                        pohyb.Strana = DruhPrijemVydejEnum.Příjem;
                                        pohyb.Sklad = v.sklad;
                                        pohyb.Produkt = produkt;
                                        pohyb.Text1 = produkt.Nazev;
                                        pohyb.Serie = serie;
                                        pohyb.Mnozstvi = -pocet;
                                        pohyb.CastkaVynos = -v.zustatekKc;
                                        pohyb.CastkaNaklad = -v.zustatekKc;
                                        pohyb.CenaVynos  = cena;
                                        pohyb.CenaNaklad = cena;
                                        // Creates one single-unit receipt per unit, each on a new
                                        // series numbered PS001, PS002 and so on. Numbering
                                        // restarts at PS001 for every warehouse; for 3 units this
                                        // gives PS001 to PS003 at 100 each.
                                        for (int i = 0; i < pocet; i++)
                                        {
                                            var noveSerie = new Serie(space);
                                            noveSerie.Produkt = produkt;
                                            noveSerie.Cislo = $"PS{(i + 1).ToString("D3")}";
                                            noveSerie.Save();

                                            var poh = new PohybProduktu(space);
                                            poh.Doklad = prijemka;
                                            poh.DP = druh;
                                            poh.Strana = DruhPrijemVydejEnum.Příjem;
                                            poh.Sklad = v.sklad;
                                            poh.Produkt = produkt;
                                            poh.Text1 = produkt.Nazev;
                                            poh.Serie = noveSerie;
                                            poh.Mnozstvi = 1;
                                            poh.CastkaVynos = cena;
                                            poh.CastkaNaklad = cena;
                                            poh.CenaVynos = cena;
                                            poh.CenaNaklad = cena;
                                            // Products marked Konfigurovat also get a receipt-side
                                            // Konfigurace, linked both ways to the new movement.
                                            if (produkt.Konfigurovat)
                                            {
                                                var konf = new Konfigurace(space)
                                                {
                                                    PohybProduktu = poh,
                                                    Strana = DruhPrijemVydejEnum.Příjem,
                                                    Konfigurator = produkt.Konfigurator
                                                };
                                                poh.Konfigurace = konf;
                                            }
                                        }
                                        // Everything for this warehouse is saved at once; a failed
                                        // save is rethrown as space.Exception and ends the run in
                                        // the catch.
                                        if (!space.Save())
                                            throw space.Exception;
                                    }

                                }

                        }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
                }
            }
        }
        /// <summary>
        /// Recomputes prices of the movements that VytvorPocatecniStavyVC2 placed in PSS receipts,
        /// for products that have a PS000 series. The series is looked up by today's date, so this
        /// only finds those receipts when run in the same fiscal year.
        /// </summary>
        [GodFunction]
        public static void OpravPocatecniStavyVC()
        {
            using (Session uow = SupervisorCore.GetSession())
            {
                try
                {
                    DruhPohybuMaterialu druh = new XPQuery<DruhPohybuMaterialu>(uow).FirstOrDefault(x => x.Kod == "10");
                    RadaDokladu rada = RadaDokladu.DejRadu(typeof(Prijemka), UcetniRok.DejRokProDatum(DateTime.Today, uow), "PSS", uow);
                    if (rada == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nenalezena řada příjemek PPS", "");
                        return;
                    }
                    foreach (Produkt produkt in new XPQuery<Produkt>(uow).Where(x => x.MS != null && x.MS.Kod == "31").ToList())
                    {
                        Serie serie = new XPQuery<Serie>(uow).FirstOrDefault(x => x.Produkt.Oid == produkt.Oid && x.Cislo == "PS000");
                        if (serie != null)
                        {
                            /// zjistim zustatky 
                            double cena1 = new XPQuery<PohybProduktu>(uow).Where(x => x.Produkt.Oid == produkt.Oid && x.Serie != null && x.Serie.Cislo == "PS000" && x.Doklad.Rada.Oid != rada.Oid).Sum(x => (int)x.Strana * x.Mnozstvi);
                            // The balance comes from PS000 movements outside the PSS series. This
                            // leaves out the offsetting row VC2 wrote there, which would otherwise
                            // bring it to zero. cena1 is the signed quantity and cena2 the signed
                            // cost.
                            decimal cena2 = new XPQuery<PohybProduktu>(uow).Where(x => x.Produkt.Oid == produkt.Oid && x.Serie != null && x.Serie.Cislo == "PS000" && x.Doklad.Rada.Oid != rada.Oid).Sum(x => (int)x.Strana * x.CastkaNaklad);
                            decimal pocitacena = 0;
                            // With no quantity left the price stays 0; otherwise, e.g., 5 units
                            // costing 500 give 100.
                            if (cena1 != 0)
                                pocitacena = AXMath.Round(cena2 / Convert.ToDecimal(cena1), 4);
                            // Every movement of the product that has any series and sits on a PSS
                            // document is repriced, including the negative offsetting row.
                            foreach (PohybProduktu pohyb in new XPQuery<PohybProduktu>(uow).Where(x => x.Produkt.Oid == produkt.Oid && x.Serie != null && x.Doklad.Rada.Oid == rada.Oid))
                            {
                                // A zero price only shows the product code in a dialog; the
                                // movement is still overwritten with zeros.
                                if (pocitacena == 0)
                                    SupervisorCore.ShowDialogMessage(produkt.Kod, "");
                                pohyb.CenaNaklad = pocitacena;
                                pohyb.CenaVynos = pocitacena;
                                // Amounts are price times quantity rounded to 2 places: at price
                                // 100, a one-unit row gets 100 and a -5 row gets -500.
                                pohyb.CastkaNaklad = AXMath.Round(pocitacena * Convert.ToDecimal(pohyb.Mnozstvi), 2);
                                pohyb.CastkaVynos = pohyb.CastkaNaklad;
                                pohyb.Save();
                            }
                        }

                    }


                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
                }
            }

        }
         /// <summary>
         /// Merges duplicate saldo items of Druh 3 so each document keeps just one. Unlike the
         /// methods above, this method has no try/catch, so an exception reaches the caller.
         /// </summary>
         [GodFunction]
        public static void OpravaDuplicitSaldoKartyBC()
        {
            using (Session uow = SupervisorCore.GetSession())
            {
            bool hotovo = true;
            // Grouping by document Oid yields each document with at least one Druh 3 item;
            // documents with only one item pass through unchanged.
            var grupy = new XPQuery<PolozkaSaldokonta>(uow).Where(x => (int)x.Druh == 3).GroupBy(doklad => new { DokladOid = doklad.Doklad.Oid }).Select(g => new { dokladOID = g.Key.DokladOid });
            foreach (var item in grupy)
            {
                int i = 0;
                PolozkaSaldokonta bcOZ = null;
                // All items of Druh 3 of the document are loaded. The first one returned
                // is kept, and the rest are merged into it.
                var polozky = new XPQuery<PolozkaSaldokonta>(uow).Where(polozka => polozka.Doklad.Oid == item.dokladOID && (int)polozka.Druh == 3).ToList();
                foreach ( var polozka in polozky)
                {
                    if (i == 0)
                    {
                        bcOZ = polozka;
                        i++;
                    }
                    else
                    {
                        // Saldo movements and ledger entries that point at the extra item are
                        // moved to the kept one before that item is deleted, so none stay tied to
                        // a deleted item.
                        var pohybySpluta = new XPQuery<PohybSaldokonta>(uow).Where(x => x.PolozkaSalda == polozka).ToList();
                        foreach (var ps in pohybySpluta)
                        {
                            ps.PolozkaSalda = bcOZ;
                            ps.Save();
                        }

                        var pohybySpluta2 = new XPQuery<UcetniZapis>(uow).Where(x => x.PolozkaSalda == polozka).ToList();
                        foreach (var ps in pohybySpluta2)
                        {
                            ps.PolozkaSalda = bcOZ;
                            ps.Save();
                        }
                        polozka.Delete();
                    }

           }

            }
                if (hotovo)
                SupervisorCore.ShowWaitWindow("OK");
            else
                SupervisorCore.ShowWaitWindow("Chyba při uložení ");
            }
        }

    }
}
