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
            await ExportKatalogu(null, null, false, false);
        }

        /// <summary>
        /// odesle do eshopu stavy objednavek zmenenych od posledni synchronizace
        /// </summary>
        public static async Task ExportStavu(DateTime? odData)
        {
            // Each run gets its own token; a request arriving mid-run overwrites the field, and
            // the end-of-run comparison detects that.
            Guid beh = Guid.NewGuid();
            // A non-null field means a run is in progress; this request only marks that one more
            // run is needed and returns at once.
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
                        // The first ever run has no record yet, so it starts one day back and only
                        // orders changed in the last day are sent.
                        synchronizace = new SchemaSynchronizace(prostor)
                        {
                            Nazev = "objednavkyTordevel",
                            DatumPoslSync = DateTime.Now.AddDays(-1)
                        };
                        synchronizace.Save();
                    }

                    // An explicit date overrides the stored one; with neither, every synchronized
                    // order is sent.
                    DateTime naposled = odData ?? synchronizace.DatumPoslSync ?? DateTime.MinValue;
                    // Taken before the query so changes made while sending are picked up next time
                    // rather than skipped.
                    DateTime zacatek = DateTime.Now;
                    // Only orders that came through a shop synchronization are sent, because their
                    // SyncID identifies them to the shop.
                    List<int> objednavky = prostor.Query<ObjednavkaDosla>()
                        .Where(x => x.GUID.Synchronizace.Any() && x.DatumPosledniZmeny > naposled)
                        .Select(x => x.Oid)
                        .ToList();

                    if (objednavky.Any())
                    {
                        var stavy = new List<Tuple<string, string>>();
                        foreach (int oid in objednavky)
                        {
                            ObjednavkaDosla objednavka = prostor.GetObjectByKey<ObjednavkaDosla>(oid);
                            // An order without a state has nothing to report and is left out.
                            if (objednavka.Stav == null)
                                continue;

                            string syncId = objednavka.GUID?.Synchronizace.FirstOrDefault()?.SyncID;
                            SystemoveStavyObjednavkyEnum systemovyStav = objednavka.Stav.SystemovyStav;

                            if (systemovyStav == SystemoveStavyObjednavkyEnum.Objednano)
                            {
                                stavy.Add(Tuple.Create(syncId, "objednano"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
                            {
                                stavy.Add(Tuple.Create(syncId, "cekanaplatbu"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Kompletace)
                            {
                                if (objednavka.Zalohy.Any())
                                {
                                    // A deposit counts as settled when under 1 remains or it is
                                    // paid in cash or by card; every deposit must qualify.
                                    if (objednavka.Zalohy.All(y => y.CastkaZbyvaUhradit < 1m || (y.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)))
                                    {
                                        stavy.Add(Tuple.Create(syncId, "zaplaceno"));
                                        continue;
                                    }
                                    // Any payment made on any deposit reports part payment; with
                                    // no deposits or no payment the order waits for goods.
                                    if (objednavka.Zalohy.Any(y => y.CastkaUhrazeno > 0m || (y.ZpusobUhrady?.JeUhradaHotoveKartou ?? false)))
                                    {
                                        stavy.Add(Tuple.Create(syncId, "castecnezaplaceno"));
                                        continue;
                                    }
                                }
                                stavy.Add(Tuple.Create(syncId, "cekanazbozi"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění
                                && objednavka.PozadavkyNaProdukt.All(x => x.RezervaceMnozstvi >= x.PotvrzeneMnozstvi))
                            {
                                stavy.Add(Tuple.Create(syncId, "kpredani"));
                            }
                            else if (systemovyStav == SystemoveStavyObjednavkyEnum.Vybaveno)
                            {
                                // Handed over only when every line was delivered on a sale
                                // receipt; any other delivery document means shipped.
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

                        // The sync date moves only when something was sent and the shop accepted
                        // it, so a failed send repeats the same orders.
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
                    // Logging failures are swallowed so the run flag below is always cleared.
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
            // Cleared before the repeat run, otherwise that run would see a run in progress and
            // return.
            beziexportstavuobjednavek = null;
            if (dalsiPozadavek)
                await ExportStavu(null);
        }
    }
}
