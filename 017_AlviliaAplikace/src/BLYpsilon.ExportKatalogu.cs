/*
 * Sends shop data outward: the available stock of products that have an e-shop item ID, and mapped
 * states of incoming orders that carry a synchronisation record. Both exports share one pattern. A
 * static Guid marker blocks overlapping runs, and a SchemaSynchronizace row found by name holds
 * the last sync time. A start time is taken before reading, and the row is moved to it only after
 * the send is accepted. A request that arrives during a run replaces the marker, so the running
 * call repeats itself once it ends.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public static partial class BLYpsilon
    {
        /// <summary>
        /// export katalogu se zmenami od posledni synchronizace
        /// </summary>
        public static async Task ExportKataloguZmen()
        {
            // No start date and no product list, so the stored synchronisation date is used and
            // may be moved forward.
            await ExportKatalogu(null, null, false, false);
        }

        /// <summary>
        /// Sends the available stock of the shop's products (those with IDpolozkyEshop) in batches.
        /// Without <paramref name="full"/> only products moved or changed since the last catalogue
        /// synchronisation (or since <paramref name="odData"/>) go; <paramref name="oidProduktu"/>
        /// limits the run to those products and then the synchronisation date is not moved. A run
        /// in progress makes another request wait for its end (or run at once with
        /// <paramref name="force"/>).
        /// </summary>
        public static async Task ExportKatalogu(DateTime? odData = null, int[]? oidProduktu = null, bool force = false, bool full = false)
        {
            Guid beh = Guid.NewGuid();
            // While a run is active, this call swaps in its own Guid and returns at once. The
            // running call notices the change at its end and reruns. Several requests during one
            // run collapse into a single rerun with default arguments, so this call's odData,
            // oidProduktu and full values are not used by that rerun.
            if (beziexportkatalogu.HasValue && !force)
            {
                beziexportkatalogu = beh;
                return;
            }
            // With force, the marker is replaced even during an active run, so that earlier run
            // will also rerun when it finishes.
            beziexportkatalogu = beh;

            using (var prostor = VytvorDatovyProstorExportuTordevel(typeof(Produkt)))
            {
                try
                {
                    // A missing row is created dated one day back, so the first run without odData
                    // covers roughly the last day.
                    SchemaSynchronizace synchronizace = prostor.Query<SchemaSynchronizace>().FirstOrDefault(x => x.Nazev == "katalogTordevel");
                    if (synchronizace == null)
                    {
                        synchronizace = new SchemaSynchronizace(prostor.Session)
                        {
                            Nazev = "katalogTordevel",
                            DatumPoslSync = DateTime.Now.AddDays(-1)
                        };
                        synchronizace.Save();
                    }

                    // odData takes priority. If the stored date is null, MinValue makes every
                    // product count as changed.
                    DateTime naposled = odData ?? synchronizace.DatumPoslSync ?? DateTime.MinValue;
                    // Taken before any query, so changes saved during the export fall after the
                    // new checkpoint and are picked up next time.
                    DateTime zacatek = DateTime.Now;
                    bool omezenyVyber = oidProduktu != null;

                    // Products whose e-shop ID is null or empty are never sent.
                    IQueryable<Produkt> dotaz = prostor.Query<Produkt>().Where(x => x.IDpolozkyEshop != null && x.IDpolozkyEshop != "");
                    if (omezenyVyber)
                    {
                        dotaz = dotaz.Where(x => oidProduktu.Contains(x.Oid));
                    }
                    var produkty = dotaz.ToList();
                    // A full run or an explicit product list skips change filtering. Otherwise a
                    // product goes out if it has a movement whose document date is at or after
                    // naposled, or if its own last change is. Movements without a product or
                    // document are ignored.
                    if (!full && !omezenyVyber)
                    {
                        var pohnute = new HashSet<int>(prostor.Query<PohybProduktu>()
                            .Where(x => x.Produkt != null && x.Doklad != null && x.Doklad.Datum >= naposled)
                            .Select(x => x.Produkt.Oid)
                            .ToList());
                        produkty = produkty.Where(x => pohnute.Contains(x.Oid) || x.DatumPosledniZmeny >= naposled).ToList();
                    }

                    // Ordering by Oid gives every run the same batch contents for the same
                    // products.
                    var klice = produkty
                        .OrderBy(x => x.Oid)
                        .Select(x => new TordevelExportProductKey { Oid = x.Oid, Produkt = x.IDpolozkyEshop })
                        .ToList();
                    var davky = new List<TordevelExportBatch>();
                    // Batches are numbered from 1. For example, 250 keys with a batch size of 100
                    // give offsets 0, 100 and 200, so batches 1 to 3 hold 100, 100 and 50 keys. An
                    // empty key list makes no batches.
                    for (int offset = 0, cislo = 1; offset < klice.Count; offset += TordevelExportBatchSize, cislo++)
                    {
                        davky.Add(new TordevelExportBatch(cislo, offset, klice.Skip(offset).Take(TordevelExportBatchSize)));
                    }

                    // The loader queries the batch's products at send time, so stock reflects the
                    // moment each batch is built. ToList runs before the projection, which happens
                    // in memory, and a null KDispozici is sent as 0.
                    var vysledek = await OdesliTordevelDavkyAsync(
                        davky,
                        klice.Count,
                        oids => prostor.Query<Produkt>()
                            .Where(x => oids.Contains(x.Oid))
                            .ToList()
                            .Select(x => new ZustatekTordevel { Oid = x.Oid, Produkt = x.IDpolozkyEshop, Skladem = x.KDispozici ?? 0 })
                            .ToList(),
                        (zustatky, nazev) => PostZustatku(zustatky, nazev),
                        TordevelExportMaxAttempts);

                    if (!vysledek.Uspesny)
                    {
                        // Failed batches are logged as one event with a summary against the total
                        // key count. They do not throw.
                        SupervisorCore.LogEvent("export katalogu - neúspěšné dávky", SestavSouhrnTrvaleNeuspesnychDavek(vysledek.NeuspesneDavky, klice.Count));
                    }
                    // The checkpoint moves to the start time, not the end time, and only when the
                    // helper accepts the result together with whether the run was limited to given
                    // products.
                    if (MuzePosunoutCheckpointTordevel(vysledek, omezenyVyber))
                    {
                        synchronizace.DatumPoslSync = zacatek;
                        synchronizace.Save();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the marker reset below still runs.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                }
            }

            // A different Guid here means another request came in during this run.
            bool dalsiPozadavek = beziexportkatalogu != beh;
            beziexportkatalogu = null;
            if (dalsiPozadavek)
                await ExportKatalogu();
        }

        /// <summary>
        /// odesle do eshopu stavy objednavek zmenenych od posledni synchronizace
        /// </summary>
        public static async Task ExportStavu(DateTime? odData = null)
        {
            // Same guard as the catalogue export, but with no force option.
            Guid beh = Guid.NewGuid();
            if (beziexportstavuobjednavek.HasValue)
            {
                // export uz bezi - po jeho dokonceni se spusti znovu
                beziexportstavuobjednavek = beh;
                return;
            }
            beziexportstavuobjednavek = beh;

            using (var prostor = SupervisorCore.GetSession("export stavu"))
            {
                try
                {
                    SchemaSynchronizace synchronizace = prostor.Query<SchemaSynchronizace>().FirstOrDefault(x => x.Nazev == "objednavkyTordevel");
                    if (synchronizace == null)
                    {
                        synchronizace = new SchemaSynchronizace(prostor)
                        {
                            Nazev = "objednavkyTordevel",
                            DatumPoslSync = DateTime.Now.AddDays(-1)
                        };
                        synchronizace.Save();
                    }

                    DateTime naposled = odData ?? synchronizace.DatumPoslSync ?? DateTime.MinValue;
                    DateTime zacatek = DateTime.Now;
                    // Only orders whose GUID has at least one sync record and that changed
                    // strictly after naposled are selected; the catalogue export compares with >=
                    // instead.
                    List<int> objednavky = prostor.Query<ObjednavkaDosla>()
                        .Where(x => x.GUID.Synchronizace.Any() && x.DatumPosledniZmeny > naposled)
                        .Select(x => x.Oid)
                        .ToList();

                    // With no changed orders, nothing is posted and the date stays put.
                    if (objednavky.Any())
                    {
                        var stavy = new List<Tuple<string, string>>();
                        foreach (int oid in objednavky)
                        {
                            ObjednavkaDosla objednavka = prostor.GetObjectByKey<ObjednavkaDosla>(oid);
                            // Orders without a state are skipped.
                            if (objednavka.Stav == null)
                                continue;

                            // The first sync record's SyncID serves as the e-shop order key and
                            // may be null.
                            string syncId = objednavka.GUID?.Synchronizace.FirstOrDefault()?.SyncID;
                            SystemoveStavyObjednavkyEnum systemovyStav = objednavka.Stav.SystemovyStav;

                            // System states map to fixed e-shop codes. States not handled below
                            // add no entry.
                            if (systemovyStav == SystemoveStavyObjednavkyEnum.Zápis)
                            {
                                stavy.Add(Tuple.Create(syncId, "objednano"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
                            {
                                stavy.Add(Tuple.Create(syncId, "cekanaplatbu"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Kompletace)
                            {
                                // Given deposits, the order is "zaplaceno" when every deposit has
                                // less than 1 left to pay or is paid in cash or by card. It is
                                // "castecnezaplaceno" when any deposit has something paid or is
                                // cash or card. Example: deposits with 0.50 left and with 300 left
                                // but 100 paid give castecnezaplaceno.
                                if (objednavka.Zalohy.Any())
                                {
                                    if (objednavka.Zalohy.All(y => y.CastkaZbyvaUhradit < 1m || (y.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)))
                                    {
                                        stavy.Add(Tuple.Create(syncId, "zaplaceno"));
                                        continue;
                                    }
                                    if (objednavka.Zalohy.Any(y => y.CastkaUhrazeno > 0m || (y.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)))
                                    {
                                        stavy.Add(Tuple.Create(syncId, "castecnezaplaceno"));
                                        continue;
                                    }
                                }
                                // Reached with no deposits, or when none is paid at all.
                                stavy.Add(Tuple.Create(syncId, "cekanazbozi"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění
                                && objednavka.PozadavkyNaProdukt.All(x => x.RezervaceMnozstvi >= x.PotvrzeneMnozstvi))
                            {
                                // Sent only when every product request has a reservation at least
                                // equal to its confirmed quantity; otherwise this order adds no
                                // entry.
                                stavy.Add(Tuple.Create(syncId, "kpredani"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno)
                            {
                                // "predano" only when every request was delivered on a
                                // sales-receipt delivery note, otherwise "odeslano".
                                if (objednavka.PozadavkyNaProdukt.All(x => x.DodanoDoklad is DodaciList dodaciList && dodaciList.Typ == TypDodacihoListuEnum.Prodejka))
                                    stavy.Add(Tuple.Create(syncId, "predano"));
                                else
                                    stavy.Add(Tuple.Create(syncId, "odeslano"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Zrušeno)
                            {
                                stavy.Add(Tuple.Create(syncId, "storno"));
                            }
                        }

                        // Nothing is posted when no entries were built, and the date moves only
                        // when PostStavuObjednavek returns true.
                        bool prijato = stavy.Any() && await PostStavuObjednavek(stavy.ToArray());
                        if (prijato)
                        {
                            synchronizace.DatumPoslSync = zacatek;
                            synchronizace.Save();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logging is guarded too, so a logging failure cannot skip the marker reset.
                    try
                    {
                        SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                    }
                    catch
                    {
                    }
                }
            }

            // behem exportu prisel dalsi pozadavek - export se zopakuje
            bool dalsiPozadavek = beziexportstavuobjednavek != beh;
            // The rerun starts from the stored date, not from this call's odData.
            beziexportstavuobjednavek = null;
            if (dalsiPozadavek)
                await ExportStavu(null);
        }
    }
}
