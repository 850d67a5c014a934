/*
 * Synchronises products and orders from the Upgates e-shop API into local Produkt and
 * ObjednavkaDosla records, which are kept in XPO sessions wrapped by DatovyProstor. Buy runs
 * through a whole product list in one shared session and saves once at the end. Import handles one
 * product in its own session, including a Polish name and the first image, and returns success as
 * a bool. RefreshStatus finds an order in a dictionary the caller supplies and may mark it for
 * invoicing, saving the caller's session. Each item's work sits between SupervisorCore.Mute and
 * SupervisorCore.Talk, and Talk is in a finally block.
 */
using Torravio.Framework;
using DevExpress.Drawing;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using static Alvilia.Komunikace.Core.UpgatesEshopAPI;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceUpgatesEshop
    {
        /// <summary>
        /// When onlyCreate is true, products whose Code is already in existujiciKodyProduktu are
        /// skipped. Otherwise a Produkt with the same Kod is updated, or a new one is created. An
        /// exception on one product is caught and the loop moves to the next. Changes reach the
        /// database only through the single Save after the loop.
        /// </summary>
        public static async Task Buy(UpgatesEshopProductsAPI.ProductList allProducts, bool onlyCreate, SortedSet<string> existujiciKodyProduktu, DatovyProstor<Produkt> session)
        {
            var log = "";
            foreach (var product in allProducts.Products)
            {
                try
                {
                    // Mute comes before the onlyCreate check, so a skipped product still reaches
                    // finally and calls Talk, which keeps the pair balanced on continue.
                    SupervisorCore.Mute();
                    if (onlyCreate && existujiciKodyProduktu.Contains(product.Code))
                        continue;

                    var produkt = session.Query<Produkt>().FirstOrDefault(x => x.Kod == product.Code);
                    if (produkt == null)
                    {
                        // A new product gets the MaterialovaSkupina and Jednotka stored under key
                        // 1 as defaults.
                        produkt = new Produkt(session)
                        {
                            Kod = product.Code,
                            MS = session.Session.GetObjectByKey<MaterialovaSkupina>(1),
                            Jednotka = session.Session.GetObjectByKey<Jednotka>(1)
                        };
                    }

                    // If there is no "cs" description, a fixed placeholder name is stored instead
                    // of null.
                    produkt.Nazev = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Title ?? "Neznámý název produktu IMPORT UPGATES";
                    produkt.EAN = product.Ean;
                    // CiziOid comes from the "pohodaid" meta and goes through SubstringEx(100); if
                    // that key is missing, the result is null.
                    produkt.CiziOid = product.Metas.FirstOrDefault(x => x.Key == "pohodaid")?.Value.SubstringEx(100);
                    produkt.JePlatny = product.ActiveYn;
                    produkt.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                    // Weight is nullable. A value of 2500 becomes 2.5, and a null weight gives
                    // null, which the ?? turns into 0.
                    produkt.VahaKg = (product.Weight / 1000.0) ?? 0;
                    produkt.Url = product.AdminUrl;
                    produkt.IDpolozkyEshop = product.ProductId;
                    var jedn = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Unit;
                    // The Czech unit code is matched against Jednotka.Kod, and an unknown code
                    // falls back to the unit with key 1. If there is no unit, the current Jednotka
                    // is left as it is.
                    if (jedn != null)
                    {
                        var subjekt = session.Query<Jednotka>().Where(x => x.Kod == jedn).FirstOrDefault();
                        if (subjekt != null)
                            produkt.Jednotka = subjekt;
                        else
                            produkt.Jednotka = produkt.Session.GetObjectByKey<Jednotka>(1);
                    }
                }
                catch (Exception e)
                {
                    log += "Nepodařil se import zboží " + product.Code + ": " + e.Message + Environment.NewLine;
                }
                finally
                {
                    SupervisorCore.Talk();
                }
            }

            // Save returns false on failure and keeps the error on the session. That error is
            // thrown, so the caller sees the failure.
            if (!session.Save())
                throw session.Exception;
        }

        /// <summary>
        /// Metoda provede import produktu do Klasiku, pokud produkt již existuje, aktualizuje jej.
        /// </summary>
        /// <param name="product"></param>
        public static async Task<bool> Import(this UpgatesEshopProductsAPI.Product product)
        {
            string log = "";
            // This is the return value. It becomes false after a failed save or any caught
            // exception.
            bool savedProducts = true;

            var kod = product.Code;
            // The using declaration disposes the session only when the method ends, which is after
            // the awaited file uploads below.
            using var session = new DatovyProstor<Produkt>();
            var polsko = session.Query<Zeme>().FirstOrDefault(x => x.Kod.ToLower() == "pl");
            try
            {
                SupervisorCore.Mute();
                var produkt = session.Query<Produkt>().FirstOrDefault(x => x.Kod == product.Code);
                if (produkt == null)
                {
                    produkt = new Produkt(session)
                    {
                        Kod = product.Code,
                        MS = session.Session.GetObjectByKey<MaterialovaSkupina>(1),
                        Jednotka = session.Session.GetObjectByKey<Jednotka>(1)
                    };
                    // The VAT rate and the supplier with key 30 are set only when the product is
                    // created, so existing records keep their own values. Buy, by contrast, resets
                    // the VAT rate every time.
                    produkt.DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba;
                    produkt.Dodavatel = produkt.Session.GetObjectByKey<Subjekt>(30);
                }
                // The supplier's code is read from the "custom_key_1" meta entry.
                produkt.KodDodavatele = product.Metas.FirstOrDefault(x => x.Key == "custom_key_1")?.Value.SubstringEx(100);

                produkt.EAN = product.Ean;
                produkt.Nazev = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Title ?? "Neznámý název produktu IMPORT UPGATES";

                var cjizyName = product.Descriptions.FirstOrDefault(x => x.Language == "pl")?.Title; //import je právě pro CZ, CIZÍ JAZYK JE PL
                if (cjizyName != null)
                {
                    // An existing Polish localisation is updated rather than a second one added,
                    // so importing again does not create duplicates.
                    var lokalizace = produkt.Lokalizace.FirstOrDefault(x => x.Zeme == polsko);
                    if (lokalizace != null)
                        lokalizace.Nazev = cjizyName;
                    else
                        produkt.Lokalizace.Add(new LokalizaceProduktu(produkt.Session){Zeme = polsko, Nazev = cjizyName});
                }

                // Here CiziOid takes the e-shop ProductId, while Buy fills it from the "pohodaid"
                // meta.
                produkt.CiziOid = product.ProductId;
                produkt.JePlatny = product.ActiveYn;
                produkt.VahaKg = (product.Weight / 1000.0) ?? 0;
                produkt.Url = product.AdminUrl;

                var jedn = product.Descriptions.FirstOrDefault(x => x.Language == "cs")?.Unit;
                if (jedn != null)
                {
                    //najdeme si jednotku v Xpo s jejim Kodem
                    var subjekt = session.Query<Jednotka>().Where(x => x.Kod == jedn).FirstOrDefault();
                    if (subjekt != null)
                        produkt.Jednotka = subjekt;
                    else
                        produkt.Jednotka = produkt.Session.GetObjectByKey<Jednotka>(1);

                }


                // Only the first image that has a non-null Url is used.
                var imageUrl = product.Images.FirstOrDefault(x => x.Url != null)?.Url;

                if (imageUrl != null)
                {
                    var folder = produkt.DejFotogalerii();
                    if (folder != null)
                    {
                        // Only the first file in the product's gallery folder is compared with the
                        // e-shop image.
                        var fileInFolder = folder.Soubory.FirstOrDefault();
                        var soubor = fileInFolder?.Soubor;

                        // With no file, the image is uploaded from the URL into the folder. If the
                        // stored current-version URL differs, the file is re-uploaded. If the URL
                        // matches, nothing is transferred.
                        if (soubor == null)
                        {
                            soubor = await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(
                                imageUrl.ToString(), folder);
                        }
                        else if (soubor.UrlAktualniVerze != imageUrl.ToString())
                        {
                            await DokumentyHelperCore.Implementace.PrehrejSoubor(soubor, imageUrl.ToString());
                        }


                        produkt.GUID.Obrazek = soubor;
                    }
                }

                // Save runs only when there are pending changes, so a product with nothing to
                // change counts as success without a write.
                if (savedProducts && session.NumberOfObjectsToCommit > 0 && !session.Save())
                {
                    // Without an exception object, a plain message with the product code is used.
                    log += session.Exception?.ToStringAdv() ?? " neopdařilo se uložit produkt " + kod;
                    if (session.Exception != null)
                        SupervisorCore.LogException(session.Exception, LogSeverityEnum.Kriticka);

                    savedProducts = false;
                }
            }
            catch (Exception e)
            {
                // Any exception during the import is logged as critical, and the method returns
                // false.
                SupervisorCore.LogException(e, LogSeverityEnum.Kriticka);

                log += "Nepodařil se import produktu " + kod + e.ToStringAdv();
                savedProducts = false;
            }

            finally
            {
                SupervisorCore.Talk();
            }

            return savedProducts;
        }

        /// <summary>
        /// Metoda k objednávce z Upgates najde odpovídající objednávku a pokud splňuje podmínky, aktualizuje její stav v Klasiku na K fakturaci. Pokud nenajde odpovídající objednávku nechává ji být.
        /// </summary>
        /// <param name="order"></param>
        /// <param name="objednavky"></param>
        /// <param name="datovyProstor"></param>
        public static async Task<bool> RefreshStatus(this Orders.Order order, Dictionary<string, ObjednavkaDosla> objednavky, DatovyProstor datovyProstor)
        {
            // The log text starts with a timestamp and collects the outcome for the event recorded
            // at the end.
            var log = "Začátek importu v " + DateTime.Now.ToString() + Environment.NewLine + Environment.NewLine;
            bool savedProducts = true;
            var orderNumber = order.OrderNumber;
            var neuloženo = false;
            try
            {
                SupervisorCore.Mute();
                // Orders missing from the dictionary cause no change. objednavkaDosla then stays
                // null, which is why it is read with ?. further down.
                if (objednavky.TryGetValue(orderNumber, out var objednavkaDosla))
                {
                    // Every listed condition must hold: status id 22, one of the three delivery
                    // codes, a Kompletace or Vyskladnění system state, and approval.
                    if (order.StatusId == 22 && (objednavkaDosla.ZpusobDodani.Kod == "0" || objednavkaDosla.ZpusobDodani.Kod == "PREPRAVA" || objednavkaDosla.ZpusobDodani.Kod == "ALZA"))
                    {
                        if (objednavkaDosla.SystemovyStav == SystemoveStavyObjednavkyEnum.Kompletace || objednavkaDosla.SystemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění)
                        {
                            if (objednavkaDosla.Schvaleno)
                            {
                                // Stav_obj is set by looking up the member by name, so if no such
                                // member exists the state is silently left alone. Prioritni is
                                // still set.
                                objednavkaDosla.ClassInfo.GetMember("Stav_obj")?.SetValue(objednavkaDosla, "K fakturaci");
                                objednavkaDosla.Prioritni = true;
                            }
                        }
                    }
                }

                // This counts every pending object in the caller's session, not only this order.
                neuloženo = datovyProstor.NumberOfObjectsToCommit == 0;
                if (savedProducts == true)
                {
                    if (datovyProstor.NumberOfObjectsToCommit > 0)
                    {
                        if (datovyProstor.Save())
                        {
                            log += orderNumber + "---->" + objednavkaDosla?.ThisString + "  " + objednavkaDosla?.Stav + Environment.NewLine;
                        }
                        else
                        {
                            log += (datovyProstor.Exception?.ToStringAdv() ?? " neopdařilo se uložit objednávku " + orderNumber);
                            if (datovyProstor.Exception != null)
                                SupervisorCore.LogException(datovyProstor.Exception, LogSeverityEnum.Kriticka);

                            savedProducts = false;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e, LogSeverityEnum.Kriticka);
                log += "Nepodařil se změnit stav k fakturaci u objednávky " + orderNumber + e.ToStringAdv();
                savedProducts = false;
            }

            finally
            {
                SupervisorCore.Talk();
            }
            // The event is logged when changes were pending. It is also logged when an exception
            // happened before that check, because neuloženo then keeps its initial false.
            if (neuloženo == false)
            {
                SupervisorCore.LogEvent("Změna stavu objednávky číslo " + orderNumber + " z API Upgates", log);
            }

            return savedProducts;

        }
    }
}
