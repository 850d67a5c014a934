/*
 * Builds an XML export of product parameter values for one e-shop, plus a wrapper that runs a
 * wider export and logs the outcome. The export reads matching values, reduces them to distinct
 * values with an order number and wraps them in a namespaced root. It then passes that root to
 * UpravRoot and saves it when the e-shop's storage folder exists.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using FluentFTP;
using System.Drawing.Imaging;
using System.Threading.Channels;
using Microsoft.IdentityModel.Tokens;
using System.Net.Http.Json;
using System.Text.Json;
using System.ServiceModel.Channels;
namespace Alvilia.Aplikace
{
    public static partial class KomunikaceSFastcentrikem
    {

        public static XElement ExporHodnotParametruDoFastcentrinku(Eshop eshop)
        {
            using (var session = SupervisorCore.GetSession())
            {
                string ParametrProduktu = "ParameterValue";
                // Reads only values whose parameter is flagged for export and whose product has an
                // exported code for this e-shop, matched by Oid.
                var hodnoty = session.Query<HodnotaParametruProduktu>().Where(x => x.Parametr.ExportovatDoEshopu && x.Produkt.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid)).Select(x => new { x.Hodnota, x.Poradi, PoradiHodnota = x.HodnotaVybrana.Poradi }).ToArray();
                // Null is returned only when nothing matched; if every matched value is blank, an
                // empty root is still saved and returned.
                if (hodnoty.Any())
                {
                    XNamespace i = "http://schemas.netdirect.cz/data/scl/" + ParametrProduktu;
                    XNamespace dt = "urn: schemas - microsoft - com:xml - sql";
                    // "ParameterValue" does not end in "y", so the root name becomes
                    // "ParameterValues", which also names the output file.
                    var diktoriaku = ParametrProduktu.EndsWith("y") ? ParametrProduktu.Substring(0, ParametrProduktu.Length - 1) + "ies" : ParametrProduktu + "s";
                    XElement parametryproduktu = new XElement(i + diktoriaku,
                        new XAttribute(XNamespace.Xmlns + "o", i.NamespaceName),
                         new XAttribute(XNamespace.Xmlns + "sql", dt.NamespaceName));


                    // Each distinct value keeps its smallest order, and a non-positive own order
                    // falls back to the selected value's order; e.g. orders 0 (selected 4) and 7
                    // give 4.
                    var hodnotyprodukty = hodnoty.Where(x => !string.IsNullOrWhiteSpace(x.Hodnota)).GroupBy(x => x.Hodnota).Select(x => new { Hodnota = x.Key, Poradi = x.Min(y => y.Poradi > 0 ? y.Poradi : y.PoradiHodnota) }).ToArray();
                    foreach (var h in hodnotyprodukty)
                    {

                        XElement parametrproduktu = new XElement(i + ParametrProduktu,
                             new XAttribute("nOrder", h.Poradi),
                          new XAttribute("sValue", ZmenHodnotuParametru(h.Hodnota))
                          );
                        parametryproduktu.Add(parametrproduktu);
                    }
                    string foto = eshop.SouboroveUloziste;
                    UpravRoot(ref parametryproduktu, true);
                    if (Directory.Exists(foto))
                        parametryproduktu.Save($@"{foto}\fastcentrik{diktoriaku}.xml");
                    return parametryproduktu;
                }
            }
            return null;
        }

        private static int nVariantId = 1;
        private static int nVariantMaskId = 1;
        private static int nLanguageId = 1029;
       
        [GodFunction]
        public static async Task ExportProduktuSolrozoBezObrazku()
        {
            try
            {
                await ExportDoFastCentrinku(null, 0, true, false, 1);
                SupervisorCore.LogEvent("eshop.example", "full export osobní", LogSeverityEnum.Info);
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and not rethrown.
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
            }
        }
    }
}
