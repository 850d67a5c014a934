/*
 * Exports a per-contract profit summary to an Excel workbook in a folder taken from the path
 * register entry whose code is "zakazky_zmes". Ledger entries on result accounts of the chosen
 * year are summed per contract and account, for months 1 through the chosen month. The per-account
 * sums are then folded into one spreadsheet row per contract, with account codes sorted into fixed
 * columns. Received advances come from a separate query. A wait window covers the work and is
 * hidden whether the export succeeds or fails.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace.Zakazky.Ulohy;

public partial class FormSestavaVysledovkaZakazek : FormSestavaTyp2<UcetniZapis>
{
    public override void Exportovat()
    {
        // The register lookup lower-cases the stored code before comparing, so this key must stay
        // lower-case or no entry will match.
        var kodCestyVCiselnikuCest = "zakazky_zmes";

        var cesta = DatovyProstor.Query<CestaKSouboru>().Where(x =>
                x.Kod.ToLower() == kodCestyVCiselnikuCest).
            FirstOrDefault();

        // A missing register entry and a missing folder each get their own error message in the
        // else branch, and nothing is written in either case.
        if (cesta != null && Directory.Exists(cesta.Cesta))
        {

            SupervisorCore.ShowWaitWindow("Exportují se zakázky");
            try
            {

            // Builds the target as full folder path + separator + Zmes1.xlsx, so every export goes
            // to the same file name.
            var fn = string.Format("{0}{1}Zmes1.xlsx", Path.GetFullPath(cesta.Cesta),
               Path.DirectorySeparatorChar);

            // With no year selected, the current year's Oid is used; if there is no current year
            // either, Oid 0 is used.
            var rokOid = lookUpUcetniRok.Data as UcetniRok == null ? (UcetniRok.AktualniRok?.Oid ?? 0) : (lookUpUcetniRok.Data as UcetniRok).Oid;
            // With no month selected, the current calendar month is used, so the range is
            // cumulative from month 1.
            var mesicDo = lookUpUcetniMesic.Data as UcetniMesic == null ? DateTime.Now.Month : (lookUpUcetniMesic.Data as UcetniMesic).Cislo;
                        
            // Only entries on result accounts that carry a contract pass the filter, so the
            // Zakazka navigations in the grouping below are never null.
            var q = DejQueryVysledovka().
                Where(x => x.UcetniMesic.UcetniRok.Oid == rokOid
                        && x.UcetniMesic.Cislo >= 1 && x.UcetniMesic.Cislo <= mesicDo
                        && x.Ucet.JeVysledkovy == true
                        && x.Zakazka != null);

            // Grouping by contract and account Oid gives one row per pair; Max merely picks the
            // shared descriptive values of the group.
            var q1 = from zapis in q
                     group zapis by new { ZakazkaOid = zapis.Zakazka.Oid, UcetOid = zapis.Ucet.Oid };
            var q2 = from g in q1
                     select new
                     {
                         ZakazkaKod = g.Max(x => x.Zakazka.Kod),
                         ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                         ZakazkaKonec = g.Max(x => x.Zakazka.DatumUkonceni),
                         UcetKod = g.Max(x => x.Ucet.Kod),
                         UcetNazev = g.Max(x => x.Ucet.Nazev),
                         SUKod = g.Max(x => x.Ucet.KodSU),
                         SkupinaKod = g.Max(x => x.Ucet.Skupina.Kod),
                         SkupinaNazev = g.Max(x => x.Ucet.Skupina.Nazev),
                         UcetTyp = g.Max(x => x.Ucet.Typ),
                         UcetTypVysledku = g.Max(x => x.Ucet.typVysledkovehoUctu),
                         ObratMDObdobi = g.Sum(x => x.CastkaMD),
                         ObratDalObdobi = g.Sum(x => x.CastkaDAL),
                         DalMinusMDObdobi = g.Sum(x => (x.CastkaDAL - x.CastkaMD)),
                     };

            // Only the first worksheet is used: row 0 holds the headers, and each contract gets
            // one row below it.
            var wb = new DevExpress.Spreadsheet.Workbook();
            var wshZaha = wb.Worksheets[0];
            wshZaha.Name = "Záhlaví";
            wshZaha[0, 0].SetValue("Zakaz");
            wshZaha[0, 1].SetValue("Nazev");
            wshZaha[0, 2].SetValue("Ukonceni");
            wshZaha[0, 3].SetValue("Zalohyprij");
            wshZaha[0, 4].SetValue("Zalohyvyda");
            wshZaha[0, 5].SetValue("Material");
            wshZaha[0, 6].SetValue("Mzdy");
            wshZaha[0, 7].SetValue("Rezie");
            wshZaha[0, 8].SetValue("Osnaklady");
            wshZaha[0, 9].SetValue("Vyuctovani");
            wshZaha[0, 10].SetValue("Nakladycel");
            wshZaha[0, 11].SetValue("Trzby");
            wshZaha[0, 12].SetValue("Celkem");
            // lastRow starts at the header row, so after the loop it equals the number of contract
            // rows written, which the final message reports.
            var lastRow = 0;
            var lastZakázkaKod = "";
            var zakazkaKod = "";
            var ucetKod = "";
            var hodnota = 0.0m;
            
            // Ordering by contract code keeps all of a contract's account groups together, which
            // is what the change-of-code test below relies on.
            foreach (var zapis in q2.OrderBy(x => x.ZakazkaKod))
            {
                zakazkaKod = zapis.ZakazkaKod;
                ucetKod = zapis.UcetKod;
                // On the first group of a new contract, a row is opened and columns 5 to 12 are
                // zeroed, so the later reads and additions always find numbers.
                if (zakazkaKod != lastZakázkaKod)
                {
                    lastZakázkaKod = zakazkaKod;
                    lastRow++;
                    wshZaha[lastRow, 0].SetValue(zakazkaKod);
                    wshZaha[lastRow, 1].SetValue(zapis.ZakazkaNazev);
                    wshZaha[lastRow, 2].SetValue(zapis.ZakazkaKonec);
                    wshZaha[lastRow, 5].SetValue(0.0m);
                    wshZaha[lastRow, 6].SetValue(0.0m);
                    wshZaha[lastRow, 7].SetValue(0.0m);
                    wshZaha[lastRow, 8].SetValue(0.0m);
                    wshZaha[lastRow, 9].SetValue(0.0m);
                    wshZaha[lastRow, 10].SetValue(0.0m);
                    wshZaha[lastRow, 11].SetValue(0.0m);
                    wshZaha[lastRow, 12].SetValue(0.0m);
                    var zalohyPrij = 0.0m;
                    // Advances are summed over all issued advances with this contract code, with
                    // no year or month filter; the setting decides whether the paid amount is
                    // divided by the exchange rate (0 read as 1) or multiplied by it.
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        zalohyPrij = DataSpace.Query<ZalohaVystavena>().
                        Where(x => x.Zakazka != null && x.Zakazka.Kod == zakazkaKod).
                        Sum(x => x.CastkaUhrazeno / Convert.ToDecimal(x.KurzMeny == 0.0f ? 1.0f : x.KurzMeny));
                    } else
                    {
                        zalohyPrij = DataSpace.Query<ZalohaVystavena>().
                        Where(x => x.Zakazka != null && x.Zakazka.Kod == zakazkaKod).
                        Sum(x => x.CastkaUhrazeno * (Convert.ToDecimal(x.KurzMeny)));
                    }
                    // Column 4 is only ever set to zero here.
                    wshZaha[lastRow, 3].SetValue(zalohyPrij);
                    wshZaha[lastRow, 4].SetValue(0.0m);
                }

                // The branches are tested in order and the first match wins. Codes are compared as
                // strings, so for example "521250" lies between "521000" and "521400". An account
                // that matches no branch adds nothing, though the totals are still recomputed.
                if (ucetKod == "501000")
                {
                    var ostatniZnakladovyUcet = wshZaha[lastRow, 5].Value;
                    hodnota = 0.0m;
                    if (ostatniZnakladovyUcet.IsNumeric)
                    {
                        hodnota = Convert.ToDecimal(ostatniZnakladovyUcet.NumericValue);
                    }
                    // Cost columns add debit minus credit to the value already in the cell. For
                    // example, 1000 debit and 200 credit add 800.
                    wshZaha[lastRow, 5].SetValue(hodnota + (zapis.ObratMDObdobi - zapis.ObratDalObdobi));
                }
                else if (ucetKod.CompareTo("521000") >= 0 && ucetKod.CompareTo("521400") <= 0)
                {
                    var mzdyUcet = wshZaha[lastRow, 6].Value;
                    hodnota = 0.0m;
                    if (mzdyUcet.IsNumeric)
                    {
                        hodnota = Convert.ToDecimal(mzdyUcet.NumericValue);
                    }
                    wshZaha[lastRow, 6].SetValue(hodnota + (zapis.ObratMDObdobi - zapis.ObratDalObdobi));
                }
                else if (ucetKod.CompareTo("599002") >= 0 && ucetKod.CompareTo("599004") <= 0)
                {
                    var rezie = wshZaha[lastRow, 7].Value;
                    hodnota = 0.0m;
                    if (rezie.IsNumeric)
                    {
                        hodnota = Convert.ToDecimal(rezie.NumericValue);
                    }
                    wshZaha[lastRow, 7].SetValue(hodnota + (zapis.ObratMDObdobi - zapis.ObratDalObdobi));
                }
                else if (ucetKod.CompareTo("501100") >= 0 && ucetKod.CompareTo("518704") <= 0
                    || (ucetKod.CompareTo("522000") >= 0 && ucetKod.CompareTo("580999") <= 0
                        || ucetKod.CompareTo("582000") >= 0 && ucetKod.CompareTo("585999") <= 0
                        || ucetKod.CompareTo("587000") >= 0 && ucetKod.CompareTo("599001") <= 0))
                {
                    // Four code ranges feed this column; 581xxx is left out here because it goes
                    // to column 9 below.
                    var osNaklady = wshZaha[lastRow, 8].Value;
                    hodnota = 0.0m;
                    if (osNaklady.IsNumeric)
                    {
                        hodnota = Convert.ToDecimal(osNaklady.NumericValue);
                    }
                    wshZaha[lastRow, 8].SetValue(hodnota + (zapis.ObratMDObdobi - zapis.ObratDalObdobi));
                }
                else if (ucetKod.CompareTo("581000") >= 0 && ucetKod.CompareTo("581999") <= 0
                    || ucetKod.CompareTo("611000") >= 0 && ucetKod.CompareTo("611999") <= 0)
                {
                    var vyuctovani = wshZaha[lastRow, 9].Value;
                    hodnota = 0.0m;
                    if (vyuctovani.IsNumeric)
                    {
                        hodnota = Convert.ToDecimal(vyuctovani.NumericValue);
                    }
                    wshZaha[lastRow, 9].SetValue(hodnota + (zapis.ObratMDObdobi - zapis.ObratDalObdobi));
                }
                else if (ucetKod == "601000" ||
                        (ucetKod.CompareTo("602000") >= 0 && ucetKod.CompareTo("602999") <= 0)
                        || ucetKod == "604000" || ucetKod == "621000" || ucetKod == "622000" || ucetKod == "623000" || ucetKod == "624000" || ucetKod == "641000" || ucetKod == "642000" || ucetKod == "648000" || ucetKod == "648001" || ucetKod == "688000"
                        || ucetKod.CompareTo("586000") >= 0 && ucetKod.CompareTo("586999") <= 0)
                {
                    // Revenue uses credit minus debit, the opposite sign of the cost columns. For
                    // example, 5000 credit and 0 debit add 5000.
                    var trzby = wshZaha[lastRow, 11].Value;
                    hodnota = 0.0m;
                    if (trzby.IsNumeric)
                    {
                        hodnota = Convert.ToDecimal(trzby.NumericValue);
                    }
                    wshZaha[lastRow, 11].SetValue(hodnota + (zapis.ObratDalObdobi - zapis.ObratMDObdobi));
                }
                // Column 10 is recomputed after every group as the sum of columns 5 to 9. With 800
                // in column 5 and zeros elsewhere, it becomes 800.
                wshZaha[lastRow, 10].SetValue(
                    wshZaha[lastRow, 5].Value.NumericValue +
                    wshZaha[lastRow, 6].Value.NumericValue +
                    wshZaha[lastRow, 7].Value.NumericValue +
                    wshZaha[lastRow, 8].Value.NumericValue +
                    wshZaha[lastRow, 9].Value.NumericValue);

                // Column 12 is revenue minus total costs. With the figures above, 5000 − 800 gives
                // 4200.
                wshZaha[lastRow, 12].SetValue(wshZaha[lastRow, 11].Value.NumericValue - wshZaha[lastRow, 10].Value.NumericValue);
            }

            // An empty query still saves a workbook holding just the header row and reports zero
            // contracts.
            wb.SaveDocument(fn);
            SupervisorCore.HideWaitForm();
            SupervisorCore.ShowDialogMessage(string.Format("Vyexportováno {0} zakázek do souboru {1}{2}", lastRow, Environment.NewLine, fn), "Export do XLS", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
            }
            catch
            {
                // The wait window is hidden before the exception is rethrown, so a failed query or
                // save does not leave it open.
                SupervisorCore.HideWaitForm();
                throw;
            }

        }
        else
        {
            // A null entry means the register has no row with this code; otherwise the entry
            // exists but its folder does not.
            if (cesta == null)
            {
                SupervisorCore.ShowDialogMessage(string.Format("Nezadán adresář pro exportni soubor{0}(číselník cest, kód={1})", System.Environment.NewLine, kodCestyVCiselnikuCest), "Export", SupervisorCore.AXDialogButtons.OK, Torravio.Framework.SupervisorCore.AXDialogIcons.Error);
            }
            else
            {
                SupervisorCore.ShowDialogMessage(string.Format("Nenalezen adresář {0}", cesta.Cesta), "Export", SupervisorCore.AXDialogButtons.OK, Torravio.Framework.SupervisorCore.AXDialogIcons.Error);
            }
        }
    }
}
