/*
 * Imports an e-shop order given as a unified model into a received-order document, creating it or
 * updating the one already stored under the same e-shop number. ImportOrderAsync opens one data
 * space, loads shared lookup data, then runs CreateNewOrderAsync or, if the options and
 * CanUpdateOrder allow, UpdateExistingOrderAsync, and saves. Creation runs in a fixed order:
 * series and dates, addresses and customer, shipping, item lines with product pairing and margin
 * check, shipping and payment lines, discount, final state and approval. Log text, warnings and
 * errors collect in one ImportResult passed through every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    using Torravio.WMS;
    using System.Data;

    /// <summary>
    /// The public methods are static and each opens its own data space, so separate calls share no
    /// loaded objects and results do not depend on call order.
    /// </summary>
    public class ObjednavkaImporter
    {
        private static readonly object ImportLock = new object();

        /// <summary>
        /// Nastavení pro import objednávek
        /// </summary>
        public class ImportOptions
        {
            /// <summary>
            /// Povolit aktualizaci existujících objednávek?
            /// </summary>
            public bool AllowUpdate { get; set; } = true;

            /// <summary>
            /// Stavy objednávek, které je možné aktualizovat
            /// </summary>
            public List<SystemoveStavyObjednavkyEnum> AllowedUpdateStatuses { get; set; }

            /// <summary>
            /// Je objednávka stornována?
            /// </summary>
            public bool IsCanceled { get; set; }

            /// <summary>
            /// Je objednávka blokovaná?
            /// </summary>
            public bool IsBlocked { get; set; }

            /// <summary>
            /// Je objednávka dokončena?
            /// </summary>
            public bool IsCompleted { get; set; }

            /// <summary>
            /// Importovat počáteční stavy? (platba, schválení)
            /// </summary>
            public bool ImportInitialStates { get; set; }

            /// <summary>
            /// Kontroluje se marže?
            /// </summary>
            public bool CheckMargin { get; set; }

            /// <summary>
            /// Vytvářet nové produkty, pokud neexistují v systému?
            /// </summary>
            public bool CreateProducts { get; set; }

            /// <summary>
            /// Způsob párování produktů na e-shopu
            /// </summary>
            public ProductPairing ProductPairing { get; set; }

            /// <summary>
            /// Minimální percentuální marže pro objednávku (jinak bude potřeba schválení).
            /// </summary>
            public double? MinimumMargin { get; set; }


            /// <summary>
            /// Vytvoří nastavení podle typu e-shopu
            /// </summary>
            public static ImportOptions CreateDefault(string eshopSource)
            {
                // Starts from the property defaults: updates allowed, no status list, every flag
                // false and no minimum margin; only the fields set below change per source.
                var options = new ImportOptions();

                // The source name is compared in lower case, so "Shoptet" and "SHOPTET" pick the
                // same branch; a null source reaches the default branch through the
                // null-conditional call.
                switch (eshopSource?.ToLower())
                {
                    // With updates off, ImportOrderAsync reports an existing order as a success
                    // and returns without touching or saving it.
                    case "fastcentrik":
                        // Fastcentrik - stahuje stále stejné objednávky, nepovolovat aktualizace
                        options.AllowUpdate = false;
                        break;

                    // This list is consulted by CanUpdateOrder only after its card-payment and
                    // waiting-for-payment rules have not already allowed the update.
                    case "shoptet":
                        // Shoptet - povolit aktualizaci pouze pro vybrané stavy
                        options.AllowUpdate = true;
                        options.AllowedUpdateStatuses = new List<SystemoveStavyObjednavkyEnum>
                        {
                            SystemoveStavyObjednavkyEnum.CekaniNaPlatbu,
                            SystemoveStavyObjednavkyEnum.Zápis,
                            SystemoveStavyObjednavkyEnum.Schválení,
                        };
                        break;

                    // No status list is set here, so for this source CanUpdateOrder can allow an
                    // update only through its card-payment rule or the waiting-for-payment state.
                    case "upgates":
                        // Upgates - povolit aktualizaci, kontrolovat marži
                        options.AllowUpdate = true;
                        options.CheckMargin = true;
                        break;

                    // Any other source, including a null one, gets the same three updatable states
                    // as the shoptet branch.
                    default:
                        // Výchozí - povolit aktualizaci, pouze některé stavy
                        options.AllowUpdate = true;
                        options.AllowedUpdateStatuses = new List<SystemoveStavyObjednavkyEnum>
                        {
                            SystemoveStavyObjednavkyEnum.CekaniNaPlatbu,
                            SystemoveStavyObjednavkyEnum.Zápis,
                            SystemoveStavyObjednavkyEnum.Schválení,
                        };
                        break;
                }

                return options;
            }
        }

        /// <summary>
        /// Výsledek importu objednávky
        /// </summary>
        public class ImportResult
        {
            /// <summary>
            /// Byl import úspěšný?
            /// </summary>
            public bool Success { get; set; }

            /// <summary>
            /// Byla objednávka nově vytvořena?
            /// </summary>
            public bool IsNew { get; set; }

            /// <summary>
            /// Byla objednávka aktualizována?
            /// </summary>
            public bool IsUpdated { get; set; }

            /// <summary>
            /// Číslo objednávky
            /// </summary>
            public string OrderNumber { get; set; }

            /// <summary>
            /// OID objednávky v systému
            /// </summary>
            public int? OrderOid { get; set; }

            /// <summary>
            /// Chybová zpráva (pokud selhal)
            /// </summary>
            public string ErrorMessage { get; set; }

            /// <summary>
            /// Log zpráva o importu
            /// </summary>
            public string Log { get; set; }

            /// <summary>
            /// Varování (nemělo by bránit importu, ale stojí za pozornost)
            /// </summary>
            public List<string> Warnings { get; set; } = new List<string>();
        }

        /// <summary>
        /// Importuje objednávku z jednotného modelu
        /// </summary>
        /// <param name="unifiedOrder">Jednotný model objednávky</param>
        /// <param name="eshop">Eshop entita</param>
        /// <param name="options">Nastavení importu</param>
        /// <returns>Výsledek importu</returns>
        public static async Task<ImportResult> ImportOrderAsync(
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            ImportOptions options = null)
        {
            // The model is dereferenced here, before the try block, so a null unifiedOrder throws
            // to the caller instead of producing a failed result.
            var result = new ImportResult
            {
                OrderNumber = unifiedOrder.OrderNumber,
                Log = $"Začátek importu v {DateTime.Now}{Environment.NewLine}{Environment.NewLine}"
            };

            // With no options passed, defaults come from this order's own Source, so
            // ImportOrdersAsync called without options can apply different settings to each order
            // of a batch.
            options = options ?? ImportOptions.CreateDefault(unifiedOrder.Source);

            // One data space serves lookups, creation or update and the final save; the using
            // block disposes it on every return path, including the early ones inside the try.
            using (var datovyProstor = new DatovyProstor<ObjednavkaDosla>())
            {
                try
                {
                    // Mute is paired with Talk in the finally block, so Talk runs after every
                    // early return and after any exception.
                    Torravio.Framework.SupervisorCore.Mute();

                    // Načti potřebná data
                    var nactenyEshop = datovyProstor.Query<Eshop>().FirstOrDefault(x => x.Oid == eshop.Oid);
                    // Series mappings, fiscal years and currencies are loaded once and handed to
                    // CreateNewOrderAsync; currencies are keyed by code, so two currencies with
                    // the same code make ToDictionary throw, which the catch below turns into a
                    // failed result.
                    EshopMenaRada[] eshopRady = datovyProstor.Query<EshopMenaRada>().ToArray();
                    UcetniRok[] roky = datovyProstor.Query<UcetniRok>().ToArray();
                    var meny = datovyProstor.Query<Mena>().Where(x => x.Kod != null).ToArray().ToDictionary(x => x.Kod);
                    var orderNumber = unifiedOrder.OrderNumber;
                    // CreateNewOrderAsync stores the e-shop order number in HS_Obj, so importing
                    // the same number again finds the order created earlier and takes the update
                    // path.
                    ObjednavkaDosla objednavka = datovyProstor.Query<ObjednavkaDosla>().FirstOrDefault(x => x.HS_Obj == orderNumber);
                    // The warehouse comes through the e-shop's reference, resolved in this data
                    // space; it is null when the e-shop or its warehouse is missing, and then item
                    // lines get no warehouse.
                    Sklad sklad = nactenyEshop?.Sklad?.GetDataObject((Torravio.Framework.AXSpace)datovyProstor) as Sklad;

                    bool isNewOrder = objednavka == null;

                    if (isNewOrder)
                    {
                        // Nová objednávka - vytvoření
                        result.IsNew = true;
                        result.Log += $"Vytváření nové objednávky '{orderNumber}'{Environment.NewLine}";

                        // A null return means no document series was found for the currency;
                        // CreateNewOrderAsync has already written ErrorMessage and the log, and
                        // nothing is saved.
                        objednavka = await CreateNewOrderAsync(unifiedOrder, nactenyEshop, eshopRady, roky, meny, sklad, datovyProstor, options, result);

                        if (objednavka == null)
                        {
                            result.Success = false;
                            return result;
                        }
                    }
                    else
                    {
                        // Existující objednávka - kontrola možnosti aktualizace
                        result.IsNew = false;
                        result.Log += $"Objednávka již existuje - kontrola možnosti aktualizace{Environment.NewLine}";

                        // Kontrola, zda je aktualizace povolena pro tento e-shop
                        if (!options.AllowUpdate)
                        {
                            // Counted as a success with the existing Oid while IsUpdated stays
                            // false, so callers can tell a skipped order from an updated one.
                            result.Log += $"Aktualizace není povolena pro tento e-shop{Environment.NewLine}";
                            result.Success = true;
                            result.OrderOid = objednavka.Oid;
                            return result;
                        }

                        // Kontrola, zda lze objednávku aktualizovat podle stavu
                        bool canUpdate = CanUpdateOrder(objednavka, unifiedOrder, options, result);

                        // CanUpdateOrder may also write to result, so it runs only after the
                        // AllowUpdate check has let the order through.
                        if (canUpdate)
                        {
                            result.IsUpdated = true;
                            result.Log += $"Aktualizace objednávky '{orderNumber}'(stav: {objednavka.SystemovyStav}){Environment.NewLine}";

                            // Only the payment method and the first deposit are changed; control
                            // then falls through to the shared save below.
                            await UpdateExistingOrderAsync(objednavka, unifiedOrder, nactenyEshop, datovyProstor, result);
                        }
                        else
                        {
                            // A refusal because of the order state is still reported as success,
                            // with the Oid set and nothing saved.
                            result.Log += $"Objednávka '{orderNumber}' nelze aktualizovat (stav: {objednavka.SystemovyStav}){Environment.NewLine}";
                            result.Success = true;
                            result.OrderOid = objednavka.Oid;
                            return result;
                        }
                    }

                    // Ulož změny
                    if (datovyProstor.Save())
                    {
                        // Success and OrderOid are set only after Save returns true, so a new
                        // order never reports an Oid that was not saved.
                        result.Success = true;
                        result.OrderOid = objednavka.Oid;
                        result.Log += orderNumber + "---->" + objednavka?.ThisString + Environment.NewLine;
                    }
                    else
                    {
                        // The error message prefers the full text of the data space's exception
                        // and falls back to a generic text naming the order number when Save
                        // failed without one.
                        result.Success = false;
                        result.ErrorMessage = datovyProstor.Exception?.ToStringAdv();
                        if (result.ErrorMessage == null)
                            result.ErrorMessage = "Nepodařilo se uložit objednávku '" + orderNumber + "'";
                        result.Log += result.ErrorMessage + Environment.NewLine;

                        if (datovyProstor.Exception != null)
                        {
                            SupervisorCore.LogException(datovyProstor.Exception, LogSeverityEnum.Warning);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including the one AddOrderItems rethrows when an item save
                    // fails, is logged as a warning and turned into a failed result: ErrorMessage
                    // holds only the message, the log holds the full text.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                    result.Success = false;
                    result.ErrorMessage = ex.Message;
                    result.Log += $"Nepodařil se import objednávky '{unifiedOrder.OrderNumber}': {ex.ToStringAdv()}{Environment.NewLine}";
                }
                finally
                {
                    // Runs on every path out of the try block, undoing the Mute call above.
                    SupervisorCore.Talk();
                }
            }

            return result;
        }

        /// <summary>
        /// Vytvoří novou objednávku
        /// </summary>
        private static async Task<ObjednavkaDosla> CreateNewOrderAsync(
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            EshopMenaRada[] eshopRady,
            UcetniRok[] roky,
            Dictionary<string, Mena> meny,
            Sklad sklad,
            DatovyProstor datovyProstor,
            ImportOptions options,
            ImportResult result)
        {
            // Určení řady objednávky
            string rada = Eshop.DejRaduObjednavky(eshop, eshopRady, unifiedOrder.CurrencyCode, null)?.Rada?.Rada;

            // The series is looked up from the e-shop mappings by currency code; without one the
            // method stops before creating any document and returns null, which ImportOrderAsync
            // reports as a failure.
            if (rada == null)
            {
                result.Log += $"Nebyla nalezena řada pro: {unifiedOrder.CurrencyCode} nebo pro: {unifiedOrder.InternalNote}{Environment.NewLine}";
                SupervisorCore.LogEvent("Import objednávky číslo " + unifiedOrder.OrderNumber, $"Nebyla nalezena řada pro: {unifiedOrder.CurrencyCode} nebo pro: {unifiedOrder.InternalNote}", LogSeverityEnum.Low);
                result.ErrorMessage = "Nebyla nalezena řada pro měnu " + unifiedOrder.CurrencyCode;
                return null;
            }

            // The order date falls back to now, and the fiscal year is the one whose inclusive
            // DatumOd to DatumDo range contains the date part, so an order placed late on a year's
            // last day still falls in that year; with no match rok is null when the series is
            // resolved.
            DateTime datumVytvoreni = unifiedOrder.OrderDate ?? DateTime.Now;
            var rok = roky.FirstOrDefault(x => (x.DatumOd <= datumVytvoreni.Date && datumVytvoreni.Date <= x.DatumDo));
            RadaDokladu r = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), rok, rada, datovyProstor);
            var objednavka = Doklad.Poridit<ObjednavkaDosla>(r, 0);
            objednavka.DatumPorizeni = (datumVytvoreni);
            objednavka.Datum = (datumVytvoreni.Date);
            objednavka.DatumDo = (datumVytvoreni.Date);
            // CiziCislo prefers the external number, but HS_Obj and CiziID always hold the e-shop
            // order number, because HS_Obj is the key ImportOrderAsync and StornovatObjednavku
            // search by.
            objednavka.CiziCislo = unifiedOrder.ExternalOrderNumber ?? unifiedOrder.OrderNumber;
            objednavka.HS_Obj = unifiedOrder.OrderNumber;
            objednavka.CiziID = unifiedOrder.OrderNumber;
            objednavka.Popis = unifiedOrder.InternalNote;
            objednavka.Poznamka = unifiedOrder.CustomerNote;
            // The order is blocked when either the options or the incoming model says so; neither
            // can unblock it alone.
            objednavka.JeBlokovan = options.IsBlocked || unifiedOrder.IsBlocked;

            // Nastaví JsouCenySDPH podle toho, zda je uvedena celková cena s DPH
            objednavka.JsouCenySDPH = unifiedOrder.TotalPriceWithVat.HasValue;

            // Nastaví URL administrace eshopu pro tuto objednávku
            if (!string.IsNullOrWhiteSpace(unifiedOrder.AdminUrl))
                objednavka.EshopUrl = unifiedOrder.AdminUrl;

            // Nastav měnu
            if (!string.IsNullOrWhiteSpace(unifiedOrder.CurrencyCode) && meny.TryGetValue(unifiedOrder.CurrencyCode, out Mena mena))
                objednavka.Mena = mena;

            // Nastav ceník
            if (eshop?.Cenik != null)
            {
                objednavka.Cenik = datovyProstor.Query<Cenik>().FirstOrDefault(x => x.Oid == eshop.Cenik.Oid);
            }

            // Zjisti zda lze objednávku schválit automaticky
            bool schvaleno = ObjednavkaDoslaValidace.MuzeAutomatickySchvalitSPoznamkou(objednavka, true);

            // Nastav adresu zákazníka
            await SetOrderAddressesAsync(objednavka, unifiedOrder, eshop, datovyProstor, result);

            // The automatic-approval result computed above is only ever turned off from here on,
            // by a risky subject, a VAT check or a low margin, and never turned back on.
            if (objednavka.Subjekt?.Riskantni ?? false)
            {
                schvaleno = false;
                result.Warnings.Add("Objednávka vyžaduje kontrolu - subjekt je označen jako rizikový");
            }

            // VAT verification data is copied from the company assigned by SetOrderAddressesAsync,
            // so this step has to come after the addresses are set.
            BLOvereniDPHImportu.NactiOvereniDPHZFirmyProImport(objednavka);
            if (BLOvereniDPHImportu.VyzadujeKontroluDPHPoImportu(objednavka))
            {
                schvaleno = false;
                result.Warnings.Add($"Objednávka vyžaduje kontrolu DPH - {objednavka.StavOvereniPlatceDPH} (DIČ {objednavka.DIC})");
            }

            // Nastav dopravu
            SetShippingMethod(objednavka, unifiedOrder, eshop, datovyProstor, result);

            // Zjisti, zda je třeba prověřit marži u tohoto eshopu a řady
            var eshopMenaRada = eshopRady.FirstOrDefault(x => x.Eshop.Oid == eshop.Oid && x.Rada.Rada == objednavka.Rada.Rada);
            // The margin check applies only when a series mapping matches both this e-shop and the
            // order's series and enables it; otherwise the threshold stays null and AddOrderItems
            // skips the comparison.
            bool kontrolaMarze = eshopMenaRada?.KontrolaMarze ?? false;
            double? procentoMarze = kontrolaMarze ? eshopMenaRada?.ProcentoMarze : null;

            // Přidej položky
            AddOrderItems(objednavka, unifiedOrder, eshop, sklad, datovyProstor, kontrolaMarze, procentoMarze, options, result, out bool nizkaMarze);

            // nizkaMarze is set by AddOrderItems when any line falls below the threshold; one such
            // line is enough to withhold approval.
            if (kontrolaMarze)
            {
                if (nizkaMarze)
                {
                    schvaleno = false;
                    result.Warnings.Add("Objednávka má nízkou marži - vyžaduje schválení");
                }
            }

            // Nastav pokud existuje
            AddShippingProduct(objednavka, unifiedOrder, eshop, datovyProstor);

            // Nastav způsob úhrady podle eshopu
            if (unifiedOrder.Payment != null)
            {
                // Code, name, price and the paid flag from the e-shop are handed over as they are;
                // the method on the order picks the matching payment method.
                string kod = unifiedOrder.Payment.Code;
                string nazevZpusobuUhrady = unifiedOrder.Payment.Name;
                decimal? cenaZpusobuUhrady = unifiedOrder.Payment.PriceWithVat;
                bool jeUhrazeno = unifiedOrder.IsPaid;

                // This has to run before AddPaymentProduct, which reads the payment method's
                // product to add the payment line.
                objednavka.UrciZpusobUhradyProEshop(eshop, kod, nazevZpusobuUhrady, cenaZpusobuUhrady, jeUhrazeno);

                // A missing payment method is only logged and does not stop the import; the order
                // is saved without one.
                if (objednavka.ZpusobUhrady == null)
                {
                    result.Log += $"Nenalezen způsob úhrady pro kód '{kod}'{Environment.NewLine}";
                    SupervisorCore.LogEvent("eshop - nenalezena platba", $"Nenalezen způsob úhrady pro kód '{kod}' a název '{nazevZpusobuUhrady}'");
                }

                result.Log += $"Způsob platby: {nazevZpusobuUhrady}{Environment.NewLine}";
            }

            // Nastav pokud existuje
            AddPaymentProduct(objednavka, unifiedOrder);

            // Nastav slevu (%) 
            if (unifiedOrder.DiscountPercent.HasValue)
            {
                // Only a positive percentage is copied, so zero or a negative value leaves the
                // order discount untouched.
                if (unifiedOrder.DiscountPercent.Value > 0)
                    objednavka.Sleva = (float)unifiedOrder.DiscountPercent.Value;
            }

            // Nastav stav objednávky - podle info flagů
            if (options.IsCompleted)
            {
                // Completion takes priority: when IsCompleted and IsCanceled are both set, the
                // order is closed and not cancelled.
                string chyba = null;
                objednavka.Uzavrit(ref chyba);
            }
            else if (options.IsCanceled)
            {
                // When initial states are not imported and the payment is a card type with
                // JeUhradaHotoveKartou, a deposit is added before cancelling.
                if (!options.ImportInitialStates)
                {
                    if (objednavka.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)
                    {
                        if (objednavka.ZpusobUhrady?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
                            objednavka.PridejZalohuPodlePotreby();
                    }
                }

                string chyba = null;
                // The second argument is true exactly when the e-shop gave no paid date.
                objednavka.Stornovat(ref chyba, unifiedOrder.PaidDate == null);
            }
            else
            {
                // An order that is neither completed nor cancelled gets a deposit when the order
                // itself decides one is needed.
                objednavka.PridejZalohuPodlePotreby();
            }

            // Final approval needs the local result, the e-shop series setting applied by
            // ResolveSchvaleno, and a fresh VAT check; any one of them can withhold it.
            objednavka.Schvaleno = Eshop.ResolveSchvaleno(eshop, eshopRady, schvaleno, objednavka.Rada) && !BLOvereniDPHImportu.VyzadujeKontroluDPHPoImportu(objednavka);

            // Cislo is the number assigned from the series, not the e-shop number, so the log
            // shows both numbers across the import.
            result.Log += $"Nová objednávka vytvořena: {objednavka.Cislo}{Environment.NewLine}";

            return objednavka;
        }

        /// <summary>
        /// Aktualizuje existující objednávku
        /// </summary>
        private static async Task UpdateExistingOrderAsync(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            DatovyProstor<ObjednavkaDosla> datovyProstor,
            ImportResult result)
        {
            // Aktualizuj způsob úhrady
            if (unifiedOrder.Payment != null)
            {
                // Only the payment method and its deposit are updated; addresses, items and
                // shipping of an existing order stay as they are.
                result.Log += $"Aktualizace způsobu platby{Environment.NewLine}";

                string kod = unifiedOrder.Payment.Code;
                string nazevZpusobuUhrady = unifiedOrder.Payment.Name;
                decimal? cenaZpusobuUhrady = unifiedOrder.Payment.PriceWithVat;
                bool jeUhrazeno = unifiedOrder.IsPaid;

                // The same call as when creating, so a changed payment code or paid flag from the
                // e-shop resolves to the payment method in the same way.
                objednavka.UrciZpusobUhradyProEshop(eshop, kod, nazevZpusobuUhrady, cenaZpusobuUhrady, jeUhrazeno);

                if (objednavka.ZpusobUhrady == null)
                {
                    result.Log += $"Nenalezen způsob úhrady pro kód '{kod}'{Environment.NewLine}";
                    SupervisorCore.LogEvent("eshop - nenalezena platba", $"Nenalezen způsob úhrady pro kód '{kod}' a název '{nazevZpusobuUhrady}'");
                }

                // Synchronizuj způsob úhrady u evidované zálohy
                var zaloha = datovyProstor.Query<ZalohaVystavena>().Where(x => x.Objednavka.Oid == objednavka.Oid).OrderBy(x => x.Oid).FirstOrDefault();
                // Only the first deposit by lowest Oid receives the new payment method; further
                // deposits of the same order keep theirs.
                if (zaloha != null)
                {
                    zaloha.ZpusobUhrady = objednavka.ZpusobUhrady;
                    result.Log += $"Záloha aktualizována{Environment.NewLine}";
                }
            }

            result.Log += $"Objednávka aktualizována{Environment.NewLine}";

            // Nothing here is awaited, so the method completes synchronously and keeps only the
            // asynchronous signature.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Zkontroluje, zda lze objednávku aktualizovat podle nastavení
        /// </summary>
        private static bool CanUpdateOrder(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder,
            ImportOptions options,
            ImportResult result)
        {
            // The rules are checked in order: a card payment whose JeUhradaHotoveKartou is false
            // allows the update, then the waiting-for-payment state, then the options status list.
            // For example, an order in Schválení with a non-card payment is updatable with the
            // default list but not with upgates options, whose list is null.
            if (objednavka.ZpusobUhrady?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Kartou)
            {
                // Comparing the nullable result with false means that a missing payment method
                // does not pass this rule.
                if (objednavka.ZpusobUhrady?.JeUhradaHotoveKartou == false)
                {
                    return true;
                }
            }

            // Na platbu lze vždy aktualizovat
            if (objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
                return true;

            // Aktualizovat lze jen ve stavech ze seznamu povolených stavů
            return options.AllowedUpdateStatuses != null && options.AllowedUpdateStatuses.Any()
                && options.AllowedUpdateStatuses.Contains(objednavka.SystemovyStav);
        }

        /// <summary>
        /// Nastaví adresy objednávky (fakturační a dodací)
        /// </summary>
        private static async Task SetOrderAddressesAsync(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            DatovyProstor datovyProstor,
            ImportResult result)
        {
            // Without both an invoice address and customer data the order keeps no subject or
            // address, and only a warning is recorded.
            if (unifiedOrder.InvoiceAddress == null && unifiedOrder.Customer == null)
            {
                result.Warnings.Add("Chybí fakturační adresa a informace o zákazníkovi");
                return;
            }

            var addr = unifiedOrder.InvoiceAddress;
            var cust = unifiedOrder.Customer;

            // Sestav jméno z křestního jména a příjmení
            string jmeno = null;

            if (addr != null)
            {
                // First and last name win over the Name field whenever either is present: "Jan"
                // with an empty last name gives "Jan" after Trim, and only when both are blank is
                // Name used.
                jmeno = !string.IsNullOrWhiteSpace(addr.FirstName) || !string.IsNullOrWhiteSpace(addr.LastName)
                       ? $"{addr.FirstName} {addr.LastName}".Trim()
                       : addr.Name;
            }

            // Falls back to the customer's names when the address gave no usable name or there is
            // no address at all.
            if (string.IsNullOrWhiteSpace(jmeno) && cust != null)
            {
                jmeno = $"{cust.FirstName} {cust.LastName}".Trim();
            }

            string firma = addr?.Company;
            // Spaces are removed and letters upper-cased, so "cz 123 45" becomes "CZ12345"; the
            // same normalized values are then used for the company search and stored on the order.
            string ico = addr?.CompanyId?.Replace(" ", "").ToUpper();
            string dic = addr?.VatId?.Replace(" ", "").ToUpper();
            string ulice = addr?.Street;
            string obec = addr?.City;
            string psc = addr?.Zip;
            // The country code is lower-cased, matching the ARES check below and the
            // case-insensitive country lookups.
            string zemeKod = addr?.CountryCode?.ToLower();
            string telefon = cust?.Phone;
            string email = cust?.Email;

            // Doplň kód země do DIČ, pokud tam není (standard EU je 2 písmena)
            if (!string.IsNullOrWhiteSpace(dic) && !string.IsNullOrWhiteSpace(zemeKod) && !Char.IsLetter(dic[0]))
            {
                // Prefixes the country code only when the VAT ID starts with a non-letter:
                // "12345678" with country "cz" becomes "CZ12345678", while "SK2020" stays as it
                // is.
                dic = $"{zemeKod.ToUpper()}{dic}";
            }

            // Fakturační adresa je firma - zkus dohledat nebo založit firmu
            if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
            {
                // Any registration number or VAT ID makes the invoice party a company; without
                // both the private-person branch below is taken.
                Firma f = null;

                // Zkus dohledat firmu podle IČ nebo DIČ
                if (!string.IsNullOrEmpty(ico))
                {
                    // Stored registration numbers are trimmed before comparing, while the incoming
                    // one has already lost all its spaces.
                    f = datovyProstor.Session.Query<Firma>().Where(x => x.Ico.Trim() == ico).FirstOrDefault();
                }

                if (f == null && !string.IsNullOrEmpty(dic))
                {
                    // The VAT ID is tried only when the registration number was missing or found
                    // no company.
                    f = datovyProstor.Session.Query<Firma>().Where(x => x.Dic.Trim() == dic).FirstOrDefault();
                }

                // Firma byla nalezena v DB
                // -> pokusím se ověřit plátce DPH (pokud je DIČ)
                if (f != null && !string.IsNullOrWhiteSpace(dic))
                {
                    // An existing company is re-verified as a VAT payer only when a VAT ID came
                    // with the order.
                    await BLAdresarCore.ZkusOveritPlatceDPHAsync(f, false);
                }

                // Firma nebyla nalezena v DB - založ novou
                if (f == null)
                {
                    // A new company takes the normalized numbers and the company name from the
                    // invoice address before the registry lookups fill in more.
                    f = new Firma(datovyProstor.Session)
                    {
                        Ico = ico,
                        Dic = dic,
                        Nazev = firma
                    };

                    // Načti z ARESu podle kódu země
                    if (!string.IsNullOrWhiteSpace(ico))
                    {
                        // Pro CZ a SK v ARES
                        if (zemeKod == "cz" || zemeKod == "sk")
                        {
                            // The ARES lookup runs only for Czech or Slovak addresses with a
                            // registration number; the flag passed is true for Slovakia.
                            await BLAdresarCore.ZkusNacistZAresuPodleIca(f, zemeKod == "sk");
                        }
                    }

                    // A VAT ID from any country also triggers the VAT payer check on the new
                    // company.
                    if (!string.IsNullOrWhiteSpace(dic))
                    {
                        // Načti i plátce DPH pro EU
                        await BLAdresarCore.ZkusOveritPlatceDPHAsync(f, false);
                    }

                    // A new company gets a default link pointing to itself when it has none, which
                    // then carries the contact e-mail and phone.
                    var vz = f.VychoziVazba;
                    if (vz == null)
                    {
                        vz = new VazbaOsoby(f.Session)
                        {
                            Nadsubjekt = f,
                            Podsubjekt = f
                        };

                        f.VychoziVazba = vz;
                    }

                    if (vz != null)
                    {
                        // CreateIfNull makes sure the e-mail object exists; an e-mail already
                        // present is kept, while the phone number below is always overwritten,
                        // even with null.
                        vz.CreateIfNull("Email");

                        if (String.IsNullOrWhiteSpace(vz.Email.Email))
                            vz.Email.Email = email;

                        vz.CreateIfNull("Telefon1");
                        vz.Telefon1.Cislo = telefon;
                    }

                }

                // Setting Subjekt happens before the names below so that these order-level values
                // are the last ones written.
                if (f != null)
                {
                    objednavka.Subjekt = f;
                }

                // For a company the headquarters addressee and the legal entity name are the
                // company name, and the person's name goes into the second name and the branch
                // name.
                objednavka.SubjektSidlo.Adresat1 = firma;
                objednavka.PravniSubjektJmeno = firma;
                objednavka.PravniSubjektJmeno2 = jmeno;
                objednavka.ProvozovnaJmeno = jmeno;

            }
            else
            {
                // Fakturační adresa je osoba (soukromá osoba)
                // Použij fakturační osobu podle e-shopu
                objednavka.Subjekt = eshop?.SubjektObjednavekBezIca?.GetDataObject(datovyProstor.Session) as Subjekt;

                // Private customers share the subject configured on the e-shop for orders without
                // a registration number, and their own name is kept on the order.
                objednavka.PravniSubjektJmeno = jmeno;

                // The address flag alone is not enough: a company name must also be present,
                // otherwise the person's name becomes the addressee.
                if (addr?.IsCompany == true && !string.IsNullOrWhiteSpace(firma))
                {
                    objednavka.SubjektSidlo.Adresat1 = firma;
                }
                else
                {
                    objednavka.SubjektSidlo.Adresat1 = jmeno;
                }
            }

            // Nastav kontaktní údaje a adresu
            objednavka.ProvozovnaKontaktniTelefon = telefon;
            // Contact data, numbers and street address are written in both branches, overwriting
            // whatever the subject assignment may have filled in.
            objednavka.ProvozovnaKontaktniEmail = email;
            objednavka.Ico = ico;
            objednavka.DIC = dic;
            objednavka.SubjektSidlo.Ulice = ulice;
            objednavka.SubjektSidlo.Obec = obec;
            objednavka.SubjektSidlo.PSC = psc;

            if (!string.IsNullOrEmpty(zemeKod))
            {
                // The country is matched in lower case on both sides; an unknown code sets Zeme to
                // null.
                objednavka.SubjektSidlo.Zeme = datovyProstor.Session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == zemeKod);
            }

            // Dodací adresa je zadaná?
            if (unifiedOrder.DeliveryAddress != null)
            {
                // The delivery address is marked as different only when the e-shop sent one;
                // without it the flag keeps the order's own value.
                objednavka.DodaciAdresaShodna = false;

                SetDeliveryAddress(
                    objednavka,
                    unifiedOrder.DeliveryAddress,
                    datovyProstor);
            }

            // The log says addresses are set even when some lookups, such as the country, found
            // nothing.
            result.Log += $"Adresy nastaveny{Environment.NewLine}";
        }

        /// <summary>
        /// Nastaví dodací adresu
        /// </summary>
        private static void SetDeliveryAddress(
            ObjednavkaDosla objednavka,
            UnifiedAddress deliveryAddr,
            DatovyProstor datovyProstor)
        {
            // The delivery address is written into the order's branch address object, which
            // SetShippingMethod later also uses for the pickup branch ID.
            PostovniAdresa provozovnaAdresa = objednavka.ProvozovnaAdresa;
            // The name is built the same way as for the invoice address: first and last name when
            // either exists, otherwise Name.
            string jmeno = !string.IsNullOrWhiteSpace(deliveryAddr.FirstName) || !string.IsNullOrWhiteSpace(deliveryAddr.LastName)
                          ? $"{deliveryAddr.FirstName} {deliveryAddr.LastName}".Trim()
                          : deliveryAddr.Name;

            string firma = deliveryAddr.Company;

            // With a company the person goes to the first line and the company to the second;
            // without a company and without a name the first line gets the empty company value.
            if (!string.IsNullOrEmpty(firma))
            {
                provozovnaAdresa.Adresat1 = jmeno;
                provozovnaAdresa.Adresat2 = firma;
            }
            else if (string.IsNullOrEmpty(jmeno))
            {
                provozovnaAdresa.Adresat1 = deliveryAddr.Company;
            }
            else
            {
                provozovnaAdresa.Adresat1 = jmeno;
                provozovnaAdresa.Adresat2 = firma;
            }

            // Street, city and postcode are copied unconditionally, so missing values in the
            // delivery address clear them.
            provozovnaAdresa.Ulice = deliveryAddr.Street;
            provozovnaAdresa.Obec = deliveryAddr.City;
            provozovnaAdresa.PSC = deliveryAddr.Zip;

            string zemeKod = deliveryAddr.CountryCode?.ToLower();

            if (!string.IsNullOrEmpty(zemeKod))
            {
                // The country is queried through the address object's own session and matched in
                // lower case; an empty code leaves the current country unchanged.
                provozovnaAdresa.Zeme = provozovnaAdresa.Session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == zemeKod);
            }
        }

        /// <summary>
        /// Nastaví způsob dopravy na objednávku
        /// </summary>
        private static void SetShippingMethod(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            DatovyProstor datovyProstor,
            ImportResult result)
        {
            // Without shipping data the order gets no shipping method, and AddShippingProduct adds
            // no shipping line either.
            if (unifiedOrder.Shipping == null)
                return;

            // A missing code falls back to a fixed code in lower case, so the lookups below still
            // have a key.
            string kod = unifiedOrder.Shipping.Code?.ToLower();
            if (string.IsNullOrWhiteSpace(kod))
                kod = "PREPRAVA".ToLower();

            // The first attempt matches the shipping method's own code in the whole database,
            // case-insensitively.
            ZpusobDodani zpusobDodani = datovyProstor.Query<ZpusobDodani>().FirstOrDefault(x => x.Kod.ToLower() == kod);

            // Dohledání podle nastavení způsobů dodání na e-shopu
            if (zpusobDodani == null)
            {
                // The next attempt uses this e-shop's shipping and payment mappings whose code
                // matches and which point to a shipping method.
                zpusobDodani = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == kod && x.ZpusobDodani != null)?.ZpusobDodani;
            }

            if (zpusobDodani == null && !string.IsNullOrWhiteSpace(unifiedOrder.Shipping.Name))
            {
                // The last attempt compares the shipping name with the mapping codes, for e-shops
                // that send a name where a code is expected.
                zpusobDodani = eshop.ZpusobyDodaniUhrady.FirstOrDefault(x => x.Kod?.ToLower() == unifiedOrder.Shipping.Name?.ToLower() && x.ZpusobDodani != null)?.ZpusobDodani;
            }

            // Assigned even when null, which sends AddShippingProduct into its lookup by e-shop
            // product code.
            objednavka.ZpusobDodani = zpusobDodani;

            if (zpusobDodani != null)
            {
                result.Log += $"Způsob dodání nastaven: {zpusobDodani.Nazev}{Environment.NewLine}";
            }
            else
            {
                result.Log += $"Nenalezen způsob dodání pro kód '{unifiedOrder.Shipping.Code}'{Environment.NewLine}";
            }

            // Nastav externí ID provozovny
            if (!string.IsNullOrWhiteSpace(unifiedOrder.Shipping.ExternalBranchId))
            {
                // The external branch ID is stored on the branch address before the pickup point
                // is resolved from it below.
                objednavka.ProvozovnaAdresa.ExterniIdProvozovny = unifiedOrder.Shipping.ExternalBranchId;
            }

            // Pokud je osobní odběr a existuje IdProvozovny vybere vydejni misto
            if (objednavka.ZpusobDodani?.Typ == TypDodaniEnum.Osobní_odběr && !String.IsNullOrWhiteSpace(objednavka.ProvozovnaAdresa.ExterniIdProvozovny))
            {
                // The pickup point is resolved only for personal pickup and a non-empty branch ID,
                // which may come from this order or be already present on the address.
                objednavka.ResolveVydejniMisto();
            }

        }

        /// <summary>
        /// Přidá položky objednávky
        /// </summary>
        private static void AddOrderItems(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            Sklad sklad,
            DatovyProstor datovyProstor,
            bool kontrolaMarze,
            double? procentoMarze,
            ImportOptions options,
            ImportResult result,
            out bool nizkaMarze)
        {
            // The out flag starts false and becomes true at the first line below the margin
            // threshold.
            nizkaMarze = false;

            // An order without items is still created, with only a warning, and the margin flag
            // stays false.
            if (unifiedOrder.Items == null || !unifiedOrder.Items.Any())
            {
                result.Warnings.Add("Objednávka neobsahuje žádné položky");
                return;
            }

            // Only supported item types are imported; the product and manufacturer lookups are
            // built from them in advance so that every line is resolved without its own database
            // query.
            var supportedItems = unifiedOrder.Items
                .Where(IsSupportedOrderItemType)
                .ToList();
            var productLookup = BuildProductLookup(supportedItems, eshop, datovyProstor, options.ProductPairing);
            var vyrobceLookup = BuildVyrobceLookup(supportedItems, datovyProstor);

            foreach (var item in supportedItems)
            {
                // Each line is created in this data space with the order as its document before
                // product, quantity and price are set.
                var pozadavek = new PozadavekNaProdukt(datovyProstor)
                {
                    Doklad = objednavka
                };

                // The product may be null when the item has no pairing key or was not found with
                // product creation turned off; the line is still added, without a product.
                var produkt = ResolveProductForItem(item, datovyProstor, options, productLookup, vyrobceLookup);

                if (produkt != null)
                    pozadavek.Produkt = produkt;

                if (sklad != null)
                    pozadavek.Sklad = sklad;
                // Requested and actual quantity are both set to the item's quantity.
                pozadavek.Mnozstvi = pozadavek.Pozadovano = (double)item.Quantity;
                // The price with VAT is preferred, then the price without VAT, then zero.
                pozadavek.CenaVynos = item.UnitPriceWithVat ?? item.UnitPriceWithoutVat ?? 0;

                if (item.Name != null)
                    pozadavek.Text1 = item.Name;

                // Kontrola marže
                if (kontrolaMarze)
                {
                    // The line's margin percentage is compared only when a positive threshold is
                    // set: with a threshold of 15 a line at 12 gets a note "Marže < 15 %" and
                    // marks the order as low-margin.
                    if (procentoMarze > 0 && pozadavek.MarzeProcenta < procentoMarze)
                    {
                        nizkaMarze = true;
                        pozadavek.Poznamka = $"Marže < {procentoMarze} %";
                    }
                }

                // A null or zero discount leaves the line discount as it is; any other value is
                // converted to float.
                if (item.Discount != null && item.Discount != 0)
                {
                    pozadavek.Sleva = (float)item.Discount.Value;
                }

                // Every line gets the same VAT group, looked up by a fixed code each time.
                pozadavek.SkupinaDPH = datovyProstor.Session.Query<SkupinaDPH>().FirstOrDefault(x => x.Kod == "PT21");

                // Saving after each line makes a failure stop the import at that line; the
                // exception goes up to ImportOrderAsync's catch.
                if (!datovyProstor.Save())
                    throw datovyProstor.Exception;
            }

            // The logged count is taken from all incoming items.
            result.Log += $"Přidáno {unifiedOrder.Items.Count} položek{Environment.NewLine}";
        }

        private static bool IsSupportedOrderItemType(UnifiedOrderItem item)
        {
            // Items without a type are treated as products; the four named types are matched
            // case-insensitively and every other type is left out of the order.
            return item.Type == null ||
                item.Type.Equals("product", StringComparison.OrdinalIgnoreCase) ||
                item.Type.Equals("commodity", StringComparison.OrdinalIgnoreCase) ||
                item.Type.Equals("service", StringComparison.OrdinalIgnoreCase) ||
                item.Type.Equals("discount", StringComparison.OrdinalIgnoreCase);
        }

        private static Dictionary<string, Produkt> BuildProductLookup(
            List<UnifiedOrderItem> items,
            Eshop eshop,
            DatovyProstor datovyProstor,
            ProductPairing productPairing)
        {
            // Keys are already normalized to lower case, and the case-insensitive comparer makes
            // later lookups tolerant as well.
            var productLookup = new Dictionary<string, Produkt>(StringComparer.OrdinalIgnoreCase);
            // Only items with a non-blank pairing value contribute keys; when none do, no product
            // query runs at all.
            var keys = items
                .Select(x => NormalizeProductKey(GetPairingValue(x, productPairing)))
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()
                .ToHashSet();

            if (!keys.Any())
                return productLookup;

            // For code pairing, codes assigned to products for this e-shop are loaded first, and
            // they win over a product's own code because later matches never replace an existing
            // key.
            if (productPairing == ProductPairing.Code)
            {
                var kody = datovyProstor.Session.Query<KodProduktuEshop>()
                    .Where(x => x.Eshop.Oid == eshop.Oid && x.IDEshop != null);

                foreach (var kod in kody)
                {
                    var key = NormalizeProductKey(kod.IDEshop);

                    if (!string.IsNullOrWhiteSpace(key) && keys.Contains(key) && !productLookup.ContainsKey(key))
                    {
                        productLookup[key] = kod.Produkt;
                    }
                }
            }

            // All products with a non-empty field for the current pairing mode are loaded into
            // memory and matched against the keys in code.
            var products = datovyProstor.Session.Query<Produkt>()
                .Where(x =>
                    (productPairing == ProductPairing.Code && x.Kod != null) ||
                    (productPairing == ProductPairing.Ean && x.EAN != null) ||
                    (productPairing == ProductPairing.SupplierCode && x.KodDodavatele != null) ||
                    (productPairing == ProductPairing.ManufacturerCode && x.KodVyrobce != null))
                .ToArray();

            foreach (var product in products)
            {
                var key = NormalizeProductKey(GetPairingValue(product, productPairing));

                // When several products share the same key, the first one loaded is kept.
                if (!string.IsNullOrWhiteSpace(key) && keys.Contains(key) && !productLookup.ContainsKey(key))
                {
                    productLookup[key] = product;
                }
            }

            return productLookup;
        }

        private static Dictionary<string, Vyrobce> BuildVyrobceLookup(
            List<UnifiedOrderItem> items,
            DatovyProstor datovyProstor)
        {
            // Manufacturer names are matched ordinally after trimming, so names differing only in
            // letter case count as different manufacturers.
            var vyrobceLookup = new Dictionary<string, Vyrobce>(StringComparer.Ordinal);
            var manufacturerNames = items
                .Where(x => !string.IsNullOrWhiteSpace(x.Manufacturer))
                .Select(x => x.Manufacturer.Trim())
                .Distinct()
                .ToHashSet(StringComparer.Ordinal);

            if (!manufacturerNames.Any())
                return vyrobceLookup;

            // Every named manufacturer is loaded and filtered in memory by trimmed name; a
            // duplicate name keeps the first one.
            var vyrobci = datovyProstor.Session.Query<Vyrobce>()
                .Where(x => x.Nazev != null)
                .ToArray()
                .Where(x => manufacturerNames.Contains(x.Nazev.Trim()));

            foreach (var vyrobce in vyrobci)
            {
                var key = vyrobce.Nazev.Trim();

                if (!vyrobceLookup.ContainsKey(key))
                {
                    vyrobceLookup[key] = vyrobce;
                }
            }

            return vyrobceLookup;
        }

        private static Produkt ResolveProductForItem(
            UnifiedOrderItem item,
            DatovyProstor datovyProstor,
            ImportOptions options,
            Dictionary<string, Produkt> productLookup,
            Dictionary<string, Vyrobce> vyrobceLookup)
        {
            // Uses the same normalization as the lookup, so " AB-12 " in the order finds the key
            // "ab-12".
            var key = NormalizeProductKey(GetPairingValue(item, options.ProductPairing));

            if (string.IsNullOrWhiteSpace(key))
                return null;

            if (productLookup.TryGetValue(key, out var produkt))
                return produkt;

            // Without product creation, an unmatched item gets no product and no new record is
            // made.
            if (!options.CreateProducts)
                return null;

            produkt = CreateProductForItem(item, datovyProstor, options.ProductPairing, vyrobceLookup);

            // The new product is registered under its own pairing field, or under the item's code
            // when that field is null, so a later item with the same key in this order reuses it.
            var createdKey = NormalizeProductKey(GetPairingValue(produkt, options.ProductPairing)) ?? NormalizeProductKey(item.Code);

            if (!string.IsNullOrWhiteSpace(createdKey))
            {
                productLookup.TryAdd(createdKey, produkt);
            }

            return produkt;
        }

        private static Produkt CreateProductForItem(
            UnifiedOrderItem item,
            DatovyProstor datovyProstor,
            ProductPairing productPairing,
            Dictionary<string, Vyrobce> vyrobceLookup)
        {
            // Manufacturer stays null for items without a manufacturer name.
            Vyrobce vyrobce = null;

            if (!string.IsNullOrWhiteSpace(item.Manufacturer))
            {
                var manufacturerName = item.Manufacturer.Trim();

                // A missing manufacturer is created once and added to the shared lookup, so later
                // items with the same name share it.
                if (!vyrobceLookup.TryGetValue(manufacturerName, out vyrobce))
                {
                    vyrobce = new Vyrobce(datovyProstor.Session) { Nazev = manufacturerName };
                    vyrobceLookup[manufacturerName] = vyrobce;
                }
            }

            // The new product takes its code, name and manufacturer data from the item, with
            // material group and unit looked up by fixed codes and the standard VAT rate.
            var produkt = new Produkt(datovyProstor.Session)
            {
                Kod = item.Code,
                Nazev = item.Name,
                Vyrobce = vyrobce,
                KodVyrobce = item.ManufacturerCode,
                KodDodavatele = item.SupplierCode,
                MS = datovyProstor.Session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.Kod == "1"),
                DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba,
                Jednotka = datovyProstor.Session.Query<Jednotka>().FirstOrDefault(x => x.Kod.ToLower() == "ks"),
            };

            // For supplier or manufacturer code pairing the product code is generated instead of
            // taking the e-shop code.
            if (productPairing == ProductPairing.SupplierCode || productPairing == ProductPairing.ManufacturerCode)
            {
                produkt.Kod = AplikaceHelperCore.GenerujKodProduktu(produkt);
            }

            return produkt;
        }

        private static string GetPairingValue(UnifiedOrderItem item, ProductPairing productPairing)
        {
            // Code pairing and any other value not listed read the item's Code.
            return productPairing switch
            {
                ProductPairing.Ean => item.Ean,
                ProductPairing.ManufacturerCode => item.ManufacturerCode,
                ProductPairing.SupplierCode => item.SupplierCode,
                _ => item.Code
            };
        }

        private static string GetPairingValue(Produkt product, ProductPairing productPairing)
        {
            // Mirrors the item version so that both sides of a match read the corresponding field.
            return productPairing switch
            {
                ProductPairing.Ean => product.EAN,
                ProductPairing.ManufacturerCode => product.KodVyrobce,
                ProductPairing.SupplierCode => product.KodDodavatele,
                _ => product.Kod
            };
        }

        private static string NormalizeProductKey(string value)
        {
            // Trims and lower-cases with invariant culture; null stays null, and whitespace-only
            // input becomes an empty string.
            return value?.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// Přidá položku dopravy
        /// </summary>
        private static void AddShippingProduct(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder,
            Eshop eshop,
            DatovyProstor datovyProstor)
        {
            if (unifiedOrder.Shipping == null)
                return;

            // A missing shipping price counts as zero.
            decimal suma = unifiedOrder.Shipping.PriceWithVat ?? 0;
            var session = datovyProstor.Session;

            if (objednavka.ZpusobDodani != null)
            {
                // With a known shipping method, a line is added only when the method has a product
                // and the price is positive.
                if (objednavka.ZpusobDodani.Produkt != null && suma > 0)
                {
                    var pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka }
                    ;
                    pozadavek.Produkt = objednavka.ZpusobDodani.Produkt;

                    if (!string.IsNullOrWhiteSpace(unifiedOrder.Shipping.Name))
                        pozadavek.Text1 = unifiedOrder.Shipping.Name;

                    pozadavek.Mnozstvi = 1;
                    pozadavek.CenaVynos = suma;
                }
            }
            else
            {
                // Without a shipping method, the shipping code is looked up among this e-shop's
                // product codes, case-insensitively.
                string kod = unifiedOrder.Shipping.Code?.ToLower();

                if (!string.IsNullOrEmpty(kod))
                {
                    Produkt p = session.Query<KodProduktuEshop>().Where(x => x.IDEshop.ToLower() == kod && x.Eshop.Oid == eshop.Oid).Select(x => x.Produkt).FirstOrDefault();

                    // In this branch a line is added whenever a shipping code exists, whatever the
                    // price.
                    var pozadavek = new PozadavekNaProdukt(session) { Doklad = objednavka }
                    ;
                    pozadavek.Produkt = p;

                    if (!string.IsNullOrWhiteSpace(unifiedOrder.Shipping.Name))
                        pozadavek.Text1 = unifiedOrder.Shipping.Name;

                    pozadavek.Mnozstvi = 1;
                    pozadavek.CenaVynos = suma;
                }
            }
        }

        /// <summary>
        /// Přidá položku způsobu úhrady
        /// </summary>
        private static void AddPaymentProduct(
            ObjednavkaDosla objednavka,
            UnifiedOrderModel unifiedOrder)
        {
            // A payment line needs payment data, a payment method with a product, and a positive
            // price; otherwise nothing is added.
            if (unifiedOrder.Payment == null)
                return;

            if (objednavka.ZpusobUhrady?.Produkt == null)
                return;

            decimal cena = unifiedOrder.Payment.PriceWithVat ?? 0;

            if (cena <= 0)
                return;

            var session = objednavka.Session;

            // The line is created in the order's own session as one unit of the payment method's
            // product at the e-shop price.
            var pozadavek = new PozadavekNaProdukt(session)
            {
                Doklad = objednavka
            }
            ;
            pozadavek.Produkt = objednavka.ZpusobUhrady.Produkt;

            if (!string.IsNullOrWhiteSpace(unifiedOrder.Payment.Name))
                pozadavek.Text1 = unifiedOrder.Payment.Name;

            pozadavek.Mnozstvi = 1;
            pozadavek.CenaVynos = cena;
        }

        /// <summary>
        /// Hromadný import více objednávek
        /// </summary>
        public static async Task<List<ImportResult>> ImportOrdersAsync(
            IEnumerable<UnifiedOrderModel> orders,
            Eshop eshop,
            ImportOptions options = null)
        {
            // Orders are imported one after another, each with its own data space and save, so a
            // failed order does not stop the next one.
            var results = new List<ImportResult>();

            foreach (var unifiedOrder in orders)
            {
                // The same options object, or the per-order defaults when it is null, is used for
                // every order in the batch.
                var result = await ImportOrderAsync(unifiedOrder, eshop, options);
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Stornuje objednávku podle e-shopového čísla
        /// Metoda určená pro služby
        /// </summary>
        /// <param name="orderNumber">Číslo objednávky z e-shopu</param>
        /// <returns>true pokud se objednávka podařila stornovat, false pokud ne</returns>
        public static bool StornovatObjednavku(string orderNumber)
        {
            try
            {
                using (var datovyProstor = new DatovyProstor<ObjednavkaDosla>())
                {
                    // The order is found by the e-shop number stored in HS_Obj; an unknown number
                    // returns false without saving.
                    var objednavka = datovyProstor.Query<ObjednavkaDosla>().FirstOrDefault(x => x.HS_Obj == orderNumber);

                    if (objednavka == null)
                        return false;

                    string chyba = null;
                    // Cancels with the second argument set to true.
                    objednavka.Stornovat(ref chyba, true);

                    // A failed save is logged when it carries an exception and returns false.
                    if (!datovyProstor.Save())
                    {
                        if (datovyProstor.Exception != null)
                        {
                            SupervisorCore.LogException(datovyProstor.Exception, LogSeverityEnum.Warning);
                        }

                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one while opening the data space, is logged and
                // reported as false.
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
                return false;
            }
        }
    }
}
