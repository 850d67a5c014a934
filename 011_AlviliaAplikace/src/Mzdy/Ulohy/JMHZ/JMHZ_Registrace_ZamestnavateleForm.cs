/*
 * Collects employer details for the REGZELDOPL supplement, checks them, and builds an XML document
 * from them. The document can be saved to a folder, sent through VREP, or sent to the OSSZ data
 * box. The shared state is the one RegzeldoplDto instance DataProDohlaseni. DejData prefills it
 * from the newest payroll-report header and tax-office header. Text fields whose data source wraps
 * it and the checkbox and combo handlers keep it in step with the form. All three buttons read it
 * through VytvorXmlRegzeldopl, which validates first and throws, and each handler shows the
 * message. The export folder is stored in CestaKSouboru under a fixed code and read back in Init.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_Registrace_ZamestnavateleForm : Aplikace.Forms.FormSestavaTyp2<Zamestnanec>
    {
        /// <summary>
        /// Code of the CestaKSouboru record that holds the export folder. Init reads it and
        /// NazevSouboru_LinkOpened writes it when the user picks a folder.
        /// </summary>
        private static string koduloziste = "komunikaceSP";
        /// <summary>
        /// Editable values of the supplement. Only Vs starts as an empty string; the other strings
        /// start null, and ZkontrolujDataProXml turns each null into an empty string before
        /// checking. The three flags go into doplnInformace. EmailNotifikace, IsdsReport and
        /// VerzeProtokolu go only into the optional SENDER element.
        /// </summary>
        public class RegzeldoplDto : AXBindableObjectBase
        {
            public string Vs { get; set; } = string.Empty;
            public string KodPracovisteCssz { get; set; }
            public string KodFu { get; set; }
            public string KodPracovisteFu { get; set; }
            public string Vcp { get; set; }
            public string DatovaSchranka { get; set; }
            public bool SocialniPodnik { get; set; }
            public bool AgenturaPrace { get; set; }
            public bool ChranenyTrh { get; set; }
            public string EmailNotifikace { get; set; }
            public string IsdsReport { get; set; }
            public string VerzeProtokolu { get; set; }
        }
        /// <summary>
        /// Single shared instance. DejData fills it, the form edits it, validation trims it in
        /// place, and the XML builder reads it. It is also the only row DejData returns.
        /// </summary>
        private RegzeldoplDto DataProDohlaseni = new();
        private AXButtonDataField buttonExportToXML;
        private AXButtonDataField buttonOdeslatNaVREP;
        private AXButtonDataField buttonOdeslatPresDS;
        private AXTextDataField NazevSouboru;
        private AXTextDataField KodPracovisteCssz;
        private AXTextDataField KodFU;
        private AXTextDataField KodPracovisteFU;
        private AXTextDataField VS;
        private AXTextDataField VCP;
        private AXTextDataField IdDatoveSchranky;
        private AXCheckBoxControl AgenturaPrace;
        private AXCheckBoxControl ChranenyTrh;
        private AXCheckBoxControl SocialniPodnik;
        private AXTextDataField EmailNotifikace;
        private AXComboEdit IsdsReport;
        private AXTextDataField VerzeProtokolu;
        private AXDataObjectDataSource datasource;

        /// <summary>
        /// Namespace given to the root and to every child element of the generated document; the
        /// SENDER attributes are set without a namespace.
        /// </summary>
        private const string RegzeldoplNamespace = "http://schemas.cssz.cz/REGZELDOPL/2025";

        public JMHZ_Registrace_ZamestnavateleForm(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Builds the form: three action buttons, the employee condition, the export-folder field
        /// preloaded from the stored path, and editors for the DTO. Text fields get the data
        /// source. The checkboxes and the ISDS combo have none and write into the DTO through their
        /// DataChanged handlers.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this.ReadOnly = false;
            buttonExportToXML = new AXButtonDataField(this, "ExportToXML")
            {
                Caption = "Export do XML"
            };
            buttonExportToXML.Clicked += ButtonExportToXML_Clicked;
            buttonExportToXML.Enabled = true;
            this.Add(buttonExportToXML);
            buttonOdeslatNaVREP = new AXButtonDataField(this, "OdeslatNaVREP")
            {
                Caption = "OdeslatNaVREP"
            };
            buttonOdeslatNaVREP.Clicked += ButtonOdeslatPresVREP_Clicked;
            buttonOdeslatNaVREP.Enabled = true;
            this.Add(buttonOdeslatNaVREP);
            buttonOdeslatPresDS = new AXButtonDataField(this, "OdeslatPresDS")
            {
                Caption = "Odeslat přes DS"
            };
            buttonOdeslatPresDS.Clicked += ButtonOdeslatPresDS_Clicked;
            buttonOdeslatPresDS.Enabled = true;
            this.Add(buttonOdeslatPresDS);
            // Registers the employee condition among the report conditions as a Where variant.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec", Forms.VariantaPodminkySestavyEnum.Where);

            NazevSouboru = new AXTextDataField(this, "cesta")
            {
                Caption = "Cesta k souboru"
            };
            NazevSouboru.LinkOpened += NazevSouboru_LinkOpened;
            this.Add(NazevSouboru);

            // DataSpace may be null here; the folder field then stays empty until the user picks a
            // folder.
            if (DataSpace != null)
            {
                NazevSouboru.Data = DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();
            }
            datasource = new AXDataObjectDataSource(this, "ds");
            // The data source wraps the same object that DejData fills and returns, so edits and
            // prefill meet in one instance.
            datasource.Data = DataProDohlaseni;
            KodPracovisteCssz = new AXTextDataField(this, "KodPracovisteCssz");
            KodPracovisteCssz.Caption = "Název OSSZ";
            KodPracovisteCssz.AlwaysEditable = true;
            KodPracovisteCssz.DataSource = datasource;
            this.Add(KodPracovisteCssz);
            KodFU = new AXTextDataField(this, "KodFU");
            KodFU.Caption = "Kód FU";
            KodFU.AlwaysEditable = true;
            KodFU.DataSource = datasource;
            this.Add(KodFU);
            KodPracovisteFU = new AXTextDataField(this, "KodPracovisteFU");
            KodPracovisteFU.Caption = "Kód pracoviště FU";
            KodPracovisteFU.AlwaysEditable = true;
            KodPracovisteFU.DataSource = datasource;
            this.Add(KodPracovisteFU);
            VS = new AXTextDataField(this, "VS");
            VS.Caption = "VS";
            VS.AlwaysEditable = true;
            VS.DataSource = datasource;
            this.Add(VS);
            VCP = new AXTextDataField(this, "VCP");
            VCP.Caption = "VCP";
            VCP.AlwaysEditable = true;
            VCP.DataSource = datasource;
            this.Add(VCP);
            IdDatoveSchranky = new AXTextDataField(this, "DatovaSchranka");
            IdDatoveSchranky.Caption = "ID datové schránky";
            IdDatoveSchranky.AlwaysEditable = true;
            IdDatoveSchranky.DataSource = datasource;
            this.Add(IdDatoveSchranky);
            AgenturaPrace = new AXCheckBoxControl(this, "AgenturaPrace");
            AgenturaPrace.Caption = "Agentura práce";
            AgenturaPrace.Enabled = true;
            AgenturaPrace.AlwaysEditable = true;
            // Checkboxes start unchecked, matching the false defaults of the DTO flags. The XML
            // flags stay false until a box changes.
            AgenturaPrace.Checked = false;
            AgenturaPrace.DataChanged += AgenturaPrace_DataChanged;

            this.Add(AgenturaPrace);
            ChranenyTrh = new AXCheckBoxControl(this, "ChranenyTrh");
            ChranenyTrh.Caption = "Chráněný trh";
            ChranenyTrh.Enabled = true;
            ChranenyTrh.AlwaysEditable = true;
            ChranenyTrh.Checked = false;
            ChranenyTrh.DataChanged += ChranenyTrh_DataChanged;

            this.Add(ChranenyTrh);
            SocialniPodnik = new AXCheckBoxControl(this, "SocialniPodnik");
            SocialniPodnik.Caption = "Sociální podnik";
            SocialniPodnik.Enabled = true;
            SocialniPodnik.AlwaysEditable = true;
            SocialniPodnik.Checked = false;
            SocialniPodnik.DataChanged += SocialniPodnik_DataChanged;

            this.Add(SocialniPodnik);
            EmailNotifikace = new AXTextDataField(this, "EmailNotifikace");
            EmailNotifikace.Caption = "Email notifikace";
            EmailNotifikace.AlwaysEditable = true;
            EmailNotifikace.DataSource = datasource;
            this.Add(EmailNotifikace);
            IsdsReport = new AXComboEdit(this, "IsdsReport");
            IsdsReport.Caption = "Isds Report Typ";
            IsdsReport.AlwaysEditable = true;
            // The combo lists the raw enum values; GetIsdsReportValue turns the chosen one into
            // the text written to SENDER.
            foreach (var item in Enum.GetValues(typeof(IdsdReportTypeEnum)))
            {
                IsdsReport.Items.Add(item);
            }
            // No initial choice, so the DTO's IsdsReport stays null and SENDER gets no ISDSreport
            // attribute unless the user picks a value.
            IsdsReport.Data = null;
            IsdsReport.DataChanged += IsdsReport_DataChanged;
            this.Add(IsdsReport);
            VerzeProtokolu = new AXTextDataField(this, "VerzeProtokolu");
            VerzeProtokolu.Caption = "Verze protokolu";
            VerzeProtokolu.AlwaysEditable = true;
            VerzeProtokolu.DataSource = datasource;
            this.Add(VerzeProtokolu);
        }

        /// <summary>
        /// Maps a combo choice to attribute text; for example XML_HTML becomes "XML+HTML". These
        /// four strings are exactly the ones ZkontrolujDataProXml accepts. A value outside the
        /// listed members throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetIsdsReportValue(IdsdReportTypeEnum value)
        {
            return value switch
            {
                IdsdReportTypeEnum.Nezadáno => "NONE",
                IdsdReportTypeEnum.XML => "XML",
                IdsdReportTypeEnum.HTML => "HTML",
                IdsdReportTypeEnum.XML_HTML => "XML+HTML",
                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Expects Data to hold an IdsdReportTypeEnum value, as supplied by the items added in
        /// Init.
        /// </summary>
        private void IsdsReport_DataChanged(object sender, EventArgs e)
        {
            DataProDohlaseni.IsdsReport = GetIsdsReportValue((IdsdReportTypeEnum)IsdsReport.Data);
        }

        /// <summary>
        /// The checkboxes are not attached to the data source, so each handler copies Checked into
        /// the matching DTO flag.
        /// </summary>
        private void SocialniPodnik_DataChanged(object sender, EventArgs e)
        {
            DataProDohlaseni.SocialniPodnik = SocialniPodnik.Checked;
        }

        private void ChranenyTrh_DataChanged(object sender, EventArgs e)
        {
            DataProDohlaseni.ChranenyTrh = ChranenyTrh.Checked;
        }

        private void AgenturaPrace_DataChanged(object sender, EventArgs e)
        {
            DataProDohlaseni.AgenturaPrace = AgenturaPrace.Checked;
        }

        /// <summary>
        /// Builds the document first, then resolves the path and writes the file under a
        /// timestamped name. Validation errors and path errors both arrive as exceptions and end in
        /// the error dialog. A validation failure stops before any path or file is touched.
        /// </summary>
        private void ButtonExportToXML_Clicked(object sender, EventArgs e)
        {
            try
            {
                var dokument = VytvorXmlRegzeldopl();
                var plnaCesta = DejPlnouCestuXmlSouboru();

                string path = plnaCesta;

                // UTF-8 without a byte order mark, indented, with the XML declaration written out.
                var settings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false),
                    Indent = true,
                    OmitXmlDeclaration = false
                };

                using (var writer = XmlWriter.Create(path, settings))
                {
                    dokument.Save(writer);
                }
                SupervisorCore.ShowDialogMessage("XML bylo úspěšně vytvořeno:\r\n" + plnaCesta, icon: AXDialogIcons.Information);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(ex.Message, "Chyba při vytváření XML", icon: AXDialogIcons.Stop);
            }
        }

        /// <summary>
        /// An async void handler whose try block also catches failures of the awaited send, so
        /// nothing escapes to the caller. The handler itself shows no message on success.
        /// </summary>
        private async void ButtonOdeslatPresVREP_Clicked(object sender, EventArgs e)
        {
            try
            {
                var dokument = VytvorXmlRegzeldopl();
                // The subject carries today's date as day, month and four-digit year separated by
                // dots.
                var predmet = "REGZEL_DOPL " + DateTime.Now.ToString("dd.MM.yyyy");
                var xmlDokument = BLKomunikaceMzdy.ToXmlDocument(dokument);
                // The XDocument is converted to an XmlDocument for the call; the message type is
                // passed as Undefined.
                await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.Undefined, null, xmlDokument, null, predmet);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(ex.Message, "Chyba při odeslání na VREP", icon: AXDialogIcons.Stop);
            }
        }

        /// <summary>
        /// Serialises the document into memory with the same writer settings as the export. Looks
        /// up the OSSZ data-box ID and sends the bytes as one attachment. The wait window is hidden
        /// both after the send and in finally, so it also closes when the send throws.
        /// </summary>
        private async void ButtonOdeslatPresDS_Clicked(object sender, EventArgs e)
        {
            try
            {
                var dokument = VytvorXmlRegzeldopl();
                var nazevSouboru = "REGZELDOPL_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml";
                byte[] obsahSouboru;

                using (var stream = new MemoryStream())
                {
                    var settings = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding(false),
                        Indent = true,
                        OmitXmlDeclaration = false
                    };

                    using (var writer = XmlWriter.Create(stream, settings))
                    {
                        dokument.Save(writer);
                    }

                    // ToArray runs after the writer is disposed, so the XML buffered by the writer
                    // has been flushed into the stream.
                    obsahSouboru = stream.ToArray();
                }

                // The recipient ID comes from the ZakonnaSrazkaZeMzdy record with code "SP". The
                // data-box ID typed into the form goes only into the XML, not into addressing.
                var idDsOssz = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>()
                    .Where(x => x.Kod == "SP")
                    .Select(x => x.IDDatoveSchranky)
                    .FirstOrDefault();

                // Returns before the wait window is shown; finally still calls HideWaitForm.
                if (string.IsNullOrWhiteSpace(idDsOssz))
                {
                    SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku.", icon: AXDialogIcons.Stop);
                    return;
                }

                SupervisorCore.ShowWaitWindow(caption: "Odesílám hlášení REGZEL_DOPL.");

                var soubory = new List<byte[]> { obsahSouboru };
                var nazvySouboru = new List<string> { nazevSouboru };
                // This subject date uses dashes and the invariant culture, unlike the VREP
                // subject.
                var predmet = "Podání REGZEL_DOPL " + DateTime.Now.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);

                // The two lists are parallel: the file name at each index belongs to the content
                // at the same index.
                bool uspech = await BLKomunikaceMzdy.PosliDatovouZpravu(idDsOssz, predmet, nazvySouboru, soubory);

                SupervisorCore.HideWaitForm();

                if (uspech)
                {
                    SupervisorCore.ShowDialogMessage("Hlášení bylo odesláno.", icon: AXDialogIcons.Information);
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Hlášení nebylo odesláno.", icon: AXDialogIcons.Stop);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage(ex.Message, "Chyba při odeslání přes datovou schránku", icon: AXDialogIcons.Stop);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Lets the user pick the export folder and stores it in CestaKSouboru under koduloziste,
        /// creating the record on first use so Init can show it next time. Cancel or an empty
        /// selection leaves both the field and the record unchanged.
        /// </summary>
        private void NazevSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
                {
                    NazevSouboru.Data = dialog.SelectedPath;
                    using (var session = SupervisorCore.GetSession())
                    {

                        CestaKSouboru typCesty = session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();
                        if (typCesty == null)
                        {
                            typCesty = new CestaKSouboru(session) { Kod = koduloziste };
                        }
                        typCesty.Cesta = dialog.SelectedPath;
                        typCesty.Save();
                    }
                }
            }
        }

        /// <summary>
        /// The report offers a single variant.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Dohlášení zaměstnavatele" };
        }

        /// <summary>
        /// True when at least one HlavickaHlaseniMzdy row exists; the data space is disposed before
        /// the result is returned.
        /// </summary>
        private bool ExistujeHlavicka()
        {
            bool vysledek = false;
            using (DatovyProstor prostor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                vysledek = prostor.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).Any();
            }
            return vysledek;

        }

        /// <summary>
        /// Prefills the DTO and returns it as the single row. The CSSZ workplace code and variable
        /// symbol come from the payroll-report header with the highest Rok, then Mesic. Without any
        /// header both become empty, which validation later rejects as missing.
        /// </summary>
        public override IList DejData()
        {
            using (DatovyProstor prostor = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                var hh = prostor.Session.Query<HlavickaHlaseniMzdy>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();
                DataProDohlaseni.KodPracovisteCssz = hh != null ? hh.KodOSSZ : string.Empty;
                DataProDohlaseni.Vs = hh != null ? hh.VariabilniSymbolSP : string.Empty;
            }
            using (DatovyProstor prostor = new DatovyProstor<HlavickoveUdajeProFU>())
            {
                // Takes the tax-office header with the highest Oid. KodPracovisteFu gets the plain
                // number without padding, so a value below 1000 gives fewer than four digits and
                // fails the four-digit check. With no header it becomes empty.
                var udaje = prostor.Session.Query<HlavickoveUdajeProFU>().OrderByDescending(x => x.Oid).FirstOrDefault();
                DataProDohlaseni.KodPracovisteFu = udaje?.PracovisteFU.ToString() ?? string.Empty;
                if (udaje != null && udaje.PracovisteFU > 0)
                {
                    // Integer division drops the last two digits to derive the office code; for
                    // example 2451 gives 2400. D4 pads with zeros, so 451 gives "0400", which is
                    // outside the 2000–7000 range. With no header or a non-positive PracovisteFU,
                    // KodFu keeps its previous value.
                    DataProDohlaseni.KodFu = ((udaje.PracovisteFU / 100) * 100).ToString("D4");
                }
            }

            DataProDohlaseni.DatovaSchranka = SupervisorKlasikCore.FirmaMajiteleLicence.Firma.DatovaSchranka;
            SupervisorKlasikCore.NactiPodnikoveNastaveni();
            // The value that remains is DatovaSchrankaMaterskeFirmy from the settings loaded just
            // before. It replaces the one taken from FirmaMajiteleLicence.
            DataProDohlaseni.DatovaSchranka = SupervisorKlasikCore.Nastaveni.DatovaSchrankaMaterskeFirmy;

            // Refreshes the editors from the DTO. VCP, email, ISDS and protocol version are not
            // refreshed because DejData does not set them.
            KodPracovisteCssz.Update();
            VS.Update();
            KodFU.Update();
            KodPracovisteFU.Update();
            IdDatoveSchranky.Update();

            IList seznam = new List<RegzeldoplDto>() { DataProDohlaseni };
            return seznam;
        }

        /// <summary>
        /// Normalises the DTO and returns false with the first failing rule in chyba. Trimmed
        /// values are written back, so the XML receives trimmed text. The CSSZ workplace code,
        /// tax-office code and variable symbol are mandatory; every other field is checked only
        /// when not blank.
        /// </summary>
        private bool ZkontrolujDataProXml(out string chyba)
        {
            chyba = null;
            if (DataProDohlaseni == null)
            {
                chyba = "Nejsou připravena data pro vytvoření XML.";
                return false;
            }
            // From here on no checked field is null, so the checks below and the XML builder need
            // no null handling.
            DataProDohlaseni.KodPracovisteCssz = (DataProDohlaseni.KodPracovisteCssz ?? string.Empty).Trim();
            DataProDohlaseni.KodFu = (DataProDohlaseni.KodFu ?? string.Empty).Trim();
            DataProDohlaseni.KodPracovisteFu = (DataProDohlaseni.KodPracovisteFu ?? string.Empty).Trim();
            DataProDohlaseni.Vs = (DataProDohlaseni.Vs ?? string.Empty).Trim();
            DataProDohlaseni.Vcp = (DataProDohlaseni.Vcp ?? string.Empty).Trim();
            DataProDohlaseni.DatovaSchranka = (DataProDohlaseni.DatovaSchranka ?? string.Empty).Trim();
            DataProDohlaseni.EmailNotifikace = (DataProDohlaseni.EmailNotifikace ?? string.Empty).Trim();
            DataProDohlaseni.IsdsReport = (DataProDohlaseni.IsdsReport ?? string.Empty).Trim();
            DataProDohlaseni.VerzeProtokolu = (DataProDohlaseni.VerzeProtokolu ?? string.Empty).Trim();

            if (string.IsNullOrWhiteSpace(DataProDohlaseni.KodPracovisteCssz))
            {
                chyba = "Není vyplněn kód pracoviště ČSSZ.";
                return false;
            }

            if (!Regex.IsMatch(DataProDohlaseni.KodPracovisteCssz, @"^\d{3}$"))
            {
                chyba = "Kód pracoviště ČSSZ musí mít přesně 3 číslice.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(DataProDohlaseni.KodFu))
            {
                chyba = "Není vyplněn kód finančního úřadu.";
                return false;
            }

            if (!Regex.IsMatch(DataProDohlaseni.KodFu, @"^\d{4}$"))
            {
                chyba = "Kód finančního úřadu musí mít přesně 4 číslice.";
                return false;
            }

            // Four digits alone would also allow 0400 or 9999; this narrows the code to 2000
            // through 7000 inclusive.
            if (!int.TryParse(DataProDohlaseni.KodFu, out var kodFu) || kodFu < 2000 || kodFu > 7000)
            {
                chyba = "Kód finančního úřadu musí být v rozsahu 2000 až 7000.";
                return false;
            }

            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.KodPracovisteFu) &&
                !Regex.IsMatch(DataProDohlaseni.KodPracovisteFu, @"^\d{4}$"))
            {
                chyba = "Kód pracoviště finančního úřadu musí mít přesně 4 číslice.";
                return false;
            }

            if (string.IsNullOrWhiteSpace(DataProDohlaseni.Vs))
            {
                chyba = "Není vyplněn variabilní symbol.";
                return false;
            }

            if (!Regex.IsMatch(DataProDohlaseni.Vs, @"^\d{10}$"))
            {
                chyba = "Variabilní symbol musí mít přesně 10 číslic.";
                return false;
            }

            // Optional, but when present it must be nine digits starting with 6; for example
            // 612345678 passes and 512345678 fails.
            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.Vcp))
            {
                if (!Regex.IsMatch(DataProDohlaseni.Vcp, @"^\d{9}$"))
                {
                    chyba = "VČP musí mít přesně 9 číslic.";
                    return false;
                }

                if (!DataProDohlaseni.Vcp.StartsWith("6"))
                {
                    chyba = "VČP musí začínat číslicí 6.";
                    return false;
                }
            }

            // Exactly seven letters or digits, either case.
            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.DatovaSchranka) &&
                !Regex.IsMatch(DataProDohlaseni.DatovaSchranka, @"^[A-Za-z0-9]{7}$"))
            {
                chyba = "ID datové schránky musí mít přesně 7 alfanumerických znaků.";
                return false;
            }

            // Only a shape check: text with no @ or whitespace, one @, then a part that contains a
            // dot.
            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.EmailNotifikace) &&
                !Regex.IsMatch(DataProDohlaseni.EmailNotifikace, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                chyba = "Email notifikace nemá platný formát.";
                return false;
            }

            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.IsdsReport))
            {
                // The comparison ignores case, but the stored text is written unchanged, so a
                // lowercase value would pass and appear lowercase in SENDER.
                var hodnota = DataProDohlaseni.IsdsReport.ToUpperInvariant();
                if (hodnota != "NONE" && hodnota != "XML" && hodnota != "HTML" && hodnota != "XML+HTML")
                {
                    chyba = "ISDS report musí být NONE, XML, HTML nebo XML+HTML.";
                    return false;
                }
            }

            // Length is counted after trimming.
            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.VerzeProtokolu) &&
                DataProDohlaseni.VerzeProtokolu.Length > 3)
            {
                chyba = "Verze protokolu může mít maximálně 3 znaky.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates first and throws InvalidOperationException carrying the validation message,
        /// which each button handler shows. Then builds REGZELDOPL with the optional SENDER,
        /// followed by formular with hlavicka and zamestnavatel.
        /// </summary>
        private XDocument VytvorXmlRegzeldopl()
        {
            if (!ZkontrolujDataProXml(out var chyba))
            {
                throw new InvalidOperationException(chyba);
            }

            var ns = (XNamespace)RegzeldoplNamespace;
            var root = new XElement(ns + "REGZELDOPL");

            var senderElement = VytvorSenderElement(ns);
            if (senderElement != null)
            {
                root.Add(senderElement);
            }

            // VytvorNepovinnyElement returns null for blank values, and XElement ignores null
            // content, so optional elements are left out rather than written empty. XmlConvert
            // writes the flags as "true" or "false".
            var formular = new XElement(ns + "formular",
                new XElement(ns + "hlavicka",
                    new XElement(ns + "kodPracovisteCSSZ", DataProDohlaseni.KodPracovisteCssz),
                    new XElement(ns + "kodFU", DataProDohlaseni.KodFu),
                    VytvorNepovinnyElement(ns, "kodPracovisteFU", DataProDohlaseni.KodPracovisteFu)),
                new XElement(ns + "zamestnavatel",
                    new XElement(ns + "vs", DataProDohlaseni.Vs),
                    VytvorNepovinnyElement(ns, "vcp", DataProDohlaseni.Vcp),
                    VytvorNepovinnyElement(ns, "datovaSchranka", DataProDohlaseni.DatovaSchranka),
                    new XElement(ns + "doplnInformace",
                        new XElement(ns + "socialniPodnik", XmlConvert.ToString(DataProDohlaseni.SocialniPodnik)),
                        new XElement(ns + "agenturaPrace", XmlConvert.ToString(DataProDohlaseni.AgenturaPrace)),
                        new XElement(ns + "chranenyTrh", XmlConvert.ToString(DataProDohlaseni.ChranenyTrh)))));

            root.Add(formular);

            // The declaration states version 1.0 and utf-8 with no standalone attribute.
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
        }

        /// <summary>
        /// Returns null when email, ISDS report and protocol version are all blank, so SENDER
        /// appears only with at least one attribute. Each attribute is set only for a non-blank
        /// value.
        /// </summary>
        private XElement VytvorSenderElement(XNamespace ns)
        {
            var maSender = !string.IsNullOrWhiteSpace(DataProDohlaseni.EmailNotifikace)
                           || !string.IsNullOrWhiteSpace(DataProDohlaseni.IsdsReport)
                           || !string.IsNullOrWhiteSpace(DataProDohlaseni.VerzeProtokolu);

            if (!maSender)
            {
                return null;
            }

            var sender = new XElement(ns + "SENDER");
            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.EmailNotifikace))
            {
                sender.SetAttributeValue("EmailNotifikace", DataProDohlaseni.EmailNotifikace);
            }

            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.IsdsReport))
            {
                sender.SetAttributeValue("ISDSreport", DataProDohlaseni.IsdsReport);
            }

            if (!string.IsNullOrWhiteSpace(DataProDohlaseni.VerzeProtokolu))
            {
                sender.SetAttributeValue("VerzeProtokolu", DataProDohlaseni.VerzeProtokolu);
            }

            return sender;
        }

        /// <summary>
        /// Returns null for blank input; callers pass the result straight into XElement content,
        /// where null adds nothing.
        /// </summary>
        private XElement VytvorNepovinnyElement(XNamespace ns, string elementName, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            return new XElement(ns + elementName, value);
        }

        /// <summary>
        /// Resolves the export path from the folder field and throws with a message when the field
        /// is blank or the folder does not exist. The file name carries the date and the time to
        /// the second.
        /// </summary>
        private string DejPlnouCestuXmlSouboru()
        {
            string slozka = Convert.ToString(NazevSouboru.Data);
            if (string.IsNullOrWhiteSpace(slozka))
            {
                throw new InvalidOperationException("Není zadaná cesta pro uložení XML souboru.");
            }

            if (!Directory.Exists(slozka))
            {
                throw new InvalidOperationException("Zadaná cesta pro uložení XML neexistuje.");
            }

            var nazevSouboru = "REGZELDOPL_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml";
            return Path.Combine(slozka, nazevSouboru);
        }
    }
}
