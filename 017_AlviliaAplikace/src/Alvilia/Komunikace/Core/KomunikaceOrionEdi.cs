using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using static Alvilia.Komunikace.Core.OrionEdi;
using static Alvilia.Komunikace.Core.OrionEdi.Invoic;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
 namespace Alvilia.Komunikace.Core
{

    public static class KomunikaceOrionEdi
    {

        private const string fileName = "O";


        private const int EdiHeaderTextLength = 70;
        private const int EdiHeaderTextLineCount = 5;

        [GodFunction]
        public static async Task ImportObjednavekZOrionEdi()

        {
            SupervisorCore.ShowWaitWindow("Probíhá import objednávek z ORION EDI", null);


            string log = $"Začátek importu v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";

            Dictionary<string, string> naimportovane = new Dictionary<string, string>();


            DatovyProstor<ObjednavkaDosla> fd = new DatovyProstor<ObjednavkaDosla>("import objednávek z ORION EDI");
            fd.SuspendAfterSaved = true;

            using (var prostor = fd)
            {
                try
                {
                    var session = prostor.Session;
                    var eshop = session
                        .Query<Eshop>()
                        .Where(x => x.Typ == EshopyEnum.Edi && x.Importovat)
                        .FirstOrDefault();

                    // The FTP settings are held in static fields, so an import and an export run
                    // at the same time overwrite each other's values.
                    ftpServer = eshop.FTPServer;
                    userName = eshop.FTPServerUserName;
                    password = eshop.FTPServerPassword;
                    ftpPort = eshop.FTPPort.ToString();
                    ftpFolder = eshop.FTPFolder;

                    if (string.IsNullOrEmpty(ftpServer)
                        || string.IsNullOrEmpty(userName)
                        || string.IsNullOrEmpty(password))
                    {
                        log += $"Import ORION EDI nemá nastavenou nutnou konfiguraci.{Environment.NewLine}";
                        throw new Exception($"Import ORION EDI nemá nastavenou nutnou konfiguraci.");
                    }

                    // Only files whose names start with the order prefix are taken, even if the
                    // download returns other files too.
                    var soubory = FTP.StahniVseZFTP(ftpServer, ftpFolder, userName, password, zacinaNa: fileName).Where(x => x.Item1.StartsWith(fileName)).ToList();

                    IList<string> naimportovaneObjednavky = new List<string>();

                    foreach (var soubor in soubory)
                    {
                        // What an earlier file left unsaved is dropped, so it is not saved with this file's order.
                        prostor.Cancel();
                        try
                        {
                            var nazevSouboru = soubor.Item1;
                            XElement ediSoubor = XElement.Parse(soubor.Item2);

                            var xmlOrder = soubor.Item2;

                            OrionEdi orionEdiObj = new OrionEdi();

                            orionEdiObj.OrionEdiOrders = new Orders();

                            var order = orionEdiObj.OrionEdiOrders.Load(xmlOrder);
                            var cislo = order.Body.DocHeader.DocNumber;
                            var fid = order.Header.MessageId;

                            session.Query<ObjednavkaDosla>().Where(x => x.HS_Obj == cislo).Select(x => x.Cislo);


                            var ulozit = true;
                            ObjednavkaDosla objednavka = null;

                            var xDocHeader = order.Body.DocHeader;

                            // An order whose number is already stored is skipped, but its file is
                            // not archived, so it is read again on every run.
                            if (!session.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo))
                            {
                                var sklad = eshop.Sklad?.GetDataObject(session) as Sklad;

                                var radaObjednavek = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.AktualniRok, string.IsNullOrWhiteSpace(eshop.KodRadyObjednavek) ? "EDI" : eshop.KodRadyObjednavek.Trim(), session);

                                objednavka = Doklad.Poridit<ObjednavkaDosla>(radaObjednavek);
                                // The issue date and time are joined into one string and parsed
                                // with the current culture's rules.
                                var cas = Convert.ToDateTime($"{xDocHeader.DocDateOfIssue} {xDocHeader.DocTimeOfIssue}");
                                objednavka.DatumPorizeni = cas;
                                objednavka.Datum = cas.Date;
                                objednavka.HS_Obj = cislo;
                                objednavka.CiziID = fid;
                                objednavka.Poznamka = ResolveLineTexts(order.Body.LineTexts);

                                // Automatic approval is decided before the lines and the customer
                                // are set, so it sees only the header and the note.
                                objednavka.Schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, objednavka.Schvaleno);

                                var glnOdberatel = order.Header.Sender;
                                var subjekt = session.Query<Subjekt>().Where(x => x.GlnSubjekt == glnOdberatel).FirstOrDefault();

                                // An unknown sender GLN stops the whole file; the customer must
                                // first be given this GLN by hand.
                                if (subjekt == null)
                                {
                                    var ico = order.Body.DocHeader.Party.Where(x => x.PartyQualifier == "BY").FirstOrDefault()?.TaxId;

                                    log += $"Objednávka ORION EDI obsahuje neznámé číslo GLN subjektu {glnOdberatel}. Prosím doplňte ho pro IČO {ico} .{Environment.NewLine}";
                                    throw new Exception($"Import ORION EDI nemá nastavenou nutnou konfiguraci.");
                                }

                                if (subjekt != null)
                                {
                                    objednavka.Subjekt = subjekt;
                                    await NastavAdresuSubjektu(order, objednavka, session);

                                    Dictionary<int, PozadavekNaProdukt> pozadavky = new Dictionary<int, PozadavekNaProdukt>();

                                    // Lines are taken in item number order, so the order lines
                                    // keep the sender's numbering no matter how the XML lists
                                    // them.
                                    foreach (var polozka in order.Body.LineItems.Item.OrderBy(x => x.ItemNumber))
                                    {
                                        var gtin = polozka.ArticleGtin;
                                        var idOdberatele = polozka.ArticleIdBuyer;
                                        var nazev = polozka.ArticleName;
                                        var mnozstvi = polozka.Quantity;
                                        decimal? cenaVynos;
                                        if (objednavka.Cenik?.CenySDani == false)
                                        {
                                            cenaVynos = (decimal?)polozka.NetPrice;
                                        }
                                        else
                                        {
                                            cenaVynos = (decimal?)polozka.NetPrice;
                                        }

                                        // The product is looked up by the supplier code first and
                                        // by the EAN only when that gives nothing.
                                        var produkt = ResolveProdukt(polozka.ArticleIdSupplier, gtin, idOdberatele, session);

                                        var pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka };


                                        if (produkt != null)
                                            pozadavek.Produkt = produkt;
                                        else
                                        {
                                            // An unknown product still makes a line, holding a
                                            // note to add it to the catalogue, so nothing from the
                                            // order is lost.
                                            pozadavek.Text1 = $"Založte toto zboží do katalogu: EAN {gtin} id dodavatele {polozka.ArticleIdSupplier} id odběratele {idOdberatele} s názvem {nazev}";
                                        }

                                        if (sklad != null)
                                        {
                                            pozadavek.Sklad = sklad;
                                        }

                                        pozadavek.Pozadovano = pozadavek.Mnozstvi = mnozstvi;
                                        pozadavek.Jednotka = ResolveJednotka(polozka.Unit, session);

                                        if (!eshop.NeprebiratCenyZEshopu)
                                        {
                                            if (cenaVynos != null)
                                            {
                                                pozadavek.CenaVynos = cenaVynos.Value;
                                            }

                                            if ((polozka.AllowanceTotal ?? 0) > 0)
                                            {
                                                // AllowanceTotal is a per-unit discount, so the
                                                // fixed discount is multiplied by quantity, e.g. 12
                                                // units at 1.50 give a fixed discount of 18.
                                                pozadavek.Sleva = (float)((double)polozka.Quantity * polozka.AllowanceTotal ?? 0);
                                                pozadavek.PevnaSleva = true;
                                            }
                                        }

                                        pozadavek.Poznamka = polozka.FreeText;

                                        // DateTime.MinValue marks a line without a delivery date,
                                        // and then the line keeps its own date.
                                        if (polozka.DeliveryDate != DateTime.MinValue)
                                            pozadavek.Datum = ResolveDatumDodani(polozka.DeliveryDate, polozka.DeliveryTime);
                                    }
                                }
                                else
                                {
                                    ulozit = false;
                                }

                                if (ulozit)
                                {


                                    // A transport mode of "0" means the buyer arranges transport;
                                    // any other value maps to delivery by the supplier.
                                    var dopravaNazev = order.Body.DocHeader.TransportMode == "0" ? "ODBERATELEM" : "DODAVATELEM";

                                    var dopravaDefinove = session.Query<EshopZpusobDodaniUhrady>()
                                      .Where(x => x.Kod == dopravaNazev)
                                      .FirstOrDefault();


                                    if (dopravaDefinove != null)
                                    {
                                        if (dopravaDefinove.ZpusobDodani != null)
                                            objednavka.ZpusobDodani = dopravaDefinove.ZpusobDodani;

                                        if (dopravaDefinove.ZpusobUhrady != null)
                                            objednavka.ZpusobUhrady = dopravaDefinove.ZpusobUhrady;
                                    }




                                    var uhrada = objednavka.ZpusobUhrady;


                                    // A deposit invoice is made only when payment is by deposit or
                                    // card and the order template names a number series for
                                    // deposits.
                                    if (uhrada?.Typ == Alvilia.Aplikace.ZpusobUhrady.TypZpusobuUhradyEnum.Záloha || uhrada?.Typ == Alvilia.Aplikace.ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                                    {

                                        var konfigurace = objednavka.Sablona as SablonaObjednavkaDosla;

                                        if (konfigurace != null && !string.IsNullOrWhiteSpace(konfigurace.KodRadyZVHodnota))
                                        {
                                            var kod = konfigurace.KodRadyZVHodnota?.Trim();
                                            var test = "";
                                            var radaZalohy = RadaDokladu.DejRadu(typeof(ZalohaVystavena), UcetniRok.DejRokProDatum(DateTime.Today, session), kod, session);

                                            if (radaZalohy == null)
                                            {
                                                ulozit = false;
                                            }
                                            // The deposit invoice is created even when no number
                                            // series was found, because the flag above only blocks
                                            // the save later on.
                                            var zvVydana = Doklad.Poridit<ZalohaVystavena>(radaZalohy);



                                            if (zvVydana == null || !zvVydana.NactiPohybyZObjednavekDoslych(new ObjednavkaDosla[] { objednavka }, ref test))
                                            {
                                                ulozit = false;
                                            }

                                            // A card payment keeps its own method on the deposit
                                            // invoice; any other deposit is paid by bank transfer.
                                            if (uhrada.Typ == Alvilia.Aplikace.ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                                            {
                                                zvVydana.ZpusobUhrady = uhrada;
                                            }
                                            else
                                            {
                                                zvVydana.ZpusobUhrady = session.Query<Alvilia.Aplikace.ZpusobUhrady>().Where(x => x.Typ == Alvilia.Aplikace.ZpusobUhrady.TypZpusobuUhradyEnum.Převodem).FirstOrDefault();
                                            }
                                            zvVydana.Validate();
                                        }
                                    }

                                }
                            }

                            if (ulozit)
                            {
                                // The order number is checked again right before saving, because
                                // the same number can come in twice in one batch.
                                if (session.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo))
                                {
                                    log += $" neopdařilo se uložit objednávku {cislo} již existuje";
                                    continue;
                                }

                                if (prostor.Save(true))
                                {
                                    log += $"{cislo}---->{objednavka?.ThisString}{Environment.NewLine}";
                                    // Dictionary.Add throws when two files carry the same message
                                    // id; the outer catch then logs that file as failed.
                                    naimportovane.Add(fid, objednavka.Cislo.ToString());
                                    // Only files whose order was saved are collected, so files
                                    // that failed stay on the server and are tried again next run.
                                    naimportovaneObjednavky.Add(nazevSouboru);
                                }
                                else
                                {
                                    log += $"{prostor.Exception?.ToStringAdv() ?? $" neopdařilo se uložit objednávku {cislo}"}";
                                    if (prostor.Exception != null)
                                    {
                                        SupervisorCore.LogException(prostor.Exception);
                                    }
                                }
                            }

                            // The reference is cleared so the next file cannot reuse this order.
                            objednavka = null;
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            log += ex.ToStringAdv();
                        }
                    }

                    var naimportovaneSouboryObjednavek = naimportovaneObjednavky.ToArray();
                    // Archiving happens once, after all files are processed, so a failure before
                    // this point leaves every file on the server.
                    FTP.PresunSouboryNaFTP(ftpServer, ftpFolder, userName, password, naimportovaneSouboryObjednavek, toFolder: "archiv");
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    log += $"Nepodařil se import objednávky v čase {DateTime.Now}{ex.ToStringAdv()}{Environment.NewLine}";
                }
            }

            log += $"Dokončen import objednávek z ORION EDI {DateTime.Now}{Environment.NewLine}";

            SupervisorCore.LogEvent($"Import objednávek z ORION EDI {DateTime.Now}", log, LogSeverityEnum.Information);
            SupervisorCore.HideWaitForm();
        }

        private static Jednotka ResolveJednotka(string unit, Session session) =>
           session.Query<Jednotka>().Where(x => x.ISOKod == unit).FirstOrDefault();

        [GodFunction]
        public static void ExportFakturyVystaveneDoOrionEdiTest()
        {
            for (int i = 4000; i < 4100; i++)
            {

                ExportFakturyVystaveneDoOrionEdi(i, "1");
            }
        }
        [GodFunction]
        public static bool ExportFakturyVystaveneDoOrionEdi(int oid, string testFlag = "0")
        {
            SupervisorCore.ShowWaitWindow("Exportuji do ORION EDI...");

            string log = $"Začátek importu v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";
            string cislo = string.Empty;

            try
            {
                using var prostor = new DatovyProstor<ObjednavkaDosla>("Export faktury vydané z ORION EDI");
                prostor.SuspendAfterSaved = true;

                var session = prostor.Session;
                var eshop = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Edi && x.Exportovat).FirstOrDefault();


                ftpServer = eshop.FTPServer;
                userName = eshop.FTPServerUserName;
                password = eshop.FTPServerPassword;
                ftpPort = eshop.FTPPort.ToString();
                // Invoices always go to this fixed folder, whatever folder the shop record names.
                ftpFolder = $"faktury";

                if (testFlag == "0")
                {
                    if (string.IsNullOrEmpty(ftpServer)
                        || string.IsNullOrEmpty(userName)
                        || string.IsNullOrEmpty(password))
                    {
                        log += $"Export ORION EDI nemá nastavenou nutnou konfiguraci.{Environment.NewLine}";
                        throw new Exception($"Import ORION EDI nemá nastavenou nutnou konfiguraci.");
                    }
                }
                var pathTemp = Path.GetTempPath();


                // An unknown invoice id returns false without logging anything.
                if (session.Query<FakturaVystavena>().Where(x => x.Oid == oid).FirstOrDefault() is not FakturaVystavena fv)
                {

                    return false;
                }

                cislo = fv.Cislo.ToString();

                var sablonaMapovani = fv.PravniSubjektJmeno;
                var fvico = fv.Ico;
                var fvdic = fv.DIC;
                var kontakt = new ISDOCNet.Contact(fv.ProvozovnaKontaktniJmeno, fv.ProvozovnaKontaktniTelefon, fv.ProvozovnaKontaktniEmail);
                // The receiver GLN is read from the customer's company and the orderer GLN from
                // the customer itself; if either is missing the export stops with an error.
                var ediKupujici = fv.Subjekt?.Firma?.GlnSubjekt ?? throw new Exception($"Subjekt s názvem {sablonaMapovani} s IČO {fvico} nemá nastven EDI identifikátor firmy GLN.");
                var ediOdberatel = fv.Subjekt?.GlnSubjekt ?? throw new Exception($"Subjekt s názvem {sablonaMapovani} s IČO {fvico} nemá nastven EDI identifikátor firmy GLN.");
                var ediProdavajici = SupervisorKlasikCore.FirmaMajiteleLicence.GlnSubjekt ?? throw new Exception($"Držitel licence s IČO {SupervisorKlasikCore.FirmaMajiteleLicence.Ico} nemá nastven EDI identifikátor firmy GLN.");

                var dodavatel = new ISDOCNet.PostalAddress(
                    ISDOCNet.Country.CzechRepulic(),
                    cityName: fv.SubjektSidlo?.Obec,
                    streetName: fv.SubjektSidlo?.Ulice,
                    buildingNumber: (fv.SubjektSidlo?.CisloPopisne + "/" + fv.SubjektSidlo?.CisloOrientacni).Trim('/'),
                    postalZone: fv.SubjektSidlo?.PSC
                );
                if (!fv.DodaciAdresaShodna)
                {
                    var odberatel = new ISDOCNet.PostalAddress(ISDOCNet.Country.CzechRepulic(), cityName: fv.ProvozovnaAdresa?.Obec, streetName: fv.ProvozovnaAdresa?.Ulice, buildingNumber: (fv.ProvozovnaAdresa?.CisloPopisne + "/" + fv.ProvozovnaAdresa?.CisloOrientacni).Trim('/'), postalZone: fv.ProvozovnaAdresa?.PSC);
                }

                var firmaNazev = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
                var firmaico = SupervisorKlasikCore.FirmaMajiteleLicence.Ico;
                var firmadic = SupervisorKlasikCore.FirmaMajiteleLicence.Dic;
                var firmaobchrej = SupervisorKlasikCore.FirmaMajiteleLicence.ObchodniRejstrik;
                var firmakontakt = new ISDOCNet.Contact(firmaNazev, SupervisorKlasikCore.FirmaMajiteleLicence.VychoziTelefon.Cislo, SupervisorKlasikCore.FirmaMajiteleLicence.VychoziEmail.Email);

                var firmadod = new ISDOCNet.PostalAddress(ISDOCNet.Country.CzechRepulic(), cityName: SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec, streetName: SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice, buildingNumber: (SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.CisloPopisne + "/" + SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.CisloOrientacni).Trim('/'), postalZone: SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC);

                var xOrionMessage = new OrionMessage()
                {
                    Header = new Header()
                    {
                        MessageType = $"INVOIC",
                        Version = "3.0.0",
                        CreationDate = DateTime.Now.Date,
                        CreationTime = DateTime.Now.ToString("HH:mm"),
                        Receiver = ediKupujici,
                        Sender = ediProdavajici,
                        TestFlag = testFlag
                    },
                    Body = new Body()
                    {

                        MessageHeader = new MessageHeader()

                    }
                };

                var body = xOrionMessage.Body;
                var header = body.MessageHeader;
                header.CurrencyCode = fv.Mena.ISOKod;

                // Exchange details are filled only for a foreign currency, always against the
                // national currency at a rate of one unit.
                if (fv.Mena is Mena && fv.Mena.JeNarodniMena == false)
                {
                    var czk = session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

                    header.CurrencyTargetCode = czk.ISOKod;
                    header.CurrencyExchangeRate = (double)fv.KurzMeny;
                    header.CurrencyExchangeDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
                    header.CurrencyRateValue = "1";
                }

                header.DeliveryDate = fv.Skupiny?.LastOrDefault()?.DL?.Datum ?? DateTime.MinValue;
                header.DespatchAdviceDate = fv.Skupiny?.LastOrDefault()?.DL?.Datum ?? DateTime.MinValue;
                header.DespatchAdviceNumber = fv.DodanoDodacimiListy;
                header.DocFunction = "9";

                header.DocNumber = fv.Cislo.ToString();

                // A negative total makes the document a credit note, which points back to the
                // original invoice number and its date.
                if (fv.Castka < 0)
                {
                    header.DocType = DruhDokladu.dobropis;
                    header.ReferenceNumber = fv.CisloPuvodnihoDD.ToString();
                    // If the original number does not parse it becomes zero, and the lookup then
                    // finds no invoice and leaves the date empty.
                    long.TryParse(fv.CisloPuvodnihoDD, out long cisloPuvodnihoDokladu);


                    var puvodniFaktura = session.Query<FakturaVystavena>().Where(x => x.Cislo == cisloPuvodnihoDokladu).FirstOrDefault();
                    header.ReferenceNumberDate = puvodniFaktura?.DatumPorizeni.ToString("yyyy-MM-dd");
                }
                else
                {
                    header.DocType = DruhDokladu.faktura;
                }

                header.DueDate = fv.Splatna;
                header.IssueDate = fv.DatumPorizeni;
                header.TaxDate = fv.DUZP;
                header.DespatchDate = fv.Skupiny?.LastOrDefault()?.DL?.Datum ?? DateTime.MinValue;
                header.DeliveryDate = fv.Skupiny?.LastOrDefault()?.DL?.Datum ?? DateTime.MinValue;
                header.OrderNumber = fv.HS_Obj;

                if (fv.Pohyb?.Pozadavek?.Doklad?.Datum != null)
                    header.OrderNumberDate = (DateTime)fv.Pohyb?.Pozadavek?.Doklad?.Datum;
                header.OrderNumberTime = fv.Pohyb?.Pozadavek?.Doklad?.Datum.ToString("HH:mm");





                header.PaymentMeans = Invoic.ResolveZpusobUhrady(fv.ZpusobUhrady?.Kod);
                header.Registration = SupervisorKlasikCore.FirmaMajiteleLicence.ObchodniRejstrik;

                if (fv.SkupinaDPH?.JePrenesenaDanovaPovinnost ?? false)
                {
                    header.RegulatoryInformation = "Daň odvede zákazník.";
                }

                // "A" marks reverse charge and "N" marks normal VAT, the same on the header, each
                // line and each VAT row.
                header.ReverseCharge = fv.SkupinaDPH?.JePrenesenaDanovaPovinnost ?? false ? "A" : "N";

                header.CountryOfOrigin = "CZ";
                header.CurrencyCode = fv.Mena?.ISOKod ?? "CZK";
                header.ContractNumber = fv.EvidencniCisloDD;
                header.SupplierOrderNumber = fv.HS_Obj;

                ResolveLineTexts(header, fv);

                header.SupplierOrderNumberDate = fv.Pozadavek?.Datum ?? DateTime.MinValue;


                header.Party = new List<Party>();
                var redijekListParty = header.Party;

                DoplnKupujiciho(ediKupujici, fv, redijekListParty);
                DoplnObjednatele(ediOdberatel, fv, redijekListParty);
                DoplnMistoDodani(ediOdberatel, fv, redijekListParty);
                DoplnFakturacniMisto(ediKupujici, fv, redijekListParty);

                DoplnProdavajiciho(ediProdavajici, fv, redijekListParty);

                body.LineItems = new LineItems();

                var lineItemList = body.LineItems;
                lineItemList.Item = new List<Item>();

                int radekIndex = 0;

                foreach (RadekFakturyVystavene pohyb in fv.Radky)
                {
                    var item = new Item();
                    radekIndex++;

                    item.ItemNumber = radekIndex;
                    item.ArticleGtin = pohyb.Produkt?.EAN;
                    item.ArticleIdSupplier = pohyb.Produkt?.Kod;
                    item.ArticleName = pohyb.Produkt?.Nazev;
                    item.ItemType = ResolveItemType(pohyb);
                    item.Quantity = pohyb.Mnozstvi;
                    item.GrossPrice = (double)pohyb.Cena;
                    item.AllowanceRate = (double)pohyb.Sleva;
                    item.NetPrice = (double)pohyb.CenaBezDPHPoSleve;

                    // The per-unit allowance is the gross to net difference spread over the
                    // quantity, e.g. gross 120 and net 100 over 10 units give 2. A zero quantity
                    // divides by zero here.
                    item.AllowanceTotal = (double)((item.GrossPrice - item.NetPrice) / pohyb.Mnozstvi);



                    item.TotalPrice = (double)pohyb.CastkaBezDph;
                    item.VatRate = pohyb.SkupinaDPH.Sazba;
                    item.VatTotal = (double)(pohyb.CastkaSDph - pohyb.CastkaBezDph);
                    item.TotalPriceVat = (double)pohyb.CastkaSDph;
                    item.Unit = pohyb.Jednotka?.ISOKod;
                    item.ExciseDutyGroup = "220720";
                    // The excise base is the product's pure ethanol content times the quantity,
                    // rounded to two places, e.g. 0.2 per unit times 12 units gives 2.4.
                    double spotrebniDan = AXMath.Round(Convert.ToDouble(pohyb.Produkt?.CistyEtanol) * pohyb.Mnozstvi, 2);

                    item.ExciseDutyBasis = spotrebniDan;
                    // The duty is the excise base times the invoice's spirits rate, rounded to two
                    // places, e.g. 2.4 times 300 gives 720.
                    item.ExciseDuty = AXMath.Round(spotrebniDan * Convert.ToDouble(fv.SazbaDaneLih), 2);
                    item.ReverseCharge = pohyb.SkupinaDPH.JePrenesenaDanovaPovinnost ? "A" : "N";//reverse charge A pokud je pohyb v režimu přenesení daňové povinnosti.
                    item.CountryOfOrigin = pohyb.Produkt?.ZemePuvodu?.Kod ?? "";
                    item.DeliveryDate = pohyb.Skupina?.DL?.Datum ?? DateTime.MinValue;
                    item.OrderNumber = fv.HS_Obj;

                    if (fv.Pohyb?.Pozadavek?.Doklad?.Datum is not null)
                        item.OrderNumberDate = (DateTime)fv.Pohyb?.Pozadavek?.Doklad?.Datum;
                    item.OrderNumberTime = fv.Pohyb?.Pozadavek?.Doklad?.Datum.ToString("HH:mm");



                    item.SupplierOrderNumber = fv.HS_Obj;
                    item.SupplierOrderNumberDate = fv.Pohyb?.Pozadavek?.Doklad?.Datum ?? DateTime.MinValue;



                    item.DespatchAdviceNumber = pohyb.Skupina?.DL?.Cislo.ToString();
                    item.DespatchAdviceDate = pohyb.Skupina?.DL?.Datum ?? DateTime.MinValue;
                    item.DespatchAdviceTime = pohyb.Skupina?.DL?.Datum.ToString("HH:mm");







                    lineItemList.Item.Add(item);




                }


                body.Summary = new Summary();

                var summary = body.Summary;
                summary.NumberOfItems = fv.Radky.Count();
                // The total quantity is cut down to a whole number, so fractional quantities lose
                // their decimals.
                summary.TotalQuantity = (int)fv.Radky.Sum(x => x.Mnozstvi);
                summary.PriceInvoiced = (double)fv.Castka;
                summary.RemainsUnsettled = (double)fv.Castka;
                summary.ItemsPrice = (double)fv.Radky.Sum(x => x.Castka);
                summary.TaxableAmount = (double)fv.CastkaBezDPH;
                summary.RoundingDifference = (double)fv.CastkaZaokrouhleni;
                summary.TaxDetails = new TaxDetails();
                summary.TaxDetails.Vat = new List<Vat>();

                var taxDetails = summary.TaxDetails;
                taxDetails.VatTotal = (double)fv.CastkaDPH;
                taxDetails.ExciseDuty = (double)fv.Radky.Sum(x => x.SpotrebniDan);


                foreach (var radekDph in fv.RadkyDPH)
                {
                    var vat = new Vat();

                    vat.VatGroup = ResolveDanovaSkupina(radekDph.SkupinaDPH.DruhSazby);
                    vat.VatBasis = ((double)radekDph.ZakladCM);
                    vat.VatRate = radekDph.SkupinaDPH.Sazba;

                    vat.VatTotal = ((double)radekDph.DanPovinnostCM);
                    vat.ReverseCharge = radekDph.SkupinaDPH?.JePrenesenaDanovaPovinnost ?? false ? "A" : "N";
                    vat.LocalCurrency = ((double)radekDph.CelkemKC);

                    taxDetails.Vat.Add(vat);



                }

                var name = $"INVOIC_{fv.Cislo}.xml";

                var path = Path.Combine(pathTemp, name);
                new OrionEdi().OrionEdiInvoic.SerializeObject(xOrionMessage, path);
                int? port = default;

                // A missing or non-numeric port is passed as null, so the FTP layer picks the
                // port.
                if (int.TryParse(ftpPort, out int portcislo))
                {
                    port = portcislo;
                }

                var sb = new StringBuilder();

                StreamReader source = new StreamReader(path);

                sb.Append(source.ReadToEnd());

                using var memory = new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString()));
                {
                    FTP.NahrejNaFTP(ftpServer, ftpFolder, userName, password, name, memory, false, port);
                }

            }
            catch (System.Exception ex)
            {
                SupervisorCore.ShowException(ex);
                SupervisorCore.LogEvent($"Pro fakturu {cislo} se nezdařil vytvořit EDI soubor.", ex.Message, LogSeverityEnum.Error);
                SupervisorCore.HideWaitForm();
                return false;
            }


            SupervisorCore.HideWaitForm();

            return true;
        }

        /// <summary>
        /// Maps the VAT rate type to the EDI VAT group code; types not listed here and
        /// exempt-from-VAT give an empty string.
        /// </summary>
        private static string ResolveDanovaSkupina(DruhSazbyDPHEnum druhSazby)
        {
            switch (druhSazby)
            {
                case DruhSazbyDPHEnum.Není_předmětem_DPH: return string.Empty;
                case DruhSazbyDPHEnum.Druhá_snížená_Sazba: return "1.2";
                case DruhSazbyDPHEnum.Snížená_sazba: return "1";
                case DruhSazbyDPHEnum.Základní_sazba: return "2";
                case DruhSazbyDPHEnum.Osvobozeno: return "0";
            }

            return string.Empty;
        }

        private static string ResolveItemType(RadekFakturyVystavene radek)
        {
            return "Z";
        }

        private static void DoplnFakturacniMisto(string ediBuyer, FakturaVystavena fv, List<Party> partyList)
        {
            Party party = new Party
            {

                PartyQualifier = KvalifikatorPartnera.fakturacniMisto,
                PartyId = ediBuyer,
                PartyName = fv.PravniSubjektJmeno,
                Street = fv.SubjektSidlo?.Ulice + " " + (fv.SubjektSidlo?.CisloPopisne + "/" + fv.SubjektSidlo?.CisloOrientacni).Trim('/'),
                Place = fv.SubjektSidlo?.Obec,
                Postcode = fv.SubjektSidlo?.PSC,
                CountryCode = fv.SubjektSidlo?.Zeme?.Kod,
                CompanyId = fv.Ico,
                TaxId = fv.DIC,
                VatId = fv.DodavatelskeDIC,
                ContactType = fv.ProvozovnaKontaktniJmeno,
                ContactTel = fv.ProvozovnaKontaktniTelefon,
                ContactEmail = fv.ProvozovnaKontaktniEmail,
                ContactName = fv.ProvozovnaKontaktniJmeno
            };

            partyList.Add(party);
        }
        private static void DoplnMistoDodani(string ediReceiver, FakturaVystavena fv, List<Party> partyList)
        {

            Party party = new Party
            {

                PartyQualifier = KvalifikatorPartnera.místoDodani,
                PartyId = ediReceiver,
                PartyName =  fv.ProvozovnaJmeno ?? fv.ProvozovnaAdresa?.Adresat1,
                Street = fv.ProvozovnaAdresa?.Ulice + " " + (fv.ProvozovnaAdresa?.CisloPopisne + "/" + fv.ProvozovnaAdresa?.CisloOrientacni).Trim('/'),
                Place = fv.ProvozovnaAdresa?.Obec,
                Postcode = fv.ProvozovnaAdresa?.PSC,
                CountryCode = fv.ProvozovnaAdresa?.Zeme?.Kod,
                CompanyId = fv.Ico,
                TaxId = fv.DIC,
                VatId = fv.DodavatelskeDIC,
                ContactType = fv.ProvozovnaKontaktniJmeno,
                ContactTel = fv.ProvozovnaKontaktniTelefon,
                ContactEmail = fv.ProvozovnaKontaktniEmail,
                ContactName = fv.ProvozovnaKontaktniJmeno
            };

            partyList.Add(party);
        }

        private static void DoplnObjednatele(string ediReceiver, FakturaVystavena fv, List<Party> partyList)
        {
            Party party = new Party
            {
                PartyQualifier = KvalifikatorPartnera.objednatel,
                PartyId = ediReceiver,
                PartyName = fv.ProvozovnaJmeno ?? fv.ProvozovnaAdresa?.Adresat1,
                Street = fv.ProvozovnaAdresa?.Ulice + " " + (fv.ProvozovnaAdresa?.CisloPopisne + "/" + fv.ProvozovnaAdresa?.CisloOrientacni).Trim('/'),
                Place = fv.ProvozovnaAdresa?.Obec,
                Postcode = fv.ProvozovnaAdresa?.PSC,
                CountryCode = fv.ProvozovnaAdresa?.Zeme?.Kod ?? string.Empty,
                CompanyId = fv.Ico,
                TaxId = fv.DIC,
                VatId = fv.DodavatelskeDIC,
                ContactType = fv.ProvozovnaKontaktniJmeno,
                ContactTel = fv.ProvozovnaKontaktniTelefon,
                ContactEmail = fv.ProvozovnaKontaktniEmail,
                ContactName = fv.ProvozovnaKontaktniJmeno
            };

            partyList.Add(party);
        }

        private static void DoplnProdavajiciho(string ediSender, FakturaVystavena fv, List<Party> partyList)
        {
            Party party = new Party
            {
                PartyQualifier = KvalifikatorPartnera.dodavatel,
                PartyId = ediSender,
                PartyName = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev,
                Street = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice + " " + (SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.CisloPopisne + "/" + SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.CisloOrientacni).Trim('/'),
                Place = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec,
                Postcode = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC,

                CountryCode = ISDOCNet.Country.CzechRepulic().IdentificationCode,
                CompanyId = SupervisorKlasikCore.FirmaMajiteleLicence.Ico,
                TaxId = SupervisorKlasikCore.FirmaMajiteleLicence.Dic,
                VatId = SupervisorKlasikCore.FirmaMajiteleLicence.Dic,
                ContactType = fv.ProvozovnaKontaktniJmeno,
                ContactTel = SupervisorKlasikCore.FirmaMajiteleLicence.VychoziTelefon.Cislo,
                ContactEmail = SupervisorKlasikCore.FirmaMajiteleLicence.VychoziEmail.Email,
                ContactName = fv.ProvozovnaKontaktniJmeno,
                AccountNumber = fv.BankovniUcet?.Cislo,
                BankCode = fv.BankovniUcet?.KodBanky,
                BankName = fv.BankovniUcet?.Banka?.Nazev,
                IBAN = fv.BankovniUcet?.IBAN,
                SWIFT = fv.BankovniUcet?.BIC,
                VariableSymbol = fv.VariabilniSymbol,
                CountryName = fv.SubjektSidlo?.Zeme?.Kod
            };

            partyList.Add(party);
        }

        private static void DoplnKupujiciho(string ediBuyer, FakturaVystavena fv, List<Party> partyList)
        {
            Party party = new Party
            {


                 PartyQualifier = KvalifikatorPartnera.kupujici,
                PartyId = ediBuyer,
                PartyName = fv.PravniSubjektJmeno,
                Street = fv.SubjektSidlo?.Ulice + " " + (fv.SubjektSidlo?.CisloPopisne + "/" + fv.SubjektSidlo?.CisloOrientacni).Trim('/'),
                Place = fv.SubjektSidlo?.Obec,
                Postcode = fv.SubjektSidlo?.PSC,
                CountryCode = fv.SubjektSidlo?.Zeme?.Kod,
                CompanyId = fv.Ico,
                TaxId = fv.DIC,
                VatId = fv.DodavatelskeDIC,
                ContactType = fv.ProvozovnaKontaktniJmeno,
                ContactTel = fv.ProvozovnaKontaktniTelefon,
                ContactEmail = fv.ProvozovnaKontaktniEmail,
                ContactName = fv.ProvozovnaKontaktniJmeno
            };

            partyList.Add(party);

        }

        /// <summary>
        /// The invoice note goes into the header free texts, wrapped to 70 characters over at most
        /// 5 lines; an empty note leaves them unset.
        /// </summary>
        private static void ResolveLineTexts(MessageHeader h, FakturaVystavena fv)
        {
            if (string.IsNullOrWhiteSpace(fv.Poznamka))
            {
                return;
            }

            NastavVolneTexty(h, RozdelTextProEdi(fv.Poznamka, EdiHeaderTextLength, EdiHeaderTextLineCount));
        }

        private static IEnumerable<string> RozdelTextProEdi(string text, int delkaRadku, int pocetRadku)
        {
            var pocet = 0;

            // Windows and old Mac line endings are first turned into plain newlines, so each
            // source line is wrapped on its own.
            foreach (var radek in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                var zbytek = radek.Trim();

                // Wrapping stops once the requested number of lines has been produced, so any
                // further text is dropped without notice.
                while (!string.IsNullOrWhiteSpace(zbytek) && pocet < pocetRadku)
                {
                    var delka = Math.Min(delkaRadku, zbytek.Length);

                    // Only a line longer than the limit is broken, and then at the last space
                    // inside the limit; a space at position zero is ignored, so an unbroken word
                    // is cut hard at the limit.
                    if (zbytek.Length > delka)
                    {
                        var poraditelnaCast = zbytek.Substring(0, delka);
                        var posledniMezera = poraditelnaCast.LastIndexOf(' ');

                        if (posledniMezera > 0)
                        {
                            delka = posledniMezera;
                        }
                    }

                    var aktualniRadek = zbytek.Substring(0, delka).Trim();
                    // Leading spaces of the rest are trimmed so the next chunk does not start with
                    // the space where the break was made.
                    zbytek = zbytek.Length > delka ? zbytek.Substring(delka).TrimStart() : string.Empty;

                    if (!string.IsNullOrWhiteSpace(aktualniRadek))
                    {
                        yield return aktualniRadek;
                        pocet++;
                    }
                }

                // This check also runs between source lines, so blank lines after the limit is
                // reached are not scanned.
                if (pocet >= pocetRadku)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Lines past the tenth are ignored; the header has only ten free text fields.
        /// </summary>
        private static void NastavVolneTexty(MessageHeader h, IEnumerable<string> radky)
        {
            var cislo = 0;

            foreach (var radek in radky)
            {
                cislo++;

                switch (cislo)
                {
                    case 1: h.FreeText1 = radek; break;
                    case 2: h.FreeText2 = radek; break;
                    case 3: h.FreeText3 = radek; break;
                    case 4: h.FreeText4 = radek; break;
                    case 5: h.FreeText5 = radek; break;
                    case 6: h.FreeText6 = radek; break;
                    case 7: h.FreeText7 = radek; break;
                    case 8: h.FreeText8 = radek; break;
                    case 9: h.FreeText9 = radek; break;
                    case 10: h.FreeText10 = radek; break;
                }
            }
        }


        private static Orders.OrionMessage DejTestData()
        {
            XmlReader xmlReader = XmlReader.Create(@"C:\uzivatel\edi\order1.xml");
            var order = Orders.Deserialize(xmlReader);
            xmlReader.Close();

            return order;
        }

        private static DateTime ResolveDatumDodani(DateTime deliveryDate, string deliveryTime)
        {
            if (!string.IsNullOrEmpty(deliveryTime))
            {
                // The time is read by fixed positions as hh:mm:ss; a shorter string gives zero
                // minutes or seconds, and any part that fails to parse adds zero.
                int.TryParse(deliveryTime.Length >= 2 ? deliveryTime.Substring(0, 2) : deliveryTime, out int hodina);
                int.TryParse(deliveryTime.Length >= 5 ? deliveryTime.Substring(3, 2) : string.Empty, out int minuta);
                int.TryParse(deliveryTime.Length >= 8 ? deliveryTime.Substring(6, 2) : string.Empty, out int sekunda);

                deliveryDate = deliveryDate.AddHours(hodina);
                deliveryDate = deliveryDate.AddMinutes(minuta);
                deliveryDate = deliveryDate.AddSeconds(sekunda);
            }

            return deliveryDate;
        }

        /// <summary>
        /// Returns null when neither code matches or both are empty.
        /// </summary>
        private static Produkt ResolveProdukt(string idDodavatele, string gtin, string idOdberatele, Session session)
        {
            Produkt produkt = null;

            if (!string.IsNullOrEmpty(idDodavatele))
            {
                produkt = session
                .Query<Produkt>()
                .Where(x => x.Kod == idDodavatele)
                .FirstOrDefault();
            }

            if (produkt == null && !string.IsNullOrEmpty(gtin))
            {
                produkt = session
                .Query<Produkt>()
                .Where(x => x.EAN == gtin)
                .FirstOrDefault();
            }

            return produkt;
        }

        /// <summary>
        /// Each text block adds Text1 even if it is empty, while Text2 to Text5 are added only when
        /// they are filled.
        /// </summary>
        private static string ResolveLineTexts(Orders.LineTexts lineTexts)
        {
            var konecnyText = string.Empty;

            foreach (var text in lineTexts.Text)
            {
                konecnyText += text.Text1 + Environment.NewLine;
                konecnyText += string.IsNullOrEmpty(text.Text2) ? "" : text.Text2 + Environment.NewLine;
                konecnyText += string.IsNullOrEmpty(text.Text3) ? "" : text.Text3 + Environment.NewLine;
                konecnyText += string.IsNullOrEmpty(text.Text4) ? "" : text.Text4 + Environment.NewLine;
                konecnyText += string.IsNullOrEmpty(text.Text5) ? "" : text.Text5 + Environment.NewLine;
            }

            return konecnyText;
        }

        #region Definice adresy
        /// <summary>
        /// Fills the customer and address on the document from the BY, OB and DP parties. Throws
        /// when the message has no BY party.
        /// </summary>
        public static async Task NastavAdresuSubjektu(Orders.OrionMessage o, Doklad d, Session session)
        {
            var kupujici = o.Body.DocHeader.Party.Where(x => x.PartyQualifier == "BY").FirstOrDefault();
            var objednatel = o.Body.DocHeader.Party.Where(x => x.PartyQualifier == "OB").FirstOrDefault();

            d.SubjektSidlo = new PostovniAdresa(session);

            string company = kupujici.PartyName;
            string ico = kupujici.TaxId;
            string dic = kupujici.VatId;
            string street = kupujici.Street;
            string city = kupujici.Place;
            string zip = kupujici.Postcode;
            string countrycode = kupujici.CountryCode;
            string email = kupujici.ContactEmail;
            string telefon = kupujici.ContactTel;

            // A company is found or created only when a company id or VAT id is present; otherwise
            // the document keeps the subject it already had.
            if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
            {
                ico = ico?.Replace(" ", "");

                // Stored company ids are trimmed and spaces are removed from the incoming one, so
                // "123 456" matches "123456".
                var firma = d.Session.Query<Firma>().Where(x => x.Ico.Trim() == ico).FirstOrDefault();

                if (firma == null)
                {
                    firma = new Firma(d.Session) { Ico = ico };

                    // A new company is filled from the public register by its company id.
                    await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false);
                }

                VazbaOsoby vazbaUzivatel = firma.VychoziVazba;
                if (vazbaUzivatel != null)
                {
                    vazbaUzivatel.CreateIfNull(nameof(vazbaUzivatel.Email));
                    vazbaUzivatel.Email.Email = email;
                    vazbaUzivatel.CreateIfNull(nameof(vazbaUzivatel.Telefon1));
                    vazbaUzivatel.Telefon1.Cislo = telefon;
                }

                if (firma != null)
                {
                    d.Subjekt = firma;
                }
                d.SubjektSidlo.Adresat1 = company;
                d.PravniSubjektJmeno = company;

                if (objednatel != null)
                {
                    string provozovnaNazev = objednatel.PartyName;
                    string provozovnaUlice = objednatel.Street;
                    string provozovnaObec = objednatel.Place;
                    string provozovnaPsc = objednatel.Postcode;
                    string provozovnaZeme = objednatel.CountryCode;
                    string provozovnaEmail = kupujici.ContactEmail;
                    string provozovnaTelefon = kupujici.ContactTel;
                    string provContact = kupujici.ContactName;

                    d.ProvozovnaJmeno = provozovnaNazev;
                    d.ProvozovnaAdresa = new PostovniAdresa(session);

                    d.ProvozovnaAdresa.Adresat1 = provozovnaNazev;
                    d.ProvozovnaAdresa.Ulice = provozovnaUlice;
                    d.ProvozovnaAdresa.Obec = provozovnaObec;
                    d.ProvozovnaAdresa.PSC = provozovnaPsc;
                    d.ProvozovnaKontaktniEmail = provozovnaEmail;
                    d.ProvozovnaKontaktniTelefon = provozovnaTelefon;
                    d.ProvozovnaKontaktniJmeno = provContact;
                }
            }

            // These contact values come from the buyer party and overwrite those just set from the
            // orderer.
            d.ProvozovnaKontaktniTelefon = telefon;
            d.ProvozovnaKontaktniEmail = email;
            d.Ico = ico;
            d.DIC = dic;

            d.SubjektSidlo.Ulice = street;
            d.SubjektSidlo.Obec = city;
            d.SubjektSidlo.PSC = zip;

            if (!string.IsNullOrEmpty(countrycode))
            {
                var kodZeme = countrycode.ToLower();
                d.SubjektSidlo.Zeme = d.SubjektSidlo.Session.Query<Zeme>().Where(x => x.Kod.ToLower() == kodZeme).FirstOrDefault();
            }

            d.SubjektSidlo.Adresat1 = company;

            var dodaci = o.Body.DocHeader.Party.Where(x => x.PartyQualifier == "DP").FirstOrDefault();
            var prodavajici = o.Body.DocHeader.Party.Where(x => x.PartyQualifier == "SN").FirstOrDefault();
            var fakturacni = o.Body.DocHeader.Party.Where(x => x.PartyQualifier == "IV");
            // A delivery point party, when present, replaces the orderer's branch address set
            // earlier.
            if (dodaci != null)
            {
                string provozovnaNazev = dodaci.PartyName;
                string provozovnaUlice = dodaci.Street;
                string provozovnaObec = dodaci.Place;
                string provozovnaPsc = dodaci.Postcode;
                string provozovnaZeme = dodaci.CountryCode;
                string provozovnaEmail = dodaci.ContactEmail;
                string provozovnaTelefon = dodaci.ContactTel;
                string provContact = dodaci.ContactName;

                d.ProvozovnaJmeno = provozovnaNazev;
                d.ProvozovnaAdresa = new PostovniAdresa(session);

                d.ProvozovnaAdresa.Adresat1 = provozovnaNazev;
                d.ProvozovnaAdresa.Ulice = provozovnaUlice;
                d.ProvozovnaAdresa.Obec = provozovnaObec;
                d.ProvozovnaAdresa.PSC = provozovnaPsc;
                d.ProvozovnaKontaktniEmail = provozovnaEmail;
                d.ProvozovnaKontaktniTelefon = provozovnaTelefon;
                d.ProvozovnaKontaktniJmeno = provContact;

            }


        }
        #endregion

        private static string password = string.Empty;
        private static string ftpServer = string.Empty;
        private static string userName = string.Empty;
        private static string ftpPort = string.Empty;
        private static string ftpFolder = string.Empty;
    }
}
