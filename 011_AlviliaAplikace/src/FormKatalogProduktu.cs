/*
 * Product catalogue form that builds the Export and Import menus and wires each button to a
 * handler that passes the work on to export, import or communication routines. GenerujMenu reads
 * the e-shop types stored in the database once, and adds some buttons only when a matching e-shop
 * record exists. Most handlers are thin wrappers; some first refuse with a message when no
 * matching e-shop record exists. The package export writes an .xlsx file itself, and the remote
 * import logs in over HTTP and calls an import endpoint with the token it gets back. A static
 * routine posts an XML snapshot of changed products and stock, and keeps a stored timestamp so
 * that later runs send only newer changes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Export.Xl;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The primary constructor passes the optional task, null by default, straight to the
    /// FormKniha&lt;Produkt&gt; base.
    /// </summary>
    public class FormKatalogProduktu(AXFormTask task = null) : FormKniha<Produkt>(task)
    {
        /// <summary>
        /// Builds the Export and Import menus. Feed buttons for specific e-shops appear only when
        /// an e-shop of that type exists in the catalogue. The Torravio, HEUREKA, MALL, KASA and
        /// package export buttons always appear.
        /// </summary>
        public override void GenerujMenu()
        {
            // The base menu setup runs first, and the Export and Import menus built below are then
            // appended to AkceGroup.
            base.GenerujMenu();

            // One query loads the type of every e-shop record into a list, so each eshopy.Any
            // check below is an in-memory test rather than another database query. Duplicate types
            // do no harm because Any only asks whether one exists. With no e-shops the list is
            // empty, and only the unconditional buttons are added.
            var eshopy = DatovyProstor.Query<Eshop>().Select(x => x.Typ).ToList();

            // The Export drop-down is filled with all its buttons first and attached to AkceGroup
            // only at the end of the export section.
            var tlacitkoExportu = new AXMenu(this, "export") { ImageName = "MoveUp" };

            tlacitkoExportu.Enabled = true;
            tlacitkoExportu.Caption = "Export";

            var tlacitkoTorravioToXmlExportu = new AXMenuButton(this, "xmlfeed");

            tlacitkoTorravioToXmlExportu.Enabled = true;
            tlacitkoTorravioToXmlExportu.ImageName = "ExportToXML";
            tlacitkoTorravioToXmlExportu.Caption = "XML feed Torravio";
            tlacitkoTorravioToXmlExportu.Clicked += XmlFeedTorravio_Clicked;

            tlacitkoExportu.Items.Add(tlacitkoTorravioToXmlExportu);


            // Each conditional block follows the same pattern: create a button, set its caption
            // and icon, hook its Clicked handler, and add it to the Export menu only when the list
            // holds that e-shop type.
            if (eshopy.Any(x => x == EshopyEnum.Shoptet))
            {
                var tlacitkoTorravioToXmlShoptetExportu = new AXMenuButton(this, "shoptet");

                tlacitkoTorravioToXmlShoptetExportu.Enabled = true;
                tlacitkoTorravioToXmlShoptetExportu.Caption = "XML feed SHOPTET";
                tlacitkoTorravioToXmlShoptetExportu.ImageName = "ExportToXML";
                tlacitkoTorravioToXmlShoptetExportu.Clicked += XmlFeedShoptet_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoTorravioToXmlShoptetExportu);
            }

            if (eshopy.Any(x => x == EshopyEnum.Fastcentrik))
            {

                var tlacitkoFastToXmlExportu = new AXMenuButton(this, "fastcentrik");

                tlacitkoFastToXmlExportu.Enabled = true;
                tlacitkoFastToXmlExportu.Caption = "XML feed FASTCENTRIK";
                tlacitkoFastToXmlExportu.ImageName = "ExportToXML";
                tlacitkoFastToXmlExportu.Clicked += XmlFeedFastCentrik_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoFastToXmlExportu);
            }

            if (eshopy.Any(x => x == EshopyEnum.Tordevel))
            {
                var tlacitkoCSVexportuR = new AXMenuButton(this, "tordevel");
                tlacitkoCSVexportuR.Enabled = true;
                tlacitkoCSVexportuR.Caption = "CSV feed TORDEVEL";
                tlacitkoCSVexportuR.ImageName = "ExportToCSV";
                tlacitkoCSVexportuR.Clicked += ExportXmlFeedTordevel_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoCSVexportuR);
            }

            if (eshopy.Any(x => x == EshopyEnum.Nordadex360))
            {
                var tlacitkoCSVexport360 = new AXMenuButton(this, "ypsilon");
                tlacitkoCSVexport360.Enabled = true;
                tlacitkoCSVexport360.Caption = "CSV feed Novotný";
                tlacitkoCSVexport360.ImageName = "ExportToCSV";
                tlacitkoCSVexport360.Clicked += ExportCsvFeedYpsilon_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoCSVexport360);


            }

            if (eshopy.Any(x => x == EshopyEnum.Skolaservis))
            {

                var tlacitkoCSVexportusk = new AXMenuButton(this, "skolaservis");
                tlacitkoCSVexportusk.Enabled = true;
                tlacitkoCSVexportusk.Caption = "CSV feed SKOLASERVIS";
                tlacitkoCSVexportusk.ImageName = "ExportToCSV";
                tlacitkoCSVexportusk.Clicked += ExportCsvSkolaservis_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoCSVexportusk);
            }

            if (eshopy.Any(x => x == EshopyEnum.Binargon))
            {
                var tlacitkoExportBinargonLorrenia = new AXMenuButton(this, "Binargon");
                tlacitkoExportBinargonLorrenia.Enabled = true;
                tlacitkoExportBinargonLorrenia.Caption = "CSV feed BINARGON";
                tlacitkoExportBinargonLorrenia.ImageName = "ExportToCSV";
                // The handler hooked here, Eshop_Clicked, uploads only for one licence owner; for
                // any other licence it just shows and hides the wait window.
                tlacitkoExportBinargonLorrenia.Clicked += Eshop_Clicked;
                tlacitkoExportu.Items.Add(tlacitkoExportBinargonLorrenia);
            }

            if (eshopy.Any(x => x == EshopyEnum.Dalvotia))
            {
                var tlacitkoExportDalvotia = new AXMenuButton(this, "Dalvotia");
                tlacitkoExportDalvotia.Enabled = true;
                tlacitkoExportDalvotia.Caption = "CSV feed Dalvotia";
                tlacitkoExportDalvotia.ImageName = "ExportToCSV";
                tlacitkoExportDalvotia.Clicked += EshopDalvoTia_Clicked;
                tlacitkoExportu.Items.Add(tlacitkoExportDalvotia);
            }

            if (eshopy.Any(x => x == EshopyEnum.Fordist))
            {

                var tlacitkoFORDIST = new AXMenuButton(this, "Fordist");

                tlacitkoFORDIST.Enabled = true;
                tlacitkoFORDIST.Caption = "XML feed FORDIST";
                tlacitkoFORDIST.ImageName = "ExportToXML";
                tlacitkoFORDIST.Clicked += XmlFeedFORDIST_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoFORDIST);


            }
            if (eshopy.Any(x => x == EshopyEnum.B2BPneu))
            {
                var tlacitkoPneuB2B = new AXMenuButton(this, "pneub2b");
                tlacitkoPneuB2B.Enabled = true;
                tlacitkoPneuB2B.Caption = "XML feed B2BPneu";
                tlacitkoPneuB2B.ImageName = "ExportToXML";
                tlacitkoPneuB2B.Clicked += XmlFeedB2BPneu_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoPneuB2B);
            }
            if (eshopy.Any(x => x == EshopyEnum.Upgates))
            {
                var tlacitkoUpgates = new AXMenuButton(this, "upgates");
                tlacitkoUpgates.Enabled = true;
                tlacitkoUpgates.Caption = "XML feed UPGATES";
                tlacitkoUpgates.ImageName = "ExportToXML";
                tlacitkoUpgates.Clicked += XmlFeedUpgates_Clicked;

                tlacitkoExportu.Items.Add(tlacitkoUpgates);
            }

            // From here on, buttons are added whatever e-shops exist; several of their handlers
            // check for an e-shop record themselves when clicked.
            var tlacitkoHeurekaExportu = new AXMenuButton(this, "heureka");

            tlacitkoHeurekaExportu.Enabled = true;
            tlacitkoHeurekaExportu.ImageName = "ExportToXML";
            tlacitkoHeurekaExportu.Caption = "XML feed HEUREKA";
            tlacitkoHeurekaExportu.Clicked += XmlFeedHeureka_Clicked;

            tlacitkoExportu.Items.Add(tlacitkoHeurekaExportu);

            var tlacitkoMALL = new AXMenuButton(this, "mall");

            tlacitkoMALL.Enabled = true;
            tlacitkoMALL.Caption = "XML feed MALL";
            tlacitkoMALL.ImageName = "ExportToXML";
            tlacitkoMALL.Clicked += XmlFeedMall_Clicked;

            tlacitkoExportu.Items.Add(tlacitkoMALL);


            var tlacitkoKASA = new AXMenuButton(this, "kasa");

            tlacitkoKASA.Enabled = true;
            tlacitkoKASA.Caption = "XML feed KASA";
            tlacitkoKASA.ImageName = "ExportToXML";
            tlacitkoKASA.Clicked += XmlFeedKasa_Clicked;

            tlacitkoExportu.Items.Add(tlacitkoKASA);

            // The package export works on the rows selected in the grid rather than on an e-shop,
            // so it gets no e-shop condition.
            var tlacitkoBaleni = new AXMenuButton(this, "Baleni");

            tlacitkoBaleni.Enabled = true;
            tlacitkoBaleni.Caption = "Export balení do xls";
            tlacitkoBaleni.ImageName = "ExportToXML";
            tlacitkoBaleni.Clicked += ExportBaleniDoXls_Clicked;

            tlacitkoExportu.Items.Add(tlacitkoBaleni);




            AkceGroup.Items.Add(tlacitkoExportu);


            // The Import menu is built the same way: the first five buttons are always added, and
            // the last two depend on the e-shop list.
            var tlacitkoImportu = new AXMenu(this, "import") { ImageName = "MoveDown" };

            tlacitkoImportu.Enabled = true;
            tlacitkoImportu.Caption = "Import";

            var tlacitkoExportuXls = new AXMenuButton(this, "excel");

            tlacitkoExportuXls.Enabled = true;
            tlacitkoExportuXls.ImageName = "ExportToXLS";
            tlacitkoExportuXls.Caption = "Import z tabulky MS Excel";
            tlacitkoExportuXls.Clicked += TlacitkoNactiPodleXLS_Clicked;

            tlacitkoImportu.Items.Add(tlacitkoExportuXls);

            var tlacitkoExportuKodPrEshopXls = new AXMenuButton(this, "Kod Produkt Eshop");

            tlacitkoExportuKodPrEshopXls.Enabled = true;
            tlacitkoExportuKodPrEshopXls.ImageName = "ExportToXLS";
            tlacitkoExportuKodPrEshopXls.Caption = "Import kod produktu z tabulky MS Excel";
            tlacitkoExportuKodPrEshopXls.Clicked += TlacitkoNactiKodyPodleXLS_Clicked;

            tlacitkoImportu.Items.Add(tlacitkoExportuKodPrEshopXls);

            var tlacitkoExportuPodleXLSTypProduktu = new AXMenuButton(this, "excel");
            tlacitkoExportuPodleXLSTypProduktu.Enabled = true;
            tlacitkoExportuPodleXLSTypProduktu.ImageName = "ExportToXLS";
            tlacitkoExportuPodleXLSTypProduktu.Caption = "Import Typ produktu z tabulky MS Excel";
            tlacitkoExportuPodleXLSTypProduktu.Clicked += TlacitkoNactiTypProduktuPodleXLS_Clicked;

            tlacitkoImportu.Items.Add(tlacitkoExportuPodleXLSTypProduktu);

            var tlacitkoExportuPodleXLSVychLokace = new AXMenuButton(this, "excel");
            tlacitkoExportuPodleXLSVychLokace.Enabled = true;
            tlacitkoExportuPodleXLSVychLokace.ImageName = "ExportToXLS";
            tlacitkoExportuPodleXLSVychLokace.Caption = "Import Výchozí Lokace produktu z tabulky MS Excel";
            tlacitkoExportuPodleXLSVychLokace.Clicked += TlacitkoNactiVychLokaceProduktuPodleXLS_Clicked;

            tlacitkoImportu.Items.Add(tlacitkoExportuPodleXLSVychLokace);

            // Its handler gives no feedback when it finds no API URL for the e-shop type it looks
            // up.
            var tlacitkoImportuServant = new AXMenuButton(this, "servant");

            tlacitkoImportuServant.Enabled = true;
            tlacitkoImportuServant.ImageName = "ExportToXLS";
            tlacitkoImportuServant.Caption = "Import z Servantu";
            tlacitkoImportuServant.Clicked += Servant_Clicked;

            tlacitkoImportu.Items.Add(tlacitkoImportuServant);

            // This uses the same key "tordevel" as the export button, but it lives in the Import
            // menu and starts the import.
            if (eshopy.Any(x => x == EshopyEnum.Tordevel))
            {
                var tlacitkoCSVimportu= new AXMenuButton(this, "tordevel");
                tlacitkoCSVimportu.Enabled = true;
                tlacitkoCSVimportu.Caption = "CSV feed TORDEVEL";
                tlacitkoCSVimportu.ImageName = "ExportToCSV";
                tlacitkoCSVimportu.Clicked += ImportXmlFeedTordevel2_Clicked;

                tlacitkoImportu.Items.Add(tlacitkoCSVimportu);
            }
            if (eshopy.Any(x => x == EshopyEnum.Upgates))
            {
                // The key "upgates" is also used by the Export button, but this one runs the
                // product import.
                var tlacitkoUpgatesI = new AXMenuButton(this, "upgates");
                tlacitkoUpgatesI.Enabled = true;
                tlacitkoUpgatesI.Caption = "Import/Aktualizace produktu UPGATES";
                tlacitkoUpgatesI.ImageName = "Import/AktualizaceProduktu";
                tlacitkoUpgatesI.Clicked += XmlImportUpgates_Clicked;

                tlacitkoImportu.Items.Add(tlacitkoUpgatesI);
            }

            AkceGroup.Items.Add(tlacitkoImportu);


        }

        /// <summary>
        /// Logs in to a remote service with the current user's credentials, then asks it to run a
        /// product import and shows the server's reply text. The base address is the export API URL
        /// of the first e-shop record of the looked-up type. A null URL or a missing token ends the
        /// handler without a message. Because the handler is async void, every failure must be
        /// caught here (bad URL, HTTP status, JSON), and the catch shows it.
        /// </summary>
        private async void Servant_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The session is used only for the URL lookup but stays open for the whole HTTP
                // exchange.
                using (Session s = SupervisorCore.GetSession())
                {
                    string APIurl = s.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Servant).Select(x => x.APIUrlExport).FirstOrDefault();
                    if (APIurl != null)
                    {
                        using (HttpClient client = new HttpClient())
                        {
                            // The relative paths below resolve against this base; under standard
                            // Uri rules, a base without a trailing slash has its last path segment
                            // replaced.
                            client.BaseAddress = new Uri(APIurl);


                            // The wait window appears only after a URL was found, while the
                            // finally block calls HideWaitForm in every case.
                            SupervisorCore.ShowWaitWindow("Probíha komunikace se serverem Servant ...");


                            // The login body is a userDto with the logged-in user's name and
                            // password, serialized to JSON. StringContent defaults to text/plain,
                            // so the next line sets application/json.
                            var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(new userDto { UserName = Uzivatel.PrihlasenehyUzivatel.Name, Password = Uzivatel.PrihlasenehyUzivatel.Password }));
                            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                            var response = await client.PostAsync("api/login", content);
                            response.EnsureSuccessStatusCode(); // Ensure that the request was successful
                            string responseBody = await response.Content.ReadAsStringAsync();
                            // Property matching ignores case, so a field spelled jwtToken still
                            // fills JwtToken. A body of JSON null gives a null user, which the
                            // null-conditional check below handles.
                            var user = System.Text.Json.JsonSerializer.Deserialize<userDetailDto>(responseBody, new System.Text.Json.JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                            if (user?.JwtToken != null)
                            {
                                // The token is set as a Bearer default header on this client, so
                                // the following request carries it.
                                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", user?.JwtToken);
                                // Interpolating the bool false writes the text False, so the query
                                // string reads poslatvse=False.
                                HttpResponseMessage response2 = await client.GetAsync($"api/servant/ImportProducts?poslatvse={false}");
                                response2.EnsureSuccessStatusCode(); // Ensure that the request was successful
                                // The raw response body is shown to the user as the result
                                // message.
                                SupervisorCore.ShowDialogMessage(await response2.Content.ReadAsStringAsync());
                            }
                        }
                    }
                }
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

        private void EshopDalvoTia_Clicked(object sender, System.EventArgs e)
        {
            ExportProduktu.ExportKataloguDalvotia();
        }
        private void XmlFeedB2BPneu_Clicked(object sender, System.EventArgs e)
        {
            KomunikaceSFastcentrikem.ExportDostupnostiZboziDoB2BPneu();
        }
        private void XmlFeedUpgates_Clicked(object sender, System.EventArgs e)
        {
            KomunikaceUpgatesEshop.AktualizaceProduktuNaUpgatesEshop();
        }
        private void XmlImportUpgates_Clicked(object sender, System.EventArgs e)
        {
            KomunikaceUpgatesEshop.ImportProduktuZUpgatesEshop();
        }
        private void XmlAktualizaceUpgates_Clicked(object sender, System.EventArgs e)
        {
            KomunikaceUpgatesEshop.ImportPrezehleniProduktuZUpgatesEshop();
        }
        /// <summary>
        /// Asks for a target file with an .xml filter and a default name. It then writes the object
        /// returned by DejFeed as text serialized by Newtonsoft.Json; cancelling the dialog writes
        /// nothing.
        /// </summary>
        private void XmlFeedTorravio_Clicked(object sender, System.EventArgs e)
        {

            SaveFileDialog saveFileDialog1 = new()
            {
                Filter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*",
                DefaultExt = "xml",
                FileName = "xmlfeedTorravio.xml"
            };
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // WriteAllText creates the chosen file or overwrites it if it exists.
                System.IO.File.WriteAllText(saveFileDialog1.FileName, Newtonsoft.Json.JsonConvert.SerializeObject(Feeds.productFeed3Helper.DejFeed(null, true, true)));
            }
        }

        private void XmlFeedKasa_Clicked(object sender, System.EventArgs e)
        {
            if (!DatovyProstor.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Mall))
            {
                SupervisorCore.ShowDialogMessage("Pro funkční export, přidejte eshop do číselníků eshopů.");
                return;
            }
            ExportProduktu.ExportDoKasa(null);
        }
        /// <summary>
        /// Writes a header row of nine captions, then one row for every package of each selected
        /// product. Each row holds the product code, position as Poradi/count, barcode, weight,
        /// width, length, height, description and code, in the header's column order. Packages are
        /// read per product and ordered by Poradi, so three packages numbered 1 to 3 give rows 1/3,
        /// 2/3 and 3/3. A product with no packages gives no rows.
        /// </summary>
        private void ExportBaleniDoXls_Clicked(object sender, System.EventArgs e)
        {

            // With an empty grid selection nothing is exported and no file dialog opens.
            if (SelectedDataObjects.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Není vybrán žádný produkt");
                return;
            }
            // soubor stays null unless a file was actually created, and that later decides whether
            // opening it is offered; a cancelled dialog leaves it null.
            string soubor = null;
            try
            {
                using (SaveFileDialog saveFileDialog2 = new() { Filter = "excel files (*.xlsx)|*.xlsx", AddExtension = true, })
                {
                    if (saveFileDialog2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        SupervisorCore.ShowWaitWindow("načítám data ...");
                        // FileMode.Create truncates any existing file of that name.
                        using (var xlsFile = new System.IO.FileStream(saveFileDialog2.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                        {
                            soubor = saveFileDialog2.FileName;
                            // The exporter writes into the open stream. The nested usings dispose
                            // cells, rows, the sheet and then the document from the inside out,
                            // before the stream is flushed.
                            using (var document = DevExpress.Export.Xl.XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(xlsFile))
                            {
                                using (var sheet = document.CreateSheet())
                                {
                                    sheet.Name = "torravio export";

                                    using (var row = sheet.CreateRow())
                                    {
                                        foreach (string cel in new[] { "SKU", "balíky", "EAN", "váha", "šířka", "délka", "výška", "popis", "kód" })
                                        {
                                            using (var cell = row.CreateCell())
                                            {
                                                cell.Value = cel;
                                            }
                                        }
                                    }

                                    // abs counts processed products and celk is the total;
                                    // together they drive the percentage in the wait window.
                                    int abs = 0;
                                    int celk = SelectedDataObjects.Count;

                                    using (var ses = SupervisorCore.GetSession())
                                    {
                                        foreach (IAXDataDescription p in SelectedDataObjects)
                                        {
                                            // The selection key is cast to int to compare with
                                            // Produkt.Oid; a key of another type throws and lands
                                            // in the catch.
                                            int oid = (int)p.Key;
                                            var balik = ses.Query<BaleniProduktu>().Where(x => x.Produkt.Oid == oid).OrderBy(x => x.Poradi).ToList();

                                            abs += 1;
                                            // Example: with 3 selected products, after the second
                                            // one vzor is 2/3 ≈ 0.667, and Convert.ToInt32(66.67)
                                            // gives 67, so the window shows 67%.
                                            double vzor = Convert.ToDouble(abs) / celk;
                                            string proc = $"{Convert.ToInt32(vzor * 100)}%";
                                            SupervisorCore.ShowWaitWindow("vytvářím excel ...", proc);

                                            // This foreach has no braces of its own: its body is
                                            // the using block, so exactly one row is created per
                                            // package.
                                            foreach (BaleniProduktu baleni in balik)
                                            using (var row = sheet.CreateRow())
                                            {
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Produkt.Kod);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    // Poradi, a slash and the package count, e.g. 2/3
                                                    // for the second of three packages; the
                                                    // concatenation makes it a text cell.
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject((baleni.Poradi) + "/" + (balik.Count));
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.CarovyKod);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Vaha);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Sirka);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Delka);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Vyska);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Popis);
                                                }
                                                using (var cell = row.CreateCell())
                                                {
                                                    cell.Value = DevExpress.Export.Xl.XlVariantValue.FromObject(baleni.Kod);
                                                }
                                            }
                                        }
                                    }
                                }
                                
                            }
                            xlsFile.Flush();
                        }
                    }
                }
                if (soubor is not null)
                {
                    // The question is asked only after the file was written without an exception;
                    // answering Yes opens it through the shell with the program registered for
                    // .xlsx.
                    if (SupervisorCore.ShowDialogMessage("Přejete si vyexportovaný soubor otevřít?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        Process.Start(new ProcessStartInfo(soubor) { UseShellExecute = true });
                    }
                }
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
        /// When no e-shop record of the checked type exists, this refuses with a message asking the
        /// user to add an e-shop to the e-shop list. Otherwise it starts the export with a null
        /// argument.
        /// </summary>
        private void XmlFeedMall_Clicked(object sender, System.EventArgs e)
        {
            if (!DatovyProstor.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Mall))
            {
                SupervisorCore.ShowDialogMessage("Pro funkční export, přidejte eshop do číselníků eshopů.");
                return;
            }
            ExportProduktu.ExportDoMall(null);
        }
        /// <summary>
        /// Same guard-then-export pattern as the handler above, checked against its own e-shop
        /// type.
        /// </summary>
        private void XmlFeedFORDIST_Clicked(object sender, System.EventArgs e)
        {
            if (!DatovyProstor.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Fordist))
            {
                SupervisorCore.ShowDialogMessage("Pro funkční export, přidejte eshop do číselníků eshopů.");
                return;
            }
            ExportProduktu.ExportDoFordist(null);
        }

        /// <summary>
        /// Uploads the catalogue only when the licence owner's identification number equals the
        /// fixed value below. For any other licence, the wait window is shown and hidden and
        /// nothing is sent. Errors are shown to the user, and HideWaitForm runs in every case.
        /// </summary>
        private void Eshop_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Nahrávám katalog na eshop");

                if (SupervisorKlasikCore.IcoMajiteleLicence == "06668496") //eshop binargon
                    ExportProduktu.ExportKataloguNordadex();
  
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
        /// Posts an XML snapshot of exportable products changed since the last successful send,
        /// with each product's price and available stock in two warehouses. The send time is kept
        /// on an ExportProduktuEshop record whose Produkt is null, which serves as a catalogue-wide
        /// marker rather than a per-product entry.
        /// </summary>
        public static void ExportKataloguNordadex()
        {
            using (var ses = SupervisorCore.GetSession())
            {
                ExportProduktuEshop hy = ses.Query<ExportProduktuEshop>().FirstOrDefault(x => x.Produkt == null);
                // When no marker exists yet, a new one starting at DateTime.MinValue is created,
                // so the first run takes every flagged product whose change dates are later than
                // that minimum.
                if (hy is null) { hy = new ExportProduktuEshop(ses) { Odeslano = DateTime.MinValue }; }
                DateTime naposled = hy.Odeslano;
                // Because this time is taken before the query, changes saved while the query and
                // the post are running carry later timestamps and are caught on the next run.
                DateTime zacatekDotazu = DateTime.Now;
                // A product qualifies when it is flagged for export and either its own change date
                // or the latest stock recalculation among its balances is after the marker.
                // skladem1 and skladem2 sum the available quantity over the balances in the
                // warehouses coded "1" and "2".
                var seznamProduktu = ses.Query<Produkt>().Where(x => x.ExportovatDoEshopu && ((x.DatumPosledniZmeny > naposled) || (x.SkladoveZustatky.Max(y => y.PosledniZmenaNapoctu) > naposled))).Select(x => new { produkt = x.Kod, cena = x.Cena, skladem1 = x.SkladoveZustatky.Where(y => y.Sklad.Kod == "1").Sum(y => y.MnozstviKDispozici), skladem2 = x.SkladoveZustatky.Where(y => y.Sklad.Kod == "2").Sum(y => y.MnozstviKDispozici) }).ToList();

                // Each product becomes a produkt element holding kod, cena and the two stock sums,
                // all under one root element.
                var exportRoot = new System.Xml.Linq.XElement("export_katalogu_torravio");

                foreach (var item in seznamProduktu)
                {
                    exportRoot.Add(
                    new System.Xml.Linq.XElement("produkt",
                                  new System.Xml.Linq.XElement("kod", item.produkt),
                                  new System.Xml.Linq.XElement("cena", item.cena),
                                  new System.Xml.Linq.XElement("sklademBaska", item.skladem1),
                                  new System.Xml.Linq.XElement("sklademCeladna", item.skladem2)));
                }
                // The marker moves only when there was something to send and Post returned true.
                // With an empty list or a failed post it stays where it was, so the same changes
                // are sent again on the next run.
                if (seznamProduktu.Any() && Alvilia.Komunikace.EshopNordadex.Post(exportRoot))
                {
                    // The marker takes the time just before the query ran.
                    hy.Odeslano = zacatekDotazu;
                    hy.Save();
                }
            }
        }





        private async void ExportXmlFeedTordevel_Clicked(object sender, System.EventArgs e)
        {
            await BLYpsilon.ExportKataloguAsync();
        }

        private void ExportCsvFeedYpsilon_Clicked(object sender, System.EventArgs e)
        {
            ExportProduktu.ExportKataloguYpsilon();
        }

        private void ExportCsvSkolaservis_Clicked(object sender, System.EventArgs e)
        {
            ExportProduktu.ExportKataloguSkolaservis();
        }


        /// <summary>
        /// Runs the catalogue import asynchronously. Any failure is shown to the user, and
        /// HideWaitForm is called afterwards whether or not the import succeeded.
        /// </summary>
        private async void ImportXmlFeedTordevel2_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                await BLYpsilon.ImportZEshopTordevelKatalogAsync();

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

        private async void XmlFeedFastCentrik_Clicked(object sender, System.EventArgs e)
        {
            await KomunikaceSFastcentrikemV2.ExportDoFastCentrinkuFullAsync(null);

        }


        private void XmlFeedShoptet_Clicked(object sender, System.EventArgs e)
        {
            ChovaniProduktu.ExportDoShoptetu();
        }

        /// <summary>
        /// Checks for a matching e-shop record before exporting, like the other guarded feed
        /// handlers.
        /// </summary>
        private void XmlFeedHeureka_Clicked(object sender, System.EventArgs e)
        {
            if (!DatovyProstor.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Heureka))
            {
                SupervisorCore.ShowDialogMessage("Pro funkční export, přidejte eshop do číselníků eshopů.");
                return;
            }
            ChovaniProduktu.ExportDoHeureka();
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the buttons built in GenerujMenu are neither rebuilt
        /// nor re-enabled here.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }
        /// <summary>
        /// Unlike the other handlers, this one only writes a failure to the log at Error severity
        /// and shows no dialog, so the user sees no error message.
        /// </summary>
        private void TlacitkoNactiPodleXLS_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                Alvilia.Aplikace.ImportKatalogu.ImportProduktu();
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Error);
            }
        }

        /// <summary>
        /// Starts the import of product codes from a spreadsheet; this form adds no exception
        /// handling around it or around the two imports below.
        /// </summary>
        private void TlacitkoNactiKodyPodleXLS_Clicked(object sender, System.EventArgs e)
        {
            BLImportProduktu.ImportKodu(); 
        }

        private void TlacitkoNactiTypProduktuPodleXLS_Clicked(object sender, System.EventArgs e)
        {
            BLImportProduktu.Import_typ_produktu(); 
        }

        private void TlacitkoNactiVychLokaceProduktuPodleXLS_Clicked(object sender, System.EventArgs e)
        {
            BLImportProduktu.Import_vychozi_lokace();
        }





    }
}
