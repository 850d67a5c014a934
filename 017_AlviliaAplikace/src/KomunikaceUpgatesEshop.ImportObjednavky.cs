/*
 * Imports orders read from the Upgates e-shop API into ObjednavkaDosla documents and fills in
 * their customer, addresses, delivery, payment, lines and approval. ImportObjednavkaUpgates is the
 * entry point. It opens one data session and creates the document on first import; for a document
 * that already exists, it only refreshes the payment method. It then saves and logs the result.
 * NastavAdresuSubjektuUpgates, NormalizeDic, NastavDorucovaciAdresuSubjektuUpgates and
 * NactiProdukty are called from it and work on objects tied to that same session.
 * ResolveZpusobUhrady and ResolveRada are standalone mappings from API strings to a payment method
 * and a series code.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Model;
using Alvilia.Aplikace.Properties;
using Alvilia.Komunikace.Core;
using MimeKit;
using Newtonsoft.Json;
using Octokit;
using System;
using System.CodeDom;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI.Orders;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceUpgatesEshop
    {
        /// <summary>
        /// Returns true when the order was stored or nothing needed storing, and false when it was
        /// skipped or failed. jeBlokovan is copied to the document on every import. jeVybavena,
        /// jeStornovana and importpocstavu only matter when the document is created here. The order
        /// is matched to an earlier import by its order number, so importing the same number again
        /// never creates a second document.
        /// </summary>
        private static async Task<bool> ImportObjednavkaUpgates(Order order, bool jeBlokovan = false, bool jeStornovana = false, bool jeVybavena = false, bool importpocstavu = false)
        {
            // Collects a running text log that is written as one event at the end, unless the
            // session had nothing to commit.
            string log = "Začátek importu v " + DateTime.Now.ToString() + System.Environment.NewLine + System.Environment.NewLine;
            // Stays true unless a step fails; it gates the save and is also the return value.
            bool ulozit = true;
            // The shop's order number is the key stored in HS_Obj and CiziID and used to find an
            // earlier import.
            string ciziId = order.OrderNumber;
            var status = order.StatusId;
            bool nezapisujlog = false;

            using (var session = new DatovyProstor<ObjednavkaDosla>((string)null, true))
            {
                // Reference data is loaded once for the whole import: accounting years for
                // choosing the series by date, currencies keyed by code, and all e-shop series
                // settings.
                var ucetniRoky = (from x in session.Query<UcetniRok>() select x).ToArray();
                // Only currencies with a code are kept; ToDictionary throws on a duplicate code,
                // and this runs before the try block.
                var meny = (from x in session.Query<Mena>()
                            where x.Kod != null
                            select x).ToArray().ToDictionary(x => x.Kod);
                var eshopRady = (from x in session.Query<EshopMenaRada>()
                                 select x).ToArray();

                try
                {
                    // An order without a status is not imported; the finally block below still
                    // runs on this return.
                    if (!status.HasValue)
                    {
                        return false;
                    }

                    // Mute is paired with Talk in the finally block, so Talk runs on every exit
                    // from the try.
                    Torravio.Framework.SupervisorCore.Mute();
                    // Takes the first Upgates shop marked for import; its warehouse, series and
                    // delivery mappings drive the rest of the method.
                    var eshop = (from x in session.Query<Eshop>()
                                 where x.Typ == EshopyEnum.Upgates && x.Importovat
                                 select x).FirstOrDefault();
                    // An earlier import of the same order number is found through HS_Obj; when one
                    // exists, no new document is created.
                    ObjednavkaDosla objednavka = (from x in session.Query<ObjednavkaDosla>()
                                                  where x.HS_Obj == ciziId
                                                  select x).FirstOrDefault();

                    var objednavkaRequest = order;

                    Sklad sklad = eshop.Sklad?.GetDataObject(session) as Sklad;

                    if (objednavka == null)
                    {

                        // The series name is chosen from the shop's series settings by the order
                        // currency and internal note; without a match the order is reported as a
                        // bug and skipped with false.
                        string rada2 = Eshop.DejRaduObjednavky(eshop, eshopRady, order.CurrencyId, order.InternalNote)?.Rada?.Rada;
                        if (rada2 == null)
                        {
                            Torravio.Framework.SupervisorCore.LogEvent("Import objednávky číslo " + ciziId + " z API Upgates", "Nebyla nalezena řada pro: " + order.CurrencyId + " nebo pro: " + order.InternalNote, LogSeverityEnum.Bug);
                            return false;
                        }

                        // The creation time is parsed from ISO 8601, and its date picks the
                        // accounting year whose DatumOd to DatumDo range contains it; if no year
                        // matches, null is passed on to DejRadu.
                        DateTime datum = UpgatesEshopAPI.Iso8601ToDateTime(objednavkaRequest.CreationTime).Date;
                        var ucetniRok = ucetniRoky.FirstOrDefault(x => x.DatumOd <= datum && datum <= x.DatumDo);

                        var rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), ucetniRok, rada2, session);
                        // Creates the document in the resolved series; the following assignments
                        // fill the header from the API order, with Datum and DatumDo both set to
                        // the creation date without its time.
                        objednavka = Doklad.Poridit<ObjednavkaDosla>(rada, 0L);
                        objednavka.DatumPorizeni = UpgatesEshopAPI.Iso8601ToDateTime(objednavkaRequest.CreationTime);
                        objednavka.CiziCislo = order.ExternalOrderNumber;
                        objednavka.Datum = objednavka.DatumPorizeni.Date;
                        objednavka.DatumDo = objednavka.Datum;
                        objednavka.HS_Obj = ciziId;
                        objednavka.CiziID = ciziId;
                        objednavka.EshopUrl = order.AdminUrl.ToString();
                        objednavka.JsouCenySDPH = order.PricesWithVatYn;
                        // An unknown currency code leaves Mena at whatever Poridit set.
                        if (meny.TryGetValue(order.CurrencyId, out var mena))
                        {
                            objednavka.Mena = mena;
                        }
                    }

                    // The blocked flag is applied to both new and already imported documents.
                    objednavka.JeBlokovan = jeBlokovan;
                    // Starts as true and collects the approval decision from the note check, the
                    // VAT check and the margin check before it is resolved per shop.
                    bool schvaleno = true;
                    // The full import runs only for a document created above; an existing one can
                    // only have its payment refreshed in the else-if branch.
                    if (objednavka.IsNew)
                    {
                        // Finds this shop's setting for the document's series to read whether
                        // margin checking is on and its minimum percentage.
                        var radaEshop = eshopRady.FirstOrDefault(x => x.Eshop.Oid == eshop.Oid && x.Rada.Rada == objednavka.Rada.Rada);
                        var marze = radaEshop?.KontrolaMarze ?? false;

                        // The legal name is the customer's company, or the first and last invoice
                        // names joined by a space when the company is blank.
                        objednavka.PravniSubjektJmeno = string.IsNullOrWhiteSpace(order.Customer.Company) ? order.Customer.FirstnameInvoice + " " + order.Customer.SurnameInvoice : order.Customer.Company;
                        objednavka.Poznamka = order.Customer.CustomerNote;
                        // The customer note is stored before this check, which receives the whole
                        // document.
                        schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, schvaleno);


                        objednavka.Popis = order.InternalNote;
                        // Fills the subject and invoice address from the customer data; it awaits
                        // company lookups, so it completes before the VAT data below is read from
                        // the subject.
                        await KomunikaceUpgatesEshop.NastavAdresuSubjektuUpgates(order.Customer, objednavka.SubjektSidlo, objednavka, eshop);

                        // A separate postal address marks the delivery address as different and is
                        // copied into ProvozovnaAdresa.
                        if (order.Customer.PostalYn)
                        {
                            objednavka.DodaciAdresaShodna = false;
                            KomunikaceUpgatesEshop.NastavDorucovaciAdresuSubjektuUpgates(order.Customer, objednavka.ProvozovnaAdresa, objednavka);
                        }
                        // VAT verification data is read from the subject just assigned; if it
                        // still needs checking, approval is withheld here and again after the
                        // shop's resolution below.
                        BLOvereniDPHImportu.NactiOvereniDPHZFirmyProImport(objednavka);
                        if (BLOvereniDPHImportu.VyzadujeKontroluDPHPoImportu(objednavka))
                        {
                            schvaleno = false;
                        }

                        var shipment = order.Shipment;
                        if (order.Shipment != null)
                        {
                            // The delivery method is looked up first by its code in lower case,
                            // with a fixed default code when the code is blank. Failing that, it
                            // is taken from the shop's mapping whose Kod matches the shipment
                            // name, ignoring case.
                            var kod = shipment.Code?.ToLower();
                            if (string.IsNullOrWhiteSpace(kod))
                            {
                                kod = "PREPRAVA";
                            }
                            var s = kod == null ? null : (from x in session.Query<ZpusobDodani>()
                                                          where x.Kod.ToLower() == kod
                                                          select x).FirstOrDefault();
                            if (s == null)
                            {
                                s = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == shipment.Name?.ToLower() && x.ZpusobDodani != null)?.ZpusobDodani;
                            }
                            objednavka.ZpusobDodani = s;

                            var eshopid = order.Shipment?.Code?.ToString();
                            // A missing delivery method does not stop the import; it is only added
                            // to the log and reported as a bug event.
                            if (objednavka.ZpusobDodani == null)
                            {
                                log += "Nenalezen zpusob dodání pro eshop kód '" + eshopid + "'";
                                Torravio.Framework.SupervisorCore.LogEvent(
                                    "eshop - nenalezena doprava",
                                    $"Nenalezen zpusob dodání pro eshop kod '{eshopid}' a nazev '{order.Shipment.Name}'",
                                    LogSeverityEnum.Bug);
                            }

                            // The shipment's affiliate id is stored as the external branch id of
                            // the delivery address.
                            if (order.Shipment.AffiliateId != null)
                            {
                                objednavka.ProvozovnaAdresa.ExterniIdProvozovny = order.Shipment?.AffiliateId?.ToString();
                            }

                            // For personal pickup with a known branch id, the pickup point is
                            // resolved from that id.
                            if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Osobní_odběr
                                && !string.IsNullOrWhiteSpace(objednavka.ProvozovnaAdresa.ExterniIdProvozovny))
                            {
                                objednavka.ResolveVydejniMisto();
                            }


                        }

                        // Approval is cleared while lines are loaded; the combined decision is
                        // written only after the margin check.
                        objednavka.Schvaleno = false;

                        // The margin threshold is 0 unless the series setting enables the check;
                        // NactiProdukty only compares when the threshold is above 0.
                        double? procentaMarze = 0;
                        if (marze)
                        {
                            procentaMarze = radaEshop.ProcentoMarze;
                        }

                        // Lines are loaded by one of two routines depending on JeZalbeno. Both
                        // report through nizkamarze, where false means a line fell below the
                        // margin threshold, which blocks approval.
                        var nizkamarze = true;
                        if (SupervisorKlasikCore.JeZalbeno)
                        {
                            NactiProduktyBkshop(order, objednavka, sklad, marze, procentaMarze, out nizkamarze);
                            if (!nizkamarze)
                            {
                                schvaleno = nizkamarze;
                            }
                        }
                        else
                        {
                            NactiProdukty(order, objednavka, sklad, marze, procentaMarze, out nizkamarze);
                            if (!nizkamarze)
                            {
                                schvaleno = nizkamarze;
                            }
                        }

                        // The collected decision then passes through the JeZalbeno-specific
                        // resolution or the shop's series rules. An unresolved VAT check forces
                        // false whatever their result.
                        objednavka.Schvaleno = schvaleno;

                        if (SupervisorKlasikCore.JeZalbeno)
                        {
                            objednavka.ResolveSchvalenoZalbeno(schvaleno);
                        }
                        else
                        {
                            objednavka.Schvaleno = Eshop.ResolveSchvaleno(eshop, eshopRady, schvaleno, objednavka.Rada);
                        }

                        if (BLOvereniDPHImportu.VyzadujeKontroluDPHPoImportu(objednavka))
                        {
                            objednavka.Schvaleno = false;
                        }

                        if (ulozit)
                        {
                            if (order.Shipment != null)
                            {
                                if (SupervisorKlasikCore.JeZalbeno)
                                {
                                    DoplDopravneBkshop(eshop, shipment, objednavka);
                                }
                                else
                                {
                                    DoplDopravne(eshop, shipment, objednavka);
                                }
                            }
                            if (order.Payment != null)
                            {
                                var eshopid = order.Payment?.Code?.ToString();
                                // The payment method is chosen from the shop's mappings by payment
                                // code and name, together with the payment price and whether the
                                // order has a paid date.
                                objednavka.UrciZpusobUhradyProEshop(eshop, eshopid, order.Payment.Name, order.Payment.Price == null ? null : (decimal?)order.Payment.Price, order.PaidDate != null);
                                // As with delivery, a missing payment method is logged but does
                                // not stop the import.
                                if (objednavka.ZpusobUhrady == null)
                                {
                                    log += "Nenalezen zpusob úhrady pro eshop kód '" + eshopid + "'" + System.Environment.NewLine;
                                    Torravio.Framework.SupervisorCore.LogEvent(
                                    "eshop - nenalezena platba",
                                    $"Nenalezen zpusob úhrady pro eshop kod '{eshopid}' a nazev '{order.Payment.Name}'",
                                    LogSeverityEnum.Bug);
                                }
                            }

                            string chyba = null;
                            // A finished order is closed directly; otherwise the voucher discount,
                            // the cancellation or the advance is handled. Any error text returned
                            // through chyba cancels the save.
                            if (jeVybavena)
                            {
                                objednavka.Uzavrit(ref chyba);
                            }
                            else
                            {
                                // Only percentage vouchers with an amount are copied as the
                                // document discount; other voucher types are ignored.
                                if (order.DiscountVoucher?.Type == "percent" && order.DiscountVoucher.Amount.HasValue)
                                {
                                    objednavka.Sleva = Convert.ToSingle(order.DiscountVoucher.Amount.Value);
                                }

                                // For a cancelled order with importpocstavu unset, an advance is
                                // still created when the payment method is marked as cash or card
                                // and is of the card type. Stornovat then gets true when the order
                                // has no paid date.
                                if (jeStornovana)
                                {
                                    if (!importpocstavu)
                                    {
                                        if (objednavka.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)
                                        {
                                            if (objednavka.ZpusobUhrady?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                                            {
                                                objednavka.PridejZalohuPodlePotreby();
                                            }
                                        }
                                    }


                                    objednavka.Stornovat(ref chyba, order.PaidDate == null);
                                }
                                else
                                {
                                    // An open, non-cancelled order gets an advance as needed.
                                    objednavka.PridejZalohuPodlePotreby();
                                }
                            }

                            // A non-empty error keeps the changes unsaved and makes the method
                            // return false.
                            if (!string.IsNullOrEmpty(chyba))
                            {
                                log += "Nepodařil se import objednávky " + ciziId + ": " + chyba + System.Environment.NewLine;
                                ulozit = false;
                            }




                        }
                    }
                    else if (objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu || (objednavka.ZpusobUhrady?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou && objednavka.ZpusobUhrady?.JeUhradaHotoveKartou == false))
                    {
                        //aktualizace způsobu úhrady pouze u objednávek co jsou na čekání na stav nebo u objednávky která je nezaplacená
                        var eshopid = order.Payment?.Code?.ToString();
                        // order.Payment must be present on this path, because its Name is read
                        // without a null check.
                        objednavka.UrciZpusobUhradyProEshop(eshop, eshopid, order.Payment.Name, order.Payment.Price == null ? null : (decimal?)order.Payment.Price, order.PaidDate != null);
                        if (objednavka.ZpusobUhrady == null)
                        {
                            log += "Nenalezen zpusob úhrady pro eshop kód '" + eshopid + "'" + System.Environment.NewLine;
                            Torravio.Framework.SupervisorCore.LogEvent(
                                    "eshop - nenalezena platba",
                                    $"Nenalezen zpusob úhrady pro eshop kod '{eshopid}' a nazev '{order.Payment.Name}'",
                                    LogSeverityEnum.Bug);
                        }

                        // Only the earliest advance of the order, the one with the lowest Oid, is
                        // updated to the new payment method; later ones are left as they are.
                        var zaloha  = (from x in session.Query<ZalohaVystavena>()
                                       where x.Objednavka.Oid == objednavka.Oid
                                       orderby x.Oid
                                       select x).FirstOrDefault();
                        if (zaloha != null) 
                        {
                            zaloha.ZpusobUhrady = objednavka.ZpusobUhrady;
                        }
                    }

                    // When nothing changed, neither a save nor the final log event happens, so an
                    // unchanged re-import leaves no trace.
                    nezapisujlog = session.NumberOfObjectsToCommit == 0;
                    if (ulozit && session.NumberOfObjectsToCommit > 0)
                    {
                        // On a failed save, the session exception text or a fallback message goes
                        // to the log, and the method returns false.
                        if (session.Save(true))
                        {
                            log += ciziId + "---->" + objednavka?.ThisString + System.Environment.NewLine;
                        }
                        else
                        {
                            log += session.Exception?.ToStringAdv() ?? " neopdařilo se uložit objednávku " + ciziId;
                            if (session.Exception != null)
                            {
                                Torravio.Framework.SupervisorCore.LogException(session.Exception, LogSeverityEnum.Low);
                            }
                            ulozit = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the import is logged at low severity, appended to the text
                    // log and turns the result to false.
                    Torravio.Framework.SupervisorCore.LogException(ex, LogSeverityEnum.Low);
                    log = log + "Nepodařil se import objednávky " + ciziId + ex.ToStringAdv();
                    ulozit = false;
                }
                finally
                {
                    Torravio.Framework.SupervisorCore.Talk();
                }
                // The log event is also written after errors, and is skipped only when there was
                // nothing to commit.
                if (!nezapisujlog)
                {
                    Torravio.Framework.SupervisorCore.LogEvent("import objednávky číslo " + ciziId + " z API Upgates", log, LogSeverityEnum.Bug);
                }
                return ulozit;
            }
        }//

        /// <summary>
        /// Maps a payment type string to a ZpusobUhrady record by fixed codes. All seven codes are
        /// queried up front, one query each, though only one is returned. An unknown string returns
        /// null, as does a code that is missing from the database.
        /// </summary>
        private static ZpusobUhrady ResolveZpusobUhrady(DatovyProstor session, string zpusobUhrady, bool zaplaceno)
        {
            var dobirka = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "DOB");
            var prevod = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "PRE");
            var kartou = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KAR");
            var kartounezaplaceno = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KARN");
            var zaloha = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "ZAL");
            var hotove = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "HOT");
            var splatky = session.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "SPLATKY");

            switch (zpusobUhrady)
            {
                case "custom":
                case "command":
                    return prevod;
                case "twisto":
                case "cetelem":
                case "cofidis":
                case "homecredit":
                case "essox":
                    return splatky;
                case "paypal":
                case "comgate":
                case "gopay":
                case "payu":
                case "tatrapay":
                case "gpwebpay":
                case "tatracardpay":
                case "moneybookers":
                case "pay":
                    // Online payment types give the paid card method when zaplaceno is true and
                    // the unpaid one otherwise; for example "pay" with zaplaceno false returns the
                    // record with code KARN.
                    return zaplaceno ? kartou : kartounezaplaceno;
                case "cardOnCashRegister":
                    return kartou;
                case "cashOnDelivery":
                    return dobirka;
                case "cash":
                case "cashOnCashRegister":
                    return hotove;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks a series code from the order currency and the customer's email or company. A PLN
        /// order whose email lacks the tested substring gives L2, and an unknown currency gives an
        /// empty string. Only CZK leaves the switch by break, so the company check and the L1
        /// default apply to CZK alone: a CZK order from the named company gives L7, otherwise L1.
        /// </summary>
        static string ResolveRada(Eshop eshop, Order order)
        {
            string email = order.Customer?.Email;
            string company = order.Customer?.Company;

            switch (order.CurrencyId)
            {
                case "CZK":
                    if (email != null && order.Customer.Email.Contains("allegromail"))
                    {
                        return "L6";
                    }
                    break;
                case "PLN":
                    if (email != null && order.Customer.Email.Contains("allegromail.pl"))
                    {
                        return "L5";
                    }
                    return "L2";
                case "EUR":
                    if (email != null && order.Customer.Email.Contains("marketplace.amazon.de"))
                    {
                        return "L8";
                    }
                    // The more specific EUR substring is tested first, so an address matching it
                    // returns L8 before the L9 check runs.
                    if (email != null && order.Customer.Email.Contains("allegromail"))
                    {
                        return "L9";
                    }
                    return "L3";
                default:
                    return string.Empty;
            }

            if (company != null && order.Customer.Company.Contains("Alza.cz a.s."))
            {
                return "L7";
            }

            return "L1";
        }

        /// <summary>
        /// Pokud nemá subjekt nastavenejo ICo je osoba
        /// </summary>
        public static async Task NastavAdresuSubjektuUpgates(Customer customer, PostovniAdresa p, Doklad d = null, Eshop eshop = null)
        {
            // Returns without changes when the customer or the address is missing. When both are
            // present, d must also be set, since both branches write to it and the company branch
            // uses its session.
            if (customer == null || p== null)
            {
                return;
            }
            
                var cust = customer;
                string name = cust.FirstnameInvoice + " " + cust.SurnameInvoice;
                string company = cust.Company;
                string ico = cust.Ico;
                string dic = cust.Dic;
                string street = cust.StreetInvoice;
                string city = cust.CityInvoice;
                string zip = cust.ZipInvoice;
                string phone = cust.Phone;
                string email = cust.Email;
                // The invoice country code is lowered here, both for the country lookup and as the
                // prefix source in NormalizeDic.
                string countrycode = cust.CountryIdInvoice?.ToLower();

                // A company identifier (ICO or DIC) selects the company path; otherwise the order
                // is treated as coming from a person, and the shop's default subject is used.
                if (!String.IsNullOrWhiteSpace(ico) || !String.IsNullOrWhiteSpace(dic))
                {
                    // oprava mezer v ic a ukládaní dic s velkými písmeny udělítko u polí pouze mezery a velká písmena
                    ico = ico?.Replace(" ", "").ToUpper();
                    dic = dic?.Replace(" ", "").ToUpper();
                    // A DIC without a country prefix gets the invoice country code prepended, e.g.
                    // "12345678" with country "cz" becomes "CZ12345678".
                    dic = NormalizeDic(dic, countrycode);

                    // The lookup tries ICO first when present, otherwise DIC. If that fails, it
                    // tries DIC when present, otherwise ICO. With both set, a company is found by
                    // either identifier; with only one set, the same query runs twice.
                    Firma firma;
                    // existuje subjekt dle ICO a DIC
                    firma = String.IsNullOrEmpty(ico) ? (from x in ((PersistentBase)d).Session.Query<Firma>() where x.Dic.Trim() == dic select x).FirstOrDefault()
                        : (from x in ((PersistentBase)d).Session.Query<Firma>() where x.Ico.Trim() == ico select x).FirstOrDefault(); 

                    if (firma == null)
                    {
                        firma = String.IsNullOrEmpty(dic) ? (from x in ((PersistentBase)d).Session.Query<Firma>() where x.Ico.Trim() == ico select x).FirstOrDefault()
                            : (from x in ((PersistentBase)d).Session.Query<Firma>() where x.Dic.Trim() == dic select x).FirstOrDefault();
                    }

                    // An existing company is re-verified as a VAT payer only when a DIC was given;
                    // its name and contacts are not updated.
                    if (firma != null && !string.IsNullOrWhiteSpace(dic))
                    {
                        await BLAdresarCore.ZkusOveritPlatceDPHAsync(firma, false);
                    }
                    // A company that is not found is created from the order identifiers and
                    // company name. It is then completed by an ICO lookup and a VAT payer check
                    // when the respective identifiers exist.
                    if (firma == null)
                    {
                        firma = new Firma(((PersistentBase)d).Session)
                        {
                            Ico = ico,
                            Dic = dic,
                            Nazev = company,
                        };

                    if (!string.IsNullOrWhiteSpace(ico))
                        {
                            await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false);
                        }

                        if (!string.IsNullOrWhiteSpace(dic))
                        {
                            await BLAdresarCore.ZkusOveritPlatceDPHAsync(firma, false);
                        }


                        // The new company gets a default link with itself as both parent and
                        // child, which holds the contacts: an email is filled only if the link has
                        // none, while the phone is always set.
                        var vazba = firma.VychoziVazba;
                        if (vazba == null)
                        {
                            vazba = new VazbaOsoby(firma.Session)
                            {
                                Nadsubjekt = firma,
                                Podsubjekt = firma
                            };
                            firma.VychoziVazba = vazba;
                        }
                        if (vazba != null)
                        {
                            vazba.CreateIfNull(nameof(vazba.Email));
                            if (string.IsNullOrWhiteSpace(vazba.Email.Email))
                            {
                                vazba.Email.Email = email;
                            }
                            vazba.CreateIfNull(nameof(vazba.Telefon1));
                            vazba.Telefon1.Cislo = phone;
                        }


                    }

                    if (firma != null)
                    {
                        d.Subjekt = firma;
                    }

                    // On the company path, the company name heads the address and the legal name,
                    // and the person's name goes to the second legal name and the branch contact
                    // name.
                    p.Adresat1 = company;
                    d.PravniSubjektJmeno = company;
                    d.PravniSubjektJmeno2 = name;
                    d.ProvozovnaJmeno = name;
                }
                else
                {
                    // neexistuje subjekt a
                    // ICO je prázdné pak se musí jednat o osobu resp. FO, kterou si zadá do 
                    d.Subjekt = eshop?.SubjektObjednavekBezIca?.GetDataObject(((PersistentBase)d).Session) as Subjekt;
                    // On the person path, the legal name is the person's name. The address is
                    // headed by the company only when the customer marks a company and gives its
                    // name.
                    d.PravniSubjektJmeno = name;
                    if (cust.CompanyYn && !String.IsNullOrWhiteSpace(company))
                    {
                        p.Adresat1 = company;
                    }
                    else
                    {
                        p.Adresat1 = name;
                    }
                }
                // Contacts, cleaned identifiers and the street, city and ZIP are written on both
                // paths; a blank ICO or DIC is stored as given.
                d.ProvozovnaKontaktniTelefon = phone;
                d.ProvozovnaKontaktniEmail = email;
                d.Ico = ico;
                d.DIC = dic;
                p.Ulice = street;
                p.Obec = city;
                p.PSC = zip;

                if (!String.IsNullOrEmpty(countrycode))
                {
                    // The country is matched by its code in lower case; no match sets Zeme to
                    // null.
                    p.Zeme = (from x in p.Session.Query<Zeme>() where x.Kod.ToLower() == countrycode select x).FirstOrDefault();
                };
            
        }

        /// <summary>
        /// subjekt nezadal dic ve tvaru CZ dic -> CZ + IC + DIC
        /// </summary>
        public static string NormalizeDic(string dic, string countryCode)
        {
            // A blank DIC or country code returns the DIC unchanged. A DIC whose first character
            // is a letter is never altered, even if those letters differ from the country code.
            if (string.IsNullOrWhiteSpace(dic) || string.IsNullOrWhiteSpace(countryCode))
                return dic;

            if (!char.IsLetter(dic[0]))
            {
                dic = countryCode.ToUpper() + dic;
            }

            return dic;
        }

        /// <summary>
        /// Fills the delivery address from the postal part of the customer data; unlike the invoice
        /// address, it sets neither the subject nor any company records.
        /// </summary>
        public static void NastavDorucovaciAdresuSubjektuUpgates(Customer customer, PostovniAdresa p, Doklad d = null)
        {
                var cust = customer;
                string name = cust.FirstnamePostal + " " + cust.SurnamePostal;
                string company = cust.CompanyPostal;
                string company2 = cust.Company;
                string street = cust.StreetPostal;
                string city = cust.CityPostal;
                string zip = cust.ZipPostal;
                string countrycode = cust.CountryIdPostal?.ToLower();

                // With a postal company, the address reads person then postal company; otherwise
                // the person is followed by the invoice company, which may be blank.
                if (!String.IsNullOrEmpty(company))
                {
                    p.Adresat1 = name;
                    p.Adresat2 = company;
                }
                else if (String.IsNullOrEmpty(name))
                {
                    p.Adresat1 = company2;
                }
                else
                {
                    p.Adresat1 = name;
                    p.Adresat2 = company2;
                }

                p.Ulice = street;
                p.Obec = city;
                p.PSC = zip;

                if (!String.IsNullOrEmpty(countrycode))
                {
                    // The country is looked up as for the invoice address: by lower-case code,
                    // with null when nothing matches.
                    p.Zeme = (from x in p.Session.Query<Zeme>() where x.Kod.ToLower() == countrycode select x).FirstOrDefault();
                };
            
        }

        /// <summary>
        /// Adds one product request line per API product to the document, all in the document's
        /// session. nizkamarze starts true and is set to false by any line below the margin
        /// threshold, which the caller reads as not approvable.
        /// </summary>
        static void NactiProdukty(Order order, ObjednavkaDosla objednavka, Sklad sklad, bool kontrolaMarze, double? procentaMarze, out bool nizkamarze)
        {
          nizkamarze = true;
          var session = objednavka?.DatovyProstor?.Session;
          foreach (var product in order.Products)
          {
            var poz = new PozadavekNaProdukt(session)
            {
              Doklad = objednavka
            };

            string kod = product.Code;
            string nazev = product.Title;
            // The quantity must be present, since .Value throws on a missing one; a missing unit
            // price becomes 0.
            double pocet = product.Quantity.Value;
            decimal cena = ((decimal)(product.PricePerUnit ?? 0));

            Produkt produkt;
            // The product is matched by exact code; an unknown code still creates the line,
            // carrying only the title, quantity and price.
            produkt = (from x in session.Query<Produkt>() where x.Kod == kod select x).FirstOrDefault();

            if (produkt != null)
            {
              poz.Produkt = produkt;
            }

            if (sklad != null)
            {
              poz.Sklad = sklad;
            }

            // The requested and current quantity are set to the same value.
            poz.Pozadovano = poz.Mnozstvi = pocet;
            poz.CenaVynos = cena;

            if (nazev != null)
            {
              poz.Text1 = nazev;
            }

            if (kontrolaMarze)
            {
              // The check runs only for a positive threshold. For example, with a threshold of 15
              // and a line margin of 10, the line gets the note "Marže < 15 %" and nizkamarze
              // becomes false; the remaining lines are still loaded.
              if (procentaMarze > 0 && procentaMarze != null)
              {
                if (poz.MarzeProcenta < procentaMarze)
                {
                  // has check for low margin and margin is lower
                  nizkamarze = false;
                  poz.Poznamka = $"Marže < {procentaMarze} %";
                }
              }
            }

          }//

        }//

    }
}
