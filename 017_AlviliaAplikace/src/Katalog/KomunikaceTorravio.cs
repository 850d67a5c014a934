/*
 * Refreshes the stock availability of catalog products from the Verdesign feed for a fixed list of
 * suppliers identified by DIC, and writes one event-log report of the run. The public async method
 * reads the feed path from a CestaKSouboru setting and fetches the feed. It then replaces each
 * found supplier's product-code records and matches each feed item to a single Produkt, first by
 * Kod and then by KodDodavatele. The private helper picks the availability, in-stock flag and
 * quantity for a stock amount. All changes go through one DatovyProstor session and are saved once
 * per supplier.
 */
using System.Net.Sockets;
using System.ServiceModel;
using Torravio.Framework;
using Alvilia.Komunikace;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using DevExpress.Xpo;


namespace Alvilia.Aplikace.Katalog
{
    public class KomunikaceTorravio
    {
        [GodFunction]
        public static async Task AktualizujDostupnostDleVerdesignAsync()
        {
            SupervisorCore.ShowWaitWindow("Probíhá aktualizace dostupnosti z API Verdesign");
            // zprava collects the whole report. It is logged once at the end, even after a caught
            // exception, because the catch sits inside the using block.
            string zprava = "Začátek aktualizace v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            // Holds the code of the feed item being processed, so the save error and the catch
            // message can name the last code reached.
            var kod = string.Empty;

            using (var prostor = new DatovyProstor<KodProduktuProSubjekt>())
            {
                prostor.SuspendAfterSaved = true;

                try
                {
                    var uow = prostor.Session;
                    // When no setting has this code, ftpNastaveni is null and a null path is
                    // passed on to the feed call.
                    var ftpNastaveni = uow.Query<CestaKSouboru>().FirstOrDefault(x => x.Kod == "VerdesignApi");
                    var feedcatalog = await TorravioAPI.GetAvailableProductsAsync(ftpNastaveni?.Cesta);
                    var dodavatele = new string[] { "CZ11938111" };

                    // Keyed by feed code, so each code keeps only its latest problem message. A
                    // later successful match for the same code removes it.
                    Dictionary<string, string> zaznamyProAplikaci = new Dictionary<string, string>();
                    Dictionary<string, string> zaznamyProMazani = new Dictionary<string, string>();

                    for (int c = 0; c < dodavatele.Length; c++)
                    {
                        var ic = dodavatele[c];
                        // An Oid of 0, the default from FirstOrDefault, means no firm has this
                        // DIC, and the supplier is only reported.
                        var oidDodavatele = uow.Query<Firma>().Where(x => x.Dic == ic).Select(x => x.Oid).FirstOrDefault();

                        if (oidDodavatele > 0)
                        {
                            // Every existing record of this supplier is deleted and saved with
                            // the records set below, so they replace the old set rather than
                            // adding to it.
                            var kodyProduktuProDodavatele = uow.Query<KodProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele);

                            foreach (var item in kodyProduktuProDodavatele)
                                item.Delete();

                            // ToDictionary throws on a duplicate Kod, and that exception ends the
                            // whole run through the outer catch. The same holds for the
                            // dictionaries built below.
                            var dostupnosti = uow.Query<DostupnostProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele).ToDictionary(x => x.Kod);
                            var dodavatel = uow.GetObjectByKey<Firma>(oidDodavatele);
                            var dostupnostiTopEshopu = uow.Query<DostupnostProduktu>().ToArray().ToDictionary(x => x.Kod);
                            // Lookups keep every product that shares a code, which is how
                            // ambiguous codes are detected further down.
                            var produktyDleKoduDodavatele = uow.Query<Produkt>().Where(x => !string.IsNullOrEmpty(x.KodDodavatele)).Select(x => new { x.KodDodavatele, x.Oid }).ToArray().ToLookup(x => x.KodDodavatele, x => x.Oid);
                            var produktyDleKodu = uow.Query<Produkt>().Where(x => !string.IsNullOrEmpty(x.Kod)).Select(x => new { x.Kod, x.Oid }).ToArray().ToLookup(x => x.Kod, x => x.Oid);

                            // Existing supplier records whose product has an EAN are keyed by
                            // product Oid. They are reused instead of creating a second record for
                            // the same product.
                            var kodyDoplnkovehoVecnehoZaznamu = uow.Query<KodProduktuProSubjekt>().Where(x => x.Subjekt.Oid == oidDodavatele && x.Produkt.EAN != null).ToArray().ToDictionary(x => x.Produkt.Oid);
                            var oidyNaparovanychProduktu = new List<int>();

                            foreach (var item in feedcatalog.Items)
                            {
                                var hodnotaSkladem = item.amount_in_stock_own;
                                kod = item.code;
                                string nelezenaDostupnost = string.Empty;

                                // A null stock amount is passed as 0, which maps to the
                                // not-in-stock availability unless the supplier-specific rules
                                // decide otherwise.
                                if (TryResolveKodProduktProSubjekt(dostupnostiTopEshopu, dostupnosti, dodavatel, hodnotaSkladem ?? 0, out DostupnostProduktu dostupnost, out bool skladem, out double mnozstvi))
                                {
                                    // Products are matched by Kod first, and KodDodavatele is
                                    // tried only when no product has that Kod. Example: if code A1
                                    // matches no Kod but one KodDodavatele, that product is
                                    // updated. If two products have Kod A1, the run reports "2x"
                                    // and updates neither.
                                    var oidyProduktu = produktyDleKodu.Where(x => x.Key == item.code).SelectMany(x => x);

                                    if (oidyProduktu.Count() == 0)
                                        oidyProduktu = produktyDleKoduDodavatele.Where(x => x.Key == item.code).SelectMany(x => x);

                                    if (oidyProduktu.Count() == 1)
                                    {
                                        oidyNaparovanychProduktu.Add(oidyProduktu.FirstOrDefault());

                                        if (kodyDoplnkovehoVecnehoZaznamu == null || !kodyDoplnkovehoVecnehoZaznamu.TryGetValue(oidyProduktu.FirstOrDefault(), out KodProduktuProSubjekt kodProduktuProSubjekt))
                                        {
                                            var produkt = uow.GetObjectByKey<Produkt>(oidyProduktu.FirstOrDefault());
                                            kodProduktuProSubjekt = new KodProduktuProSubjekt(uow) { Produkt = produkt, Subjekt = uow.GetObjectByKey<Subjekt>(oidDodavatele) };
                                        }

                                        kodProduktuProSubjekt.Skladem = skladem;
                                        // Mnozstvi stores the raw feed stock, not the quantity
                                        // returned by the helper.
                                        kodProduktuProSubjekt.Mnozstvi = hodnotaSkladem ?? 0;
                                        kodProduktuProSubjekt.Dostupnost = dostupnost;
                                        zprava += "V katalogu bylo aktualizováno zboží s kódem " + item.code + Environment.NewLine;
                                        zaznamyProAplikaci.Remove(item.code);
                                    }
                                    else if (oidyProduktu.Count() > 1)
                                    {
                                        var zaznamProMazani = "V katalogu bylo nalezno " + oidyProduktu.Count() + "x zboží s kódem " + item.code + Environment.NewLine;
                                        zaznamyProAplikaci[item.code] = zaznamProMazani;
                                    }
                                    else
                                    {
                                        var zpravaNezalezeno = "V katalogu nebylo nalezno zboží s KodDodavatele " + item.code + Environment.NewLine;
                                        zaznamyProAplikaci[item.code] = zpravaNezalezeno;
                                    }
                                }
                                else
                                {
                                    var dostupnostKolecko = "V katalogu dostupností nebyla nalezena dostupnost Verdesign s kódem " + nelezenaDostupnost + Environment.NewLine;
                                    zaznamyProAplikaci[item.code] = dostupnostKolecko;
                                }
                            }

                            // There is one save per supplier. On failure, the space's exception,
                            // or a new one naming the last code, goes to the catch below.
                            if (!prostor.Save(true))
                                throw prostor.Exception ?? new Exception("Nepodařilo se uložit data v prostoru pro aktualizaci zboží " + kod + " z Verdesign");
                        }
                        else
                        {
                            zprava += "Nepodařilo se najít dodavatele s DICem " + ic + Environment.NewLine;
                        }
                    }

                    // Problem messages go after the per-item update lines, one per feed code.
                    foreach (var item in zaznamyProAplikaci)
                        zprava += item.Value;

                    foreach (var item in zaznamyProMazani)
                        zprava += item.Value;

                    uow = null;
                    zaznamyProAplikaci = null;
                    zaznamyProMazani = null;
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                    // kod here is the last feed code reached before the failure, which may not be
                    // the item that caused it.
                    zprava += "Nepodařila aktualizce dostupnosti pro zboží s EANem " + kod + ex.ToStringAdv() + Environment.NewLine;
                }
            }

            zprava += "Dokončena aktualizace zboží v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            SupervisorCore.LogEvent("Aktualizace zboží Verdesign " + DateTime.Now, zprava);
        }

        /// <summary>
        /// Resolves availability for a stock amount. The supplier-specific rules in
        /// DostupnostProduktuProSubjekt come first; otherwise a default is taken from the global
        /// table by the sign of the amount. Every path returns true. Example: stock 3 with no
        /// supplier rule gives key 10, skladem true and mnozstvi 3, while stock 0 or less gives key
        /// 100 and skladem false.
        /// </summary>
        private static bool TryResolveKodProduktProSubjekt(Dictionary<string, DostupnostProduktu> dostupnosti, Dictionary<string, DostupnostProduktuProSubjekt> dostupnostiprosubjekt, Subjekt subjekt, double dostupneMnozstviTopEshop, out DostupnostProduktu dostupnost, out bool skladem, out double mnozstvi)
        {
            if (DostupnostProduktuProSubjekt.TryResolveKodProduktProSubjekt(dostupnostiprosubjekt, subjekt, null, dostupneMnozstviTopEshop, out dostupnost, out skladem, out mnozstvi))
                return true;

            // If the chosen key is missing from the table, TryGetValue leaves dostupnost null and
            // true is still returned.
            if (dostupneMnozstviTopEshop > 0)
            {
                // Dostupná kvalita = Skladem
                dostupnosti.TryGetValue("10", out dostupnost);

                skladem = true;
                mnozstvi = dostupneMnozstviTopEshop;

                return true;
            }
            else
            {
                // Dostupná kvalita = Není skladem
                dostupnosti.TryGetValue("100", out dostupnost);

                skladem = false;
                mnozstvi = dostupneMnozstviTopEshop;

                return true;
            }
        }
    }
}
