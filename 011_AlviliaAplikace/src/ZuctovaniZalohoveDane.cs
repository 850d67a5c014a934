/*
 * Registers a task whose form loads per-year employee records (ZamestnanecRok) into a grid with
 * two dependent detail grids, recalculates the annual tax settlement for the employees that
 * require it, and lets the user save, print reports and start a payroll document. Once the form's
 * sync object is set, it asks for a year and loads it through nacti, which replaces colZameRok and
 * rebinds DataSource. Printing reads either colZameRok or the grid selection through DejData, and
 * tiskJenVybrane is chosen by the clicked report. Several handlers save through DatovyProstor, and
 * QueryClose offers to save once nacti has loaded data.
 */
namespace Alvilia.Aplikace
{
    using Torravio.Framework;
    using Torravio.Framework.Application;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using Alvilia.Aplikace.Forms;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Task whose form is a new ZuctovaniZalohoveDaneForm each time GetFormInternal is called.
    /// </summary>
    public class ZuctovaniZalohoveDane : Uloha
    {
        public ZuctovaniZalohoveDane()
        {
            Caption = "Zúčtování zálohové daně";
        }

        protected override object GetFormInternal()
        {
            return new ZuctovaniZalohoveDaneForm();
        }
    }

    public class ZuctovaniZalohoveDaneForm : FormSestavaTyp2<ZamestnanecRok>

    {
        private AXSpinControl spinRok;
        private AXButtonDataField ButtonNacist;
        private AXButtonDataField ButtonUlozit;
        private AXViewerControl TabulkaZamestnanci;
        private AXViewerControl TabulkaCiziPrijmy;
        private AXViewerControl TabulkaSlevyNaDani;
        /// <summary>
        /// Current employee-year collection; Init creates an initial one and each load replaces it
        /// rather than refilling it, so DataSource.Data must be reassigned after every replacement.
        /// </summary>
        private XPCollection<ZamestnanecRok> colZameRok;
        /// <summary>
        /// Set only by nacti after its query and binding succeed; QueryClose uses it to decide
        /// whether to ask about saving, and the Načíst button never sets it.
        /// </summary>
        public bool nacteno;
        /// <summary>
        /// True means only selected grid rows are printed; the print handler sets it per report,
        /// and it starts as true.
        /// </summary>
        private bool tiskJenVybrane = true;

        public ZuctovaniZalohoveDaneForm(AXFormTask task = null) : base(task)
        {
        }

        public override bool? DecideIsDialog()
        {
            return false;
        }

        public AXMenuButton KalendarMenuButton { get; private set; }

        public AXMenuButton NactiMenuButton { get; private set; }

        public AXMenuButton UlozitMenuButton { get; private set; }

        public AXMenuButton TiskMenuButton { get; private set; }

        /// <summary>
        /// Holds colZameRok for the employee grid, and its FocusedData feeds both detail grids.
        /// </summary>
        private AXClassInfoDataSource DataSource { get; set; }

        /// <summary>
        /// Builds one Karta menu holding an Editace submenu with year selection, save, one print
        /// button per report from DejSestavy, and then the RZD payroll-document button. Each print
        /// button carries its report in Tag, which the click handler reads back.
        /// </summary>
        public override void GenerujMenu()
        {
            var mnuList = new AXMenu(this, "Seznam") { Caption = "Karta" };
            ToolBar.Items.Add(mnuList);

            var showCard = new AXMenu(this, "Seznam") { Caption = "Editace", AllowMinimize = false };

            KalendarMenuButton = new AXMenuButton(this, null) { ImageName = "Calendar", Caption = "Načíst pro rok", Enabled = true, BeginGroup = true, ImageVisibility = AXControl.AXImageVisibilityEnum.Any };
            KalendarMenuButton.Clicked += KalendarMenuButton_Clicked;
            showCard.Items.Add(KalendarMenuButton);

            UlozitMenuButton = new AXMenuButton(this, null) { ImageName = "Save", Caption = "Uložit", Enabled = true, BeginGroup = true, ImageVisibility = AXControl.AXImageVisibilityEnum.Any };
            UlozitMenuButton.Clicked += UlozitMenuButton_Clicked;
            showCard.Items.Add(UlozitMenuButton);

            // Only the first print button starts a new group, so the reports appear as one
            // separated block.
            var first = true;
            foreach (Serializace sestava in DejSestavy())
            {
                // TiskMenuButton is reassigned on each pass, so after the loop it refers only to
                // the last report's button.
                TiskMenuButton = new AXMenuButton(this, null) { ImageName = "PrintDialog", Caption = sestava.Popisek, BeginGroup = first, ImageVisibility = AXControl.AXImageVisibilityEnum.Any };
                TiskMenuButton.Enabled = false;
                TiskMenuButton.Tag = sestava;
                TiskMenuButton.Clicked += newAXPrintMenuButton_Click;
                TiskMenuButton.Enabled = true;
                showCard.Items.Add(TiskMenuButton);

                first = false;
            }

            mnuList.Items.Add(showCard);

            var mzdovyDokladMenuButton = new AXMenuButton(this, null) { ImageName = "Categories", Caption = "Vytvořit mzdový doklad RZD", Enabled = true, BeginGroup = true, ImageVisibility = AXControl.AXImageVisibilityEnum.Any };
            mzdovyDokladMenuButton.Clicked += ButtonMzdovyDoklad_Clicked;
            showCard.Items.Add(mzdovyDokladMenuButton);


        }

        /// <summary>
        /// Refuses to print before any rows exist, stores the clicked report in SestavyCombo, picks
        /// selection-only or all-rows printing from the report name, then builds Data from DejData
        /// and shows the preview.
        /// </summary>
        private void newAXPrintMenuButton_Click(object sender, EventArgs e)
        {
            if (colZameRok.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou načtená data", "");
                return;
            }
            var menuItem = sender as AXMenuItem;
            if (menuItem != null)
            {
                var sestava = menuItem.Tag as Serializace;
                if (sestava != null)
                {
                    SestavyCombo.Data = sestava;

                    // Example: a button tagged with a report named RZD#1 sets tiskJenVybrane to
                    // true, so only selected employees print; any other report name prints every
                    // employee that needs the settlement.
                    if (sestava.Nazev == "RZD#1") // RZD
                    {
                        tiskJenVybrane = true;
                    }
                    else
                    {
                        tiskJenVybrane = false;
                    }
                }
            }
            // If sender is not a menu item carrying a report, tiskJenVybrane keeps its previous
            // value and the combo is left unchanged.
            Data = DejData();
            UkazNahled();
        }

        public override bool RozhodniOTiskuBezVyberu()
        {
            return false;
        }

        /// <summary>
        /// Both branches keep only records with PozadujeRocniZuctovani set. Example: with three
        /// rows selected and one of them not requiring settlement, selection mode returns two;
        /// all-rows mode ignores the selection.
        /// </summary>
        public override IList DejData()
        {
            // Pro RZD tiskneme jen ty, co jsou označeny checkboxem
            if (tiskJenVybrane)
            {
                var rzdZamestnanci = new List<ZamestnanecRok>();

                // Projdeme vybrané řádky v gridu pro zaměstnance
                foreach (IAXDataDescription obj in TabulkaZamestnanci.SelectedDataObjects)
                {
                    // Selected objects that are not ZamestnanecRok are skipped by the pattern
                    // match.
                    if (obj is ZamestnanecRok zamestnanecRok && zamestnanecRok.PozadujeRocniZuctovani)
                    {
                        rzdZamestnanci.Add(zamestnanecRok);
                    }
                }

                return rzdZamestnanci;
            }

            // Pro ostatní sestavy tiskneme všechny
            return colZameRok.Where(x => x.PozadujeRocniZuctovani).ToList();
        }

        protected override void OnSyncObjectSet()
        {
            base.OnSyncObjectSet();
            // BeginInvoke queues the year prompt on the UI thread, so it runs after this method
            // has returned instead of inside it.
            SynchronizingObject.BeginInvoke((Delegate)(new Action(async () =>
            {
                await System.Threading.Tasks.Task.Delay(100); // počkáme 100ms, aby GUI se stačilo vykreslit
                KalendarMenuButton_Clicked(this, new EventArgs());
            })), null);
        }

        /// <summary>
        /// Asks for a year, defaulting to the current year minus one; a null result or a value of 0
        /// or below loads nothing, and a valid year is loaded later on the UI thread.
        /// </summary>
        private void KalendarMenuButton_Clicked(object sender, EventArgs e)
        {
            int? inputRok = DevExpress.XtraEditors.XtraInputBox.Show<int>("Zadejte rok", "Zúčtování pro rok", DateTime.Today.Year - 1);
            if (inputRok.HasValue && inputRok.Value > 0)
            {
                SynchronizingObject.BeginInvoke((Delegate)(new Action(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(500); // počkáme 500ms, aby GUI se stačilo vykreslit
                    // January 1 of the chosen year also serves as the cutoff for DatumUkonceni in
                    // nacti.
                    nacti(new DateTime(inputRok.Value, 1, 1));        // díky tomu se načtou správně tabulky
                })), null);
            }
        }
        /// <summary>
        /// Saves all pending changes in DatovyProstor; on success it confirms and closes with
        /// Close(false, false), and on failure it shows the stored exception and leaves the form
        /// open.
        /// </summary>
        private void UlozitMenuButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Ukládjí se změny");

                if (!DatovyProstor.Save(true))
                    SupervisorCore.ShowException(DatovyProstor.Exception);
                else
                {
                    SupervisorCore.ShowDialogMessage("Změny v RZD uloženy", "");
                    Close(false, false);
                }
            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        public override bool? GuessReadOnly()
        {
            return null;
        }

        /// <summary>
        /// Loads the records for date.Year whose employee has no end date or ended on or after
        /// date, rebinds the grids, limits the discount lookup to that year and marks the form
        /// loaded. It then recalculates the settlement for each record that needs it. Exceptions
        /// are shown rather than thrown, and the finally block hides the wait form.
        /// </summary>
        private void nacti(DateTime date)
        {
            SupervisorCore.ShowWaitWindow("Načítají se data ...");
            try
            {
                var rok = date.Year;
                SupervisorCore.ShowWaitWindow("Načítají se roční karty zaměstnance");

              
                // Example: for January 1 of year Y, an employee with an end date later in Y is
                // included, one whose end date falls in Y-1 is excluded, and one with no end date
                // is always included.
                CriteriaOperator criteria =
                            new BinaryOperator("Rok", rok, BinaryOperatorType.Equal)
                            & new GroupOperator(
                                GroupOperatorType.Or,
                                new NullOperator("Zamestnanec.DatumUkonceni"),
                                new BinaryOperator("Zamestnanec.DatumUkonceni", date, BinaryOperatorType.GreaterOrEqual)
                            );

                // The new collection replaces the old one, so it is reassigned to DataSource.Data
                // and the detail grids follow through FocusedData.
                colZameRok = new XPCollection<ZamestnanecRok>(DatovyProstor, criteria);

                DataSource.Data = colZameRok;
                TabulkaZamestnanci.Enabled = true;
                TabulkaCiziPrijmy.Enabled = true;
                TabulkaSlevyNaDani.Enabled = true;

                TabulkaZamestnanci.CaptionBase = $"RZD zaměstnanců pro rok {rok}";
                TabulkaZamestnanci.Update();

                ButtonUlozit.Enabled = true;

                TabulkaZamestnanci.FocusedView.ShowAutoFilterRow = true;

                // Tohle je potřebné, aby lookupy pro první položku v poli "Druh slevy",
                // které je součástí více položek, filtrovalo vždy pouze pro daný rok.
                if (TabulkaSlevyNaDani.FocusedView.Columns.FirstOrDefault(x => x.FieldName == "DruhSlevy") is AXLookupColumn lookupColumn)
                {
                    lookupColumn.LookupClassinfo = DataSpace.Session.GetClassInfo<SlevaNaDani>();
                    lookupColumn.Criteria = new BinaryOperator("Rok", rok, BinaryOperatorType.Equal);
                }

                // The wait form is hidden here, shown again with new text for the recalculation,
                // and hidden once more in finally.
                SupervisorCore.HideWaitForm();
                // Set before the recalculation, so a failure there still leaves the form in loaded
                // state for QueryClose.
                nacteno = true;

                // Only records with PozadujeRocniZuctovani set are recalculated; the rest are
                // shown as loaded.
                var zuctovany = colZameRok.Where(x => x.PozadujeRocniZuctovani).ToList();

                if (zuctovany.Any())
                {
                    SupervisorCore.ShowWaitWindow("Počítám roční zúčtování daně");
                    foreach (var zamRok in zuctovany)
                    {
                        BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(zamRok);
                        BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(zamRok); // přepočet daně po načtení podkladů
                    }
                }
            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        public override List<string> DejVarianty()
        {
            return new List<string> { "RZD" };
        }

        /// <summary>
        /// Creates the data source first, because the employee grid binds to it and both detail
        /// grids bind to its FocusedData. The grids and the save button stay disabled until a load
        /// enables them.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            DataSource = new AXClassInfoDataSource(this);
            DataSource.ClassInfo = DataSpace.Session.GetClassInfo<ZamestnanecRok>();
            DataSource.Name = "ZamestnanecRokDS";
            Add(DataSource);

            spinRok = new AXSpinControl(this, "spinRok");
            spinRok.Caption = "Rok";
            spinRok.Mask = "f0";
            spinRok.AlwaysEditable = true;
            // Default year for the Načíst button only; the menu prompt computes its own default.
            spinRok.Data = 2023;
            Add(spinRok);

            ButtonNacist = new AXButtonDataField(this);
            ButtonNacist.Name = "ButtonNacist";
            ButtonNacist.Caption = "Načíst";
            ButtonNacist.Clicked += ButtonNacist_Clicked;
            Add(ButtonNacist);

            ButtonUlozit = new AXButtonDataField(this);
            ButtonUlozit.Name = "ButtonUlozit";
            ButtonUlozit.Caption = "Uložit";
            ButtonUlozit.Clicked += ButtonUlozit_Clicked;
            ButtonUlozit.Enabled = false;
            Add(ButtonUlozit);

            colZameRok = new XPCollection<ZamestnanecRok>(DatovyProstor, false);

            DataSource.Data = colZameRok;

            TabulkaZamestnanci = new AXViewerControl(this, "TabulkaZamestnanci");
            TabulkaZamestnanci.Enabled = false;
            TabulkaZamestnanci.DataSource = DataSource;
            TabulkaZamestnanci.Caption = "RZD zaměstnanců";
            Add(TabulkaZamestnanci);

            TabulkaCiziPrijmy = new AXViewerControl(this, "TabulkaCiziPrijmy");
            // Bound to the focused employee's JinePrijmy and SlevyNaDani, so the detail grids
            // change with the focused row.
            TabulkaCiziPrijmy.DataSource = DataSource.FocusedData;
            TabulkaCiziPrijmy.FieldName = "JinePrijmy";
            TabulkaCiziPrijmy.Enabled = false;
            Add(TabulkaCiziPrijmy);

            TabulkaSlevyNaDani = new AXViewerControl(this, "TabulkaSlevyNaDani");
            TabulkaSlevyNaDani.DataSource = DataSource.FocusedData;
            TabulkaSlevyNaDani.FieldName = "SlevyNaDani";
            TabulkaSlevyNaDani.Enabled = false;
            Add(TabulkaSlevyNaDani);

            ReadOnly = false;
        }

        public override void AfterRun()
        {
            base.AfterRun();

            TabulkaZamestnanci.Grid.DoAfterMoveCell = doavtermovecell;
            // Caption without a year; nacti adds the year after each menu load.
            TabulkaZamestnanci.CaptionBase = "RZD zaměstnanců";
            TabulkaZamestnanci.FocusedView.ShowAutoFilterRow = true;
        }

        /// <summary>
        /// Once nacti has loaded data, asks Yes/No/Cancel: Cancel keeps the form open, Yes saves
        /// and closes, and No closes without saving. A failed save logs and rethrows the stored
        /// exception, so it reaches the caller instead of a message. Before any load through nacti,
        /// the base class decides.
        /// </summary>
        public override bool QueryClose()
        {   if (nacteno)
            {
                var result = SupervisorCore.ShowDialogMessage("Jste v režimu editace, přejete si uložit změny?", "", SupervisorCore.AXDialogButtons.YesNoCancel);
                if (result == SupervisorCore.AXDialogResultEnum.Cancel)
                    return false;
                if (result == SupervisorCore.AXDialogResultEnum.Yes)
                {
                    SupervisorCore.ShowWaitWindow("Ukládjí se změny");

                    if (!DatovyProstor.Save(true))
                    {
                        SupervisorCore.LogException(DatovyProstor.Exception, LogSeverityEnum.Error);
                        throw DatovyProstor.Exception;
                    }
                    SupervisorCore.HideWaitForm();
                    SupervisorCore.ShowDialogMessage("Změny v RZD uloženy", "");
                }

                return true;
            }
            return base.QueryClose();
        }

        private void doavtermovecell(object row, object hodnota, string fieldName)
        {
        }

        /// <summary>
        /// Same save as the Uložit menu item, but a failure is logged, rethrown and then shown by
        /// the catch, and success closes with Close(true, false).
        /// </summary>
        private void ButtonUlozit_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Ukládjí se změny");
                if (!DatovyProstor.Save(true))
                {
                    SupervisorCore.LogException(DatovyProstor.Exception, LogSeverityEnum.Error);
                    throw DatovyProstor.Exception;
                }
                else
                {
                    Close(true, false);
                }

            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Unlike nacti, it does not set nacteno, update the grid caption or recalculate the
        /// settlement.
        /// </summary>
        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            try
            {
                // This handler loads the year set in the Rok control and only employees without an
                // end date, unlike the year chosen through the menu.
                var rok = Convert.ToInt32(spinRok.Data);
                SupervisorCore.ShowWaitWindow("Načítají se roční karty zaměstnance");
                CriteriaOperator criteria = new BinaryOperator("Rok", rok, BinaryOperatorType.Equal);
                // Example: for year Y, an employee who left during Y is excluded here but included
                // by nacti.
                criteria &= new NullOperator("Zamestnanec.DatumUkonceni");
                colZameRok = new XPCollection<ZamestnanecRok>(DatovyProstor, criteria);

                DataSource.Data = colZameRok;
                TabulkaZamestnanci.Enabled = true;
                TabulkaCiziPrijmy.Enabled = true;
                TabulkaSlevyNaDani.Enabled = true;
                ButtonUlozit.Enabled = true;

                // Tohle je potřebné, aby lookupy pro první položku v poli "Druh slevy",
                // které je součástí více položek, filtrovalo vždy pouze pro daný rok.
                if (TabulkaSlevyNaDani.FocusedView.Columns.FirstOrDefault(x => x.FieldName == "DruhSlevy") is AXLookupColumn lookupColumn)
                {
                    lookupColumn.LookupClassinfo = DataSpace.Session.GetClassInfo<SlevaNaDani>();
                    lookupColumn.Criteria = new BinaryOperator("Rok", rok, BinaryOperatorType.Equal);
                }
            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Saves the loaded changes first, then reads the payroll closing record and stops if there
        /// is none or its month is closed. It finds the MzdovyDoklad series with the configured
        /// code (default M1) in the accounting year starting in that year, and opens a new payroll
        /// document flagged to load RZD data.
        /// </summary>
        private void ButtonMzdovyDoklad_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The save runs only when rows exist; with an empty collection it is skipped.
                if (colZameRok.Count > 0)
                {
                    SupervisorCore.ShowWaitWindow("Ukládjí se změny");
                    if (!DatovyProstor.Save(true))
                    {
                        SupervisorCore.LogException(DatovyProstor.Exception, LogSeverityEnum.Error);
                        throw DatovyProstor.Exception;
                    }
                    else
                    {
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage("Změny v RZD uloženy", "");
                    }

                }


                // Only the first record returned is used, and no sort is applied.
                var uzaverkaMezd = DatovyProstor.Session.Query<UzaverkaMezd>().FirstOrDefault();
                if (uzaverkaMezd == null)
                {
                    SupervisorCore.ShowDialogMessage("Nezjištěn aktuální rok", "");
                    return;
                }

                var rok =  uzaverkaMezd.Rok;
                var mesic = uzaverkaMezd.Mesic;
                if (uzaverkaMezd.Uzavreno)
                {
                    SupervisorCore.ShowDialogMessage($"Aktuální měsíc zpracování mezd {mesic}/{rok}{Environment.NewLine}je uzavřen pro zápis mzdových dokladů", "");
                    return;
                }


                var kodRady = SupervisorKlasikCore.Nastaveni.KodRadyZakladniDoklad;
                if (string.IsNullOrWhiteSpace(kodRady))
                    kodRady = "M1";

                RadaDokladu radaDokladu = null;
                DataInfo datainfoMD = SupervisorKlasikCore.DejDataInfo(typeof(MzdovyDoklad), DataSpace.Session);

                // The accounting year is matched by the calendar year of its DatumOd; if none
                // matches, rokOid is null.
                var rokOid = DataSpace.Session.Query<UcetniRok>().Where(x => x.DatumOd.Year == rok).FirstOrDefault()?.Oid;
                radaDokladu = DataSpace.Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoMD && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

                if (radaDokladu != null)
                {
                    // If the detail form is not a FormMzdovyDoklad, nothing opens and no message
                    // is shown.
                    var form = ChovaniAplikace.DejFormDetailu(this, typeof(MzdovyDoklad)) as FormMzdovyDoklad;
                    if (form != null)
                    {
                        // The flag is set before Poridit creates the document from the series.
                        form.nacistRZD = true;
                        form.Poridit(radaDokladu, 0, null);
                        form.Show();
                    }

                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Nenalezena řada dokladů", "");
                    return;
                }
            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Window caption, separate from the task caption set in ZuctovaniZalohoveDane.
        /// </summary>
        public override string GetCaption()
        {
            return "Roční zúčtování zálohové daně";
        }
    }
}
