/*
 * Provides the behaviour of issued advance invoices (ZalohaVystavena): a lookup restriction,
 * document menu actions, the choice of default report, and a bulk import from a CSV file. The
 * payment-call action takes the keys of the selected rows and handles them in one data space that
 * is saved once. The static import reads a CSV in code page 1250 and takes one cutoff date from a
 * fixed cell. It then creates one advance for each qualifying row, each in its own data space that
 * is either saved or rolled back. A line for each row is appended to the protocol string passed by
 * reference.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using static Alvilia.Aplikace.BLSpolecne;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZalohaVystavena))]
    public partial class ChovaniZalohyVystavene : ChovaniDokladu
    {
        /// <summary>
        /// The criteria for the bank account lookup are set before the base class is called, so the
        /// base still runs for every member, including this one.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            
            // For the BankovniUcet member, only accounts whose Subjekt is the firm of the licence
            // owner are offered.
            if(jakoClen == "BankovniUcet")
            {
                info.Criteria = new BinaryOperator("Subjekt.Oid", SupervisorKlasikCore.FirmaMajiteleLicence.Oid);       
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
        /// <summary>
        /// Extends the base menu. The payment-call button appears only when the form's task is the
        /// advances book or a single advance document.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var list = base.DejMenuAkci(proPrvek);
            if(proPrvek.Form.Task is KnihaZalohVystavenych || proPrvek.Form.Task is DokladZalohaVystavena)
            {
                var oznameni = new AXMenuButton(proPrvek.Form, "oznameni");
                oznameni.BeginGroup = true;
                oznameni.Caption = "Vyzvat k platbě";
                oznameni.Enabled = true;
                oznameni.ImageName = "Announcement";
                oznameni.Clicked += Oznameni_Clicked;
                list.Add(oznameni);
            }
            // Builds a button for the DDPP issuing task, wired to HronadneVystaveniDDPP_Clicked.
            var hronadneVystaveni = new AXMenuButton(proPrvek.Form, "hronadneVystaveniDDPP");
            hronadneVystaveni.Caption = "Vystavení DDPP";
            hronadneVystaveni.Enabled = true;
            hronadneVystaveni.ImageName = "EmailTemplate";
            hronadneVystaveni.Clicked += HronadneVystaveniDDPP_Clicked;
            return list;
        }

        /// <summary>
        /// Runs the UlohaVystaveniDDPP task and shows its form only when the result is a
        /// FormUlohaVystaveniDDPP.
        /// </summary>
        private async void HronadneVystaveniDDPP_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem mi)
            {
                var form = (FormData)mi.Form;
                // Editable data forms are ignored, so the action works only from list-type data
                // forms.
                if (form is FormEditovatelneData)
                    return;
                var ids = form.SelectedDataObjects.Select(x => x.Key).ToList();

                var uloha = await new UlohaVystaveniDDPP().RunEx() as FormUlohaVystaveniDDPP;
                if(uloha!=null)
                    uloha.Show();
            }
        }

        /// <summary>
        /// The keys of the selected rows are cast to int, so the data objects are expected to have
        /// integer keys.
        /// </summary>
        private void Oznameni_Clicked(object? sender, EventArgs e)
        {
            var mi = sender as AXMenuItem;
            var form = mi?.Form as FormData;
            if (form != null)
            {
                var ids = form.SelectedDataObjects.Select(x => (int)x.Key).ToArray();
                VyzviKPlatbe(ids);
            }

        }

        /// <summary>
        /// Each selected advance gets its payment call e-mail, which the SMTP gateway then sends.
        /// </summary>
        private static void VyzviKPlatbe(int[] ids)
        {
            // All selected advances share one data space, and one Ulozit call commits every
            // payment call together. An empty id array matches nothing, and the save still runs.
            using (var prostor = new DatovyProstor())
            {
                foreach (var zaloha in prostor.Query<ZalohaVystavena>().Where(x => ids.Contains(x.Oid)).ToList())
                {
                    zaloha.OdeslatVyzvuKPlatbe();
                }
                prostor.Ulozit();
            }
        }

        /// <summary>
        /// For a tax document whose template is a SablonaZalohaVystavena with a ReportDDPP set,
        /// that report's name is returned. Otherwise the choice falls back to the base.
        /// </summary>
        public override string DejVychoziSestavu(IAXDataDescription proData, string nazev = null)
        {
            var doklad = proData as ZalohaVystavena;
            if(doklad!=null && doklad.JeDanovyDoklad)
            {
                var sablona = doklad.Sablona as SablonaZalohaVystavena;
                if (sablona != null)
                {
                    var addreport = sablona.ReportDDPP;
                    if (addreport != null)
                    {
                        return addreport.Nazev;
                    }
                }
            }

            return  base.DejVychoziSestavu(proData, nazev);
        }
        /// <summary>
        /// Returns false if any row fails or the file is missing. pocetFaktur is used only as the
        /// total shown in the wait window.
        /// </summary>
        public static bool ImportZalohASES(string jmenoSouborHlavicky, int pocetFaktur, ref string protokol)
        {
            bool ok = true;
            bool chyba = false;
            bool chybaKriticka = false;
            string chybyText = "";
            int precteno = 0;
            // The wait window text is updated for each created row further down.
            SupervisorCore.ShowWaitWindow("Probíhá import zaloh z Building manageru");
            // The protocol starts fresh here. Any content passed in by the caller is replaced.
            protokol = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
            try
            {
                // A missing file gives ok = false. The message still reaches the protocol through
                // the final append.
                if (!File.Exists(jmenoSouborHlavicky))
                {
                    chybyText = string.Format("Nenalezen soubor se zálohama {0}", jmenoSouborHlavicky);
                    ok = false;
                }
                else
                {

                    // Automatic encoding detection is turned off so that Windows code page 1250 is
                    // always used for the CSV text.
                    Workbook workbookHlavicky = new Workbook();
                    // set encoding for csv import
                    workbookHlavicky.Options.Import.Csv.AutoDetectEncoding = false;
                    workbookHlavicky.Options.Import.Csv.Encoding = Encoding.GetEncoding(1250);
                    // we load from document from file
                    workbookHlavicky.LoadDocument(jmenoSouborHlavicky, DocumentFormat.Csv);
                    // Only the first worksheet is read. A CSV loads as a single sheet.
                    Worksheet worksheetHlavicky = workbookHlavicky.Worksheets[0];

                    if (worksheetHlavicky != null)
                    {
                        DateTime? datum_Do;
                        DateTime ucetniDatum;

                        datum_Do = null;
                        // The cutoff date is read from row index 1, column index 5 (zero-based).
                        // That is the same row the main loop starts at.
                        var cv_Datum_Do = worksheetHlavicky.Cells[1, 5].Value;
                        if (cv_Datum_Do.IsText && cv_Datum_Do.TextValue != null)
                        {
                            string sdatum = cv_Datum_Do.TextValue;
                            string sDatum_Do = "";
                            // Only text with a dot at index 2, such as a two-digit day followed by
                            // a dot, is parsed. DateTime.Parse uses the current culture. Text that
                            // fails to parse throws and ends the whole import in the outer catch.
                            if (sdatum.IndexOf(".") == 2)
                            {
                                sDatum_Do = sdatum;
                                datum_Do = DateTime.Parse(sDatum_Do);
                            }
                        }

                        if (datum_Do != null)  // daný formát je dd.mm.rrrr
                        {
                            // This one date is used for every created advance: DatumPorizeni,
                            // Datum, DUZP, the series lookup and the due date.
                            ucetniDatum = (DateTime)datum_Do;
                            int rok = ucetniDatum.Year;
                            // Example: a cutoff date in month 3 gives mesic = 53, which later
                            // forms the last two digits of the variable symbol.
                            int mesic = ucetniDatum.Month + 50; //+50 za zálohy
                            int pocitadlo = 0;
                            int casoveObdobi = 0;
                            int pocetRadkuVeSmecich = 0;
                            string jmenoFirmyEditovane = "";
                            string chybaRadku = "";
                            // Reads rows 1 to 9999. Rows that fail the check below are skipped
                            // without any message, because chybaRadku stays empty.
                            for (int r = 1; r < 10000; r++)
                            {
                                jmenoFirmyEditovane = GetCellValue<string>(worksheetHlavicky.Cells[r, 0].Value); // jměno firmy
                                casoveObdobi = 0;
                                var cv_casoveObdobi = worksheetHlavicky.Cells[r, 8].Value;//9p.obdobi
                                // Text or numeric cells only; an empty cell leaves 0 and the row
                                // is skipped. Text that is not an integer throws and stops the
                                // whole import. A numeric value is rounded by Convert.ToInt32.
                                if (cv_casoveObdobi.IsText)
                                    casoveObdobi = Convert.ToInt32(cv_casoveObdobi.TextValue);
                                else if (cv_casoveObdobi.IsNumeric)
                                    casoveObdobi = Convert.ToInt32(cv_casoveObdobi.NumericValue);

                                pocetRadkuVeSmecich = 0;
                                var cv_PocetRadkuVeSmecich = worksheetHlavicky.Cells[r, 9].Value;//10 počet mov
                                if (cv_PocetRadkuVeSmecich.IsText)
                                    pocetRadkuVeSmecich = Convert.ToInt32(cv_PocetRadkuVeSmecich.TextValue);
                                else if (cv_PocetRadkuVeSmecich.IsNumeric)
                                    pocetRadkuVeSmecich = Convert.ToInt32(cv_PocetRadkuVeSmecich.NumericValue);

                                chybaRadku = "";

                                // A row counts only if it has a name, a positive period and a
                                // positive count.
                                if (!string.IsNullOrWhiteSpace(jmenoFirmyEditovane) && casoveObdobi > 0 && pocetRadkuVeSmecich > 0)
                                {

                                    // Apostrophes are stripped from the name before it is stored
                                    // on the advance.
                                    jmenoFirmyEditovane = jmenoFirmyEditovane.Replace("'", "");  //odstranění rozhodítka

                                        // Example: period 12 and count 3 give ICO "001203". Values
                                        // wider than the padding are kept whole, so the length can
                                        // grow.
                                        string s_ICO = casoveObdobi.ToString().PadLeft(4, '0') + pocetRadkuVeSmecich.ToString().PadLeft(2, '0'); //iko v ES se skládá ze čísla dokumentu a počtu řádků
                                        // Example: period 12, count 3, year 2024 and month 3 give
                                        // "001203" + "24" + "53" = "0012032453".
                                        string s_VS = casoveObdobi.ToString().PadLeft(4, '0') + pocetRadkuVeSmecich.ToString().PadLeft(2, '0') + rok.ToString().Substring(2, 2) + mesic.ToString().PadLeft(2, '0'); // v ES pro zálohy je u data
                                        // The period text joins the cells at columns 4 and 5 and
                                        // is used in the description of both the header and the
                                        // line.
                                        string obdobi = GetCellValue<string>(worksheetHlavicky.Cells[r, 4].Value) + " - " + GetCellValue<string>(worksheetHlavicky.Cells[r, 5].Value);
                                        string popis = string.Format("Služby k bytu {0}/{1} za {2}", casoveObdobi, pocetRadkuVeSmecich, obdobi);
                                        // pocitadlo counts rows that were attempted. precteno
                                        // counts only rows that were saved.
                                        pocitadlo++;
                                        SupervisorCore.ShowWaitWindow(string.Format("Probíhá import zaloh ASES {0}/{1}", pocitadlo, pocetFaktur));

                                        // A separate data space for each row lets a failed row be
                                        // rolled back without touching advances already saved.
                                        using (DatovyProstor space = new DatovyProstor(typeof(ZalohaVystavena).Name, false))
                                        {
                                            chyba = false;
                                            try
                                            {
                                                var datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(ZalohaVystavena), space.Session);
                                                ZalohaVystavena FV = null;

                                                // Series "K1" for advances whose accounting year
                                                // contains the cutoff date. Because the date is the
                                                // same for every row, a missing series makes every
                                                // row fail in the same way. This is not a critical
                                                // error, so the loop continues.
                                                RadaDokladu radFV = space.Query<RadaDokladu>().Where(x =>
                                                    x.TypDokladu != null && x.TypDokladu == datainfoFV &&
                                                    x.Rada == "K1" && x.UcetniRok.DatumOd <= datum_Do &&
                                                    x.UcetniRok.DatumDo >= datum_Do).FirstOrDefault();
                                                if (radFV == null)
                                                {
                                                    chybaRadku += string.Format("Nenalezena řada faktur O2 pro datum {0}", ucetniDatum);
                                                    ok = false;
                                                    chyba = true;
                                                }
                                                else
                                                {
                                                    // An advance with the same series, DUZP and variable
                                                    // symbol counts as a duplicate. Re-running the same
                                                    // file reports these rows instead of creating second
                                                    // copies.
                                                    if (space.Query<ZalohaVystavena>().Any(x => x.Rada.Oid == radFV.Oid && x.DUZP == ucetniDatum && x.VariabilniSymbol == s_VS))
                                                    {
                                                        chyba = true;
                                                        chybaRadku = string.Format("Faktura s VS {0} ke dni {1} v ERP již existuje", s_VS, ucetniDatum);
                                                    }
                                                    else
                                                    {
                                                        FV = Doklad.Poridit<ZalohaVystavena>(radFV);
                                                        if (FV != null)
                                                        {
                                                            FV.DatumPorizeni = ucetniDatum;
                                                            FV.Datum = ucetniDatum;
                                                            FV.DUZP = ucetniDatum;
                                                            // The subject is linked only when a Firma with
                                                            // exactly this ICO exists. Otherwise only the name
                                                            // text is stored.
                                                            FV.Ico = s_ICO;
                                                            if (!string.IsNullOrWhiteSpace(FV.Ico))
                                                            {
                                                                var firma = space.Query<Firma>().FirstOrDefault(x => x.Ico == FV.Ico);
                                                                if (firma != null)
                                                                {
                                                                    FV.Subjekt = firma;
                                                                }
                                                            }

                                                            FV.PravniSubjektJmeno = jmenoFirmyEditovane;
                                                            FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                                            FV.VariabilniSymbol = s_VS;
                                                            string koduhrady = "PRE";

                                                            FV.DesetinnychMistZaokrohleni = 0;
                                                            // Payment method by code "PRE". If no such code
                                                            // exists, the method is left null without an error.
                                                            FV.ZpusobUhrady = space.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == koduhrady);
                                                            var ps = FV.PolozkaSalda;
                                                            if (ps != null)
                                                            {
                                                                // Due date = cutoff date + 19 days. It is set only
                                                                // if the document already has a ledger item.
                                                                ps.DatumSplatnosti = ucetniDatum.AddDays(19);
                                                            }

                                                            FV.KurzMeny = 1;
                                                            FV.Popis = popis;
                                                            var rad = new RadekZalohyVystavene(space);
                                                            decimal castka = default;
                                                            // The amount comes from column index 1; an empty
                                                            // cell leaves 0. Text is converted with the current
                                                            // culture.
                                                            var cv_castka = worksheetHlavicky.Cells[r, 1].Value;
                                                            if (cv_castka.IsText)
                                                                castka = Convert.ToDecimal(cv_castka.TextValue);
                                                            else if (cv_castka.IsNumeric)
                                                                castka = Convert.ToDecimal(cv_castka.NumericValue);
                                                            rad.Text = popis;
                                                            rad.Mnozstvi = 1;
                                                            rad.Cena = castka;
                                                            rad.Castka = castka;
                                                            // One line with quantity 1, so the unit price, the
                                                            // line amount and the header net amount all equal
                                                            // the cell amount.
                                                            FV.CastkaBezDPH = castka;
                                                            FV.Radky.Add(rad);


                                                        }

                                                    }

                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Any exception while building a row is treated as
                                                // critical. Only ex.Message ends up in the row text,
                                                // and the loop stops after the rollback below.
                                                chyba = true;
                                                chybaRadku += string.Format("{0}", ex.ToStringAdv());
                                                ok = false;
                                                chyba = true;
                                                chybaKriticka = true;
                                                chybaRadku = ex.Message;
                                            }

                                            if (!chyba)
                                            {
                                                // Ulozit returns false on failure. Only a true
                                                // result writes the OK line and increments the saved
                                                // count.
                                                if (space.Ulozit())
                                                {
                                                    protokol = protokol + string.Format("VS {0} - OK{1}", s_VS, Environment.NewLine);
                                                    precteno++;
                                                }
                                                else
                                                {
                                                    chybaRadku = string.Format("VS {0} - chyba při uložení  - {0}", 
                                                        s_VS,
                                                        space.Exception?.Message);
                                                    chybaRadku = "";
                                                    chyba = true;
                                                }
                                            }
                                            // Any row error sets the overall result to false,
                                            // discards the row's changes and adds an error line
                                            // keyed by VS. Only critical errors end the loop.
                                            if (chyba)
                                            {
                                                ok = false;
                                                space.Prerusit(false);
                                                protokol = protokol + string.Format("VS {0} - chyba při tvorbě:{1}{2}",  s_VS, chybaRadku, Environment.NewLine);
                                                if (chybaKriticka)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    
                                    

                                }
                                // Row errors are also gathered in chybyText. They therefore appear
                                // both inline and in the closing error block.
                                if (!string.IsNullOrWhiteSpace(chybaRadku))
                                {
                                    chybyText += string.Format("{0}{1}", chybaRadku, Environment.NewLine);
                                }
                            }
                        }
                        else
                        {
                            // Without a valid cutoff date the method returns at once, so the
                            // closing lines are not added to the protocol.
                            chybyText = "Chybna struktura CSV"; //pokud je vadné první datum
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors from loading the workbook, cell conversion and date parsing. Rows
                // saved before the error stay saved, because each row used its own data space.
                chybyText = chybyText + "Neočekávaná chyba " + ex.ToStringAdv();
                ok = false;

            }
            protokol = protokol + chybyText;
            // The closing line reports the number of advances actually saved.
            protokol = protokol + string.Format("{0}Konec importu v {1} - načteno {2} faktur", Environment.NewLine, DateTime.Now, precteno);
            return ok;
        }
    }
}
