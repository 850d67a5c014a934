/*
 * Imports orders from an e-shop XML feed as ObjednavkaDosla documents, then runs the catalogue and
 * stock exports. ImportZEshopTordevelV2Internal first takes one of two run slots guarded by
 * importlock. It then fetches the XML and handles each order element in its own try block and
 * DatovyProstor, so a failing order is logged and skipped without stopping the rest. For each
 * order it picks the warehouse, document series, customer, addresses and place of VAT supply, then
 * builds item lines in two passes: set headers first, then products and the codeless delivery,
 * payment and discount items. Set discounts are spread over VAT groups before saving, and saved or
 * already known orders are reported back through PostObjednavky.
 */
using System.IO.Compression;
using Torravio.Framework;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using FluentFTP;
using FluentFTP.Rules;
using Alvilia.Komunikace;
using MimeKit;
using Newtonsoft.Json.Linq;
using Octokit;
using SkiaSharp;

#pragma warning disable CS0472
#pragma warning disable CS8625

namespace Alvilia.Aplikace
{
    public static partial class BLYpsilon
    {
        #region Import z eshopu

        /// <summary>
        /// Returns a text log of the whole run, which is also written to the event log at the end.
        /// repeat is the wait in milliseconds before a retry when both slots are busy; it grows by
        /// 2000 on each retry, and the method gives up once it exceeds 5000. Starting at 0, the
        /// method waits 0, 2000 and 4000 ms, and the call with 6000 returns the limit message
        /// without importing anything.
        /// </summary>
        public static async Task<string> ImportZEshopTordevelV2Internal(int repeat)
        {
            var vystup = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;

            // The slot this run takes: 1 or 2, or 0 when both flags were already set. The value
            // also decides which flag the finally block clears, and it is appended to the data
            // space name.
            var import1or2 = 0;

            // The test and the set of each flag happen together under importlock, so two
            // concurrent calls cannot take the same slot and at most two imports run at once.
            lock (importlock)
            {
                if (!import1running)
                {
                    import1or2 = 1;
                    import1running = true;
                }
                else if (!import2running)
                {
                    import1or2 = 2;
                    import2running = true;
                }
            }

            // No slot is free. Thread.Sleep blocks the calling thread instead of awaiting, and
            // then the method calls itself with a longer wait. No flag was set on this path, so
            // there is nothing to release here.
            if (import1or2 == 0)
            {
                if (repeat > 5000) return "Proběhl maximalní počet pokusů!";
                Thread.Sleep(repeat);
                var result = await ImportZEshopTordevelV2Internal(repeat + 2000);
                return result;
            }

            try
            {
                // The named client is registered and the order agenda fetched on every run. A
                // failed request lands in the outer catch, which logs it and still releases the
                // slot.
                APIClient.AddClient("tordevelxml", "https://eshop.example/xml/");
                var obdrzeno = await APIClient.GetStringAsync("tordevelxml",
                    "?agenda=order&hash=ESHOP_HASH_PLACEHOLDER");
                // XElement.Parse throws on malformed text, which aborts the whole run through the
                // outer catch rather than skipping a single order.
                var xml = XElement.Parse(obdrzeno);

                // The full received XML is copied into the returned and logged text, ahead of the
                // per-order results.
                vystup += xml + Environment.NewLine + Environment.NewLine;

                // Orders are matched by local name only, so the XML namespace does not matter. The
                // query is lazy and is enumerated once by the loop below.
                var orders = xml.Descendants().Where(x => x.Name.LocalName == "order");

                foreach (var order in orders)
                {
                    // Everything for one order sits in this try block. Any exception, including a
                    // NullReferenceException from a missing orderHeader, numberOrder or date
                    // element, is logged and appended to the output, and the loop moves on to the
                    // next order.
                    try
                    {
                        // The id attribute of the order's parent element is the e-shop's own order
                        // id. It is stored as the synchronization id and passed to PostObjednavky,
                        // and it is null when the parent has no such attribute.
                        var orderid = order.Parent.Attributes().FirstOrDefault(x => x.Name.LocalName == "id")
                            ?.Value;
                        var orderHeader =
                            order.Elements().FirstOrDefault(x => x.Name.LocalName == "orderHeader");
                        // numberOrder is the duplicate key: it is stored in HS_Obj, and every
                        // existence check below compares against it.
                        var orderNumber = new
                        {
                            cislo = orderHeader.Elements().FirstOrDefault(x => x.Name.LocalName == "numberOrder")
                                .Value
                        };

                        // Each order gets its own data space, and the name carries the slot
                        // number, so the two concurrent runs use differently named spaces.
                        using (var ds = new DatovyProstor("Import z eshopu", "Import z eshopu" + import1or2))
                        {
                            ds.SuspendAfterSaved = true;
                            // An order whose number is already present is not imported again; it
                            // is only reported back through PostObjednavky, and continue leaves
                            // the using block, which disposes ds.
                            if (ds.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == orderNumber.cislo))
                            {
                                if (ds.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == orderNumber.cislo))
                                {
                                    await PostObjednavky(orderid);
                                }

                                continue;
                            }

                            // The warehouse is chosen from any text element in the order. One
                            // mentioning "zlín" gives code 4; otherwise one mentioning "osobně" or
                            // "rozvoz" gives code 1; everything else gets code 2. The first match
                            // wins, so an order containing both "zlín" and "rozvoz" goes to 4. The
                            // result is null if no warehouse has the code.
                            var materialsupina = order.Descendants()
                                .Any(x => x.Name.LocalName == "text" && x.Value?.ToLower().Contains("zlín") == true)
                                ? ds.Query<Sklad>().FirstOrDefault(x
                                    => x.Kod ==
                                       "4")
                                : order.Descendants().Any(x =>
                                    x.Name.LocalName == "text" && (x.Value?.ToLower().Contains("osobně") == true ||
                                                                   x.Value?.ToLower().Contains("rozvoz") == true))
                                    ? ds.Query<Sklad>().FirstOrDefault(x => x.Kod == "1")
                                    : ds.Query<Sklad>().FirstOrDefault(x => x.Kod == "2");


                            // The payment and delivery records are looked up once per order by
                            // fixed code, and the item loop below only assigns them. A code
                            // missing from the database leaves its variable null, and assigning
                            // that variable sets the method on the order to null.
                            var platbaDobirka =
                                ds.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "DOB");
                            var platbaPrevodem =
                                ds.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "PRE");
                            var platbaKartou =
                                ds.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "KAR");
                            var platbaZaloha =
                                ds.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "ZAL");
                            var platbaHotove =
                                ds.Query<ZpusobUhrady>().FirstOrDefault(x => x.Kod == "HOT");

                            var dodaniPPL =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "PPL");
                            var dodaniGLS =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "GLS");
                            var dodani123 =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "123KURIER");
                            var dodaniZasi =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "ZASILKOVNA");
                            var dodaniGLSparcel =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "GLSPARCEL");
                            var dodaniRozvoz =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "ROZ");
                            var dodaniUloz =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "ULOŽENKA");
                            var dodaniRuce =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "POŠTA DR");
                            var dodaniPNP =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "POŠTA NP");
                            var dodaniSPOST =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "POŠTA CE");
                            var dodaniOSOB =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "OSOBNĚ");
                            var dodaniEMAIL =
                                ds.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod == "EMAILEM");

                            var mskupinaZasilky =
                                ds.Query<MaterialovaSkupina>().FirstOrDefault();


                            // The currency code is read from the ids element under currency. It is
                            // null when absent, and a null code falls into the domestic branches
                            // below.
                            var currency = new
                            {
                                currency = order.Descendants().FirstOrDefault(x =>
                                    x.Name.LocalName == "ids" && x.Parent.Name.LocalName == "currency")?.Value
                            };
                            // Document series: PLN gives BPPL, EUR gives BPSK, and anything else,
                            // including null, gives BPCZ.
                            string kodrady = currency.currency == "PLN"
                                ? "BPPL"
                                : currency.currency == "EUR"
                                    ? "BPSK"
                                    : "BPCZ";
                            // This override looks only at text elements in the order schema
                            // namespace, unlike the warehouse test above, which accepts text in
                            // any namespace. When it matches, BPZL replaces the currency-based
                            // series whatever the currency.
                            var ns = (XNamespace)"http://www.stormware.cz/schema/version_2/order.xsd";
                            if (order.Descendants(ns + "text")
                                .Any(x => x.Value?.ToLower().Contains("zlín") == true))
                            {
                                kodrady = "BPZL";
                            }

                            // ico is "PL" or "SK" for the two foreign currencies and null
                            // otherwise; it is passed to the customer and address helpers. zeSK
                            // and zePL drive the place of supply below.
                            var ico = currency.currency == "PLN" ? "PL" : currency.currency == "EUR" ? "SK" : null;
                            bool zeSK = currency.currency == "EUR";
                            bool zePL = currency.currency == "PLN";
                            // When the sale code type is "voucher", discount-code items are
                            // matched to the product whose e-shop id is "poukaz" instead of
                            // "slevovykod".
                            var isCsvPouzitQuery = GetParameter<string>(orderHeader, "VPrSaleCodeType");
                            var isCsvPouzit = isCsvPouzitQuery == "voucher";

                            // The series is taken for the current accounting year, not the year of
                            // the order date, and the new order document is created from it.
                            var rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.AktualniRok, kodrady,
                                ds);
                            var nova = Doklad.Poridit<ObjednavkaDosla>(rada, 0);

                            // Convert.ToDateTime parses with the current culture. The full
                            // timestamp goes to DatumPorizeni and only the date part to Datum.
                            var dt = Convert.ToDateTime(orderHeader.Elements()
                                .FirstOrDefault(x => x.Name.LocalName == "date").Value);
                            nova.DatumPorizeni = dt;
                            nova.Datum = dt.Date;
                            // The delivery date comes from the VPrDateDelivery header parameter as
                            // a nullable date.
                            nova.DatumDo = GetParameter<DateTime?>(orderHeader, "VPrDateDelivery");
                            nova.HS_Obj = orderNumber.cislo;
                            // The e-shop order id is attached as a synchronization record, linking
                            // the document to the same id that PostObjednavky reports back.
                            nova.GUID.Synchronizace.Add(new SynchronizaceID(nova.Session) { SyncID = orderid });
                            var partnerIdentity = orderHeader.Elements().FirstOrDefault(x
                                => x.Name.LocalName ==
                                   "partnerIdentity");
                            // The partner id and the address element feed the customer lookup. A
                            // missing partnerIdentity throws, which drops the order.
                            var icod = partnerIdentity.Elements().FirstOrDefault(x => x.Name.LocalName == "id")
                                ?.Value;
                            var address = partnerIdentity.Elements()
                                .FirstOrDefault(x => x.Name.LocalName == "address");
                            var dic = GetValue<string>(address, "dic")?.Trim();


                            // subjekt
                            nova.Subjekt = await NastavSubjektNew(partnerIdentity, ds, icod, "Import z eshopu", ico);

                            // When the customer comes without a registered-office address, an
                            // empty one is created so the address helper always has an object to
                            // fill.
                            if (nova.SubjektSidlo == null)
                                nova.SubjektSidlo = new PostovniAdresa(ds);

                            // The order itself is passed to this call, unlike the delivery-address
                            // call below, which passes null.
                            NastavAdresuSubjektuReleigisV2(address, nova.SubjektSidlo, nova, ico);


                            // A delivery address with neither street nor town is deleted and
                            // replaced by the registered office, so the order does not keep an
                            // empty delivery address.
                            if (string.IsNullOrWhiteSpace(nova.ProvozovnaAdresa?.Ulice))
                            {
                                if (string.IsNullOrWhiteSpace(nova.ProvozovnaAdresa?.Obec))
                                {
                                    nova.ProvozovnaAdresa.Delete();
                                    nova.ProvozovnaAdresa = nova.SubjektSidlo;
                                }
                            }

                            nova.Poznamka = orderHeader.Elements().FirstOrDefault(x => x.Name.LocalName == "note")
                                ?.Value;
                            // Approval is computed at this point, before the delivery address is
                            // rebuilt. It receives the order and a flag that is true unless the
                            // customer is marked risky.
                            nova.Schvaleno =
                                ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(nova,
                                    nova.Subjekt?.Riskantni != true);
                            // A new delivery address is then always built from shipToAddress,
                            // replacing whatever the order held after the check above, and the
                            // same blank check runs again on it.
                            nova.ProvozovnaAdresa = new PostovniAdresa(ds);
                            NastavAdresuSubjektuReleigisV2(
                                partnerIdentity.Elements()
                                    .FirstOrDefault(x => x.Name.LocalName == "shipToAddress"),
                                nova.ProvozovnaAdresa, null, ico);
                            // Pickup-point branch id: the two parcel-shop branch parameters are
                            // concatenated. String concatenation treats null as empty, so with
                            // "123" and no second id the result is "123", and with neither it is
                            // an empty string.
                            nova.ProvozovnaAdresa.ExterniIdProvozovny =
                                (GetParameter<string>(orderHeader,
                                    "VPrGlsParcelShopBranchId") +
                                 GetParameter<string>(orderHeader,
                                     "VPrZasilkovnaParcelShopBranchId"))?.Trim();

                            if (string.IsNullOrWhiteSpace(nova.ProvozovnaAdresa?.Ulice))
                            {
                                if (string.IsNullOrWhiteSpace(nova.ProvozovnaAdresa?.Obec))
                                {
                                    nova.ProvozovnaAdresa.Delete();
                                    nova.ProvozovnaAdresa = nova.SubjektSidlo;
                                }
                            }

                            // Place of VAT supply. With EUR or PLN, a customer whose DIC starts
                            // with the matching "SK" or "PL" prefix is an EU supply priced without
                            // VAT, and any other customer in that currency is Registrace_v_EU.
                            // Every other currency is domestic.
                            if (zeSK)
                            {
                                if (nova?.Subjekt != null && nova?.DIC?.StartsWith("SK") == true)
                                {
                                    nova.MistoPlneni = MistoPlneniDPHEnum.EU;
                                    nova.JsouCenySDPH = false;
                                }
                                else
                                {
                                    nova.MistoPlneni = MistoPlneniDPHEnum.Registrace_v_EU;
                                }
                            }
                            else if (zePL)
                            {
                                if (nova?.Subjekt != null && nova?.DIC?.StartsWith("PL") == true)
                                {
                                    nova.MistoPlneni = MistoPlneniDPHEnum.EU;
                                    nova.JsouCenySDPH = false;
                                }
                                else
                                {
                                    nova.MistoPlneni = MistoPlneniDPHEnum.Registrace_v_EU;
                                }
                            }
                            else
                            {
                                nova.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                            }


                            //položky
                            var sadydict = new Dictionary<int, PozadavekNaProdukt>();

                            // ok becomes false when an item cannot be matched or an advance
                            // invoice cannot be built, and then the order is not saved. len is
                            // true only during the first of the two passes.
                            var ok = true;
                            var len = true;
                            // Two passes run over the same items. In the first, only set headers
                            // become lines and are stored in sadydict by their set id, while
                            // product items are skipped; codeless items already set delivery and
                            // payment. In the second, set headers are skipped and product and
                            // codeless lines are created, so a product finds its set header by id
                            // however the XML orders them.
                            for (var dloop = 0; dloop < 2; dloop++)
                            {
                                foreach (var orderItem in order.Descendants()
                                             .Where(x => x.Name.LocalName == "orderItem"))
                                {
                                    // The last stockItem in the item supplies the product code
                                    // from its first child element. A null code sends the item to
                                    // the codeless branch.
                                    var stockItem = orderItem.Descendants()
                                        .LastOrDefault(x => x.Name.LocalName == "stockItem");
                                    var code = stockItem?.Elements()?.FirstOrDefault()?.Value;
                                    var naz = orderItem.Elements()
                                        .FirstOrDefault(x => x.Name.LocalName == "text")?.Value;

                                    // An item counts as a set header when package or set is true
                                    // and a packageId or setId is given. A non-header item that
                                    // still carries one of these ids is a member of that set.
                                    bool isSada = GetParameter(orderItem, "package", false)
                                                  || GetParameter(orderItem, "set", false);
                                    int? sadaid = GetParameter<int?>(orderItem, "packageId", null)
                                                  ?? GetParameter<int?>(orderItem, "setId", null);
                                    if (isSada && sadaid != null)
                                    {
                                        //sada nasel
                                        if (!len) continue;
                                        // Set header line: the product is the first one of the
                                        // Sada kind, and the quantity is written to both
                                        // Pozadovano and Mnozstvi.
                                        var poz = new PozadavekNaProdukt(ds)
                                        {
                                            Doklad = nova,
                                            Sklad = materialsupina,
                                            Produkt = ds.Query<Produkt>()
                                                .FirstOrDefault(x => x.MS.SystemovyDruhProduktu ==
                                                                     DruhProduktuEnum.Sada),
                                            Pozadovano = GetValue<double>(orderItem, "quantity"),
                                            Mnozstvi = GetValue<double>(orderItem, "quantity")
                                        };
                                        // Under EU supply, when price differs from unitPrice,
                                        // unitPrice is treated as gross: it is divided by (100 +
                                        // VAT rate) / 100 and rounded to 3 decimals, so 121 at 21
                                        // % gives 100.000. When the two prices match, or under any
                                        // other supply, unitPrice is used unchanged.
                                        if (nova.MistoPlneni == MistoPlneniDPHEnum.EU)
                                        {
                                            decimal priceToPay =
                                                GetValue<decimal>(orderItem, "unitPrice");
                                            if ((GetValue<decimal>(orderItem,
                                                     "price") != priceToPay))
                                            {
                                                //uložená cena bez DPH
                                                priceToPay = (decimal)(priceToPay /
                                                                       Convert.ToDecimal(((100 +
                                                                           poz.Produkt?.SazbaDPH) / 100)));

                                                priceToPay = Math.Round(priceToPay, 3);
                                            }

                                            poz.CenaVynos = priceToPay;
                                        }
                                        else
                                        {
                                            poz.CenaVynos = GetValue<decimal>(orderItem, "unitPrice");
                                        }

                                        if (naz != null)
                                            poz.Text1 = naz;
                                        // Dictionary.Add throws on a repeated set id, which drops
                                        // the whole order through the catch.
                                        sadydict.Add(sadaid.Value, poz);
                                    }
                                    else
                                    {
                                        if (code != null)
                                        {
                                            // Product items are deferred to the second pass, so
                                            // their set headers already exist by then.
                                            if (len)
                                                continue;

                                            // The product is resolved by code and name. When none
                                            // is found, the order is marked not ok and the rest of
                                            // this pass is skipped.
                                            var produkt = DejProdukt("Import z eshopu", ds, code, naz);
                                            if (produkt != null)
                                            {
                                                // A foreignCurrency element on a product item
                                                // switches the order currency to the header
                                                // currency, if it differs.
                                                if (orderItem.Descendants().Any(x =>
                                                        x.Name.LocalName == "foreignCurrency"))
                                                {
                                                    if (nova.Mena?.Kod != currency.currency)
                                                    {
                                                        nova.Mena = ds.Query<Mena>()
                                                            .FirstOrDefault(x => x.Kod == currency.currency);
                                                    }
                                                }

                                                // Product line: the quantity goes into both fields,
                                                // and the line uses the warehouse chosen for the
                                                // order.
                                                var poz = new PozadavekNaProdukt(ds)
                                                {
                                                    Doklad = nova,
                                                    Sklad = materialsupina, Produkt = produkt,
                                                    Pozadovano = GetValue<double>(orderItem, "quantity"),
                                                    Mnozstvi = GetValue<double>(orderItem, "quantity")
                                                };

                                                // Same gross-to-net rule as for set headers, using
                                                // this product's VAT rate.
                                                if (nova.MistoPlneni == MistoPlneniDPHEnum.EU)
                                                {
                                                    decimal priceToPay =
                                                        GetValue<decimal>(orderItem, "unitPrice");
                                                    if ((GetValue<decimal>(orderItem,
                                                             "price") !=
                                                         priceToPay))
                                                    {
                                                        //uložená cena bez DPH
                                                        priceToPay = (decimal)(priceToPay /
                                                                               Convert.ToDecimal(
                                                                                   ((100 + poz.Produkt
                                                                                        ?.SazbaDPH) /
                                                                                    100)));

                                                        priceToPay = Math.Round(priceToPay, 3);
                                                    }

                                                    poz.CenaVynos = priceToPay;
                                                }
                                                else
                                                {
                                                    poz.CenaVynos = GetValue<decimal>(orderItem, "unitPrice");
                                                }


                                                if (naz != null)
                                                    poz.Text1 = naz;


                                                // Only items that carry a set id are linked to a
                                                // header. By the second pass every header is in
                                                // sadydict, but an id with no header there throws
                                                // and drops the order.
                                                if (sadaid == null) continue;

                                                poz.RadekSady = sadydict[sadaid.Value];
                                            }
                                            else
                                            {
                                                // break leaves only the foreach over items. The
                                                // outer loop still runs its next pass, but ok stays
                                                // false, so nothing is saved.
                                                ok = false;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Items without a product code are service lines such
                                            // as delivery, payment or discounts, and they are
                                            // matched to a product by a normalized name.
                                            if (naz != null)
                                            {
                                                // The trimmed lower-case name is rewritten by the
                                                // checks below in turn, and the last matching check
                                                // wins. Discount-code wording becomes the voucher or
                                                // discount key; then any name containing "pobranie",
                                                // "poukaz", "kod rabatowy" or "kart" (with
                                                // diacritics removed) becomes a fixed key. For
                                                // example, "Platba kartou" ends as "kartou online".
                                                var parovaciname = naz.Trim().ToLower();
                                                var searchTitle2 = isCsvPouzit ? "poukaz" : "slevovykod";
                                                if (parovaciname?.ToLower().Contains("slevový kód") == true
                                                    || parovaciname?.ToLower().Contains("zľavový kód") == true
                                                    || parovaciname?.ToLower().Contains("Kod rabatowy") ==
                                                    true)
                                                {
                                                    parovaciname = searchTitle2;
                                                }

                                                if (parovaciname?.ToLower().RemoveDiacritics()
                                                        .Contains("pobranie") == true)
                                                {
                                                    parovaciname = "dobírka";
                                                }

                                                if (parovaciname?.ToLower().RemoveDiacritics()
                                                        .Contains("poukaz") == true)
                                                {
                                                    parovaciname = "poukaz";
                                                }

                                                if (parovaciname?.ToLower().RemoveDiacritics()
                                                        .Contains("kod rabatowy") == true)
                                                {
                                                    parovaciname = "kod rabatowy";
                                                }

                                                if (parovaciname?.ToLower().RemoveDiacritics()
                                                        .Contains("kart") == true)
                                                {
                                                    parovaciname = "kartou online";
                                                }

                                                // The product whose IDpolozkyEshop matches after
                                                // trimming and lower-casing is the service item. If
                                                // none matches, the order is marked not ok.
                                                var polozka = ds.Query<Produkt>().FirstOrDefault(x =>
                                                    x.IDpolozkyEshop.Trim().ToLower() == parovaciname);

                                                // The delivery method is set by independent checks
                                                // on the item text and on the matched product's name
                                                // and code, so the last true one wins: "osobně"
                                                // together with "123" ends as the 123 courier. These
                                                // checks run in both passes and reach the same
                                                // result each time.
                                                if (polozka != null)

                                                {
                                                    // způsob dodání

                                                    if (naz?.ToLower().Contains("emailem") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniEMAIL;
                                                    }

                                                    if (naz?.ToLower().Contains("osobně") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniOSOB;
                                                    }

                                                    if (naz?.ToLower().Contains("123") == true)
                                                    {
                                                        nova.ZpusobDodani = dodani123;
                                                    }

                                                    if (naz?.ToLower().Contains("na poštu") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniPNP;
                                                    }

                                                    if (naz?.ToLower().Contains("slovenská pošta") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniSPOST;
                                                    }

                                                    if (naz?.ToLower().Contains("do ruky") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniRuce;
                                                    }

                                                    if (polozka.Nazev?.ToLower().Contains("ppl") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniPPL;
                                                    }

                                                    // The pickup-point delivery is recognised from the
                                                    // product code under any of three spellings.
                                                    if (polozka.Kod?.ToLower().Contains("zasilkovna") == true ||
                                                        polozka.Kod?.ToLower().Contains("zasielkovna") ==
                                                        true
                                                        || polozka.Kod?.ToLower().Contains("packeta") == true

                                                    )
                                                    {
                                                        nova.ZpusobDodani = dodaniZasi;
                                                    }

                                                    // A product name containing "gls" picks the
                                                    // parcel-shop variant when it also contains
                                                    // "parcel", and the plain variant otherwise.
                                                    if (polozka.Nazev?.ToLower().Contains("gls") == true)
                                                    {
                                                        if (polozka.Nazev?.ToLower().Contains("parcel") == true)
                                                        {
                                                            nova.ZpusobDodani = dodaniGLSparcel;
                                                        }
                                                        else
                                                        {
                                                            nova.ZpusobDodani = dodaniGLS;
                                                        }
                                                    }

                                                    if (polozka.Nazev?.ToLower().Contains("rozvoz") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniRozvoz;
                                                    }

                                                    if (naz?.ToLower().Contains("uloženka") == true)
                                                    {
                                                        nova.ZpusobDodani = dodaniUloz;
                                                    }

                                                    //způsob platby
                                                    if (polozka.Nazev?.ToLower().Contains("dobírka") == true)
                                                    {
                                                        // Payment method from the product name: "dobírka"
                                                        // gives cash on delivery and "na fakturu" gives
                                                        // transfer. Later checks in the second pass can
                                                        // still replace it.
                                                        nova.ZpusobUhrady = platbaDobirka;
                                                    }

                                                    if (polozka.Nazev?.ToLower().Contains("na fakturu") ==
                                                        true)
                                                    {
                                                        nova.ZpusobUhrady = platbaPrevodem;
                                                    }

                                                    // Lines, advance invoices and the remaining payment
                                                    // choices are made only in the second pass, so each
                                                    // happens once per order.
                                                    if (!len)
                                                    {
                                                        var pol = new PozadavekNaProdukt(ds)
                                                        {
                                                            Doklad = nova,
                                                            Produkt = polozka
                                                        };
                                                        // The customer-facing text is kept only for the
                                                        // discount or voucher line.
                                                        if (parovaciname == searchTitle2)
                                                        {
                                                            pol.Text1 = naz;
                                                        }

                                                        // Quantity goes into both fields, as for product
                                                        // lines.
                                                        pol.Pozadovano = GetValue<double>(orderItem, "quantity");
                                                        pol.Mnozstvi = GetValue<double>(orderItem, "quantity");

                                                        // Same gross-to-net rule as above, using this
                                                        // service product's rate.
                                                        if (nova.MistoPlneni == MistoPlneniDPHEnum.EU)
                                                        {
                                                            decimal priceToPay =
                                                                GetValue<decimal>(orderItem, "unitPrice");
                                                            if ((GetValue<decimal>(orderItem,
                                                                     "price") !=
                                                                 priceToPay))
                                                            {
                                                                //uložená cena bez DPH
                                                                priceToPay =
                                                                    (decimal)(priceToPay /
                                                                              Convert.ToDecimal(
                                                                                  ((100 + pol.Produkt
                                                                                       ?.SazbaDPH) /
                                                                                   100)));

                                                                priceToPay = Math.Round(priceToPay, 3);
                                                            }

                                                            pol.CenaVynos = priceToPay;
                                                        }
                                                        else
                                                        {
                                                            pol.CenaVynos =
                                                                GetValue<decimal>(orderItem, "unitPrice");
                                                        }


                                                        pol.Sklad = materialsupina;

                                                        // Payment by "převodem" or "przelew" makes this an
                                                        // advance-payment order and builds an issued advance
                                                        // invoice for it.
                                                        if (polozka.Nazev?.ToLower().Contains("převodem") == true
                                                            || polozka.Nazev?.ToLower().Contains("przelew") ==
                                                            true)
                                                        {
                                                            nova.ZpusobUhrady = platbaZaloha;
                                                            var ic = "ES";
                                                            string OCBICO = "";
                                                            var mena = ds.Session.GetObjectByKey<Mena>(Mena
                                                                .OidNarodniMeny);
                                                            var icmena = (nova.Mena?.Kod ?? "").ToUpper();
                                                            // The advance series code is "ES" plus the
                                                            // upper-case order currency, cut to 5 characters:
                                                            // EUR gives "ESEUR", and no currency gives "ES". The
                                                            // year comes from today's date.
                                                            var radaKodRelZF =
                                                                string.Format("{0}{1}", ic, icmena);
                                                            if (radaKodRelZF.Length > 5)
                                                            {
                                                                radaKodRelZF = radaKodRelZF.Substring(0, 5);
                                                            }


                                                            var radaRelZFC =
                                                                RadaDokladu.DejRadu(typeof(ZalohaVystavena),
                                                                    UcetniRok.DejRokProDatum(DateTime.Today,
                                                                        ds),
                                                                    radaKodRelZF, ds);

                                                            // A missing series, or a failure to load the order's
                                                            // lines into the invoice, marks the order not ok and
                                                            // ends the pass.
                                                            if (radaRelZFC == null)
                                                            {
                                                                ok = false;
                                                                break;
                                                            }

                                                            var zalohaVnitro =
                                                                Doklad.Poridit<ZalohaVystavena>(radaRelZFC, 0);

                                                            if (nova.Mena?.Kod == "EUR")
                                                            {
                                                                // EUR invoices round to 2 decimals and take the
                                                                // first EUR bank account of
                                                                // SupervisorKlasikCore.FirmaMajiteleLicence; when
                                                                // there is none, the account is null.
                                                                zalohaVnitro.DesetinnychMistZaokrohleni = 2;
                                                                zalohaVnitro.BankovniUcet =
                                                                    ds.Query<BankovniUcet>().FirstOrDefault(
                                                                        x =>
                                                                            x.Subjekt.Oid ==
                                                                            SupervisorKlasikCore
                                                                                .FirmaMajiteleLicence
                                                                                .Oid &&
                                                                            x.Mena.Kod ==
                                                                            "EUR");
                                                            }


                                                            if (zalohaVnitro != null)
                                                            {
                                                                // NactiPohybyZObjednavekDoslych fills the invoice
                                                                // from this single order. OCBICO is passed by
                                                                // reference, so the call can change it.
                                                                if (!zalohaVnitro
                                                                        .NactiPohybyZObjednavekDoslych(
                                                                            new[] { nova }, ref OCBICO,
                                                                            null, null))
                                                                {
                                                                    ok = false;
                                                                    break;
                                                                }
                                                            }

                                                            zalohaVnitro.Validate();

                                                            // The payment request is prepared in the order's
                                                            // session, so it is stored, and sent, only when the
                                                            // order is saved.
                                                            zalohaVnitro.OdeslatVyzvuKPlatbe();
                                                        }

                                                        // Card payment builds the advance invoice the same
                                                        // way, but without the EUR rounding and account
                                                        // settings, and it sets the invoice's own payment
                                                        // method to card.
                                                        if (naz?.ToLower().Contains("kartou") == true ||
                                                            naz?.ToLower().Contains("karta online") == true)
                                                        {
                                                            nova.ZpusobUhrady = platbaKartou;
                                                            var ic = "ES";
                                                            var mena = (nova.Mena?.Kod ?? "").ToUpper();
                                                            var radaKodRelZF =
                                                                string.Format("{0}{1}", ic, mena);
                                                            if (radaKodRelZF.Length > 5)
                                                            {
                                                                radaKodRelZF = radaKodRelZF.Substring(0, 5);
                                                            }

                                                            var OCBICO = "";

                                                            var mena1 = ds.Session.GetObjectByKey<Mena>(Mena
                                                                .OidNarodniMeny);

                                                            // The same series code and year rule as for transfer
                                                            // payment applies here.
                                                            var radaRelZFC =
                                                                RadaDokladu.DejRadu(typeof(ZalohaVystavena),
                                                                    UcetniRok.DejRokProDatum(DateTime.Today,
                                                                        ds),
                                                                    radaKodRelZF, ds);

                                                            // As above, a missing series or a failed line load
                                                            // stops the order from being saved.
                                                            if (radaRelZFC == null)
                                                            {
                                                                ok = false;
                                                                break;
                                                            }

                                                            var zalohaVnitro =
                                                                Doklad.Poridit<ZalohaVystavena>(radaRelZFC, 0);


                                                            if (zalohaVnitro != null)
                                                            {
                                                                if (!zalohaVnitro
                                                                        .NactiPohybyZObjednavekDoslych(
                                                                            new[] { nova }, ref OCBICO,
                                                                            null, null))
                                                                {
                                                                    ok = false;
                                                                    break;
                                                                }

                                                                zalohaVnitro.ZpusobUhrady = platbaKartou;
                                                            }
                                                        }

                                                        //převzetí platba hotově
                                                        if (naz?.ToLower().Contains("převzetí") == true)
                                                        {
                                                            // A name containing "převzetí" sets cash payment;
                                                            // because it is checked last, it overrides earlier
                                                            // payment choices from the same item.
                                                            nova.ZpusobUhrady = platbaHotove;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    ok = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Ends the first pass; the second pass then runs with len false.
                                len = false;
                            }

                            if (ok)
                            {
                                // Set discounts: each set header's value is spread over the VAT
                                // groups of its member lines, highest rate first. This runs only
                                // when some line belongs to a set.
                                if (nova.PozadavkyNaProdukt.Any(
                                        x => x.RadekSady != null))
                                {
                                    // Extra discount lines use the product with code "sleva na
                                    // balicku", which can be null.
                                    var produkt =
                                        ds.Query<Produkt>().FirstOrDefault(x => x.Kod == "sleva na balicku");
                                    // Lines are grouped by their set header, so each set is
                                    // handled once.
                                    var g = nova.PozadavkyNaProdukt.Where(x => x.RadekSady != null)
                                        .GroupBy(x => x.RadekSady);

                                    foreach (var radek in
                                             g)
                                    {
                                        // kytka is the set header shared by every line in the
                                        // group.
                                        var kytka = radek.First().RadekSady;

                                        // The amount to spread is the header's CastkaVynos with
                                        // its sign flipped, so -150 gives 150. When the set
                                        // product lists its items, the amount is Mnozstvi times
                                        // CenaVynos, with the sign flipped instead.
                                        decimal zbyvasleva = (decimal)(-1) * kytka.CastkaVynos;

                                        if (kytka.Produkt.PolozkyVSade.Any())
                                        {
                                            zbyvasleva = (decimal)(-1) *
                                                         Convert.ToDecimal(kytka.Mnozstvi *
                                                                           (double)kytka.CenaVynos);
                                        }

                                        // The header's VAT group is cleared, so that the first VAT
                                        // group in the loop is assigned to it.
                                        kytka.SkupinaDPH = null;
                                        // Member lines without a VAT group are left out. Each
                                        // remaining group yields its rate and the sum of its
                                        // members' CastkaVynos.
                                        foreach (var radekform in radek
                                                     .Where(x => x.SkupinaDPH != null)
                                                     .GroupBy(x => x.SkupinaDPH).OrderByDescending(x
                                                         => x.Key?.Sazba)
                                                     .Select(x => new
                                                     {
                                                         dph = x.Key,
                                                         castka = x.Sum(y => y.CastkaVynos)
                                                     }).ToList())
                                        {
                                            // Trace with an amount of 150, a 21 % group summing
                                            // 100, a 12 % group summing 80, and the discount
                                            // product found. First group: 150 > 100, so the
                                            // correction is 50, leaving 100. Second group: 100 >
                                            // 80, so the correction is 20, leaving 80. When the
                                            // remaining amount is at most the group sum, or the
                                            // product is missing, the whole remaining amount is
                                            // used.
                                            decimal korekcedph =
                                                zbyvasleva <= radekform.castka
                                                    ? zbyvasleva
                                                    : produkt == null
                                                        ? zbyvasleva
                                                        : zbyvasleva - radekform.castka;

                                            // The first VAT group goes onto the header itself,
                                            // whose price becomes minus the correction per unit:
                                            // 50 at quantity 2 gives -25.
                                            if (kytka.SkupinaDPH == null)
                                            {
                                                kytka.SkupinaDPH = radekform.dph;
                                                kytka.CenaVynos = ((-korekcedph)) / ((decimal)kytka.Mnozstvi);
                                            }
                                            else
                                            {
                                                // Each later group gets a new line in the order's
                                                // session, with that group's VAT group, quantity 1
                                                // and the correction as its price. The line is tied
                                                // to the order only through Doklad.
                                                var polozkaslevy = new PozadavekNaProdukt(nova.Session)
                                                {
                                                    Doklad = nova, Produkt = produkt,
                                                    Text1 = "Sleva na balíček " + radekform.dph.Kod,
                                                    Mnozstvi = 1, CenaVynos = (korekcedph),
                                                    SkupinaDPH = radekform
                                                        .dph
                                                };
                                            }

                                            // The remaining amount shrinks by each correction, and
                                            // the loop stops once nothing is left. In the trace
                                            // above, 80 still remains after the last group, so the
                                            // loop simply ends.
                                            zbyvasleva -= korekcedph;
                                            if (zbyvasleva <= 0) break;
                                        }
                                    }
                                }
                            }

                            // The order number is checked again just before saving, so an order
                            // number that has appeared since the first check is not stored twice.
                            if (ok)
                            {
                                if (ds.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == orderNumber.cislo))
                                {
                                    ok = false;
                                }
                            }

                            // When ok is false, the condition short-circuits and Save is not
                            // attempted.
                            if (!ok || !ds.Save(true))
                            {
                                // The log receives the data space exception if there is one, and
                                // otherwise a not-saved message with the order number.
                                vystup = vystup + (ds.Exception?.ToStringAdv() ??
                                                   " nepodařilo se uložit objednávku " + orderNumber.cislo);

                                if (ds.Exception != null)
                                    SupervisorCore.LogException(ds.Exception,
                                        LogSeverityEnum.Chyba);
                            }
                            else
                            {
                                // After a successful save, the order is reported back by its
                                // e-shop id, but only if the query finds it under its number.
                                vystup = vystup + orderNumber.cislo + "---->" + nova?.ThisString +
                                         Environment.NewLine;
                                if (ds.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == orderNumber.cislo))
                                {
                                    await PostObjednavky(orderid);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Per-order failures are logged and appended, and the loop continues with
                        // the next order.
                        SupervisorCore.LogException(e, LogSeverityEnum.Chyba);
                        vystup += e.ToStringAdv();
                    }
                }

                // The catalogue and stock exports run after all orders, even when some orders
                // failed. An exception from them goes to the outer catch.
                await ExportKatalogu();
                await ExportStavu();
            }
            catch (Exception e)
            {
                // Reached for failures outside a single order, such as the download, the parsing
                // or the exports; the slot is still released in finally.
                SupervisorCore.LogException(e, LogSeverityEnum.Chyba);
                vystup += e.ToStringAdv();
            }
            finally
            {
                // Only the flag of the slot this run took is cleared, and it is cleared only here,
                // so every path that took a slot releases it.
                if (import1or2 == 1)
                {
                    import1running = false;
                }

                if (import1or2 == 2)
                {
                    import2running = false;
                }
            }

            // The end time is appended after the slot is released.
            vystup += Environment.NewLine + Environment.NewLine +
                      "konec importu v " + DateTime.Now;

            // The whole text is logged as Info even when errors occurred during the run.
            SupervisorCore.LogEvent("import z eshopu", vystup, LogSeverityEnum.Info);
            return vystup;
        }

        #endregion
    }
}
