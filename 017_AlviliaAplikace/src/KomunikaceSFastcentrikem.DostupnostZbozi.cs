/*
 * Exports warehouse stock quantities of e-shop products to Fastcentrik as one XML import, limited
 * to stock cards changed since the last recorded run. When Komunikace.API is connected, the same
 * request is first sent through it by name and eshop OID, and the local export then still runs. A
 * SchemaSynchronizace record named katalogTordevel holds the last-run time. That time is read
 * before the query and moved forward only after the upload has been awaited, so an exception
 * leaves it unchanged and the same changes are picked up on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída pro komunikaci s Fastcentrikem.
    /// </summary>
    public static partial class KomunikaceSFastcentrikem
    {
        /// <summary>
        /// Exportuje skladové zásoby produktů změněné od poslední synchronizace.
        /// </summary>
        public static async Task ExportDostupnostiZboziDoFastcentrinkuAsync(int eshopOid)
        {
            if (Komunikace.API.IsConnected)
                await Komunikace.API.GETAsync("ExportDostupnostiZboziDoFastcentrinku", eshopOid);

            using (var s = Torravio.Framework.SupervisorCore.GetSession())
            {
                var eshop =
                    s.Query<Eshop>().FirstOrDefault(x => x.Oid == eshopOid);

                // Used as the element name of each row and in the file name of the saved local
                // copy.
                string nazevSchema = "CommodityStockAvailability";

                var synchronizace =
                    s.Query<SchemaSynchronizace>().FirstOrDefault(x =>
                        x.Nazev == "katalogTordevel" &&
                        x.SmerSynchronizace == SmerSynchronizaceEnum.from_torravio);

                if (synchronizace == null)
                {
                    // A newly created record starts one day back, so the first run exports cards
                    // changed in the last day rather than all cards.
                    synchronizace =
                        new SchemaSynchronizace(s)
                        {
                            Nazev = "katalogTordevel",
                            DatumPoslSync = DateTime.Now.AddDays(-1),
                            SmerSynchronizace = SmerSynchronizaceEnum.from_torravio
                        };

                    synchronizace.Save();
                }

                // The unfiltered branch below runs only when the stored time is null; a new record
                // never takes it because it is given a date.
                DateTime naposled = synchronizace.DatumPoslSync ?? DateTime.MinValue;

                // Taken before the query, so changes written while the export runs carry a later
                // time than the stored mark and are exported next time.
                var dneska = DateTime.Now;

                // Builds an empty list of the anonymous row type so both branches below can assign
                // to one variable; their projections must match this shape exactly.
                var lines =
                    new object[0].Select(x =>
                        new
                        {
                            Oid = (string)null,
                            RodicOid = (string)null,
                            Skladem = 0d,
                            SklademExt = (double?)0,
                            Sklad = (string)null
                        })
                        .ToList();

                if (naposled == DateTime.MinValue)
                {
                    // Selects stock cards of every item that has an e-shop code marked for export
                    // to this eshop, one row per card with its item code and warehouse code.
                    lines = s.Query<SkladovaKarta>().Where(x =>
                            x.Polozka.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid))
                        .Select(x =>
                            new
                            {
                                Oid = x.Polozka.Kod,
                                RodicOid = x.Polozka.RodicVarianty.Kod,
                                Skladem = x.MnozstviKDispozici2,
                                SklademExt = (double?)x.Polozka.Kody.Max(y => y.Mnozstvi),
                                Sklad = x.Sklad.Kod
                            })
                        .ToList();
                }
                else
                {
                    // Same projection as above, with an extra filter on the card's last
                    // recalculation time.
                    lines = s.Query<SkladovaKarta>().Where(x =>
                            x.Polozka.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid) &&
                            x.PosledniZmenaNapoctu > naposled)
                        .Select(x =>
                            new
                            {
                                Oid = x.Polozka.Kod,
                                RodicOid = x.Polozka.RodicVarianty.Kod,
                                Skladem = x.MnozstviKDispozici2,
                                SklademExt = (double?)x.Polozka.Kody.Max(y => y.Mnozstvi),
                                Sklad = x.Sklad.Kod
                            })
                        .ToList();
                }


                // With no rows nothing is written or uploaded, and the sync time is not moved.
                if (lines.Any())
                {
                    XNamespace o = string.Format("http://schemas.netdirect.cz/data/scl/{0}",
                        "Commodity_WarehouseStockAvailability");
                    XNamespace sql = "urn: schemas - microsoft - com:xml - sql";

                    XElement xml = new XElement(o + "CommodityWarehouseStockAvailability",
                        new XAttribute(XNamespace.Xmlns + "o",
                            o.NamespaceName.ToString()),
                        new XAttribute(XNamespace.Xmlns + "sql",
                            sql.NamespaceName.ToString()));

                    foreach (var line in lines)
                    {
                        // If SklademExt is null only the local quantity is used.
                        // Example: 5 + 3 = 8; with MaximalniZustatek 6 the exported value is 6.
                        double mnozstvi = line.Skladem + line.SklademExt.GetValueOrDefault();

                        // The cap applies only when the eshop sets MaximalniZustatek; smaller sums
                        // pass unchanged.
                        if (eshop.MaximalniZustatek != null && mnozstvi > eshop.MaximalniZustatek)
                        {
                            mnozstvi = eshop.MaximalniZustatek.Value;
                        }

                        XElement element =
                            new XElement(o + nazevSchema, new XAttribute("sCode", line.Oid),
                                new XAttribute("sCodeWarehouse", line.Sklad),
                                new XAttribute("nQuantityInStock", mnozstvi))
                            ;
                        xml.Add(element);
                    }

                    var pathToZipFile = eshop.SouboroveUloziste;

                    // The local copy is written only when this directory exists; otherwise this
                    // step is skipped and the upload still happens.
                    if (System.IO.Directory.Exists(pathToZipFile))
                    {
                        xml.Save(pathToZipFile + $@"\fastcentrik{nazevSchema}.xml");
                    }

                    await NahrejDoFastecenrriku(eshop, xml, "universalImport");

                    // The new mark is the time taken before the query, not the time of completion.
                    synchronizace.DatumPoslSync = dneska;
                    synchronizace.Save();
                }
            }
        }
    }
}
