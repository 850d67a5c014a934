/*
 * Lets the user choose a variant, a saved report layout and filter criteria, loads data through
 * the overridable DejData, and then prints, previews or exports it. The variant drives which
 * layouts (Serializace) are offered: changing ZvolenaVarianta rebuilds the layout combo through
 * NastavPripustneSestavy. Each print and export path first calls RozhodniOTiskuBezVyberu, which
 * may ask the user and then trigger VybratData. VybratData stores Data together with the variant
 * and criteria it used, so later calls can detect a changed context. DejReport then builds an
 * AXReport from the chosen layout, Data and a description object. OnRunning reads the task
 * parameters (preview-only flag, e-mail fields, default layout) before the layout list is first
 * built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Forms
{
     
    /// <summary>
    /// Formulář zprostředkující vzhled pro sestavy a jejich tisk. Pro sestavu je nutné definovat metodu, která z databáze vrátí datovou kolekci.
    /// </summary>
    public class FormSestava : FormKlasik 
    { 
        /// <summary>
        /// Class name passed to every Serializace query and lookup here. It is static, so assigning
        /// it changes the layouts found by all instances.
        /// </summary>
        public static string tridaReportu = "tisk";
        /// <summary>
        /// Backing field for Podminky, created on first access.
        /// </summary>
        protected KontejnerNaPodminky podminky;
        public AXReport Report;

        /// <summary>
        /// Hides the delete and OK buttons. The form's actions come from the select, print, preview
        /// and export buttons added in Init.
        /// </summary>
        public FormSestava(AXFormTask task = null)
            :base(task)
        {
            this.ShowDeleteButton = false;
            this.ShowOKButton = false;
        }

        /// <summary>
        /// Created lazily and bound to this form, so DejCriteria and DejPopisCriteria can use it
        /// without a null check.
        /// </summary>
        public KontejnerNaPodminky Podminky
        {
            get
            {
                if (podminky == null)
                    podminky = new KontejnerNaPodminky(this);
                return podminky;
            }
        }

        /// <summary>
        /// Pokud je true, po zobrazení náhledu se nevyvolá Task.Close, tzn. sestava bude vždy setrvávat v pracovní ploše aplikace.
        /// </summary>
        [AXSerializable]
        public bool StayOpenAfterPreview { get; set; }

        /// <summary>
        /// Adds an always-editable date field named jmeno, which DejDatum later finds by that name.
        /// A null default leaves the field empty.
        /// </summary>
        public AXDateTimeDataField PridejDatum(string jmeno, string popisek, DateTime? vychoziHodnota = null)
        {
            AXDateTimeDataField editace = new AXDateTimeDataField(this, jmeno);
            editace.Caption = popisek;
            editace.AlwaysEditable = true;
            editace.Data = vychoziHodnota;
            this.Add(editace);
            return editace;
        }

        /// <summary>
        /// Returns the value of the first date field whose name matches. It returns null both when
        /// no such field exists and when its value is not a DateTime, so a caller cannot tell the
        /// two cases apart.
        /// </summary>
        public DateTime? DejDatum(string jmeno)
        {
            foreach (var item in this.Components)
            {
                if (item is AXDateTimeDataField)
                {
                    AXDateTimeDataField editace = (AXDateTimeDataField)item;
                    if (editace.Name == jmeno)
                    {
                        if (editace.Data is DateTime)
                            return (DateTime)editace.Data;
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Preselects index 0, so the first of hodnoty is the default. With no values the index
        /// equals the item count, and DejRadio returns null.
        /// </summary>
        public AXRadioEdit PridejRadio(string jmeno, string popisek, params string[] hodnoty)
        {
            AXRadioEdit editace = new AXRadioEdit(this, jmeno);
            editace.Caption = popisek;
            editace.AlwaysEditable = true;
            editace.Items.AddRange(hodnoty.ToList());
            editace.SelectedIndex = 0;
            this.Add(editace);
            return editace;
        }

        /// <summary>
        /// Returns the selected item only when an index is set, lies inside Items and points at a
        /// string. Example: items "A" and "B" with SelectedIndex 1 give "B"; index 2 gives null.
        /// </summary>
        public string DejRadio(string jmeno)
        {
            foreach (var item in this.Components)
            {
                if (item is AXRadioEdit)
                {
                    AXRadioEdit editace = (AXRadioEdit)item;
                    if (editace.Name == jmeno)
                    {
                        if (editace.SelectedIndex != null && editace.SelectedIndex < editace.Items.Count && editace.Items[editace.SelectedIndex.Value] is string)
                            return (string)editace.Items[editace.SelectedIndex.Value];
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The form is always opened as a dialog.
        /// </summary>
        public override bool? DecideIsDialog()
        {
            return true;
        }

        protected override void OnInteractionChanged(AXInteraction interaction)
        {
            base.OnInteractionChanged(interaction);
            // When the form is opened for a document action, the caption becomes a document-print
            // caption.
            if (interaction is AkceDokladu)
            {
                this.CaptionBase = "Tisk dokladu";
            }
        }

        /// <summary>
        /// Vrátí názvy variant této sestavy. Každá varianta je brána jako samostatná sestava s vlastní serializací stylu tisku.
        /// </summary>
        public virtual List<string> DejVarianty()
        {
            // The base returns no variants. Init then leaves the variant combo empty and
            // ZvolenaVarianta null, so DejSestavy offers layouts without filtering by variant
            // prefix.
            return new List<string>();
        }
        /// <summary>
        /// Backing field. Init assigns it directly so that PriZmeneVarianty does not run before
        /// OnRunning.
        /// </summary>
        string _ZvolenaVarianta;
        /// <summary>
        /// Variant in effect at the last VybratData. ZmenilSeContextVyberuDat compares it with the
        /// current one.
        /// </summary>
        string PosledniVariantaVyberu;
        /// <summary>
        /// Tisknout sets it to true when it closes a shown form that has no task.
        /// </summary>
        public bool Sdotazem; //kvuli kompatibilite se zpetnou verzi
        /// <summary>
        /// Varianta této sestavy je uživatelem vybraná naposledy v sestavě dostupných variant, tj. v comb boxu Varianty. Nastává to po nastavení hodnoty do tohoto comb boxu, i po nastavení hodnoty této property v kódu.
        /// Vybraná varianta uzpůsobuje podklady. Tato hodnota se ukládá a jak přijde požadavek na tisk sestavy, bere se sestava s touto variantou.
        /// </summary>
        [AXBindable("Zvolená varianta")]
        public string ZvolenaVarianta
        {
            get { return _ZvolenaVarianta; }
            set
            {
                // The early return stops a loop. The combo's DataChanged handler assigns this
                // property, and PriZmeneVarianty writes the same value back to the combo, so the
                // second pass finds it unchanged and stops.
                if (_ZvolenaVarianta == value) return;
                _ZvolenaVarianta = value;
                // Rebuilds the layout list for the new variant and keeps the combo in sync when
                // the value was set in code.
                PriZmeneVarianty();
            }
        }

        /// <summary>
        /// Vrátí předponu názvu serializací patřících k dané variantě. Serializace varianty mají název začínající touto předponou a znakem '#'.
        /// </summary>
        public virtual string DejNazevReportuvarianty(string varianta)
        {
            // The base uses the variant name itself as the prefix. Variant "A" therefore matches
            // layouts named "A#...".
            return varianta;
        }

        protected virtual void PriZmeneVarianty()
        {
            // The layout list is rebuilt first, so the layout combo shows the new variant's
            // layouts before the variant combo is updated.
            NastavPripustneSestavy();
            ComboVarianty.Data = ZvolenaVarianta;
            TlacitkoVybratEnabled = true;
        }

        bool TlacitkoVybratEnabled { set { TlacitkoVybrat.Enabled = true; } }
        
        protected override Serializace DejSerializaci(string nazev, string varianta)
        {
            // Without an interaction and its creator, the base lookup runs with the given
            // arguments. Otherwise nazev and varianta are not used: the "dialog" serialization for
            // the creator form's type is returned, falling back to the one stored without a type.
            if (Interaction == null || Interaction.Creator == null) return base.DejSerializaci(nazev, varianta);
            Serializace dejSerializaci = base.DejSerializaci("dialog", Interaction.Creator.Form.SerializationType);
            if (dejSerializaci == null)
                dejSerializaci = base.DejSerializaci("dialog", null);
            return dejSerializaci;
        }

        #region GUI

        protected override void Init()
        {
            base.Init();
            ReadOnly = false;
            
            // Filter control. Its DejFiltrDat result is part of both DejCriteria and
            // DejPopisCriteria.
            CriteriaControl = new FiltrControl(this, "CriteriaControl");
            CriteriaControl.Visible = true;
            CriteriaControl.Caption = "Filtr";

            MainPane.Controls.Add(CriteriaControl);

            //controls IDVyberSestavy - combobox pro výběr sestav
            this.SestavyCombo = new AXComboEdit(this, "VyberSestavyControl");
            this.SestavyCombo.Visible = true;
            this.SestavyCombo.Caption = SupervisorCore.Translate("Výběr sestavy");

            TlacitkoVybrat = new AXButtonDataField(this, "TlacitkoVybrat");
            TlacitkoVybrat.Visible = true;
            TlacitkoVybrat.Caption = "Vybrat";
            TlacitkoVybrat.Clicked += _TlacitkoVybrat_Clicked;

            TlacitkoVybrat = new AXButtonDataField(this, "TlacitkoVybrat");
            TlacitkoVybrat.Visible = true;
            TlacitkoVybrat.Caption = "Vybrat";
            TlacitkoVybrat.Clicked += _TlacitkoVybrat_Clicked;

            PopisPoctu = new AXLabelControl(this, "PopisPoctu");
            PopisPoctu.Visible = true;
            PopisPoctu.Caption = " ";
            // The count of the selected records is written to its Data ("N vět").
            PopisPoctu.LabelType = AXLabelControl.LabelTypeEnum.DataToString;


            TlacitkoExport = new AXButtonDataField(this, "TlacitkoExport");
            TlacitkoExport.Visible = true;
            TlacitkoExport.Caption = "Export";
            TlacitkoExport.Enabled = true;
            // This button has no Clicked handler; its actions come from the drop-down menu.
            TlacitkoExport.DropDownMenu = VytvorExportMenu();


            TlacitkoTisknout = new AXButtonDataField(this, "TlacitkoTisknout");
            TlacitkoTisknout.Visible = true;
            TlacitkoTisknout.Caption = "Tisknout";
            TlacitkoTisknout.Enabled = true;
            TlacitkoTisknout.Clicked += _TlacitkoTisknout_Clicked;

            TlacitkoTisknoutSDodazen = new AXButtonDataField(this, "TlacitkoTisknoutNahled");
            TlacitkoTisknoutSDodazen.Visible = true;
            TlacitkoTisknoutSDodazen.Enabled = true;
            TlacitkoTisknoutSDodazen.Caption = "Tisknout s dotazem";
            TlacitkoTisknoutSDodazen.Clicked += _TlacitkoTisknoutSDodazen_Clicked;

            NahledSestavy = new AXButtonDataField(this, "TlacitkoNahled");
            NahledSestavy.Visible = true;
            NahledSestavy.Caption = "Náhled";
            NahledSestavy.Enabled = true;
            NahledSestavy.Clicked += _NahledSestavy_Clicked;

            comboVarianty = new AXComboEdit(this, "ComboVarianty");
            comboVarianty.Visible = true;
            comboVarianty.Caption = "Varianta";
            comboVarianty.Enabled = true;

            // Timing markers around variant loading.
            SupervisorCore.ShowTime("pred vari");
            // Fills the variant combo from DejVarianty and selects the first variant, or null when
            // the list is empty.
            var variantyVSestave = DejVarianty();
            foreach (string item in variantyVSestave)
            {
                comboVarianty.Items.Add(item);
            }
            var zvolenaVarianta = variantyVSestave.FirstOrDefault();
            comboVarianty.Data = zvolenaVarianta;
            // Assigned to the field rather than the property, so the layout list is not built
            // during Init. OnRunning builds it later.
            _ZvolenaVarianta = zvolenaVarianta;
            // Attached only after the initial value is set, so the initial value is not routed
            // through ZvolenaVarianta.
            comboVarianty.DataChanged += ComboVarianty_DataChanged;
            SupervisorCore.ShowTime("po vari");

            MainPane.Controls.Add(TlacitkoExport);
            MainPane.Controls.Add(this.PopisPoctu);
            MainPane.Controls.Add(TlacitkoVybrat);
            MainPane.Controls.Add(NahledSestavy);
            MainPane.Controls.Add(TlacitkoTisknout);
            MainPane.Controls.Add(SestavyCombo);
            MainPane.Controls.Add(TlacitkoTisknoutSDodazen);
            MainPane.Controls.Add(comboVarianty);
            this.ReadOnly = false;
        }

        private Torravio.Framework.Application.AXMenu VytvorExportMenu()
        {
            // Each item wraps its export in SpustExport, so an exception is shown to the user
            // instead of escaping the menu event.
            AXMenu menu = new AXMenu(this, "ExportMenu");
            // Only "Excel s formátem" uses the report layout. The other three export the raw Data
            // as a table, whatever layout is selected.
            menu.AddButtonItem("Excel s formátem", (_, _) => SpustExport(Exportovat));
            menu.AddButtonItem("Excel bez formátu", (_, _) => SpustExport(ExportovatDataDoXlsx));
            menu.AddButtonItem("CSV", (_, _) => SpustExport(ExportovatDataDoCsv));
            menu.AddButtonItem("XML", (_, _) => SpustExport(ExportovatDataDoXml));

            return menu;
        }

        private static void SpustExport(Action export)
        {
            try
            {
                export();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Makes sure data is selected, adds date formats to the report, exports it to XLSX with
        /// layout formatting kept, then writes the result to a temp file and opens it.
        /// </summary>
        public virtual void Exportovat()
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            var report = DejReport();
            PripravReportProExportDoXlsx(report);
            var options = report.ExportOptions.Xlsx;
            // With RawDataMode off, the export keeps the layout of the report.
            options.RawDataMode = false;

            using var stream = report.ExportReportToXls(options);
            UlozAOtevriExport(stream, "xlsx");
        }

        /// <summary>
        /// Exports cell values rather than their display text. Labels bound only to a DateTime
        /// field get an Excel date format when they have none.
        /// </summary>
        protected virtual void PripravReportProExportDoXlsx(AXReport report)
        {
            report.ExportOptions.Xlsx.TextExportMode = TextExportMode.Value;

            // Property descriptors come from the report's data source. If it is not an
            // AXReportDataStructure with ITypedList data, only the text export mode changes.
            var dataStructure = report.DataSource as AXReportDataStructure;
            var dataProperties = dataStructure?.Data as ITypedList;
            var propertyCollection = dataProperties?.GetItemProperties(null);
            if (propertyCollection == null)
                return;

            foreach (XRLabel label in report.AllControls<XRLabel>())
            {
                // Only bindings of the Text property are checked.
                bool jeDatumovyVyraz = label.ExpressionBindings.Any(binding => binding.PropertyName == "Text" && JeDatumovyVyraz(binding.Expression, propertyCollection));
                // A format already set on the label is kept.
                if (jeDatumovyVyraz && string.IsNullOrWhiteSpace(label.XlsxFormatString))
                    label.XlsxFormatString = "dd.mm.yyyy";
            }
        }

        /// <summary>
        /// Accepts only an expression that is exactly one bracketed field path, then follows each
        /// segment through property descriptors. Example: "[Doklad.Datum]" with Datum of type
        /// DateTime? unwraps to DateTime and gives true; "[Datum] + 1" fails the pattern; an
        /// unknown segment gives false.
        /// </summary>
        private static bool JeDatumovyVyraz(string expression, PropertyDescriptorCollection dataProperties)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return false;

            var match = Regex.Match(expression.Trim(), @"^\[([^\]]+)\]$");
            if (!match.Success)
                return false;

            // Dotted paths are split so nested properties can be followed.
            var cesta = match.Groups[1].Value.Split('.');
            PropertyDescriptorCollection kolekce = dataProperties;
            Type koncovyTyp = null;
            foreach (var nazevCesty in cesta)
            {
                var descriptor = kolekce?.Find(nazevCesty, true);
                if (descriptor == null)
                {
                    koncovyTyp = null;
                    break;
                }
                // Nullable is unwrapped, so DateTime? counts as a date.
                koncovyTyp = Nullable.GetUnderlyingType(descriptor.PropertyType) ?? descriptor.PropertyType;
                // The next segment is looked up among the properties of this segment's type.
                kolekce = TypeDescriptor.GetProperties(koncovyTyp);
            }

            return koncovyTyp == typeof(DateTime);
        }

        /// <summary>
        /// Exports Data directly through TabularDataExporter; the report layout is not used.
        /// </summary>
        protected virtual void ExportovatDataDoXlsx()
        {
            using var stream = TabularDataExporter.ExportToXlsx(DejDataProExport());
            UlozAOtevriExport(stream, "xlsx");
        }

        protected virtual void ExportovatDataDoCsv()
        {
            // CSV fields are separated by a semicolon.
            using var stream = TabularDataExporter.ExportToCsv(DejDataProExport(), ";");
            UlozAOtevriExport(stream, "csv");
        }

        protected virtual void ExportovatDataDoXml()
        {
            using var stream = TabularDataExporter.ExportToXml(DejDataProExport());
            UlozAOtevriExport(stream, "xml");
        }

        private IList DejDataProExport()
        {
            // Uses the same selection step as the print paths, so the exported rows match what
            // would be printed.
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            return AXSourceGuard.Require(Data, "data sestavy");
        }

        /// <summary>
        /// Writes to a fixed name "export.&lt;ext&gt;" in the temp folder, so each export
        /// overwrites the previous one of the same type. The file is then opened with its shell
        /// association.
        /// </summary>
        private static void UlozAOtevriExport(Stream stream, string extension)
        {
            string cesta = Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), "export." + extension);

            // If that file is still open in another program, File.Create throws, and SpustExport
            // shows the exception.
            using (FileStream file = File.Create(cesta))
                stream.CopyTo(file);

            var proces = new ProcessStartInfo(cesta);
            proces.UseShellExecute = true;
            Process.Start(proces);
        }

        /// <summary>
        /// The form is never read-only.
        /// </summary>
        public override bool? GuessReadOnly()
        {
            return false;
        }
		
        /// <summary>
        /// A user choice in the variant combo goes through the ZvolenaVarianta setter, which
        /// rebuilds the layout list.
        /// </summary>
        private void ComboVarianty_DataChanged(object sender, EventArgs e)
        {
            this.ZvolenaVarianta = ComboVarianty.Data as string;
        }

        private void Filters_FilterChanged(object sender, EventArgs e)
        {
            // Clearing Data makes the next print or export ask for a new selection.
            this.Data = null;
        }


        /// <summary>
        /// Stored through GetMemberValue and SetMemberValue, so the value takes part in the
        /// framework's member handling.
        /// </summary>
        bool _BezVyberu;
        [AXBindable("BezVyberu")]
        public bool BezVyberu { get { return GetMemberValue<bool>("BezVyberu", ref _BezVyberu); } set { SetMemberValue("BezVyberu", value, ref _BezVyberu); } }

        /// <summary>
        /// When true, ZmenilSeContextVyberuDat reports a change. VybratData sets it back to false.
        /// </summary>
        public bool VynutitVyber { get; set; }

        public bool ZmenilSeContextVyberuDat()
        {
            //Pokud se uživatel nepřepnul mezi variantami ani se nezměnil kontext dat, pak není potřeba vybírat znovu. 
            if (VynutitVyber)
                return true;
            // Criteria are compared by their text form. Example: a last selection under variant
            // "A" and current variant "B" give true; the same variant and identical criteria text
            // give false; null criteria on both sides compare equal.
            return PosledniVariantaVyberu != ZvolenaVarianta || DejCriteria()?.ToString() != PosledniCriteriaPriVyberu?.ToString();
        }

        /// <summary>
        /// A true result makes callers reload data with VybratData(false). With BezVyberu set, data
        /// is reloaded on every call without asking. Existing Data in an unchanged context gives
        /// false and is kept. Otherwise the user is asked: OK gives true, Cancel gives false.
        /// </summary>
        public virtual bool RozhodniOTiskuBezVyberu()
        {
            if (this.BezVyberu)
                return true;

            bool chceVybrat = false;
            if (this.Data == null || ZmenilSeContextVyberuDat())
            {
                string message = "Data je potřeba před tiskem vybrat. Provést výběr dat?";
                // Stale data is cleared before asking, so a Cancel leaves nothing to print rather
                // than old results. The message then tells the user that the filter changed.
                if (this.Data != null)
                {
                    this.Data = null;
                    message = "Filtr dat byl změněn. Data je potřeba znovu vybrat. Provést výběr dat?";
                }
                chceVybrat = (SupervisorCore.ShowDialogMessage(message, "Dotaz", SupervisorCore.AXDialogButtons.Ok | SupervisorCore.AXDialogButtons.Cancel) == SupervisorCore.AXDialogResultEnum.Ok);
                if (!chceVybrat)
                    return chceVybrat;
            }

            return chceVybrat;
        }

        private void _TlacitkoTisknout_Clicked(object sender, EventArgs e)
        {
            Tisknout(false);
        }

        /// <summary>
        /// Prints only when Data exists and PotlacitTisk is off. sDotazem and pocetKopii are passed
        /// through to PrintReport.
        /// </summary>
        public void Tisknout(bool sDotazem = false, int pocetKopii = 1)
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            if (Data != null && !PotlacitTisk)
            {
                DejReport()?.PrintReport(this, sDotazem, pocetKopii);
            }
            // A shown form without a task acts as a standalone dialog. It is closed with the Ok
            // result after this step, even when nothing was printed.
            if (Task == null && this.IsShown)
            {
                this.AXDialogResult = SupervisorCore.AXDialogResultEnum.Ok;
                Sdotazem = true;
                Close(true, false);
            }
        }

        /// <summary>
        /// The PDF stream is signed by AplikaceHelper.PodepisPdf before it is returned. A form
        /// without a task is closed afterwards.
        /// </summary>
        public Stream ExportDoPdf(bool odesli = false)
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            Stream result = DejReport().ExportReportToPdf();
            AplikaceHelper.PodepisPdf(result);
            if (Task == null)
                Close(true, false);

            return result;
        }

        /// <summary>
        /// When nazevSestavy is given and the selected layout has another name, an empty stream is
        /// returned without selecting data or closing. Example: selected "Faktury#A" and requested
        /// "Faktury#B" give an empty stream. With no layout selected the check is skipped.
        /// </summary>
        public Stream ExportDoXls(string nazevSestavy = null)
        {
            Serializace serial = this.SestavyCombo.Data as Serializace;
            if (nazevSestavy != null && serial != null)
            {
	            if (serial.Nazev != nazevSestavy) return new MemoryStream();
            }
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            Stream stream = DejReport().ExportReportToXls();
            if (Task == null)
                Close(true, false);

            return stream;
        }

        /// <summary>
        /// Same name check as ExportDoXls. The separator defaults to a semicolon.
        /// </summary>
        public Stream ExportDoCsv(string nazevSestavy = null, string oddelovac = ";")
        {
            Serializace serial = this.SestavyCombo.Data as Serializace;
            if (nazevSestavy != null && serial != null)
            {
                if (serial.Nazev != nazevSestavy) return new MemoryStream();
            }
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            var report = DejReport();

            CsvExportOptions options = new CsvExportOptions();
            options.Separator = oddelovac;
            Stream stream = report.ExportReportToCsv(options);
            if (Task == null)
                Close(true, false);

            return stream;
        }

        /// <summary>
        /// Returns the built report and does not close the form, unlike the other exports.
        /// </summary>
        public AXReport Export()
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            return DejReport();
        }

        /// <summary>
        /// tableLayout is passed through to the HTML export.
        /// </summary>
        public string ExportDoHtml(bool tableLayout = true)
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            string result = DejReport().ExportReportToHtml(tableLayout: tableLayout);
            if (Task == null)
                Close(true, false);

            return result;
        }

        /// <summary>
        /// The report is returned as a mail message and the form stays open. The e-mail fields set
        /// in DejReport apply here.
        /// </summary>
        public MailMessage ExportDoMail(string from, string to, string subject)
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            MailMessage result = DejReport().ExportReportToMailMessage(from, to, subject);
            return result;
        }

        public string ExportDoTxt()
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            string result = DejReport().ExportReportToTxt();
            if (Task == null)
                Close(true, false);

            return result;
        }

        private void _TlacitkoTisknoutSDodazen_Clicked(object sender, EventArgs e)
        {
            Tisknout(true);
        }

        private void _NahledSestavy_Clicked(object sender, EventArgs e)
        {
            UkazNahled();
        }

        /// <summary>
        /// AsDialog picks a modal or a non-modal preview. Afterwards a form without a task closes
        /// with Ok unless StayOpenAfterPreview is set.
        /// </summary>
        public void UkazNahled()
        {
            if (RozhodniOTiskuBezVyberu())
                VybratData(false);

            if (Data != null && !PotlacitTisk)
            {
                if (this.AsDialog)
                    DejReport()?.PrintPreviewDialog(this);
                else
                    DejReport()?.PrintPreview(this);
            }

            if (!this.StayOpenAfterPreview && Task == null)
            {
                this.AXDialogResult = SupervisorCore.AXDialogResultEnum.Ok;
                Close(true, false);
            }
        }

        public override void BeforeClose()
        {
            base.BeforeClose();
        }
        /// <summary>
        /// When true, print and preview output nothing, but data selection and form closing still
        /// run.
        /// </summary>
        public bool PotlacitTisk { get; set; }

        /// <summary>
        /// Toto urcuje, zda se budou zobrazovat dialogy modalne nebo ne.
        /// </summary>
        public bool AsDialog { get; set; }

        /// <summary>
        /// The wait window is hidden in finally, so it also disappears when loading throws.
        /// </summary>
        private void _TlacitkoVybrat_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("načítám podklady pro sestavu ...");
                VybratData();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Vybere data na základě této varianty
        /// </summary>
        public void VybratData(bool showwaitform = false)
        {
            // Stores the loaded data, then records the variant and criteria in effect. These
            // become the baseline against which ZmenilSeContextVyberuDat detects changes.
            Data = DejData();
            PosledniVariantaVyberu = ZvolenaVarianta;
            PosledniCriteriaPriVyberu = DejCriteria();
            VynutitVyber = false;
            // Shows the count as "N vět". When DejData returned null, the number part is empty.
            if (this.PopisPoctu != null)
                this.PopisPoctu.Data = $"{this.Data?.Count} vět";
        }

 
        /// <summary>
        /// Backing field for Data.
        /// </summary>
        IList _Data;
        public IList Data
        {
            get { return _Data; }
            set
            {
                // Assigning the same list reference does nothing; any other value refreshes the
                // buttons.
                if (_Data == value) return;
                _Data = value;
                UpdateControls();
            }
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
            // Refreshes once loading is done, so the preview-only state from OnRunning reaches the
            // buttons.
            UpdateControls();
        }

        /// <summary>
        /// Both print buttons are disabled in preview-only mode. The state depends only on
        /// pouzeNahled, not on Data, and the null checks let this run before Init has created the
        /// buttons.
        /// </summary>
        protected void UpdateControls()
        {
            if (this.TlacitkoTisknout != null) this.TlacitkoTisknout.Enabled = !pouzeNahled;
            if (this.TlacitkoTisknoutSDodazen != null) this.TlacitkoTisknoutSDodazen.Enabled = !pouzeNahled;
        }

        /// <summary>
        /// Uses the selected layout, or the default one when none is selected. A data argument
        /// takes precedence over Data.
        /// </summary>
        public AXReport DejReport(IList data = null)
        {
            Serializace serial = this.SestavyCombo.Data as Serializace;
            if (serial == null)
                serial = DejVychoziSestavu();

            var datovyObjektPopisu = DejObjektPopisu();
            var dataProSestavu = data ?? Data;
            AXSourceGuard.Require(dataProSestavu, "data sestavy");
            // A single data object that refuses printing makes the method return null instead of a
            // report. Print and preview then show nothing; the exports call on the result unchecked.
            foreach (var item in dataProSestavu.OfType<DatovyObjekt>())
            {
                if (!item.CanBePrinted())
                    return null;
            }

            // In preview-only mode the report is built with CanBePrinted false.
            AXReport report = new AXReport(serial, SupervisorCore.ApplicationSupervisor.GetReportDataStructure(dataProSestavu, datovyObjektPopisu)) { CanBePrinted = !pouzeNahled };
            report.SetJine(datovyObjektPopisu);
            // E-mail fields come from overridable getters, whose values default to the task
            // parameters read in OnRunning.
            report.ExportOptions.Email.RecipientAddress = DejPrijemceEmailu();
            report.ExportOptions.Email.Body = DejTeloEmailu();
            report.ExportOptions.Email.Subject = DejPredmetEmailu();
            return report;
        }

        /// <summary>
        /// Preview-only flag, read from the "pouzeNahled" task parameter.
        /// </summary>
        bool pouzeNahled;
        string prijemciEmailu;
        public virtual string DejPrijemceEmailu() { return prijemciEmailu; }
        string teloEmailu;
        /// <summary>
        /// The default body uses the lower-cased task caption and variant and the current time in
        /// dd.MM.yyyy HH:mm.
        /// </summary>
        public virtual string DejTeloEmailu() { return teloEmailu ?? $"Dobrý den, v příloze vám posíláme sestavu {this.Task?.Caption?.ToLower()} ve variantě {ZvolenaVarianta?.ToLower()} vygenerovanou systémem TORRAVIO ERP v čase {DateTime.Now.ToString("dd.MM.yyyy HH:mm")}."; }
        string predmetEmailu;
        /// <summary>
        /// The default subject is "Sestava " followed by the lower-cased task caption; without a
        /// task it is just "Sestava ".
        /// </summary>
        public virtual string DejPredmetEmailu() { return predmetEmailu ?? $"Sestava " + this.Task?.Caption?.ToLower(); }

        /// <summary>
        /// Checks a dynamic object for pay-slip members. Rok and Mesic must hold int values and the
        /// other four must be non-null. A missing member makes the dynamic binder throw, which
        /// gives false, as does Rok holding a long.
        /// </summary>
        public bool PriselVyplatniListek(dynamic obj)
        {
            try
            {
                bool rok = obj.Rok is int;
                bool mesic = obj.Mesic is int;
                bool radkyVL = obj.RadkyVL != null;
                bool procDM = obj.ProCDM != null;
                bool procDMZaFirmu = obj.ProCDMZaFirmu != null;
                bool lang = obj.lang != null;
                return rok && mesic && radkyVL && procDM && procDMZaFirmu && lang;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// When set, DejObjektPopisu returns this object instead of the generated title.
        /// </summary>
        public object ObjektPopisu
        {
            get;
            set;
        }

        public virtual object DejObjektPopisu()
        {
            if (this.ObjektPopisu != null)
                return this.ObjektPopisu;
            // Otherwise builds an anonymous object whose Titulek is the text description of the
            // current criteria.
            return new { Titulek = DejPopisCriteria() };
        }

        #endregion

        public AXButtonDataField TlacitkoTisknout { get; set; }

        public AXButtonDataField TlacitkoTisknoutSDodazen { get; set; }
        AXComboEdit comboVarianty;
        public AXComboEdit ComboVarianty { get { return comboVarianty; } set { comboVarianty = value; } }
        public AXButtonDataField NahledSestavy { get; set; }
        public AXButtonDataField TlacitkoVybrat { get; set; }

        public AXButtonDataField TlacitkoExport { get; set; }

        /// <summary>
        /// Created in Init.
        /// </summary>
        public AXLabelControl PopisPoctu { get; set; } = null;
        public FiltrControl CriteriaControl { get; set; } = null;
        public AXComboEdit SestavyCombo { get; set; } = null;
        /// <summary>
        /// Criteria recorded by the last VybratData.
        /// </summary>
        CriteriaOperator PosledniCriteriaPriVyberu;

        /// <summary>
        /// Kriterium naplnene z vnejsku, pomocna promenna.
        /// </summary>
        public CriteriaOperator Criteria { get; set; }

        /// <summary>
        /// Vrátí Criteria filtru pro sestavu z filtru platího pomocí ovládacího prvku pro libovolná kriteria a z kriterií nastavených přes další atributy sestavy.
        /// </summary>
        public CriteriaOperator DejCriteria()
        {
            // Combines the externally set Criteria, the filter control and the Podminky
            // conditions. The result is cloned, so OnDejCriteria can change it without touching
            // the stored Criteria.
            CriteriaOperator crit = CriteriaOperator.Clone(Criteria & CriteriaControl.DejFiltrDat() & Podminky.CriteriaWhere);
            crit = OnDejCriteria(crit);
            return crit;
        }

        public string DejPopisCriteria()
        {
            // The description joins the Podminky text with the external and control filters.
            // Example: conditions "Rok=5" and filter [Stav] = 'A' give "Rok=5 & [Stav] = 'A'".
            string podminky = Podminky.DejPopisPodminek();
            CriteriaOperator filtr = Criteria & CriteriaControl?.DejFiltrDat();
            // With no filter, only the conditions text is returned.
            if (Equals(filtr, null))
                return podminky;
            return $"{podminky} & {filtr.LegacyToString()}";
        }

        /// <summary>
        /// Umožňuje reportu v podřízeném formuláři přidávat nebo odebírat kriteria (vhodné pro force query).
        /// </summary>
        public virtual CriteriaOperator OnDejCriteria(CriteriaOperator criteria)
        {
            return criteria;
        }

        public override string SerializationType
        {
            get
            {
                // A form without a task uses its own serialization type "formSestava".
                if (Task == null)
                    return "formSestava";
                return base.SerializationType;
            }
        }

        public virtual IList DejData()
        {
            // The base returns null, so Data stays empty and each print or export asks for a
            // selection again. Reports supply their rows by overriding this.
            return null;
        }

        public override void OnRunning(params object[] args)
        {
            // Parameters are read before base.OnRunning and before the layout list is built,
            // because DejReport and NastavPripustneSestavy use them.
            this.pouzeNahled = this.Parameters.TryGetParameter<bool>("pouzeNahled");
            this.prijemciEmailu = this.Parameters.TryGetParameter<string>("prijemciEmailu");
            this.teloEmailu = this.Parameters.TryGetParameter<string>("teloEmailu");
            this.predmetEmailu = this.Parameters.TryGetParameter<string>("predmetEmailu");
            base.OnRunning(args);
            NastavPripustneSestavy();
            TlacitkoVybratEnabled = true;
        }

        /// <summary>
        /// Picks the layout by priority: first an item whose Oid equals "klicVychoziSestavy"; then,
        /// only when that key is 0, the layout named by "nazevVychoziSestavy"; finally
        /// DejVychoziSestavu. A key that matches no item skips the name lookup and falls through to
        /// the default.
        /// </summary>
        public void NastavPripustneSestavy()
        {
            LoadIfNeeded();
            // Items are rebuilt between BeginUpdate and EndUpdate, so the combo is refreshed once.
            SestavyCombo.BeginUpdate();
            SestavyCombo.Items.Clear();
            Sestavy = DejSestavy();
            SestavyCombo.LoadIfNeeded();
            SestavyCombo.Data = null;
            int oidVychoziSestavy = this.Parameters.TryGetParameter<int>("klicVychoziSestavy");
            string nazevVychoziSestavy = this.Parameters.TryGetParameter<string>("nazevVychoziSestavy");
            foreach (Serializace item in Sestavy)
            {
                SestavyCombo.Items.Add(item);
                if (item.Oid == oidVychoziSestavy)
                {
                    SestavyCombo.Data = item;
                }
            }
            if (oidVychoziSestavy == 0 && nazevVychoziSestavy != null)
                SestavyCombo.Data = DejVychoziSestavu(nazevVychoziSestavy);

            if (SestavyCombo.Data == null)
                SestavyCombo.Data = DejVychoziSestavu();

            SestavyCombo.EndUpdate(true);
        }

        /// <summary>
        /// Tady jsou sestavy uloženy z deserializátoru s ohledem na variantu.
        /// </summary>
        public List<Serializace> Sestavy { get; set; } = null;
        /// <summary>
        /// Loads layouts for tridaReportu and the serialization type, ordered by Poradi. A chosen
        /// variant keeps only names with its prefix and '#', and FiltrSestav narrows the list
        /// further. Example: variant "A" keeps "A#Souhrn" and drops "B#Souhrn" and a plain "A".
        /// </summary>
        public virtual List<Serializace> DejSestavy()
        {
            var query = Serializace.Query(tridaReportu, DejVariantuSerializaceReportu()).OrderBy(x => x.Poradi).AsQueryable();
            if (ZvolenaVarianta != null)
                query = query.Where(x => x.Nazev.StartsWith(DejNazevReportuvarianty(ZvolenaVarianta) + "#")); // Odebírám serializace nepatřící k dané variantě
            if (FiltrSestav != null)
                query = query.Where(FiltrSestav);                
            return query.ToList();
          
        }

        /// <summary>
        /// No extra layout filter by default.
        /// </summary>
        public virtual System.Linq.Expressions.Expression<Func<Serializace, bool>> FiltrSestav => null;

        /// <summary>
        /// When the form is opened from another form, that form's type is used, so layouts are
        /// looked up per calling form.
        /// </summary>
        public virtual string DejVariantuSerializaceReportu()
        {
            string serializationType = this.SerializationType;
            if (this.Interaction != null && this.Interaction.Creator != null)
                serializationType = this.Interaction.Creator.Form.SerializationType;
            return serializationType;
        }

        /// <summary>
        /// Returns the layout chosen in the combo, or null when nothing or something that is not a
        /// Serializace is selected.
        /// </summary>
        public virtual Serializace DejVybranouSestavu()
        {
           return this.SestavyCombo.Data as Serializace;
        }

        /// <summary>
        /// Without a name and without a variant, the single serialization for the type is returned.
        /// With a variant, it is the first visible layout by Poradi whose name starts with the
        /// variant prefix and '#'. With a name, that named layout is returned.
        /// </summary>
        public virtual Serializace DejVychoziSestavu(string nazev = null)
        {
            if (nazev == null)
                return (ZvolenaVarianta == null) ? 
                    Serializace.DejSerializaci(tridaReportu, DejVariantuSerializaceReportu()) : 
                    Serializace.DejSerializace(tridaReportu, DejVariantuSerializaceReportu()).OrderBy(x => x.Poradi).FirstOrDefault(x => x.Nazev != null && x.Nazev.StartsWith(DejNazevReportuvarianty(ZvolenaVarianta) + "#") && x.Viditelna);
            return Serializace.DejSerializaci(tridaReportu, DejVariantuSerializaceReportu(), nazev);
        }
    }
}
