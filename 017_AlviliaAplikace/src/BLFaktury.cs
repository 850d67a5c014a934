/*
 * Holds the static business logic for issued invoices (FakturaVystavena): four XML import methods
 * over three input layouts, exports to an XML data pack, an Excel sheet and a semicolon CSV,
 * offsetting a credit note against an invoice, cash rounding and VAT group resolution. Every
 * import builds each invoice in a data space of its own, saves it with Ulozit and reports the
 * outcome line by line in a text protocol for the caller. The PohodaXMLSchema imports run
 * TryParseDUZP, TryCreateOrLoadInvoice, FillInvoiceHeader and ProcessInvoiceLines in that order,
 * then PrepoctiDoklad and Ulozit; ProcessInvoiceLines gets each line's VAT group from
 * ResolveVatGroup, which tries the user's VatMappingConfig through ResolveVatGroupJson and falls
 * back to VratSkupinuDphImportPohoda. The Excel and CSV exports share BuildInvoiceColumns and
 * ComputeVatSummary, whose values must stay in the order of the header arrays. The static
 * vatSemaphore is shared by all calls and lets at most five VAT-payer checks run at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Every method and field of this class is static, so calls share no per-instance state; the
    /// semaphore below is the one mutable static shared between concurrent imports.
    /// </summary>
    public class BLFaktury
    {
        /// <summary>
        /// Shared by every call to FillInvoiceHeader in the process: with an initial count of 5, a
        /// sixth concurrent VAT-payer check waits in WaitAsync until one of the five running checks
        /// calls Release in its finally block.
        /// </summary>
        private static SemaphoreSlim vatSemaphore = new SemaphoreSlim(5);
       
        // ---- Excel FaktVyd11 export header (column order matters!) ----
        private static readonly string[] FakturyExcelHeaders = new[]
        {
            "internal_id",
            "number",
            "variable_symbol",
            "your_name",
            "your_street",
            "your_street2",
            "your_city",
            "your_zip",
            "your_country",
            "your_registration_no",
            "your_vat_no",
            "client_name",
            "client_street",
            "client_street2",
            "client_city",
            "client_zip",
            "client_country",
            "client_registration_no",
            "client_vat_no",
            "subject_id",
            "order_number",
            "issued_on",
            "duzp",
            "due",
            "due_on",
            "paid_on",
            "bank_account",
            "iban",
            "swift_bic",
            "payment_method",
            "currency",
            "exchange_rate",
            "language",
            "transferred_tax_liability",
            "supply_code",
            "subtotal",
            "total",
            "native_subtotal",
            "native_total",
            "remaining_amount",
            "remaining_native_amount",
            "paid_amount",
            "note",
            "percent_high",
            "vat_base_high",
            "vat_high",
            "percent_low",
            "vat_base_low",
            "vat_low",
            "vat_base_0",
            "base_PDP",
            "mn_PDP",
            "jedn_PDP",
            "percent_secondlow",
            "vat_base_secondlow",
            "vat_secondlow",
            "client_email",
            "client_phone",
            "oss"
        };

        // ---- CSV FaktVyd11 export header (same columns as Excel) ----
        private static readonly string[] FakturyCsvHeaders = new[]
        {
            "internal_id",
            "number",
            "variable_symbol",
            "your_name",
            "your_street",
            "your_street2",
            "your_city",
            "your_zip",
            "your_country",
            "your_registration_no",
            "your_vat_no",
            "client_name",
            "client_street",
            "client_street2",
            "client_city",
            "client_zip",
            "client_country",
            "client_registration_no",
            "client_vat_no",
            "subject_id",
            "order_number",
            "issued_on",
            "duzp",
            "due",
            "due_on",
            "paid_on",
            "bank_account",
            "iban",
            "swift_bic",
            "payment_method",
            "currency",
            "exchange_rate",
            "language",
            "transferred_tax_liability",
            "supply_code",
            "subtotal",
            "total",
            "native_subtotal",
            "native_total",
            "remaining_amount",
            "remaining_native_amount",
            "paid_amount",
            "note",
            "percent_high",
            "vat_base_high",
            "vat_high",
            "percent_low",
            "vat_base_low",
            "vat_low",
            "vat_base_0",
            "base_PDP",
            "mn_PDP",
            "jedn_PDP",
            "percent_secondlow",
            "vat_base_secondlow",
            "vat_secondlow",
            "client_email",
            "client_phone",
            "oss",
            "row_id",
            "item_code",
            "item_name",
            "item_name2",
            "item_quantity",
            "item_unit",
            "item_accounting",
            "item_unitPrice",
            "item_price",
            "item_priceVAT",
            "item_priceSum",
            "item_rateVAT",
            "item_discPercent",
            "item_note",
            "item_predmetPDP",
            "round"
        };

     

        #region Automatický import XML Torravio doklad
        /// <summary>
        /// Result and protocol of the PohodaXMLSchema imports. Result is false when at least one
        /// invoice was counted as an error, an exception escaped the loop or the file gave no data
        /// pack; skipped invoices and unreadable numbers leave it true.
        /// </summary>
        public class ImportResult
        {
            public bool Result { get; set; }
            /// <summary>
            /// Plain text with one line per invoice, followed by the summary counts and framed by
            /// the start and end times.
            /// </summary>
            public string Protocol { get; set; }
        }





        /// <summary>
        /// Imports invoices from the Torravio XML format, one data space per invoice. An invoice
        /// whose number already exists is reported and skipped. A missing series or tax point ends
        /// the whole loop, and an unexpected exception also stops processing.
        /// </summary>
        public static bool ImportFakturXMLTorravio(List<int> cislaFV, string jmenoSOuboruXML, ref string protokol, MemoryStream stream)
        {

            // result uloh (true = vše proběhlo v pořádku, false = došlo k chybě
            bool result = true;
            // preruseni - jde o signálací pro vývojáře, aby mohl vidět která operace selhala 
            bool preruseni = false;
            // Chyba neočekávaná - pokud jde o chybu ve vývoji - 
            bool chybaNeocekavana = false;


            // The wait window doubles as a progress display: the title set here is replaced for
            // each invoice by a counter text.
            SupervisorCore.ShowWaitWindow("Probíhá import faktur TORRAVIO XML", null);

            string chyba = "";
            // protokol is assigned, not appended, so whatever the caller passed in by ref is
            // discarded.
            protokol = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
            try
            {
                XElement contacts;
                // A supplied stream wins; the file name is read only when stream is null.
                if (stream != null)
                {
                    contacts = XElement.Load(stream);
                }
                else
                {
                    contacts = XElement.Load(jmenoSOuboruXML);
                }


                int uspesneZpracovane = 0;
                int chybaCelkem = 0;
                string stredisko = "110";
                int citac = 1;
                // The total shown in the progress text comes from the caller's list of numbers,
                // not from the number of Faktura elements found in the XML.
                int celkem = cislaFV.Count;

                // Matching on LocalName finds Faktura elements at any depth and in any XML
                // namespace, so a namespaced file and a plain one are read alike.
                foreach (XElement contact in contacts.Descendants().Where(x => x.Name.LocalName == "Faktura"))
                {

                    // This parse sits outside the per-invoice try: a missing Cislo element or a
                    // non-numeric value throws into the outer catch, which ends the whole import
                    // instead of skipping one invoice.
                    string cislo = contact.Element("Cislo").Value;
                    int cislodokladu = Convert.ToInt32(cislo);

                    SupervisorCore.ShowWaitWindow($"Probíhá import faktur  {citac}/{celkem}", null);
                    citac++;


                    // Each invoice gets a fresh data space, disposed at the end of the using
                    // block; its lookups, the new invoice and its rows all live in it, and a
                    // failed invoice's data space gets Prerusit before the next invoice starts.
                    DatovyProstor dp = new DatovyProstor(typeof (FakturaVystavena).Name,false);
                    dp.SuspendAfterSaved = true;
                    using (dp)
                    {
                        preruseni = false;
                        try
                        {

                            // A number already present among issued invoices only marks this
                            // invoice as interrupted; chybaNeocekavana stays false, so the
                            // protocol gets an error line and the loop moves on to the next
                            // Faktura.
                            if (dp.Query<FakturaVystavena>().Any(x => x.Cislo == cislodokladu))
                            {
                                preruseni = true;
                                chyba = "faktura v ERP již existuje";

                            }
                            else
                            {

                                // The series must be registered for the FakturaVystavena DataInfo
                                // and its CisloOd..CisloDo range must include the number, both
                                // bounds inclusive: with a range 1000–1999, number 1500 finds it
                                // and 2000 does not. The first match is taken if ranges overlap.
                                DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof (FakturaVystavena));
                                FakturaVystavena fv = null;

                                RadaDokladu rada = dp.Query<RadaDokladu>()
                                    .Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV &&
                                                x.CisloOd <= cislodokladu && x.CisloDo >= cislodokladu).FirstOrDefault();

                                // break leaves the foreach at once (the using block still disposes
                                // dp), so no later Faktura is read and control goes straight to
                                // the summary.
                                if (rada == null)
                                {
                                    chyba = String.Format($"Nenalezena řada dokladů");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }


                                XElement Hlavicka = contact.Element("Hlavicka");

                                // A blank EvidencniCislo falls back to the invoice number as text,
                                // e.g. Cislo 1500 gives "1500".
                                string evidencniCislo = Hlavicka.Element("EvidencniCislo").Value;
                                if (String.IsNullOrWhiteSpace(evidencniCislo))
                                {
                                    evidencniCislo = cislodokladu.ToString();
                                }


                                string DUZP = Hlavicka.Element("DUZP").Value;
                                if (DUZP == null)
                                {
                                    chyba = String.Format($"V souboru XML chybí údaj DUZP");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }
                                // Convert.ToDateTime parses with the current culture; an
                                // unparsable date throws inside the per-invoice try, which counts
                                // as unexpected and stops the import after this invoice is
                                // reported.
                                DateTime datumDUZP = Convert.ToDateTime(DUZP);

                                DateTime datumVystaveni = Convert.ToDateTime(Hlavicka.Element("DatumVystaveni").Value);
                                DateTime datumSplatnosti = Convert.ToDateTime(Hlavicka.Element("DatumSplatnosti").Value);

                                XElement Odberatel = Hlavicka.Element("Odberatel");


                                string ico = null;
                                string dic = null;
                                string partnerName = "";
                                string partnerStreet = "";
                                string partnerCity = "";
                                string partnerZip = "";
                                string partnerCzeCode = "";

                                // Odberatel is optional: without it ico and dic stay null and the
                                // name and address stay empty strings; inside it, each missing
                                // element becomes an empty string through ?. and ??.
                                if (Odberatel != null)
                                {
                                    ico = Odberatel.Element("Ico") ?.Value?? "";
                                    dic = Odberatel.Element("Dic")?.Value ?? "";
                                    partnerName = Odberatel.Element("Nazev") ?.Value ?? "";

                                    XElement Fakturacniadresa = Odberatel.Element("FakturacniAdresa");
                                    if (Fakturacniadresa != null)
                                    {


                                        partnerStreet = Fakturacniadresa.Element("UliceCislo") ?.Value ?? "";
                                        partnerZip = Fakturacniadresa.Element("PSC") ?.Value  ?? "";
                                        partnerCity = Fakturacniadresa.Element("Obec") ?.Value  ?? "";
                                        partnerCzeCode = Fakturacniadresa.Element("Zeme") ?.Value  ?? "";

                                    }

                                }
                                
                                // Poridit creates the invoice in the chosen series with the number
                                // from the XML; a null result ends the loop the same way a missing
                                // series does.
                                fv = Doklad.Poridit<FakturaVystavena>(rada, (long) cislodokladu);
                                if (fv == null)
                                {
                                    chyba = String.Format($"Nezdařilo se vytvoření dokladu v ERP");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }


                                // A partner is linked only when a Firma with exactly this ICO
                                // exists; otherwise the invoice carries just the name and address
                                // copied below.
                                if (!String.IsNullOrWhiteSpace(ico))
                                {
                                    Firma firma =
                                        dp.Query<Firma>()
                                            .FirstOrDefault(x => x.Ico == ico);
                                    if (firma != null)
                                    {

                                        fv.Subjekt = firma;

                                    }
                                }





                                // Only the exact text "true" turns gross prices on; "True", "1" or
                                // a missing element leave JsouCenySDPH false.
                                if (((Hlavicka.Element("CenySDPH")?.Value ?? "") == "true"))
                                {
                                    fv.JsouCenySDPH = true;
                                }
                                else
                                {
                                    fv.JsouCenySDPH = false;
                                }

                                // The element name contains dots and is read as written; missing,
                                // it defaults to 2 decimal places, while non-numeric text throws
                                // and stops the import.
                                fv.DesetinnychMistZaokrohleni = Convert.ToInt32(Hlavicka.Element("Des.mist.zaokrouhleni")?.Value ?? "2");
                                fv.DatumPorizeni = datumVystaveni;
                                fv.PravniSubjektJmeno = partnerName;
                                // The address is copied only when the invoice already has a
                                // SubjektSidlo; the country is looked up by code and becomes null
                                // when no Zeme has that code.
                                if (fv.SubjektSidlo != null)
                                {
                                    fv.SubjektSidlo.Ulice = partnerStreet;
                                    fv.SubjektSidlo.PSC = partnerZip;
                                    fv.SubjektSidlo.Obec = partnerCity;
                                    fv.SubjektSidlo.Zeme = dp.Query<Zeme>().FirstOrDefault(x => x.Kod == partnerCzeCode);
                                }

                                // This import leaves the place of supply undetermined instead of
                                // deriving it from the XML.
                                fv.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                                // The tax point date also becomes the invoice's Datum, so both
                                // carry DUZP.
                                fv.DUZP = datumDUZP;
                                fv.Datum = datumDUZP;

                                string XMLkodmeny = Hlavicka.Element("MenaKod")?.Value ?? "";

                                // An unknown or missing MenaKod leaves whatever currency Poridit
                                // assigned.
                                Mena mena = dp.Query<Mena>().FirstOrDefault(x => x.Kod == XMLkodmeny);
                                if (mena != null)
                                {
                                    fv.Mena = mena;
                                }


                                fv.EvidencniCisloDD = evidencniCislo;
                                fv.Ico = ico;
                                // A blank DIC keeps the value the invoice already has instead of
                                // clearing it.
                                if (!String.IsNullOrWhiteSpace(dic))
                                {
                                    fv.DIC = dic;
                                }

                                string XMLkoduhrady = Hlavicka.Element("ZpusobUhrady")?.Value;

                                string lKodUhrady = "PRE";

                                // The payment method is looked up by the fixed code PRE; if no
                                // ZpusobUhrady has it, the property becomes null.
                                fv.ZpusobUhrady = dp.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == lKodUhrady);


                                // The due date is kept on the ledger item; when the invoice has no
                                // PolozkaSalda, DatumSplatnosti from the XML is not stored.
                                if (fv.PohybSaldokonta.PolozkaSalda != null)
                                {
                                    fv.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = datumSplatnosti;
                                }


                                stredisko = "";

                                Stredisko stredisko_ = dp.Query<Stredisko>().FirstOrDefault(x => x.Kod == stredisko);


                                // Radky is optional, so an invoice without any lines is still
                                // saved.
                                XElement Radky = contact.Element("Radky");

                                if (Radky != null)
                                {
                                    // Descendants with a LocalName filter collects Radek elements
                                    // at any depth below Radky.
                                    foreach (XElement veta in Radky.Descendants().Where(x => x.Name.LocalName == "Radek"))
                                    {

                                        // The row is created in the invoice's data space so it is
                                        // saved or dropped together with the invoice.
                                        RadekFakturyVystavene Radky1 = new RadekFakturyVystavene(dp);



                                        string text = veta.Element("Nazev")?.Value;
                                        // The dot is swapped for a comma before Convert.ToDecimal,
                                        // which reads with the current culture; under a
                                        // comma-decimal culture "1234.50" becomes "1234,50" and
                                        // parses to 1234.50. A missing Castka gives 0.
                                        decimal castka = Convert.ToDecimal((veta.Element("Castka")?.Value ?? "0").Replace(".", ","));


                                        // DPHTyp    klasik
                                        // TUZ_ZAKLADNI  -- > 7
                                        // TUZ_SNIZENA  -- > 2
                                        // TUZ_SNIZENA2  -- > 72
                                        // EU_ZBOZI  -- > 29
                                        // EU_SLUZBA  -- > 51
                                        // ostatní  -- > 17


                                        int kodDPHklasik = 0;
                                        // Maps the Torravio VAT type to a code of the VAT group,
                                        // looked up by DanSkupWinklasik. Unknown types fall to 17.
                                        string lSkupinadphTORRAVIO = veta.Element("DPHTyp")?.Value ?? "";
                                        if (lSkupinadphTORRAVIO == "TUZ_ZAKLADNI")
                                        {
                                            kodDPHklasik = 7;
                                        }
                                        else if (lSkupinadphTORRAVIO == "TUZ_SNIZENA")
                                        {
                                            kodDPHklasik = 2;
                                        }
                                        else if (lSkupinadphTORRAVIO == "TUZ_SNIZENA2")
                                        {
                                            kodDPHklasik = 72;
                                        }
                                        else if (lSkupinadphTORRAVIO == "EU_ZBOZI")
                                        {
                                            kodDPHklasik = 29;
                                        }
                                        else if (lSkupinadphTORRAVIO == "EU_SLUZBA")
                                        {
                                            kodDPHklasik = 51;
                                        }
                                        else
                                        {
                                            kodDPHklasik = 17;
                                        }

                                        // Every imported row gets the account coded 602051 when it
                                        // exists; if it doesn't, Ucet is left unset.
                                        string lcUcet = "602051";

                                        Ucet ucet = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == lcUcet);
                                        if (ucet != null)
                                        {
                                            Radky1.Ucet = ucet;
                                        }


                                        Radky1.Text = text;
                                        Radky1.Castka = castka;

                                        // The VAT group is the first SkupinaDPH whose
                                        // DanSkupWinklasik equals the mapped code; with none, the
                                        // row is added with a null group.
                                        SkupinaDPH skupinadph = (dp.Query<SkupinaDPH>().Where(x => x.DanSkupWinklasik == kodDPHklasik)).FirstOrDefault();
                                        Radky1.SkupinaDPH = skupinadph;


                                        // Adding to fv.Radky attaches the row to this invoice; it
                                        // reaches the database only when dp.Ulozit succeeds.
                                        fv.Radky.Add(Radky1);
                                    }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            // ToStringAdv puts the full exception detail in the protocol;
                            // chybaNeocekavana then makes the reporting block below stop the whole
                            // loop after this invoice.
                            protokol += $"neočekávaná chyba{Environment.NewLine}{e.ToStringAdv()}";
                            result = false;
                            preruseni = true;
                            chybaNeocekavana = true;
                            chyba = e.Message;
                        }


                        // Saving happens only for invoices that passed every check; a failed
                        // Ulozit turns into an interruption carrying the data space's exception
                        // message.
                        if (preruseni == false)
                        {
                            if (!dp.Ulozit())
                            {
                                chyba = String.Format($"chyba při uložení dokladu - {dp.Exception?.Message}");
                                preruseni = true;
                            }
                            else
                            {
                                // Only a successful save counts toward the Nahráno figure in the
                                // summary.
                                uspesneZpracovane++;
                                protokol += $"FV{cislodokladu} - OK{Environment.NewLine}";
                            }
                        }

                        // v případě chyby při zpracovávání le dané faktury se vyvolá přerušení a předčasné pokračování v cyklu pro zpracování dalších zbývajících faktur
                        if (preruseni == true)
                        {
                            result = false;

                            // The data space gets Prerusit(false) before disposal, then the
                            // protocol names the failed number; an existing invoice or a failed
                            // save let the loop continue, an unexpected exception breaks it.
                            dp.Prerusit(false);
                            protokol += $"FV{cislodokladu} - chyba:{chyba}{Environment.NewLine}";
                            if (chybaNeocekavana) break;
                        }
                    }


                }


                // The error figure is derived: the caller's list count minus loaded minus skipped,
                // e.g. 10 numbers, 7 loaded and 0 skipped give Chyba 3.
                protokol += ($"{Environment.NewLine}Celkem faktur v XML souboru {cislaFV.Count}{Environment.NewLine}Nahráno {uspesneZpracovane}{Environment.NewLine}Vynecháno {chybaCelkem}{Environment.NewLine}Chyba {(cislaFV.Count - uspesneZpracovane - chybaCelkem)}");
            }
            catch (Exception e)
            {
                // Reached by failures outside the per-invoice try, such as an unreadable XML file
                // or a bad Cislo; processing stops, while invoices already saved by their own
                // Ulozit stay in the database.
                protokol += $"Neočekávaná chyba v úloze:{Environment.NewLine}{e.ToStringAdv()}{Environment.NewLine}{Environment.NewLine}";
                result = false;
            }
            // The end time is appended on every path, after either the summary or the outer error.
            protokol += Environment.NewLine + "Konec importu v " + DateTime.Now.ToString();
            return result;
        }
        #endregion


        #region Import Pohoda MultiDPH (verze 2)

        /// <summary>
        /// Importuje faktury z XML souboru ve formátu Pohoda MultiDPH.
        /// </summary>
        public static async Task<ImportResult> ImportFakturXMLPohoda(List<int> cislaFV, string jmenoSOuboruXML,
            bool prepsat, FakturaImportConfig configObject, VatMappingConfig vatConfig, MemoryStream stream)
        {
            // ok turns false through counted errors, an exception escaping the loop, or an empty
            // parse result.
            bool ok = true;
            string protokol = $"Začátek importu {DateTime.Now}\r\n";

           
            SupervisorCore.ShowWaitWindow("Probíhá import faktur z XML", null);

            int citac = 1;
            int celkem = cislaFV.Count;

            try
            {
                // 1) Načtení XML
                var loader = new PohodaXMLSchema.XmlInvoiceLoader();
                // The invoices are read by ParseXml from the file name; a null data pack ends the
                // import at once with Result false and only the start line and this message in the
                // protocol.
                var dataPack = loader.ParseXml(jmenoSOuboruXML);
                if (dataPack == null)
                {
                    protokol += "Soubor neobsahuje faktury.\r\n";
                    return new ImportResult() { Result = false, Protocol = protokol };
                }


                if (stream != null)
                {
                    XElement.Load(stream);
                }
                else
                {
                    XElement.Load(jmenoSOuboruXML);
                }





                int okCount = 0;
                int skipCount = 0;
                int errCount = 0;
                int changedCount = 0;

                // 2) Iterace
                foreach (var item in dataPack.DataPackItem.OrderBy(o => o.Id))
                {
                    foreach (var faktura in item.Invoice.OrderBy(o => o.InvoiceHeader.Number.NumberRequested))
                    {
                        SupervisorCore.ShowWaitWindow($"Probíhá import faktur  {citac}/{celkem}", null);
                        citac++;

                        // A missing or non-numeric requested number gives -1; such an invoice is
                        // logged and skipped without touching any counter, so it shows in no
                        // summary figure.
                        int cislo = int.TryParse(faktura.InvoiceHeader?.Number?.NumberRequested, out var c) ? c : -1;
                        if (cislo < 0)
                        {
                            protokol += "Chyba: neplatné číslo faktury.\r\n";
                            continue;
                        }
                        // The outcome of this invoice is appended later to the same protocol line.
                        protokol += $"\nFaktura {cislo}: ";

                        // DUZP
                        if (!TryParseDUZP(faktura, out var duzp))
                        {
                            protokol += "CHYBA – chybí DUZP.\r\n";
                            errCount++;
                            continue;
                        }

                        //z bezpečnostních důvodů dávám do vlastního datového prostoru, aby nebyla ohrožena ostatní data
                        //příp. pokud by se kvůli chybám při importu dostaly změny do datového prostoru uživatele a pak
                        //byl datový prostor uložen.
                        DatovyProstor dp = new DatovyProstor(typeof (FakturaVystavena).Name, false);
                        // Every continue below leaves this using block, which disposes dp with the
                        // invoice unsaved.
                        dp.SuspendAfterSaved = true;
                        using (dp)
                        {
                           
                            // Číselníky
                            var rokList = dp.Query<UcetniRok>().ToList();
              

                            // Code lists are loaded per invoice from the fresh data space so every
                            // object the invoice references belongs to it. ToDictionary throws on
                            // a duplicate or null Kod, which escapes to the outer catch and ends
                            // the import.
                            var zeme = dp.Query<Zeme>().ToDictionary(x => x.Kod);
                            var meny = dp.Query<Mena>().ToDictionary(x => x.Kod);
                            var zpusobyUhrady = dp.Query<ZpusobUhrady>().ToDictionary(x => x.Kod);
                            var zpusobyDodani = dp.Query<ZpusobDodani>().ToDictionary(x => x.Kod);
                            var skupinyDph = dp.Query<SkupinaDPH>().ToList();
                            var ucty = dp.Query<Ucet>().ToDictionary(x => x.Kod);
                            // The default line account is the configured UcetVynosu when that code
                            // exists, else the account coded 604000, else null.
                            var ucetDefault = ucty.ContainsKey(configObject.UcetVynosu) ? ucty[configObject.UcetVynosu] : ucty.Values.FirstOrDefault(u => u.Kod == "604000");



                            // Maps each VAT classification code to a place of supply and a
                            // reverse-charge flag. FillInvoiceHeader uses it for the header's
                            // place of supply and both VAT group resolvers filter by it; a code
                            // missing here gives Neurceno in the header and no group from
                            // VratSkupinuDphImportPohoda.
                            var mistoplneniApdp =
                                new Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni, bool PDP)>
                                {
                                     {"inland", ( MistoPlneniDPHEnum.Tuzemsko, false)},
                                    { "UD", ( MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UDA5", ( MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UK", ( MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UNost", ( MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UKost",( MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UNosv",( MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UKosv",( MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UMtrž",( MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UDdodEU",( MistoPlneniDPHEnum.EU, false) },
                                    { "UKdodEU", ( MistoPlneniDPHEnum.EU, false) },
                                    { "UDzasEU", ( MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "UKzasEU",( MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "RDzasEU",( MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "RKzasEU", ( MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "USregEU",( MistoPlneniDPHEnum.EU, false) },
                                    { "UKSregEU",( MistoPlneniDPHEnum.EU, false) },
                                    { "UVzboží",( MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UKzboží",( MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UDzahr",( MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UKzahr",( MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UDpdp", ( MistoPlneniDPHEnum.Tuzemsko, true) },
                                    { "UKpdp", ( MistoPlneniDPHEnum.Tuzemsko, true) }
                                };

                            // Maps a line's rate type to DruhSazbyDPHEnum; historyLow and
                            // historyThird both land on the second reduced rate and none on
                            // exempt. Any other type fails the lookup in both VAT group resolvers.
                            var sazbaAdruh =
                                new Dictionary<string, DruhSazbyDPHEnum>()
                                {
                                    { "high",  DruhSazbyDPHEnum.Základní_sazba },
                                    { "historyHigh",  DruhSazbyDPHEnum.Základní_sazba },
                                    { "low", DruhSazbyDPHEnum.Snížená_sazba },
                                    { "historyLow", DruhSazbyDPHEnum.Druhá_snížená_Sazba } ,
                                    { "none",  DruhSazbyDPHEnum.Osvobozeno },
                                    { "historyThird", DruhSazbyDPHEnum.Druhá_snížená_Sazba },
                                };




                            // Účetní rok podle DUZP
                            var uctrok = rokList.FirstOrDefault(r => r.DatumOd <= duzp && r.DatumDo >= duzp);
                            // Without an accounting year whose DatumOd..DatumDo contains DUZP,
                            // bounds inclusive, no series can be chosen, so the invoice counts as
                            // an error.
                            if (uctrok == null)
                            {
                                protokol += "CHYBA – nenalezen účetní rok.\r\n";
                                errCount++;
                                continue;
                            }



                            // Vytvoření/načtení FV
                            FakturaVystavena fv;
                            string err;
                            // With prepsat false an existing number is a normal skip logged as OK;
                            // with prepsat true any refusal is logged as an error but still
                            // counted in skipCount, not errCount, so it doesn't turn Result false.
                            if (!TryCreateOrLoadInvoice(dp, cislo, duzp, configObject.DokladovaRada, uctrok,
                                prepsat, out fv, out err))
                            {
                                if (!prepsat)
                                {
                                    protokol += "OK – " + err + "\r\n";
                                    skipCount++;
                                    continue;
                                }
                                protokol += "CHYBA – " + err + "\r\n";
                                skipCount++;
                                continue;
                            }

                            try
                            {
                                // The header is filled before the lines because
                                // ProcessInvoiceLines reads fv.Mena, fv.DUZP and fv.JsouCenySDPH,
                                // which this step sets; a header exception counts as an error and
                                // the invoice is not saved.
                                await FillInvoiceHeader(fv, faktura, zeme, meny, zpusobyUhrady, zpusobyDodani,
                                    mistoplneniApdp);
                            }
                            catch (Exception ex)
                            {
                                protokol += "CHYBA v hlavičce – " + ex.Message + "\r\n";
                                errCount++;
                                continue;
                            }
                           


                            // Řádky faktury
                            ProcessInvoiceLines(fv, faktura, dp, skupinyDph, mistoplneniApdp, sazbaAdruh, vatConfig, ucty, ucetDefault, zeme,
                                out string errorSummary);

                            
                            // Line warnings are reported but don't stop the save; a row without a
                            // VAT group stays part of the invoice.
                            if (!string.IsNullOrWhiteSpace(errorSummary))
                            {
                                protokol += "Varování v položkách:\n" + errorSummary + "\r\n";
                            }


                            // Uložení dokladu
                            try
                            {
                             
                                // PrepoctiDoklad runs once all rows are in place and before
                                // Ulozit, so the save sees the invoice with its imported lines.
                                fv.PrepoctiDoklad();

                                if (dp.Ulozit())
                                {
                                    if (fv.IsNew)
                                    {
                                        okCount++;
                                        protokol += "OK (nová)\r\n";
                                    }
                                    else
                                    {
                                        changedCount++;
                                        protokol += "OK (změněna)\r\n";

                                        // An updated invoice was locked by ZablokujKOprave in
                                        // TryCreateOrLoadInvoice; OdblokujCislo(false) is called
                                        // on it after the successful save.
                                        fv.OdblokujCislo(false);

                                    }

                                }
                                else
                                {
                                    // dp.Exception carries the reason of a refused save; the
                                    // invoice counts as an error.
                                    protokol += "CHYBA při uložení – " + dp.Exception?.Message + "\r\n";
                                    errCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Exceptions during recalculation or saving count as errors and
                                // the loop continues with the next invoice.
                                protokol += "CHYBA – pád při ukládání: " + ex.Message + "\r\n";
                                errCount++;
                            }




                            fv = null;

                        }
                    }

                }


                protokol += $"\n--- Souhrn ---\n";
                protokol += $"Celkem: {cislaFV.Count}\r\n";
                protokol += $"V pořádku: {okCount}\r\n";
                protokol += $"Změněno: {changedCount}\r\n";
                protokol += $"Přeskočeno: {skipCount}\r\n";
                protokol += $"Chyby: {errCount}\r\n";

                // Result turns false only on counted errors; skips do not affect it.
                if (errCount > 0) ok= false;
            }
            catch (Exception ex)
            {
                // An exception outside the per-invoice guards ends the import; the summary lines
                // inside the try are then not written.
                protokol += $"\nNeočekávaná chyba importu:\n{ex}\n";
                ok = false;
            }

            protokol += $"\nKonec importu v {DateTime.Now}";
            return new ImportResult() {Result = ok, Protocol = protokol};
        }

        /// <summary>
        /// Importuje faktury z XML souboru ve formátu Pohoda MultiDPH (každá faktura ve vlastním datovém prostoru, v pořadí dle souboru).
        /// </summary>
        public static async Task<ImportResult> ImportFakturXMLPohoda_new(List<int> cislaFV, string fileName,
            bool prepsat, FakturaImportConfig config, VatMappingConfig vatConfig, MemoryStream stream)
        {
            bool ok = true;
            string protokol = $"Začátek importu {DateTime.Now}\r\n";

            SupervisorCore.ShowWaitWindow("Probíhá import faktur z XML", null);

            int citac = 1;
            int celkem = cislaFV.Count;

            try
            {
                // 1) Načtení XML
                var loader = new PohodaXMLSchema.XmlInvoiceLoader();
                var dataPack = loader.ParseXml(fileName);
                if (dataPack == null)
                {
                    protokol += "Soubor neobsahuje faktury.\r\n";
                    return new ImportResult() { Result = false, Protocol = protokol };
                }

                if (stream == null)
                {
                    XElement.Load(fileName);
                }
                else
                {
                    XElement.Load(stream);
                }

                int okCount = 0;
                int skipCount = 0;
                int errCount = 0;
                int changedCount = 0;

                // 2) Iterace
                foreach (var item in dataPack.DataPackItem)
                {
                    foreach (var faktura in item.Invoice)
                    {
                        // The data space is opened before the number and DUZP checks, so every
                        // continue below, even for an unreadable number, disposes it.
                        DatovyProstor dp = new DatovyProstor(typeof(FakturaVystavena).Name, false);
                        dp.SuspendAfterSaved = true;
                        using (dp)
                        {
                            SupervisorCore.ShowWaitWindow($"Probíhá import faktur  {citac}/{celkem}", null);
                            citac++;

                            int cislo = int.TryParse(faktura.InvoiceHeader?.Number?.NumberRequested, out var c) ? c : -1;
                            if (cislo < 0)
                            {
                                protokol += "Chyba: neplatné číslo faktury.\r\n";
                                continue;
                            }
                            protokol += $"\nFaktura {cislo}: ";

                            // DUZP
                            if (!TryParseDUZP(faktura, out var duzp))
                            {
                                protokol += "CHYBA – chybí DUZP.\r\n";
                                errCount++;
                                continue;
                            }

                            // Číselníky
                            var rokList = dp.Query<UcetniRok>().ToList();
                            // As in ImportFakturXMLPohoda, the code lists are reloaded for each
                            // invoice in its own data space; a duplicate or null Kod throws and
                            // ends the import.
                            var zeme = dp.Query<Zeme>().ToDictionary(x => x.Kod);
                            var meny = dp.Query<Mena>().ToDictionary(x => x.Kod);
                            var zpusobyUhrady = dp.Query<ZpusobUhrady>().ToDictionary(x => x.Kod);
                            var zpusobyDodani = dp.Query<ZpusobDodani>().ToDictionary(x => x.Kod);
                            var skupinyDph = dp.Query<SkupinaDPH>().ToList();
                            var ucty = dp.Query<Ucet>().ToDictionary(x => x.Kod);
                            // Default account: configured UcetVynosu if present, else the one
                            // coded 604000, else null.
                            var ucetDefault = ucty.ContainsKey(config.UcetVynosu) ? ucty[config.UcetVynosu] : ucty.Values.FirstOrDefault(u => u.Kod == "604000");

                            var mistoplneniApdp =
                                new Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni, bool PDP)>
                                {
                                    { "inland", (MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UD", (MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UDA5", (MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UK", (MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UNost", (MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UKost", (MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UNosv", (MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UKosv", (MistoPlneniDPHEnum.Neurceno, false) },
                                    { "UMtrž", (MistoPlneniDPHEnum.Tuzemsko, false) },
                                    { "UDdodEU", (MistoPlneniDPHEnum.EU, false) },
                                    { "UKdodEU", (MistoPlneniDPHEnum.EU, false) },
                                    { "UDzasEU", (MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "UKzasEU", (MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "RDzasEU", (MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "RKzasEU", (MistoPlneniDPHEnum.Registrace_v_EU, false) },
                                    { "USregEU", (MistoPlneniDPHEnum.EU, false) },
                                    { "UKSregEU", (MistoPlneniDPHEnum.EU, false) },
                                    { "UVzboží", (MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UKzboží", (MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UDzahr", (MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UKzahr", (MistoPlneniDPHEnum.MimoEU, false) },
                                    { "UDpdp", (MistoPlneniDPHEnum.Tuzemsko, true) },
                                    { "UKpdp", (MistoPlneniDPHEnum.Tuzemsko, true) }
                                };

                            var sazbaAdruh =
                                new Dictionary<string, DruhSazbyDPHEnum>()
                                {
                                    { "high", DruhSazbyDPHEnum.Základní_sazba },
                                    { "historyHigh", DruhSazbyDPHEnum.Základní_sazba },
                                    { "low", DruhSazbyDPHEnum.Snížená_sazba },
                                    { "historyLow", DruhSazbyDPHEnum.Druhá_snížená_Sazba },
                                    { "none", DruhSazbyDPHEnum.Osvobozeno },
                                    { "historyThird", DruhSazbyDPHEnum.Druhá_snížená_Sazba },
                                };

                            // Účetní rok podle DUZP
                            var uctrok = rokList.FirstOrDefault(r => r.DatumOd <= duzp && r.DatumDo >= duzp);
                            // No accounting year containing DUZP means no series can be chosen;
                            // this counts as an error.
                            if (uctrok == null)
                            {
                                protokol += "CHYBA – nenalezen účetní rok.\r\n";
                                errCount++;
                                continue;
                            }

                            // Vytvoření/načtení FV
                            FakturaVystavena fv;
                            string err;
                            // Refusals from TryCreateOrLoadInvoice go to skipCount in both modes;
                            // only the protocol wording differs between OK and CHYBA.
                            if (!TryCreateOrLoadInvoice(dp, cislo, duzp, config.DokladovaRada, uctrok,
                                prepsat, out fv, out err))
                            {
                                if (!prepsat)
                                {
                                    protokol += "OK – " + err + "\r\n";
                                    skipCount++;
                                    continue;
                                }
                                protokol += "CHYBA – " + err + "\r\n";
                                skipCount++;
                                continue;
                            }

                            try
                            {
                                await FillInvoiceHeader(fv, faktura, zeme, meny, zpusobyUhrady, zpusobyDodani,
                                    mistoplneniApdp);
                            }
                            catch (Exception ex)
                            {
                                protokol += "CHYBA v hlavičce – " + ex.Message + "\r\n";
                                errCount++;
                                continue;
                            }

                            // Řádky faktury
                            ProcessInvoiceLines(fv, faktura, dp, skupinyDph, mistoplneniApdp, sazbaAdruh, vatConfig, ucty, ucetDefault, zeme,
                                out string errorSummary);

                            if (!string.IsNullOrWhiteSpace(errorSummary))
                            {
                                protokol += "Varování v položkách:\n" + errorSummary + "\r\n";
                            }

                            // Uložení dokladu
                            try
                            {
                                fv.PrepoctiDoklad();
                                // IsNew is read before Ulozit so the new-versus-changed split
                                // reflects the state the invoice had when it was created or
                                // loaded.
                                bool jeNova = fv.IsNew;

                                if (dp.Ulozit())
                                {
                                    if (jeNova)
                                    {
                                        okCount++;
                                        protokol += "OK (nová)\r\n";
                                    }
                                    else
                                    {
                                        changedCount++;
                                        protokol += "OK (změněna)\r\n";

                                        // Releases the lock ZablokujKOprave took on the updated
                                        // invoice, after its changes are saved.
                                        fv.OdblokujCislo(false);
                                    }
                                }
                                else
                                {
                                    protokol += "CHYBA při uložení – " + dp.Exception?.Message + "\r\n";
                                    errCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                protokol += "CHYBA – pád při ukládání: " + ex.Message + "\r\n";
                                errCount++;
                            }

                            fv = null;
                        }
                    }
                }

                protokol += "\n--- Souhrn ---\n";
                protokol += $"Celkem: {cislaFV.Count}\r\n";
                protokol += $"V pořádku: {okCount}\r\n";
                protokol += $"Změněno: {changedCount}\r\n";
                protokol += $"Přeskočeno: {skipCount}\r\n";
                protokol += $"Chyby: {errCount}\r\n";

                // Result turns false only on counted errors, not on skips.
                if (errCount > 0) ok = false;
            }
            catch (Exception ex)
            {
                protokol += $"\nNeočekávaná chyba importu:\n{ex}\n";
                ok = false;
            }

            protokol += $"\nKonec importu v {DateTime.Now}";
            // Closes the wait window opened at the start once the protocol is complete.
            SupervisorCore.HideWaitForm();
            return new ImportResult() { Result = ok, Protocol = protokol };
        }

        #region Pomocné metody

        // Bezpečné získání DUZP (Date.TaxSpecified…)
        private static bool TryParseDUZP(PohodaXMLSchema.Invoice faktura, out DateTime duzp)
        {
            // duzp is MinValue whenever false is returned; a null invoice or header yields false
            // through the ?. chain, and any exception is swallowed as false.
            duzp = DateTime.MinValue;
            try
            {
                var val = faktura?.InvoiceHeader?.DateTax;
                if (!val.HasValue) return false;
                duzp = val.Value;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Načte existující FV (pokud je povoleno přepisování) nebo vytvoří novou.
        /// </summary>
        private static bool TryCreateOrLoadInvoice(DatovyProstor dp, int cislo, DateTime duzp, string rada,
            UcetniRok rok, bool prepsat, out FakturaVystavena fv, out string err)
        {
            // err stays null on success; on a refusal fv may already hold the loaded invoice, so
            // callers go by the return value, not by fv.
            fv = null;
            err = null;

            try
            {
                // Existence is decided by Cislo alone across every series and year, e.g. number
                // 1500 in another series already counts as existing.
                if (dp.Query<FakturaVystavena>().Any(x => x.Cislo == cislo))
                {
                    if (!prepsat)
                    {
                        err = "již existuje – nepřepisovat.\n";
                        return false;
                    }
                    else
                    {
                        // The invoice is loaded in the caller's data space, so the later row
                        // deletion and save act on this instance.
                        fv = dp.Query<FakturaVystavena>().FirstOrDefault(x => x.Cislo == cislo);
                        if (fv == null)
                        {
                            err = "existuje, ale nenalezena.\n";
                            return false;
                        }
                        else
                        {
                             // pokud jde o opravu existující faktury, je třeba nejprve provést její zablokování.
                              if (!fv.ZablokujKOprave())
                              {
                                  err = $"Nelze zablokovat FV {cislo}.\n";
                                  return false;
                              }
                              // After the lock, an accounting document that is already posted is
                              // refused, as is an invoice in a closed accounting month or a closed
                              // VAT period.
                              if (fv.JeUcetniDoklad && fv.JeZuctovan)
                              {
                                  err = $"FV {cislo} již zúčtován.\n";
                                  return false;
                              }
                              if (fv.JeUzavrenUcetniMesic)
                              {
                                  err = $"Účetní měsíc uzavřen u FV {cislo}.\n";
                                  return false;
                              }
                              if (fv.JeUzavrenMesicDPH)
                              {
                                  err = $"Období DPH uzavřeno u FV {cislo}.\n";
                                  return false;
                              }

                             return true;
                            
                        }

                    }

                }
                else
                {
                    // A new invoice needs the series with the configured code in the accounting
                    // year chosen by DUZP; DejRadu receives the type, that year, the code and the
                    // data space.
                    RadaDokladu r = RadaDokladu.DejRadu(typeof(FakturaVystavena), rok, rada, dp);
                    if (r == null)
                    {
                        err = "Nenalezena řada " + rada + " v účetním roce.";
                        return false;
                    }

                    // Poridit is asked for exactly the number from the XML; a null result is
                    // reported as a failed creation.
                    fv = Doklad.Poridit<FakturaVystavena>(r, cislo);
                    if (fv == null)
                    {
                        err = "Nepodařilo se vytvořit FV.";
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is folded into err and returned as a refusal, so the caller counts
                // it as a skip.
                err = "Chyba při vytváření/načítání FV: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Zpracuje položky faktury (řádky) a přiřadí DPH, účet, text, cenu atd.
        /// </summary>
        private static void ProcessInvoiceLines(FakturaVystavena fv, PohodaXMLSchema.Invoice faktura, DatovyProstor dp, List<SkupinaDPH> skupinyDph, 
            Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni, bool PDP)> mistoplneniApdp,
            Dictionary<string,DruhSazbyDPHEnum> sazbaMap,

             VatMappingConfig vatConfig, Dictionary<string, Ucet> ucty, Ucet ucetDefault, Dictionary<string, Zeme> zemeDict


        , out string errorSummary
            )
        {

            errorSummary = "";

            // V aktualizačním režimu se radky existující faktury smažou 
            if (!fv.IsNew)
            {
                // In update mode all existing rows are deleted through the session before the XML
                // rows are added, so an update replaces the lines instead of merging them.
                dp.Session.Delete(fv.Radky);
            }

            // InvoiceDetail and InvoiceItems are dereferenced outside the per-item try; if either
            // is null the exception leaves this method and, in the callers, reaches only the outer
            // handler that ends the import.
            foreach (var  it  in faktura.InvoiceDetail.InvoiceItems)
            {
                try
                {
                    var radek = new RadekFakturyVystavene(dp);

                    // Účet
                    Ucet ucet;
                    // The item's Accounting.Ids is used when it names a known account code;
                    // otherwise ucetDefault, which may be null.
                    if (!string.IsNullOrWhiteSpace(it.Accounting?.Ids) && ucty.TryGetValue(it.Accounting.Ids, out ucet))
                        radek.Ucet = ucet;
                    else
                        radek.Ucet = ucetDefault;

                    // Text + množství
                    radek.Text = it.Text;




                    radek.Mnozstvi = (double) it.Quantity;
                    

                    decimal lCena;
                    // The unit price comes from the foreign currency block unless the invoice
                    // currency is national; a missing block gives 0. With fv.Mena null this line
                    // throws, and the item is reported and not added.
                    if (!fv.Mena.JeNarodniMena)
                    {
                        lCena = it.ForeignCurrency?.UnitPrice?? decimal.Zero;
                    }
                    else
                    {
                        lCena = it.HomeCurrency?.UnitPrice?? decimal.Zero;

                    }

                    var unitPrice = lCena;

                    // DPH klasifikace

                    string lKlasifikaceDPH;
                    // An item's own VAT classification overrides the header's; an empty one falls
                    // back to the header's, which may be null too.
                    if (!string.IsNullOrEmpty(it.ClassificationVAT?.Ids))
                        lKlasifikaceDPH = it.ClassificationVAT?.Ids;
                    else
                        lKlasifikaceDPH = faktura.InvoiceHeader?.ClassificationVAT?.Ids;

                    string errVat;
                    // RateVAT is the rate type key matched against sazbaMap; the country of the
                    // invoice's RegistracekDPH picks country-specific groups in the built-in
                    // lookup, and no registration means groups without a country.
                    var Sazba = ResolveVatGroup(it.RateVAT, lKlasifikaceDPH, fv.DUZP, vatConfig, skupinyDph, mistoplneniApdp, sazbaMap,fv.RegistracekDPH?.Zeme?.Kod,   out errVat);
                  
                    if (Sazba != null)
                        radek.SkupinaDPH = Sazba;
                    else
                    {
                        // An unresolved group doesn't drop the line: it is kept with a null group
                        // and the reason is collected for the protocol.
                        errorSummary += $"Položka '{it.Text}': {errVat}\n";
                        radek.SkupinaDPH = null;
                    }


                    var bPayVAT = it.PayVAT ?? false;


                    // When the invoice holds gross prices but this item's price is net, the price
                    // is grossed up by the group's rate, e.g. 100 at 21 % becomes 100 × 121 / 100
                    // = 121. Net invoices, gross items and rows without a group keep the price as
                    // given.
                    if ((fv.JsouCenySDPH && bPayVAT == false) && radek.SkupinaDPH != null)
                        radek.Cena = unitPrice * (100 + (decimal)radek.SkupinaDPH.Sazba) / 100;
                    else
                        radek.Cena = unitPrice;

                    fv.Radky.Add(radek);
                }
                catch (Exception exRadek)
                {
                    // An item that throws is reported and not added to fv.Radky; later items are
                    // still processed.
                    errorSummary += $"Chyba položky '{it?.Text}': {exRadek.Message}\n";
                }
            }
        }

        /// <summary>
        /// Doplní hlavičku faktury z XML (datumy, partner, ověření plátce DPH, měna, úhrada, dodání, místo plnění).
        /// </summary>
        private static async Task FillInvoiceHeader(FakturaVystavena fv, PohodaXMLSchema.Invoice faktura,
            Dictionary<string, Zeme> zemeDict,
             Dictionary<string, Mena> menyDict,
             Dictionary<string, ZpusobUhrady> zpusobyUhrady,
             Dictionary<string, ZpusobDodani> zpusobyDodani,
              Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni,bool PDP)> mistoplneniApdp
             )
        {


            // Null arguments throw; the callers catch this as a header error and skip the invoice.
            if (fv == null)
                throw new ArgumentNullException(nameof(fv));
            if (faktura == null)
                throw new ArgumentNullException(nameof(faktura));


            #region hlavicka

            var hdr = faktura.InvoiceHeader;

            // Missing dates leave the values the invoice already has, from Poridit or from the
            // stored invoice being updated.
            var date = hdr?.Date;                    // Datum vystavení
            var duzp = hdr?.DateTax;                 // DUZP

            if (date.HasValue) fv.DatumPorizeni = date.Value;
            if (duzp.HasValue)
            {
                fv.DUZP = duzp.Value;
                fv.Datum = duzp.Value; // plnění = DUZP
            }

            // DIČ partnera a ověření plátce DPH
            var partnerDic = fer(hdr?.PartnerIdentity?.Address?.Dic);
            // The current VAT-payer flag is kept so it can be put back when the check below gives
            // no answer.
            var puvodniPlatceDPH = fv.PlatceDPH;
            // The partner's DIC is set before the check, which receives the whole invoice; a blank
            // DIC in the XML becomes null here and replaces any stored one.
            fv.DIC = partnerDic;

            try
            {
                // Awaiting here holds one of the five slots of the shared semaphore for the length
                // of one check; Release in finally frees it even when the check throws.
                await vatSemaphore.WaitAsync();
                var overeno = await BLOvereniDPHImportu.ZkusOveritPlatceDPHProImportAsync(fv, null, CancellationToken.None);
                // A null result means the check gave no answer and the earlier PlatceDPH is
                // restored; a value leaves PlatceDPH as it stands after the call.
                if (!overeno.HasValue)
                    fv.PlatceDPH = puvodniPlatceDPH;
            }
            finally
            {
                vatSemaphore.Release();
            }

            // Partner
            var partnerAddr = hdr?.PartnerIdentity?.Address;
            // fer turns blank text into null and trims the rest, so the ?? fallbacks below also
            // apply to whitespace-only values.
            var partnerName = fer(partnerAddr?.Name);
            var partnerCompany = fer(partnerAddr?.Company);
            var partnerDivision = fer(hdr?.PartnerIdentity?.Address?.Division) ?? fer(partnerAddr?.Division);
            var partnerIco = fer(partnerAddr?.Ico);
            var partnerEmail = fer(partnerAddr?.Email);
            var partnerPhone = fer(partnerAddr?.MobilePhone);
            var partnerStreet = fer(partnerAddr?.Street);
            var partnerZip = fer(partnerAddr?.Zip);
            var partnerCity = fer(partnerAddr?.City);
            var partnerCountryIds = fer(partnerAddr?.Country?.Ids);

            // Jméno do PravniSubjektJmeno (firma/divize)

            fv.PravniSubjektJmeno = string.IsNullOrWhiteSpace(partnerCompany) ? (partnerName ?? "") : partnerCompany;
            // The description uses the header text when it has one, else the partner's division,
            // else the description already stored.
            fv.Popis = string.IsNullOrWhiteSpace(fer(hdr?.Text)) ? (partnerDivision ?? fv.Popis) : fer(hdr?.Text);

            // Email and phone are overwritten even when the XML has none, leaving null.
            fv.ProvozovnaKontaktniEmail = partnerEmail;
            fv.ProvozovnaKontaktniTelefon = partnerPhone;

            // The variable symbol is replaced by the XML value, or by null when that is blank.
            fv.VariabilniSymbol = fer(hdr?.SymVar);

            // IČ
            if (!string.IsNullOrWhiteSpace(partnerIco))
                fv.Ico = partnerIco;

            // Sídlo partnera
            if (fv.SubjektSidlo != null)
            {
                // Address fields change only for non-blank XML values, so an update keeps stored
                // parts the XML omits; the country changes only for a code present in zemeDict.
                if (!string.IsNullOrWhiteSpace(partnerStreet))
                    fv.SubjektSidlo.Ulice = partnerStreet;
                if (!string.IsNullOrWhiteSpace(partnerZip))
                    fv.SubjektSidlo.PSC = partnerZip;
                if (!string.IsNullOrWhiteSpace(partnerCity))
                    fv.SubjektSidlo.Obec = partnerCity;

                if (!string.IsNullOrWhiteSpace(partnerCountryIds) && zemeDict != null && zemeDict.TryGetValue(partnerCountryIds, out var z))
                    fv.SubjektSidlo.Zeme = z;
            }
            #endregion


            #region soucty 

            var summary = faktura.InvoiceSummary;

            // Měna + kurz
            var currencyIds = fer(summary?.ForeignCurrency?.Currency?.Ids) ?? "Kč";
            // The rate stays 1 when there is no foreign currency block, because the ?. chain then
            // yields null text.
            decimal kurz = 1;
            var rateStr = fer(summary?.ForeignCurrency?.Rate.ToString());
            if (!string.IsNullOrWhiteSpace(rateStr))
            {
                // A dot is replaced by a comma before TryParse with the current culture; under a
                // comma-decimal culture "25.3" parses to 25.3, and unparsable text keeps 1.
                rateStr = rateStr.Replace(".", ","); // XML někdy tečka
                if (decimal.TryParse(rateStr, out var kurzParsed)) kurz = kurzParsed;
            }

            // The currency key defaults to "Kč" when the summary names no foreign currency; the
            // invoice currency changes only when the key is present in menyDict.
            if (menyDict != null && menyDict.TryGetValue(currencyIds, out var mena))
                fv.Mena = mena;
            // KurzMeny is a float, so the parsed decimal rate is narrowed on assignment.
            fv.KurzMeny = (float)kurz;

            // Způsob úhrady
            var paymentTypeId = fer(hdr?.PaymentType?.Ids) ?? fer(hdr?.PaymentType?.PaymentTypeValue) ?? "Bankovnípřevod";
            string payCode = "PRE";
            if (!string.IsNullOrWhiteSpace(paymentTypeId))
            {
                // Ids is tried first, then PaymentTypeValue, then the default key; Czech labels
                // and English codes are both mapped, and any other text falls to PRE, e.g. "card"
                // gives KAR and "advance" gives ZAL.
                switch (paymentTypeId)
                {
                    case "Dobírkou": payCode = "DOB"; break;
                    case "Hotově": payCode = "HOT"; break;
                    case "Kartou": payCode = "KAR"; break;
                    case "platebníbrána": payCode = "KAR"; break;
                    case "Bankovnípřevod": payCode = "PRE"; break;
                    case "Twisto": payCode = "TWI"; break;
                    case "Splátky": payCode = "SPL"; break;

                    case "cash": payCode = "HOT"; break;
                    case "draft": payCode = "PRE"; break;
                    case "bank": payCode = "PRE"; break;
                    case "card": payCode = "KAR"; break;
                    case "cod": payCode = "DOB"; break;
                    case "transfer": payCode = "PRE"; break;
                    case "delivery": payCode = "DOB"; break;
                    case "creditcard": payCode = "KAR"; break;
                    case "advance": payCode = "ZAL"; break;

                    default: payCode = "PRE"; break;
                }
            }
            else payCode = "PRE";
            // A code with no matching ZpusobUhrady leaves the payment method as it was.
            if (zpusobyUhrady != null && zpusobyUhrady.TryGetValue(payCode, out var zpUhrady))
                fv.ZpusobUhrady = zpUhrady;

            // Způsob dodání
            var deliveryCode = "ELEKTRONICKY";
            // Delivery is set to the ELEKTRONICKY method whenever that method exists, whatever the
            // XML holds.
            if (zpusobyDodani != null && zpusobyDodani.TryGetValue(deliveryCode, out var zpDodani))
                fv.ZpusobDodani = zpDodani;

            // Evidenční číslo DD (document number)
            fv.EvidencniCisloDD = fer(hdr?.Number?.NumberRequested ?? hdr?.SymVar ?? (fv.Cislo > 0 ? fv.Cislo.ToString() : null));

            // Poznámka
            if (!string.IsNullOrWhiteSpace(hdr?.Note))
                fv.Poznamka = hdr.Note;


            // Jsou ceny s DPH?

            try
            {

                // Gross pricing is on when any item has PayVAT true; ProcessInvoiceLines then
                // grosses up the net items of such an invoice. A missing item list keeps the
                // current flag, and the catch keeps it on any error.
                if (faktura.InvoiceDetail?.InvoiceItems != null)
                {
                    fv.JsouCenySDPH = faktura.InvoiceDetail.InvoiceItems.Any(it => it.PayVAT ?? false);
                }


            }
            catch
            {
                // nechat defaultní


            }

            // Místo plnění – skupina DPH z ClassificationVAT (hlavička)
            string ss = faktura.InvoiceHeader.ClassificationVAT?.Ids ?? "inland";
  

            // A missing classification defaults to "inland"; a known code sets its place of supply
            // and an unknown one sets Neurceno, while a whitespace-only code leaves MistoPlneni
            // unchanged.
            if (!string.IsNullOrWhiteSpace(ss))
            {
                if (mistoplneniApdp.ContainsKey(ss))
                {
                    var sazba = mistoplneniApdp[ss];
                    fv.MistoPlneni = sazba.enumMistoPlneni;
                }
                else
                {
                    fv.MistoPlneni = MistoPlneniDPHEnum.Neurceno;
                }
                
            }


            #endregion


        }

        #endregion


        #endregion







        #region Export jedné faktury do XML pohody

        /// <summary>
        /// Exportuje jednotlivé faktury do jednoho společného XML (dataPack) souboru ve formátu kompatibilním s Pohoda „MultiDPH / Faktury vydané“.
        /// Každá {@link FakturaVystavena} se stává samostatným elementem {dataPackItem}, v němž je uložena jeho hlavička a položky.
        /// Kódování je win-1250.
        /// </summary>
        public static async Task ExportFakturPohodaDavka(string icoFirmy, string path, int[] oidFaktur, DevExpress.Xpo.Session session)
        {



            // One data pack carries the company ICO and gets one item per exported invoice.
            var dataPack = new PohodaXMLSchema.DataPack { Ico = icoFirmy };

            foreach (var oid in oidFaktur)
            {
                // Each invoice is loaded by key from the given session; keys that don't resolve
                // are skipped without a message.
                var faktura = await session.GetObjectByKeyAsync<FakturaVystavena>(oid);

                if (faktura == null) continue;



                // ExportFakturyDoPohodyXml builds a full pack for one invoice; only its
                // DataPackItem is taken and gathered into the shared pack.
                var pohoda_item = PohodaXMLSchema.Pohoda.ExportFakturyDoPohodyXml(faktura).DataPackItem;


                dataPack.DataPackItem.Add(pohoda_item);
               
            }

            // The export's path is the folder chosen for it (ExportFV_POHODA): the data pack is a file in it.
            UlozDataPack(dataPack, Directory.Exists(path) ? Path.Combine(path, $"FV_POHODA_{DateTime.Now:yyyyMMdd_HHmmss}.xml") : path);
        }


      

        /// <summary>
        /// Uloží dataPack do souboru ve tvaru kompatibilním s Pohoda MultiDPH.
        /// </summary>
        private static void UlozDataPack(PohodaXMLSchema.DataPack dataPack, string path)
        {
            // The root attribute sets the dataPack element name and its data namespace, overriding
            // whatever root the DataPack type declares.
            var root = new XmlRootAttribute
            {
                ElementName = "dataPack",
                Namespace = "http://www.stormware.cz/schema/version_2/data.xsd"
            };

            var ser = new XmlSerializer(typeof(PohodaXMLSchema.DataPack), root);
            // Declaring the dat, inv and typ prefixes makes the serializer write those prefixes
            // instead of generated ones.
            var ns = new XmlSerializerNamespaces();
            ns.Add("dat", "http://www.stormware.cz/schema/version_2/data.xsd");
            ns.Add("inv", "http://www.stormware.cz/schema/version_2/invoice.xsd");
            ns.Add("typ", "http://www.stormware.cz/schema/version_2/type.xsd");

            // The file is overwritten, not appended, and written in code page 1250.
            using (var sw = new StreamWriter(path, false, Encoding.GetEncoding(1250)))
            {
                ser.Serialize(sw, dataPack, ns);
            }
        }


        #endregion



        #region Excel FaktVyd11 Export



        public static async Task ExportFakturExcelDavka(string icoFirmy, string path, int[] oidFaktur, DevExpress.Xpo.Session session)
        {

            // An existing file at path is deleted first.
            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);

            // Invoices are read synchronously by Oid; missing ones are left out, so the sheet can
            // have fewer rows than oidFaktur has entries.
            var _faktury = oidFaktur
                .Select(oid => session.GetObjectByKey<FakturaVystavena>(oid))
                .Where(x => x != null)
                .ToList();

            using (var workbook = new DevExpress.Spreadsheet.Workbook())
            {
                var sheet = workbook.Worksheets[0];
                sheet.Name = "New Sheet";

                // Header row
                for (int i = 0; i < FakturyExcelHeaders.Length; i++)
                {
                    // Row 0 holds the bold header names in FakturyExcelHeaders order.
                    var cell = sheet.Cells[0, i];
                    cell.Value = FakturyExcelHeaders[i];
                    cell.Font.Bold = true;
                }

                // Each invoice takes one row from row 1 on; unlike the CSV export, line items are
                // not written here.
                int row = 1;
                foreach (var _fv in _faktury)
                {
                    // BuildInvoiceColumns returns values in header order, so column j of the row
                    // lines up with header j.
                    var sloupce = BuildInvoiceColumns(_fv, ComputeVatSummary(_fv));
                    for (int j = 0; j < sloupce.Count; j++)
                    {
                        // Null values become empty strings; every cell receives a string value.
                        sheet.Cells[row, j].Value = sloupce[j] ?? "";
                    }
                    row++;
                }

                // The workbook is saved in Xlsx format to the given path.
                workbook.SaveDocument(path, DevExpress.Spreadsheet.DocumentFormat.Xlsx);
            }
        }

        #endregion






        #region CSV FaktVyd11 Export



        public static async Task ExportFakturCsvDavka(string icoFirmy, string path, int[] oidFaktur, DevExpress.Xpo.Session session)
        {

            // An existing file at path is deleted first.
            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);

            var _faktury = oidFaktur
                .Select(oid => session.GetObjectByKey<FakturaVystavena>(oid))
                .Where(x => x != null)
                .ToList();

            var sb = new StringBuilder();

            // Header row
            foreach (var item in FakturyCsvHeaders)
            {
                // Each header name is wrapped in quotes and followed by a semicolon.
                sb.Append("\""+ EscapeCsvValue(item)+"\"");
                sb.Append(";");
            }

            sb.Append("\r\n");
            foreach (var _fv in _faktury)
            {
                // Invoice values are built once per invoice and repeated at the start of each of
                // its rows, so the file holds one row per line item with the invoice columns
                // duplicated on each.
                string[] zs = BuildInvoiceColumns(_fv, ComputeVatSummary(_fv)).ToArray();

                foreach (var r in _fv.Radky)
                {

                    // Lines without a VAT group are left out of the file.
                    if (r.SkupinaDPH == null)
                        continue;

                    string[] x = BuildRowColumns(r).ToArray();

                    // Invoice values each end with a separator and the line values are joined by
                    // separators, giving the 59 invoice columns followed by the 16 line columns of
                    // FakturyCsvHeaders.
                    foreach (var item in zs)
                    {
                        sb.Append("\"" + EscapeCsvValue(item) + "\";");
                    }

                    for (int i = 0; i < x.Length; i++)
                    {
                        sb.Append("\"" + EscapeCsvValue(x[i]) + "\"");
                        if (i < x.Length - 1)
                            sb.Append(";");
                    }

                    sb.Append("\r\n");
                }


                // A non-zero rounding amount adds one more row after the lines, with the invoice
                // columns and a rounding line from BuildRoundingRowColumns.
                if(_fv.CastkaZaokrouhleni != decimal.Zero)
                {
                    string[] xz = BuildRoundingRowColumns(_fv).ToArray();

                    foreach (var item in zs)
                    {
                        sb.Append("\"" + EscapeCsvValue(item) + "\";");
                    }

                    for (int i = 0; i < xz.Length; i++)
                    {
                        sb.Append("\"" + EscapeCsvValue(xz[i]) + "\"");
                        if (i < xz.Length - 1)
                            sb.Append(";");
                    }

                    sb.Append("\r\n");
                }

            }


            string result3 = sb.ToString();


            // Encoding.UTF8 makes File.WriteAllText write a byte-order mark before the text.
            File.WriteAllText(path, result3, Encoding.UTF8);
        }
        /// <summary>
        /// Null becomes empty; a value with a quote, a semicolon or a newline is wrapped in quotes
        /// with inner quotes doubled, e.g. 5"x gives "5""x".
        /// </summary>
        private static string EscapeCsvValue(string value)
        {
            if (value == null) return "";
            if (value.Contains("\"") || value.Contains(";") || value.Contains("\n"))
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            return value;
        }

        /// <summary>
        /// Per-invoice VAT totals: DS holds the second reduced rate, S the reduced rate, Z the
        /// basic rate, Zaklad0 the zero-rate base, and the PDP fields the reverse-charge base,
        /// quantity and unit.
        /// </summary>
        private class VatSummary
        {
            /// <summary>
            /// Rate fields hold the percentage and keep ComputeVatSummary's defaults when the
            /// invoice has no line of that kind.
            /// </summary>
            public decimal SazbaDS;
            public decimal ZakladDS;
            public decimal DanDS;
            public decimal SazbaS;
            public decimal ZakladS;
            public decimal DanS;
            public decimal SazbaZ;
            public decimal ZakladZ;
            public decimal DanZ;
            public decimal Zaklad0;
            public decimal ZakladPDP;
            public decimal MnPDP;
            public string JednotkaPDP;
        }

        private static VatSummary ComputeVatSummary(FakturaVystavena fv)
        {
            // Default rates of 10, 12 and 21 fill the percent columns when no line of that kind
            // exists; a matching line overwrites them with its group's rate, the last one read
            // winning.
            var v = new VatSummary { SazbaDS = 10m, SazbaS = 12m, SazbaZ = 21m };
            // Only VAT lines with a group count; amounts come from the CZK fields, so the summary
            // is in national currency.
            var radky = fv.RadkyDPH.Where(x => x.SkupinaDPH != null);
            foreach (var rdph in radky)
            {
                var sdph = rdph.SkupinaDPH;
                // Order matters: reverse charge is tested before the zero rate and the rate kinds,
                // so a reverse-charge group adds only to the PDP base and a zero-rate group only
                // to Zaklad0; no tax is summed for either.
                if (sdph.JePrenesenaDanovaPovinnost)
                {
                    v.ZakladPDP += rdph.ZakladKC;
                }
                else if (sdph.Sazba == 0.0)
                {
                    v.Zaklad0 += rdph.ZakladKC;
                }
                else if (sdph.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                {
                    v.ZakladDS += rdph.ZakladKC;
                    v.DanDS += rdph.DanPovinnostKC;
                    v.SazbaDS = (decimal)sdph.Sazba;
                }
                else if (sdph.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                {
                    v.ZakladS += rdph.ZakladKC;
                    v.DanS += rdph.DanPovinnostKC;
                    v.SazbaS = (decimal)sdph.Sazba;
                }
                else if (sdph.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                {
                    v.ZakladZ += rdph.ZakladKC;
                    v.DanZ += rdph.DanPovinnostKC;
                    v.SazbaZ = (decimal)sdph.Sazba;
                }
            }

            // Quantity and unit are gathered from invoice rows only when a reverse-charge base
            // exists. The unit is the greatest code by string order, e.g. units "kg" and "t" give
            // "t".
            if (v.ZakladPDP != decimal.Zero)
            {
                v.MnPDP = fv.Radky.Where(x => x.SkupinaDPH?.JePrenesenaDanovaPovinnost ?? false).Sum(x => Convert.ToDecimal(x.Mnozstvi));
                v.JednotkaPDP = fv.Radky.Where(x => x.SkupinaDPH?.JePrenesenaDanovaPovinnost ?? false).Max(x => x.Jednotka?.Kod);
            }
            return v;
        }

        private static System.Collections.Generic.List<string> BuildInvoiceColumns(FakturaVystavena fv, VatSummary v)
        {
            // Seller columns come from the licence owner's firm and its registered address.
            var firmaDPH = SupervisorKlasikCore.FirmaMajiteleLicence;
            var sidlo = firmaDPH.Sidlo;
            var ps = fv.PohybSaldokonta?.PolozkaSalda;

            // Values must stay in the order of FakturyExcelHeaders, repeated by the first 59 CSV
            // headers; the empty strings fill your_street2, due, language,
            // transferred_tax_liability and supply_code. Street and numbers join as "street cp/co"
            // trimmed of slashes: street S, number 12 and no second number give "S 12". Native
            // amounts multiply by KurzMeny, e.g. 100 at rate 25 gives 2500, and oss is "true" only
            // for Registrace_v_EU.
            return new System.Collections.Generic.List<string>
            {
                $"{fv.Oid}",
                fv.EvidencniCisloDD,
                ps?.VariabilniSymbol,
                firmaDPH.Nazev,
                $"{sidlo.Ulice} {sidlo.CisloPopisne}/{sidlo.CisloOrientacni}".Trim('/'),
                "",
                sidlo.Obec,
                sidlo.PSC,
                sidlo.Zeme.ThisString,
                firmaDPH.Ico,
                firmaDPH.Dic,
                fv.PravniSubjektJmeno,
                fv.SubjektSidlo?.Ulice,
                (fv.SubjektSidlo?.CisloPopisne + "/" + fv.SubjektSidlo?.CisloOrientacni).Trim('/'),
                fv.SubjektSidlo?.Obec,
                fv.SubjektSidlo?.PSC,
                fv.SubjektSidlo?.Zeme?.ThisString,
                fv.Ico,
                fv.DIC,
                fv.Subjekt?.CiziOid?.ToString(),
                fv.HS_Obj,
                fv.DatumPorizeni.ToString("dd.MM.yyyy"),
                fv.DUZP.ToString("dd.MM.yyyy"),
                "",
                ps?.DatumSplatnosti.ToString("dd.MM.yyyy"),
                ps == null ? null : (!ps.DatumUhrady.HasValue ? "" : ps.DatumUhrady.Value.ToString("dd.MM.yyyy")),
                fv.BankovniUcet?.CisloBUKomplet,
                fv.BankovniUcet?.IBAN,
                fv.BankovniUcet?.BIC,
                fv.ZpusobUhrady?.ThisString,
                fv.Mena?.Kod,
                $"{fv.KurzMeny}",
                "",
                "",
                "",
                (fv.CastkaBezDPH).ToString(),
                (fv.Castka).ToString(),
                (fv.CastkaBezDPH*(decimal)fv.KurzMeny).ToString(),
                (fv.Castka*(decimal)fv.KurzMeny).ToString(),
                ps?.CastkaZbyvaUhradit.ToString(),
                ps?.CastkaZbyvaUhraditNarMena.ToString(),
                ps?.CastkaUhrazeno.ToString(),
                fv.Popis,
                $"{v.SazbaZ}",
                $"{v.ZakladZ}",
                $"{v.DanZ}",
                $"{v.SazbaS}",
                $"{v.ZakladS}",
                $"{v.DanS}",
                $"{v.Zaklad0}",
                $"{v.ZakladPDP}",
                $"{v.MnPDP}",
                v.JednotkaPDP,
                $"{v.SazbaDS}",
                $"{v.ZakladDS}",
                $"{v.DanDS}",
                fv.ProvozovnaKontaktniEmail,
                fv.ProvozovnaKontaktniTelefon,
                (fv.MistoPlneni==MistoPlneniDPHEnum.Registrace_v_EU) ? "true" : "false"
            };
        }

        private static System.Collections.Generic.IEnumerable<string> BuildRowColumns(RadekFakturyVystavene r)
        {
            // Yields the 16 line columns in the order of the CSV item headers; the VAT column is
            // CastkaSDph − CastkaBezDph, e.g. 121 − 100 = 21, and a null group rate gives an empty
            // rate column.
            yield return $"{r.Oid}";
            yield return r.Produkt?.Kod;
            yield return r.Text;
            yield return r.Text2;
            yield return $"{r.Mnozstvi}";
            yield return r.Jednotka?.Kod;
            yield return r.Ucet?.Kod;
            yield return $"{r.CenaBezDph}";
            yield return $"{r.CastkaBezDph}";
            yield return $"{r.CastkaSDph-r.CastkaBezDph}";
            yield return $"{r.CastkaSDph}";
            yield return $"{r.SkupinaDPH?.Sazba}";
            yield return $"{r.Sleva}";
            yield return r.Poznamka;
            yield return r.PredmetPlneniDPH?.Kod;
            // The round column is empty for ordinary lines; only the rounding row fills it.
            yield return null;
        }

        private static System.Collections.Generic.IEnumerable<string> BuildRoundingRowColumns(FakturaVystavena fv)
        {
            // The rounding row gets the next free row number, e.g. rows numbered 1 to 3 give 4, or
            // 1 when the invoice has no rows; only the name, a quantity of 1 and the round column
            // are filled.
            var nextRowId = (fv.Radky.Any() ? fv.Radky.Max(r => r.CisloRadku) : 0) + 1;
            yield return nextRowId.ToString();
            yield return "";
            yield return "Zaokrouhlení";
            yield return "";
            yield return "1";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return "";
            yield return fv.CastkaZaokrouhleni.ToString();
        }
        #endregion



        #region Sdružování dobropisů a faktur

        /// <summary>
        /// Offsets a credit note against the receivable it corrects by creating and saving a
        /// VzajemnyZapocet with two rows; it returns true when the offset is saved, and protokol
        /// holds the outcome except when no ledger item is found.
        /// </summary>
        public static bool ZapoctiDobropisSFakturou(FakturaVystavena dobropis, ref string protokol,
            FakturaVystavena faktura = null)
        {

            VzajemnyZapocet vz = null;

            if (dobropis == null)
            {
                protokol = "nezadán dobropis";
                return false;
            }

            // All lookups and the new offset use the credit note's own data space, which is saved
            // with Ulozit and then passed to Prerusit(false).
            DatovyProstor dp = dobropis.DatovyProstor;
             DataInfo datainfoVZ = SupervisorKlasikCore.DejDataInfo(typeof(VzajemnyZapocet), dp);
          
            // The offset series must be registered for VzajemnyZapocet in the same accounting year
            // as the credit note's series.
            RadaDokladu rada_vz = dp.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu==datainfoVZ && x.UcetniRok.Oid==dobropis.Rada.UcetniRok.Oid);

            if (rada_vz == null)
            {
                protokol = "nenalezena řada pro zápočet";
                return false;
            }

            // A credit note with any paid amount is refused.
            if (dobropis.CastkaUhrazeno != decimal.Zero)
            {
                protokol = "dobropis je již uhrazen";
                return false;
            }


            // castka is the credit note's booked amount; the checks below compare the receivable's
            // remaining amount with -castka.
            decimal castka = dobropis.PolozkaSalda.CastkaPredpis;

            PolozkaSaldokonta ps=null;


            // Without a given invoice, the original is found by CisloPuvodnihoDD: first as an
            // issued invoice with that EvidencniCisloDD, then as a receivable ledger item with
            // that variable symbol.
            if (faktura == null)
            {
                if (string.IsNullOrWhiteSpace(dobropis.CisloPuvodnihoDD))
                {
                    protokol = "nenalezeno číslo původní faktury";
                    return false;
                }

                var puvodniCislo = dobropis.CisloPuvodnihoDD;


                faktura = dp.Query<FakturaVystavena>()
                    .FirstOrDefault(x => x.EvidencniCisloDD == puvodniCislo);

                if (faktura == null)
                {
                    ps = dp.Query<PolozkaSaldokonta>()
                        .FirstOrDefault(x => x.JePohledavka && x.VariabilniSymbol == puvodniCislo);

                    if (ps == null)
                    {
                        protokol = "nenalezena původní faktura";
                        return false;
                    }
                    
                }
                else
                {
                    ps = faktura.PolozkaSalda;
                }
               
            }
            else
            {
                ps = faktura.PolozkaSalda;
            }

            // A null ledger item returns false and leaves protokol as the caller passed it.
            if(ps==null) return false;





            // Partners match when both sides carry the same Subjekt, or when neither has one and
            // the names are equal; a Subjekt on one side only is a mismatch, e.g. a credit note
            // without Subjekt against an invoice with one.
            if (dobropis.Subjekt == null || ps.Subjekt != dobropis.Subjekt)
            {
                if (dobropis.Subjekt != null || ps.Subjekt != null || dobropis.PravniSubjektJmeno != ps.NazevSubjektu)
                {
                    protokol = "nesoulad odběratelů";
                    return false;
                }
            }


            // The protocol names the invoice when one was found, else the ledger item's text.
            string nazev = faktura != null ? faktura.ThisString : ps.Polozka;

            // With castka -500: a remaining 500 is a full offset, 800 a partial one leaving 800 +
            // (-500) = 300, and 300 is refused because the receivable is smaller than the credit
            // note.
            if (ps.CastkaZbyvaUhradit == (-1) * castka)
            {
                protokol = $"plně započteno s {nazev}";
            }
            else if (ps.CastkaZbyvaUhradit > (-1) * castka)
            {
                protokol = $"částečně započteno s {nazev} , po zápočtu zbývá k úhradě {ps.CastkaZbyvaUhradit +castka}";
            }
            else
            {
                protokol = $"nelze započíst s {nazev} , k úhradě méně než dobropis";
                return false;
            }



            // Poridit is called with a null number in rada_vz; any result that isn't a
            // VzajemnyZapocet is reported as a failure.
            var t = Doklad.Poridit(rada_vz, null);
          
          
            if (t is VzajemnyZapocet tv)
            {
                vz = tv;

                tv.Mena = ps.Mena;
                tv.Subjekt = dobropis.Subjekt;
                tv.PravniSubjektJmeno = dobropis.PravniSubjektJmeno;

                // The offset takes the receivable's currency and is dated by the credit note's tax
                // point date.
                tv.Datum = dobropis.DUZP;

                // The two rows cancel out: the credit note's item with castka and the receivable
                // with -castka, both flagged to be offset, so they sum to zero.
                RadekZapoctu dr = new RadekZapoctu(dp);
                tv.Radky.Add(dr);
                dr.PolozkaSalda = dobropis.PolozkaSalda;
                dr.Zapocist = true;
                dr.Castka =castka;

                RadekZapoctu nf = new RadekZapoctu(dp);
                tv.Radky.Add(nf);
                nf.PolozkaSalda = ps;
                nf.Zapocist = true;
                nf.Castka = (-1)*castka;
             





                // On a failed save protokol is replaced by the failure and the exception,
                // overwriting the message set above.
                if (!dp.Ulozit())
                {
                        
                    vz = null;
                    protokol = $"nepodařilo se uložit zápočet{Environment.NewLine}  {dp.Exception}";
                    return false;
                }
                else
                {
                    dp.Prerusit(false);


                }


            }
            else
            {
                protokol =String.Format($"nepodařilo se vytvořit zápočet");
                return false;
            }



            // vz is set only on the successful path, so this returns true exactly when the offset
            // was saved.
            return vz!=null;

        }

        #endregion




        /// <summary>
        /// Normalizes optional XML text: blank or whitespace gives null and anything else is
        /// trimmed, e.g. " ab " gives "ab".
        /// </summary>
        internal static string fer(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            return s.Trim();
        }









        // Pomocná třída pro řádky importního souboru
        public class ImportniRadekZalmevio
        {
            public int cisloFaktury { get; set; }
            public int radek { get; set; }
            public string ico { get; set; }
            public string dic { get; set; }
            public string odberatel { get; set; }
            public string ulice { get; set; }
            public string psc { get; set; }
            public string obec { get; set; }
            public DateTime? vystavena { get; set; }
            public DateTime? splatna { get; set; }
            public DateTime? duzp { get; set; }
            public decimal mnozstvi { get; set; }
            public string jednotka { get; set; }
            public decimal cena { get; set; }
            /// <summary>
            /// The line's VAT percentage; it picks the VAT band the line's amount is summed into.
            /// </summary>
            public decimal sazbaDPH { get; set; }
            public decimal danSnizena { get; set; }
            public decimal danZakladni { get; set; }
            /// <summary>
            /// Band totals from the header, compared after the line loop with the summed line
            /// amounts to add balancing rows.
            /// </summary>
            public decimal zakladSnizena { get; set; }
            public decimal zakladZakladni { get; set; }
            public decimal zakladOsvobozena { get; set; }
            public decimal bezDane { get; set; }
            public string zahlavi { get; set; }
            public string text1 { get; set; }
        }

        #region import faktur auto horečka

        public static bool ImportFakturXMLGardeTia(string jmenoSOuboruXML, ref string protokol, MemoryStream stream)
        {

            // result uloh (true = vše proběhlo v pořádku, false = došlo k chybě
            bool result = true;
            // preruseni - jde o signálací pro vývojáře, aby mohl vidět která operace selhala 
            bool preruseni = false;
            // Chyba neočekávaná - pokud jde o chybu ve vývoji - 
            bool chybaNeocekavana = false;

         
            // All parsed lines are kept in memory, so invoices can be assembled from lines in any
            // order in the file.
            List<ImportniRadekZalmevio> vsechnyRadky = new List<ImportniRadekZalmevio>();

            SupervisorCore.ShowWaitWindow("Probíhá import faktur AUTO HOREČKA XML", null);

            string chyba = "";
            protokol = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
            try
            {
                XElement contacts;
                if (stream != null)
                {
                    contacts = XElement.Load(stream);
                }
                else
                {
                    contacts = XElement.Load(jmenoSOuboruXML);
                }


                int uspesneZpracovane = 0;
                int chybaCelkem = 0;


                #region rozpad importního souboru na řáky

                // kvf elements are matched by LocalName at any depth, regardless of namespace.
                foreach (XElement kvf in contacts.Descendants().Where(x => x.Name.LocalName == "kvf"))
                {



                    // RADEK and PRVDOK must be present: a missing element throws before ?? applies
                    // and ends the import in the outer catch, as does a non-numeric value.
                    int radek = Convert.ToInt32(kvf.Element("RADEK").Value ?? "0");
                    int cisloFaktury = Convert.ToInt32(kvf.Element("PRVDOK").Value ?? "0");




                    // Elements with a zero or negative invoice or line number are ignored.
                    if (cisloFaktury > 0 && radek > 0)
                    {

                        ImportniRadekZalmevio iR = new ImportniRadekZalmevio();

                        iR.cisloFaktury = cisloFaktury;
                        iR.radek = radek;


                        // Text elements are required and trimmed; a missing one throws and ends
                        // the import.
                        iR.ico = kvf.Element("KOD").Value.Trim();  

                        iR.dic = kvf.Element("DIC").Value.Trim();
                        // A DIC whose first three characters are "xml" is stored as empty.
                        if (iR.dic != null && iR.dic.Length >= 3 && iR.dic.Substring(0, 3) == "xml") iR.dic = "";

                        iR.odberatel = kvf.Element("NAZEV").Value.Trim();
                        iR.ulice = kvf.Element("ULICE").Value.Trim();
                        iR.psc = kvf.Element("PSC").Value.Trim();
                        iR.obec = kvf.Element("MESTO").Value.Trim();

                        // Dates use Convert.ToDateTime with the current culture; an unparsable
                        // date throws and ends the import, since this pass runs before any invoice
                        // is built.
                        iR.duzp = Convert.ToDateTime(kvf.Element("DATUZP").Value);
                        iR.vystavena = Convert.ToDateTime(kvf.Element("DATVYS").Value);
                        iR.splatna = Convert.ToDateTime(kvf.Element("DATSPL").Value);



                        iR.zahlavi = kvf.Element("OBSAH").Value.Trim();

                        // Amounts use the same comma-for-dot swap as the other imports; a missing
                        // element counts as 0.
                        var cislo = (kvf.Element("MIMODAN")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.bezDane = Convert.ToDecimal(cislo);

                        cislo = (kvf.Element("ZAKLAD0")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");

                        iR.zakladOsvobozena = Convert.ToDecimal(cislo);

                        // ZAKLAD22 and DAN22 fill the basic band, ZAKLAD5 and DAN5 the reduced
                        // band.
                        cislo = (kvf.Element("ZAKLAD22")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.zakladZakladni = Convert.ToDecimal(cislo);

                        cislo = (kvf.Element("ZAKLAD5")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.zakladSnizena = Convert.ToDecimal(cislo);

                        cislo = (kvf.Element("DAN22")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.danZakladni = Convert.ToDecimal(cislo);

                        cislo = (kvf.Element("DAN5")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.danSnizena = Convert.ToDecimal(cislo);

                        cislo = (kvf.Element("DAN5")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.danSnizena = Convert.ToDecimal(cislo);


                        cislo = (kvf.Element("SAZBADPH")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.sazbaDPH = Convert.ToDecimal(cislo);


                        // ZAKUS is the unit price and MNOZST the quantity; their rounded product
                        // becomes the line amount.
                        cislo = (kvf.Element("ZAKUS")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.cena = Convert.ToDecimal(cislo);


                        cislo = (kvf.Element("MNOZST")?.Value ?? "0");
                        cislo = cislo.Replace(".", ",");
                        iR.mnozstvi = Convert.ToDecimal(cislo);

                        iR.jednotka = kvf.Element("MERJED").Value.Trim();




                        iR.text1 = kvf.Element("OBSAH1").Value.Trim();

                        vsechnyRadky.Add(iR);



                    }







                }




                #endregion




                int citac = 1;
                int celkem = vsechnyRadky.Count;


                foreach (var radek1 in vsechnyRadky.Where(x=>x.radek==1))
                {

                    var iR1 = radek1;

                    SupervisorCore.ShowWaitWindow($"Probíhá import faktur  {citac}/{celkem}", null);
                    citac++;



                    // Each invoice gets its own data space, disposed at the end of the using
                    // block.
                    DatovyProstor dp = new DatovyProstor(typeof (FakturaVystavena).Name, false);
                    dp.SuspendAfterSaved = true;
                    using (dp)
                    {
                        preruseni = false;
                        try
                        {

                            if (dp.Query<FakturaVystavena>().Any(x => x.Cislo == iR1.cisloFaktury))
                            {
                                preruseni = true;
                                chyba = "faktura v ERP již existuje";

                            }
                            else
                            {

                                DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof (FakturaVystavena));
                                FakturaVystavena fv = null;

                                // The series must belong to issued invoices and its
                                // CisloOd..CisloDo range must contain the number, bounds
                                // inclusive.
                                RadaDokladu rada = dp.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoFV  && x.CisloOd <= iR1.cisloFaktury && x.CisloDo >= iR1.cisloFaktury).FirstOrDefault();

                                 if (rada==null)
                                {
                                    chyba = String.Format($"Nenalezena řada dokladů");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }


                               string evidencniCislo = iR1.cisloFaktury.ToString();
                                

                                if (iR1.duzp == null)
                                {
                                    chyba = String.Format($"V souboru XML chybí údaj DUZP");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }
                             

                                if (iR1.vystavena == null)
                                {
                                    chyba = String.Format($"V souboru XML chybí údaj Datum vystavení");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }


                                if (iR1.splatna == null)
                                {
                                    chyba = String.Format($"V souboru XML chybí údaj Datum splatnosti");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }

                               


                                // The invoice is created in the found series with the file's
                                // number.
                                fv = Doklad.Poridit<FakturaVystavena>(rada, (long)iR1.cisloFaktury);
                                if (fv == null)
                                {
                                    chyba = String.Format($"Nezdařilo se vytvoření dokladu v ERP");
                                    result = false;
                                    preruseni = true;
                                    break;
                                }


                                 

                                 
                                
                                // A partner is linked only when a Firma with exactly this ICO
                                // exists.
                                if (!String.IsNullOrWhiteSpace(iR1.ico))
                                {
                                    Firma firma =
                                        dp.Query<Firma>()
                                            .FirstOrDefault(x => x.Ico == iR1.ico);
                                    if (firma != null)
                                    {

                                        fv.Subjekt = firma;

                                    }
                                }





                                

                                    // Imported amounts are net, so gross pricing is turned off.
                                    fv.JsouCenySDPH = false;
                            

                           

                                fv.DatumPorizeni = iR1.vystavena.Value;
                                fv.PravniSubjektJmeno = iR1.odberatel;
                                if (fv.SubjektSidlo != null)
                                {
                                    fv.SubjektSidlo.Ulice = iR1.ulice;
                                    fv.SubjektSidlo.PSC = iR1.psc;
                                    fv.SubjektSidlo.Obec = iR1.obec;
                                   
                                }

                                // Every invoice of this import gets Tuzemsko as its place of
                                // supply.
                                fv.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                fv.DUZP = iR1.duzp.Value;
                                fv.Datum = iR1.duzp.Value;

                               

                                fv.EvidencniCisloDD = evidencniCislo;
                                fv.Ico = iR1.ico;
                                if (!String.IsNullOrWhiteSpace(iR1.dic))
                                {
                                    fv.DIC = iR1.dic;
                                }

                               var lKodUhrady = "PRE";
                              




                                // The payment method is looked up by the fixed code PRE and is
                                // null if none has it.
                                fv.ZpusobUhrady = dp.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == lKodUhrady);


                                if (fv.PohybSaldokonta.PolozkaSalda != null)
                                {
                                    // The due date is stored only when the invoice has a ledger
                                    // item.
                                    fv.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = iR1.splatna.Value;
                                }



                                fv.Zahlavi = iR1.zahlavi;


                                decimal lcSoucetZakladuRadkuKlasifikovanychBezDPH = 0;
                                decimal lcSoucetZakladuSnizenaVADprodNalOprojistKlasifikovanychSDPH = 0;
                                decimal lcSoucetZakladuZakladniVAD22klasifikovanychSDPH = 0;

                                var ds = vsechnyRadky.Where(x => x.cisloFaktury == iR1.cisloFaktury);
                                foreach (var dr in ds)

                                {
                                    var  iR = dr;


                                    RadekFakturyVystavene Radky1 = new RadekFakturyVystavene(dp);




                                    // The line amount is quantity times unit price rounded to 2
                                    // places, e.g. 2 × 10.50 = 21.00; it is summed into the band
                                    // chosen below.
                                    decimal castka = Torravio.Framework.AXMath.Round(iR.mnozstvi * iR.cena,2);



                                    // sazba DPH    klasik
                                    // 0  -- > 17
                                    // do 15 %  -- > 2
                                    // ostatní  -- > 7


                                    int kodDPHklasik = 0;

                                    // The band follows the rate: 0 goes to the exempt sum, up to
                                    // and including 15 to the reduced one, above 15 to the basic
                                    // one, e.g. 12 picks the reduced band and 21 the basic.
                                    if (iR.sazbaDPH == 0)
                                    {
                                        kodDPHklasik = 17;
                                        lcSoucetZakladuRadkuKlasifikovanychBezDPH += castka;
                                    }
                                    else if (iR.sazbaDPH <= 15)
                                    {
                                        kodDPHklasik = 2;
                                        lcSoucetZakladuSnizenaVADprodNalOprojistKlasifikovanychSDPH += castka;
                                    }
                                    else
                                    {
                                        kodDPHklasik = 7;
                                        lcSoucetZakladuZakladniVAD22klasifikovanychSDPH += castka;
                                    }




                                    #region dopočítnání klíče výnosového účtu
                                    // výnosový účet - 602000 (hodiny) nebo 604000 (ostatní)
                                    string kodUcet = "604000";
                                    // Units are compared upper-cased, so "hod" and "Hod" also pick
                                    // the account coded 602000; every other unit gets 604000.
                                    if (iR.jednotka.ToUpper() == "HOD")
                                    {
                                        kodUcet = "602000";
                                    }

                                    Ucet ucet = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUcet);
                                    if (ucet != null)
                                    {
                                        Radky1.Ucet = ucet;
                                    }
                                    #endregion



                                    #region dopočítnání klíče nákladového střediska
                                    string kodStredisko = "";
                                    // podívej se na fv.rada = cislo rady faktury

                                    if ((fv.Rada?.Rada ?? "") == "O1" || (fv.Rada?.Rada ?? "") == "O4" || (fv.Rada?.Rada ?? "") == "O9")
                                    {
                                        // Invoices in series O1, O4 or O9 take centre 100
                                        // regardless of account; otherwise the account decides
                                        // between 200 and 300.
                                        kodStredisko = "100";
                                    }
                                    else if (kodUcet == "602000")
                                    {
                                        kodStredisko = "200";
                                    }
                                    else
                                    {
                                        kodStredisko = "300";
                                    }

                                    // The centre is set only when a Stredisko with that code
                                    // exists.
                                    Stredisko stredisko = dp.Query<Stredisko>().FirstOrDefault(x => x.Kod == kodStredisko);
                                    if (stredisko != null)
                                    {
                                        Radky1.Stredisko = stredisko;
                                    }


                                    #endregion





                                    Radky1.Text = iR.text1;
                                    // Mnozstvi is a double on the row, so the decimal quantity is
                                    // converted.
                                    Radky1.Mnozstvi =Convert.ToDouble(iR.mnozstvi);
                                    Radky1.Cena = iR.cena;

                                    // The unit is looked up by code and stays null when no
                                    // Jednotka matches.
                                    Radky1.Jednotka = dp.Query<Jednotka>().Where(x => x.Kod == dr.jednotka).FirstOrDefault();
                                    Radky1.Castka = castka;





                                    // The VAT group is the first SkupinaDPH with the band's code;
                                    // none leaves it null.
                                    SkupinaDPH skupinadph = (dp.Query<SkupinaDPH>().Where(x=> x.DanSkupWinklasik==kodDPHklasik)).FirstOrDefault();
                                    Radky1.SkupinaDPH = skupinadph;


                                    fv.Radky.Add(Radky1);





                                }
                                if (lcSoucetZakladuRadkuKlasifikovanychBezDPH != iR1.zakladOsvobozena + iR1.bezDane)
                                {
                                    var kodDPHklasik=17;

                                    RadekFakturyVystavene Radky1 = new RadekFakturyVystavene(dp);
                                    Radky1.Ucet = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == "648000");
                                    Radky1.Stredisko = dp.Query<Stredisko>().FirstOrDefault(x => x.Kod == "900");
                                    Radky1.Text = "Částka bez daně";
                                    Radky1.Castka = (iR1.zakladOsvobozena + iR1.bezDane - lcSoucetZakladuRadkuKlasifikovanychBezDPH);
                                    Radky1.Jednotka = dp.Query<Jednotka>().Where(x => x.Kod == "ks").FirstOrDefault();

                                    Radky1.SkupinaDPH =  (dp.Query<SkupinaDPH>().Where(x =>x.DanSkupWinklasik == kodDPHklasik).FirstOrDefault());
                                    fv.Radky.Add(Radky1);
                                }





                                // The same balancing for the reduced band: the difference between
                                // the header base and the summed reduced lines goes into one row
                                // with VAT code 2.
                                if (lcSoucetZakladuSnizenaVADprodNalOprojistKlasifikovanychSDPH != iR1.zakladSnizena)
                                {

                                    var kodDPHklasik=2;

                                    RadekFakturyVystavene Radky1 = new RadekFakturyVystavene(dp);
                                    Radky1.Ucet = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == "648000");
                                  
                                    Radky1.Stredisko = dp.Query<Stredisko>().FirstOrDefault(x => x.Kod == "900");
                                    Radky1.Text = "Rozdíl částek snížená sazba";
                                    Radky1.Castka = (iR1.zakladSnizena - lcSoucetZakladuSnizenaVADprodNalOprojistKlasifikovanychSDPH);
                                    Radky1.Jednotka = dp.Query<Jednotka>().Where(x => x.Kod == "ks").FirstOrDefault();

                                    Radky1.SkupinaDPH = (dp.Query<SkupinaDPH>().Where(x => x.DanSkupWinklasik == kodDPHklasik).FirstOrDefault());
                                    fv.Radky.Add(Radky1);




                                }


                                // And for the basic band with VAT code 7; all balancing rows share
                                // the account coded 648000, centre 900 and unit ks.
                                if (lcSoucetZakladuZakladniVAD22klasifikovanychSDPH != iR1.zakladZakladni)
                                {


                                    var kodDPHklasik=7;
                                    RadekFakturyVystavene  Radky1 = new RadekFakturyVystavene (dp);
                                    Radky1.Ucet = dp.Query<Ucet>().FirstOrDefault(x => x.Kod == "648000");
                                    Radky1.Stredisko = dp.Query<Stredisko>().FirstOrDefault(x => x.Kod == "900");
                                    Radky1.Text = "Rozdíl částek základní sazba";
                                    Radky1.Castka = (iR1.zakladZakladni - lcSoucetZakladuZakladniVAD22klasifikovanychSDPH);
                                    Radky1.Jednotka = dp.Query<Jednotka>().Where(x => x.Kod == "ks").FirstOrDefault();

                                    Radky1.SkupinaDPH = (dp.Query<SkupinaDPH>().Where(x => x.DanSkupWinklasik == kodDPHklasik).FirstOrDefault());
                                    fv.Radky.Add(Radky1);



                                }

                            }






                        }
                        catch (Exception e)
                        {
                            // Full exception detail goes to the protocol, and chybaNeocekavana
                            // makes the loop stop after this invoice is reported.
                            protokol += $"neočekávaná chyba{Environment.NewLine}{e.ToStringAdv()}";
                            result = false;
                            preruseni = true;
                            chybaNeocekavana = true;
                            chyba = e.Message;
                        }


                        if (preruseni == false)
                        {
                            // Only invoices that passed every check are saved; a refused save is
                            // reported with the data space's exception message.
                            if (!dp.Ulozit())
                            {
                                chyba = String.Format($"chyba při uložení dokladu - {dp.Exception?.Message}");
                                preruseni = true;
                            }
                            else
                            {
                                uspesneZpracovane++;
                                protokol += $"FV{iR1.cisloFaktury} - OK{Environment.NewLine}";
                            }
                        }

                        // v případě chyby při zpracovávání le dané faktury se vyvolá přerušení a předčasné pokračování v cyklu pro zpracování dalších zbývajících faktur
                        if (preruseni == true)
                        {
                            result = false;

                            // The interrupted invoice's data space gets Prerusit(false) before
                            // disposal, and the failed number is logged.
                            dp.Prerusit(false);
                            protokol += $"FV{iR1.cisloFaktury} - chyba:{chyba}{Environment.NewLine}";
                            if (chybaNeocekavana) break;
                        }
                    }


                }


                protokol += ($"{Environment.NewLine}Celkem faktur v XML souboru {contacts.Descendants().Where(x => x.Name.LocalName == "Faktura").Count()}{Environment.NewLine}Nahráno {uspesneZpracovane}{Environment.NewLine}Vynecháno {chybaCelkem}{Environment.NewLine}Chyba {(contacts.Descendants().Where(x => x.Name.LocalName == "Faktura").Count() - uspesneZpracovane - chybaCelkem)}");
            }
            catch (Exception e)
            {
                protokol += $"Neočekávaná chyba v úloze:{Environment.NewLine}{e.ToStringAdv()}{Environment.NewLine}{Environment.NewLine}";
                result = false;
            }
            protokol += Environment.NewLine + "Konec importu v " + DateTime.Now.ToString();
            return result;
        }
        #endregion



        /// <summary>
        /// Members carry explicit values with gaps between them, so code that converts these
        /// members to or from numbers relies on the values, not on their order.
        /// </summary>
        public enum VariantaZaokrouhleniHotovostniPlatbyEnum
        {
            ZadanyPocetDesMist=0,
            Slovensko = 10,
            polsko = 20,
            Kompletace = 30,
            VyzvaKZaplacení = 31,
            CekaniNaPlatbu = 32,
            Rezervace = 33,
            Vyskladnění = 35,
            Vybaveno = 40,
            Vráceno = 41,
            Zrušeno = 42,
            Uživatelský = 91

        }

        #region Zaokrouhlení u částky, která má bát uhrazena v hotovosti

        /// <summary>
        /// Rounds an amount for cash payment by currency: EUR to the nearest 5 cents, PLN and RON
        /// to 2 places, anything else, CZK included, to whole units; the sign is removed before
        /// rounding and restored after, so -12.38 EUR and 12.38 EUR round to the same magnitude.
        /// </summary>
        public static decimal ZaokrouhliCastkuHotove(decimal castkaKUhrade, string kodMeny)
        {

            bool lJeZaporna = false;




            if (castkaKUhrade < 0)
            {
                lJeZaporna = true;
                castkaKUhrade = -castkaKUhrade;
            }


            decimal lNovaCastkaKUhrade=0;


            // A null currency code is treated as CZK and rounds to whole units.
            if (kodMeny == null) kodMeny = "CZK";

            if (kodMeny == "EUR")
            {
                // slovenský výpočet
                decimal lcNovaCastkaDecimal;

                // The amount is scaled to cents, so the remainder modulo 5 is a whole number from
                // 0 to 4: 0–2 round down and 3–4 up, e.g. 12.37 gives 1237, remainder 2, 12.35;
                // 12.38 gives 1238, remainder 3, 12.40.
                lcNovaCastkaDecimal = AXMath.Round(castkaKUhrade * 100, 0);
                var liZbytek = lcNovaCastkaDecimal % 5;

                if (liZbytek < 2.5m)
                {
                    lcNovaCastkaDecimal = lcNovaCastkaDecimal-liZbytek;
                }
                else
                {
                    lcNovaCastkaDecimal = lcNovaCastkaDecimal +5-liZbytek;
                }

                lNovaCastkaKUhrade = lcNovaCastkaDecimal/100;
            }
            else if (kodMeny == "PLN")
            {
                lNovaCastkaKUhrade = AXMath.Round(castkaKUhrade, 2);
            }
            else if (kodMeny == "RON")
            {
                lNovaCastkaKUhrade = AXMath.Round(castkaKUhrade, 2);

            }
            else
            {


                // Other currencies round to whole units, e.g. 199.40 gives 199.
                lNovaCastkaKUhrade = AXMath.Round(castkaKUhrade, 0);

            }

           

            if (lJeZaporna)
            {
                lNovaCastkaKUhrade = -1 * lNovaCastkaKUhrade;
            }

            return lNovaCastkaKUhrade;


        }
        #endregion



        /// <summary>
        /// Finds a VAT group from the built-in tables: the classification and rate type must both
        /// map, and the group must match rate kind, place of supply, reverse charge,
        /// NabizetProProdej and validity at datum.
        /// </summary>
        public static void VratSkupinuDphImportPohoda(
          string druhSazby, // např. "high", "low", "none"
          string mistoPlneni, // např. "inland", "U_EU"
          int sazba, // z XML – zatím nepoužito
          List<SkupinaDPH> skupinyDph,
          Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni, bool PDP)> mistoplneniApdp,
          Dictionary<string, DruhSazbyDPHEnum> sazbaAdruh,
          DateTime datum,
          string registraceZeme,
          out SkupinaDPH skupina,
          out string logException
        )
        {


          

           
            skupina = null;

            // logException starts with a heading and collects the reasons; ResolveVatGroup appends
            // it to its error text when no group is found.
            logException = "Log doplnění Skupiny DPH:\n";

     
            // 2) Normalizace
            string m = mistoPlneni?.Trim().Replace(" ", "");
            // Spaces are removed before the lookup, so " U D " matches "UD"; a null classification
            // throws in TryGetValue, which ResolveVatGroup catches.
            if (!mistoplneniApdp.TryGetValue(m, out var mist))
            {
                logException += $"Nenalezeno místo plnění pro hodnotu '{mistoPlneni}'.\n";
                return;
            }

            bool pdp = mist.Item2;
            MistoPlneniDPHEnum enumMistoPlneni = mist.Item1;

            string s = druhSazby?.Trim().Replace(" ", "");
            // The rate type is normalized the same way; an unknown type ends the lookup with a log
            // entry.
            if (!sazbaAdruh.TryGetValue(s, out var sazbaCiselnik))
            {
                logException += $"Nenalezen druh sazby DPH pro hodnotu '{druhSazby}'.\n";
                return;
            }


            // 3) Filtrace platných skupin
            var skupinyFiltered = skupinyDph.Where(x =>
                x.DruhSazby == sazbaCiselnik &&
                x.MistoPlneni == enumMistoPlneni &&
                x.NabizetProProdej &&
                x.JePrenesenaDanovaPovinnost == pdp &&
                x.PlatnaOd <= datum &&
                x.PlatnaDo >= datum
            );

          
            // With a registration country only groups of that country qualify; without one only
            // groups with no country do.
            if (!string.IsNullOrWhiteSpace(registraceZeme))
            {
                skupinyFiltered = skupinyFiltered.Where(x => x.Zeme != null && x.Zeme.Kod == registraceZeme);
            }
            else
            {
                skupinyFiltered = skupinyFiltered.Where(x => x.Zeme == null);
            }

            // When several groups remain, the one with the latest PlatnaOd wins.
            skupina = skupinyFiltered
                .OrderByDescending(x => x.PlatnaOd)
                .FirstOrDefault();

            if (skupina == null)
            {
                logException += $"Nenalezena odpovídající Skupina DPH (druh={druhSazby}, misto={mistoPlneni}, pdp={pdp}, země={registraceZeme}).\n";
            }
        }


        // Výsledek řešení skupiny DPH s vazbou na řádky uživatelské tabulky
        private static SkupinaDPH ResolveVatGroupJson(
            string xmlVatType,                    // typ sazby z XML ("high","low","none")
            string xmlVatClassification,          // klasifikace DPH z XML ("inland","UD",...)
            DateTime duzp,
            VatMappingConfig vatConfig,           // uživatelská konfigurace
            List<SkupinaDPH> skupinyDph,          // interní seznam skupin DPH
            Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni, bool PDP)> mistoplneniApdp,
            Dictionary<string, DruhSazbyDPHEnum> sazbaAdruh,
            string kodZemeRegistraceDPH,
            out string error
        )
        {
            // Resolves through the user's mapping table: type and classification pick a row, the
            // row names a group by Oid, and that group must be valid at DUZP and fit the place of
            // supply. A null xmlVatType throws in TryGetValue and reaches the per-item catch in
            // ProcessInvoiceLines.
            error = "";

            // 1) mapování druh sazby XML → enum
            if (!sazbaAdruh.TryGetValue(xmlVatType, out var druhSazby))
            {
                error = $"Neznámý typ sazby {xmlVatType}";
                return null;
            }

            // 2) najdi odpovídající řádek v uživatelské tabulce
            var mapItem = vatConfig.Items.FirstOrDefault(x =>
                x.PohodaVatCode == xmlVatClassification &&
                x.PohodaSazbaTyp == druhSazby
            );

            // The row must match the classification text exactly and the mapped rate kind; the
            // first such row is used.
            if (mapItem == null)
            {
                error = $"Nenalezena vazba pro typ='{xmlVatClassification}', sazba='{druhSazby}'.";
                return null;
            }

            // A mapping row without an internal group Oid is a failure, not a fallback to another
            // row.
            if (!mapItem.InternalSkupinaDphOid.HasValue)
            {
                error = $"V uživatelské tabulce pro {xmlVatClassification} není nastavena interní skupina DPH.";
                return null;
            }

            // Najdi skupinu DPH v interním seznamu podle OID
            var skupina = skupinyDph.FirstOrDefault(x => x.Oid == mapItem.InternalSkupinaDphOid.Value);
            if (skupina == null)
            {
                error = $"SkupinaDPH s Oid={mapItem.InternalSkupinaDphOid} nebyla nalezena.";
                return null;
            }

            // 3) kontrola platnosti k DUZP
            if (!(skupina.PlatnaOd <= duzp && skupina.PlatnaDo >= duzp))
            {
                // Validity bounds are inclusive on both ends, so a group valid until the DUZP day
                // itself still qualifies.
                error = $"SkupinaDPH '{skupina.DejDlouhyPopis()}' není platná k datu DUZP.";
                return null;
            }

            // 4) kontrola místa plnění (pokud je definováno u skupiny)
            if (mistoplneniApdp.TryGetValue(xmlVatClassification, out var misto))
            {
                // The place check applies only when the classification is in the built-in table
                // and the group names a place other than Neurceno.
                if (skupina.MistoPlneni != MistoPlneniDPHEnum.Neurceno && skupina.MistoPlneni != misto.enumMistoPlneni)
                {
                    error = $"Místo plnění neodpovídá pro skupinu {skupina.Zkratka}.";
                    return null;
                }

               
            }

            // OK
            return skupina;
        }



        /// <summary>
        /// Tries the user mapping first when it has rows, then the built-in lookup, and returns the
        /// first group found. error collects text from both attempts and is filled even when the
        /// fallback succeeds, but ProcessInvoiceLines reports it only for a null result.
        /// </summary>
        private static SkupinaDPH ResolveVatGroup(
            string xmlVatType,
            string xmlVatClassification,
            DateTime duzp,
            VatMappingConfig vatConfig,
            List<SkupinaDPH> skupinyDph,
            Dictionary<string, (MistoPlneniDPHEnum enumMistoPlneni, bool PDP)> mistoplneniApdp,
            Dictionary<string, DruhSazbyDPHEnum> sazbaMap,
            string kodZemeRegistraceDPH,
            out string error
        )
        {
            error = "";

            // 1) Vyzkoušej uživatelskou JSON konfiguraci, pokud existuje
            if (vatConfig != null && vatConfig.Items.Any())
            {
                string err2;
                var skupinaJson = ResolveVatGroupJson(
                    xmlVatType,
                    xmlVatClassification,
                    duzp,
                    vatConfig,
                    skupinyDph,
                    mistoplneniApdp,
                    sazbaMap,
                    kodZemeRegistraceDPH,
                    out err2
                );

                if (skupinaJson != null)
                    return skupinaJson;

                // chybu jen skládáme do error a zkoušíme další variantu
                error += "V uživatelské tabulce nenalezen vhodný záznam: " + err2 + ". Pokusím se použít interní nastavení programu.\r\n";
            }
            else
            {
                // With no mapping rows the user table is skipped and only the built-in lookup
                // runs.
                error += "Uživatelská tabulka pro mapování skupin DPH není nastavena. Používám interní nastavení programu.\r\n";
            }

            // 2) Fallback: interní statický import
            SkupinaDPH skupinaInternal = null;
            string log2 = "";
            try
            {
                // The built-in lookup is wrapped in try because it throws on null keys; an
                // exception returns null at once with its message.
                VratSkupinuDphImportPohoda(
                    xmlVatType,
                    xmlVatClassification,
                    sazba: 0,
                    skupinyDph: skupinyDph,
                    mistoplneniApdp: mistoplneniApdp,
                    sazbaAdruh: sazbaMap,
                    datum: duzp,
                    registraceZeme: kodZemeRegistraceDPH,
                    out skupinaInternal,
                    out log2
                );
            }
            catch (Exception e)
            {
                error += "Chyba při interním mapování: " + e.Message + "\r\n";
                return null;
            }

            if (skupinaInternal != null)
                return skupinaInternal;

            // 3) Oba způsoby selhaly – vrátit null s detailním textem
            error += "Nepodařilo se určit skupinu DPH ani z uživatelské mapovací tabulky, ani pomocí interního nastavení programu: " + log2 + "\r\n";
            // Both attempts failed; the caller keeps the row with a null group and reports the
            // collected text.
            return null;
        }





    }








}
