/*
 * Imports invoices from an XML data pack. The user picks a file, the form counts its invoice
 * elements and collects their requested numbers, and the Načti button hands the numbers, path,
 * overwrite flag and two configurations to ChovaniFakturyVystavene.ImportFakturXMLPohoda. The
 * import configuration (XML for FakturaImportConfig) and the VAT mapping (JSON for
 * VatMappingConfig) are database records found by fixed codes. Init loads both into the
 * nastaveniDto and vatMappingSettingsDto fields, and each Nastavení button reopens its editor and
 * replaces the matching field. Before calling the import, the button deserializes and checks both
 * configurations and stops with a dialog at the first failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Doklady.Ulohy;
using Alvilia.Aplikace.Forms;
using Newtonsoft.Json;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{


    public class FormImportFakturXMLPohoda : FormKlasik
    {
        private AXTextDataField TxtBoxJmenoSouboru;
        private AXTextDataField txtPocetFakturVsouboru;
        private AXButtonDataField ButtonImport;
        private AXButtonDataField ButtonNastaveni;
        private AXCheckBoxControl checkboxPrepsatDoklad;
        private AXMemoDataField MemoDataFieldProtokol;

        private AXButtonDataField ButtonNastaveniVAT;

        /// <summary>
        /// Holds the requested numbers of the file's invoices. It is set when a file is picked and
        /// set again at import time from the file named then.
        /// </summary>
        List<int> aCislaFaktur;

        public FormImportFakturXMLPohoda(AXFormTask task = null) : base(task) { }

        protected override void Init()
        {
            base.Init();

            TxtBoxJmenoSouboru = new AXTextDataField(this) { Name = "TxtBoxJmenoSouboru", Caption = "XML soubor s fakturami" };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;
            Add(TxtBoxJmenoSouboru);

            ButtonImport = new AXButtonDataField(this) { Name = "ButtonImport" };
            ButtonImport.Caption = "Načti";
            Add(ButtonImport);
            
            ButtonImport.Clicked += ButtonImport_Clicked;


            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol") { Caption = "Protokol" };
            Add(MemoDataFieldProtokol);

            txtPocetFakturVsouboru = new AXTextDataField(this) { Name = "txtPocetFakturVsouboru", Caption = "Počet faktur v souboru" };
            Add(txtPocetFakturVsouboru);




            checkboxPrepsatDoklad = new AXCheckBoxControl(this, "checkboxPrepsatDoklad");
            checkboxPrepsatDoklad.Caption = "Přepsat doklady";
            checkboxPrepsatDoklad.Checked = false;
            checkboxPrepsatDoklad.AlwaysEditable = true;
            Add(checkboxPrepsatDoklad);

            aCislaFaktur = new List<int>();



            // --- Tlačítko obecné nastavení importu;
            ButtonNastaveni = new AXButtonDataField(this) { Name = "ButtonNastaveni" };
            ButtonNastaveni.Caption = "Nastavení";
            Add(ButtonNastaveni);

            ButtonNastaveni.Clicked += ButtonNastaveni_Clicked;

            // If no record exists, Init itself asks whether to create one. Declining leaves
            // nastaveniDto null, which blocks the import until a configuration is saved through
            // the Nastavení button.
            nastaveniDto = LoadOrCreateImportConfig(codeSettingKey,false);
           

            ButtonNastaveniVAT = new AXButtonDataField(this) { Name = $"ButtonNastaveni DPH" };
            ButtonNastaveniVAT.Caption = "Nastavení";
            Add(ButtonNastaveniVAT);

            ButtonNastaveniVAT.Clicked += ButtonNastaveniVAT_Clicked;

            // Same prompt as above, for the VAT mapping. A null result here only shows up at
            // import time.
            vatMappingSettingsDto = LoadOrCreateVatMappingConfig(codeVatSetting);




        }


        /// <summary>
        /// Unlike the import, a file whose numbers cannot be read makes this handler throw, because
        /// GetInvoiceCountAndNumbers is called here without a try.
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            // Otevřít dialog pro vybrání souboru
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = string.Format("{0}{1}", SupervisorKlasikCore.Nastaveni.Importy, "\\Faktury");
                openFileDialog.DefaultExt = "XML";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    TxtBoxJmenoSouboru.Data = openFileDialog.FileName;
                }
            }

            string importniSoubor = null;
            if (TxtBoxJmenoSouboru.Data is string)
                importniSoubor = (string)TxtBoxJmenoSouboru.Data;

            if (importniSoubor == null)
            {
                throw new Exception("Nazadán importní soubor");
            }

            aCislaFaktur.Clear();

            (int pocet, List<int> cisla) result = GetInvoiceCountAndNumbers(importniSoubor);
            // The returned list replaces the cleared one, so the Clear call above only matters
            // when parsing throws.
            aCislaFaktur = result.cisla;

            // The shown count covers all invoice elements, so it can be larger than the number of
            // collected numbers.
            txtPocetFakturVsouboru.Data = result.pocet;
        }

        private async void ButtonImport_Clicked(object sender, EventArgs e)
        {
            // Nazev importniho XML souboru s fakturami
            string importniSoubor = null;

            if (TxtBoxJmenoSouboru.Data is string)
                importniSoubor = (string)TxtBoxJmenoSouboru.Data;

            // A blank path returns silently, without any dialog.
            if (string.IsNullOrWhiteSpace(importniSoubor))
                return;

            // The numbers are read again from the file named now. If they cannot be read, the
            // import still runs and reports the file itself.
            try
            {
                aCislaFaktur = GetInvoiceCountAndNumbers(importniSoubor).cisla;
            }
            catch (Exception)
            {
                aCislaFaktur = new List<int>();
            }

            // The checks run in order: configuration record present, its XML deserializable,
            // required fields filled, then VAT mapping readable. Any failure returns before the
            // import starts.
            if (nastaveniDto == null)
            {
                SupervisorCore.ShowDialogMessage("Konfigurace importu není načtena.", "", AXDialogButtons.OK);
                return;
            }

            // Deserializace konfigurace ze string → FakturaImportConfig
            FakturaImportConfig nastaveniImport;
            try
            {
                // Any exception from deserialization, including a null ConfigXml rejected by
                // StringReader, is shown with its message instead of escaping the handler.
                nastaveniImport = DeserializeConfig(nastaveniDto.ConfigXml);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage("Chyba při načítání konfigurace: " + ex.Message, "", AXDialogButtons.OK);
                return;
            }

            if (!ValidateConfig(nastaveniImport, out string chyba))
            {
                SupervisorCore.ShowDialogMessage("Konfigurace obsahuje chyby:\n" + chyba, "", AXDialogButtons.OK);
                return;
            }

            VatMappingConfig configVat;
            try
            {
                // An empty or blank MappingJson yields an empty mapping rather than an error. A
                // null vatMappingSettingsDto throws here and is reported by the same dialog.
                configVat = DeserializeJsonConfig(vatMappingSettingsDto.MappingJson);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowDialogMessage("Chyba při načítání vazební tabulky skupin DPH: " + ex.Message, "", AXDialogButtons.OK);
                return;
            }

            // Receives the numbers read from the file named in the field when the import starts.
            BLFaktury.ImportResult contr = await ChovaniFakturyVystavene.ImportFakturXMLPohoda(
                aCislaFaktur,
                importniSoubor,
                checkboxPrepsatDoklad.Checked,
                nastaveniImport,
                configVat
            );

            // The protocol is shown whatever the outcome; Result only chooses which closing dialog
            // follows.
            MemoDataFieldProtokol.Data = contr.Protocol;

            if (!contr.Result)
            {
                SupervisorCore.ShowDialogMessage("Dokončeno - vykytly se chyby", "", AXDialogButtons.OK);
                return;
            }

            SupervisorCore.ShowDialogMessage("Dokončeno - OK", "", AXDialogButtons.OK);
        }

        public override string GetCaption()
        {
            return "Import faktur XML POHODA";
        }

        public override bool? GuessReadOnly()
        {
            return false;
        }

        /// <summary>
        /// The argument goes to XmlDocument.Load, so it is a file path or URI rather than XML text.
        /// Example: three invoice elements, one of them without numberRequested, give (3, a list of
        /// two numbers). Non-numeric numberRequested text makes Convert.ToInt32 throw.
        /// </summary>
        public static (int pocet, List<int> cisla) GetInvoiceCountAndNumbers(string xmlContent)
        {
            var doc = new XmlDocument();
            doc.Load(xmlContent);

            // The prefixes used in the XPath below must be bound to the exact namespace URIs of
            // the file format, or elements will not match and the count will be zero.
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("dat", "http://www.stormware.cz/schema/version_2/data.xsd");
            ns.AddNamespace("inv", "http://www.stormware.cz/schema/version_2/invoice.xsd");
            ns.AddNamespace("typ", "http://www.stormware.cz/schema/version_2/type.xsd");

            var invoiceNodes = doc.SelectNodes("//dat:dataPackItem/inv:invoice", ns);

            var list = new List<int>();

            foreach (XmlNode inv in invoiceNodes)
            {
                var numberRequestedNode = inv.SelectSingleNode("inv:invoiceHeader/inv:number/typ:numberRequested", ns);
                if (numberRequestedNode != null)
                {
                    list.Add(Convert.ToInt32(numberRequestedNode.InnerText));
                }
            }

            return (invoiceNodes.Count, list);
        }


        /// <summary>
        /// Returns null when the user declines to create the record or cancels the editor for a new
        /// one, and the new object is then never saved. Cancelling the editor for an existing
        /// record returns its stored values unchanged. The values are copied into a DTO before the
        /// session is disposed at the end of the using block.
        /// </summary>
        private ImportSettingsDto LoadOrCreateImportConfig(string kod,bool openEditor = false)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                var settings = session.Query<ImportSettingsXML>().FirstOrDefault(x => x.Kod == kod);

                if (settings == null)
                {
                    var result= SupervisorCore.ShowDialogMessage("Nastavení importu nenalezeno. Chcete jej nyní vytvořit?", "",
                        AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question); 

                    if (result == SupervisorCore.AXDialogResultEnum.No)
                        return null;


                    // The object is only attached to the session here. It is persisted by Save
                    // only after the editor returns OK.
                    settings = new ImportSettingsXML(session)
                    {
                        Kod = kod,
                        Description = "Nastavení pro import faktur POHODA"
                    };

                    openEditor = true;
                }

                if (openEditor)
                {
                    var configType = typeof(FakturaImportConfig);

                    // Voláme editor konfigurace
                    var editor = new FormXmlConfigEditor(settings.ConfigXml, configType);
                    editor.Text = settings.Description;
                    if (editor.ShowDialog() == DialogResult.OK)
                    {
                        // Uložíme aktualizovaný XML do Xml
                        settings.ConfigXml = editor.ResultXml;
                        settings.Save();
                    }
                    else
                    {
                        if (session.IsNewObject(settings))
                            return null;
                    }
                }


                return new ImportSettingsDto()
                {
                    Kod = settings.Kod,
                    Description = settings.Description,
                    ConfigXml = settings.ConfigXml
                };
            }
        }
        /// <summary>
        /// Follows the same rules as LoadOrCreateImportConfig, using the JSON VAT mapping editor in
        /// place of the XML one.
        /// </summary>
        private VatMappingSettingsDto LoadOrCreateVatMappingConfig(string kod, bool openEditor = false)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                var settings = session.Query<VatMappingSettings>().FirstOrDefault(x => x.Kod == kod);

                if (settings == null)
                {
                    var result = SupervisorCore.ShowDialogMessage(
                        "Nastavení mapování DPH nebylo nalezeno. Chcete jej nyní vytvořit?", "",
                        AXDialogButtons.YesNo, AXDialogIcons.Question);

                    if (result == AXDialogResultEnum.No)
                        return null;

                    settings = new VatMappingSettings(session)
                    {
                        Kod = kod,
                        Description = "Mapování sazeb DPH mezi Pohodou a interním systémem"
                    };

                    openEditor = true;
                }

                if (openEditor)
                {
                    // Zavoláme editor s aktuální hodnotou
                    var editor = new FormJsonVatMappingEditor(settings.MappingJson);
                    editor.Text = settings.Description;

                    if (editor.ShowDialog() == DialogResult.OK)
                    {
                        settings.MappingJson = editor.ResultJson;
                        settings.Save();
                    }
                    else
                    {
                        if (session.IsNewObject(settings))
                            return null;
                    }
                }

                return new VatMappingSettingsDto()
                {
                    Kod = settings.Kod,
                    Description = settings.Description,
                    MappingJson = settings.MappingJson
                };
            }
        }

        /// <summary>
        /// Always opens the editor, and the result replaces nastaveniDto. A null result (creation
        /// declined, or a new record cancelled) therefore also blocks the import until the
        /// configuration is set again.
        /// </summary>
        private void ButtonNastaveni_Clicked(object sender, EventArgs e)
        {
            var kod = codeSettingKey;
            nastaveniDto = LoadOrCreateImportConfig(kod, true);

            if (nastaveniDto == null)
            {
                SupervisorCore.ShowDialogMessage(
                    "Konfigurace nebyla načtena nebo nebyla uložena.",
                    "Zrušeno",
                    AXDialogButtons.OK,
                    SupervisorCore.AXDialogIcons.Information
                );
            }
        }
        private FakturaImportConfig DeserializeConfig(string configXml)
        {
            var serializer = new XmlSerializer(typeof(FakturaImportConfig));

            using (var reader = new StringReader(configXml))
            {
                return (FakturaImportConfig)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Adds one line for each missing required value and returns true only when no line was
        /// added. Example: a blank DokladovaRada and a blank UcetVynosu give two lines and false.
        /// </summary>
        private bool ValidateConfig(FakturaImportConfig config, out string chyba)
        {
            // Provádění základní kontroly povinných záznamů
            var chybaList = new StringBuilder();

            if (string.IsNullOrWhiteSpace(config.DokladovaRada))
                chybaList.AppendLine("Není vyplněna řada dokladu.");

            if (string.IsNullOrWhiteSpace(config.UcetVynosu))
                chybaList.AppendLine("Není vyplněn účet výnosů.");            

            chyba = chybaList.ToString();
            return string.IsNullOrEmpty(chyba);
        }

        private VatMappingSettingsDto vatMappingSettingsDto;
        private ImportSettingsDto nastaveniDto;

        /// <summary>
        /// Codes by which the two settings records are looked up and created. Changing them means
        /// the existing records are no longer found.
        /// </summary>
        private const string codeSettingKey = "IMPORT_FAKTUR_POHODA";

        const string codeVatSetting = "IMPORT_FAKTUR_POHODA_VAT";

        /// <summary>
        /// A null Items list is replaced with an empty BindingList so that later code can enumerate
        /// it without a null check.
        /// </summary>
        private VatMappingConfig DeserializeJsonConfig(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return new VatMappingConfig();
            }

            var prevodTabulka = JsonConvert.DeserializeObject<VatMappingConfig>(json);

            if (prevodTabulka.Items == null)
            {
                prevodTabulka.Items = new BindingList<VatMappingItem>();
            }

            return prevodTabulka;
        }



        /// <summary>
        /// Same pattern as ButtonNastaveni_Clicked, but it replaces vatMappingSettingsDto.
        /// </summary>
        private void ButtonNastaveniVAT_Clicked(object sender, EventArgs e)
        {
            var kod = codeVatSetting;
            vatMappingSettingsDto = LoadOrCreateVatMappingConfig(kod, true);

            if (vatMappingSettingsDto == null)
            {
                SupervisorCore.ShowDialogMessage(
                    "Konfigurace nebyla načtena nebo nebyla uložena.",
                    "Zrušeno",
                    AXDialogButtons.OK,
                    SupervisorCore.AXDialogIcons.Information
                );
            }
        }


    }



}
