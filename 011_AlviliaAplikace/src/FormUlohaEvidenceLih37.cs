/*
 * Builds a report of alcohol and beer stock movements on tax warehouses for a chosen date range
 * and exports it to an XLS spreadsheet. Init creates the date fields, the two buttons, a memo
 * field and the grid. The build button reads the dates into DenOd/DenDo, loads movements and the
 * OPA and OBJ product parameters, joins them in memory and fills VybranePohyby with one row per
 * match. Exportovat reads that same collection and the stored dates, so it depends on a prior
 * successful build. The export button is enabled only once a build has produced rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
    {
    public class FormUlohaEvidenceLih37 : FormKlasik
        {
        private AXButtonDataField ButtonVybrat;

        public FormUlohaEvidenceLih37(AXFormTask task = null) : base(task)
            {
            }

        [Parameter]
        public IEnumerable<object> OidZV { get; internal set; }

        private AXButtonDataField ButtonExportovat;
        private AXDateTimeDataField dateEditOdeDen;
        private AXDateTimeDataField dateEditPoDen;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Shared between the build and the export: the build fills it and binds it to the grid,
        /// and Exportovat writes its rows to the sheet.
        /// </summary>
        public UpdatabelCollection<RadekORO2> VybranePohyby;


        public bool dleVyberuzKnihy = false;
        public bool jenZapujckyStrediskaUzivatele = true;

        /// <summary>
        /// Both default to today and are overwritten only by a build whose date field holds a
        /// DateTime. The export reuses them for the file name.
        /// </summary>
        private DateTime DenOd = DateTime.Today;
        private DateTime DenDo = DateTime.Today;

        protected override void Init()
            {
            base.Init();

            // Defaults the range to the whole previous month: the start is the 1st of the previous
            // month, and the end is one day before the 1st of the current month.
            DateTime mesicDnes = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dateEditOdeDen = new AXDateTimeDataField(this, nameof(dateEditOdeDen)) {Caption = "Ode dne"};
            Add(dateEditOdeDen);
            dateEditOdeDen.Data = mesicDnes.AddMonths(-1);
            dateEditPoDen = new AXDateTimeDataField(this, nameof(dateEditPoDen)) {Caption = "Po den"};
            Add(dateEditPoDen);
            dateEditPoDen.Data = mesicDnes.AddDays(-1);
            ButtonVybrat = new AXButtonDataField(this) {Name = "ButtonVybrat"};
            ButtonVybrat.Caption = "Sestavit hlášení";
            ButtonVybrat.Clicked += ButtonVybrat_Clicked;
            Add(ButtonVybrat);
            ButtonExportovat = new AXButtonDataField(this) {Name = "ButtonExportovat"};
            ButtonExportovat.Caption = "Exportovat do XLS";
            ButtonExportovat.Clicked += ButtonExportovat_Clicked;
            // Stays disabled until a build yields at least one row, because the export reads
            // VybranePohyby.
            ButtonExportovat.Enabled = false;
            Add(ButtonExportovat);


            MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol));
            MemoDataFieldProtokol.Caption = "Protokol";
            Add(MemoDataFieldProtokol);

            
            // Created once in Init. Later builds refill this same instance rather than replacing
            // it.
            VybranePohyby = new UpdatabelCollection<RadekORO2>();


            Tabulka = new AXViewerControl(this, "tabulka");
            Tabulka.Caption = "Pohyby lihu na daňových skladech";
            // Kept disabled until a build yields rows, which enables it together with the export
            // button.
            Tabulka.Enabled = false;
            Add(Tabulka);

            }

        private AXViewerControl Tabulka;

        void ButtonExportovat_Clicked(object sender, EventArgs e)
            {
            Exportovat();
            }

        void ButtonVybrat_Clicked(object sender, EventArgs e)
            {
            try
                {
                // Hidden again in the finally block, so the wait window also closes when the build
                // throws.
                SupervisorCore.ShowWaitWindow("Sestavuje se hlášení");


                DateTime cfg;
                // If a date field is empty, the previous DenOd or DenDo is kept, which starts out
                // as today.
                if (dateEditOdeDen.Data is DateTime)
                    {
                    cfg = (DateTime) dateEditOdeDen.Data;
                    DenOd = cfg;
                    }

                if (dateEditPoDen.Data is DateTime)
                    {
                    cfg = (DateTime) dateEditPoDen.Data;
                    DenDo = cfg;
                    }

                // Only positive OPA values are kept, while OBJ values are taken as they are and
                // may be null. Products lacking either parameter drop out in the inner joins
                // below. A product with two matching parameter rows multiplies its movements in
                // the result.
                var pohOPA = DataSpace.Query<HodnotaParametruProduktu>()
                    .Where(alk => alk.Parametr.Kod == "OPA" && alk.HodnotaCislo > 0)
                    .Select(alk => new {produkOid = alk.Produkt.Oid, hodnota = alk.HodnotaCislo}).ToList();
                var pohOBJ = DataSpace.Query<HodnotaParametruProduktu>()
                    .Where(alk => alk.Parametr.Kod == "OBJ")
                    .Select(alk => new {produkOid = alk.Produkt.Oid, hodnota = alk.HodnotaCislo}).ToList();


                // Compares only the date part of the document date, with both ends inclusive. Only
                // stock items on tax warehouses whose excise kind is alcohol or beer are kept.
                IQueryable<PohybProduktu> POHYBY = DataSpace.Query<PohybProduktu>()
                    .Where(p => p.Doklad.Datum.Date >= DenOd && p.Doklad.Datum.Date <= DenDo &&
                                p.Sklad.JeDanovySklad && p.Produkt.JeSkladovaPolozka &&
                                (p.Produkt.DruhSpotrebniDane == SpotrebniDanEnum.Spotřební_daň_alkohol ||
                                 p.Produkt.DruhSpotrebniDane == SpotrebniDanEnum.Spotřební_daň_pivo));

                // ToList runs the database query at this point, so both joins are done in memory
                // against the parameter lists loaded above. A missing KN code becomes an empty
                // string.
                var cz = POHYBY.Select(p => new
                        {
                        radekOid = p.Oid,
                        skladKod = p.Sklad.Kod,
                        skladNazev = p.Sklad.Nazev,
                        dpKod = p.DP.Kod,
                        dpNazev = p.DP.Nazev,
                        dpStrana = p.DP.Strana,
                        dpOdvodDan = p.DP.JeOdvodSpotrebniDane,
                        doklad = p.Doklad.ThisString,
                        subjektJmeno = p.Doklad.PravniSubjektJmeno,
                        subjektIco = p.Doklad.Ico,
                        subjektDic = p.Doklad.DIC,
                        datum = p.Doklad.Datum,
                        HSobj = p.Doklad.HS_Obj,
                        produktOid = p.Produkt.Oid,
                        produktKod = p.Produkt.Kod,
                        produktNazev = p.Produkt.Nazev,
                        produktVyrobce = p.Produkt.Nazev2,
                        produktKodkn = p.Produkt.KombinovanaNomenklatura.Kod ?? "",
                        produktEAN = p.Produkt.EAN,
                        mnozstvi = p.Mnozstvi,
                        Mj = p.Jednotka.Kod
                        })
                    .ToList()
                    .Join(pohOPA,
                        p => p.produktOid,
                        alk => alk.produkOid,
                        (p, alk) => new {p, alk})
                    .Join(pohOBJ,
                        a => a.p.produktOid,
                        obj => obj.produkOid,
                        (a, obj) => new
                            {
                            a.p.radekOid,
                            a.p.skladKod,
                            a.p.skladNazev,
                            a.p.dpKod,
                            a.p.dpNazev,
                            a.p.dpOdvodDan,
                            a.p.dpStrana,
                            a.p.doklad,
                            a.p.subjektJmeno,
                            a.p.subjektIco,
                            a.p.subjektDic,
                            a.p.datum,
                            a.p.HSobj,
                            a.p.produktOid,
                            a.p.produktKod,
                            a.p.produktNazev,
                            a.p.produktVyrobce,
                            a.p.produktEAN,
                            a.p.produktKodkn,
                            mnozstvi = a.p.mnozstvi,
                            objem = obj.hodnota,
                            alkohol = a.alk.hodnota,
                            a.p.Mj
                            }
                        );


                // Hands the rows of a previous build to the session's Delete before new rows are
                // added. A rebuild is only reachable after a build that found no rows, because the
                // build button is disabled otherwise.
                DataSpace.Session.Delete(VybranePohyby);
                foreach (var p in cz.ToList())
                    {
                    // A null parameter value counts as 0, which makes that row's computed quantity
                    // 0.
                    double objem = p.objem ?? 0;
                    double alkohol = p.alkohol ?? 0;
                    var o = new RadekORO2();
                    o.Datum = p.datum;
                    o.Doklad = p.doklad;
                    o.Ico = p.subjektIco ?? "";
                    o.Firma = p.subjektJmeno;
                    o.HSobj = p.HSobj;
                    o.DP = p.dpKod;
                    o.ProduktKod = p.produktKod;
                    o.ProduktNazev = p.produktNazev;
                    o.ProduktKN = p.produktKodkn;
                    o.ProduktJednotka = p.Mj;
                    o.ProduktObjem = objem;
                    o.ProduktProcent = alkohol;
                    // Multiplies quantity by the OBJ value and by the OPA value taken as a
                    // percentage. For example, 12 × 0.7 × 40 / 100 = 3.36, which is then rounded
                    // to two decimals.
                    o.Mnozstvi = p.mnozstvi * objem * alkohol / 100;
                    o.Mnozstvi = AXMath.Round(o.Mnozstvi, 2);
                    VybranePohyby.Add(o);
                    }

                Tabulka.Data = VybranePohyby;
                // With no rows, the build button stays enabled so the user can retry with other
                // dates. Otherwise the build is locked and the export and grid are enabled.
                if (VybranePohyby.Count > 0)
                    {
                    ButtonVybrat.Enabled = false;
                    ButtonExportovat.Enabled = true;
                    Tabulka.Enabled = true;
                    }
                }
            catch (Exception ex)
                {
                // The exception is shown to the user and not rethrown, so the form stays open with
                // its previous state.
                SupervisorCore.ShowException(ex);
                }
            finally
                {
                SupervisorCore.HideWaitForm();
                }
            }

        public void Exportovat()
            {
            AXSpace ms = DatovyProstor;


            

            // The ICO of the program's own company, or an empty string when there is none. Only DP
            // 80 rows use it.
            string smallName = SupervisorKlasikCore.DejFirmuProgramu(ms)?.Ico ?? "";

            DevExpress.Spreadsheet.Workbook workbook = new DevExpress.Spreadsheet.Workbook();
            DevExpress.Spreadsheet.Worksheet sheet = workbook.Worksheets[0];
            // Row 0 holds 33 header cells. Only the columns that receive quantities (7, 8, 16 and
            // 18) get a width and a two-decimal number format.
            sheet[0, 0].SetValue("radek");
            sheet.Columns[0].WidthInCharacters = 6;
            sheet[0, 1].SetValue("polozkanazev");
            sheet.Columns[1].WidthInCharacters = 40;
            sheet[0, 2].SetValue("kodkn");
            sheet.Columns[2].WidthInCharacters = 10;
            sheet[0, 3].SetValue("polozka");
            sheet.Columns[3].WidthInCharacters = 10;
            sheet[0, 4].SetValue("datum1");
            sheet.Columns[4].WidthInCharacters = 12;
            sheet[0, 5].SetValue("datum2");
            sheet.Columns[5].WidthInCharacters = 12;
            sheet[0, 6].SetValue("doklad");
            sheet.Columns[6].WidthInCharacters = 15;
            sheet[0, 7].SetValue("vyrobeno");
            sheet.Columns[7].WidthInPixels = 100;
            sheet.Columns[7].NumberFormat = "0.00";
            sheet[0, 8].SetValue("nakoupeno");
            sheet.Columns[8].WidthInPixels = 100;
            sheet.Columns[8].NumberFormat = "0.00";
            sheet[0, 9].SetValue("s10");
            sheet[0, 10].SetValue("s11");
            sheet[0, 11].SetValue("s12");
            sheet[0, 12].SetValue("s13");
            sheet[0, 13].SetValue("s14");
            sheet[0, 14].SetValue("s15");
            sheet[0, 15].SetValue("s16");
            sheet[0, 16].SetValue("prodáno");
            sheet.Columns[16].WidthInPixels = 100;
            sheet.Columns[16].NumberFormat = "0.00";
            sheet[0, 17].SetValue("s18");
            sheet[0, 18].SetValue("do výroby");
            sheet.Columns[18].WidthInPixels = 100;
            sheet.Columns[18].NumberFormat = "0.00";
            sheet[0, 19].SetValue("s20");
            sheet[0, 20].SetValue("s21");
            sheet[0, 21].SetValue("s22");
            sheet[0, 22].SetValue("s23");
            sheet[0, 23].SetValue("s24");
            sheet[0, 24].SetValue("s25");
            sheet[0, 25].SetValue("s26");
            sheet[0, 26].SetValue("s27");
            sheet[0, 27].SetValue("s28");
            sheet[0, 28].SetValue("s29");
            sheet[0, 29].SetValue("s30");
            sheet[0, 30].SetValue("s31");
            sheet[0, 31].SetValue("s32");
            sheet[0, 32].SetValue("s33");

            // Counts exported rows. It serves both as the sheet row index (the header occupies row
            // 0) and as the running number written to column 0.
            int i = 0;
            // Rows whose DP is null or not in this list are left out of the export. The rest are
            // ordered by date and then by document.
            string[] pripDP = new string[] {"10", "20", "50", "60", "80"};
            foreach (RadekORO2 o in VybranePohyby.Where(x => x.DP != null && pripDP.Contains(x.DP)).OrderBy(x => x.Datum)
                .ThenBy(x => x.Doklad))
                {
                i++;
                sheet[i, 0].SetValue(i);
                sheet[i, 1].SetValue(o.ProduktNazev);
                sheet[i, 2].SetValue(o.ProduktKN);
                sheet[i, 3].SetValue(o.ProduktKod);
                // The same movement date goes into both date columns.
                sheet[i, 4].SetValue(o.Datum);
                sheet[i, 5].SetValue(o.Datum);
                sheet[i, 6].SetValue(o.Doklad);
                // The DP code decides which column gets the quantity. Code 10 fills column 8 plus
                // the supplier ICO in column 10, and code 20 fills column 7. Codes 50 and 80 fill
                // column 16 with values in columns 17 and 25, and code 60 fills column 18.
                if (o.DP == "10")
                    {
                    sheet[i, 8].SetValue(o.Mnozstvi); // nakoupeno
                    sheet[i, 10].SetValue(o.Ico); // ICO dodavatele
                    }
                else if (o.DP == "20")
                    { // vyroba
                    sheet[i, 7].SetValue(o.Mnozstvi); // vyrobeno
                    }
                else if (o.DP == "50")
                    {
                    // odeslani
                    sheet[i, 16].SetValue(o.Mnozstvi); // presun do OB
                    sheet[i, 17].SetValue(o.HSobj); // cislo OB
                    sheet[i, 25].SetValue(o.Ico); // ICO prijemce
                    
                    }
                else if (o.DP == "60")
                    {
                    // do vyroby
                       sheet[i, 18].SetValue(o.Mnozstvi); // do výroby
                    }
                else if (o.DP == "80")
                    {
                      // vnitropodnikovy
                    sheet[i, 16].SetValue(o.Mnozstvi); // presun do OB
                    // For in-house transfers, the company's own ICO fills both the column holding
                    // HSobj for code 50 and the recipient ICO column.
                    sheet[i, 17].SetValue(smallName); // cislo OB
                    sheet[i, 25].SetValue(smallName); // ICO prijemce

                    }

                }

            // Month and day are written without leading zeros, and the name takes the dates of the
            // last build.
            string jmena = "MesHlLih" + DenOd.ToString("yyyyMd") + "_" + DenDo.ToString("yyyyMd") + ".xls";
            string jmenoSouboru = "";
            using(Session s = SupervisorCore.GetSession())
                {
                // A CestaKSouboru record with code ORO2, read in a separate session, remembers the
                // last chosen folder and supplies the dialog's initial directory.
                CestaKSouboru cfg = s.Query<CestaKSouboru>().Where(x => x.Kod == "ORO2").FirstOrDefault();


                using (System.Windows.Forms.SaveFileDialog savefiledialog1 = new System.Windows.Forms.SaveFileDialog())
                    {
                    savefiledialog1.InitialDirectory = cfg?.Cesta;
                    savefiledialog1.FileName = jmena;
                    savefiledialog1.AddExtension = true;
                    savefiledialog1.DefaultExt = "XML";
                    if (savefiledialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                        // Only after OK is the record created if missing, updated with the chosen
                        // folder and saved. On cancel, jmenoSouboru stays empty.
                        if (cfg == null)
                            {
                            cfg = new CestaKSouboru(s);
                            cfg.Kod = "ORO2";
                            }
                        jmenoSouboru = savefiledialog1.FileName;
                        cfg.Cesta = System.IO.Path.GetDirectoryName(savefiledialog1.FileName);
                        cfg.Save();
                        }
                    }
                }
            // Closes the wait form before either message below is shown.
            SupervisorCore.HideWaitForm();
            // If the dialog was cancelled, a message is shown and nothing is written.
            if (string.IsNullOrWhiteSpace(jmenoSouboru))
                {
                SupervisorCore.ShowDialogMessage("Nezadáno jméno souboru");
                return;
                }
            // Saves the workbook in the legacy Xls format to the path picked in the dialog.
            workbook.SaveDocument(jmenoSouboru, DevExpress.Spreadsheet.DocumentFormat.Xls);
            SupervisorCore.ShowDialogMessage($"Vyexportováno do souboru {jmenoSouboru}");
            }
        }
    }
