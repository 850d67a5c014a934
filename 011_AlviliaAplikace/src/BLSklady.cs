/*
 * Checks and repairs stored stock cards by recomputing their figures from product movements and
 * open product requests, and estimates how much of a product can be supplied from its bill of
 * materials. The Api-marked entry points forward to the remote API when Komunikace.API is
 * connected and otherwise run the check or repair locally as a BeziciUloha task, whose log gets
 * the protocol or "OK". Every repair path ends in the four-argument OpravSkladoveKarty, which
 * builds in-memory totals keyed by product and warehouse strings, compares them with the product,
 * group and series/location cards, optionally writes the computed values and deletes surplus group
 * cards, then saves in one call. The availability part walks bill-of-material items recursively
 * over preloaded dictionaries, adding taken amounts to each stock entry's Korekce and reporting
 * the product that runs short.
 */
using Torravio.Framework;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        /// <summary>
        /// Connected clients get the result synchronously from the remote "ZkontrolujSkladoveKarty"
        /// call; otherwise the check-only routine KontrolaSkladovychKaret runs as a local task and
        /// its PrubehBehuUlohy is returned.
        /// </summary>
        [Api]
        public static async Task<PrubehBehuUlohy> ZkontrolujSkladoveKarty ()
        {
            if (Komunikace.API.IsConnected)
                return Komunikace.API.GET<PrubehBehuUlohy>("ZkontrolujSkladoveKarty");
            else
            {
                var vysledek = await BeziciUloha.SpustUlohu(KontrolaSkladovychKaret, true);
                return vysledek;
            }
        }

        /// <summary>
        /// Same as ZkontrolujSkladoveKarty, but on the connected path it awaits GETAsync instead of
        /// blocking on GET; both call the same remote endpoint name.
        /// </summary>
        [Api]
        public static async Task<PrubehBehuUlohy> ZkontrolujSkladoveKartyAsync ()
        {
            if (Komunikace.API.IsConnected)
                return await Komunikace.API.GETAsync<PrubehBehuUlohy>("ZkontrolujSkladoveKarty");
            else
            {
                var vysledek = await BeziciUloha.SpustUlohu(KontrolaSkladovychKaret, true);
                return vysledek;
            }
        }

        /// <summary>
        /// Repair counterpart: the remote "OpravSkladoveKarty" when connected, otherwise the task
        /// overload below, which passes opravit = true.
        /// </summary>
        [Api]
        public static async Task<PrubehBehuUlohy> OpravSkladoveKarty()
        {
            if (Komunikace.API.IsConnected)
                return Komunikace.API.GET<PrubehBehuUlohy>("OpravSkladoveKarty");
            else
            {
                var vysledek = await BeziciUloha.SpustUlohu(OpravSkladoveKarty, true);
                return vysledek;
            }
        }

        /// <summary>
        /// Task body that repairs all products with the wait window shown; an empty protocol is
        /// replaced by "OK", so the task log never stays blank.
        /// </summary>
        public static void OpravSkladoveKarty (PrubehBehuUlohy e)
        {
            string text = null;
            OpravSkladoveKarty(true, ref text, null, true);
            if (string.IsNullOrWhiteSpace(text))
                text = "OK";
            e.TextLogu = text;
        }

        /// <summary>
        /// Check-only twin of the task body above: the same call with opravit = false, so cards are
        /// compared but nothing is written, deleted or saved.
        /// </summary>
        public static void KontrolaSkladovychKaret (PrubehBehuUlohy e)
        {
            string text = null;
            OpravSkladoveKarty(false, ref text, null, true);
            if (string.IsNullOrWhiteSpace(text))
                text = "OK";
            e.TextLogu = text;
        }

        /// <summary>
        /// Repairs only products that have a stock balance whose PosledniZmenaNapoctu is later than
        /// 24 hours before now. It works in batches and shows the accumulated protocol in a dialog.
        /// </summary>
        [GodFunction]
        public static void OpravSkladoveKartyZaPosledniDen()
        {
            var korekce = "";
            var datumOd = DateTime.Now.AddDays(-1);

            // This session, on its own data layer over an existing schema, serves only the product
            // query; each batch is repaired and saved in the session that the four-argument
            // overload opens for itself.
            using (var session = new Session(new SimpleDataLayer(SupervisorCore.GetConnectionProvider(AutoCreateOption.SchemaAlreadyExists, null, false))))
            {
                var produktyOids = session.Query<Produkt>().Where(x => x.SkladoveZustatky.Any(y => y.PosledniZmenaNapoctu > datumOd)).Select(x => x.Oid).ToArray();

                // Batches of 1500 ids keep each vybrane.Contains list bounded. Example: 3200 ids
                // give batches of 1500, 1500 and 200; at i = 3, Skip(4500) is empty and the loop
                // ends. With no ids there is no batch, and the dialog shows an empty text.
                int limit = 1500;
                var pocet = produktyOids.Take(limit).ToArray();

                int i = 0;
                while (pocet.Any())
                {
                    // korekce is passed by ref and only appended to, so the protocol grows across
                    // batches.
                    OpravSkladoveKarty(true, ref korekce, pocet, true);

                    i++;
                    pocet = produktyOids.Skip(i * limit).Take(limit).ToArray();
                }

                SupervisorCore.ShowDialogMessage(korekce, "");
            }
        }

        /// <summary>
        /// Check-only for one product, without a wait window; a null product yields "". With no
        /// differences the result is "" as well, because null += "" gives an empty string.
        /// </summary>
        public static string ZkontrolujSkladoveKartyProduktu (Produkt produkt)
        {
            string vysledek = null;
            if (produkt == null)
                return "";
            OpravSkladoveKarty(false, ref vysledek, new int[] { produkt.Oid }, false);
            return vysledek;
        }

        /// <summary>
        /// Repair of a single product with the same contract as the check above, except that the
        /// cards are written and saved.
        /// </summary>
        public static string OpravSkladoveKartyProduktu (Produkt produkt)
        {
            string vysledek = null;
            if (produkt == null)
                return "";
            OpravSkladoveKarty(true, ref vysledek, new int[] { produkt.Oid }, false);
            return vysledek;
        }

        /// <summary>
        /// Counts the stock cards again from the stock movements and the open requests, as the cards'
        /// own PrepoctiZustatek does (balance, on the way, expected, ordered, reserved; the group cost
        /// amount; batch/location balances), and writes each difference into the protocol. With
        /// opravit the cards get the counted values, cards of products that are no longer stock items
        /// and group cards without cards are deleted, and the changes are saved. Without products all
        /// cards are checked; zobrazitPrubeh shows a wait window meanwhile.
        /// </summary>
        public static void OpravSkladoveKarty (bool opravit, ref string protokol, int[] produkty = null, bool zobrazitPrubeh = false)
        {
            // The wait window is hidden in the finally block, so it closes even when a query or
            // the save throws.
            if (zobrazitPrubeh)
                SupervisorCore.ShowWaitWindow(opravit ? "Oprava skladových karet" : "Kontrola skladových karet");
            try
            {
                using (var session = SupervisorCore.GetSession(false))
                {
                    // null means all products. An empty array is different: vsechny is false and
                    // Contains matches nothing, so no card is checked. vybrane is never null, so
                    // the query expressions can always reference it.
                    bool vsechny = produkty == null;
                    int[] vybrane = produkty ?? new int[0];
                    var napocty = new Dictionary<string, NapocetSkladoveKarty>();
                    // Only stock movements that have both a product and a warehouse are counted.
                    // naCeste marks the issue side of a transfer document with no
                    // VazbaNaPrimovyDokladString; such a movement also counts toward NaCeste of
                    // its target warehouse NaSklad.
                    var pohyby = session.Query<PohybProduktu>().Where(p => p.Produkt != null && p.Sklad != null && !p.NeskladovyPohyb && (vsechny || vybrane.Contains(p.Produkt.Oid)))
                        .Select(p => new { produkt = p.Produkt.Oid, sklad = p.Sklad.Oid, skupina = p.Sklad.Skupina == null ? 0 : p.Sklad.Skupina.Oid, lokace = p.Lokace == null ? 0 : p.Lokace.Oid, serie = p.Serie == null ? 0 : p.Serie.Oid,
                            naSklad = p.NaSklad == null ? 0 : p.NaSklad.Oid, naCeste = p.DP != null && p.DP.JePrevod && p.Strana == DruhPrijemVydejEnum.Výdej && p.VazbaNaPrimovyDokladString == null,
                            strana = (int)p.Strana, mnozstvi = p.Mnozstvi, castka = p.CastkaNaklad }).ToList();
                    foreach (var p in pohyby)
                    {
                        // The balance adds strana * mnozstvi, so the integer value of the Strana
                        // enum acts as each movement's multiplier. The in-transit amount is added
                        // unsigned under the target warehouse's key, which creates a total there
                        // even when that warehouse has no movements of its own.
                        NastavNapocetSkladoveKarty(napocty, KlicSkladoveKarty(p.produkt, p.sklad), n => n.ZustatekMnozstvi += p.strana * p.mnozstvi);
                        if (p.naCeste && p.naSklad != 0)
                            NastavNapocetSkladoveKarty(napocty, KlicSkladoveKarty(p.produkt, p.naSklad), n => n.NaCeste += p.mnozstvi);
                    }
                    // Open requests count only while they are not closed and have no delivered
                    // row. Confirmed quantities on the Příjem side become AvizoMnozstvi; any other
                    // side adds the confirmed quantity to ObjednaneMnozstvi and the reserved
                    // quantity to RezervaceMnozstvi.
                    var pozadavky = session.Query<PozadavekNaProdukt>().Where(p => p.Produkt != null && p.Sklad != null && !p.Uzavreno && p.DodanoRadek == null && (vsechny || vybrane.Contains(p.Produkt.Oid)))
                        .Select(p => new { produkt = p.Produkt.Oid, sklad = p.Sklad.Oid, strana = p.Strana, potvrzeno = p.PotvrzeneMnozstvi, rezervace = p.RezervaceMnozstvi }).ToList();
                    foreach (var p in pozadavky)
                    {
                        NastavNapocetSkladoveKarty(napocty, KlicSkladoveKarty(p.produkt, p.sklad), n =>
                        {
                            if (p.strana == DruhPrijemVydejEnum.Příjem)
                                n.AvizoMnozstvi += p.potvrzeno;
                            else
                            {
                                n.ObjednaneMnozstvi += p.potvrzeno;
                                n.RezervaceMnozstvi += p.rezervace;
                            }
                        });
                    }
                    // Cost amounts are summed per product and warehouse group, reusing the
                    // two-part key; movements in warehouses without a group fall under group 0.
                    // Series/location balances include only movements with a location or a series,
                    // and 0 stands for the missing one. For example, product 12, warehouse 5, no
                    // location and series 7 give "12,5,0,7".
                    var castkySkupin = pohyby.GroupBy(p => KlicSkladoveKarty(p.produkt, p.skupina)).ToDictionary(g => g.Key, g => g.Sum(p => p.strana * p.castka));
                    var zustatkySerii = pohyby.Where(p => p.lokace != 0 || p.serie != 0).GroupBy(p => KlicSerieLokace(p.produkt, p.sklad, p.lokace, p.serie)).ToDictionary(g => g.Key, g => g.Sum(p => p.strana * p.mnozstvi));

                    var text = new System.Text.StringBuilder();
                    var karty = session.Query<SkladovaKarta>().Where(x => vsechny || vybrane.Contains(x.Polozka.Oid)).ToList();
                    // Cards without a product or a warehouse stay out of the lookup. If two cards
                    // share a key, only the first is checked, yet every loaded card is still part
                    // of the final save.
                    var kartyPodleKlice = karty.Where(x => x.Polozka != null && x.Sklad != null).GroupBy(x => KlicSkladoveKarty(x.Polozka.Oid, x.Sklad.Oid)).ToDictionary(x => x.Key, x => x.First());
                    // Group cards reached through cards of products that are no longer stock items
                    // are reported. When repairing, they and their child cards are deleted and
                    // removed from kartyPodleKlice, so the next loop does not check them. In check
                    // mode they remain and are compared as usual.
                    foreach (var skupina in karty.Where(x => x.Polozka != null && !x.Polozka.JeSkladovaPolozka && x.KartaSkupiny != null).Select(x => x.KartaSkupiny).Distinct().ToList())
                    {
                        text.Append(Environment.NewLine + $"Karta skupiny {skupina.Polozka}/{skupina.SkupinaSkladu} neskladového produktu {TextMazani(opravit)}");
                        if (opravit)
                            SmazNeskladovouKartuSkupiny(skupina, kartyPodleKlice);
                    }
                    foreach (var karta in kartyPodleKlice.Values.Where(x => !x.IsDeleted))
                    {
                        // A card with no computed totals gets null, which the comparison treats as
                        // zero for every figure.
                        napocty.TryGetValue(KlicSkladoveKarty(karta.Polozka.Oid, karta.Sklad.Oid), out var napocet);
                        text.Append(ZkontrolujSkladovouKartu(karta, napocet, opravit));
                    }
                    // Group cards are queried directly rather than through the product cards, and
                    // a missing amount leaves castka at 0. After a repair, a group with no
                    // undeleted child card left is deleted too.
                    var kartySkupin = session.Query<SkladovaKartaSkupiny>().Where(x => vsechny || vybrane.Contains(x.Polozka.Oid)).ToList();
                    foreach (var skupina in kartySkupin.Where(x => !x.IsDeleted && x.Polozka != null && x.SkupinaSkladu != null))
                    {
                        castkySkupin.TryGetValue(KlicSkladoveKarty(skupina.Polozka.Oid, skupina.SkupinaSkladu.Oid), out var castka);
                        text.Append(ZkontrolujSkladovouKartuSkupiny(skupina, castka, opravit));
                        if (opravit)
                            SmazSkladovouKartuSkupinyPokudBezOdkazu(skupina);
                    }
                    var kartySerii = session.Query<SkladovaKartaSerieLokace>().Where(x => vsechny || vybrane.Contains(x.Produkt.Oid)).ToList();
                    foreach (var karta in kartySerii.Where(x => x.Produkt != null && x.Sklad != null))
                    {
                        // The key uses 0 for a missing location or series, matching the
                        // projection. A card with neither can never find an entry, because such
                        // movements were excluded above, so it is compared against 0.
                        zustatkySerii.TryGetValue(KlicSerieLokace(karta.Produkt.Oid, karta.Sklad.Oid, karta.Lokace?.Oid ?? 0, karta.Serie?.Oid ?? 0), out var zustatek);
                        text.Append(ZkontrolujSkladovouKartuSerieLokace(karta, zustatek, opravit));
                    }
                    if (opravit)
                        session.Save(karty.Cast<object>().Concat(kartySkupin).Concat(kartySerii).Where(x => !((PersistentBase)x).IsDeleted).ToList());
                    // The text is appended to protokol, not assigned, so callers can collect
                    // several runs in one string.
                    protokol += text.ToString();
                }
            }
            finally
            {
                if (zobrazitPrubeh)
                    SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Variant that lets the card recompute itself with PrepoctiZustatek. It reports where the
        /// prior values, rounded to 3 places, differ from the recomputed ones, and the recomputed
        /// values stay on the card object.
        /// </summary>
        private static string ZkontrolujSkladovouKartu (SkladovaKarta sp)
        {
            var ZustatekMnozstvi = AXMath.Round(sp.ZustatekMnozstvi, 3);
            var RezervaceMnozstvi = AXMath.Round(sp.RezervaceMnozstvi, 3);
            var ObjednaneMnozstvi = AXMath.Round(sp.ObjednaneMnozstvi, 3);
            var AvizoMnozstvi = AXMath.Round(sp.AvizoMnozstvi, 3);
            var NaCeste = AXMath.Round(sp.NaCeste, 3);

            var korekce = "";
            sp.PrepoctiZustatek();
            if (ZustatekMnozstvi != sp.ZustatekMnozstvi)
                korekce += Environment.NewLine + $"\tZůstatek mn karta {ZustatekMnozstvi} pohyby {sp.ZustatekMnozstvi}";
            if (ObjednaneMnozstvi != sp.ObjednaneMnozstvi)
                korekce += Environment.NewLine + $"\tObjednáno mn karta {ObjednaneMnozstvi} pohyby {sp.ObjednaneMnozstvi}";
            if (RezervaceMnozstvi != sp.RezervaceMnozstvi)
                korekce += Environment.NewLine + $"\tRezervace mn karta {RezervaceMnozstvi} pohyby {sp.RezervaceMnozstvi}";
            if (AvizoMnozstvi != sp.AvizoMnozstvi)
                korekce += Environment.NewLine + $"\tAvíza mn karta {AvizoMnozstvi} pohyby {sp.AvizoMnozstvi}";
            if (NaCeste != sp.NaCeste)
                korekce += Environment.NewLine + $"\tNa cestě převod mn karta {NaCeste} pohyby {sp.NaCeste}";

            if (!string.IsNullOrWhiteSpace(korekce))
                return Environment.NewLine + Environment.NewLine + $"Produkt {sp.Polozka} Sklad {sp.Sklad} - {korekce}";

            return "";
        }

        /// <summary>
        /// Same pattern for a group card's cost amount, with the prior amount rounded to 2 places.
        /// </summary>
        private static string ZkontrolujSkladovouKartuSkupiny (SkladovaKartaSkupiny sp)
        {
            var zustatekCastka = AXMath.Round(sp.ZustatekCastka, 2);

            var korekce = "";
            sp.PrepoctiZustatek();
            if (zustatekCastka != sp.ZustatekCastka)
                korekce += Environment.NewLine + $"\tZůstatek částka karta {zustatekCastka} pohyby {sp.ZustatekCastka}";

            if (!string.IsNullOrWhiteSpace(korekce))
                return Environment.NewLine + Environment.NewLine + $"Produkt {sp.Polozka} Skupina skladu {sp.SkupinaSkladu} - {korekce}";

            return "";
        }

        private static string ZkontrolujSkladovouKartuSerieLokace (SkladovaKartaSerieLokace sp)
        {
            var zustatekMnozstvi = AXMath.Round(sp.ZustatekMnozstvi, 3);
            var korekce = "";
            // PotlacitZapsaniPosledniZmenaNapoctu is raised before PrepoctiZustatek, and
            // PosledniZmenaNapoctu is then set to now only when the balance changed.
            sp.PotlacitZapsaniPosledniZmenaNapoctu = true;
            sp.PrepoctiZustatek();
            if (zustatekMnozstvi != sp.ZustatekMnozstvi)
            {
                sp.PosledniZmenaNapoctu = DateTime.Now;
                korekce += Environment.NewLine + $"\tZůstatek karta {zustatekMnozstvi} pohyby {sp.ZustatekMnozstvi}";
            }

            if (!string.IsNullOrWhiteSpace(korekce))
            {
                sp.PosledniZmenaNapoctu = DateTime.Now;
                return Environment.NewLine + Environment.NewLine + $"Serie {sp.Produkt}/{sp.Serie} - Sklad/Lokace {sp.Sklad}/{sp.Lokace} : {korekce}";
            }

            return "";
        }

        private static void SmazSkladovouKartuSkupinyPokudBezOdkazu (SkladovaKartaSkupiny kartaSkupiny)
        {
            // Deletes the group card only when none of its child cards remains undeleted; null or
            // already deleted group cards are left alone.
            if (kartaSkupiny != null && !kartaSkupiny.IsDeleted && !kartaSkupiny.SkladoveKarty.Cast<SkladovaKarta>().Any(x => !x.IsDeleted))
                kartaSkupiny.Delete();
        }

        /// <summary>
        /// Deletes every undeleted child card and then the group card itself. The children are
        /// copied to a list first, so deleting cannot disturb the iteration. Keys are removed from
        /// the lookup using 0 for a missing product or warehouse, and a null dictionary is allowed.
        /// </summary>
        private static void SmazNeskladovouKartuSkupiny (SkladovaKartaSkupiny kartaSkupiny, IDictionary<string, SkladovaKarta> dicSkladoveKartyProdukty)
        {
            if (kartaSkupiny == null || kartaSkupiny.IsDeleted)
                return;
            foreach (var sp1 in kartaSkupiny.SkladoveKarty.Cast<SkladovaKarta>().Where(x => !x.IsDeleted).ToList())
            {
                dicSkladoveKartyProdukty?.Remove(KlicSkladoveKarty(sp1.Polozka?.Oid ?? 0, sp1.Sklad?.Oid ?? 0));
                sp1.Delete();
            }
            kartaSkupiny.Delete();
        }

        /// <summary>
        /// Comma-separated keys keep pairs distinct: (1, 23) gives "1,23" and (12, 3) gives "12,3".
        /// The same format also serves the product/warehouse-group keys of castkySkupin.
        /// </summary>
        private static string KlicSkladoveKarty (int produkt, int sklad)
        {
            return $"{produkt},{sklad}";
        }

        private static string KlicSerieLokace (int produkt, int sklad, int lokace, int serie)
        {
            return $"{produkt},{sklad},{lokace},{serie}";
        }

        /// <summary>
        /// Protocol suffix: repair mode reports the deletion as done, check mode as still due.
        /// </summary>
        private static string TextMazani (bool opravit)
        {
            if (opravit)
                return "byla smazána";

            return "má být smazána";
        }

        /// <summary>
        /// Get-or-create for the totals dictionary followed by the change, so callers only describe
        /// the increment.
        /// </summary>
        private static void NastavNapocetSkladoveKarty (Dictionary<string, NapocetSkladoveKarty> napocty, string klic, Action<NapocetSkladoveKarty> nastav)
        {
            if (!napocty.TryGetValue(klic, out var vysledek))
            {
                vysledek = new NapocetSkladoveKarty();
                napocty.Add(klic, vysledek);
            }
            nastav(vysledek);
        }

        /// <summary>
        /// Compares the card with the totals from movements and requests, both rounded to 3 places,
        /// so differences below that are ignored. Example: a card balance of 5 against totals of
        /// 4.5 gives the line "Zůstatek mn karta 5 pohyby 4.5".
        /// </summary>
        private static string ZkontrolujSkladovouKartu (SkladovaKarta sp, NapocetSkladoveKarty napocet, bool opravit)
        {
            var ZustatekMnozstvi = AXMath.Round(sp.ZustatekMnozstvi, 3);
            var RezervaceMnozstvi = AXMath.Round(sp.RezervaceMnozstvi, 3);
            var ObjednaneMnozstvi = AXMath.Round(sp.ObjednaneMnozstvi, 3);
            var AvizoMnozstvi = AXMath.Round(sp.AvizoMnozstvi, 3);
            var NaCeste = AXMath.Round(sp.NaCeste, 3);

            var spZustatekMnozstvi = AXMath.Round(napocet?.ZustatekMnozstvi ?? 0, 3);
            var spRezervaceMnozstvi = AXMath.Round(napocet?.RezervaceMnozstvi ?? 0, 3);
            var spObjednaneMnozstvi = AXMath.Round(napocet?.ObjednaneMnozstvi ?? 0, 3);
            var spAvizoMnozstvi = AXMath.Round(napocet?.AvizoMnozstvi ?? 0, 3);
            var spNaCeste = AXMath.Round(napocet?.NaCeste ?? 0, 3);

            var korekce = "";
            if (ZustatekMnozstvi != spZustatekMnozstvi)
                korekce += Environment.NewLine + $"\tZůstatek mn karta {ZustatekMnozstvi} pohyby {spZustatekMnozstvi}";
            if (ObjednaneMnozstvi != spObjednaneMnozstvi)
                korekce += Environment.NewLine + $"\tObjednáno mn karta {ObjednaneMnozstvi} pohyby {spObjednaneMnozstvi}";
            if (RezervaceMnozstvi != spRezervaceMnozstvi)
                korekce += Environment.NewLine + $"\tRezervace mn karta {RezervaceMnozstvi} pohyby {spRezervaceMnozstvi}";
            if (AvizoMnozstvi != spAvizoMnozstvi)
                korekce += Environment.NewLine + $"\tAvíza mn karta {AvizoMnozstvi} pohyby {spAvizoMnozstvi}";
            if (NaCeste != spNaCeste)
                korekce += Environment.NewLine + $"\tNa cestě převod mn karta {NaCeste} pohyby {spNaCeste}";

            // On any difference, all five figures are overwritten with the rounded totals,
            // including the ones that already matched.
            if (!string.IsNullOrWhiteSpace(korekce) && opravit)
            {
                sp.ZustatekMnozstvi = spZustatekMnozstvi;
                sp.ObjednaneMnozstvi = spObjednaneMnozstvi;
                sp.RezervaceMnozstvi = spRezervaceMnozstvi;
                sp.AvizoMnozstvi = spAvizoMnozstvi;
                sp.NaCeste = spNaCeste;
            }

            if (!string.IsNullOrWhiteSpace(korekce))
                return Environment.NewLine + Environment.NewLine + $"Produkt {sp.Polozka} Sklad {sp.Sklad} - {korekce}";

            return "";
        }

        /// <summary>
        /// The group cost amount is compared and written at 2 decimal places; a group without
        /// movements is compared with 0.
        /// </summary>
        private static string ZkontrolujSkladovouKartuSkupiny (SkladovaKartaSkupiny sp, decimal zustatekCastka, bool opravit)
        {
            var karta = AXMath.Round(sp.ZustatekCastka, 2);
            var prepocet = AXMath.Round(zustatekCastka, 2);

            var korekce = "";
            if (karta != prepocet)
                korekce += Environment.NewLine + $"\tZůstatek částka karta {karta} pohyby {prepocet}";

            if (!string.IsNullOrWhiteSpace(korekce) && opravit)
                sp.ZustatekCastka = prepocet;

            if (!string.IsNullOrWhiteSpace(korekce))
                return Environment.NewLine + Environment.NewLine + $"Produkt {sp.Polozka} Skupina skladu {sp.SkupinaSkladu} - {korekce}";

            return "";
        }

        private static string ZkontrolujSkladovouKartuSerieLokace (SkladovaKartaSerieLokace sp,
            double zustatekMnozstvi, bool opravit)
        {
            var ZustatekMnozstvi = AXMath.Round(sp.ZustatekMnozstvi, 3);
            var prepocet = AXMath.Round(zustatekMnozstvi, 3);
            var korekce = "";
            // Only a real difference changes the card: the suppression flag is set before the
            // balance is assigned, and PosledniZmenaNapoctu is then written explicitly.
            if (ZustatekMnozstvi != prepocet)
            {
                if (opravit)
                {
                    sp.PotlacitZapsaniPosledniZmenaNapoctu = true;
                    sp.ZustatekMnozstvi = prepocet;
                    sp.PosledniZmenaNapoctu = DateTime.Now;
                }
                korekce += Environment.NewLine + $"\tZůstatek karta {ZustatekMnozstvi} pohyby {prepocet}";
            }

            if (!string.IsNullOrWhiteSpace(korekce))
            {
                return Environment.NewLine + Environment.NewLine + $"Serie {sp.Produkt}/{sp.Serie} - Sklad/Lokace {sp.Sklad}/{sp.Lokace} : {korekce}";
            }

            return "";
        }

        /// <summary>
        /// Looks up the first bill of materials linked to the product. FirstOrDefault yields 0 when
        /// there is none, which the &gt; 0 test turns into the message. Otherwise the preloaded
        /// data drive DejMnozstviKDispozici, which also reports the limiting product, and the
        /// report is built from both.
        /// </summary>
        public static string DejMnozstviKDispoziciPodleKusovniku (int produktOid)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var kusovnikOid = session.Query<VazbaKusovnikProdukt>().Where(x => x.Produkt.Oid == produktOid).Select(x => x.Kusovnik.Oid).FirstOrDefault();
                if (kusovnikOid > 0)
                {
                    var ctx = NactiKusovnikVypocetData(session);
                    string omezujiciProdukt = null;
                    var vysledek = DejMnozstviKDispozici(kusovnikOid, session, ref omezujiciProdukt, ctx);

                    return VytvorDodaciTerminReport(kusovnikOid, vysledek, omezujiciProdukt, ctx);
                }
                else
                    return "Pro tento produkt nebyl nalezen žádný kusovník";
            }
        }

        /// <summary>
        /// Adds to zasoba the component quantities for pocet units of a bill of materials,
        /// recursing into nested bills. Each quantity is floored: PotrebneMnozstvi 0.5 with pocet 3
        /// adds 1, not 1.5, and the nested bill receives the floored count as well. An unknown
        /// kusovnikOid adds nothing, and an item with both a component and a nested bill
        /// contributes both.
        /// </summary>
        private static void RozlozPolotovary(int kusovnikOid, double pocet, System.Collections.Generic.Dictionary<int, ZasobaDTO> zasoba, System.Collections.Generic.Dictionary<int, KusovnikPolozkaDTO[]> kusovniky)
        {
            if (kusovniky.TryGetValue(kusovnikOid, out var polozky))
                foreach (var p in polozky)
                {
                    if (p.KomponentaProduktOid > 0)
                    {
                        var dosr = System.Math.Floor(p.PotrebneMnozstvi * pocet);
                        if (zasoba.TryGetValue(p.KomponentaProduktOid, out var z))
                            zasoba[p.KomponentaProduktOid].Zustatek += dosr;
                        else
                            zasoba.Add(p.KomponentaProduktOid, new ZasobaDTO() { Produkt = p.KomponentaProduktOid, Zustatek = dosr });
                    }

                    if (p.VnorenyKusovnikOid > 0)
                        RozlozPolotovary(p.VnorenyKusovnikOid, System.Math.Floor(p.PotrebneMnozstvi * pocet), zasoba, kusovniky);
                }
        }

        /// <summary>
        /// Recursive availability test. With a known bill of materials, every item must be
        /// available for pozadovaneMnozstvi units. With a product id, that product's stock must
        /// cover the quantity. Anything else, including a bill with no loaded items, counts as
        /// available.
        /// </summary>
        private static bool JeMnozstviKDispozici(int? produktOid, int? kusovnikOid, double pozadovaneMnozstvi, System.Collections.Generic.Dictionary<int, ZasobaDTO> zasobaProduktu, System.Collections.Generic.Dictionary<int, KusovnikPolozkaDTO[]> polozkyKusovniku, System.Collections.Generic.Dictionary<int, int> produktPodleKusovniku, ref int? omezujiciProduktOid)
        {
            if (kusovnikOid > 0 && polozkyKusovniku.TryGetValue(kusovnikOid.Value, out var polozky))
            {
                foreach (var p in polozky)
                {
                    var potrebneMnozstvi = p.PotrebneMnozstvi * pozadovaneMnozstvi;

                    // A nested bill is first covered from positive stock of the product mapped to
                    // it, and only the rest must be producible. Example: 2 per unit for 3 units
                    // needs 6; a stock of 4 supplies 4, and a recursive check runs for the
                    // remaining 2.
                    if (p.VnorenyKusovnikOid > 0)
                    {
                        var dispozVnorenehoKusovniku = 0d;

                        // If the bill has no mapped product, vnorenyProdukt stays 0 and no stock
                        // is used.
                        if (produktPodleKusovniku.TryGetValue(p.VnorenyKusovnikOid, out var vnorenyProdukt) && zasobaProduktu.TryGetValue(vnorenyProdukt, out var z2))
                            if (z2.Mnozstvi > 0)
                                dispozVnorenehoKusovniku = System.Math.Min(potrebneMnozstvi, z2.Mnozstvi);

                        if (potrebneMnozstvi > dispozVnorenehoKusovniku)
                            if (!JeMnozstviKDispozici(null, p.VnorenyKusovnikOid, potrebneMnozstvi - dispozVnorenehoKusovniku, zasobaProduktu, polozkyKusovniku, produktPodleKusovniku, ref omezujiciProduktOid))
                                return false;
                        // The amount taken from stock is added to Korekce only after the nested
                        // check passes. On a false return, additions made earlier in this call
                        // chain remain in the dictionary.
                        if (zasobaProduktu.TryGetValue(vnorenyProdukt, out var z3))
                            z3.Korekce += dispozVnorenehoKusovniku;
                    }

                    if (p.KomponentaProduktOid > 0)
                    {
                        if (!JeMnozstviKDispozici(p.KomponentaProduktOid, null, potrebneMnozstvi, zasobaProduktu, polozkyKusovniku, produktPodleKusovniku, ref omezujiciProduktOid))
                            return false;
                    }
                }
                return true;
            }
            else if (produktOid > 0)
            {
                // Success adds the amount to the entry's Korekce. A missing entry or too little
                // Mnozstvi names this product in omezujiciProduktOid and stops the whole check.
                if (zasobaProduktu.TryGetValue(produktOid.Value, out var zasoba))
                {
                    if (pozadovaneMnozstvi <= zasoba.Mnozstvi)
                    {
                        zasobaProduktu[produktOid.Value].Korekce += pozadovaneMnozstvi;
                        return true;
                    }
                }

                omezujiciProduktOid = produktOid;
                return false;
            }

            // Null ids compare as false in the > 0 tests, so calls with neither a usable bill nor
            // a product end here.
            return true;
        }
    }
}
