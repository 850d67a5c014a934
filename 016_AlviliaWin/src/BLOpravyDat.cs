/*
 * Builds one transfer document (Prevodka) that offsets, up to a chosen date, each product's
 * nonzero balance in warehouse "99" against opposite-sign balances of the same product in other
 * warehouses. The user picks the date first. The R1 series of the matching accounting year
 * supplies the document, and each offsetting line is added as an issue from "99" to another
 * warehouse. Everything is saved once at the end, and a failed save is logged and its validation
 * errors are shown.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Torravio.Framework;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    public static class BLOpravyDat
    {
        [GodFunction]
        public static void OpravaSklad99Solrozo()
        {

            var keDni = DateTime.Today.Date;

            {
                // A cancelled or non-date answer is not a DateTime, so the method returns before
                // any data space is opened.
                var _obj = XtraInputBox.Show(new XtraInputBoxArgs() { Editor = new DateEdit(), DefaultResponse = DateTime.Today, Prompt = "Ke dni" });
                if (_obj is DateTime) keDni = (DateTime)_obj;
                else return;
            }

            using (var vp = new DatovyProstor())
            {
                var kodRok = "18";
                // The year code is "17" only for a 2017 date; every other year maps to "18".
                if (keDni.Year == 2017) kodRok = "17";
                var oidPrevodky = SupervisorKlasikCore.DejKlicDataInfa(typeof(Prevodka));

                var serPrevodky = vp.Query<RadaDokladu>()
                    .Where(x => x.UcetniRok.Rok == kodRok && x.TypDokladu.Oid == oidPrevodky && x.Rada == "R1")
                    .FirstOrDefault();

                if (serPrevodky == null)
                {
                    SupervisorCore.ShowDialogMessage("Nenalezena řada", "", SupervisorCore.AXDialogButtons.OK);
                    return;
                }

                var prevodka = Doklad.Poridit(serPrevodky) as Prevodka;
                if (prevodka == null)
                {
                    SupervisorCore.ShowDialogMessage("Nevytvořena převodka", "", SupervisorCore.AXDialogButtons.OK);
                    return;
                }
                keDni = keDni.Date;
                prevodka.Datum = keDni;

                var sklad99 = vp.Query<Sklad>().Where(x => x.Kod == "99").FirstOrDefault();
                var dp80 = vp.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "80").FirstOrDefault();

                var chyba = "";
                var cnt = 0;

                
                // Only movements on documents dated on or before keDni count, compared by date
                // part, so any time of day on keDni is included.
                var ppall = vp.Query<PohybProduktu>().Where(p => p.Sklad.Kod == "99" && p.Doklad.Datum.Date <= keDni);

                // Each product's balance is receipts (Příjem) minus all other movements; e.g.
                // receipts of 12 and an issue of 5 give 7.
                var stavKarta = ppall.GroupBy(p => p.Produkt.Oid).Select(g => new
                {
                    PolozkaOid = g.Key,
                    PolozkaKod = g.Max(x => x.Produkt.Kod),
                    PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                    JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                    MSKod = g.Max(x => x.Produkt.MS.Kod),
                    MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                    Mnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi)
                });

                foreach (var karta in stavKarta.Where(g => g.Mnozstvi != 0)) {
                    cnt++;
                    var stavMista = vp.Query<PohybProduktu>().Where(p => p.Produkt.Oid == karta.PolozkaOid && p.Doklad.Datum.Date <= keDni && p.Sklad.Oid != sklad99.Oid)
                        .GroupBy(p => p.Sklad)
                        .Select(g => new
                        {
                            sklad = g.Key,
                            zustatek = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi)
                        });

                    var produkt = vp.Query<Produkt>()
                        .Where(x => x.Oid == karta.PolozkaOid)
                        .FirstOrDefault();

                    // Ascending order visits the most negative balances first, so a positive
                    // surplus fills the largest shortfalls before smaller ones.
                    var stavMistaOrdered = stavMista
                        .Where(x => x.zustatek != 0)
                        .OrderBy(x => x.zustatek);

                    var zustatek = karta.Mnozstvi;
                    // Trace: 99 holds +10, with B at -8, A at -4 and C at +3. B gets 8 (2 left), A
                    // gets min(4,2)=2, leaving 0, so the loop breaks and C is untouched. With 99
                    // at -5, A at +3 and B at +7, A gets max(-3,-5)=-3 and B gets -2, so negative
                    // quantities are written.
                    foreach (var z in stavMistaOrdered)
                    {
                        var presun = 0d;
                        if (zustatek > 0 && z.zustatek < 0)
                        {
                            presun = Math.Min(-z.zustatek, zustatek);
                            zustatek -= presun;
                        }
                        else if (zustatek < 0 && z.zustatek > 0)
                        {
                            presun = Math.Max(-z.zustatek, zustatek);
                            zustatek -= presun;
                        }

                        // A warehouse whose balance has the same sign as the remainder gives
                        // presun 0 and adds no line.
                        if (presun != 0)
                        {
                            // Each line is an issue from warehouse 99 with movement kind "80";
                            // NaSklad names the receiving warehouse.
                            var pp = new PohybProduktu(vp);
                            prevodka.PohybyProduktu.Add(pp);
                            pp.Strana = DruhPrijemVydejEnum.Výdej;
                            pp.DP = dp80;
                            pp.Sklad = sklad99;
                            pp.Produkt = produkt;
                            pp.NaSklad = z.sklad;
                            pp.Mnozstvi = presun;
                        }

                        // Once the balance is fully offset, the remaining warehouses are skipped;
                        // any remainder left after the loop stays in warehouse 99.
                        if (zustatek == 0) break;
                    }
                }

                // A successful save shows no message; chyba carries only the validation errors of
                // a failed save.
                if (!vp.Save(true))
                {
                    if (vp.Exception != null)
                    {
                        SupervisorCore.LogException(vp.Exception);
                    }
                    chyba += vp.GetValidationErrors();
                    vp.Prerusit(false);
                    SupervisorCore.ShowDialogMessage("Převodka nebyla uložena" + Environment.NewLine + chyba, "", SupervisorCore.AXDialogButtons.OK);
                }

            }

        }
    }
}
