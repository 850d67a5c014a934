/*
 * Converts invoices between the application's entities and ISDOC documents through the ISDOCNet
 * library. On the export side, Create opens its own session, loads or takes a FakturaVystavena and
 * builds a complete ISDOCNet.Invoice: parties, lines, VAT recapitulation, monetary totals and
 * payment details. ExportFaktury then saves that invoice to a file, and ExportFakturyXmlDoc saves
 * it to an in-memory XmlDocument; both wrap the work in a wait window and report failures. On the
 * import side, the Load overloads parse a path or stream and pass the result to the main Load,
 * which fills an editable FakturaDosla in its own session with supplier, bank, currency, VAT rows
 * and lines, and can also pair products and create a Prijemka. The small internal helpers each
 * isolate one step. The order matters: PrepareInvoiceStream must run before parsing, and
 * ConfigureCurrency must run before the tax recap is filled and PopulateForeignCurrencyTotals is
 * called.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Holds no fields, so every member is static and shares nothing between calls except the
    /// sessions and global settings it reaches through SupervisorCore and SupervisorKlasikCore.
    /// </summary>
    public class ISDOC
    {
        [GodFunction]
        public static void ExportFaktury(Uzivatel u)
        {
        }

        /// <summary>
        /// Vyexportuje ISDOC z objektu FaktuyVystaveni. Oid je vzdy objekt!!
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static bool ExportFaktury(int oid, System.Security.Cryptography.X509Certificates.X509Certificate2 certifikat = null, string cisloFaktury = "cislo_faktury", string path = null, Uzivatel u=null, FakturaVystavena fv=null)
        {
            // The out path is only needed to satisfy the overload below and is discarded, so
            // callers of this form learn only success or failure.
            string outpath;
            return ISDOC.ExportFaktury(oid, out outpath, certifikat, cisloFaktury, path, u, fv);
        }

        /// <summary>
        /// Returns true with outpath set to the written file, or false with outpath null after any
        /// exception raised in Create or Save. In both cases the wait window shown at the start is
        /// hidden before the method returns. cisloFaktury appears only in the log text, so it does
        /// not affect which invoice is exported.
        /// </summary>
        public static bool ExportFaktury(int oid, out string outpath, System.Security.Cryptography.X509Certificates.X509Certificate2 certifikat = null, string cisloFaktury = "cislo_faktury", string path = null, Uzivatel u=null, FakturaVystavena fv=null)
        {
            try
            {
                // The wait window is opened before any work starts. The success path and the catch
                // block each hide it, so every exit closes it.
                SupervisorCore.ShowWaitWindow("Exportuji do ISDOC...");

                // When no directory is given, the file goes to the user's temporary folder
                // returned by Path.GetTempPath.
                path = path ?? System.IO.Path.GetTempPath();
                // Passing true makes Create use EvidencniCisloDD as the ISDOC ID. The filename
                // comes back as the invoice's ThisString plus ".ISDOC", e.g. "FV001" gives
                // "FV001.ISDOC".
                ISDOCNet.Invoice invoice = Core.ISDOC.Create(oid, out string filename, true, fv);
                outpath = System.IO.Path.Combine(path, filename);
                // The certificate is handed to ISDOCNet's Save unchanged, including when the
                // caller left it null.
                invoice.Save(outpath, certifikat);

            }
            catch (Exception err)
            {
                // An out parameter must be assigned on every return path, and the exception may
                // have occurred before the assignment in the try block.
                outpath = null;
                // The wait form is hidden first and the calling thread then pauses for one second,
                // so the error dialog appears after the wait window has gone.
                SupervisorCore.HideWaitForm();
                System.Threading.Thread.Sleep(1000);
                SupervisorCore.ShowException(err);
                // The log entry uses the caller-supplied invoice number, or the literal default
                // text when the caller gave none, plus only the exception message, not its stack.
                SupervisorCore.LogEvent($"Pro fakturu {cisloFaktury} se nezdařil vytvořit ISDOC soubor.", err.Message, LogSeverityEnum.Error);
                return false;
            }

            SupervisorCore.HideWaitForm();
            return true;
        }
        
        /// <summary>
        /// Serializes the invoice to memory instead of a file. Passing false to Create makes the
        /// ISDOC ID the internal Cislo rather than EvidencniCisloDD. When pdfUrl is given, it is
        /// attached as a preview supplement.
        /// </summary>
        public static bool ExportFakturyXmlDoc(int oid, out System.Xml.XmlDocument xmlDoc, System.Security.Cryptography.X509Certificates.X509Certificate2 certifikat = null, string cisloFaktury = "cislo_faktury", Uzivatel u=null, FakturaVystavena fv=null, string pdfUrl = null)
        {
            // Assigned first so the out parameter is set even when Create throws. If loading
            // itself fails, xmlDoc already holds the new, unloaded document, so callers should
            // rely on the boolean result, not on xmlDoc being null.
            xmlDoc = null;
            try
            {
                SupervisorCore.ShowWaitWindow("Exportuji do ISDOC...");

                ISDOCNet.Invoice invoice = Create(oid, out string filename, false, fv);

                // Zahrnutí náhledu PDF do ISDOC soupře v sekci Supplement
                if (pdfUrl != null)
                {
                    // Any supplements Create may have produced are replaced by a one-element list.
                    // The URL string is stored as the supplement's Filename exactly as passed.
                    invoice.SupplementsList = new List<ISDOCNet.Supplement>()
                        {
                            new ISDOCNet.Supplement
                            {
                                Filename = pdfUrl,
                                preview = true
                            }
                        };
                }

                using (var stream = new MemoryStream())
                {
                    // Save is called without a certificate here, so this path never passes one to
                    // Save.
                    invoice.Save(stream);
                    // Save leaves the stream positioned at its end, and XmlDocument.Load reads
                    // from the current position, so the stream must be rewound first.
                    stream.Position = 0;

                    // načti XML do System.Xml.XmlDocument
                    xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.Load(stream);
                }

                SupervisorCore.HideWaitForm();
                return true;
            }
            catch (Exception err)
            {
                // Errors are shown to the user and logged with the invoice number; the method then
                // reports failure with false.
                SupervisorCore.ShowException(err);
                SupervisorCore.LogEvent($"Pro fakturu {cisloFaktury} se nezdařil vytvořit ISDOC XML.", err.Message, LogSeverityEnum.Error);
                return false;
            }
        }

        /// <summary>
        /// Translates an imported ISDOC payment code into a ZpusobUhrady record. All five candidate
        /// records are queried by Kod up front, whichever case is taken. Each lookup yields null
        /// when no record has that Kod, and any code without a case returns null. The caller
        /// assigns the result directly, so an unmatched code clears the invoice's payment method.
        /// </summary>
        private static ZpusobUhrady ResolveZpusobUhrady(DevExpress.Xpo.Session session, ISDOCNet.PaymentMeansCode zpusobUhrady)
        {
            var zpusobUhradyInCSW = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "DOB");
            var zpusobUhradyInPskt = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "PRE");
            var zpusobUhradyInKar = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KAR");
            var zpusobUhradyVDev = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "ZAL");
            var zpusobUhradyCash = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "HOT");

            // PlatbaKartou and PlatbaDobirkou fall through to the same record.
            switch (zpusobUhrady)
            {
                case ISDOCNet.PaymentMeansCode.PlatbaSekem:
                    return zpusobUhradyCash;

                case ISDOCNet.PaymentMeansCode.PlatbaKartou:
                case ISDOCNet.PaymentMeansCode.PlatbaDobirkou:
                    return zpusobUhradyInKar;

                case ISDOCNet.PaymentMeansCode.PlatbaVHotovosti:
                    return zpusobUhradyInCSW;

                case ISDOCNet.PaymentMeansCode.PrevodNaUcet:
                    return zpusobUhradyInPskt;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the document's payment record to an ISDOC code by its Kod, for export. Kod is read
        /// without a null check, so zpusobUhrady must not be null. Any Kod not listed, such as an
        /// empty one, ends in the default branch and yields PlatbaSekem, the same result as "HOT".
        /// </summary>
        private static ISDOCNet.PaymentMeansCode ResolveZpusobUhrady(ZpusobUhrady zpusobUhrady)
        {
            switch (zpusobUhrady.Kod)
            {
                case "HOT":
                    return ISDOCNet.PaymentMeansCode.PlatbaSekem;

                case "KAR":
                    return ISDOCNet.PaymentMeansCode.PlatbaKartou;

                case "DOB":
                    return ISDOCNet.PaymentMeansCode.PlatbaVHotovosti;

                case "PRE":
                    return ISDOCNet.PaymentMeansCode.PrevodNaUcet;

                case "CAM":
                    return ISDOCNet.PaymentMeansCode.Campiri;

                case "BEZ":
                    return ISDOCNet.PaymentMeansCode.Bezkempu;

                default:
                    return ISDOCNet.PaymentMeansCode.PlatbaSekem;
            }
        }

        /// <summary>
        /// Parses the file with ISDOCNet and delegates all entity work to the Invoice overload. The
        /// path skips the stream checks in PrepareInvoiceStream.
        /// </summary>
        public static async Task<FakturaDosla> Load(string filepath, FakturaDosla fakturaDosla = null)
        {
            var invoice = ISDOCNet.Invoice.Load(filepath);
            return await Core.ISDOC.Load(invoice, fakturaDosla);
        }

        /// <summary>
        /// The stream form validates and rewinds the stream through LoadInvoice before delegating.
        /// </summary>
        public static async Task<FakturaDosla> Load(System.IO.Stream stream, FakturaDosla fakturaDosla = null)
        {
            var invoice = LoadInvoice(stream);
            return await Core.ISDOC.Load(invoice, fakturaDosla);
        }

        /// <summary>
        /// Keeps parsing separate from entity work, so a caller can inspect the ISDOCNet.Invoice
        /// without touching any FakturaDosla.
        /// </summary>
        public static ISDOCNet.Invoice LoadInvoice(System.IO.Stream stream)
        {
            PrepareInvoiceStream(stream);
            return ISDOCNet.Invoice.Load(stream);
        }

        /// <summary>
        /// Enforces preconditions before parsing: a null stream raises ArgumentNullException and an
        /// unreadable one raises InvalidDataException. A seekable stream of length zero is rejected
        /// as empty. Otherwise a seekable stream is rewound, so data a caller read earlier is
        /// parsed again from the start. Non-seekable streams cannot be measured or rewound; they
        /// are passed on as they are, and an empty one is left for the parser to reject.
        /// </summary>
        internal static void PrepareInvoiceStream(System.IO.Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (!stream.CanRead)
            {
                throw new InvalidDataException("ISDOC dokument nelze číst.");
            }

            if (stream.CanSeek)
            {
                if (stream.Length == 0)
                {
                    throw new InvalidDataException("ISDOC dokument je prázdný.");
                }

                stream.Position = 0;
            }
        }

        internal static void ApplyImportedInvoiceDates(ISDOCNet.Invoice invoice, FakturaDosla fakturaDosla, bool prepisovatDatumDoruceni)
        {
            // IssueDate is a nullable DateTime read through Value, so an invoice without an issue
            // date throws InvalidOperationException here.
            DateTime invoiceIssueDate = invoice.IssueDate.Value;

            // DatumPorizeni is overwritten only when the setting asks for it; otherwise the
            // document keeps its own value. The other two dates always take the issue date.
            if (prepisovatDatumDoruceni)
            {
                fakturaDosla.DatumPorizeni = invoiceIssueDate;
            }

            fakturaDosla.DatumVystaveni = invoiceIssueDate;
            fakturaDosla.Datum = invoiceIssueDate;
        }

        /// <summary>
        /// Because || short-circuits, the confirmation callback (a dialog in Load) runs only when
        /// automatic merging is off. With the setting on, it returns true without asking; with it
        /// off, the user's answer decides.
        /// </summary>
        internal static bool ShouldMergeInvoiceLines(bool automatickySlucovatPodleNastaveni, Func<bool> potvrditSlouceni)
        {
            return automatickySlucovatPodleNastaveni || potvrditSlouceni();
        }

        /// <summary>
        /// The office code is trimmed before matching, so " 01 " matches a Stredisko with Kod "01".
        /// A null invoice, missing code or blank code leaves Stredisko untouched. A non-blank code
        /// with no matching record sets Stredisko to null.
        /// </summary>
        internal static void ApplyImportedOfficeCode(ISDOCNet.Invoice invoice, FakturaDosla fakturaDosla, System.Linq.IQueryable<Stredisko> strediska)
        {
            string kodStrediska = invoice?.OfficeCode?.Trim();

            if (string.IsNullOrEmpty(kodStrediska))
            {
                return;
            }

            fakturaDosla.Stredisko = strediska.FirstOrDefault(x => x.Kod == kodStrediska);
        }

        /// <summary>
        /// Fills an existing received invoice from an ISDOC document and returns it, or returns
        /// null when the import stops. It stops when the document is not editable, when a line is
        /// paired with an already posted receipt, when the user declines a credit note without an
        /// original reference, or when the currency is unknown. Writes go through the invoice's own
        /// session and data space; nothing here commits them. The caller must have the invoice in
        /// edit mode and must pass a non-null invoice entity.
        /// </summary>
        public static async Task<FakturaDosla> Load(ISDOCNet.Invoice invoice, FakturaDosla fakturaDosla)
        {
            // Nothing is read or changed when no invoice was parsed.
            if (invoice == null) { return null; }            
                     
            DatovyProstor dpr;
            
            var session = fakturaDosla?.Session;
            Ucet newUcet;
            Ucet newUcetZaokr;

            dpr = fakturaDosla?.DatovyProstor;

            // Registers Prijemka validation on the invoice's data space, because the import may
            // later create a receipt within it.
            dpr.PridejValidacniLogiku(typeof(Prijemka));

            // A read-only data space stops the import before any field of the invoice has been
            // written.
            if (dpr.Editable == false)
            {
                //mozna spramne chovani, kdyz nova zpravidla pak načte znova data
                SupervisorCore.ShowDialogMessage("Faktura není ve změně.");
                return null;
            }
            // The import writes VAT recapitulation rows, so a document in line-entry mode is
            // switched to VAT-entry mode and given its template VAT rows first.
            if (fakturaDosla.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_řádků) {
                    fakturaDosla.ZpusobPorizeni = ZpusobPorizeniFDEnum.Zápis_DPH;
                    fakturaDosla.DoplnSablonuRadkuDPH();
                }
            session = fakturaDosla?.Session;

            FakturaDosla fakturaDosl = fakturaDosla;


            if (fakturaDosl == null)
            {
                dpr = new DatovyProstor<FakturaDosla>(null, true);
                var rd = RadaDokladu.DejVychoziRadu(typeof(FakturaDosla), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, (DevExpress.Xpo.Session)dpr);
                fakturaDosl = Doklad.Poridit<FakturaDosla>(rd);
                session = dpr.Session;
                dpr.PridejValidacniLogiku(typeof(Prijemka));
                fakturaDosl.ZpusobPorizeni = ZpusobPorizeniFDEnum.Zápis_DPH;
            }
            SupervisorKlasikCore.DejDataInfo(typeof(FakturaDosla), session);
            // A line tied to a posted receipt would lose that link when the lines are deleted and
            // rebuilt below, so the import stops with a message instead.
            foreach (RadekFakturyDosle rd in fakturaDosl.Radky)
            {
                if (rd.Prijemka != null && rd.Prijemka.JeZuctovan == true)
                {
                    SupervisorCore.ShowDialogMessage("Fakturu nelze přenačíst, protože existuje řádek spárovaný s příjemkou, která je již zaúčtovaná.");
                    return null;
                }
            }

            SupervisorCore.LogEvent("Import faktury došlé ve formátu ISDOC", invoice.ID, LogSeverityEnum.Info);

            // Defaults used when the invoice has no template: no product pairing, no forced merge,
            // overwrite of supplier data and an empty receipt series code.
            bool parovatProdukty = false;
            bool sloucitDoJednohoRadku = false;
            bool neprepisovatFiremniUdaje = false;
            string kodradyPR = "";

            // Accounts named by the settings. Either may be null when no Ucet has that code.
            // newUcet goes to paired product lines lacking an account, and newUcetZaokr to the
            // rounding lines.
            string kodUctu = SupervisorKlasikCore.Nastaveni.KodUctuPorizeniZasobISDOC;
            newUcet = session.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctu);
            string kodUctuZaokr = SupervisorKlasikCore.Nastaveni.KodUctuZaokrouhleniISDOC;
            newUcetZaokr = session.Query<Ucet>().FirstOrDefault(x =>x.Kod == kodUctuZaokr);

            // The template must be a SablonaFakturaDosla or null; any other template type makes
            // this cast throw InvalidCastException.
            var sablonaFaktura = (SablonaFakturaDosla)fakturaDosl.Sablona;
            if (sablonaFaktura != null)
            {
                parovatProdukty = sablonaFaktura.DoparovatProdukty;
                sloucitDoJednohoRadku = sablonaFaktura.SloucitDoJednohoRadku;
                kodradyPR = sablonaFaktura.KodRadyPRHodnota;
                neprepisovatFiremniUdaje = sablonaFaktura.NeprepisovatFiremniUdaje;
            }

            Boolean dobropis = false;
            string doklve = "";

            // DocumentType Item2 marks the document as a credit note. From here on, totals, VAT
            // bases, tax, quantities and line amounts are multiplied by -1.
            if (invoice.DocumentType == ISDOCNet.DocumentType.Item2)
            {
                dobropis = true;
                doklve = invoice.OriginalDocumentReference?.ID;
                if (string.IsNullOrEmpty(doklve))
                {
                    // Answering No aborts with null; any other answer continues with an empty
                    // original-document number.
                    if (SupervisorCore.ShowDialogMessage("Dobropis neobsahuje odkaz na původní daňový doklad. Chcete přesto načíst ISDOC?", "Otázka", AXDialogButtons.YesNo, AXDialogIcons.Warning) == AXDialogResultEnum.No) { return null; }
                }
                fakturaDosl.CisloPuvodnihoDD = doklve;
            }

            // Imported line amounts are tax-exclusive LineExtensionAmount values, which is why
            // prices are flagged as excluding VAT.
            fakturaDosl.Schvaleno = true;
            fakturaDosl.JsouCenySDPH = false;

            string evidencniCisloDokladu = invoice.ID;


            // A single new address object is assigned to both properties, so the values written to
            // SubjektSidlo further down also appear as ProvozovnaAdresa.
            fakturaDosl.SubjektSidlo = new PostovniAdresa(session);
            fakturaDosl.ProvozovnaAdresa = fakturaDosl.SubjektSidlo;

            string cisloObj = "";

            // Each external order number is appended with a leading space; orders "A1" and "B2"
            // give " A1 B2". OrderReferences must not be null, or the foreach throws. The string
            // is cut to 100 characters when stored in HS_Obj.
            foreach (ISDOCNet.OrderReference objc in invoice.OrderReferences)
            {
                cisloObj += " " + objc.ExternalOrderID;
            }

            // The supplier party's identification ID is the value used below to find the Firma and
            // to fill the invoice's Ico.
            string zakaznikIco = invoice.AccountingSupplierParty.Party.PartyIdentification.ID;
            string dodavatelICO = invoice.AccountingSupplierParty.Party.PartyIdentification.ID;
            string dodavatelNazev = invoice.AccountingSupplierParty.Party.PartyName.Name;
            // The tax ID is taken from the accounting supplier, and from the seller party only
            // when the accounting supplier has none.
            string dodavatelDIC = invoice.AccountingSupplierParty.Party.PartyTaxScheme?.CompanyID ?? invoice.SellerSupplierParty?.Party?.PartyTaxScheme?.CompanyID;

            var bankaAll = invoice.PaymentMeans?.Payment?.Details?.ID ?? "";
            string CisloUctu = "";
            string IdFirmy = "";
            string KodBanky = invoice.PaymentMeans?.Payment?.Details?.BankCode ?? "";

            // rozdelUcet receives the combined account ID and writes its parts into CisloUctu and
            // IdFirmy through the ref parameters. Both start empty, so an absent ID leaves them
            // empty.
            BankovniUcet.rozdelUcet(bankaAll, ref CisloUctu, ref IdFirmy);

            // When the ISDOC gives no bank code, the part split off by rozdelUcet is used as the
            // code.
            if (string.IsNullOrWhiteSpace(KodBanky))
            {
                KodBanky = IdFirmy;
            }

            // Builds "number/code" for comparison with the supplier's registered accounts, e.g.
            // "123456789" and "0100" give "123456789/0100". Without a code it is just the number.
            // It is built before the prefix split below, so any prefix is still part of it.
            string KomplCisloUctu = string.IsNullOrWhiteSpace(KodBanky) ? CisloUctu : $"{CisloUctu}/{KodBanky}";

            string predcisli = "";
            // An account prefix before a dash is split off: "19-123456789" gives predcisli "19"
            // and CisloUctu "123456789". A dash in the first position (index 0) is not treated as
            // a prefix separator.
            int iPomlcka = CisloUctu.IndexOf('-');

            if (iPomlcka > 0)
            {
                predcisli = CisloUctu.Substring(0, iPomlcka);
                CisloUctu = CisloUctu.SubstringEx(iPomlcka + 1);
            }

            string IBAN = invoice.PaymentMeans?.Payment?.Details?.IBAN ?? "";
            var bu = new BankovniUcet(fakturaDosla.Session);            

            // An IBAN is computed only when the document lacks one. It uses the whole combined ID,
            // the bank code, country "CZ" and the prefix.
            if (string.IsNullOrEmpty(IBAN))
            {
                IBAN = bu.CalculateIBAN(bankaAll, KodBanky, "CZ", predcisli ?? "");
            }

            var BIC = invoice.PaymentMeans?.Payment?.Details?.BIC ?? "";

            // Supplier lookup: the ID is normalized by removing spaces and upper-casing, then
            // matched against trimmed Firma.Ico. If that fails, the tax ID is matched against
            // trimmed Firma.Dic. If both fail, a new Firma is created from the ISDOC values and
            // handed to ZkusNacistZAresuPodleIca for completion. With a blank supplier ID, the
            // whole block is skipped and Subjekt keeps its current value.
            if (!string.IsNullOrWhiteSpace(zakaznikIco)) //nactu Firmu
            {
                zakaznikIco = zakaznikIco?.Replace(" ", "").ToUpper();

                var firma = string.IsNullOrWhiteSpace(zakaznikIco) ? null : session.Query<Firma>().FirstOrDefault(x => x.Ico.Trim() == zakaznikIco);

                if (firma == null)
                {
                    firma = string.IsNullOrWhiteSpace(dodavatelDIC) ? null : session.Query<Firma>().FirstOrDefault(x => x.Dic.Trim() == dodavatelDIC);
                }

                if (firma == null)
                {
                    firma = new Firma(fakturaDosla.Session)
                    {
                        Ico = zakaznikIco,
                        Dic = dodavatelDIC,
                        Nazev = dodavatelNazev
                    };

                    if (!string.IsNullOrWhiteSpace(zakaznikIco))
                    {
                        await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false);
                    }
                }

                if (firma != null)
                {
                    fakturaDosla.Subjekt = firma;
                }
            }
            // With NeprepisovatFiremniUdaje from the template, only empty Ico, DIC and name fields
            // are filled. Otherwise all three are overwritten from the ISDOC.
            if (neprepisovatFiremniUdaje)
            {
                if (string.IsNullOrEmpty(fakturaDosla.Ico))
                {
                    fakturaDosla.Ico = zakaznikIco;
                }
                if (string.IsNullOrEmpty(fakturaDosla.DIC))
                {
                    fakturaDosla.DIC = dodavatelDIC;
                }
                if (string.IsNullOrEmpty(fakturaDosla.PravniSubjektJmeno))
                {
                    fakturaDosla.PravniSubjektJmeno = dodavatelNazev;
                }
            }
            else
            {
                fakturaDosla.Ico = zakaznikIco;

                fakturaDosla.DIC = dodavatelDIC;

                fakturaDosla.PravniSubjektJmeno = dodavatelNazev;
            }

            // A blank variable symbol in the payment details falls back to the document ID, e.g.
            // ID "2024001" with no symbol gives VariabilniSymbol "2024001".
            fakturaDosla.VariabilniSymbol = string.IsNullOrWhiteSpace(invoice.PaymentMeans?.Payment?.Details?.VariableSymbol) ? evidencniCisloDokladu : invoice.PaymentMeans?.Payment?.Details?.VariableSymbol;
            // The place of supply set here is also the first criterion used below to pick VAT
            // rows.
            fakturaDosla.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
            fakturaDosla.HS_Obj = cisloObj.Length > 100 ? cisloObj.Substring(0, 100) : cisloObj;
            ApplyImportedOfficeCode(invoice, fakturaDosla, session.Query<Stredisko>());

            // An empty ID leaves any existing EvidencniCisloDD in place.
            if (!string.IsNullOrEmpty(evidencniCisloDokladu))
            {
                fakturaDosla.EvidencniCisloDD = evidencniCisloDokladu;
            }       


            DateTime datumDoplatekUcetni;
            
            // The address fields come from the supplier party. A building number "12/3a" splits
            // into CisloPopisne "12" and CisloOrientacni "3a", and "12" alone fills only
            // CisloPopisne. "/5" has its slash at index 0, so the whole "/5" goes to CisloPopisne.
            if (fakturaDosla.SubjektSidlo != null)
            {
                fakturaDosla.SubjektSidlo.Ulice = invoice.AccountingSupplierParty.Party?.PostalAddress?.StreetName;
                fakturaDosla.SubjektSidlo.PSC = invoice.AccountingSupplierParty.Party?.PostalAddress?.PostalZone;
                fakturaDosla.SubjektSidlo.Obec = invoice.AccountingSupplierParty.Party?.PostalAddress?.CityName;

                var vys = invoice.AccountingSupplierParty.Party?.PostalAddress?.BuildingNumber;

                if (!string.IsNullOrEmpty(vys))
                {
                    int cisPop = vys.IndexOf('/');
                    if (cisPop > 0)
                    {
                        fakturaDosla.SubjektSidlo.CisloPopisne = vys.Substring(0, cisPop);
                        fakturaDosla.SubjektSidlo.CisloOrientacni = vys.Substring(cisPop + 1).Trim();
                    }
                    else
                    {
                        fakturaDosla.SubjektSidlo.CisloPopisne = vys.Trim();
                    }
                }

                // Country is looked up by Zeme.Kod equal to the ISDOC identification code; a code
                // with no match sets Zeme to null.
                if (!string.IsNullOrEmpty(invoice.AccountingSupplierParty?.Party?.PostalAddress?.Country?.IdentificationCode))
                {
                    fakturaDosla.SubjektSidlo.Zeme = session.Query<Zeme>().FirstOrDefault(x => x.Kod == invoice.AccountingSupplierParty.Party.PostalAddress.Country.IdentificationCode);
                }
            }

            // A missing settings object counts as false, so DatumPorizeni is then kept and only
            // DatumVystaveni and Datum take the issue date.
            ApplyImportedInvoiceDates(invoice, fakturaDosla, SupervisorKlasikCore.Nastaveni?.PrepisovatDatumDoruceniDatemVystaveniISDOC ?? false);

            var x1 = fakturaDosla;

            // Without a due date in the payment details, the invoice falls due 14 days after
            // today's date, not after the issue date.
            if (invoice.PaymentMeans?.Payment?.Details?.PaymentDueDate == null)
            {
                datumDoplatekUcetni = DateTime.Now.Date.AddDays(14);
            }
            else
            {
                datumDoplatekUcetni = invoice.PaymentMeans.Payment.Details.PaymentDueDate.Value;
            }

            x1.DatumSplatnosti = datumDoplatekUcetni;

            // A foreign currency is matched first by ISO code and then by internal Kod. When
            // neither matches, the import stops with null, leaving the changes made so far on the
            // invoice object.
            string cizimena = invoice.ForeignCurrencyCode ?? "";

            if (!string.IsNullOrEmpty(cizimena))
            {
                var menaCizi = session.Query<Mena>().FirstOrDefault(x => x.ISOKod == cizimena);

                if (menaCizi == null)
                {
                    menaCizi = session.Query<Mena>().FirstOrDefault(x => x.Kod == cizimena);
                }

                if (menaCizi == null)
                {
                    SupervisorCore.ShowDialogMessage($"V číselníku měn nenalezen kód měny {cizimena}. Doplň číselník a import prověď znovu");
                    return null;
                }
                else
                {
                    // KurzMeny is taken from CurrRate as a float, so CurrRate must have a value
                    // whenever a foreign currency code is present.
                    fakturaDosla.Mena = menaCizi;
                    float kurs = (float)invoice.CurrRate.Value;
                    float refKurs = invoice.RefCurrRate == 1 ? 0 : 1;

                    if (refKurs != 0)
                    {
                        fakturaDosla.KurzMeny = kurs / refKurs;
                    }
                    else
                    {
                        fakturaDosla.KurzMeny = (float)invoice.CurrRate.Value;
                    }
                }
            }
            else
            {
                // For a local-currency document the currency is matched by ISO code only; no match
                // keeps the current Mena.
                var menaISDOC = session.Query<Mena>().FirstOrDefault(x => x.ISOKod == invoice.LocalCurrencyCode);

                if (menaISDOC != null)
                {
                    fakturaDosla.Mena = menaISDOC;
                }
            }

            // The payable amount prefers the foreign-currency value, then the local one, then 0.
            // For a credit note it becomes negative, e.g. 1210 becomes -1210.
            fakturaDosla.CastkaPredpis = invoice.LegalMonetaryTotal?.PayableAmountCurr ?? invoice.LegalMonetaryTotal?.PayableAmount ?? 0;

            if (dobropis) { fakturaDosla.CastkaPredpis = -1 * fakturaDosla.CastkaPredpis; }

            // Bank account handling runs only when supplier data may be overwritten. The account
            // is cleared first, so bankId starts as null and the imported number alone decides
            // what gets attached.
            if (!neprepisovatFiremniUdaje) //Nactu Bankovni ucet, neni-li prazdny
            {

                fakturaDosla.BankovniUcet = null;
                var bankId = fakturaDosla.BankovniUcet;

                if (bankId == null || string.IsNullOrEmpty(bankId?.Cislo))
                {
                    if (!string.IsNullOrEmpty(CisloUctu))
                    {
                        if (predcisli.Length > 0)
                        {
                            // The prefix split off earlier is joined back, so "19" and "123456789"
                            // are stored as "19-123456789".
                            CisloUctu = predcisli + "-" + CisloUctu;
                        }

                        bankId = new BankovniUcet(fakturaDosla.Session) { Cislo = CisloUctu, KodBanky = KodBanky, IBAN = IBAN, BIC = BIC };
                        fakturaDosla.BankovniUcet = bankId;
                    }
                }

                // The imported account is compared with the supplier's accounts that are offered
                // and marked as published in the VAT payer register, in Poradi order. uctyOK stays
                // true only when none of them equals KomplCisloUctu, and true triggers the
                // warning. For registered "111/0100" and "222/0300", an imported "333/0800" warns.
                // Subjekt must be set at this point.
                if (!string.IsNullOrEmpty(bankId?.Cislo))
                {
                    var cislaUctu = fakturaDosla.Subjekt.BankovniUcty.Where(x => x.Nenabizet == false && x.ZverejnenVRegistruPlatcuDPH == true).OrderBy(x => x.Poradi).Select(x => x.CisloBUKomplet).ToArray();
                    if (cislaUctu.Any())
                    {
                        if (string.IsNullOrWhiteSpace(KomplCisloUctu))
                        {
                            KomplCisloUctu = bankId.CisloBUKomplet ?? "";
                        }

                        bool uctyOK = true;

                        foreach (string cuctu in cislaUctu)
                        {
                            if (cuctu == KomplCisloUctu) { uctyOK = false; }
                        }

                        if (uctyOK)
                        {
                            SupervisorCore.ShowDialogMessage(string.Format("Zadán Bankovní účet, který není uložen u dodavatele registrovaný pro plátce DPH{0}", Environment.NewLine), "Upozornění", AXDialogButtons.Ok, AXDialogIcons.Warning);
                        }
                    }
                }
                else
                {
                    // With no account in the ISDOC, the supplier's first offered account by Poradi
                    // is copied into a new BankovniUcet. For a Pobocka without one, its parent
                    // Firma's accounts are tried. If nothing is found, the new object's fields are
                    // cleared and it is not attached to the invoice.
                    SupervisorCore.ShowDialogMessage(string.Format("V importovaném ISDOC není uveden Bankovní účet! Vložen účet ze Subjektu, pokud nějaký existuje", Environment.NewLine), "Upozornění", AXDialogButtons.Ok, AXDialogIcons.Warning);

                    if (fakturaDosla.Subjekt != null)
                    {
                        bankId = new BankovniUcet(fakturaDosla.Session);

                        var banka = fakturaDosla.Subjekt.BankovniUcty.Where(x => x.Nenabizet == false).OrderBy(x => x.Poradi).FirstOrDefault();

                        if (banka == null && fakturaDosla.Subjekt is Pobocka pob && pob.Firma != null)
                        {
                            banka = pob.Firma.BankovniUcty.Where(x => x.Nenabizet == false).OrderBy(x => x.Poradi).FirstOrDefault();
                        }

                        if (banka != null)
                        {
                            bankId.Cislo = banka.Cislo;
                            bankId.KodBanky = banka.KodBanky;
                            bankId.Banka = banka.Banka;
                            bankId.IBAN = banka.IBAN;
                            bankId.BIC = banka.BIC;
                            bankId.ZverejnenVRegistruPlatcuDPH = banka.ZverejnenVRegistruPlatcuDPH;

                            fakturaDosla.BankovniUcet = null;
                            fakturaDosla.BankovniUcet = bankId;
                        }
                        else
                        {
                            bankId.Cislo = null;
                            bankId.KodBanky = null;
                            bankId.Banka = null;
                            bankId.IBAN = null;
                            bankId.BIC = null;
                            bankId.ZverejnenVRegistruPlatcuDPH = false;
                        }
                    }
                }
            }


            // Only a payment code present in the ISDOC changes the payment method; an absent code
            // leaves ZpusobUhrady as it was.
            var zpusobUhrady = invoice.PaymentMeans?.Payment?.PaymentMeansCode ?? null;

            if (zpusobUhrady is ISDOCNet.PaymentMeansCode platba)
            {
                fakturaDosla.ZpusobUhrady = ResolveZpusobUhrady(session, platba);
            }


            // Without a tax point date, DUZP takes Datum, which was set to the issue date above.
            fakturaDosla.DUZP = invoice.TaxPointDate ?? fakturaDosla.Datum;

            fakturaDosla.Popis = invoice.Note ?? "";

            // Persisted invoices have their VAT rows deleted through the session; a new invoice
            // keeps its template rows for the matching below.
            if (fakturaDosla.IsNew == false)
            {
                session.Delete(fakturaDosla.RadkyDPH);
            }

            var dphZakl21 = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 21 && x.SkupinaDPH.JePrenesenaDanovaPovinnost == false);
            var dphZakl15 = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 15 && x.SkupinaDPH.JePrenesenaDanovaPovinnost == false);
            var dphZakl10 = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 10 && x.SkupinaDPH.JePrenesenaDanovaPovinnost == false);
            var dphObven0 = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 0 && x.SkupinaDPH.JePrenesenaDanovaPovinnost == true);
            var dphVZem21 = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 21 && x.SkupinaDPH.JePrenesenaDanovaPovinnost == true);
            var dphVZem15 = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 15 && x.SkupinaDPH.JePrenesenaDanovaPovinnost == true);

            // The VAT month follows DatumPorizeni, which the date setting may or may not have
            // replaced with the issue date.
            fakturaDosla.MesicDPHDatum = new DateTime?(fakturaDosla.DatumPorizeni);

            if (invoice?.TaxTotal?.TaxSubTotal != null)
            {
                foreach (ISDOCNet.TaxSubTotal placddph in invoice.TaxTotal.TaxSubTotal)
                {
                    // A missing percent converts to 0 and a missing reverse-charge flag to false,
                    // so such subtotals match 0 % non-reverse-charge rows.
                    var sazba = Convert.ToDouble(placddph.TaxCategory?.Percent);
                    var jepdp = placddph.TaxCategory?.LocalReverseChargeFlag ?? false;

                    RadekDPH radekDPH = null;
                    // A row must match rate, reverse-charge flag and purchase offering, plus the
                    // invoice's place of supply. If that fails, a row with undetermined place is
                    // tried. When neither is found, radekDPH stays null and this subtotal's
                    // amounts are not written anywhere.
                    radekDPH = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == sazba && x.SkupinaDPH.JePrenesenaDanovaPovinnost == jepdp
                        && x.SkupinaDPH.NabizetProNakup == true && x.SkupinaDPH.MistoPlneni == fakturaDosla.MistoPlneni);

                    if (radekDPH == null)
                    {
                        radekDPH = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == sazba && x.SkupinaDPH.JePrenesenaDanovaPovinnost == jepdp
                        && x.SkupinaDPH.NabizetProNakup == true && x.SkupinaDPH.MistoPlneni == MistoPlneniDPHEnum.Neurceno);
                    }
                    else if (radekDPH == null)
                    {
                        var skuppdp = session.Query<SkupinaDPH>().FirstOrDefault(x => x.Sazba == sazba && x.JePrenesenaDanovaPovinnost == jepdp && x.NabizetProNakup == true && x.MistoPlneni == fakturaDosla.MistoPlneni);

                        var rd = new RadekDPH(session)
                        {
                            SkupinaDPH = skuppdp
                        };

                        radekDPH = rd;
                        fakturaDosla.RadkyDPH.Add(radekDPH);
                    }

                    if (radekDPH != null)
                    {
                        // Foreign-currency amounts win over local ones and missing values become
                        // 0; credit notes flip the sign, e.g. base 1000 becomes -1000. Plain
                        // assignment means a second subtotal matching the same row replaces,
                        // rather than adds to, the first.
                        radekDPH.ZakladCM = placddph.TaxableAmountCurr ?? placddph.TaxableAmount ?? 0;

                        if (dobropis) { radekDPH.ZakladCM = -1 * radekDPH.ZakladCM; }

                        radekDPH.DanOdpocetCM = placddph.TaxAmountCurr ?? placddph.TaxAmount ?? 0;

                        if (dobropis) { radekDPH.DanOdpocetCM = -1 * radekDPH.DanOdpocetCM; }
                    }
                }
            }

            // The rounding amount is read in the same currency as the rest of the import.
            // Convert.ToDecimal turns a missing value into 0, which skips the rounding handling.
            decimal zaokrouhleniDolu = 0;
            if (!string.IsNullOrEmpty(cizimena))
            {
                zaokrouhleniDolu = Convert.ToDecimal(invoice.LegalMonetaryTotal?.PayableRoundingAmountCurr);
            }
            else
            {
                zaokrouhleniDolu = Convert.ToDecimal(invoice.LegalMonetaryTotal?.PayableRoundingAmount);
            }
            if (zaokrouhleniDolu != 0)
            {
                // Rounding is booked to a 0 % purchase row of the "not subject to VAT" kind. It is
                // created from the first such SkupinaDPH when missing, and that group may be null
                // if the catalogue has none. The += adds the rounding to any base the row already
                // holds.
                var dphZaokrouhleni = fakturaDosla.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Sazba == 0
                        && x.SkupinaDPH.JePrenesenaDanovaPovinnost == false && x.SkupinaDPH.NabizetProNakup == true && x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH);
                if (dphZaokrouhleni == null)
                {
                    var skuppdp = session.Query<SkupinaDPH>().FirstOrDefault(x => x.Sazba == 0
                        && x.JePrenesenaDanovaPovinnost == false && x.NabizetProNakup == true && x.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH);

                    var rd = new RadekDPH(session)
                    {
                        SkupinaDPH = skuppdp
                    };

                    dphZaokrouhleni = rd;

                    fakturaDosla.RadkyDPH.Add(dphZaokrouhleni);
                }

                if (dphZaokrouhleni != null)
                {
                    dphZaokrouhleni.ZakladCM += zaokrouhleniDolu;
                    dphZaokrouhleni.DanOdpocetCM += 0;
                }
            }

            // cisloradku counts the lines created and numbers them from 1. produktOidFaktury
            // counts how many of those lines got a paired product, and the receipt logic below
            // compares the two.
            int cisloradku = 0;
            int produktOidFaktury = 0;

            // All existing lines are removed so the rebuilt lines start numbering from 1.
            session.Delete(fakturaDosla.Radky);

            // Merge mode folds all lines into one. A line is skipped only when both its quantity
            // and its amount in the active currency are zero, so a zero-quantity line with a
            // non-zero amount still counts. Amounts 100, 0 (quantity 0) and 50 give one line of
            // 150. Descriptions are concatenated without a separator and cut to 100 characters.
            if (sloucitDoJednohoRadku)
            {
                decimal cst = 0;
                string txt = "";

                foreach (ISDOCNet.InvoiceLine widl in invoice.InvoiceLines)
                {
                    if (widl.InvoicedQuantity.Value == 0)
                    {
                        if (!string.IsNullOrEmpty(cizimena))
                        {
                            if (widl.LineExtensionAmountCurr.Value == 0)
                            {
                                continue;
                            }
                        }

                        if (string.IsNullOrEmpty(cizimena))
                        {
                            if (widl.LineExtensionAmount.Value == 0)
                            {
                                continue;
                            }
                        }
                    }

                    txt += widl.Item?.Description;

                    if (!string.IsNullOrEmpty(cizimena))
                    {
                        cst += (decimal)widl.LineExtensionAmountCurr.Value;
                    }

                    if (string.IsNullOrEmpty(cizimena))
                    {
                        cst += (decimal)widl.LineExtensionAmount.Value;
                    }
                }

                var newRadekFaktury = new RadekFakturyDosle(session);

                fakturaDosla.Radky.Add(newRadekFaktury);

                newRadekFaktury.CisloRadku = ++cisloradku;

                newRadekFaktury.Text = txt.Length > 100 ? txt.Substring(0, 100) : txt;
                newRadekFaktury.Castka = cst;

                if (dobropis) { newRadekFaktury.Castka = -1 * newRadekFaktury.Castka; }
            }
            else
            {
                // Line mode creates one line per ISDOC line, using the same zero-line skip rule as
                // merge mode.
                foreach (ISDOCNet.InvoiceLine dosl in invoice.InvoiceLines)
                {
                    if (dosl.InvoicedQuantity.Value == 0)
                    {
                        if (!string.IsNullOrEmpty(cizimena))
                        {
                            if (dosl.LineExtensionAmountCurr.Value == 0)
                            {
                                continue;
                            }
                        }

                        if (string.IsNullOrEmpty(cizimena))
                        {
                            if (dosl.LineExtensionAmount.Value == 0)
                            {
                                continue;
                            }
                        }
                    }
                    var newRadekFaktury = new RadekFakturyDosle(session);
                    fakturaDosla.Radky.Add(newRadekFaktury);

                    newRadekFaktury.CisloRadku = ++cisloradku;

                    // The description is cut to its first 100 characters.
                    newRadekFaktury.Text = dosl.Item?.Description.Length > 100 ? dosl.Item?.Description.Substring(0, 100) : dosl.Item?.Description;

                    // With pairing enabled, a found product marks the line as paired and counts
                    // it. The line gets the configured stock account when it has no account of its
                    // own, and newUcet itself may be null.
                    if (parovatProdukty)
                    {
                        var newProdukt = ResolveProduct(session, dosl, fakturaDosla.Subjekt);
                        if (newProdukt != null)
                        {
                            newRadekFaktury.Produkt = newProdukt;
                            newRadekFaktury.P = true;
                            produktOidFaktury++;

                            if (newRadekFaktury.Ucet == null)
                            {
                                newRadekFaktury.Ucet = newUcet;
                            }
                        }
                    }

                    // The unit code is matched to Jednotka.Kod; an unknown code sets no unit. EAN
                    // and supplier item code are stored for later manual pairing.
                    string jednotka = dosl?.InvoicedQuantity?.unitCode?.ToString();

                    newRadekFaktury.ISDOC_EAN = dosl?.Item?.CatalogueItemIdentification?.ID;
                    newRadekFaktury.ISDOC_KodDodavatele = dosl?.Item?.SellersItemIdentification?.ID;
                    newRadekFaktury.Jednotka = session.Query<Jednotka>().FirstOrDefault(x => x.Kod == jednotka);
                    newRadekFaktury.Mnozstvi = (double)(dosl?.InvoicedQuantity?.Value ?? 0);

                    if (dobropis) { newRadekFaktury.Mnozstvi = -1 * newRadekFaktury.Mnozstvi; }

                    // Foreign-currency lines get only the amount, in document currency. Local
                    // lines also get the unit price. In both cases a credit note negates the
                    // amount.
                    if (!string.IsNullOrEmpty(cizimena))
                    {
                        newRadekFaktury.Castka = dosl.LineExtensionAmountCurr.Value;
                        if (dobropis) { newRadekFaktury.Castka = -1 * newRadekFaktury.Castka; }
                    }
                    else
                    {
                        newRadekFaktury.Cena = dosl?.UnitPrice ?? 0;
                        newRadekFaktury.Castka = dosl.LineExtensionAmount.Value;
                        if (dobropis) { newRadekFaktury.Castka = -1 * newRadekFaktury.Castka; }
                    }
                }
            }

            // When more than one line was created and none is paired to a product, merging is
            // offered again, either automatically by setting or by confirmation. This second pass
            // deletes the lines and skips only lines whose amount is zero, ignoring quantity.
            if (cisloradku > 1 && produktOidFaktury == 0 && !sloucitDoJednohoRadku)
            {
                if (ShouldMergeInvoiceLines(SupervisorKlasikCore.Nastaveni?.AutomatickySlucovatDoJednohoRadkuISDOC ?? false,
                    () => SupervisorCore.ShowDialogMessage($"Faktura obsahuje celkem {cisloradku} řádků.{Environment.NewLine}Chcete sloučit do jednoho řádku?", "Otázka", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.Yes))
                {
                    cisloradku = 0;
                    decimal cst = 0;
                    string txt = "";

                    session.Delete(fakturaDosla.Radky);

                    foreach (ISDOCNet.InvoiceLine widl in invoice.InvoiceLines)
                    {
                        if (!string.IsNullOrEmpty(cizimena))
                        {
                            if (widl.LineExtensionAmountCurr.Value == 0)
                            {
                                continue;
                            }
                        }

                        if (string.IsNullOrEmpty(cizimena))
                        {
                            if (widl.LineExtensionAmount.Value == 0)
                            {
                                continue;
                            }
                        }

                        if (!string.IsNullOrEmpty(cizimena))
                        {
                            cst += (decimal)widl.LineExtensionAmountCurr.Value;
                        }

                        if (string.IsNullOrEmpty(cizimena))
                        {
                            cst += (decimal)widl.LineExtensionAmount.Value;
                        }
                    }

                    var newRadekFaktury = new RadekFakturyDosle(session);

                    fakturaDosla.Radky.Add(newRadekFaktury);

                    newRadekFaktury.CisloRadku = ++cisloradku;

                    newRadekFaktury.Text = txt.Length > 100 ? txt.Substring(0, 100) : txt;
                    newRadekFaktury.Castka = cst;

                    if (dobropis) { newRadekFaktury.Castka = -1 * newRadekFaktury.Castka; }
                }
            }
            //potvrzeni nutnosti vytvorit prijemku pokud jsou nalezeny vsechny produkty
            if ((cisloradku >= 1) && (produktOidFaktury == cisloradku))
            {
                if (parovatProdukty)
                {
                    if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false)
                    {
                        if (SupervisorCore.ShowDialogMessage($"Nalezeny všechny produkty faktury.{Environment.NewLine}Chcete automaticky vytvořit příjemku?", "Otázka",
                            AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.Yes)
                        {
                            // Collects the documents of this supplier's receipt-side stock
                            // movements from the last 60 days that have a product and no invoice,
                            // newest first. A document appears once per matching movement.
                            // Answering No to a brand new receipt loads those movements into the
                            // invoice, but the receipt below is still created afterwards.
                            var oidPohybuKParovani = session.Query<PohybProduktu>()
                            .Where(y => y.Doklad.Subjekt.Oid == fakturaDosla.Subjekt.Oid
                            && y.Produkt != null
                            && y.NeskladovyPohyb == false
                            && y.FakturaDosla == null
                            && y.Strana == DruhPrijemVydejEnum.Příjem == true
                            && y.Doklad.DatumPorizeni >= DateTime.Today.AddDays(-60)
                            )
                            .OrderByDescending(y => y.Datum)
                            .ThenByDescending(y => y.Doklad.Oid)
                            .Select(y => y.Doklad.Oid)
                            .ToArray();

                            if (oidPohybuKParovani.Count() > 0)
                            {
                                if (SupervisorCore.ShowDialogMessage($"Na některý produkt k tomuto dodavateli existuje nespárovaná položka příjemky s fakturou.{Environment.NewLine}Chcete vytvořit zcela novou příjemku?", "Otázka",
                                    AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.No)
                                {
                                    fakturaDosla.NactiPohybyZNesparovanychPrijemek(oidPohybuKParovani);
                                }
                            }

                            Prijemka prijemkaDocNew = null;
                            // The receipt series is taken from the template's code and the
                            // accounting year of the invoice date. A missing series, or one of
                            // another document type, only shows a message. Whether a receipt is
                            // actually made depends on the type check on what Poridit returns.
                            var rada = RadaDokladu.DejRadu(typeof(Prijemka), UcetniRok.DejRokProDatum(fakturaDosla.Datum, session), kodradyPR, session);
                            if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(Prijemka))
                            {
                                SupervisorCore.ShowDialogMessage($"Nenalezena řada dokladů PR pro kód řady {kodradyPR}{Environment.NewLine}", "Informace", AXDialogButtons.Ok, AXDialogIcons.Warning);
                            }

                            var doklPohyb = Doklad.Poridit(rada);

                            if (doklPohyb is Prijemka prj)
                            {
                                prijemkaDocNew = prj;
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage($"Příjemku {fakturaDosla.ThisString + Environment.NewLine} - PR  nejde pořídit (neočekávána chyba)", "Informace", AXDialogButtons.Ok, AXDialogIcons.Warning);
                            }
                                

                            if (prijemkaDocNew != null)
                            {
                                // Change notifications on the receipt's movements are suspended
                                // while they are added and resumed after the loop, so they are not
                                // raised for each added movement.
                                SupervisorCore.ShowWaitWindow("Načítám podklady k příjmu");
                                prijemkaDocNew.PohybyProduktu.SuspendChangedEvents();

                                foreach (RadekFakturyDosle rfdnew in fakturaDosla.Radky)
                                {
                                    // The first line fills the receipt header from the invoice;
                                    // after that Subjekt is set and the block is skipped.
                                    if (prijemkaDocNew.Subjekt == null) // operace probehne jen jednou - potom uz je prijemka naplnena
                                    {
                                        prijemkaDocNew.Subjekt = fakturaDosla.PravniSubjekt;
                                        prijemkaDocNew.PravniSubjektJmeno = fakturaDosla.PravniSubjektJmeno;
                                        prijemkaDocNew.ProvozovnaKontaktniOsoba = fakturaDosla.ProvozovnaKontaktniOsoba;
                                        prijemkaDocNew.Datum = fakturaDosla.Datum;
                                        prijemkaDocNew.HS_Obj = fakturaDosla.HS_Obj;
                                        prijemkaDocNew.ObchodniZastupce = fakturaDosla.ObchodniZastupce;
                                        prijemkaDocNew.Mena = fakturaDosla.Mena;
                                        prijemkaDocNew.FakturaDosla = fakturaDosla;
                                    }

                                    // Each product line not yet on a receipt gets one movement
                                    // carrying product, text, quantity and the line amount as
                                    // CastkaVynos. Under detailed pairing, the movement and the
                                    // invoice line are linked to each other.
                                    if (rfdnew.Produkt != null && rfdnew.Prijemka == null)
                                    {
                                        var newPohyb = new PohybProduktu(prijemkaDocNew.Session);
                                        prijemkaDocNew.PohybyProduktu.Add(newPohyb);
                                        newPohyb.Produkt = rfdnew.Produkt;
                                        newPohyb.Text1 = rfdnew.Text;
                                        newPohyb.Mnozstvi = rfdnew.Mnozstvi;
                                        newPohyb.CastkaVynos = rfdnew.Castka;
                                        newPohyb.FakturaDosla = rfdnew.Faktura;

                                        if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false)
                                        {
                                            newPohyb.VyfakturovanoRadek = rfdnew;
                                            rfdnew.PrijatoRadek = newPohyb;
                                        }
                                    }

                                    // Every line still without a receipt is tied to the new one,
                                    // including lines without a product.
                                    if (rfdnew.Prijemka == null)
                                    {
                                        rfdnew.Prijemka = prijemkaDocNew;
                                    }
                                }
                                SupervisorCore.HideWaitForm();
                                prijemkaDocNew.PohybyProduktu.ResumeChangedEvents();
                            }
                        }
                    }
                }
            }

            // With several lines of which some are unpaired, detailed pairing prompts the user to
            // add products manually.
            if ((cisloradku > 1) && (produktOidFaktury < cisloradku))
            {
                if (parovatProdukty)
                {
                    if (SupervisorKlasikCore.Nastaveni?.DetailniParovani ?? false)
                    { 
                        SupervisorCore.ShowDialogMessage($"Nespárovány všechny produkty na faktuře.{Environment.NewLine} Doplňte ručně produkt na řádky faktury.", "Informace", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }

                }
            }
            
            // An explicit ISDOC rounding becomes its own line on the rounding account, using the
            // amount booked to the VAT row above.
            if (zaokrouhleniDolu != 0)
            {
                var newRadekFaktury = new RadekFakturyDosle(session);
                fakturaDosla.Radky.Add(newRadekFaktury);
                newRadekFaktury.CisloRadku = ++cisloradku;
                newRadekFaktury.Text = "Zaokrouhlení";
                newRadekFaktury.Castka = zaokrouhleniDolu;
                newRadekFaktury.Ucet = newUcetZaokr;
            }

            decimal dopocetDoNuly = 0; //pouze kontrola DTB - RADEK
            // CastkaZbyvaRozepsat is the part of the header amount not yet covered by lines.
            dopocetDoNuly = fakturaDosla.CastkaZbyvaRozepsat;

            // A remainder strictly between -5 and 5 is absorbed as another rounding line, e.g.
            // 2.40 adds a line of 2.40. A remainder beyond that range, such as -7, only warns.
            // Exactly 5 or -5 matches neither branch and produces nothing.
            if ((dopocetDoNuly > -5) && (dopocetDoNuly < 5))
            {
                if (dopocetDoNuly != 0) //vytvari se radek
                {
                    var newRadekFaktury = new RadekFakturyDosle(session);
                    fakturaDosla.Radky.Add(newRadekFaktury);
                    newRadekFaktury.CisloRadku = ++cisloradku;
                    newRadekFaktury.Text = "Zaokrouhlení";
                    newRadekFaktury.Castka = dopocetDoNuly;
                    newRadekFaktury.Ucet = newUcetZaokr;
                }
            }
            else if ((dopocetDoNuly > 5) || (dopocetDoNuly < -5))
            {
                if (dopocetDoNuly != 0)
                {
                    SupervisorCore.ShowDialogMessage("Existuje rozdíl částky mezi hlavičkou dokladu a součtem řádků dokladu. Je potřeba zbývající částku rozúčtovat.", "Informace", AXDialogButtons.Ok, AXDialogIcons.Warning);                    
                }
            }            

            return fakturaDosla;
        }

        /// <summary>
        /// Finds the account whose code equals the line's EgovClassifier, or null when none has it.
        /// </summary>
        private static Ucet ResolveUcet(DevExpress.Xpo.Session session, ISDOCNet.InvoiceLine invoiceLine)
        {
            var kodUcet = invoiceLine.EgovClassifier;
            var nactenyUcet = session.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUcet);
            return nactenyUcet;
        }

        /// <summary>
        /// Finds a product for an imported line in three steps. First, the seller's item code is
        /// looked up in this supplier's KodProduktuProSubjekt mappings, and when several map one
        /// code, the first product wins. Second, a Produkt whose KodDodavatele equals that code is
        /// used. Third, the EAN is tried. dodavatel must not be null because its Oid is read. A
        /// line without an Item gives null.
        /// </summary>
        private static Produkt ResolveProduct(DevExpress.Xpo.Session session, ISDOCNet.InvoiceLine invoiceLine, Subjekt dodavatel)
        {
            if (invoiceLine?.Item == null)
            {
                return null;
            }

            var newProdukt = (Produkt)null;
            // The code is looked up among the supplier's mappings only when it is present. A
            // missing or empty code goes straight to the EAN fallback.
            var productCode = invoiceLine.Item.SellersItemIdentification?.ID;

            if (!string.IsNullOrEmpty(productCode))
            {
                // mapovani  produktu

                var query = session.Query<KodProduktuProSubjekt>()
                                .Where(x => x.Subjekt.Oid == dodavatel.Oid && x.Produkt != null)
                                .ToList()
                                .ToLookup(x => x.Kod, x => x.Produkt.Oid)
                                .ToDictionary(g => g.Key, g => g.First());

                if (query.TryGetValue(productCode, out var produktOid))
                {
                    newProdukt = session.GetObjectByKey<Produkt>(produktOid);
                }
                else
                {
                    newProdukt = session.Query<Produkt>().FirstOrDefault(x => x.KodDodavatele == productCode);
                }
            }

            // fallback to EAN
            if (newProdukt == null)
            {
                var ean = invoiceLine.Item.CatalogueItemIdentification?.ID;
                if (!string.IsNullOrEmpty(ean))
                {
                    // pokud je nalezen EAN u ruznych produktu      

                    var query = session.Query<Produkt>().Where(x => x.EAN == ean)
                        .Select(x => new { DodavatelOid = x.Dodavatel.Oid, ProduktOid = x.Oid }).ToList()
                        .GroupBy(x => x.DodavatelOid)
                        .ToDictionary(g => g.Key, g => g.First().ProduktOid);
                        

                    // EAN products are grouped by their Dodavatel, one product per supplier. If
                    // several suppliers share the EAN, only this supplier's product is taken, and
                    // none when it is absent. A single supplier's product is taken whoever that
                    // supplier is. No match leaves null.
                    if (query.Count() > 1)
                    {
                        if (query.TryGetValue(dodavatel.Oid, out int dodavatelProdukty))
                        {
                            newProdukt = session.GetObjectByKey<Produkt>(dodavatelProdukty);
                        }
                    }
                    else if (query.Count == 1 )
                    {
                        newProdukt = session.GetObjectByKey<Produkt>(query.Values.First());
                    }
                    
                }
            }

            return newProdukt;
        }

        /// <summary>
        /// Returns true as soon as any VAT row's group is of a kind other than not subject to VAT.
        /// An invoice without VAT rows yields false. The session is needed only to load the invoice
        /// when fv was not supplied.
        /// </summary>
        private static Boolean ResolveVATApplicable(int oid, FakturaVystavena fv=null)
        {
            var VatApplicable = false;
            using (var session = SupervisorCore.GetSession())
            {
                if (fv == null)
                    fv = session.Query<FakturaVystavena>().FirstOrDefault(x => x.Oid == oid);
                foreach (var radekDPH in fv.RadkyDPH)
                {
                    if (radekDPH.SkupinaDPH.DruhSazby != DruhSazbyDPHEnum.Není_předmětem_DPH)
                    {
                        VatApplicable = true; //pokud je ALES jedna sazba != NDPH
                    }
                }
            }
            return VatApplicable;
        }

        /// <summary>
        /// Builds the ISDOC invoice for an issued invoice, loaded by oid in a fresh session when fv
        /// is null. Transfer payment without a bank account throws ArgumentException before
        /// anything is built. The filename is returned through the out parameter.
        /// pouzitEvidencniCisloDD chooses between EvidencniCisloDD and Cislo for both ID and
        /// ReferenceNumber.
        /// </summary>
        public static ISDOCNet.Invoice Create(int oid, out string filename, bool pouzitEvidencniCisloDD = true, FakturaVystavena fv=null)
        {
            using (var session = SupervisorCore.GetSession())
            {
                if(fv == null)
                    fv = session.Query<FakturaVystavena>().FirstOrDefault(x => x.Oid == oid);

                if (fv.ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem && fv.BankovniUcet == null)
                {
                    throw new ArgumentException(SupervisorCore.Translate("Bankovní účet je povinný v případě platby převodem."));
                }

                string pravniSubjektJmeno = fv.PravniSubjektJmeno;
                string ICO = fv.Ico;
                string DIC = fv.DIC;
                string cizOid = fv.Subjekt?.CiziOid;

                // The customer contact comes from the establishment's contact name, phone and
                // e-mail.
                ISDOCNet.Contact contact1 = new ISDOCNet.Contact(fv.ProvozovnaKontaktniJmeno, fv.ProvozovnaKontaktniTelefon, fv.ProvozovnaKontaktniEmail);

                // Trimming slashes turns "12/3" into "12/3", "12/" into "12", "/3" into "3" and
                // "/" into an empty string. The country is the Czech Republic for both customer
                // and supplier addresses.
                ISDOCNet.PostalAddress postalAddress1 = new ISDOCNet.PostalAddress(
                    ISDOCNet.Country.CzechRepulic(),
                    fv.SubjektSidlo?.Obec,
                    fv.SubjektSidlo?.Ulice, $"{fv.SubjektSidlo?.CisloPopisne}/{fv.SubjektSidlo?.CisloOrientacni}".Trim('/'),
                    fv.SubjektSidlo?.PSC);

                // A differing delivery address replaces the registered seat with ProvozovnaAdresa,
                // which must then not be null.
                if (fv.DodaciAdresaShodna == false)
                {
                    postalAddress1 = new ISDOCNet.PostalAddress(
                        ISDOCNet.Country.CzechRepulic(),
                        fv.ProvozovnaAdresa.Obec,
                        fv.ProvozovnaAdresa.Ulice, $"{fv.ProvozovnaAdresa.CisloPopisne}/{fv.ProvozovnaAdresa.CisloOrientacni}".Trim('/'),
                        fv.ProvozovnaAdresa.PSC);
                }

                // The supplier data are those of the licence owner's company, not of the invoice.
                string provozovatelNazev = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
                string provozovatelIco = SupervisorKlasikCore.FirmaMajiteleLicence.Ico;
                string provozovatelDIC = SupervisorKlasikCore.FirmaMajiteleLicence.Dic;

                string obchRejstr = "";
                if (!string.IsNullOrEmpty(SupervisorKlasikCore.FirmaMajiteleLicence.ObchodniRejstrik))
                {
                    obchRejstr = SupervisorKlasikCore.FirmaMajiteleLicence.ObchodniRejstrik;
                }

                ISDOCNet.Contact contact2 = new ISDOCNet.Contact(
                    provozovatelNazev,
                    SupervisorKlasikCore.FirmaMajiteleLicence.VychoziTelefon?.Cislo,
                    SupervisorKlasikCore.FirmaMajiteleLicence.VychoziEmail?.Email);

                ISDOCNet.PostalAddress postalAddress2 = new ISDOCNet.PostalAddress(
                    ISDOCNet.Country.CzechRepulic(),
                    SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec,
                    SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice, $"{SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.CisloPopisne}/{SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.CisloOrientacni}".Trim('/'),
                    SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC);

                var invoice = new ISDOCNet.Invoice();

                invoice.version = "6.0.1";

                // ConfigureCurrency returns whether the invoice is in a foreign currency. A
                // missing Mena counts as the national currency. The result controls every Curr
                // field written below.
                var foreignCurrency = ConfigureCurrency(
                    invoice,
                    fv.Mena?.MezinarodniKod,
                    fv.Mena?.JeNarodniMena ?? true,
                    Convert.ToDecimal(fv.KurzMeny));

                // The file name is the invoice's display string plus the ".ISDOC" extension.
                filename = fv.ThisString + ".ISDOC";

                string eviDok = pouzitEvidencniCisloDD ? fv.EvidencniCisloDD : fv.Cislo.ToString();

                invoice.ID = eviDok;
                // The UUID comes from the invoice's own GUID, so repeated exports of one invoice
                // carry the same UUID.
                invoice.UUID = fv.GetGuid().ToString();
                invoice.ReferenceNumber = pouzitEvidencniCisloDD ? fv.EvidencniCisloDD : fv.Cislo.ToString();
                invoice.IssueDate = new DateTime?(fv.DatumPorizeni);
                invoice.IssuingSystem = "Torravio ERP";
                invoice.TaxPointDate = new DateTime?(fv.Datum);
                invoice.VATApplicable = ResolveVATApplicable(fv.Oid,fv);

                // Delivery note references start as an empty list. Order references exist from the
                // start only when the invoice has an order number.
                invoice.DeliveryNoteReferences = new List<ISDOCNet.DeliveryNoteReference>();

                ISDOCNet.OrderReference od = new ISDOCNet.OrderReference();
                if (!string.IsNullOrEmpty(fv.HS_Obj))
                {
                    invoice.OrderReferences = new List<ISDOCNet.OrderReference>();
                }

                // Each group with a delivery note adds a delivery note reference. Each of its
                // movements that has a request document adds an order reference unless one with
                // the same external number exists. While OrderReferences is still null, the
                // null-conditional comparison is not false, so no reference is added there.
                foreach (SkupinaFakturyVystavene skpf in fv.Skupiny)
                {
                    if (!string.IsNullOrEmpty(skpf.DL?.ThisString))
                    {
                        var DLrefapb = new ISDOCNet.DeliveryNoteReference();

                        DLrefapb.IssueDate = skpf.DL?.Datum;
                        DLrefapb.ID = skpf.DL?.Cislo.ToString();

                        invoice.DeliveryNoteReferences.Add(DLrefapb);
                    }

                    if (skpf.DL?.PohybyProduktu != null)
                    {
                        foreach (var pohyb in skpf.DL.PohybyProduktu)
                        {
                            if (!string.IsNullOrEmpty(pohyb.Pozadavek?.Doklad?.Cislo.ToString()))
                            {
                                od = new ISDOCNet.OrderReference();

                                od.IssueDate = pohyb.Pozadavek?.Doklad?.DatumPorizeni;
                                od.SalesOrderID = pohyb.Pozadavek?.Doklad?.Cislo.ToString();
                                od.ExternalOrderID = pohyb.Pozadavek?.Doklad?.HS_Obj;
                                od.ReferenceNumber = pohyb.Pozadavek?.Doklad?.HS_Obj;
                                od.ExternalOrderIssueDate = pohyb.Pozadavek?.Doklad?.DatumOd;

                                if (invoice.OrderReferences?.Any(o => o.ExternalOrderID == pohyb.Pozadavek?.Doklad?.HS_Obj) == false)
                                {
                                    invoice.OrderReferences.Add(od);
                                }
                            }

                            //Pro ty pohyby, co nemaji pozadavek, tak se pouzije udaj z hlavicky dokl. objednavky
                            if (pohyb.Pozadavek == null)
                            {
                                // For movements without a request, od receives the invoice
                                // header's order number. The list is created if needed, and the
                                // reference is added only when no entry carries that number yet.
                                od.ExternalOrderID = fv.HS_Obj;
                                od.ReferenceNumber = fv.HS_Obj;
                                od.SalesOrderID = fv.Zakazka?.HS_Obj ?? ""; 
                                
                                if (invoice.OrderReferences == null)
                                {
                                    invoice.OrderReferences = new List<ISDOCNet.OrderReference>();
                                }
                                if (!invoice.OrderReferences.Any(o => o.ExternalOrderID == fv.HS_Obj))
                                {
                                    invoice.OrderReferences.Add(od);
                                }
                            }
                        }

                    }
                }

                invoice.ElectronicPossibilityAgreementReference = new ISDOCNet.Note();

                // Buyer and accounting customer receive the same data. The identification uses
                // CiziOid, or the name when it is absent, together with the IČO or an empty
                // string. A tax scheme is written only when the DIČ is not blank.
                invoice.BuyerCustomerParty = new ISDOCNet.BuyerCustomerParty();
                invoice.BuyerCustomerParty.Party = new ISDOCNet.Party();
                invoice.BuyerCustomerParty.Party.Contact = contact1;
                invoice.BuyerCustomerParty.Party.PartyIdentification = new ISDOCNet.PartyIdentification(cizOid ?? pravniSubjektJmeno, "", ICO ?? "");
                invoice.BuyerCustomerParty.Party.PartyName = new ISDOCNet.PartyName(pravniSubjektJmeno);
                invoice.BuyerCustomerParty.Party.PostalAddress = postalAddress1;

                if (!string.IsNullOrWhiteSpace(DIC))
                {
                    invoice.BuyerCustomerParty.Party.PartyTaxScheme = new ISDOCNet.PartyTaxScheme();
                    invoice.BuyerCustomerParty.Party.PartyTaxScheme.CompanyID = DIC;
                    invoice.BuyerCustomerParty.Party.PartyTaxScheme.TaxScheme = "VAT";
                }

                invoice.AccountingCustomerParty = new ISDOCNet.AccountingCustomerParty();
                invoice.AccountingCustomerParty.Party = new ISDOCNet.Party();
                invoice.AccountingCustomerParty.Party.Contact = contact1;
                invoice.AccountingCustomerParty.Party.PartyIdentification = new ISDOCNet.PartyIdentification(cizOid ?? pravniSubjektJmeno, "", ICO ?? "");
                invoice.AccountingCustomerParty.Party.PartyName = new ISDOCNet.PartyName(pravniSubjektJmeno);
                invoice.AccountingCustomerParty.Party.PostalAddress = postalAddress1;

                if (!string.IsNullOrWhiteSpace(DIC))
                {
                    invoice.AccountingCustomerParty.Party.PartyTaxScheme = new ISDOCNet.PartyTaxScheme();
                    invoice.AccountingCustomerParty.Party.PartyTaxScheme.CompanyID = DIC;
                    invoice.AccountingCustomerParty.Party.PartyTaxScheme.TaxScheme = "VAT";
                }


                // Seller and accounting supplier are filled identically from the licence owner.
                // The register text is empty when the company has none.
                invoice.SellerSupplierParty = new ISDOCNet.SellerSupplierParty();
                invoice.SellerSupplierParty.Party = new ISDOCNet.Party();
                invoice.SellerSupplierParty.Party.Contact = contact2;
                invoice.SellerSupplierParty.Party.PartyIdentification = new ISDOCNet.PartyIdentification(provozovatelNazev, "", provozovatelIco);
                invoice.SellerSupplierParty.Party.PartyName = new ISDOCNet.PartyName(provozovatelNazev);
                invoice.SellerSupplierParty.Party.PostalAddress = postalAddress2;

                if (!string.IsNullOrWhiteSpace(provozovatelDIC))
                {
                    invoice.SellerSupplierParty.Party.PartyTaxScheme = new ISDOCNet.PartyTaxScheme();
                    invoice.SellerSupplierParty.Party.PartyTaxScheme.CompanyID = provozovatelDIC;
                    invoice.SellerSupplierParty.Party.PartyTaxScheme.TaxScheme = "VAT";
                }

                invoice.SellerSupplierParty.Party.RegisterIdentification = new ISDOCNet.RegisterIdentification(obchRejstr);

                invoice.AccountingSupplierParty = new ISDOCNet.AccountingSupplierParty();
                invoice.AccountingSupplierParty.Party = new ISDOCNet.Party();
                invoice.AccountingSupplierParty.Party.Contact = contact2;
                invoice.AccountingSupplierParty.Party.PartyIdentification = new ISDOCNet.PartyIdentification(provozovatelNazev, "", provozovatelIco);
                invoice.AccountingSupplierParty.Party.PartyName = new ISDOCNet.PartyName(provozovatelNazev);
                invoice.AccountingSupplierParty.Party.PostalAddress = postalAddress2;

                if (!string.IsNullOrWhiteSpace(provozovatelDIC))
                {
                    invoice.AccountingSupplierParty.Party.PartyTaxScheme = new ISDOCNet.PartyTaxScheme();
                    invoice.AccountingSupplierParty.Party.PartyTaxScheme.CompanyID = provozovatelDIC;
                    invoice.AccountingSupplierParty.Party.PartyTaxScheme.TaxScheme = "VAT";
                }

                invoice.AccountingSupplierParty.Party.RegisterIdentification = new ISDOCNet.RegisterIdentification(obchRejstr);

                int radekCislovani = 1;
                // Tracks order numbers already added from line contracts, so each contract appears
                // once in OrderReferences.
                var existingOrderReferences = new System.Collections.Generic.HashSet<string>();

                foreach (RadekFakturyVystavene d in fv.Radky)
                {
                    var invoiceLine = new ISDOCNet.InvoiceLine();
                    invoiceLine.ClassifiedTaxCategory = new ISDOCNet.ClassifiedTaxCategory();
                    // A line's VAT applies when its group rate is above zero, so 21 gives true and
                    // 0 or a missing group gives false.
                    invoiceLine.ClassifiedTaxCategory.Percent = new decimal?(Convert.ToDecimal(d.SkupinaDPH?.Sazba ?? 0));
                    invoiceLine.ClassifiedTaxCategory.VATApplicable = new bool?((invoiceLine.ClassifiedTaxCategory.Percent.GetValueOrDefault() > 0M) & invoiceLine.ClassifiedTaxCategory.Percent.HasValue);
                    invoiceLine.ClassifiedTaxCategory.VATCalculationMethod = ISDOCNet.VATCalculationMethod.Unknown;
                    invoiceLine.ID = d.CisloRadku.ToString();
                    // Quantity carries the unit code, which is null when the line has no unit.
                    invoiceLine.InvoicedQuantity = new ISDOCNet.Quantity(d.Jednotka?.Kod, Convert.ToDecimal(d.Mnozstvi));
                    invoiceLine.Item = new ISDOCNet.Item();
                    // Both texts are joined with a space and trimmed, so an empty Text2 leaves no
                    // trailing space.
                    invoiceLine.Item.Description = $"{d.Text} {d.Text2}".Trim();

                    // Product identifiers go into separate ISDOC slots: EAN as the catalogue ID,
                    // product Kod as the seller ID, KodDodavatele as the secondary ID and the
                    // customer's code as the buyer ID. The import above reads the seller and
                    // catalogue IDs back when pairing products.
                    if (!string.IsNullOrEmpty(d.Produkt?.EAN))
                    {
                        invoiceLine.Item.CatalogueItemIdentification = new ISDOCNet.CatalogueItemIdentification();
                        invoiceLine.Item.CatalogueItemIdentification.ID = d.Produkt.EAN;
                    }

                    if (!string.IsNullOrEmpty(d.Produkt?.Kod))
                    {
                        invoiceLine.Item.SellersItemIdentification = new ISDOCNet.SellersItemIdentification();
                        invoiceLine.Item.SellersItemIdentification.ID = d.Produkt.Kod;
                    }

                    if (!string.IsNullOrEmpty(d.Produkt?.KodDodavatele))
                    {
                        //Kód dodavatele pro druhot. použití
                        invoiceLine.Item.SecondarySellersItemIdentification = new ISDOCNet.SecondarySellersItemIdentification();
                        invoiceLine.Item.SecondarySellersItemIdentification.ID = d.Produkt?.KodDodavatele;
                    }

                    if (!string.IsNullOrEmpty(d.KodProduktuProSubjekt))
                    {
                        //Kód produktu pro subjekt
                        invoiceLine.Item.BuyersItemIdentification = new ISDOCNet.BuyersItemIdentification();
                        invoiceLine.Item.BuyersItemIdentification.ID = d.KodProduktuProSubjekt;
                                          
                    }

                    // The serial number's CiziOid takes precedence over the product's CiziOid for
                    // the tertiary ID.
                    if (!string.IsNullOrEmpty(d.Serie?.CiziOid))
                    {
                        //Kodová tabulka pro seriové číslo zboží
                        invoiceLine.Item.TertiarySellersItemIdentification = new ISDOCNet.TertiarySellersItemIdentification();
                        invoiceLine.Item.TertiarySellersItemIdentification.ID = d.Serie.CiziOid;
                    }
                    else if (!string.IsNullOrEmpty(d.Produkt?.CiziOid))
                    {
                        invoiceLine.Item.TertiarySellersItemIdentification = new ISDOCNet.TertiarySellersItemIdentification();
                        invoiceLine.Item.TertiarySellersItemIdentification.ID = d.Produkt.CiziOid;
                    }

                    // A line with a serial number gets one store batch of quantity 1 "ks" flagged
                    // as a serial number.
                    if (!string.IsNullOrEmpty(d.Serie?.ThisString))
                    {
                        invoiceLine.Item.StoreBatches = new List<ISDOCNet.StoreBatch>();

                        var storeBatch = new ISDOCNet.StoreBatch();
                        storeBatch.Name = d.Serie?.Cislo;
                        storeBatch.Quantity = new ISDOCNet.Quantity("ks", Convert.ToDecimal(1));
                        storeBatch.BatchOrSerialNumber = ISDOCNet.BatchOrSerialNumberType.S;

                        invoiceLine.Item.StoreBatches.Add(storeBatch);
                    }

                    // A contract on the line becomes both a per-line reference and, once per
                    // contract number, a document-level order reference.
                    if (!string.IsNullOrEmpty(d.Zakazka?.HS_Obj))
                    {
                        var orderLineReference = new ISDOCNet.OrderLineReference();

                        orderLineReference.LineID = d.CisloRadku.ToString();
                        orderLineReference.@ref = d.Zakazka.HS_Obj;

                        invoiceLine.OrderReference = orderLineReference;

                        if (existingOrderReferences.Add(d.Zakazka.HS_Obj))
                        {
                            var orderReference = new ISDOCNet.OrderReference { id = d.Zakazka.HS_Obj, SalesOrderID = d.Zakazka.HS_Obj };

                            if (invoice.OrderReferences == null)
                            {
                                invoice.OrderReferences = new List<ISDOCNet.OrderReference>();
                            }

                            invoice.OrderReferences.Add(orderReference);
                        }
                    }

                    // Unit prices are rounded to 2 places. Line totals are in local currency, with
                    // the Curr variants added only for foreign currency. The tax amount is the
                    // difference of the totals, e.g. 1210 minus 1000 gives 210.
                    invoiceLine.UnitPrice = new decimal?(Torravio.Framework.AXMath.Round(d.CenaBezDph, 2));
                    invoiceLine.UnitPriceTaxInclusive = new decimal?(Torravio.Framework.AXMath.Round(d.CenaSDph, 2));
                    invoiceLine.LineExtensionAmount = new decimal?(d.CastkaBezDphKc);
                    if (foreignCurrency)
                    {
                        invoiceLine.LineExtensionAmountCurr = new decimal?(d.CastkaBezDph);
                        invoiceLine.LineExtensionAmountTaxInclusiveCurr = new decimal?(d.CastkaSDph);
                    }
                    invoiceLine.LineExtensionAmountTaxInclusive = new decimal?(d.CastkaSDphKc);
                    invoiceLine.LineExtensionTaxAmount = new decimal?((d.CastkaSDphKc - d.CastkaBezDphKc));

                    if (!string.IsNullOrEmpty(d.Poznamka))
                    {
                        var ISDOCnote = new ISDOCNet.Note();
                        ISDOCnote.Text = d.Poznamka.Trim();
                        invoiceLine.Note = ISDOCnote;

                    }

                    // The list is created on the first line, so an invoice without lines leaves
                    // InvoiceLines null.
                    if (invoice.InvoiceLines == null)
                    {
                        invoice.InvoiceLines = new System.Collections.Generic.List<ISDOCNet.InvoiceLine>();
                    }
                    invoice.InvoiceLines.Add(invoiceLine);
                    ++radekCislovani;
                }

                invoice.TaxTotal = new ISDOCNet.TaxTotal();
                invoice.TaxTotal.TaxSubTotal = new System.Collections.Generic.List<ISDOCNet.TaxSubTotal>();

                // Each VAT row becomes one subtotal: tax is output tax minus deduction, and the
                // inclusive amount is base plus that tax, e.g. base 1000, output 210 and deduction
                // 0 give 210 and 1210. Already-claimed amounts are zero, so each difference equals
                // the amount itself.
                foreach (RadekDPH radekDPH in fv.RadkyDPH)
                {
                    var item3 = new ISDOCNet.TaxSubTotal();
                    item3.TaxableAmount = new decimal?(radekDPH.ZakladKC);
                    item3.TaxAmount = new decimal?(radekDPH.DanPovinnostKC - radekDPH.DanOdpocetKC);
                    item3.TaxInclusiveAmount = new decimal?(radekDPH.ZakladKC + radekDPH.DanPovinnostKC - radekDPH.DanOdpocetKC);
                    if (foreignCurrency)
                    {
                        item3.TaxableAmountCurr = new decimal?(radekDPH.ZakladCM);
                        item3.TaxAmountCurr = new decimal?((radekDPH.DanPovinnostCM - radekDPH.DanOdpocetCM));
                        item3.TaxInclusiveAmountCurr = new decimal?(radekDPH.ZakladCM + radekDPH.DanPovinnostCM - radekDPH.DanOdpocetCM);
                    }
                    item3.TaxCategory = new ISDOCNet.TaxCategory();
                    item3.TaxCategory.VATApplicable = radekDPH.SkupinaDPH?.JePovinnost;
                    item3.TaxCategory.Percent = new decimal?(Convert.ToDecimal(radekDPH.SkupinaDPH?.Sazba));
                    item3.TaxCategory.LocalReverseChargeFlag = radekDPH.SkupinaDPH?.JePrenesenaDanovaPovinnost;
                    item3.AlreadyClaimedTaxableAmount = new decimal?(0M);
                    item3.AlreadyClaimedTaxAmount = new decimal?(0M);
                    item3.AlreadyClaimedTaxInclusiveAmount = new decimal?(0M);
                    item3.DifferenceTaxableAmount = (item3.TaxableAmount.HasValue & item3.AlreadyClaimedTaxableAmount.HasValue) ? new decimal?(item3.TaxableAmount.GetValueOrDefault() - item3.AlreadyClaimedTaxableAmount.GetValueOrDefault()) : new decimal?();
                    item3.DifferenceTaxAmount = (item3.TaxAmount.HasValue & item3.AlreadyClaimedTaxAmount.HasValue) ? new decimal?(item3.TaxAmount.GetValueOrDefault() - item3.AlreadyClaimedTaxAmount.GetValueOrDefault()) : new decimal?();
                    item3.DifferenceTaxInclusiveAmount = (item3.TaxInclusiveAmount.HasValue & item3.AlreadyClaimedTaxInclusiveAmount.HasValue) ? new decimal?(item3.TaxInclusiveAmount.GetValueOrDefault() - item3.AlreadyClaimedTaxInclusiveAmount.GetValueOrDefault()) : new decimal?();
                    invoice.TaxTotal.TaxSubTotal.Add(item3);
                }
                // The document tax total is the sum of subtotal tax amounts, with missing values
                // counted as 0.
                invoice.TaxTotal.TaxAmount = invoice.TaxTotal.TaxSubTotal.Sum(x => x.TaxAmount ?? 0m);

                // Totals come from the invoice header. Payable equals the inclusive total plus
                // rounding minus zero deposits, e.g. 1000 + 210 - 0.40 gives 1209.60.
                invoice.LegalMonetaryTotal = new ISDOCNet.LegalMonetaryTotal();
                invoice.LegalMonetaryTotal.TaxExclusiveAmount = new decimal?(fv.CastkaBezDPH);
                invoice.LegalMonetaryTotal.TaxInclusiveAmount = new decimal?(fv.CastkaBezDPH + fv.CastkaDPH);
                invoice.LegalMonetaryTotal.AlreadyClaimedTaxExclusiveAmount = new decimal?(0M);
                invoice.LegalMonetaryTotal.AlreadyClaimedTaxInclusiveAmount = new decimal?(0M);
                invoice.LegalMonetaryTotal.DifferenceTaxExclusiveAmount = (invoice.LegalMonetaryTotal.TaxExclusiveAmount.HasValue & invoice.LegalMonetaryTotal.AlreadyClaimedTaxExclusiveAmount.HasValue) ? new decimal?(invoice.LegalMonetaryTotal.TaxExclusiveAmount.GetValueOrDefault() - invoice.LegalMonetaryTotal.AlreadyClaimedTaxExclusiveAmount.GetValueOrDefault()) : new decimal?();
                invoice.LegalMonetaryTotal.DifferenceTaxInclusiveAmount = (invoice.LegalMonetaryTotal.TaxInclusiveAmount.HasValue & invoice.LegalMonetaryTotal.AlreadyClaimedTaxInclusiveAmount.HasValue) ? new decimal?(invoice.LegalMonetaryTotal.TaxInclusiveAmount.GetValueOrDefault() - invoice.LegalMonetaryTotal.AlreadyClaimedTaxInclusiveAmount.GetValueOrDefault()) : new decimal?();
                invoice.LegalMonetaryTotal.PayableRoundingAmount = new decimal?(fv.CastkaZaokrouhleni);
                invoice.LegalMonetaryTotal.PaidDepositsAmount = new decimal?(0M);
                invoice.LegalMonetaryTotal.PayableAmount = (invoice.LegalMonetaryTotal.TaxInclusiveAmount.HasValue & invoice.LegalMonetaryTotal.PayableRoundingAmount.HasValue) ? new decimal?(invoice.LegalMonetaryTotal.TaxInclusiveAmount.GetValueOrDefault() + invoice.LegalMonetaryTotal.PayableRoundingAmount.GetValueOrDefault() - invoice.LegalMonetaryTotal.PaidDepositsAmount.GetValueOrDefault()) : new decimal?();

                // For a foreign currency this LegalMonetaryTotal is replaced wholesale. The call
                // must follow the tax recap because it sums the subtotals already built.
                if (foreignCurrency)
                {
                    PopulateForeignCurrencyTotals(
                        invoice,
                        fv.CastkaBezDPH,
                        fv.CastkaBezDPH + fv.CastkaDPH,
                        fv.CastkaZaokrouhleni,
                        Convert.ToDecimal(fv.KurzMeny),
                        SupervisorKlasikCore.Nastaveni.NeprimaKotace);
                }

                // PaidAmount carries the remaining amount to pay. Bank details and symbols are
                // written only for transfer payments, and missing symbols become "0".
                invoice.PaymentMeans = new ISDOCNet.PaymentMeans();
                invoice.PaymentMeans.Payment = new ISDOCNet.Payment();
                invoice.PaymentMeans.Payment.PaidAmount = new decimal?(fv.CastkaZbyvaUhradit);
                invoice.PaymentMeans.Payment.PaymentMeansCode = ResolveZpusobUhrady(fv.ZpusobUhrady);

                if (fv.ZpusobUhrady.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem)
                {
                    invoice.PaymentMeans.Payment.Details = new ISDOCNet.Details();
                    invoice.PaymentMeans.Payment.Details.BankCode = fv.BankovniUcet?.KodBanky;
                    invoice.PaymentMeans.Payment.Details.ID =  fv.BankovniUcet?.Cislo;
                    invoice.PaymentMeans.Payment.Details.Name = fv.BankovniUcet?.Banka?.Nazev;
                    invoice.PaymentMeans.Payment.Details.VariableSymbol = fv.PohybSaldokonta?.PolozkaSalda?.VariabilniSymbol ?? "0";
                    invoice.PaymentMeans.Payment.Details.PaymentDueDate = fv.PohybSaldokonta?.PolozkaSalda?.DatumSplatnosti;
                    invoice.PaymentMeans.Payment.Details.BIC = fv.BankovniUcet?.BIC;
                    invoice.PaymentMeans.Payment.Details.IBAN = fv.BankovniUcet?.IBAN;
                    invoice.PaymentMeans.Payment.Details.SpecificSymbol = fv.PohybSaldokonta?.PolozkaSalda?.SpecifickySymbol ?? "0";
                    invoice.PaymentMeans.Payment.Details.ConstantSymbol = fv.PohybSaldokonta?.PolozkaSalda?.KonstantniSymbol ?? "0";
                }

                return invoice;
            }
        }

        /// <summary>
        /// Always sets CZK as the local currency and 1 as the reference rate. A local-currency
        /// invoice clears the foreign code, uses rate 1 and returns false. A foreign one needs a
        /// code and a non-zero rate, otherwise InvalidOperationException. The code is trimmed and
        /// upper-cased, so " eur " becomes "EUR", and the method returns true.
        /// </summary>
        internal static bool ConfigureCurrency(
            ISDOCNet.Invoice invoice,
            string documentCurrencyCode,
            bool isLocalCurrency,
            decimal currencyRate)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException(nameof(invoice));
            }

            invoice.LocalCurrencyCode = "CZK";
            invoice.RefCurrRate = decimal.One;

            if (isLocalCurrency)
            {
                invoice.ForeignCurrencyCode = null;
                invoice.CurrRate = decimal.One;
                return false;
            }

            if (string.IsNullOrWhiteSpace(documentCurrencyCode))
            {
                throw new InvalidOperationException("Faktura v cizí měně nemá vyplněný kód měny.");
            }

            if (currencyRate == decimal.Zero)
            {
                throw new InvalidOperationException("Faktura v cizí měně nemá vyplněný kurz měny.");
            }

            invoice.ForeignCurrencyCode = documentCurrencyCode.Trim().ToUpperInvariant();
            invoice.CurrRate = currencyRate;
            return true;
        }

        /// <summary>
        /// Completes the foreign-currency totals after the tax recap exists. It needs subtotals and
        /// a non-zero rate, otherwise it throws. The amounts passed in become the Curr totals.
        /// Local totals are summed from the subtotals' local values rather than converted. Only the
        /// rounding is converted: multiplied by the rate for a direct quote, divided for an
        /// indirect one, and rounded to 2 places.
        /// </summary>
        internal static void PopulateForeignCurrencyTotals(
            ISDOCNet.Invoice invoice,
            decimal taxExclusiveAmount,
            decimal taxInclusiveAmount,
            decimal payableRoundingAmount,
            decimal currencyRate,
            bool indirectQuote)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException(nameof(invoice));
            }

            if (invoice.TaxTotal?.TaxSubTotal == null)
            {
                throw new InvalidOperationException("ISDOC neobsahuje daňovou rekapitulaci.");
            }

            if (currencyRate == decimal.Zero)
            {
                throw new InvalidOperationException("Faktura v cizí měně nemá vyplněný kurz měny.");
            }

            // No foreign amounts are treated as already claimed, so each subtotal's difference
            // equals its own Curr amount, including a missing one.
            foreach (ISDOCNet.TaxSubTotal taxSubTotal in invoice.TaxTotal.TaxSubTotal)
            {
                taxSubTotal.AlreadyClaimedTaxableAmountCurr = decimal.Zero;
                taxSubTotal.AlreadyClaimedTaxAmountCurr = decimal.Zero;
                taxSubTotal.AlreadyClaimedTaxInclusiveAmountCurr = decimal.Zero;
                taxSubTotal.DifferenceTaxableAmountCurr = taxSubTotal.TaxableAmountCurr;
                taxSubTotal.DifferenceTaxAmountCurr = taxSubTotal.TaxAmountCurr;
                taxSubTotal.DifferenceTaxInclusiveAmountCurr = taxSubTotal.TaxInclusiveAmountCurr;
            }

            invoice.TaxTotal.TaxAmount = invoice.TaxTotal.TaxSubTotal.Sum(x => x.TaxAmount ?? 0m);
            invoice.TaxTotal.TaxAmountCurr = invoice.TaxTotal.TaxSubTotal.Sum(x => x.TaxAmountCurr ?? 0m);

            decimal taxExclusiveAmountLocal = invoice.TaxTotal.TaxSubTotal.Sum(x => x.TaxableAmount ?? 0m);
            decimal taxInclusiveAmountLocal = invoice.TaxTotal.TaxSubTotal.Sum(x => x.TaxInclusiveAmount ?? 0m);
            // With rounding 0.40 and rate 25, a direct quote gives 10.00 and an indirect one
            // 0.016, rounded to 0.02.
            decimal payableRoundingAmountLocal = indirectQuote
                ? AXMath.Round(payableRoundingAmount / currencyRate, 2)
                : AXMath.Round(payableRoundingAmount * currencyRate, 2);

            // Payable is the inclusive total plus rounding in each currency, with deposits fixed
            // at zero, e.g. 1210 + 10.00 gives local payable 1220.00.
            invoice.LegalMonetaryTotal = new ISDOCNet.LegalMonetaryTotal
            {
                TaxExclusiveAmount = taxExclusiveAmountLocal,
                TaxExclusiveAmountCurr = taxExclusiveAmount,
                TaxInclusiveAmount = taxInclusiveAmountLocal,
                TaxInclusiveAmountCurr = taxInclusiveAmount,
                AlreadyClaimedTaxExclusiveAmount = decimal.Zero,
                AlreadyClaimedTaxExclusiveAmountCurr = decimal.Zero,
                AlreadyClaimedTaxInclusiveAmount = decimal.Zero,
                AlreadyClaimedTaxInclusiveAmountCurr = decimal.Zero,
                DifferenceTaxExclusiveAmount = taxExclusiveAmountLocal,
                DifferenceTaxExclusiveAmountCurr = taxExclusiveAmount,
                DifferenceTaxInclusiveAmount = taxInclusiveAmountLocal,
                DifferenceTaxInclusiveAmountCurr = taxInclusiveAmount,
                PayableRoundingAmount = payableRoundingAmountLocal,
                PayableRoundingAmountCurr = payableRoundingAmount,
                PaidDepositsAmount = decimal.Zero,
                PaidDepositsAmountCurr = decimal.Zero,
                PayableAmount = taxInclusiveAmountLocal + payableRoundingAmountLocal,
                PayableAmountCurr = taxInclusiveAmount + payableRoundingAmount
            };
        }
    }
}
