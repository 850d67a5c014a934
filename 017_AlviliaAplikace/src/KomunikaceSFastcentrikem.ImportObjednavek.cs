/*
 * Imports new orders from every Fastcentrik eshop marked for import into incoming orders
 * (ObjednavkaDosla), and marks processed orders as exported on the eshop side.
 * ImportObjednavekZFastcentriku loads the unexported order pages, walks each Order element, and
 * either updates the payment of an order that already exists or builds a new order with its
 * addresses, product lines, payment, transport and coupon lines. Payment, transport and coupon
 * lines go through ZpracujDoplnkovouPolozkuObjednavky, which hands payments to
 * NastavPlatbuFastcentriku. Everything that happens is appended to one log string, and the XML of
 * a failed order is added through VytvorDetailObjednavkyProLog; the whole text is written as a
 * single event at the end.
 */
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceSFastcentrikem
    {
        /// <summary>
        /// Returns an empty string for an order that imported correctly, so the caller can append
        /// the result after every order unconditionally; for a failed order it returns the whole
        /// Order element as XML, framed by blank lines.
        /// </summary>
        internal static string VytvorDetailObjednavkyProLog(XElement objednavka, bool importSelhal)
        {
            if (!importSelhal)
                return string.Empty;

            return Environment.NewLine
                + "XML chybné objednávky:" + Environment.NewLine
                + objednavka  + Environment.NewLine
                + Environment.NewLine;
        }

        /// <summary>
        /// Prefers the sPaymentCodeForAccountancy attribute over the given code and trims whichever
        /// is used. For example, an accountancy code of " DOB " with an original code of "COD"
        /// gives "DOB". An accountancy code that is missing or only whitespace falls back to the
        /// original, and a null original gives null.
        /// </summary>
        internal static string UrciKodPlatbyFastcentriku(XElement order, string puvodniKod)
        {
            string kodProAccountancy = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "sPaymentCodeForAccountancy")?.Value;

            if (!string.IsNullOrWhiteSpace(kodProAccountancy))
                return kodProAccountancy.Trim();

            return puvodniKod?.Trim();
        }

        /// <summary>
        /// Maps an eshop payment code to one of the eshop's payment methods, sets it on the order,
        /// and adds a one-piece line for the payment product when there is a price. Problems are
        /// reported through chyba, which stays null on success, instead of by throwing.
        /// </summary>
        internal static void NastavPlatbuFastcentriku(ObjednavkaDosla objednavka, Eshop eshop, Sklad sklad, string kod, string text,
                decimal? cena, bool zaplaceno, out string chyba)
        {
            chyba = null;

            // The code match is trimmed and case-insensitive, and only mappings that have a
            // payment method qualify. A blank code matches nothing.
            var kandidati = eshop.ZpusobyDodaniUhrady.Where(x => !string.IsNullOrWhiteSpace(kod) && string.Equals(x.Kod?.Trim(), kod.Trim(), StringComparison.OrdinalIgnoreCase)
                && x.ZpusobUhrady != null).ToList();
            // A single match is used as it is. With several matches, the first one that is either
            // not a card payment or whose JeUhradaHotoveKartou equals the paid flag is taken. For
            // example, two "CARD" mappings, one with JeUhradaHotoveKartou true and one with false,
            // resolve to the true one for a paid order.
            var zpusobUhradyEshopu = kandidati.Count == 1
                ? kandidati[0]
                : kandidati.FirstOrDefault(x => x.ZpusobUhrady.Typ != ZpusobUhrady.TypZpusobuUhradyEnum.Kartou
                    || x.ZpusobUhrady.JeUhradaHotoveKartou == zaplaceno);

            if (zpusobUhradyEshopu == null)
            {
                chyba = " nenalezen způsob úhrady " + kod;
                return;
            }

            objednavka.ZpusobUhrady = zpusobUhradyEshopu.ZpusobUhrady;

            // With cena null, only the method is set, which is how the paid-order update calls
            // this. A zero price also stops here unless the mapping asks for zero-amount lines.
            // For example, cena 0 with VkladatRadekSNulovouCastkou false sets the method and adds
            // no line.
            if (cena == null || cena.Value == 0 && !zpusobUhradyEshopu.VkladatRadekSNulovouCastkou)
                return;

            if (zpusobUhradyEshopu.Produkt == null)
            {
                chyba = " nenalezen produkt platby v mapování eshopu: " + kod;
                return;
            }

            // The request is bound to the order through Doklad and the order's session. The
            // discount is zero and fixed, so the eshop price is kept as it is.
            PozadavekNaProdukt pozadavekNaProdukt = new PozadavekNaProdukt(objednavka.Session)
            {
                Doklad = objednavka,
                Produkt = zpusobUhradyEshopu.Produkt,
                Sleva = 0,
                PevnaSleva = true
            };

            if (sklad != null)
                pozadavekNaProdukt.Sklad = sklad;

            // A payment line always has quantity 1, so CenaVynos carries the whole payment fee.
            pozadavekNaProdukt.Mnozstvi = pozadavekNaProdukt.Pozadovano = 1;
            pozadavekNaProdukt.CenaVynos = cena.Value;

            if (!string.IsNullOrWhiteSpace(text))
                pozadavekNaProdukt.Text1 = text;

            objednavka.ZpusobUhrady = zpusobUhradyEshopu.ZpusobUhrady;
        }

        /// <summary>
        /// Handles the non-product item types PAYMENT, TRANSPORT and COUPON. It returns false only
        /// when the type is none of these or a transport or coupon has no code, and the caller then
        /// ignores the item. A true return means the item was handled; a non-null chyba then tells
        /// the caller to abandon the order.
        /// </summary>
        internal static bool ZpracujDoplnkovouPolozkuObjednavky(ObjednavkaDosla objednavka, Eshop eshop, Sklad sklad, string typ, string kod,
                string text, double mnozstvi, decimal cena, bool zaplaceno, out string chyba)
        {
            chyba = null;

            // A payment always counts as handled; any mapping failure reaches the caller only
            // through chyba.
            if (typ == "PAYMENT")
            {
                NastavPlatbuFastcentriku(objednavka, eshop, sklad, kod, text, cena, zaplaceno, out chyba);
                return true;
            }

            if (new[] { "TRANSPORT", "COUPON" }.Contains(typ) == false || kod == null)
                return false;

            // Looks up this eshop's product code mapping by a trimmed, case-insensitive comparison
            // of IDEshop with the item code.
            KodProduktuEshop produktEshopu = objednavka.Session.Query<KodProduktuEshop>()
                .FirstOrDefault(x => x.Eshop.Oid == eshop.Oid && x.IDEshop.Trim().ToLower() == kod.Trim().ToLower());

            // A missing mapping is fatal only for transport. A coupon continues, because it is
            // resolved through the generic "coupon" mapping below.
            if (produktEshopu == null && typ != "COUPON")
            {
                chyba = ", nenalezen kód produktu eshop: " + kod + Environment.NewLine;
                return true;
            }

            if (typ == "TRANSPORT")
            {
                // The delivery method is the one whose product is the product mapped from the
                // transport code; the first such method is used.
                ZpusobDodani zpusobDodani = objednavka.Session.Query<ZpusobDodani>().FirstOrDefault(x => x.Produkt.Oid == produktEshopu.Produkt.Oid);

                if (zpusobDodani == null)
                {
                    chyba = " nenalezen způsob dodání " + kod;
                    return true;
                }

                objednavka.ZpusobDodani = zpusobDodani;
            }

            // Every coupon, whatever its code, uses this eshop's mapping with IDEshop "coupon";
            // the lookup by coupon code above only decides whether the item is handled.
            if (typ == "COUPON")
                produktEshopu = objednavka.Session.Query<KodProduktuEshop>().FirstOrDefault(x => x.Eshop.Oid == eshop.Oid && x.IDEshop.Trim().ToLower() == "coupon");

            // For a transport item this only catches a mapping without a product, because a
            // missing mapping has already returned.
            if (produktEshopu?.Produkt == null)
            {
                chyba = " nenalezen kupón" + kod;
                return true;
            }

            // A zero-priced transport still sets the delivery method but adds no line. A
            // zero-priced coupon adds nothing.
            if (cena != 0)
            {
                var pozadavek = new PozadavekNaProdukt(objednavka.Session)
                {
                    Doklad = objednavka,
                    Produkt = produktEshopu.Produkt,
                    Mnozstvi = mnozstvi,
                    Pozadovano = mnozstvi,
                    CenaVynos = cena
                };

                // Only coupons carry the item name as line text, so the coupon code or name shows
                // on the order line.
                if (typ == "COUPON")
                    pozadavek.Text1 = text;

                if (sklad != null)
                    pozadavek.Sklad = sklad;
            }

            return true;
        }

        /// <summary>
        /// Runs behind a wait window. Failures are contained per order and per eshop, so one bad
        /// order or eshop does not stop the rest, and the accumulated log is written once at the
        /// end.
        /// </summary>
        public static async Task ImportObjednavekZFastcentriku()
        {
            SupervisorCore.ShowWaitWindow("Probíhá import objednávek z eshopu", null);
            string log = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
            // Maps eshop order IDs to local order numbers. Dictionary.Add throws on a repeated
            // order ID, and that exception is logged by the per-order catch.
            Dictionary<string, string> naimportovane = new Dictionary<string, string>();

            using (Session session = SupervisorCore.GetSession())
            {
                foreach (Eshop eshop in session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Fastcentrik && x.Importovat == true))
                {
                    try
                    {
                        if (eshop?.APIUrlImport != null)
                        {
                            // Asks for orders that are not yet exported without flagging them.
                            // Flagging happens per order later through setasexported=true, so
                            // orders left unflagged appear again on the next run.
                            string url = eshop.APIUrlImport + "?task=export&exported=false&setasexported=false";
                            // The page loader receives the page number. The lambda shares the log
                            // variable with this method, so every page summary is appended to the
                            // same text.
                            var stranky = NactiStrankyObjednavekFastcentriku(
                                page =>
                                {
                                    XElement strankaObjednavek = XElement.Load(url + $"&page={page}");
                                    log += VytvorSouhrnStrankyObjednavek(page, strankaObjednavek);
                                    return strankaObjednavek;
                                });

                            // Pages are processed from the last one loaded to the first.
                            foreach (XElement nacitanaStranka in stranky.AsEnumerable().Reverse())
                            {
                                foreach (XElement order in nacitanaStranka.Descendants().Where(x => x.Name.LocalName == "Order"))
                                {
                                    // Set by every failure path for this order; the finally block
                                    // uses it to append the order's XML to the log.
                                    bool logovatXmlObjednavky = false;
                                    try
                                    {
                                        // Missing sOrderNumber or nOrderId attributes make the
                                        // .Value access throw, which is logged by the per-order
                                        // catch. Only bPayed equal to "1" counts as paid.
                                        string cislo = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "sOrderNumber").Value;
                                        string guid = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "uGuid")?.Value;
                                        string orderID = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "nOrderId").Value;
                                        bool zaplaceno = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "bPayed")?.Value == "1";
                                        // The query is not materialised, so Any and FirstOrDefault
                                        // below each run it against the database.
                                        var existujici = session.Query<ObjednavkaDosla>().Where(x => x.HS_Obj == cislo).Select(x => x.Cislo);

                                        // An order already imported is never rebuilt. Only its
                                        // payment can change, and it may be flagged as exported.
                                        if (existujici.Any())
                                        {
                                            if (zaplaceno)
                                            {
                                                string kodPlatby = UrciKodPlatbyFastcentriku(
                                                    order,
                                                    order.Attributes().FirstOrDefault(x => x.Name.LocalName == "sPaymentCode")?.Value);
                                                string nazevPlatby = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "sPaymentName")?.Value;

                                                // The payment update gets its own data space and is
                                                // saved on its own, apart from any new-order import.
                                                using (DatovyProstor akt = new DatovyProstor("aktualizace platby z eshopu", false)
                                                {
                                                    SuspendAfterSaved = true
                                                })
                                                {
                                                    ObjednavkaDosla objednavkaKAktualizaci = akt.Query<ObjednavkaDosla>()
                                                        .FirstOrDefault(x => x.HS_Obj == cislo);
                                                    if (objednavkaKAktualizaci != null)
                                                    {
                                                        var eshopKAktualizaci = eshop.GetDataObject(akt) as Eshop;
                                                        // A null price sets only the payment method and adds
                                                        // no payment line. A mapping error is turned into an
                                                        // exception, so it is logged together with the
                                                        // order's XML.
                                                        NastavPlatbuFastcentriku(objednavkaKAktualizaci, eshopKAktualizaci, null, kodPlatby,
                                                            nazevPlatby, null, true, out string chybaPlatby);

                                                        if (chybaPlatby != null)
                                                            throw new InvalidOperationException(chybaPlatby);

                                                        if (!akt.Save(true))
                                                            throw akt.Exception;
                                                    }
                                                }
                                            }

                                            // An existing order is flagged as exported only when
                                            // it is paid or the eshop is set to always flag. An
                                            // unpaid order otherwise stays in the unexported feed,
                                            // so a later payment can still be picked up.
                                            if (zaplaceno || eshop.SetExportedTrueFastcentrik)
                                            {
                                                naimportovane.Add(orderID, existujici.FirstOrDefault().ToString());
                                                string setasexportedurl = eshop.APIUrlImport + $"?task=export&from={cislo}&to={cislo}&setasexported=true";
                                                // The response status is not checked. A network
                                                // failure throws into the per-order catch.
                                                using (var client = new HttpClient())
                                                    await client.GetAsync(setasexportedurl);
                                            }

                                            continue;
                                        }

                                        string statusCode = order.Attributes().FirstOrDefault(x => x.Name.LocalName == "sStatusCode")?.Value?.Trim();
                                        // New orders that are closed or cancelled are neither
                                        // imported nor flagged.
                                        if (statusCode == "closed" || statusCode == "canceled")
                                            continue;

                                        using (DatovyProstor akt = new DatovyProstor("import z eshopu", false) { SuspendAfterSaved = true })
                                        {
                                            bool ulozit = true;
                                            ObjednavkaDosla objednavka = null;

                                            XElement eSHOrder = order;
                                            // Checked again inside the new data space. If the
                                            // order is found here, nothing is built, and the save
                                            // step below logs it as already existing.
                                            if (!akt.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo))
                                            {
                                                Sklad sklad = eshop.Sklad?.GetDataObject(akt) as Sklad;
                                                // The document series comes from the eshop setting,
                                                // or "ESHOP" when that setting is blank, for the
                                                // current accounting year.
                                                RadaDokladu rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.AktualniRok,
                                                    string.IsNullOrWhiteSpace(eshop.KodRadyObjednavek) ? "ESHOP" : eshop.KodRadyObjednavek.Trim(), akt);

                                                objednavka = ObjednavkaDosla.Poridit<ObjednavkaDosla>(rada);
                                                // DatumPorizeni keeps the time of the eshop order,
                                                // while Datum keeps only the day. Convert.ToDateTime
                                                // parses with the current culture.
                                                DateTime datum = Convert.ToDateTime(eSHOrder.Attributes().FirstOrDefault(x => x.Name.LocalName == "dDateOrder").Value);
                                                objednavka.DatumPorizeni = datum;
                                                objednavka.Datum = datum.Date;
                                                objednavka.HS_Obj = cislo;
                                                // The eshop GUID is stored as a synchronisation ID
                                                // even when the attribute is missing and guid is
                                                // null.
                                                objednavka.GUID.Synchronizace.Add(new SynchronizaceID(objednavka.Session) { SyncID = guid });
                                                objednavka.Poznamka = eSHOrder.Attributes().FirstOrDefault(x => x.Name.LocalName == "sDescription")?.Value;
                                                // Runs after Poznamka is assigned, so whatever it
                                                // checks on the order already sees the imported
                                                // description.
                                                objednavka.Schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, objednavka.Schvaleno);
                                                XElement eshopOrder = order;
                                                // The first address whose nTypeAddress is not "2" is
                                                // the customer's registered address; the first with
                                                // "2" is the delivery address.
                                                XElement eshopOrderAddress = eshopOrder.Descendants().FirstOrDefault(x => x.Name.LocalName == "OrderAddress"
                                            && x.Attributes().FirstOrDefault(y => y.Name.LocalName == "nTypeAddress")?.Value != "2");

                                                if (eshopOrderAddress != null)
                                                {
                                                    XElement deliveryaddress = eshopOrder.Descendants().FirstOrDefault(x => x.Name.LocalName == "OrderAddress"
                                                        && x.Attributes().FirstOrDefault(y => y.Name.LocalName == "nTypeAddress")?.Value == "2");
                                                    string dic = eshopOrderAddress.GetValue<string>("dic")?.Trim();

                                                    if (objednavka.SubjektSidlo == null)
                                                        objednavka.SubjektSidlo = new PostovniAdresa(akt);

                                                    // The registered address is filled with the order
                                                    // and eshop passed in. The delivery address below
                                                    // gets its own PostovniAdresa and is filled without
                                                    // them.
                                                    await NastavAdresuSubjektuReleigisV2(eshopOrderAddress, objednavka.SubjektSidlo, objednavka, eshop);

                                                    if (deliveryaddress != null)
                                                    {
                                                        objednavka.ProvozovnaAdresa = new PostovniAdresa(akt);
                                                        await NastavAdresuSubjektuReleigisV2(deliveryaddress, objednavka.ProvozovnaAdresa, null, null);
                                                    }

                                                    foreach (XElement item in order.Descendants().Where(x => x.Name.LocalName == "OrderItem"))
                                                    {
                                                        // A missing sExternalItemId gives 0, which sends the
                                                        // item down the supplementary path. A non-numeric
                                                        // value throws in the explicit int conversion.
                                                        int id = item.Attributes().LastOrDefault(x => x.Name.LocalName == "sExternalItemId") is { } idAttr ? (int)idAttr : 0;
                                                        string nazev = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "sItemName")?.Value;
                                                        string kod = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "sItemCode")?.Value;
                                                        string typ = item.Attributes().FirstOrDefault(x => x.Name.LocalName == "sType")?.Value;
                                                        if (typ == "PAYMENT")
                                                        {
                                                            // Payment items use the same accountancy-code
                                                            // preference as the paid-order update, so both paths
                                                            // resolve the same mapping.
                                                            kod = UrciKodPlatbyFastcentriku(order, kod);
                                                        }
                                                        // The explicit conversions throw when the quantity
                                                        // or price attribute is missing, and that aborts the
                                                        // order through the catch.
                                                        double ks = (double)item.Attributes().FirstOrDefault(x => x.Name.LocalName == "nQuantity");
                                                        decimal cena;
                                                        // Net prices are used only when the price list
                                                        // explicitly has CenySDani false. A null price list,
                                                        // or one with prices including VAT, takes
                                                        // nPriceWithVat.
                                                        if (objednavka.Cenik?.CenySDani == false)
                                                            cena = (decimal)item.Attributes().FirstOrDefault(x => x.Name.LocalName == "nPriceNoVat");
                                                        else
                                                            cena = (decimal)item.Attributes().FirstOrDefault(x => x.Name.LocalName == "nPriceWithVat");

                                                        // A positive external ID is read as the key of a
                                                        // local product. Payments are excluded even when
                                                        // they carry an ID.
                                                        if (id > 0 && typ != "PAYMENT")
                                                        {
                                                            var produktEshopu2 = akt.Session.GetObjectByKey<Produkt>(Convert.ToInt32(id));

                                                            if (produktEshopu2 != null)
                                                            {
                                                                PozadavekNaProdukt pozadavek = new PozadavekNaProdukt(akt)
                                                                {
                                                                    Doklad = objednavka,
                                                                    Produkt = produktEshopu2,
                                                                    Sleva = 0,
                                                                    PevnaSleva = true
                                                                };

                                                                if (sklad != null)
                                                                    pozadavek.Sklad = sklad;

                                                                pozadavek.Mnozstvi = pozadavek.Pozadovano = ks;
                                                                pozadavek.CenaVynos = cena;

                                                                if (nazev != null)
                                                                {
                                                                    pozadavek.Text1 = nazev;
                                                                }

                                                                // The product line is finished, so the item skips
                                                                // the supplementary handling.
                                                                continue;
                                                            }
                                                            else
                                                            {
                                                                // An external ID that matches no product abandons
                                                                // the remaining items, and the order is not saved.
                                                                ulozit = false;
                                                                logovatXmlObjednavky = true;
                                                                break;
                                                            }
                                                        }

                                                        // The eshop is fetched by key in akt, so the mapping
                                                        // queries and the objects assigned to the order come
                                                        // from the same data space as the order.
                                                        if (ZpracujDoplnkovouPolozkuObjednavky(objednavka, akt.GetObjectByKey<Eshop>(eshop.Oid), sklad, typ, kod,
                                                                nazev, ks, cena, zaplaceno, out string chybaDoplnkovePolozky))
                                                        {
                                                            // A handled item with an error stops the item loop.
                                                            // The text in chyba is appended after the order
                                                            // number in the log.
                                                            if (chybaDoplnkovePolozky != null)
                                                            {
                                                                ulozit = false;
                                                                logovatXmlObjednavky = true;
                                                                log += " nepodařilo se uložit objednávku " + cislo + chybaDoplnkovePolozky;
                                                                break;
                                                            }

                                                            continue;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // An order without a registered address is not
                                                    // saved, and its XML is logged.
                                                    ulozit = false;
                                                    logovatXmlObjednavky = true;
                                                }

                                                if (ulozit)
                                                {
                                                    var zpusob = objednavka.ZpusobUhrady;
                                                    // Advance and card payments also get an issued
                                                    // advance invoice, but only when the order template
                                                    // names a series for it.
                                                    if (zpusob?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Záloha || zpusob?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                                                    {
                                                        var sablona = objednavka.Sablona as SablonaObjednavkaDosla;
                                                        if (sablona != null && !string.IsNullOrWhiteSpace(sablona.KodRadyZVHodnota))
                                                        {
                                                            string kodRady = sablona.KodRadyZVHodnota?.Trim();
                                                            string casti = "";
                                                            // The advance invoice series is looked up for the
                                                            // accounting year of today's date, not of the order
                                                            // date.
                                                            RadaDokladu radaZalohy = RadaDokladu.DejRadu(typeof(ZalohaVystavena), UcetniRok.DejRokProDatum(DateTime.Today, akt), kodRady, akt);

                                                            if (radaZalohy == null)
                                                            {
                                                                ulozit = false;
                                                                logovatXmlObjednavky = true;
                                                                log += " nepodařilo se uložit objednávku " + cislo + " řada nenalezena";
                                                            }
                                                            else
                                                            {
                                                                ZalohaVystavena zaloha = Doklad.Poridit<ZalohaVystavena>(radaZalohy);

                                                                // A failure to create the invoice or to load its
                                                                // lines from the order cancels saving the whole
                                                                // order.
                                                                if (zaloha == null || !zaloha.NactiPohybyZObjednavekDoslych(new[] { objednavka }, ref casti))
                                                                {
                                                                    ulozit = false;
                                                                    logovatXmlObjednavky = true;
                                                                }
                                                                else
                                                                {
                                                                    // A card-paid advance keeps the order's card method.
                                                                    // Any other advance uses the first bank-transfer
                                                                    // method.
                                                                    if (zpusob.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                                                                        zaloha.ZpusobUhrady = zpusob;
                                                                    else
                                                                        zaloha.ZpusobUhrady = akt.Query<ZpusobUhrady>().FirstOrDefault(x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem);

                                                                    zaloha.Validate();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (ulozit)
                                            {
                                                // A final duplicate check right before saving; the
                                                // order is refused here instead of being saved
                                                // twice.
                                                if (akt.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo))
                                                {
                                                    logovatXmlObjednavky = true;
                                                    log += " nepodařilo se uložit objednávku " + cislo + " již existuje";
                                                }
                                                else if (akt.Save(true))
                                                {
                                                    // The local order number is recorded and the order
                                                    // is flagged as exported only after a successful
                                                    // save, so an order that failed to save stays in the
                                                    // feed.
                                                    log += cislo + "---->" + objednavka?.ThisString + Environment.NewLine;
                                                    naimportovane.Add(orderID, objednavka.Cislo.ToString());
                                                    if (zaplaceno || eshop.SetExportedTrueFastcentrik)
                                                    {
                                                        string setasexportedurl = eshop.APIUrlImport + $"?task=export&from={cislo}&to={cislo}&setasexported=true";
                                                        using (var client = new HttpClient())
                                                            await client.GetAsync(setasexportedurl);
                                                    }
                                                }
                                                else
                                                {
                                                    logovatXmlObjednavky = true;
                                                    // The log gets the save exception text when there is
                                                    // one, and otherwise a generic message with the
                                                    // order number.
                                                    log += akt.Exception?.ToStringAdv() ?? " nepodařilo se uložit objednávku " + cislo;
                                                    if (akt.Exception != null)
                                                        SupervisorCore.LogException(akt.Exception);
                                                }
                                            }
                                            else
                                            {
                                                logovatXmlObjednavky = true;
                                            }

                                            objednavka = null;
                                        }
                                    }
                                    catch (Exception error)
                                    {
                                        // Any exception for one order is logged, marks its XML for
                                        // the log, and lets the loop continue with the next order.
                                        logovatXmlObjednavky = true;
                                        SupervisorCore.LogException(error);
                                        log += error.ToStringAdv();
                                    }
                                    finally
                                    {
                                        // Appends the order's XML only when one of the failure
                                        // paths set the flag.
                                        log += VytvorDetailObjednavkyProLog(order, logovatXmlObjednavky);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures outside the per-order handling, such as loading the pages, end
                        // the work for this eshop only; the remaining eshops are still imported.
                        SupervisorCore.LogException(ex);
                        log += ex.ToStringAdv();
                    }
                }
            }

            // The whole run, with page summaries, imported orders and failures, is written as one
            // event before the wait window is closed.
            SupervisorCore.LogEvent("import z eshopu", log);
            SupervisorCore.HideWaitForm();
        }
    }
}
