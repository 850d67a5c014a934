using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Report form over Zamestnanec with a single variant; the rows come either from the
    /// ZamestnanciOids list or from the lookup, and the list takes precedence when it is not empty.
    /// </summary>
    public class FormZadostORocniZuctovaniZaloh : FormSestavaTyp2<Zamestnanec>
    {

        #region Datova oblast

        /// <summary>
        /// When not empty, DejData filters to these Oids and ignores the lookup; when empty, an
        /// employee must be chosen in the lookup or DejData shows a warning and returns null.
        /// </summary>
        public List<int> ZamestnanciOids = new List<int>();
        /// <summary>
        /// These three values are refilled from the last HlavickaHlaseniMzdy on every DejData call
        /// and handed to the report through DejObjektPopisu.
        /// </summary>
        private string VyhotovilJmeno = string.Empty;
        private string VyhotovilTelefon = string.Empty;
        private string VyhotovilEmail = string.Empty;

        #endregion Datova oblast

        #region pspolecne popisky

        /// <summary>
        /// Header values are read from the licence owner's firm once, when the form instance is
        /// created, not on each report run.
        /// </summary>
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);
        /// <summary>
        /// Takes the last space-separated token of the street, e.g. "Nova 12" gives "12"; a street
        /// without a space gives the whole string.
        /// </summary>
        public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;

        /// <summary>
        /// Month and year of the current payroll closing; AktualniRok becomes the default value of
        /// ZaObdobi in Init.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        #endregion pspolecne popisky

        #region pspolecne objekty

        private AXLookUpControl ZamestnanecHledacek;
        private AXSpinControl ZaObdobi;
        private AXDateTimeDataField ZpracovanoDne;
        /// <summary>
        /// Oid of the employee in the lookup, 0 when nothing is selected; DejData uses it only when
        /// ZamestnanciOids is empty.
        /// </summary>
        private int ZamestnanecOid;
        private AXButtonDataField ExportovatEditovatelnePdf;
        private AXButtonDataField OdeslatFormularEmailem;


        #endregion pspolecne objekty

        #region Konstruktory, Dispose, Init

        public FormZadostORocniZuctovaniZaloh() : base(null) { }

        /// <summary>
        /// Creates the controls and registers each one with Add; the two PDF buttons start disabled
        /// and are enabled only by DejData once rows are loaded.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            ExportovatEditovatelnePdf = new AXButtonDataField(this, nameof(ExportovatEditovatelnePdf));
            ExportovatEditovatelnePdf.Caption = "Exportovat editovatelné PDF";
            ExportovatEditovatelnePdf.Clicked += ExportovatEditovatelnePdf_Clicked;
            ExportovatEditovatelnePdf.Enabled = false;
            this.Add(ExportovatEditovatelnePdf);

            OdeslatFormularEmailem = new AXButtonDataField(this, nameof(OdeslatFormularEmailem));
            OdeslatFormularEmailem.Caption = "Odeslat formulář emailem";
            OdeslatFormularEmailem.Clicked += OdeslatFormularEmailem_Clicked;
            OdeslatFormularEmailem.Enabled = false;
            this.Add(OdeslatFormularEmailem);

            ZamestnanecHledacek = new AXLookUpControl(this, nameof(ZamestnanecHledacek));
            ZamestnanecHledacek.Caption = "Zaměstnanec";
            ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
            ZamestnanecHledacek.Mask = "ThisString";
            ZamestnanecHledacek.AlwaysEditable = true;
            ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;

            this.Add(ZamestnanecHledacek);

            ZpracovanoDne = new AXDateTimeDataField(this, nameof(ZpracovanoDne));
            ZpracovanoDne.Caption = "Zpracováno dne";

            ZpracovanoDne.Enabled = true;
            ZpracovanoDne.AlwaysEditable = true;

            this.Add(ZpracovanoDne);
            ZpracovanoDne.Data = DateTime.Now;


            ZaObdobi = new AXSpinControl(this, nameof(ZaObdobi));
            ZaObdobi.Caption = "Za období";

            ZaObdobi.Enabled = true;
            ZaObdobi.AlwaysEditable = true;

            this.Add(ZaObdobi);
            // The default year is assigned before DataChanged is subscribed, so setting it here
            // does not trigger ZneplatniVyberProElektronickeAkce.
            ZaObdobi.Data = AktualniRok;
            ZaObdobi.DataChanged += ZaObdobi_DataChanged;
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "this", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
        }

        #endregion Konstruktory, Dispose, Init


        #region pspolecne funkce


        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {

        }

        /// <summary>
        /// Stores the Oid of the chosen employee, or 0 when the lookup is cleared or holds
        /// something other than a Zamestnanec, then invalidates any rows loaded for the previous
        /// choice.
        /// </summary>
        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {

            if (ZamestnanecHledacek.Data is Zamestnanec zam)
            {
                ZamestnanecOid = zam.Oid;
            }
            else
            {
                ZamestnanecOid = 0;
            }

            ZneplatniVyberProElektronickeAkce();
        }

        private void ZaObdobi_DataChanged(object sender, EventArgs e)
        {
            ZneplatniVyberProElektronickeAkce();
        }

        /// <summary>
        /// Drops the loaded rows, sets VynutitVyber and disables both PDF buttons, so neither
        /// action can run on rows loaded for a different employee or year.
        /// </summary>
        private void ZneplatniVyberProElektronickeAkce()
        {
            Data = null;
            VynutitVyber = true;
            NastavDostupnostElektronickychAkci(false);
        }

        /// <summary>
        /// The null checks cover calls made while the buttons have not been created.
        /// </summary>
        private void NastavDostupnostElektronickychAkci(bool povoleno)
        {
            if (ExportovatEditovatelnePdf != null)
            {
                ExportovatEditovatelnePdf.Enabled = povoleno;
            }

            if (OdeslatFormularEmailem != null)
            {
                OdeslatFormularEmailem.Enabled = povoleno;
            }
        }

        /// <summary>
        /// Shared guard of both PDF handlers: rows must exist and ZmenilSeContextVyberuDat must
        /// report no change; otherwise the buttons are disabled again and the user is told to press
        /// Vybrat.
        /// </summary>
        private bool JsouDataPripravenaProElektronickouAkci()
        {
            var pripravena = Data != null && Data.Count > 0 && !ZmenilSeContextVyberuDat();
            if (!pripravena)
            {
                NastavDostupnostElektronickychAkci(false);
                SupervisorCore.ShowDialogMessage("Před exportem nebo odesláním formuláře nejprve stiskněte Vybrat.", "", AXDialogButtons.Ok, AXDialogIcons.Info);
            }

            return pripravena;
        }

        /// <summary>
        /// This text must match the string DejData compares ZvolenaVarianta with; for any other
        /// value DejData returns null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Žádost o roční zúčtování daně" };
        }

        /// <summary>
        /// Writes one fillable PDF per employee into a folder the user picks; any exception is
        /// shown through ShowException.
        /// </summary>
        private void ExportovatEditovatelnePdf_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!JsouDataPripravenaProElektronickouAkci())
                {
                    return;
                }

                // Keeps the first row for each ZamOid, so an employee that appears more than once
                // still gets only one file.
                var zamestnanci = Data.Cast<ZadostRzdData>()
                    .GroupBy(x => x.ZamOid)
                    .Select(x => x.First())
                    .ToList();
                // The year from ZaObdobi goes into the file names.
                var rok = Convert.ToInt32(ZaObdobi.Data);

                using (var folderDialog = new FolderBrowserDialog())
                {
                    folderDialog.Description = "Vyberte adresář pro uložení editovatelných PDF";
                    if (folderDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    var pocetVytvorenych = 0;
                    foreach (var zamestnanec in zamestnanci)
                    {
                        // E.g. employee number 42 for year 2024 gives Zadost_o_RZD_42_2024.pdf in
                        // the chosen folder.
                        var soubor = Path.Combine(folderDialog.SelectedPath, $"Zadost_o_RZD_{zamestnanec.CisloZamestnance}_{rok}.pdf");
                        // The failure reason is discarded here; only the count of created files is
                        // reported.
                        if (ZkusVytvoritInteraktivniPdf(zamestnanec, soubor, out _))
                        {
                            pocetVytvorenych++;
                        }
                    }

                    // The error icon is shown as soon as at least one employee's file was not
                    // created.
                    SupervisorCore.ShowDialogMessage($"Vytvořeno editovatelných PDF: {pocetVytvorenych} z {zamestnanci.Count}.", "",
                        AXDialogButtons.Ok, pocetVytvorenych == zamestnanci.Count ? AXDialogIcons.Info : AXDialogIcons.Error);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Mails each selected employee a PIN-encrypted fillable PDF. The finally block calls
        /// HideWaitForm on every exit, including the early returns before the wait window is shown.
        /// </summary>
        private async void OdeslatFormularEmailem_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!JsouDataPripravenaProElektronickouAkci())
                {
                    return;
                }

                // Sender address from the settings; without it nothing is sent.
                var odesilatel = SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP;

                if (string.IsNullOrWhiteSpace(odesilatel))
                {
                    SupervisorCore.ShowDialogMessage("Není nastaven e-mail odesílatele pro rozesílání formulářů.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return;
                }

                var zamestnanci = Data.Cast<ZadostRzdData>()
                    .GroupBy(x => x.ZamOid)
                    .Select(x => x.First())
                    .ToList();

                // PINs for all employees are read in one query before the loop, keyed by subject
                // Oid.
                var piny = NactiPiny(zamestnanci.Select(x => x.OidSubjektu));
                var neodeslano = new StringBuilder();
                var odeslano = 0;
                var rok = Convert.ToInt32(ZaObdobi.Data);

                SupervisorCore.ShowWaitWindow("Odesílám formuláře...");

                for (var i = 0; i < zamestnanci.Count; i++)
                {
                    var zamestnanec = zamestnanci[i];
                    SupervisorCore.ShowWaitWindow($"Odesílám formulář {i + 1}/{zamestnanci.Count} {zamestnanec.Prijmeni}...");

                    // An employee whose subject has no entry leaves pin null, which the check
                    // below reports as a missing PIN.
                    piny.TryGetValue(zamestnanec.OidSubjektu, out var pin);
                    var chybejiciUdaje = new List<string>();
                    if (string.IsNullOrWhiteSpace(zamestnanec.Email))
                    {
                        chybejiciUdaje.Add("chybí e-mail");
                    }

                    if (string.IsNullOrWhiteSpace(pin))
                    {
                        chybejiciUdaje.Add("chybí PIN");
                    }

                    // Both reasons can appear together, e.g. "chybí e-mail, chybí PIN"; the
                    // employee is then skipped without building a PDF.
                    if (chybejiciUdaje.Count > 0)
                    {
                        neodeslano.AppendLine($"{zamestnanec.Jmeno} {zamestnanec.Prijmeni} - {string.Join(", ", chybejiciUdaje)}");
                        continue;
                    }

                    // A GUID in the name keeps each employee's temp file distinct; finally deletes
                    // it whether sending succeeded, failed or was skipped through continue.
                    var docasnySoubor = Path.Combine(Path.GetTempPath(), $"Zadost_o_RZD_{Guid.NewGuid():N}.pdf");
                    try
                    {
                        if (!ZkusVytvoritInteraktivniPdf(zamestnanec, docasnySoubor, out var chyba))
                        {
                            neodeslano.AppendLine($"{zamestnanec.Jmeno} {zamestnanec.Prijmeni} - {chyba}");
                            continue;
                        }

                        // Reloads the unencrypted temp PDF and saves it into memory with AES-256,
                        // using the PIN as both user and owner password; only this in-memory copy
                        // is attached.
                        using (var processor = new DevExpress.Pdf.PdfDocumentProcessor())
                        using (Stream stream = new MemoryStream())
                        {
                            processor.LoadDocument(docasnySoubor);
                            var sifrovani = new DevExpress.Pdf.PdfEncryptionOptions
                            {
                                OwnerPasswordString = pin,
                                UserPasswordString = pin,
                                Algorithm = DevExpress.Pdf.PdfEncryptionAlgorithm.AES256
                            };
                            processor.SaveDocument(stream, new DevExpress.Pdf.PdfSaveOptions { EncryptionOptions = sifrovani });
                            // Rewinds the stream after saving so the attachment is read from its
                            // start.
                            stream.Position = 0;

                            var predmet = $"Žádost o roční zúčtování daně za rok {rok}";
                            var zprava = $"Dobrý den,\n\r\n\rv příloze Vám zasíláme editovatelnou Žádost o roční zúčtování daně za rok {rok}. PDF je chráněno Vaším PINem.";
                            // The attachment uses the same name pattern as the folder export, not
                            // the random temp name.
                            var nazev = $"Zadost_o_RZD_{zamestnanec.CisloZamestnance}_{rok}.pdf";
                            await DatovyObjekt.OdesliEmailAsync(zamestnanec.Email, odesilatel, zprava, predmet, nazev, stream);
                            // Counted only after the awaited send finished without an exception.
                            odeslano++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one employee is recorded with its message and the loop
                        // continues with the next employee.
                        neodeslano.AppendLine($"{zamestnanec.Jmeno} {zamestnanec.Prijmeni} - {ex.Message}");
                    }
                    finally
                    {
                        if (File.Exists(docasnySoubor))
                        {
                            File.Delete(docasnySoubor);
                        }
                    }
                }

                // E.g. three employees, one without e-mail: "Odesláno formulářů: 2 z 3." followed
                // by a "Neodesláno" list naming that employee.
                var vysledek = $"Odesláno formulářů: {odeslano} z {zamestnanci.Count}.";
                if (neodeslano.Length > 0)
                {
                    vysledek += "\n\nNeodesláno:\n" + neodeslano;
                }

                SupervisorCore.ShowDialogMessage(vysledek, "", AXDialogButtons.Ok, neodeslano.Length == 0 ? AXDialogIcons.Info : AXDialogIcons.Error);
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
        /// Removes duplicate Oids, loads Oid and Pin of the matching Subjekt rows and returns them
        /// as a dictionary; subjects that are not found are simply absent. ToDictionary
        /// materializes the query before the session is disposed.
        /// </summary>
        private static Dictionary<int, string> NactiPiny(IEnumerable<int> oidySubjektu)
        {
            var oidy = oidySubjektu.Distinct().ToList();
            using (var session = SupervisorCore.GetSession())
            {
                return session.Query<Subjekt>()
                    .Where(x => oidy.Contains(x.Oid))
                    .Select(x => new { x.Oid, x.Pin })
                    .ToDictionary(x => x.Oid, x => x.Pin);
            }
        }

        /// <summary>
        /// Renders the report for a single employee and exports it as a fillable PDF to soubor. It
        /// returns false with a reason when no report is built or no field was made editable;
        /// exceptions from export propagate to the caller, which the mail loop catches per
        /// employee.
        /// </summary>
        private bool ZkusVytvoritInteraktivniPdf(ZadostRzdData zamestnanec, string soubor, out string chyba)
        {
            chyba = null;
            var report = DejReport(new List<ZadostRzdData> { zamestnanec });
            if (report == null)
            {
                chyba = "nepodařilo se vytvořit formulář";
                return false;
            }

            // Must run before the export, because the EditOptions set here are what
            // ExportEditingFieldsToAcroForms turns into form fields.
            var povolenaPole = PovolEditovatelnaPole(report);
            if (povolenaPole == 0)
            {
                chyba = "formulář neobsahuje rozpoznaná editovatelná pole";
                return false;
            }

            report.ExportOptions.Pdf.ExportEditingFieldsToAcroForms = true;
            report.ExportToPdf(soubor);
            // Reopens the file just written, adjusts its fields and saves over it.
            PrevedDocasnaPdfPoleNaCheckboxy(soubor);
            return true;
        }

        /// <summary>
        /// Makes report controls editable and returns how many. It counts placeholders, labels
        /// whose Text binding contains a [path] or that are empty with a border, and every
        /// checkbox. E.g. a label bound to "[Osoba.Jmeno]" gets ID ZadostRzd_Osoba_Jmeno, and an
        /// empty bordered label named label12 gets ZadostRzd_VolnePole_label12.
        /// </summary>
        private static int PovolEditovatelnaPole(AXReport report)
        {
            // Placeholders are inserted first so the loop below finds them by their Tag; they keep
            // their ZadostRzd_Checkbox_ IDs, which the PDF post-processing later matches.
            PrevedMaleVolbyNaCheckboxy(report);
            var pocet = 0;
            foreach (var label in report.AllControls<XRLabel>())
            {
                if (Equals(label.Tag, "PdfCheckboxPlaceholder"))
                {
                    label.EditOptions.Enabled = true;
                    label.EditOptions.ReadOnly = false;
                    pocet++;
                    continue;
                }

                var cestaVlastnosti = DejCestuVlastnosti(label.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRLabel.Text))?.Expression);
                // Borders != 0 means at least one side of the label has a border.
                var prazdnePolePodleRamecku = string.IsNullOrWhiteSpace(label.Text) && label.Borders != 0;
                if (cestaVlastnosti != null || prazdnePolePodleRamecku)
                {
                    label.EditOptions.Enabled = true;
                    label.EditOptions.ReadOnly = false;
                    label.EditOptions.ID = "ZadostRzd_" + (cestaVlastnosti == null ? "VolnePole_" + label.Name : cestaVlastnosti.Replace('.', '_'));
                    pocet++;
                }
            }

            // Every checkbox is made editable and counted; an ID that is already set is left
            // unchanged.
            foreach (var check in report.AllControls<XRCheckBox>())
            {
                var cestaVlastnosti = DejCestuVlastnosti(check.ExpressionBindings.FirstOrDefault(x => x.PropertyName == "CheckBoxState" || x.PropertyName == "CheckState")?.Expression);
                check.EditOptions.Enabled = true;
                check.EditOptions.ReadOnly = false;
                if (string.IsNullOrEmpty(check.EditOptions.ID))
                {
                    check.EditOptions.ID = "ZadostRzd_" + (cestaVlastnosti == null ? "Volba_" + check.Name : cestaVlastnosti.Replace('.', '_'));
                }

                pocet++;
            }

            return pocet;
        }

        /// <summary>
        /// Shapes and panels between 15 and 80 wide and between 10 and 40 high get a label
        /// placeholder centred over them in the same parent. ToList copies each control list before
        /// placeholders are added. One counter runs over both loops, so two shapes and one panel
        /// get indices 0, 1 and 2.
        /// </summary>
        private static void PrevedMaleVolbyNaCheckboxy(AXReport report)
        {
            var checkboxIndex = 0;
            foreach (var tvar in report.AllControls<XRShape>().ToList())
            {
                if (tvar.WidthF >= 15 && tvar.WidthF <= 80 && tvar.HeightF >= 10 && tvar.HeightF <= 40 && tvar.Parent != null)
                {
                    var placeholder = VytvorDocasnyCheckbox("Tvar", checkboxIndex, DejBoundsCheckboxu(tvar));
                    tvar.Parent.Controls.Add(placeholder);
                    // Puts the placeholder above the shape it covers.
                    placeholder.BringToFront();
                    checkboxIndex++;
                }
            }

            foreach (var panel in report.AllControls<XRPanel>().ToList())
            {
                if (panel.WidthF >= 15 && panel.WidthF <= 80 && panel.HeightF >= 10 && panel.HeightF <= 40 && panel.Parent != null)
                {
                    var placeholder = VytvorDocasnyCheckbox("Panel", checkboxIndex, DejBoundsCheckboxu(panel));
                    panel.Parent.Controls.Add(placeholder);
                    placeholder.BringToFront();
                    checkboxIndex++;
                }
            }
        }

        /// <summary>
        /// Empty, centred label tagged as a placeholder; it is exported as a text field whose ID
        /// starts with ZadostRzd_Checkbox_ and is replaced by a real checkbox after export.
        /// </summary>
        private static XRLabel VytvorDocasnyCheckbox(string typ, int poradi, System.Drawing.RectangleF bounds)
        {
            var label = new XRLabel();
            label.Name = $"PdfCheckbox{typ}_{poradi}";
            label.BoundsF = bounds;
            label.Text = string.Empty;
            label.TextAlignment = TextAlignment.MiddleCenter;
            label.Tag = "PdfCheckboxPlaceholder";
            label.EditOptions.Enabled = true;
            label.EditOptions.ReadOnly = false;
            label.EditOptions.ID = "ZadostRzd_Checkbox_Volba_" + poradi;
            return label;
        }

        /// <summary>
        /// Reopens the exported PDF, sets the font size of every text widget from its height,
        /// replaces each placeholder text field with a circle checkbox at the same place, adds the
        /// fixed fields and saves over the same file.
        /// </summary>
        private static void PrevedDocasnaPdfPoleNaCheckboxy(string soubor)
        {
            using (var processor = new DevExpress.Pdf.PdfDocumentProcessor())
            {
                processor.LoadDocument(soubor);

                foreach (var pole in processor.DocumentFacade.AcroForm.GetFields())
                {
                    if (pole.Type == DevExpress.Pdf.PdfFormFieldType.Text)
                    {
                        foreach (var widget in pole)
                        {
                            // E.g. a widget 12 points high gets 8.64; heights above about 15.3 are
                            // capped at 11, and heights below about 8.3 get 6.
                            var vyska = widget.Rectangle.Top - widget.Rectangle.Bottom;
                            widget.FontSize = Math.Max(6, Math.Min(11, vyska * 0.72));
                        }
                    }
                }

                // The placeholders are collected into a list before any field is removed; each
                // widget of such a field gives one entry with the field name, page and rectangle.
                var placeholdery = processor.DocumentFacade.AcroForm.GetFields()
                    .Where(x => x.FullName.StartsWith("ZadostRzd_Checkbox_", StringComparison.OrdinalIgnoreCase))
                    .SelectMany(x => x.Select(widget => new { Nazev = x.FullName, widget.PageNumber, widget.Rectangle }))
                    .ToList();
                var fieldy = new List<DevExpress.Pdf.PdfAcroFormField>();
                foreach (var placeholder in placeholdery)
                {
                    // The text field is removed by name and a checkbox with the same name, page
                    // and rectangle is queued in its place.
                    processor.RemoveFormField(placeholder.Nazev);
                    var checkbox = new DevExpress.Pdf.PdfAcroFormCheckBoxField(placeholder.Nazev, placeholder.PageNumber, placeholder.Rectangle)
                    {
                        IsChecked = false,
                        ButtonStyle = DevExpress.Pdf.PdfAcroFormButtonStyle.Circle,
                        ReadOnly = false
                    };
                    checkbox.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance
                    {
                        Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0),
                        Width = 0
                    };
                    fieldy.Add(checkbox);
                }

                // The fixed fields join the same batch as the checkboxes; how many are added
                // depends on the page count.
                PridejPevnaPoleZadosti(fieldy, processor.Document.Pages.Count);

                if (fieldy.Count > 0)
                {
                    processor.AddFormFields(fieldy);
                }

                processor.SaveDocument(soubor);
            }
        }

        /// <summary>
        /// Adds fields at fixed positions given as left, top, right and bottom in top-left
        /// coordinates; page 1 fields need at least one page and page 2 fields need at least two.
        /// </summary>
        private static void PridejPevnaPoleZadosti(ICollection<DevExpress.Pdf.PdfAcroFormField> pole, int pocetStran)
        {
            // Souřadnice mají počátek v levém horním rohu. PDF má počátek vlevo dole,
            // proto je každá hodnota převedena přes výšku A4 (841,89 bodu).
            if (pocetStran < 1) { return; }
            // Three boundaries give two rows: row i spans y[i] to y[i+1], e.g. the first row runs
            // from 253.17 to 273.32; jmenaHorni and detiHorni below work the same way.
            var y = new[] { 253.17, 273.32, 293.48 };
            for (var i = 0; i < 2; i++)
            {
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_PredchoziPlatce_{i + 1}_Mesice", 1, 28.06, y[i], 170.95, y[i + 1]));
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_PredchoziPlatce_{i + 1}_Identifikace", 1, 170.95, y[i], 566.65, y[i + 1]));
            }
            // Each row gets a checkbox in the left column and an amount field on the right,
            // sharing the row's top and bottom.
            foreach (var radek in new[] { new { Nazev = "Dary", Horni = 373.62, Dolni = 392.65 }, new { Nazev = "UrokyZUveru", Horni = 392.65, Dolni = 411.69 }, new { Nazev = "PenzijniPripojisteni", Horni = 430.72, Dolni = 449.75 }, new { Nazev = "DoplnkovePenzijniSporeni", Horni = 449.75, Dolni = 468.78 }, new { Nazev = "PenzijniPojisteni", Horni = 468.78, Dolni = 487.82 }, new { Nazev = "SoukromeZivotniPojisteni", Horni = 487.82, Dolni = 506.85 }, new { Nazev = "DlouhodobyInvesticniProdukt", Horni = 506.85, Dolni = 525.88 }, new { Nazev = "PojisteniDlouhodobePece", Horni = 525.88, Dolni = 544.92 } })
            {
                pole.Add(VytvorPdfCheckbox("ZadostRzd_NezdanitelnaCast_" + radek.Nazev, 1, 28.06, radek.Horni, 81.92, radek.Dolni));
                pole.Add(VytvorPdfTextovePole("ZadostRzd_NezdanitelnaCast_" + radek.Nazev + "_Castka", 1, 444.76, radek.Horni, 566.65, radek.Dolni));
            }
            var jmenaHorni = new[] { 659.50, 678.40, 697.30 };
            for (var i = 0; i < 2; i++)
            {
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_JinaOsoba_{i + 1}_Jmeno", 1, 28.06, jmenaHorni[i], 124.44, jmenaHorni[i + 1]));
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_JinaOsoba_{i + 1}_Prijmeni", 1, 124.44, jmenaHorni[i], 252, jmenaHorni[i + 1]));
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_JinaOsoba_{i + 1}_RodneCislo", 1, 252, jmenaHorni[i], 337.04, jmenaHorni[i + 1]));
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_JinaOsoba_{i + 1}_Adresa", 1, 337.04, jmenaHorni[i], 566.93, jmenaHorni[i + 1]));
            }
            // The only multi-line field on page 1.
            pole.Add(VytvorPdfTextovePole("ZadostRzd_AdresaBytovePotreby", 1, 28.06, 746.05, 566.65, 809.56, true));

            // A single-page report gets no page 2 fields.
            if (pocetStran < 2) { return; }
            pole.Add(VytvorPdfCheckbox("ZadostRzd_UverPredRokem2021", 2, 28.06, 24.36, 62.08, 41.37));
            pole.Add(VytvorPdfCheckbox("ZadostRzd_UverPoRoku2021", 2, 28.06, 92.39, 62.08, 109.40));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_NahradaZaZastavenouExekuci", 2, 424.91, 243.46, 566.93, 262.35));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_Manzel_Jmeno", 2, 28.06, 348.13, 124.44, 365.14));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_Manzel_Prijmeni", 2, 124.44, 348.13, 252, 365.14));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_Manzel_RodneCislo", 2, 252, 348.13, 337.04, 365.14));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_Manzel_NarokSplnenZa", 2, 337.04, 348.13, 413.57, 365.14));
            pole.Add(VytvorPdfCheckbox("ZadostRzd_Manzel_ZtpP", 2, 413.57, 348.13, 487.28, 365.14));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_Manzel_NarokZtpSplnenZa", 2, 487.28, 348.13, 566.93, 365.14));
            var detiHorni = new[] { 454.59, 471.59, 488.60 };
            for (var i = 0; i < 2; i++)
            {
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_Dite_{i + 1}_Jmeno", 2, 28.06, detiHorni[i], 192.03, detiHorni[i + 1]));
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_Dite_{i + 1}_Prijmeni", 2, 192.03, detiHorni[i], 418.22, detiHorni[i + 1]));
                pole.Add(VytvorPdfTextovePole($"ZadostRzd_Dite_{i + 1}_RodneCislo", 2, 418.22, detiHorni[i], 566.38, detiHorni[i + 1]));
            }
            pole.Add(VytvorPdfCheckbox("ZadostRzd_DodatecneUplatneniSlevy", 2, 450.43, 619.78, 484.44, 636.79));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_ZadostUcinenaADatum", 2, 206.65, 675.40, 385.23, 698.08, true));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_OvereniPlatcemADatum", 2, 385.23, 675.40, 563.81, 698.08, true));
            pole.Add(VytvorPdfTextovePole("ZadostRzd_DalsiZaznamy", 2, 28.06, 765.75, 566.65, 800.16, true));
        }

        /// <summary>
        /// Builds an empty text field inset by 2 points on each side, with font size from its
        /// height. E.g. a row from 253.17 to 273.32 is 20.15 high, 16.15 after the inset, and 16.15
        /// × 0.72 = 11.63, so the size is capped at 11.
        /// </summary>
        private static DevExpress.Pdf.PdfAcroFormTextBoxField VytvorPdfTextovePole(string nazev, int strana, double vlevo, double nahore, double vpravo, double dole, bool viceRadku = false)
        {
            var oblast = VytvorPdfOblastZhora(vlevo, nahore, vpravo, dole, 2);
            var pole = new DevExpress.Pdf.PdfAcroFormTextBoxField(nazev, strana, oblast)
            {
                ReadOnly = false,
                Multiline = viceRadku,
                Text = string.Empty
            };
            pole.Appearance.FontSize = Math.Max(6, Math.Min(11, (oblast.Top - oblast.Bottom) * 0.72));
            pole.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance
            {
                Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0),
                Width = 0
            };
            return pole;
        }

        /// <summary>
        /// Always a 12 × 12 box centred in the given cell, with no inset; e.g. a cell from 28.06 to
        /// 81.92 has its centre at 54.99, so the box spans 48.99 to 60.99.
        /// </summary>
        private static DevExpress.Pdf.PdfAcroFormCheckBoxField VytvorPdfCheckbox(string nazev, int strana, double vlevo, double nahore, double vpravo, double dole)
        {
            var stred = (vlevo + vpravo) / 2;
            var vrchniStred = (nahore + dole) / 2;
            var oblast = VytvorPdfOblastZhora(stred - 6, vrchniStred - 6, stred + 6, vrchniStred + 6, 0);
            var pole = new DevExpress.Pdf.PdfAcroFormCheckBoxField(nazev, strana, oblast)
            {
                IsChecked = false,
                ButtonStyle = DevExpress.Pdf.PdfAcroFormButtonStyle.Circle,
                ReadOnly = false
            };
            pole.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance { Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0), Width = 0 };
            return pole;
        }

        /// <summary>
        /// Subtracts top and bottom from 841.89 and shrinks the rectangle by okraj on every side;
        /// e.g. top 253.17, bottom 273.32 and okraj 2 give PDF bottom 570.57 and top 586.72.
        /// </summary>
        private static DevExpress.Pdf.PdfRectangle VytvorPdfOblastZhora(double vlevo, double nahore, double vpravo, double dole, double okraj)
        {
            return new DevExpress.Pdf.PdfRectangle(vlevo + okraj, 841.89 - dole + okraj, vpravo - okraj, 841.89 - nahore - okraj);
        }

        /// <summary>
        /// Caps width and height at 20 and centres the result in the control; e.g. a 50 × 30
        /// control at (100, 10) gives a 20 × 20 box at (115, 15).
        /// </summary>
        private static System.Drawing.RectangleF DejBoundsCheckboxu(XRControl control)
        {
            var sirka = Math.Min(20, control.WidthF);
            var vyska = Math.Min(20, control.HeightF);
            return new System.Drawing.RectangleF(control.LeftF + (control.WidthF - sirka) / 2, control.TopF + (control.HeightF - vyska) / 2, sirka, vyska);
        }

        /// <summary>
        /// Returns the first bracketed path made of letters, digits, underscores and dots, e.g.
        /// "[Osoba.Prijmeni]" gives "Osoba.Prijmeni". It returns null for empty input, for input
        /// without brackets, or when the brackets contain other characters such as spaces.
        /// </summary>
        private static string DejCestuVlastnosti(string vyraz)
        {
            if (string.IsNullOrWhiteSpace(vyraz))
            {
                return null;
            }

            var shoda = Regex.Match(vyraz, @"\[(?<cesta>[A-Za-z0-9_.]+)\]");
            return shoda.Success ? shoda.Groups["cesta"].Value : null;
        }

        /// <summary>
        /// Disables the PDF buttons first, so an empty or failed load leaves them off.
        /// </summary>
        public override IList DejData()
        {
            IList data = null;
            NastavDostupnostElektronickychAkci(false);
            // Loads every HlavickaHlaseniMzdy into memory and takes the last one in list order;
            // when there is none, VyhotovilJmeno becomes a single space and the phone and e-mail
            // become null.
            var hlaseniData = DatovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(hl => hl).ToList().LastOrDefault();
            VyhotovilJmeno = hlaseniData?.ZpracovalJmeno + " " + hlaseniData?.ZpracovalPrijmeni;
            VyhotovilTelefon = hlaseniData?.KontaktniTelefon;
            VyhotovilEmail = hlaseniData?.KontaktniEmail;

            // Because && binds tighter than ||, a non-empty list passes whatever the lookup holds.
            if (ZamestnanciOids.Count() == 0 && ZamestnanecHledacek.Data is Zamestnanec || ZamestnanciOids.Count() > 0)  // pokud nejsou vybrání zaměstnanci a zaměstnanec je vybrán v datovém prostoru nebo jsou vybráni zaměstnanci v kolekci
            {
                // Any other variant leaves data null, so the buttons stay disabled.
                if (ZvolenaVarianta == "Žádost o roční zúčtování daně")
                {
                    // Projects one row per Zamestnanec with the fields needed for the file name,
                    // the recipient address and the PIN lookup.
                    var queryResult = DejQuery().Select(Zam => new ZadostRzdData
                    {
                        ZamOid = Zam.Oid,
                        CisloZamestnance = Zam.OsobniCislo,
                        OidSubjektu = Zam.Osoba.Oid,
                        Email = Zam.Osoba.SoukromaVazba.Email.Email,
                        Jmeno = Zam.Osoba.Jmeno,
                        Prijmeni = Zam.Osoba.Prijmeni,
                        RodneCislo = Zam.RodneCislo
                    });

                    if (ZamestnanciOids.Count() > 0)
                    {
                        data = queryResult
                            .Where(x => ZamestnanciOids.Contains(x.ZamOid))
                            .ToList();
                    }
                    else
                    {
                        data = queryResult
                            .Where(x => x.ZamOid == ZamestnanecOid)
                            .ToList();
                    }
                }
            }
            else
            {
                // Returns null without enabling the buttons.
                SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return data;
            }
            // Enables export and mailing only when at least one row was loaded.
            NastavDostupnostElektronickychAkci(data != null && data.Count > 0);
            return data;
        }
        /// <summary>
        /// Header values for the report; the period and processing date are read from the controls
        /// at call time, while the company values come from when the form was created.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Criteria = DejPopisCriteria(),
                Company_Name,
                Company_ID,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                Datum_zpracovani = ZpracovanoDne.Data,
                ZaObdobi = ZaObdobi.Data,
                VyhotovilJmeno,
                VyhotovilTelefon,
                VyhotovilEmail
            };
        }

        #endregion pspolecne funkce


        #region Data pro sestavu


        /// <summary>
        /// One row per employee; OidSubjektu is the key for the PIN lookup, and Email is the
        /// recipient address of the mailed form.
        /// </summary>
        public class ZadostRzdData
        {
            public int ZamOid { get; set; }
            public int CisloZamestnance { get; set; }
            public int OidSubjektu { get; set; }
            public string Email { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
        }

        #endregion Data pro sestavu
    }
}
