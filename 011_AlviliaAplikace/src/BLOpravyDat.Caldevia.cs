/*
 * Holds one-off data repair routines, each opening its own session, querying persistent objects,
 * changing them and committing, then writing a text report or showing a dialog. One recomputes
 * fixed cost prices on a numbered range of issue documents from the net stock balance up to a
 * cutoff day. One fills purchase and warranty dates of machines from the first sheet of a
 * workbook, matched by serial number. One moves documents and loans to the same-coded series of
 * the next accounting year. One creates closed asset closings for earlier months and chains them,
 * and one copies document dates into batches lacking a production date. The routines share no
 * state and need no call order.
 */
using Torravio.Framework;
using Torravio.Graphics;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace;

public partial class BLOpravyDat
{

    #region
    [GodFunction]
    public static void FendevanOpravaOddeleniVydej()
	{
		// Gets one line per repriced movement whose group has zero net quantity but a net cost of
		// at least 10 in absolute value; the before and after totals are appended after the loop.
		string zpravaText = "";
        using (DatovyProstor db = new DatovyProstor())
        {
            try
            {
                // Cutoff day: movements dated before it, plus those on it whose DP code is not
                // "82", form the balance that prices the corrected movements.
                var kedni = new DateTime(2019, 9, 19).Date;
                var datainfoVYOid = SupervisorKlasikCore.DejKlicDataInfa(typeof(Vydejka));
               
                // Only stock movements of stock-keeping products that have both a warehouse and a
                // document enter the balance.
                var pohProduktuSesk = db.Query<PohybProduktu>().Where(x => !x.NeskladovyPohyb && x.Produkt.JeSkladovaPolozka && x.Sklad != null && x.Doklad != null && ((x.Doklad.Datum.Date < kedni) || ((x.Doklad.Datum.Date == kedni) && (x.DP.Kod != "82"))));

                // Groups by product and batch; receipts add and issues subtract, so Mnozstvi and
                // Castka are net quantity and net cost. For example, a receipt of 10 pcs for 100
                // and an issue of 4 pcs for 40 give Mnozstvi 6 and Castka 60. ToList runs the
                // query once so the loop looks groups up in memory.
                var produkts = pohProduktuSesk.GroupBy(g => new { ProduktOid = g.Produkt.Oid, SerieOid = g.Serie.Oid }).Select(g => new
                {
                    g.Key.ProduktOid,
                    g.Key.SerieOid,
                    Mnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi),
                    Castka = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.CastkaNaklad : -x.CastkaNaklad)
                }).ToList();

                // The first total sums cost amounts before the rewrite and the second sums them
                // after it, so the report compares the two.
                decimal predhodnecelkem = 0;
                decimal pocitadlocelkem = 0;
                // Picks movements with DP code "82" on documents of the Vydejka data info numbered
                // 195017 to 195088 inclusive.
                foreach (var pp in db.Query<PohybProduktu>().Where(x => (x.DP != null) && (x.DP.Kod == "82") && (x.Doklad.Cislo >= 195017) && (x.Doklad.Cislo <= 195088) && (x.Doklad.DataInfo.Oid == datainfoVYOid))) 
                {

                    decimal cena = 0;

                    // FirstOrDefault yields null when no stock group matches this product and
                    // batch; that case is treated like zero net quantity.
                    var poh = produkts.Where(x => x.ProduktOid == pp.Produkt.Oid && x.SerieOid == (pp.Serie?.Oid ?? 0)).FirstOrDefault();
                    
                    // With no group or zero net quantity the price stays 0, which avoids dividing
                    // by zero and sets the movement's cost amount to 0.
                    if (poh == null || poh.Mnozstvi == 0)
                    {
                        if (poh != null && pp.Mnozstvi != 0 && Math.Abs(poh.Castka) >= 10)
                        {
                            zpravaText = zpravaText + $"Produkt {pp.Produkt?.ThisString} serie {pp.Serie?.Cislo} sklad {pp.Sklad.Kod} zust {pp.Mnozstvi} (Celkem firma mn 0 částka {poh.Castka}{Environment.NewLine}";
                        }
                    }
                    else
                    {
                        // Average unit cost rounded to 3 places: Castka 60 over Mnozstvi 6 gives
                        // 10.000.
                        cena = (decimal)AXMath.Round(poh.Castka / Convert.ToDecimal(poh.Mnozstvi), 3);
                    }

                    predhodnecelkem += pp.CastkaNaklad;

                    pp.CenaNaklad = cena;
                    // New amount is quantity times the new price, rounded to 2 places, so 4 ×
                    // 10.000 gives 40.00. The price is then flagged as fixed.
                    pp.CastkaNaklad = AXMath.Round(Convert.ToDecimal(pp.Mnozstvi) * pp.CenaNaklad, 2);
                    pp.PevnaCenaNaklad = true;

                    pocitadlocelkem += pp.CastkaNaklad;
                }

                string finaltext = string.Format("Před :{0}{2}Po   :{1}", predhodnecelkem, pocitadlocelkem, Environment.NewLine);

                zpravaText = zpravaText + finaltext;

                // The report is written before the commit, so it still exists if the commit
                // throws; that exception is only shown as a dialog.
                File.WriteAllText(@$"C:\zrus\FendevanOpravaPrevodVydej.txt", zpravaText);

                // All repriced movements are saved in one commit. An exception earlier in the
                // block skips it.
                db.CommitChanges();

            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(ex.Message);
            }
        }
    }



    [GodFunction]
    public static void CALDEVIADoplStrojezXLS()
    {
        using (DatovyProstor session = new DatovyProstor<Stroj>())
        {
            
                string filePath = @$"C:\zrus\caldevia_Stroje.xlsx";
                Workbook workbook = new Workbook();
                // The workbook is read from a fixed path, and only its first worksheet is used.
                workbook.LoadDocument(filePath);

                Worksheet worksheet = workbook.Worksheets[0];
                string zprava = "";
                string zpravaREAD = "";
                if (worksheet != null)
                {
                    // The serial-number lookups below run over this collection, scanning it twice
                    // for each matching row.
                    var a = new XPCollection<Stroj>(session);

                    int od = 1;
                    int zarazku = 100000;

                    string vyrobnicislo = "";
                    int pocitadlo = 0;
                    // Zero-based rows 1 to 99999 are read, so row 0 is skipped; messages add 1 to
                    // give the row number a spreadsheet shows. Column 2 holds the serial number,
                    // and cells that are neither text nor number are skipped without ending the
                    // loop.
                    for (int i = od; i < zarazku; i++)
                    {
                    vyrobnicislo = "";
                    var cislocell = worksheet.Cells[i, 2].Value;
                     
                        if (cislocell.IsText)
                        vyrobnicislo = cislocell.TextValue;
                    else
                    if (cislocell.IsNumeric)
                        vyrobnicislo = cislocell.NumericValue.ToString();
                    else
                        continue;

                    
                        if (!string.IsNullOrWhiteSpace(vyrobnicislo))
                        {
                            vyrobnicislo = vyrobnicislo.ToUpper();
                        
                            // Uppercased and cut at the first space or opening bracket, so "ab12
                            // (x)" becomes "AB12". Matching against VyrobniCislo is then exact.
                            vyrobnicislo = vyrobnicislo.Split(new[] { ' ', '(' }).First();

                            int nalezeno = (from x in a where x.VyrobniCislo == vyrobnicislo select x).Count();
                        // Only a single match is updated; several matches or none add a report
                        // line naming the row.
                        if (nalezeno == 1)
                        {
                            pocitadlo++;
                            zpravaREAD = "";
                            var found = (from x in a where x.VyrobniCislo == vyrobnicislo select x).FirstOrDefault();
                            // Columns 3 and 4 give purchase date and warranty end. A cell that
                            // holds no date leaves the stored value as it was.
                            var pokadokoupe = worksheet.Cells[i, 3].Value;
                            if (pokadokoupe.IsDateTime)
                                found.DatumKoupe = pokadokoupe.DateTimeValue;

                            var pdozaruky = worksheet.Cells[i, 4].Value;
                            if (pdozaruky.IsDateTime)
                                found.ZarukaDo = pdozaruky.DateTimeValue;
                        }
                        else
                            if (nalezeno > 1)
                            zpravaREAD = $"Nejednoznačné VČ {vyrobnicislo} - chyba na řádku {i + 1}";
                        else
                            zpravaREAD = $"Nenalezeno VČ {vyrobnicislo} - chyba na řádku {i + 1}";

                        if (!string.IsNullOrWhiteSpace(zpravaREAD))
                            zprava += zpravaREAD + Environment.NewLine;
                }
                    }
                // On a failed save the exception is logged and rethrown, so no report is written.
                if (!session.Save())
                {
                    SupervisorCore.LogException(session.Exception);
                    throw session.Exception;
                }
                // The number of updated machines is put before the collected error lines.
                zprava =  $"Opraveno {pocitadlo} strojů{Environment.NewLine}{Environment.NewLine}" + zprava;
                File.WriteAllText(@$"C:\zrus\caldeviaDoplneniStrojeProtokol.txt", zprava);
                }
           
        }
    }

    


    [GodFunction]
    public static void CALDEVIAOpravChybaRok2019Rady()
	{
		using Session db = SupervisorCore.GetSession();
		string text = "";
		// Accounting years are chosen by the calendar year of their start date, taking the first
		// match.
		UcetniRok rok2019 = db.Query<UcetniRok>().Where((UcetniRok x) => x.DatumOd.Year == 2019).FirstOrDefault();
		UcetniRok rok2020 = db.Query<UcetniRok>().Where((UcetniRok x) => x.DatumOd.Year == 2020).FirstOrDefault();
		// Picks documents dated in the later year whose series still belongs to the earlier year.
		foreach (Doklad doklad in db.Query<Doklad>().Where((Doklad x) => x.Rada != null && x.Datum.Year == 2020 && x.Rada.UcetniRok.Oid == rok2019.Oid)
			.Select((Doklad x) => x))
		{
			string kodrady = doklad.Rada.Rada;
			// The replacement series has the same document type and series code in the later year.
			// Without one, the document is only listed, with an empty New value, and left
			// unchanged.
			RadaDokladu noverada = db.Query<RadaDokladu>().Where((RadaDokladu x) => x.TypDokladu.Oid == doklad.Rada.TypDokladu.Oid && x.UcetniRok.Oid == rok2020.Oid && x.Rada == kodrady)
				.FirstOrDefault();
			text = text + $"Doklad {doklad.ThisString} ze dne {doklad.Datum} Řada  Old {doklad.Rada.ThisString} New {noverada?.ThisString}{Environment.NewLine}";
			if (noverada != null)
			{
				doklad.Rada = noverada;
				doklad.Save();
			}
		}
		// Loans are handled the same way, by start date; loans with no start date are left out.
		foreach (Zapujcka doklad2 in db.Query<Zapujcka>().Where((Zapujcka x) => x.Rada != null && x.DatumZahajeni.HasValue && x.DatumZahajeni.Value.Year == 2020 && x.Rada.UcetniRok.Oid == rok2019.Oid)
			.Select((Zapujcka x) => x))
		{
			string kodrady2 = doklad2.Rada.Rada;
			RadaDokladu noverada2 = db.Query<RadaDokladu>().Where((RadaDokladu x) => x.TypDokladu.Oid == doklad2.Rada.TypDokladu.Oid && x.UcetniRok.Oid == rok2020.Oid && x.Rada == kodrady2)
				.FirstOrDefault();
			text = text + $"Zápůjčka {doklad2.ThisString} ze dne {doklad2.DatumZahajeni} Řada  Old {doklad2.Rada.ThisString} New {noverada2?.ThisString}{Environment.NewLine}";
			if (noverada2 != null)
			{
				doklad2.Rada = noverada2;
				doklad2.Save();
			}
		}
		// Each changed object was saved on its own. The report lists every candidate, whether
		// moved or not.
		File.WriteAllText("C:\\zrus\\caldeviaOpravaRok2019.txt", text);
	}



	public static void MajetekDoplnUzaverky()
    {
        using (Session db = SupervisorCore.GetSession())
        {
            try
            {
                // The earliest closing is found by the start date of its month.
                UzaverkaMajetku prvni = db.Query<UzaverkaMajetku>().OrderBy(x => x.Mesic.DatumOd).FirstOrDefault();
                // Missing months are filled only inside the same accounting year, so a closing in
                // month 1 needs nothing.
                if (prvni?.Mesic != null && prvni.Mesic.Cislo > 1)
                {
                    // Walks backwards: an earliest closing in month 4 gets new closings for months
                    // 3, 2 and 1. The walk stops at the first month that does not exist.
                    for (int i = prvni.Mesic.Cislo; i > 1; i--)
                    {
                        UcetniMesic chyba = db.Query<UcetniMesic>().Where((UcetniMesic x) => x.UcetniRok.Oid == prvni.Mesic.UcetniRok.Oid && x.Cislo == i - 1).FirstOrDefault();
                        if (chyba == null)
                        {
                            break;
                        }
                        // Each created closing is marked as computed, posted, completed and
                        // closed.
                        UzaverkaMajetku doplnuzaver = new UzaverkaMajetku(db);
                        doplnuzaver.Mesic = chyba;
                        doplnuzaver.VypoctenyOdpisy = true;
                        doplnuzaver.Zuctovano = true;
                        doplnuzaver.UzaverkaDokoncena = true;
                        doplnuzaver.Stav = StavUzaverkyMajetkuEnum.Uzavřeno;
                        doplnuzaver.Save();
                        // The current closing points to the new one as its predecessor, and the
                        // new one becomes current, so the chain runs month by month.
                        prvni.PredchoziUzaverka = doplnuzaver;
                        prvni.Save();
                        prvni = doplnuzaver;
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(ex.Message);
            }
        }
    }




    [GodFunction]
    public static void DoplnitDatumVyrobySerieFennotec()
    {
        using (DatovyProstor db = new DatovyProstor())
        {
            string hlaska = "";
            int pocitadlo = 0;
            try
            {
                // Selects movements with DP code "21" whose batch has no production date and whose
                // product has MS code "2" or "3".
                var serpoh =  db.Query<PohybProduktu>().Where(p => p.Doklad.Datum.Year == 2020 &&  p.DP != null && p.DP.Kod == "21"  &&  p.Serie != null && p.Serie.DatumVyroby == null &&
                (p.Produkt.MS.Kod == "2" || p.Produkt.MS.Kod == "3"));
                // Pairs each movement's document date with its batch. A batch on several movements
                // keeps the date of whichever pair comes last.
                var seriedatumy = serpoh.Select(p => new { datum = p.Doklad.Datum, Serie = p.Serie });
                
                var pocetcelkem = seriedatumy.Count();

                int povelim = 0;
                foreach (var serdat in seriedatumy)
                {
                    pocitadlo++;
                    povelim++;
                    serdat.Serie.DatumVyroby = serdat.datum;
                    
                    // Every 500 pairs, progress is shown and changes are committed, so a later
                    // exception leaves earlier batches saved.
                    if (povelim == 500)
                    {
                        SupervisorCore.ShowWaitWindow($"{pocitadlo}/{pocetcelkem}");
                        povelim = 0;
                        db.CommitChanges();
                    }
                        
                }
                
                // Commits the rest after the last full block of 500.
                db.CommitChanges();

            }
            catch (Exception ex)
            {
                hlaska = hlaska + ex.Message;
            }
            // The wait form is hidden whether or not an exception occurred.
            SupervisorCore.HideWaitForm();
            // The count is shown only when no exception text was gathered above.
            if (string.IsNullOrEmpty(hlaska))
                hlaska = $"Doplněn datum výroby u {pocitadlo} vět";
            SupervisorCore.ShowDialogMessage(hlaska);
        }
    }

    #endregion
}
