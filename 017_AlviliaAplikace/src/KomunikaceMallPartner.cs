/*
 * Imports orders from the Mall partner API as local received orders and confirms them back to the
 * API. The public import method reads the token and URL from the Mall e-shop marked for import and
 * fetches the ids of unconfirmed orders. It then loads each order's detail and, by status, imports
 * it, cancels the matching local order, or only confirms it. The import and cancel helpers find an
 * existing local order through HS_Obj, which holds the Mall order id as text, so both must keep
 * writing and reading that field the same way. Each helper opens its own data space and saves on
 * its own.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using static Alvilia.Komunikace.MallPartnerAPI;

namespace Alvilia.Aplikace;

public static class KomunikaceMallPartner
{

    /// <summary>
    /// Payment type codes as they appear in the order's PaymentType; Dobírka and NaSplátky decide
    /// how the cash-on-delivery amount is set during import.
    /// </summary>
    private const string OnlinePlatba = "1";
    private const string NaSplátky = "D";
    private const string Dobírka = "A";
    private const string BankovníPřevod = "B";

    /// <summary>
    /// Walks every unconfirmed Mall order and decides per status whether to import, cancel and
    /// confirm; an order is confirmed only where the switch calls UpdateOrderAsync.
    /// </summary>
    public static async Task ImportObjednavekZMallPartner()
    {
        string apiKlíč = string.Empty;
        string urlApiAdresy = string.Empty;
        using (DatovyProstor<ObjednavkaDosla> prostor = new() { ReadOnly = true })
        {
            // When several Mall e-shops are marked for import, the first one returned supplies
            // both the token and the API URL.
            if (prostor.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Mall && x.Importovat)
                    .Any())
            {
                Eshop eshop = prostor.Query<Eshop>()
                    .Where(x => x.Typ == EshopyEnum.Mall && x.Importovat)
                    .FirstOrDefault();
                apiKlíč = eshop?.Token;
                urlApiAdresy = eshop?.APIUrlImport;
                if (string.IsNullOrEmpty(apiKlíč))
                {
                    SupervisorCore.LogEvent("Import objednávek z MALL partner API se nezdařil", "Nenalezen API klíč pro import z MALL partner API");
                    return;
                }
            }
        }
        MallPartnerAPI mallPartnerAPI = new(apiKlíč, urlApiAdresy);
        UnconfirmedOrders unconfirmedOrders = await mallPartnerAPI.GetUnconfirmedOrdersAsync();
        // A single update object marking an order confirmed, reused for every order in the loop.
        OrderUpdate orderUpdate = new()
        {
            Confirmed = true
        };
        foreach (long orderId in unconfirmedOrders.Data.Ids)
        {
            OrderDetail orderDetail = await mallPartnerAPI.GetOrderAsync(orderId);
            // Status is lowercased before matching, so "Open" and "open" take the same branch.
            switch (orderDetail.Data.Status.ToLower())
            {
                // Blocked orders are imported (flagged JeBlokovan) but not confirmed, so they stay
                // in the unconfirmed list for a later run.
                case "blocked":
                    await ImportObjednavkaMallPartner(orderDetail);
                    break;
                // The local order is cancelled if one exists, and the Mall order is confirmed
                // whatever the cancel attempt returned.
                case "cancelled":
                    ZkusStornovatObjednavku(orderDetail);
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                case "open":
                    // Confirmation waits on a successful import; if any item has no matching
                    // product or saving fails, the order stays unconfirmed.
                    if (await ImportObjednavkaMallPartner(orderDetail))
                    {
                        await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    }
                    break;
                // Statuses that need no local change are confirmed straight away.
                case "delivered":
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                case "lost":
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                case "returned":
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                case "shipped":
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                case "shipping":
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                case "storno":
                    ZkusStornovatObjednavku(orderDetail);
                    await mallPartnerAPI.UpdateOrderAsync(orderDetail.Data.Id, orderUpdate);
                    break;
                // Any other status is neither imported nor confirmed.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Finds the local order whose HS_Obj equals the Mall id and cancels it; returns false when
    /// there is no such order, saving fails or anything throws, and logs the exception in the last
    /// two cases.
    /// </summary>
    private static bool ZkusStornovatObjednavku(OrderDetail order) {
        try {
            string ciziId = order.Data.Id.ToString();
            using DatovyProstor prostor = new DatovyProstor<ObjednavkaDosla>() { ReadOnly = true };
            ObjednavkaDosla objednavka = prostor.Query<ObjednavkaDosla>().FirstOrDefault(x => x.HS_Obj == ciziId);
            if (objednavka == null) {
                return false;
            }
            string chyba = null;
            // The error text written into chyba is not read here; success is judged only by
            // whether the save succeeds.
            objednavka.Stornovat(ref chyba, true);
            if (!prostor.Save()) {
                if (prostor.Exception != null) {
                    SupervisorCore.LogException(prostor.Exception, severity: LogSeverityEnum.Error);
                }

                return false;
            }
            return true;
        } catch (Exception ex) {
            SupervisorCore.LogException(ex, severity: LogSeverityEnum.Error);
        }

        return false;
    }

    /// <summary>
    /// Creates a local order from a Mall order detail, or for an already imported one only
    /// refreshes the blocked flag, then saves. Returns true when the order was saved, false when a
    /// product was missing, saving failed or an exception was thrown. Every path ends by logging
    /// the accumulated text as one event.
    /// </summary>
    private static async Task<bool> ImportObjednavkaMallPartner(OrderDetail order)
    {
        string log = $"Začátek importu v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}";
        bool ulozit = true;
        string ciziId = order.Data.Id.ToString();
        using DatovyProstor<ObjednavkaDosla> prostor = new() { ReadOnly = true };
        try {
            Eshop eshop = prostor.Query<Eshop>()
                .Where(x => x.Typ == EshopyEnum.Mall && x.Importovat)
                .FirstOrDefault();
            ObjednavkaDosla objednavka = prostor.Query<ObjednavkaDosla>()
                .FirstOrDefault(x => x.HS_Obj == ciziId);
            // The warehouse of the import e-shop, loaded into this data space; item lines get it
            // only when it is set.
            Sklad sklad = eshop.Sklad?.GetDataObject(prostor) as Sklad;
            if (objednavka == null)
            {
                // The number series code comes from the e-shop, trimmed, with "ESHOP" used when it
                // is blank.
                RadaDokladu raDokladu = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.AktualniRok, string.IsNullOrWhiteSpace(eshop.KodRadyObjednavek) ? "ESHOP" : eshop.KodRadyObjednavek.Trim(), prostor);
                objednavka = Doklad.Poridit<ObjednavkaDosla>(raDokladu);
                // The acquisition date is taken from the Blocked timestamp, the due date from the
                // delivery date without its time part, and the document date is today.
                DateTime datumPoriseni = order.Data.Blocked.DateTime;
                objednavka.DatumPorizeni = datumPoriseni;
                objednavka.DatumDo = order.Data.DeliveryDate.Date;
                objednavka.Datum = DateTime.Now.Date;
                // HS_Obj is the key the next run and the cancel helper look up, so a re-delivered
                // order id finds this record instead of creating a duplicate.
                objednavka.HS_Obj = ciziId;
                objednavka.CiziID = ciziId;
            }
            // Set on every call, also for existing orders: an order imported while blocked and
            // later seen as "open" is saved with JeBlokovan false. The comparison is exact and
            // case-sensitive.
            objednavka.JeBlokovan = order.Data.Status == "blocked";
            // Lines, addresses, delivery and payment are filled only for a newly created order; an
            // existing one keeps its content.
            if (objednavka.IsNew)
            {
                // The same Mall address fills both the seat address, where the document and e-shop
                // are passed so the subject is set, and the branch address, which only gets the
                // name lines and location.
                Address deliveryaddress = order.Data.Address;
                if (deliveryaddress != null)
                {
                    if (objednavka.SubjektSidlo == null)
                    {
                        objednavka.SubjektSidlo = new PostovniAdresa(prostor);
                    }
                    await NastavAdresuSubjektuMallPartner(order.Data.Address, objednavka.SubjektSidlo, objednavka, eshop);
                    if (deliveryaddress != null)
                    {
                        objednavka.ProvozovnaAdresa = new PostovniAdresa(prostor);
                        await NastavAdresuSubjektuMallPartner(deliveryaddress, objednavka.ProvozovnaAdresa);
                    }
                    foreach (Item produkt in order.Data.Items)
                    {
                        string produktcode = produkt.Id;
                        // Oid is 0 when no product has a Kod equal to the Mall item id, which the
                        // next check treats as not found.
                        int kod = prostor.Session.Query<Produkt>().Where(x => x.Kod == produktcode).Select(x => x.Oid).FirstOrDefault();
                        // One unknown item stops the loop and clears ulozit, so the whole order is
                        // left unsaved rather than saved with missing lines.
                        if (kod > 0)
                        {
                            Produkt produktZDatabaze = prostor.Session.GetObjectByKey<Produkt>(Convert.ToInt32(kod));
                            if (produktZDatabaze != null)
                            {
                                PozadavekNaProdukt pozadavek = new(prostor)
                                {
                                    Doklad = objednavka,
                                    Produkt = produktZDatabaze,
                                };
                                if (sklad != null)
                                {
                                    pozadavek.Sklad = sklad;
                                }
                                // Both the quantity and the requested amount get the Mall
                                // quantity; the Mall price becomes the revenue price.
                                pozadavek.Mnozstvi = pozadavek.Pozadovano = (double)produkt.Quantity;
                                pozadavek.CenaVynos = (decimal)produkt.Price;
                                string popisek = produkt.Title;
                                if (popisek != null)
                                {
                                    pozadavek.Text1 = popisek;
                                }
                            }
                            else
                            {
                                ulozit = false;
                                break;
                            }
                        }
                        else
                        {
                            ulozit = false;
                            break;
                        }
                    }
                }
                if (ulozit)
                {
                    // The delivery product is matched by its e-shop item id equal to the Mall
                    // delivery method.
                    Produkt produktZDatabaze = prostor.Query<Produkt>().FirstOrDefault(x => x.IDpolozkyEshop == order.Data.DeliveryMethod);
                    // A paid delivery is added as a one-piece line at the delivery price; a free
                    // one only sets the delivery method from the product.
                    if (order.Data.DeliveryPrice > 0.0d)
                    {
                        var pozadavek = new PozadavekNaProdukt(prostor)
                        {
                            Doklad = objednavka,
                            Produkt = produktZDatabaze,
                            Mnozstvi = 1,
                            CenaVynos = Convert.ToDecimal(order.Data.DeliveryPrice)
                        };
                    }
                    else
                    {
                        objednavka.ZpusobDodani = produktZDatabaze.ZpusobDodani;
                    }
                    // A cash-on-delivery fee is added only when a payment method marked as COD
                    // exists; that method also becomes the order's payment method.
                    if (order.Data.CodPrice > 0.0d)
                    {
                        var zpusobUhradyDobirky = prostor.Query<ZpusobUhrady>().FirstOrDefault(x => x.JeDobirka);
                        if (zpusobUhradyDobirky != null)
                        {
                            objednavka.ZpusobUhrady = zpusobUhradyDobirky;
                            var pozadavek = new PozadavekNaProdukt(prostor)
                            {
                                Doklad = objednavka,
                                Produkt = zpusobUhradyDobirky.Produkt,
                                Mnozstvi = 1,
                                CenaVynos = Convert.ToDecimal(order.Data.CodPrice)
                            };
                        }
                    }
                    // With no COD method chosen, the first bank-transfer payment method is used.
                    if (objednavka.ZpusobUhrady == null)
                    {
                        objednavka.ZpusobUhrady = prostor.Query<ZpusobUhrady>().FirstOrDefault(x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem);
                    }
                    // Castka is read right after Validate(). Example: Castka 1000 and Discount 100
                    // with payment code "A" give a COD amount of 900; otherwise the COD amount is
                    // cleared.
                    if (order.Data.Discount != 0.0d && order.Data.PaymentType == Dobírka)
                    {
                        objednavka.Validate();
                        objednavka.CastkaDobirky = objednavka.Castka - (decimal)order.Data.Discount;
                    }
                    else
                    {
                        objednavka.CastkaDobirky = null;
                    }
                    // For instalments the Mall Cod value replaces the amount set above, e.g. Cod
                    // 2500 gives CastkaDobirky 2500.
                    if (order.Data.Cod != 0.0d && order.Data.PaymentType == NaSplátky)
                    {
                        objednavka.CastkaDobirky = (decimal)order.Data.Cod;
                    }
                }
            }
            // Existing orders also reach this save, so their refreshed blocked flag is stored and
            // the method returns true.
            if (ulozit)
            {
                if (prostor.Save())
                {
                    log += $"{ciziId}---->{objednavka?.ThisString}{Environment.NewLine}";
                }
                else
                {
                    // The exception text goes into the log when there is one, otherwise a fixed
                    // message with the Mall id.
                    log += $"{prostor.Exception?.ToStringAdv() ?? $" neopdařilo se uložit objednávku {ciziId}"}";
                    if (prostor.Exception != null)
                    {
                        SupervisorCore.LogException(prostor.Exception, severity: LogSeverityEnum.Error);
                    }
                    ulozit = false;
                }
            }
        } catch (Exception ex) {
            SupervisorCore.LogException(ex, severity: LogSeverityEnum.Error);
            log += $"Nepodařil se import objednávky {ciziId}{ex.ToStringAdv()}";
            ulozit = false;
        }
        // One event per order, written on success and failure alike.
        SupervisorCore.LogEvent($"import objednávky číslo {ciziId} z API MallPartner", log);
        return ulozit;
    }

    /// <summary>
    /// Copies a Mall address into a postal address and, when a document is given, also sets its
    /// subject, names, contacts and tax ids; does nothing when the address or target is null.
    /// </summary>
    public static async Task NastavAdresuSubjektuMallPartner(Address o, PostovniAdresa p, Doklad d = null, Eshop eshop = null)
    {
        if (o != null && p != null)
        {
            // ico and dic start empty and are not filled from the Mall address.
            string name = o.Name, company = o.Company, ico = string.Empty, dic = string.Empty, street = o.Street, city = o.City, zip = o.Zip, phone = o.Phone, email = o.Email;
            string countrycode = o.Country.ToLower();

            if (d != null)
            {
                if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
                {
                    ico = ico?.Replace(" ", "");
                    Firma firma = d.Session.Query<Firma>().Where(x => x.Ico.Trim() == ico).FirstOrDefault(); ;
                    if (firma == null)
                    {
                        firma = new Firma(d.Session)
                        {
                            Ico = ico,
                        };
                        await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false);
                    }
                    VazbaOsoby vazba = firma.VychoziVazba;
                    if (vazba != null)
                    {
                        vazba.CreateIfNull(nameof(VazbaOsoby.Email));
                        vazba.Email.Email = email;
                        vazba.CreateIfNull(nameof(VazbaOsoby.Telefon1));
                        vazba.Telefon1.Cislo = phone;
                    }
                    if (firma != null)
                    {
                        d.Subjekt = firma;
                    }
                    p.Adresat1 = company;
                    d.PravniSubjektJmeno = company;
                    d.ProvozovnaJmeno = name;
                }
                else
                {
                    // The e-shop's subject for orders without an IČO is loaded into the document's
                    // session; with no e-shop or no such subject, Subjekt becomes null.
                    d.Subjekt = eshop?.SubjektObjednavekBezIca?.GetDataObject(d.Session) as Subjekt;
                    d.PravniSubjektJmeno = name;
                    p.Adresat1 = name;
                }
                // Contact phone, e-mail, IČO and DIČ are written to the document whichever branch
                // ran.
                d.ProvozovnaKontaktniTelefon = phone;
                d.ProvozovnaKontaktniEmail = email;
                d.Ico = ico;
                d.DIC = dic;
            }
            else
            {
                // Without a document, an empty name puts the company on the first line; otherwise
                // the name comes first and the company second.
                if (name == "")
                {
                    p.Adresat1 = company;
                }
                else
                {
                    p.Adresat1 = name;
                    p.Adresat2 = company;
                }

            }


            p.Ulice = street;
            p.Obec = city;
            p.PSC = zip;
            if (!string.IsNullOrEmpty(countrycode))
            {
                // Both sides are lowercased, so "CZ" and "cz" match the same country; no match
                // leaves Zeme null.
                p.Zeme = p.Session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == countrycode);
            }           
        }
    }
}
