using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Report form over accounting entries (UcetniZapis) that exports receivables still open at the
    /// end of a chosen accounting month into an xlsx workbook. The workbook has a header sheet and
    /// a sheet with one row per settlement item.
    /// </summary>
    public class ExportPohledavekCSOB : FormSestavaTyp2<UcetniZapis>
    {

        public ExportPohledavekCSOB(AXFormTask task = null) : base(task) { }


        /// <summary>
        /// Output path; it is filled from the save dialog opened by the field's hyperlink button,
        /// and Exportovat refuses to run while it is blank.
        /// </summary>
        private AXTextDataField TxtBoxJmenoSouboru;
        /// <summary>
        /// Accounting month whose DatumDo is the cut-off date of the export; its list is narrowed
        /// to the year chosen in lookUpUcetniRok.
        /// </summary>
        private AXLookUpControl lookUpUcetniMesic;
        private AXLookUpControl lookUpUcetniRok;

        /// <summary>
        /// base.Init runs first, before the controls below are created and added with Add.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            TxtBoxJmenoSouboru = new(this, null)
            {
                Name = "TxtBoxJmenoSouboru",
                Caption = "Exportovat do souboru",
                
            };
            TxtBoxJmenoSouboru.IsHypertext = true;
            TxtBoxJmenoSouboru.HyperlinkType = AXControl.HyperlinkButtonTypeEnum.OpenForm;
            TxtBoxJmenoSouboru.HyperlinkText = "...";
            // Clicking the "..." hyperlink opens a save dialog rather than a form, via
            // TxtBoxJmenoSouboru_LinkOpened.
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            // Filter conditions, each given as a name, a property path on the accounting entry and
            // a caption; the Subjekt, name and Ico conditions reach through PolozkaSalda.
            Podminky.PridejPodminku<Ucet>("ucet", "ucet", "Účet", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "PolozkaSalda.Subjekt", "Subjekt", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("DluznikNazev", "PolozkaSalda.NazevSubjektu", "Obchodní název", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("DluznikIco", "PolozkaSalda.Subjekt.Firma.Ico", "Ičo", VariantaPodminkySestavyEnum.Where);

            lookUpUcetniMesic = new(this, "lookUpUcetniMesic")
            {
                Caption = "měsící",
                Enabled = true,
                
            };
            lookUpUcetniMesic.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniMesic>();
            // Default month is the latest one that has already ended. For example, on a date in
            // mid-March with calendar months, this is February. If no month has ended yet, this is
            // null and the lookups start empty.
            var aktualniUcetniMesic = DatovyProstor.Query<UcetniMesic>().Where(x => x.DatumDo < DateTime.Now).OrderByDescending(x => x.DatumDo).FirstOrDefault();
            // Limits the month list to the default month's year; with no default month, the
            // comparison is against null.
            lookUpUcetniMesic.Criteria = new BinaryOperator("UcetniRok.Oid", aktualniUcetniMesic?.UcetniRok?.Oid);
            lookUpUcetniMesic.Data = aktualniUcetniMesic;
            Add(lookUpUcetniMesic);


            lookUpUcetniRok = new(this, "lookUpUcetniRok")
            {
                Caption = "Stav k účetnímu roku",
                Enabled = true,
            };
            lookUpUcetniRok.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniRok>();
            // Year defaults to the year of the default month.
            lookUpUcetniRok.Data = aktualniUcetniMesic?.UcetniRok;
            // The handler is attached only after the initial value is set, so that assignment
            // cannot reach it.
            lookUpUcetniRok.DataChanged += LookUpUcetniRok_DataChanged;
            Add(lookUpUcetniRok); 
        }

        /// <summary>
        /// Proposes a file name built from the selected month's text; AddExtension with DefaultExt
        /// appends .xlsx when the user types no extension. Cancelling leaves any earlier path
        /// unchanged.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            // Vybrání souboru pro zápis
            using SaveFileDialog saveFileDialog = new();
            saveFileDialog.FileName = $"Pohledávky pro ČSOB - {lookUpUcetniMesic.Data as UcetniMesic}";
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "xlsx";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                TxtBoxJmenoSouboru.Data = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Keeps the month list in step with the year. A chosen year narrows the list to its months
        /// and refreshes it, while clearing the year removes the filter. The already selected month
        /// is not reset, so it can stay on a month of another year.
        /// </summary>
        private void LookUpUcetniRok_DataChanged(object sender, EventArgs e)
        {
            if (lookUpUcetniRok.Data is UcetniRok ucetniRok)
            {
                lookUpUcetniMesic.Criteria = new BinaryOperator("UcetniRok.Oid", ucetniRok.Oid);
                lookUpUcetniMesic.Update();
            }
            else
            {
                lookUpUcetniMesic.Criteria = null;
            }
            
        }


        public override List<string> DejVarianty()
        {
            return new List<string>() { "Položka", "Účet, položka", "Účet, položka, účetní zápis" };
        }

        /// <summary>
        /// The wait window is shown first, so every exit path hides it again: both validation
        /// returns, the normal end and the catch. The catch rethrows with throw; so the original
        /// exception and stack reach the caller.
        /// </summary>
        public override void Exportovat()
        {
            SupervisorCore.ShowWaitWindow("Sestavuje se hlášení", null);
            try
            {
            // Interpolation turns a null Data into an empty string, so a missing path is also
            // caught by IsNullOrWhiteSpace.
            var nazevSouboru = $"{TxtBoxJmenoSouboru.Data}";
            if(string.IsNullOrWhiteSpace(nazevSouboru))
            {
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowDialogMessage("Nezadán výstupní soubor", "Export", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                return;
            }

            if (lookUpUcetniMesic.Data is not UcetniMesic mesicDo)
            {
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowDialogMessage("Nezadán účetní měsíc", "Export", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                return;
            }
            // Cut-off date, copied into every grouped row as kedni.
            var keDni = mesicDo.DatumDo;
            // Keeps receivable entries on saldo accounts that were posted up to the selected
            // month. These are months of the selected year with a number not above the selected
            // one, plus any month ending before that year starts. Selecting month 3 of a year, for
            // example, takes months 1–3 of it and all earlier years. Items whose ZpusobUhrady has
            // JeUhradaHotoveKartou set are dropped; items with no ZpusobUhrady stay.
            var uzd = DejQuery()
                .Select(p => p)
                .Where(x => x.PolozkaSalda.JePohledavka)
                .Where(z => z.Ucet.JeSaldokontni && z.PolozkaSalda != null
                 && ((z.UcetniMesic.Cislo <= mesicDo.Cislo && z.UcetniMesic.UcetniRok.Oid == mesicDo.UcetniRok.Oid) || (z.UcetniMesic.DatumDo < mesicDo.UcetniRok.DatumOd))
                 && (z.PolozkaSalda.ZpusobUhrady == null || !z.PolozkaSalda.ZpusobUhrady.JeUhradaHotoveKartou));

            var workbook = new DevExpress.Spreadsheet.Workbook();
            var worksheet = workbook.Worksheets[0];

            /// Vytvoří záhlaví v excelu
            worksheet.Name = "Záhlaví";

            worksheet[0, 0].SetValue("Jméno Zástavce");
            // Zástavce data comes from the licence owner's firm; the Sidlo address is reached by
            // casting it to Subjekt.
            worksheet[0, 1].SetValue(SupervisorKlasikCore.FirmaMajiteleLicence.Nazev);

            worksheet[1, 0].SetValue("IČO Zástavce");
            worksheet[1, 1].SetValue(SupervisorKlasikCore.FirmaMajiteleLicence.Ico);

            worksheet[2, 0].SetValue("Sídlo Zástavce");
            worksheet[2, 1].SetValue(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.ThisString);

            worksheet[3, 0].SetValue("Číslo zástavní smlouvy");
        
            worksheet[4, 0].SetValue("Datum vytvoření seznamu");
            // Today's date, not the cut-off date.
            worksheet[4, 1].SetValue(DateTime.Today);

            worksheet.Columns[0].WidthInPixels = 200;
            worksheet.Columns[1].WidthInPixels = 300;

            // Přepínání na druhou záložku
            if (workbook.Worksheets.Count == 1)
            {
                workbook.Worksheets.Add();
            }

            // Vytvoří datový list
            worksheet = workbook.Worksheets[1];
            worksheet.Name = "Příloha 3  - seznam pohledávek";

            // Row 0 holds column headers, and data rows start at row 1.
            worksheet[0, 0].SetValue("IČO/RČ. odběratele/Identifikace zahraničního odběratele");
            worksheet.Columns[0].WidthInPixels = 80;

            worksheet[0, 1].SetValue("Jméno odběratele");
            worksheet.Columns[1].WidthInPixels = 160;

            worksheet[0, 2].SetValue("Země odběratele");
            worksheet.Columns[2].WidthInPixels = 40;

            worksheet[0, 3].SetValue("Variabilní symbol");
            worksheet.Columns[3].WidthInPixels = 110;

            worksheet[0, 4].SetValue("Částka k úhradě");
            worksheet.Columns[4].WidthInPixels = 105;

            worksheet[0, 5].SetValue("Původní částka faktury");
            worksheet.Columns[5].WidthInPixels = 105;

            worksheet[0, 6].SetValue("Měna");
            worksheet.Columns[6].WidthInPixels = 40;

            worksheet[0, 7].SetValue("Datum vystavení faktury");
            worksheet.Columns[7].WidthInPixels = 108;

            worksheet[0, 8].SetValue("Datum splatnosti");
            worksheet.Columns[8].WidthInPixels = 113;

            worksheet[0, 9].SetValue("Číslo faktury");
            worksheet.Columns[9].WidthInPixels = 83;

            worksheet[0, 10].SetValue("Sídlo odběratele - ulice a číslo");
            worksheet.Columns[10].WidthInPixels = 193;

            worksheet[0, 11].SetValue("Sídlo odběratele - město");
            worksheet.Columns[11].WidthInPixels = 160;

            worksheet[0, 12].SetValue("Sídlo odběratele - PSČ");
            worksheet.Columns[12].WidthInPixels = 145;

            // Columns 13–24 get headers but no explicit width.
            worksheet[0, 13].SetValue("Číslo účtu odběratele 1");
            worksheet[0, 14].SetValue("BIC/SWIFT 1");

            worksheet[0, 15].SetValue("Číslo účtu odběratele 2");
            worksheet[0, 16].SetValue("BIC/SWIFT 2");

            worksheet[0, 17].SetValue("Číslo účtu odběratele 3");
            worksheet[0, 18].SetValue("BIC/SWIFT 3");

            worksheet[0, 19].SetValue("Číslo účtu odběratele 4");
            worksheet[0, 20].SetValue("BIC/SWIFT 4");

            worksheet[0, 21].SetValue("Číslo účtu odběratele 5");
            worksheet[0, 22].SetValue("BIC/SWIFT 5");

            worksheet[0, 23].SetValue("Právní důvod vzniku pohledávky");
            worksheet[0, 24].SetValue("Pohledávka ve skupině");



            // One row per settlement item, grouping its entries by PolozkaSalda.Oid. Every entry
            // in a group points to the same item, so Max simply returns that item's value. The
            // sums run only over the entries that passed the cut-off filter, so castkaMD and
            // castkaDal are the item's debit and credit totals as of keDni. The *CM sums and
            // kuhrade/uhrada split by Strana, where (int) 1 is the debit side and -1 the credit
            // side.
            var q = from z in uzd
                    group z by new { PolozkaOid = z.PolozkaSalda.Oid } into g
                    select new
                    {
                        PolozkaOid = g.Key.PolozkaOid,
                        PolozkaKod = g.Max(x => x.PolozkaSalda.Polozka),
                        PolozkaKurz = g.Max(x => x.PolozkaSalda.KurzMeny),
                        Ico = g.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico),
                        Text = g.Max(x => x.PolozkaSalda.Text),
                        SubjektNazev = g.Max(x => x.PolozkaSalda.NazevSubjektu),
                        SubjektZeme = g.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Zeme.Kod),
                        VariabilniSymbol = g.Max(x => x.PolozkaSalda.VariabilniSymbol),
                        CastkaPredpis = g.Max(x => x.PolozkaSalda.CastkaPredpis),
                        CastkaZbyva = g.Max(x => x.PolozkaSalda.CastkaZbyvaUhradit),
                        Mena = g.Max(x => x.PolozkaSalda.Mena.Kod),
                        PolozkaDatumVzniku = g.Max(x => x.PolozkaSalda.DatumVzniku),
                        PolozkaDatumSplatnosti = g.Max(x => x.PolozkaSalda.DatumSplatnosti),
                        SidloUlice = g.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Ulice),
                        SidloObec = g.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Obec),
                        SidloPSC = g.Max(x => x.PolozkaSalda.Subjekt.Sidlo.PSC),
                        castkaMD = g.Sum(x => x.CastkaMD),
                        castkaDal = g.Sum(x => x.CastkaDAL),
                        castkaMDCM = g.Sum(x => ((int)x.Strana == 1 && x.Mena.Oid == x.PolozkaSalda.Mena.Oid) ? x.Castka : 0),
                        castkaDalCM = g.Sum(x => ((int)x.Strana == -1 && x.Mena.Oid == x.PolozkaSalda.Mena.Oid) ? x.Castka : 0),
                        kuhrade = g.Sum(x => ((int)x.Strana == 1 && x.PohybSalda != null) ? x.PohybSalda.Castka : 0),
                        uhrada = g.Sum(x => ((int)x.Strana == -1 && x.PohybSalda != null) ? x.PohybSalda.Castka : 0),
                        kedni = keDni
                    };

            // Drops items whose debits equal their credits at the cut-off. The query is deferred
            // and only runs when the foreach enumerates it.
            var kontrola = from x in q where x.castkaMD != x.castkaDal select x;


            int i = 1;
            // Rows are sorted by Ico, then by the date the item arose.
            foreach (var polozka in kontrola.OrderBy(x => x.Ico).ThenBy(x => x.PolozkaDatumVzniku))
            {
                decimal CastkaNeuhrazena;
                decimal CastkaPuvodni;
                // A rate of 0 or 1 is treated as the home currency, where unpaid = debits −
                // credits. For example, MD 1210 and DAL 1000 give 210 unpaid with 1210 original.
                // Otherwise credits are converted back by the item's rate, rounded to 2 places,
                // and subtracted from CastkaPredpis. For example, CastkaPredpis 1000, rate 25 and
                // DAL 12500 give 1000 − 500 = 500 unpaid with 1000 original.
                if (polozka.PolozkaKurz == 0 || polozka.PolozkaKurz == 1)
                {
                    CastkaNeuhrazena = polozka.castkaMD - polozka.castkaDal;
                    CastkaPuvodni = polozka.castkaMD;
                }
                else
                {
                    CastkaNeuhrazena = polozka.CastkaPredpis - AXMath.Round(polozka.castkaDal / Convert.ToDecimal(polozka.PolozkaKurz), 2);
                    CastkaPuvodni = polozka.CastkaPredpis;
                }

                // Residues under 1 in absolute value are left out, such as 0.40 left by rounding.
                // Negative balances of 1 or more are still written. i grows only for written rows,
                // so the sheet has no gaps.
                if (Math.Abs(CastkaNeuhrazena) >= 1)
                {

                    worksheet[i, 0].SetValue(polozka.Ico);
                    worksheet[i, 1].SetValue(polozka.SubjektNazev);
                    worksheet[i, 2].SetValue(polozka.SubjektZeme);
                    worksheet[i, 3].SetValue(polozka.VariabilniSymbol);

                    worksheet[i, 4].SetValue(CastkaNeuhrazena);
                    // Thousands grouping with two decimals.
                    worksheet[i, 4].NumberFormat = "#,#.00";

                    worksheet[i, 5].SetValue(CastkaPuvodni);
                    worksheet[i, 5].NumberFormat = "#,#.00";

                    worksheet[i, 6].SetValue(polozka.Mena);
                    worksheet[i, 7].SetValue(polozka.PolozkaDatumVzniku);
                    worksheet[i, 8].SetValue(polozka.PolozkaDatumSplatnosti);
                    worksheet[i, 9].SetValue(polozka.PolozkaKod);
                    worksheet[i, 10].SetValue(polozka.SidloUlice);
                    worksheet[i, 11].SetValue(polozka.SidloObec);
                    worksheet[i, 12].SetValue(polozka.SidloPSC);
                    worksheet[i, 13].SetValue(polozka.CastkaPredpis);

                    i = i + 1;
                }
            }
            // Saved as xlsx whatever extension the path has.
            workbook.SaveDocument(nazevSouboru, DevExpress.Spreadsheet.DocumentFormat.Xlsx);
            SupervisorCore.HideWaitForm();
            // i started at 1 because of the header row, so i − 1 is the number of rows written.
            SupervisorCore.ShowDialogMessage($"{i - 1} pohledávek vyexportováno do souboru {nazevSouboru}", "");
            }
            catch
            {
                SupervisorCore.HideWaitForm();
                throw;
            }
        }

        /// <summary>
        /// Describing object combining the criteria description with the month's text and end date.
        /// The cast yields null when no month is chosen, which leaves both month fields null, and
        /// it throws if Data holds another type.
        /// </summary>
        public override object DejObjektPopisu()
        {
            var mesicDo = (UcetniMesic)lookUpUcetniMesic.Data;
            return new { Popis = DejPopisCriteria(), DoMesice = mesicDo?.ToString(), KeDni = mesicDo?.DatumDo};
        }
    }
}
