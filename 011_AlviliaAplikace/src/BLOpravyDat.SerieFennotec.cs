/*
 * One-off data repair routines that query business records, change fields or links on them, and
 * persist the changes. Each routine is static, opens its own DatovyProstor or session, and shares
 * no state with the others, so they can run independently in any order. Several commit in batches
 * of 100 or 500 records, with a final commit after the loop so the last partial batch is also
 * written. Most report a count or an error message through SupervisorCore when they finish.
 */
using Torravio.Framework;
using Torravio.Graphics;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace.Core;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Policy;

namespace Alvilia.Aplikace;

public partial class BLOpravyDat
{

    /// <summary>
    /// Fills an empty Text2 with the product's Nazev2 on every product request that is not yet
    /// fulfilled (Vybaveno is false). pocet counts only the filled records; a request with no
    /// product gets a null Text2 and is still counted.
    /// </summary>
    [GodFunction]
    public static void DoplnitText2naOD()
    {
        using (var DP = new DatovyProstor())
        {
            string infotext = "";
            int pocet = 0;
            try
            {
                var cnt = 0;
                foreach (var od in DP.Query<PozadavekNaProdukt>().Where(x => x.Vybaveno == false))
                {
                    cnt += 1;
                    if (string.IsNullOrWhiteSpace(od.Text2))
                    {
                        od.Text2 = od.Produkt?.Nazev2;
                        pocet += 1;
                    }
                    // cnt counts every record read, not only changed ones, so a commit happens
                    // every 500 rows read. For example, 1200 rows commit at 500 and 1000, and the
                    // last 200 are written by the commit after the loop.
                    if (cnt == 500)
                    {
                        cnt = 0;
                        DP.CommitChanges();
                    }
                } 
                DP.CommitChanges();
            }
            catch (Exception ex)
            {
                infotext += ex.Message;
            }
            SupervisorCore.HideWaitForm();
            infotext = $"Doplněn text2  u {pocet} vět";
            SupervisorCore.ShowDialogMessage(infotext, "");
        }
    }

    /// <summary>
    /// Assigns a document series to asset changes after the cutoff date that have none. The
    /// matching series must have the ZmenaMajetku data info as its document type and a
    /// CisloOd..CisloDo range containing the change's number. For example, number 150 matches a
    /// series covering 100 to 199.
    /// </summary>
    [GodFunction]
    public static void DoplnRaduNaZmenuMajetku()
    {
        using var pSession = SupervisorCore.GetSession();
        try
        {
            // The series collection is loaded once before the loop, so each lookup in the loop is
            // done in memory.
            var rady = new XPCollection<RadaDokladu>(pSession, true);
            var datainfoZM = SupervisorKlasikCore.DejDataInfo(typeof(ZmenaMajetku), pSession);
          
            foreach (var zm in pSession.Query<ZmenaMajetku>().Where(x => x.Datum >= new DateTime(2020, 4, 1) && x.Rada == null))
            {
                var lnDokladCislo = zm.Cislo;
                // FirstOrDefault leaves Rada null when no range matches, and the record is saved
                // anyway.
                zm.Rada = rady.FirstOrDefault(
                    x => x.TypDokladu != null 
                    && x.TypDokladu == datainfoZM 
                    && x.CisloOd <= lnDokladCislo 
                    && x.CisloDo >= lnDokladCislo);
                zm.Save();
            }
            return;

        } catch (Exception ex)
        {
            // Any exception ends the loop, and its message is shown.
            SupervisorCore.ShowDialogMessage(ex.Message, "");
        }
    }

    /// <summary>
    /// Gives delivery notes and received orders after the cutoff date their series' default
    /// template when they have no template. Records without a series are skipped. If the series has
    /// no default template, Sablona stays null but the record is still saved.
    /// </summary>
    [GodFunction]
    public static void DoplnSablonuNaDLaOD()
    {
        using var pSession = SupervisorCore.GetSession();
        try
        {
            foreach (var dl in pSession.Query<DodaciList>().Where(x => x.Datum >= new DateTime(2025, 6, 1) && x.Sablona == null))
            {
                if (dl.Rada != null)
                {
                    dl.Sablona = dl.Rada.SablonaDefault;
                    dl.Save();
                }
            }

            foreach (var dl in pSession.Query<ObjednavkaDosla>().Where(x => x.Datum >= new DateTime(2025, 6, 1) && x.Sablona == null))
            {
                if (dl.Rada != null)
                {
                    dl.Sablona = dl.Rada.SablonaDefault;
                    dl.Save();
                }
            }
            return;

        }
        catch (Exception ex)
        {
            SupervisorCore.ShowDialogMessage(ex.Message, "");
        }
    }

    /// <summary>
    /// Merges series with a negative stock balance whose earliest movement falls in or before the
    /// year limit into the product's series numbered "999". It does this by moving all their
    /// product movements onto that series. The old number is stored in VyrobniCislo, and after the
    /// loop it becomes the number of the "999" series.
    /// </summary>
    [GodFunction]
    public static void OpravaSeriiFennotecPoPrevodu()
    {
        using (var DP = new DatovyProstor())
        {
            string infotext = "";
            int pocet = 0;
            try
            {
                var serie = DP.Query<Alvilia.Aplikace.Serie>()
                    .Where(x => x.Cislo != "999" && x.Produkt != null && x.ZustatekNaSkladech < 0);
                // The index is built once over the "999" series and keyed by the product Oid
                // string. Find returns that product's series, or null when the product has none.
                var seriensl = new UniqueCaseInsensitiveIndex<Alvilia.Aplikace.Serie>(DP, x => x.Produkt.Oid.ToString(), x => x.Cislo == "999");
                var serieCount = serie.Count();
                int serieLocCount = 0;
                foreach (var vs in serie)
                {
                    var minDatum = DP.Query<PohybProduktu>().Where(x => x.Serie.Oid == vs.Oid).Min(x => x.Doklad.Datum);
                    if (minDatum != null)
                    {
                        if (minDatum.Year <= 2019)
                        {
                            pocet += 1;
                            serieLocCount++;

                            // Series without a matching target are still counted in pocet, but
                            // their movements are left unchanged.
                            var ns = seriensl.Find(vs.Produkt.Oid.ToString());
                            if (ns != null)
                            {
                                foreach (var pp in DP.Query<PohybProduktu>().Where(x => x.Serie.Oid == vs.Oid).ToList())
                                {
                                    pp.Serie = ns;
                                }
                                // If several series of one product merge into the same target, the
                                // number of the last one processed is the one kept.
                                ns.VyrobniCislo = vs.Cislo;
                            }

                            // serieLocCount resets every 100 counted series, while pocet keeps
                            // running for the progress text. With 250 counted series, commits
                            // happen at 100 and 200, and the rest is written by the commit after
                            // the loop.
                            if (serieLocCount == 100)
                            {
                                SupervisorCore.ShowWaitWindow($"{pocet}/{serieCount}");
                                serieLocCount = 0;
                                DP.CommitChanges();
                            }
                        }
                    }
                }
                DP.CommitChanges();
            }
            catch (Exception ex)
            {
                infotext += ex.Message;
            }
            SupervisorCore.HideWaitForm();
            infotext = $"Opraveno serií {pocet}";
            SupervisorCore.ShowDialogMessage(infotext, "");

            // Renames each "999" series that received a number to that number, and commits
            // separately from the merge.
            foreach (var ts in DP.Query<Alvilia.Aplikace.Serie>().Where(x => x.Cislo == "999" && x.VyrobniCislo != null))
            {
                ts.Cislo = ts.VyrobniCislo;
            }
            DP.CommitChanges();
        }
    }
    
    /// <summary>
    /// Moves the movements of each "999" series with a product and a nonzero balance onto the same
    /// product's series whose Cislo equals this series' Poznamka. Exceptions are logged, not shown.
    /// </summary>
    [GodFunction]
    public static void OpravaSeriiFennotec2()
    {
        using (var DP = new DatovyProstor())
        {
            try
            {
                foreach (var serie in DP.Query<Alvilia.Aplikace.Serie>()
                    .Where(x => x.Cislo == "999" && x.Produkt != null && x.ZustatekNaSkladech != 0))
                {
                    // When Poznamka is null or matches no series of the product, the series keeps
                    // its movements.
                    var nova = DP.Query<Serie>().Where(x => x.Produkt.Oid == serie.Produkt.Oid && x.Cislo == serie.Poznamka).FirstOrDefault();
                    if (nova != null)
                    {
                        foreach (var pp in DP.Query<PohybProduktu>().Where(x => x.Serie.Oid == serie.Oid).ToList())
                        {
                            pp.Serie = nova;
                        }
                    }
                }
                
                DP.CommitChanges();
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
            SupervisorCore.HideWaitForm();
        }
    }

    /// <summary>
    /// Recalculates every service order through PrepoctiServisniZakazku and writes all results in a
    /// single commit. The list is materialized first.
    /// </summary>
    [GodFunction]
    public static void DoplneniCastekServisniZakazky()
    {
        using (DatovyProstor DP = new DatovyProstor())
        {
            foreach (var sz in DP.Query<ServisniZakazka>().ToList())
            {
                sz.PrepoctiServisniZakazku();
            }
            DP.CommitChanges();

        }
    }

    /// <summary>
    /// Changes the movement type from code "51" to code "54" on product movements of delivery notes
    /// that have an order and whose product code is "materiál" or "služba". The routine stops with
    /// a message if type "54" does not exist.
    /// </summary>
    [GodFunction]
    public static void DoplneniDP54Nordadex()
    {
        using (var DP = new DatovyProstor())
        {
            int pocet = 0;
            var dp54 = DP.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "54").FirstOrDefault();
            if (dp54 == null)
            {
                SupervisorCore.ShowDialogMessage("DP 54 nenalezen", "");
                return;
            }
            // ToList fixes the selected set before DP, one of the filtered properties, is changed.
            foreach (var pp in DP.Query<PohybProduktu>().Where(x => x.Doklad is DodaciList
            && x.Zakazka != null && x.DP != null
            && x.DP.Kod == "51"
            && x.Produkt != null && (x.Produkt.Kod == "materiál" || x.Produkt.Kod == "služba")).ToList())
            {
                pp.DP = dp54;
                pocet++;
            }
            DP.CommitChanges();
            SupervisorCore.ShowDialogMessage($"Opraveno {pocet} vět", "");
        }
    }

    /// <summary>
    /// Creates warehouse cards for all products, reading them in chunks of 500. Prednacti preloads
    /// data for a whole chunk before Dopln handles each product, and Dopln returns how many cards
    /// it added to pocet.
    /// </summary>
    [GodFunction]
    public static void VytvoreniSkladovychKaret()
    {
        using (DatovyProstor DP = new DatovyProstor())
        {
            int pocet = 0;
            int odeslano = 0;
            DavkaSkladovychKaret pDavka = new DavkaSkladovychKaret(DP);
            var q = DP.Query<Produkt>();
            var ext = q.Count();
            foreach (var r in q.AsEnumerable().Chunk(500))
            {
                pDavka.Prednacti(r);
                foreach (var p in r)
                {
                    pocet += pDavka.Dopln(p);
                    // A save is made once at least 100 cards were added since the last successful
                    // save. For example, with odeslano at 0 and pocet reaching 103, a successful
                    // save sets odeslano to 103.
                    if (pocet - odeslano >= 100)
                    {
                        // A failed save logs DP.Exception and leaves odeslano unchanged. The
                        // condition then stays true, so the save is tried again after the next
                        // product.
                        if (!DP.Save(true))
                        {
                            SupervisorCore.LogException(DP.Exception);
                        }
                        else
                        {
                            odeslano = pocet;
                        }
                        SupervisorCore.ShowWaitWindow($"Doplněno {pocet}");
                    }
                }
            }
            // Saves the cards added since the last successful save. Nothing is saved when the last
            // batch save already covered them.
            if (pocet > odeslano)
            {
                if (!DP.Save(true))
                {
                    SupervisorCore.LogException(DP.Exception);
                }
            }

            SupervisorCore.ShowDialogMessage($"Doplněno {pocet} karet", "");
        }
    }

    /// <summary>
    /// Links warehouse cards that have no group card to the group card for their warehouse group
    /// and item, and creates the group card when it is missing.
    /// </summary>
    [GodFunction]
    public static void OpravaSkladovychKaret()
    {
        using (DatovyProstor DP = new DatovyProstor())
        {
            SupervisorCore.ShowWaitWindow($"Načtení kolekcí");
            int pocet=0;
            int odeslano = 0;
            var q=DP.Query<SkladovaKarta>().Where(x => x.Sklad != null && x.KartaSkupiny == null);
            // The key joins the trimmed group code and item code; for example, group "S1 " and
            // item "P7" give "S1P7". ToDictionary throws if two existing group cards produce the
            // same key.
            var d = DP.Query<SkladovaKartaSkupiny>().ToDictionary(x => x.SkupinaSkladu.Kod.Trim() + x.Polozka.Kod.Trim(), x=>x);
            var ext = q.Count();
            foreach (var p in q)
            {
                SkladovaKartaSkupiny gksk = null;
                if (p.KartaSkupiny == null)
                {
                    var key = p.Sklad.Skupina.Kod.Trim() + p.Polozka.Kod.Trim();
                    {
                        pocet++;
                        d.TryGetValue(key, out gksk);
                        if (gksk == null)
                        {
                            gksk = new SkladovaKartaSkupiny(DP)
                            {
                                Polozka = p.Polozka,
                                SkupinaSkladu = p.Sklad.Skupina
                            };
                            // Adding the new group card to the dictionary lets later cards with
                            // the same key reuse it instead of creating another one.
                            d.Add(key, gksk);
                        }
                    }
                    p.KartaSkupiny = gksk;
                    odeslano++;
                    // Commits after every 100th linked card, for example at 100 and 200; the
                    // commit after the loop writes the rest.
                    if (odeslano % 100 == 0)
                    {
                        DP.CommitChanges();
                        SupervisorCore.ShowWaitWindow($"Doplněno {pocet}");
                    }
                }
            }
            DP.CommitChanges();
            SupervisorCore.ShowDialogMessage($"Doplněno {pocet} karet", "");

        }
    }
    /// <summary>
    /// Deletes asset changes whose series' fiscal year starts on or after the cutoff, together with
    /// their accounting entries and rows. It then deletes all remaining asset change rows and all
    /// assets, committing after each phase. Any error message is shown after the data space is
    /// disposed.
    /// </summary>
    [GodFunction]
    public static void VymazMajetkuPoImportu()
    {
        string sError = null;
        using (DatovyProstor pSpace = new DatovyProstor())
        {
            try
            {
                foreach (var p in pSpace.Query<ZmenaMajetku>().Where(x => x.Rada != null && x.Rada.UcetniRok.DatumOd >= new DateTime(2020, 1, 1)).ToList())
                {
                    // Entries and rows are deleted before the asset change that owns them.
                    pSpace.Delete(p.UcetniZapisy);
                    pSpace.Delete(p.Radky);
                    p.Delete();
                }
                pSpace.CommitChanges();
                // This phase deletes every remaining row, including rows of asset changes kept by
                // the filter above.
                foreach (var p in pSpace.Query<RadekZmenaMajetku>().ToList())
                {
                    p.Delete();
                }
                pSpace.CommitChanges();
                foreach (var p in pSpace.Query<Majetek>().ToList())
                {
                    p.Delete();
                }
                pSpace.CommitChanges();
            } catch (Exception e)
            {
                sError = e.Message;
            }
        }
        if (!string.IsNullOrWhiteSpace(sError))
        {
            SupervisorCore.ShowDialogMessage(sError, "");
        }
    }

    /// <summary>
    /// Creates a business order for customers with receivable entries. It returns without changes
    /// when no document series for the order type exists in the required fiscal year.
    /// </summary>
    [GodFunction]
    public static void VytvorZakazkyTORRAVIO()
    {
        using (DatovyProstor DP = new DatovyProstor())
        {
            string info = "";
            var di = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObchodniZakazka));
            if (DP.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu != null
            && x.TypDokladu.Oid == di &&
            x.UcetniRok.DatumOd.Year == 2022) == null)
            {
                return;
            }
            // One business order is created for each distinct customer with a receivable entry
            // dated 2020 or later. Customers that already have an order are skipped.
            foreach (var od in DP.Query<UcetniZapis>().Where(x => x.Datum.Year >= 2020 && x.Subjekt != null && x.Ucet.TypSaldokonta == TypSaldokontnihoUctuEnum.Pohledávka).GroupBy(x => x.Subjekt).Select(x => x.Key).ToList())
            {
                bool jeZakazka = DP.Query<ObchodniZakazka>().Where(x => x.Odberatel != null
                 && x.Odberatel.Oid == od.Oid).Any();
                if (jeZakazka)
                {
                    continue;
                }
                // Each order is obtained through BlokovaneCisloDokladu.Poridit for the order type
                // and filled in before its own save.
                var z = BlokovaneCisloDokladu.Poridit(DP, typeof(ObchodniZakazka), null, 0) as ObchodniZakazka;
                z.Odberatel = od;
                z.NazevOdberatele = od.ThisString;
                z.Nazev = "Program";
                z.DatumZahajeni = new DateTime(2021, 1, 1);
                // A failed save logs the exception if there is one and adds the customer and
                // validation errors to info, then the loop moves on to the next customer.
                if (!DP.Save(true))
                {
                    if (DP.Exception != null)
                    {
                        SupervisorCore.LogException(DP.Exception);
                    }
                    info += $"Odberatel {od.ThisString}{Environment.NewLine} {DP.GetValidationErrors()}{Environment.NewLine}";
                }
            }
            // The collected failure text is written to a file; it is empty when every save
            // succeeded.
            System.IO.File.WriteAllText(@"c:\zrus\xxx.txt", info);
        }
        return;
    }
    /// <summary>
    /// For each person with a default link, creates a private link when it is missing, then creates
    /// and saves a business order for every person.
    /// </summary>
    [GodFunction]
    public static void OprvaVychoziVazbuOsob()
    {
        using (DatovyProstor DP = new DatovyProstor())
        {
            string info = "";
            foreach (Osoba o in DP.Query<Osoba>())
            {
                var vv=o.VychoziVazba;

                if (vv != null)
                {
                    if (o.SoukromaVazba == null)
                    {
                        // The private link points from the person to the same person on both
                        // sides.
                        o.SoukromaVazba = new VazbaOsoby(DP) { Nadsubjekt = o, Podsubjekt = o };
                    }
                    if (vv.Nadsubjekt != null)
                    {
                        var pp=vv.Nadsubjekt;
                    }
                }

                var z = BlokovaneCisloDokladu.Poridit(DP, typeof(ObchodniZakazka), null, 0) as ObchodniZakazka;
                z.Odberatel = o;
                z.NazevOdberatele = o.ThisString;
                z.Nazev = "Program";
                z.DatumZahajeni = new DateTime(2021, 1, 1);
                // A failed save logs the exception if there is one and adds the person and
                // validation errors to info, and the loop continues.
                if (!DP.Save(true))
                {
                    if (DP.Exception != null)
                    {
                        SupervisorCore.LogException(DP.Exception);
                    }
                    info += $"Odberatel {o.ThisString}{Environment.NewLine} {DP.GetValidationErrors()}{Environment.NewLine}";
                }
                    
            }
        }
    }

}
