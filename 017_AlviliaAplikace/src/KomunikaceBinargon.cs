/*
 * Imports orders from every eshop of the Binargon type that has import switched on, turning each
 * XML order into an ObjednavkaDosla document. For each eshop it walks a list of days from
 * DejDataProImportObjednavek. For each day it downloads the order feed, signed with a SHA1 hash of
 * the date and the eshop token. An order whose code already exists only gets a card payment
 * confirmed through AktualizujPotvrzenouPlatbu. A new order gets its item lines, its addresses
 * through NastavAdresuSubjektuBinargon, a shipping line and, for advance or card payment, an
 * issued advance invoice, all saved in its own DatovyProstor. Errors are caught per order and per
 * day, and a text log of the whole run is written as one event at the end.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Holds only static members; the running import keeps no shared state beyond local variables.
    /// </summary>
    public static class KomunikaceBinargon
    {
        /// <summary>
        /// Number of past days re-read when no start date is given, so 7 gives eight dates in all:
        /// today and the seven before it.
        /// </summary>
        private const int PocetDniKontrolyPlateb = 7;

        /// <summary>
        /// Yields only the date part of fromDate when one is given, otherwise the days from dnes
        /// minus PocetDniKontrolyPlateb up to dnes, oldest first. For example, dnes on the 10th
        /// yields the 3rd through the 10th. Time of day is dropped in both cases.
        /// </summary>
        internal static IEnumerable<DateTime> DejDataProImportObjednavek(DateTime? fromDate, DateTime dnes)
        {
            if (fromDate != null)
            {
                yield return fromDate.Value.Date;
                yield break;
            }

            for (int den = PocetDniKontrolyPlateb; den >= 0; den--)
            {
                yield return dnes.Date.AddDays(-den);
            }
        }

        /// <summary>
        /// Maps the eshop order id to the local order number; a second call with the same fid
        /// replaces the earlier number.
        /// </summary>
        internal static void ZaznamenejNaimportovanouObjednavku(IDictionary<string, string> naimportovane, string fid, string cislo)
        {
            naimportovane[fid] = cislo;
        }

        /// <summary>
        /// Is async void, so callers cannot await it or catch its exceptions, and control returns
        /// to the caller at the first await that does not finish at once. The optional date limits
        /// the import to that single day.
        /// </summary>
        public static async void ImportObjednavekZBinargon(DateTime? fromDate = null)
        {

            // The wait window stays open until HideWaitForm at the end, after every eshop and day
            // has been processed.
            SupervisorCore.ShowWaitWindow("Probíhá import objednávek z eshopu");

            // The log collects everything in the run, including each raw XML response, and is only
            // written out once at the end.
            string log = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;

            // This session is used to list the eshops and to check for existing orders; every
            // write happens in a separate DatovyProstor per order.
            using (var session = SupervisorCore.GetSession())
            {
                // Only eshops of the Binargon type whose Importovat flag is set are processed.
                var eshopy = from x in session.Query<Eshop>() where x.Typ == EshopyEnum.Binargon && x.Importovat select x;
                foreach (Eshop eshop in eshopy)
                {
                    // A new dictionary is made per eshop, so the same foreign id in two eshops
                    // does not collide.
                    Dictionary<string, string> naimportovane = new Dictionary<string, string>();
                    foreach (DateTime dateTime in DejDataProImportObjednavek(fromDate, DateTime.Today))
                    {
                        // A failure for one day, such as a failed download or invalid XML, is
                        // logged and the loop moves on to the next date.
                        try
                        {
                            // Eshops without an import URL produce no request and no log entry for
                            // any date.
                            if (eshop?.APIUrlImport != null)
                            {
                                // The hash input is the date as yyyy-MM-dd followed directly by
                                // the token. GetSecureHash returns uppercase hex, so the result is
                                // lowered to 40 lowercase hex characters.
                                string secHash = GetSecureHash(dateTime.ToString("yyyy-MM-dd") + eshop?.Token).ToLower();
                                // XElement.Load with a URL string downloads the feed
                                // synchronously; the date and the hash go in the query string.
                                XElement doc = XElement.Load(eshop.APIUrlImport + "?date=" + dateTime.ToString("yyyy-MM-dd") + "&sec_hash=" + secHash);

                                // The user elements are looked up later by the subject's userId;
                                // the query is lazy and runs again on each lookup.
                                IEnumerable<XElement> users = doc.Descendants().Where(x => x.Name.LocalName == "user");

                                log += doc.ToString() + Environment.NewLine + Environment.NewLine;

                                // Elements are matched by local name, so namespaces in the feed do
                                // not matter.
                                foreach (XElement order in doc.Descendants().Where(x => x.Name.LocalName == "order"))
                                {
                                    // A failure in one order is logged and the next order is still
                                    // processed.
                                    try
                                    {
                                        // The order is skipped whenever a storno attribute exists
                                        // at all, whatever its value, even empty or 0.
                                        if (order.Attributes().FirstOrDefault(x => x.Name.LocalName == "storno")?.Value != null)
                                        {
                                            continue;
                                        }

                                        // The code and id attributes are required: if either is
                                        // missing, reading Value throws and the order ends up in
                                        // the catch below.
                                        string cislo = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "code").Value;
                                        string fid = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "id").Value;
                                        string zpusobUhrady = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "zpusob_uhrady")?.Value;
                                        string zaplaceno = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "zaplaceno")?.Value;

                                        // Existing orders are matched by HS_Obj against the eshop
                                        // order code, not by the eshop id.
                                        IQueryable<long> objednavkyDosle = (from x in session.Query<ObjednavkaDosla>() where x.HS_Obj == cislo select x.Cislo);
                                        if (objednavkyDosle.Any())
                                        {
                                            // For an order already imported, only a paid flag of
                                            // exactly 1 leads to a payment update; any other value
                                            // leaves it unchanged.
                                            if (zaplaceno == "1")
                                            {
                                                using (DatovyProstor dp = new DatovyProstor("aktualizace platby z eshopu"))
                                                {
                                                    dp.SuspendAfterSaved = true;

                                                    ObjednavkaDosla objednavkaDosla = dp.Query<ObjednavkaDosla>().FirstOrDefault(x => x.HS_Obj == cislo);
                                                    // Because zaplaceno is 1 here, a GoPay order
                                                    // resolves to the KAR method, which is what
                                                    // AktualizujPotvrzenouPlatbu expects.
                                                    ZpusobUhrady potvrzenaUhrada = ResolveZpusobUhrady(dp, zpusobUhrady, zaplaceno);

                                                    // The data space is saved only when the helper
                                                    // reports a change, so repeat imports of an already
                                                    // paid order write nothing.
                                                    if (AktualizujPotvrzenouPlatbu(objednavkaDosla, potvrzenaUhrada))
                                                    {
                                                        if (!dp.Save(true))
                                                        {
                                                            // The failure is rethrown so that the per-order
                                                            // catch logs it; the new exception with the order
                                                            // code is used when the data space holds none.
                                                            throw dp.Exception ?? new InvalidOperationException("Nepodařilo se aktualizovat platbu objednávky " + cislo);
                                                        }

                                                        log += "Aktualizována platba objednávky " + cislo + Environment.NewLine;
                                                    }
                                                }
                                            }

                                            // Records the number of the first matching order and
                                            // skips creation, so an existing order is never
                                            // imported twice.
                                            ZaznamenejNaimportovanouObjednavku(naimportovane, fid, objednavkyDosle.FirstOrDefault().ToString());
                                            continue;
                                        }

                                        // A new order is built in its own data space, so a failure
                                        // here discards only this order's objects.
                                        using (var dp = new DatovyProstor("import z eshopu"))
                                        {
                                            dp.SuspendAfterSaved = true;

                                            // ulozit is cleared when the order has no subject or
                                            // when the advance invoice cannot be created; the
                                            // order is then not saved.
                                            var ulozit = true;
                                            ObjednavkaDosla objednavka = null;
                                            XElement hlavicka = order;

                                            // Checked again inside the new data space; if the
                                            // order already exists here, nothing is built and the
                                            // later check also skips the save.
                                            if (!dp.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo))
                                            {
                                                Sklad sklad = (eshop.Sklad?.GetDataObject(dp)) as Sklad;
                                                // The series code is the eshop's KodRadyObjednavek,
                                                // trimmed, or ESHOP when that is blank; the series
                                                // is taken from the current accounting year.
                                                var rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.AktualniRok, string.IsNullOrWhiteSpace(eshop.KodRadyObjednavek) ? "ESHOP" : eshop.KodRadyObjednavek.Trim(), dp);

                                                objednavka = Doklad.Poridit<ObjednavkaDosla>(rada);

                                                // The datum and cas attributes are joined with a
                                                // space and parsed in the current culture; a missing
                                                // attribute or an unparsable value throws and fails
                                                // the order.
                                                DateTime datumporizeni = Convert.ToDateTime(hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "datum").Value + " " + hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "cas").Value);
                                                objednavka.DatumPorizeni = datumporizeni;
                                                objednavka.Datum = datumporizeni.Date;
                                                objednavka.HS_Obj = cislo;
                                                objednavka.CiziID = fid;
                                                // Poznamka is filled before the approval call below,
                                                // which receives the order object.
                                                objednavka.Poznamka = hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "ObjPozn")?.Value;
                                                // Orders paid by Essox instalments are never allowed
                                                // automatic approval. A missing zpusobUhrady counts
                                                // as not Essox.
                                                objednavka.Schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, !(zpusobUhrady?.Contains("Essox") ?? false));
                                                // Uses +=, so any description already set on the new
                                                // order is kept and the admin note is appended.
                                                objednavka.Popis += hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "objPoznAdmin")?.Value;

                                                // Only the first subject element is used; an order
                                                // without one is not saved.
                                                XElement subject = order.Descendants().FirstOrDefault(x => x.Name.LocalName == "subject");
                                                string userId = string.Empty;

                                                if (subject != null)
                                                {
                                                    // userId is required on the subject, and a user
                                                    // element with a matching id must exist, otherwise
                                                    // reading its attributes throws.
                                                    userId = subject.Attributes().FirstOrDefault(x => x.Name.LocalName == "userId").Value;
                                                    XElement userElement = users.FirstOrDefault(x => x.Attribute("id").Value == userId);

                                                    string telefon = userElement.Attribute("priv_tel")?.Value;
                                                    // The mobile number is used when priv_tel is missing
                                                    // or empty.
                                                    telefon = string.IsNullOrEmpty(telefon) ? userElement.Attribute("priv_mob")?.Value : telefon;

                                                    // priv_email is required; a user without it fails
                                                    // the order.
                                                    string email = userElement.Attribute("priv_email").Value;

                                                    // The subject element doubles as the delivery source
                                                    // only when it carries a non-empty dod_adresa; in
                                                    // that mode NastavAdresuSubjektuBinargon reads the
                                                    // dod_ attributes.
                                                    XElement provozovna = string.IsNullOrEmpty(subject.Attributes().FirstOrDefault(x => x.Name.LocalName == "dod_adresa")?.Value) ? null : subject;

                                                    string dic = BLYpsilon.GetValue<string>(subject, "dic")?.Trim();

                                                    // The headquarters address is created only when the
                                                    // new order does not already have one.
                                                    objednavka.SubjektSidlo ??= new PostovniAdresa(dp);

                                                    // With the order and eshop passed in, the helper
                                                    // also sets the order's subject, company and contact
                                                    // fields, not just the address.
                                                    await NastavAdresuSubjektuBinargon(subject, objednavka.SubjektSidlo, telefon, email, objednavka, eshop);

                                                    if (provozovna != null)
                                                    {
                                                        objednavka.ProvozovnaAdresa = new PostovniAdresa(dp);
                                                        // Called without a document, so only the delivery
                                                        // address fields are filled.
                                                        await NastavAdresuSubjektuBinargon(provozovna, objednavka.ProvozovnaAdresa, telefon, email);
                                                    }

                                                    foreach (XElement items in order.Descendants().Where(x => x.Name.LocalName == "item"))
                                                    {
                                                        XAttribute idCol = items.Attributes().LastOrDefault(x => x.Name.LocalName == "id");
                                                        // An item without an id attribute gets ID 0 and is
                                                        // skipped below; a non-integer id throws.
                                                        int ID = idCol != null ? (int)idCol : 0;

                                                        string nazev = (items.Attributes().FirstOrDefault(x => x.Name.LocalName == "nazev")?.Value);
                                                        string kod = (items.Attributes().FirstOrDefault(x => x.Name.LocalName == "kod")?.Value);
                                                        // pocet is required: the explicit conversion throws
                                                        // on a missing attribute.
                                                        double pocet = (double)items.Attributes().FirstOrDefault(x => x.Name.LocalName == "pocet");
                                                        decimal cena;

                                                        // cenabez is used only when the order's price list
                                                        // exists and is explicitly without tax; a missing
                                                        // price list or one with tax uses cenas.
                                                        if (objednavka.Cenik?.CenySDani == false)
                                                        {
                                                            cena = (decimal)items.Attributes().FirstOrDefault(x => x.Name.LocalName == "cenabez");
                                                        }
                                                        else
                                                        {
                                                            cena = (decimal)items.Attributes().FirstOrDefault(x => x.Name.LocalName == "cenas");
                                                        }
                                                        // Only items with a positive id become order lines.
                                                        if (ID > 0)
                                                        {
                                                            // Products are matched by catalogue code only.
                                                            Produkt produkt = dp.Query<Produkt>().FirstOrDefault(x => x.Kod == kod);
                                                            // The line is attached to the order as soon as it is
                                                            // created, whether or not a product was found.
                                                            PozadavekNaProdukt pozadavkyNaProdukt = new PozadavekNaProdukt(dp) { Doklad = objednavka };

                                                            if (produkt != null)
                                                            {
                                                                pozadavkyNaProdukt.Produkt = produkt;
                                                                pozadavkyNaProdukt.Sleva = 0f;
                                                                pozadavkyNaProdukt.PevnaSleva = true;

                                                                if (sklad != null)
                                                                {
                                                                    pozadavkyNaProdukt.Sklad = sklad;
                                                                }

                                                                // The ordered and requested quantities are both set
                                                                // to the feed's pocet.
                                                                pozadavkyNaProdukt.Mnozstvi = pozadavkyNaProdukt.Pozadovano = pocet;
                                                                pozadavkyNaProdukt.CenaVynos = cena;

                                                                // The product's own text is kept when the feed gives
                                                                // no name.
                                                                if (nazev != null)
                                                                {
                                                                    pozadavkyNaProdukt.Text1 = nazev;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                pozadavkyNaProdukt.Sleva = 0f;
                                                                pozadavkyNaProdukt.PevnaSleva = true;

                                                                if (sklad != null)
                                                                {
                                                                    pozadavkyNaProdukt.Sklad = sklad;
                                                                }

                                                                pozadavkyNaProdukt.Mnozstvi = pozadavkyNaProdukt.Pozadovano = pocet;
                                                                pozadavkyNaProdukt.CenaVynos = cena;
                                                                // Without a catalogue product the line has no
                                                                // Produkt and its text asks staff to create the
                                                                // item, quoting the eshop code and name.
                                                                pozadavkyNaProdukt.Text1 = "Založte toto zboží do katalogu: " + kod + " " + nazev;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // An order without a subject is dropped; its data
                                                    // space is disposed without saving.
                                                    ulozit = false;
                                                }

                                                if (ulozit)
                                                {
                                                    // Missing or unparsable amounts come back as 0 from
                                                    // DejDouble.
                                                    double cenaPrepravy = DejDouble(hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "dopravacena")?.Value);
                                                    double slevaCastka = DejDouble(hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "slevacastka")?.Value);
                                                    objednavka.ZpusobUhrady = ResolveZpusobUhrady(dp, zpusobUhrady, zaplaceno);
                                                    objednavka.Poznamka = hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "ObjPozn")?.Value;

                                                    string dopravaNazev = hlavicka.Attributes().FirstOrDefault(x => x.Name.LocalName == "dopravanazev")?.Value;

                                                    // The shipping product is found by its eshop item id
                                                    // equal to the shipping name; it is null when
                                                    // nothing matches.
                                                    Produkt doprava = dp.Query<Produkt>().FirstOrDefault(x => x.IDpolozkyEshop == dopravaNazev);


                                                    // A shipping line is added to every saved order,
                                                    // even when no shipping product was found or the
                                                    // price is 0.
                                                    PozadavekNaProdukt rzd = new PozadavekNaProdukt(dp);
                                                    rzd.Doklad = objednavka;
                                                    rzd.Produkt = doprava;
                                                    rzd.Mnozstvi = 1L;
                                                    rzd.CenaVynos = Convert.ToDecimal(cenaPrepravy);

                                                    // With a discount, the COD amount is the order total
                                                    // minus the discount, for example a total of 1000
                                                    // and slevacastka of 150 give 850.
                                                    if (slevaCastka != 0)
                                                    {
                                                        objednavka.Validate();

                                                        objednavka.CastkaDobirky = objednavka.Castka - Convert.ToDecimal(slevaCastka);
                                                        // Logs each discounted order as a separate event for
                                                        // manual checking.
                                                        SupervisorCore.LogEvent("Binargon zachycena objednávka se slevou, ověřit fuknčost", "objednavka binargon cislo: " + objednavka.HS_Obj);
                                                    }

                                                    ZpusobUhrady zpusobUhrady2 = objednavka.ZpusobUhrady;
                                                    // An advance invoice is issued only for payment
                                                    // methods of the Záloha or Kartou type; a null
                                                    // method gives false.
                                                    bool value = zpusobUhrady2?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Záloha || zpusobUhrady2?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou;

                                                    if (value)
                                                    {
                                                        // It also needs the order's template to be
                                                        // SablonaObjednavkaDosla with a non-blank advance
                                                        // series code.
                                                        if (objednavka.Sablona is SablonaObjednavkaDosla sablona2 && !string.IsNullOrWhiteSpace(sablona2.KodRadyZVHodnota))
                                                        {
                                                            string kodRadyZV = sablona2.KodRadyZVHodnota?.Trim();
                                                            string predchozi = "";

                                                            // The invoice year comes from today's date, while
                                                            // the order series above uses UcetniRok.AktualniRok.
                                                            RadaDokladu radaZVodb = RadaDokladu.DejRadu(typeof(ZalohaVystavena), UcetniRok.DejRokProDatum(DateTime.Today,dp), kodRadyZV, dp);
                                                            // A missing invoice series stops the whole order
                                                            // from being saved.
                                                            if (radaZVodb == null)
                                                            {
                                                                ulozit = false;
                                                            }
                                                            else
                                                            {
                                                                ZalohaVystavena zalohovaFakturaOdb = Doklad.Poridit<ZalohaVystavena>(radaZVodb);

                                                                // The invoice takes its lines from this single
                                                                // order; if it cannot be created or loaded, the
                                                                // order is not saved.
                                                                if (zalohovaFakturaOdb == null || !zalohovaFakturaOdb.NactiPohybyZObjednavekDoslych(new ObjednavkaDosla[1] { objednavka }, ref predchozi))
                                                                {
                                                                    ulozit = false;
                                                                }
                                                                else
                                                                {
                                                                    // Card payments keep the card method on the invoice;
                                                                    // advance payments get the first method of the
                                                                    // Převodem type.
                                                                    if (zpusobUhrady2.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                                                                    {
                                                                        zalohovaFakturaOdb.ZpusobUhrady = zpusobUhrady2;
                                                                    }
                                                                    else
                                                                    {
                                                                        zalohovaFakturaOdb.ZpusobUhrady = (from x in dp.Query<ZpusobUhrady>()
                                                                                                           where x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem
                                                                                                           select x).FirstOrDefault();
                                                                    }

                                                                    zalohovaFakturaOdb.Validate();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (ulozit)
                                            {
                                                // A final existence check just before saving; a
                                                // duplicate is logged and nothing is written.
                                                if (dp.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo))
                                                {
                                                    log += " neopdařilo se uložit objednávku " + cislo + " již existuje";
                                                }
                                                else if (dp.Save(true))
                                                {
                                                    log += cislo + "---->" + objednavka?.ThisString + Environment.NewLine;
                                                    // Only a successful save records the new order's
                                                    // number.
                                                    ZaznamenejNaimportovanouObjednavku(naimportovane, fid, objednavka.Cislo.ToString());
                                                }
                                                else
                                                {
                                                    // The log gets the exception text when the data
                                                    // space has one, otherwise a short failure message
                                                    // with the order code.
                                                    log += dp.Exception?.ToStringAdv() ?? " neopdařilo se uložit objednávku " + cislo;

                                                    if (dp.Exception != null)
                                                    {
                                                        SupervisorCore.LogException(dp.Exception);
                                                    }
                                                }
                                            }

                                            objednavka = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Order-level failures go both to the exception log and to
                                        // the run log.
                                        SupervisorCore.LogException(ex);
                                        log += ex.ToStringAdv();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                            SupervisorCore.LogException(ex);
                            log += ex.ToStringAdv();
                        }
                    }
                }

            }

            // The whole run, including every feed and error, is written as one event.
            Torravio.Framework.SupervisorCore.LogEvent("import z eshopu", log);

            Torravio.Framework.SupervisorCore.HideWaitForm();
        }

        

        /// <summary>
        /// Switches an order from the unpaid card method to the paid one. It returns true only when
        /// the order's current code is KARN, the new method's code is KAR, and the state is neither
        /// Zrušeno nor Vybaveno. A null order gives false, because its state becomes Neurčeno and
        /// its code is not KARN. On success the order and its advance invoice with the lowest Oid
        /// both get the paid method, and the caller then saves.
        /// </summary>
        internal static bool AktualizujPotvrzenouPlatbu(ObjednavkaDosla objednavka, ZpusobUhrady potvrzenaUhrada)
        {
            SystemoveStavyObjednavkyEnum stav = objednavka?.Stav?.SystemovyStav ?? SystemoveStavyObjednavkyEnum.Neurčeno;
            if (objednavka?.ZpusobUhrady?.Kod != "KARN" ||
                potvrzenaUhrada?.Kod != "KAR" ||
                stav == SystemoveStavyObjednavkyEnum.Zrušeno ||
                stav == SystemoveStavyObjednavkyEnum.Vybaveno)
            {
                return false;
            }

            objednavka.ZpusobUhrady = potvrzenaUhrada;

            // Only the earliest advance invoice, by Oid, is updated; other invoices keep their
            // method.
            ZalohaVystavena zalohovaFaktura = objednavka.Zalohy.OrderBy(x => x.Oid).FirstOrDefault();
            if (zalohovaFaktura != null)
            {
                zalohovaFaktura.ZpusobUhrady = potvrzenaUhrada;
            }

            return true;
        }

        /// <summary>
        /// Maps the eshop's payment method text to a local ZpusobUhrady by code. All six methods
        /// are queried on every call, and any one of them is null if no record with its code
        /// exists. Unknown text, or a null string, falls to the default case and gives null.
        /// </summary>
        private static ZpusobUhrady ResolveZpusobUhrady(DatovyProstor session, string zpusobUhrady, string zaplaceno)
        {
            ZpusobUhrady dobirkou = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "DOB");
            ZpusobUhrady kartou = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KAR");
            ZpusobUhrady kartouNezaplaceno = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KARN");
            ZpusobUhrady zaloha = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "ZAL");
            ZpusobUhrady uhradaNaProdejne = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "HOT");
            ZpusobUhrady splatky = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "SPLATKY");

            switch (zpusobUhrady)
            {
                case "Bankovní převod":
                    return zaloha;

                case "Na splátky Essox":
                    return splatky;

                case "GoPay - platební brána":
                    // GoPay resolves to KAR only when zaplaceno is exactly 1, otherwise to KARN,
                    // so a later run with the paid flag can upgrade the order.
                    return zaplaceno == "1" ? kartou : kartouNezaplaceno;

                case "Platba dobírkou":
                case "Dobírkou":
                    return dobirkou;

                // Both wordings for cash payment map to the same HOT method.
                case "Hotově nebo platební kartou na prodejně":
                    return uhradaNaProdejne;

                case "Hotově při převzetí zboží":
                    return uhradaNaProdejne;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Parses with en-US rules: NumberStyles.Number allows a thousands comma and a decimal
        /// point, so 1,234.50 gives 1234.5. A null or unparsable string leaves the out value at 0.
        /// </summary>
        private static double DejDouble(string sNumber)
        {
            double.TryParse(sNumber, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out double vysledek);

            return vysledek;
        }

        /// <summary>
        /// Fills an address from a subject element in one of two modes. With a document, it reads
        /// the billing attributes, picks or creates the order's subject, and sets the names,
        /// contact data, IČO and DIČ. Without one, it fills only the addressee and the dod_
        /// delivery fields. In both modes a country code sets the country, and a null element or
        /// address makes it do nothing.
        /// </summary>
        public static async Task NastavAdresuSubjektuBinargon(XElement o, PostovniAdresa p, string telefon, string email, Doklad d = null, Eshop eshop = null)

        {
            if (o == null || p == null)
            {
                return;
            }

            //          Jméno a příjmení zákazníka                            Název firmy, IČO, kód státu DIČ, adresa, město, PSČ

            string prijmeni = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "user_prijmeni")?.Value?.Trim();
            string jmeno = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "user_jmeno")?.Value?.Trim();
            // First and last name joined with a space.
            string name = jmeno + " " + prijmeni;

            string company = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "company")?.Value?.Trim();
            string ico = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "ic")?.Value?.Trim();
            string dic = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "dic")?.Value?.Trim();
            string street = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "adresa")?.Value?.Trim();
            string city = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "mesto")?.Value?.Trim();
            string zip = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "psc")?.Value?.Trim();
            // The code is lowered here and compared with lowered Zeme codes below, so the match
            // ignores case.
            string countrycode = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "dod_stat_code")?.Value?.ToLower().Trim();


            if (d != null)
            {
                // A company branch is taken when either IČO or DIČ is present.
                if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
                {
                    // Spaces are removed from the IČO before it is used to look up the company.
                    ico = ico?.Replace(" ", "");
                    var firma = d.Session.Query<Firma>().Where(x => x.Ico.Trim() == ico).FirstOrDefault();
                    if (firma == null)
                    {
                        firma = new Firma(d.Session) { Ico = ico };
                        // A new company is filled by ZkusNacistZAresuPodleIca, which is awaited
                        // before its default link is read.
                        await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false);

                        VazbaOsoby vo = firma.VychoziVazba;
                        if (vo == null)
                        {
                            // When the company has no default link, a link of the company to
                            // itself is created and made the default.
                            vo = new VazbaOsoby(firma.Session) { Nadsubjekt = firma, Podsubjekt = firma };
                            firma.VychoziVazba = vo;
                        }

                        if (vo != null)
                        {
                            // An existing email is kept and only a blank one is filled, while the
                            // phone is always overwritten.
                            vo.CreateIfNull("Email");
                            if (string.IsNullOrWhiteSpace(vo.Email.Email))
                            {
                                vo.Email.Email = email;
                            }

                            vo.CreateIfNull("Telefon1");
                            vo.Telefon1.Cislo = telefon;
                        }
                    }

                    if (firma != null)
                    {
                        d.Subjekt = firma;
                    }

                    // For a company order the addressee and legal name are the company, and the
                    // person's name goes to the branch name.
                    p.Adresat1 = company;
                    d.PravniSubjektJmeno = company;
                    d.ProvozovnaJmeno = name;
                }
                else
                {
                    // Private orders use the eshop's subject for orders without IČO, loaded into
                    // the document's session; it is null if the eshop has none.
                    d.Subjekt = eshop?.SubjektObjednavekBezIca?.GetDataObject(d.Session) as Subjekt;

                    d.PravniSubjektJmeno = name;
                    p.Adresat1 = name;
                }

                // Contact data, IČO and DIČ are set in both branches; in the company branch the
                // IČO is the one stripped of spaces.
                d.ProvozovnaKontaktniTelefon = telefon;
                d.ProvozovnaKontaktniEmail = email;

                d.Ico = ico;
                d.DIC = dic;

                p.Ulice = street;
                p.Obec = city;
                p.PSC = zip;
            }
            else
            {
                // In delivery mode the person's name is the first addressee line and the company
                // the second.
                if (name == "")
                {
                    p.Adresat1 = company;
                }
                else
                {
                    p.Adresat1 = name;
                    p.Adresat2 = company;
                }

                // Delivery mode replaces the billing street, city and ZIP read above with the dod_
                // attributes.
                street = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "dod_adresa")?.Value?.Trim();
                city = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "dod_mesto")?.Value?.Trim();
                zip = o.Attributes().FirstOrDefault(x => x.Name.LocalName == "dod_psc")?.Value?.Trim();

                p.Ulice = street;
                p.Obec = city;
                p.PSC = zip;
            }

            if (!string.IsNullOrEmpty(countrycode))
            {
                // The country is looked up in the address's session; with no match Zeme becomes
                // null.
                p.Zeme = p.Session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == countrycode);
            }
        }

        /// <summary>
        /// Returns the SHA1 of the UTF-8 bytes as 40 uppercase hex characters, with BitConverter's
        /// dashes removed.
        /// </summary>
        private static string GetSecureHash(string source)
        {
            using (SHA1 sha = SHA1.Create())
            {
                var data = Encoding.UTF8.GetBytes(source);
                return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty);
            }
        }

    }
}
