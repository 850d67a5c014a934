/*
 * Builds FastCentrik XML exports from data read through a fresh XPO session: price lists, stock
 * availabilities, product parameters and product variants each become a root element holding one
 * child per record. The export methods share one pattern. They derive the root name by pluralizing
 * a singular tag and bind the "o" and "sql" prefixes. They then add the records and pass the root
 * through UpravRoot by reference. Finally they save it into the e-shop's file storage directory
 * when that directory exists, and return it either way. Separately, order pages are pulled one by
 * one through a caller-supplied loader until an empty page appears, and a batch job rewrites
 * FastCentrik product names from parameter values.
 */
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceSFastcentrikem
    {
        /// <summary>
        /// Collects the price lists to export from three sources. The first is the catalog price
        /// lists whose codes come from the e-shop's settings. The second is one entry per customer
        /// registered on the e-shop, or only the one whose Oid equals subjekt when it is non-zero.
        /// The third is a fixed public entry. Each entry carries a Guid as sExternalRecordId and a
        /// name, with the discount always written as 0 and bDoNotDiscountOther false.
        /// </summary>
        public static XElement ExporCenikuDoFastcentrinku(Eshop eshop, int subjekt = 0)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                string nazev = "Pricelist";

                string KodCenikuProFastcentrik = GetKodCenikuProFastcentrik(eshop);
                string KodKatalogCenikuProFastcentrik = GetKodKatalogCenikuProFastcentrik(eshop);
                // A price list whose code matches either setting is taken; the query runs when it
                // is projected into the list below.
                var cenik = session.Query<Cenik>().Where(x => x.Kod == KodCenikuProFastcentrik || x.Kod == KodKatalogCenikuProFastcentrik);
                var seznamCeniku = cenik.Select(x => new { Oid = x.GUID.GUID, Nazev = x.Nazev }).ToList();

                var dealersQ = session.Query<Subjekt>().Where(x => x.RegistrovanyNaEshopu);
                if (subjekt != 0)
                {
                    dealersQ = dealersQ.Where(x => x.Oid == subjekt);
                }
                // Customer names are prefixed with "Ceník " so they read as price list names. The
                // projection has the same property names and types as the one above, so both lists
                // share one anonymous type and can be merged.
                var seznamOdberatelu = dealersQ.Select(x => new { Oid = x.GUID.GUID, Nazev = "Ceník " + x.ThisString }).ToList();

                // Union drops entries equal in both Oid and Nazev, since anonymous types compare
                // by all their properties; two entries sharing only a Guid both stay.
                seznamCeniku = seznamCeniku.Union(seznamOdberatelu).ToList();

                // The public entry is added after the merge, so it is never removed as a duplicate
                // and always comes last.
                seznamCeniku.Add(new { Oid = Guid.Empty, Nazev = "Cenik pro veřejnost" });

                if (seznamCeniku.Any())
                {

                    XNamespace cns = "http://schemas.netdirect.cz/data/scl/" + nazev;
                    XNamespace sqlns = "urn: schemas - microsoft - com:xml - sql";

                    // A trailing "y" becomes "ies" and anything else gets "s"; "Pricelist" gives
                    // "Pricelists", so the file is saved as fastcentrikPricelists.xml.
                    string nazevMnozneCislo = nazev.EndsWith("y") ? nazev.Substring(0, nazev.Length - 1) + "ies" : nazev + "s";
                    XElement root = new XElement(cns + nazevMnozneCislo,
                               new XAttribute(XNamespace.Xmlns + "o", cns.NamespaceName),
                               new XAttribute(XNamespace.Xmlns + "sql", sqlns.NamespaceName));

                    foreach (var cennik in seznamCeniku)
                    {
                        XElement element = new XElement(cns + nazev,
                            new XAttribute("sExternalRecordId", cennik.Oid),
                            new XAttribute("sName", cennik.Nazev),
                            new XAttribute("nDiscount", 0),
                            new XAttribute("bDoNotDiscountOther", false)
                            );
                        root.Add(element);
                    }


                    string adresar = eshop.SouboroveUloziste;

                    // UpravRoot receives root by reference, so the element saved and returned is
                    // whatever it leaves in root, possibly a different instance.
                    UpravRoot(ref root, false);

                    // When the storage directory is missing, no file is written but the XML is
                    // still returned to the caller.
                    if (Directory.Exists(adresar))
                    {
                        root.Save($@"{adresar}\fastcentrik{nazevMnozneCislo}.xml");
                    }

                    return root;
                }
                return null;
            }
        }

        /// <summary>
        /// Writes one StockAvailability element per availability record with no filter, so records
        /// not meant for the feed are still written and carry bExportToFeed false. Each element
        /// nests a Bodies/Body pair holding the name, description and language id.
        /// </summary>
        public static XElement ExporDostupnostiDoFastcentrinku(Eshop eshop)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                string nazev = "StockAvailability";

                // The query is deferred: Any() and the foreach below each execute it against the
                // session.
                var dostupnosti = session.Query<DostupnostProduktu>().Select(x => new { x.Oid, x.Kod, x.Nazev, popis = x.Popis, dostupnostvednech = x.DostupnostVDnech, lzeobjednat = x.JeMozneObjednatProdukt, exportovat = x.ExportovatDoFeedu, x.NezobrazovatNaEshopu });

                if (dostupnosti.Any())
                {


                    XNamespace cns = "http://schemas.netdirect.cz/data/scl/" + nazev;
                    XNamespace sqlns = "urn: schemas - microsoft - com:xml - sql";

                    // "StockAvailability" ends in "y", giving "StockAvailabilities" for the root
                    // and the file name.
                    string nazevMnozneCislo = nazev.EndsWith("y") ? nazev.Substring(0, nazev.Length - 1) + "ies" : nazev + "s";
                    XElement root = new XElement(cns + nazevMnozneCislo,
                               new XAttribute(XNamespace.Xmlns + "o", cns.NamespaceName),
                               new XAttribute(XNamespace.Xmlns + "sql", sqlns.NamespaceName));

                    foreach (var dostupnost in dostupnosti)
                    {
                        // bShowOnFE is the negation of NezobrazovatNaEshopu, so a record flagged
                        // as hidden exports false.
                        XElement element = new XElement(cns + nazev,
                            new XAttribute("sExternalRecordId", dostupnost.Oid),
                            new XAttribute("bExportToFeed", dostupnost.exportovat),
                            new XAttribute("nCountExpeditionDays", Convert.ToInt32(dostupnost.dostupnostvednech)),
                            new XAttribute("bBuyAble", dostupnost.lzeobjednat),
                            new XAttribute("bShowOnFE", !dostupnost.NezobrazovatNaEshopu),
                            new XAttribute("sCode", aplexcodeprefix(dostupnost.Kod)),
                            new XElement(cns + "Bodies",
                            new XElement(cns + "Body",
                            new XAttribute("sName", dostupnost.Nazev),
                            new XAttribute("sDescription", dostupnost.popis ?? ""),
                            new XAttribute("nLanguageId", nLanguageId)
                            ))
                            );
                        root.Add(element);
                    }

                    string adresar = eshop.SouboroveUloziste;

                    UpravRoot(ref root, false);

                    if (Directory.Exists(adresar))
                    {
                        root.Save($@"{adresar}\fastcentrik{nazevMnozneCislo}.xml");
                    }

                    return root;
                }
                return null;
            }
        }


        /// <summary>
        /// Only parameters with a non-null code that are marked for export are written, and
        /// bShowTheFilter follows ParametrickyFiltr. Unlike the price list and availability
        /// exports, UpravRoot is called with true here.
        /// </summary>
        public static XElement ExporParametruDoFastcentrinku(Eshop eshop)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                string nazev = "Parameter";

                var parametry = session.Query<ParametrProduktu>().Where(x => x.Kod != null).Where(x => x.ExportovatDoEshopu).Select(x => new { x.Oid, x.Kod, x.Nazev, x.ParametrickyFiltr });

                if (parametry.Any())
                {

                    XNamespace cns = "http://schemas.netdirect.cz/data/scl/" + nazev;
                    XNamespace sqlns = "urn: schemas - microsoft - com:xml - sql";

                    string nazevMnozneCislo = nazev.EndsWith("y") ? nazev.Substring(0, nazev.Length - 1) + "ies" : nazev + "s";
                    XElement root = new XElement(cns + nazevMnozneCislo,
                               new XAttribute(XNamespace.Xmlns + "o", cns.NamespaceName),
                               new XAttribute(XNamespace.Xmlns + "sql", sqlns.NamespaceName));

                    foreach (var parametr in parametry)
                    {
                        XElement element = new XElement(cns + nazev,
                            new XAttribute("sExternalRecordId", parametr.Oid),
                            new XAttribute("bShowTheFilter", parametr.ParametrickyFiltr),
                            new XAttribute("sCode", aplexcodeprefix(parametr.Kod)),
                            new XElement(cns + "Bodies",
                            new XElement(cns + "Body",
                            new XAttribute("sName", parametr.Nazev),
                            new XAttribute("nLanguageId", nLanguageId)
                            ))
                            );
                        root.Add(element);
                    }

                    string adresar = eshop.SouboroveUloziste;

                    UpravRoot(ref root, true);

                    if (Directory.Exists(adresar))
                    {
                        root.Save($@"{adresar}\fastcentrik{nazevMnozneCislo}.xml");
                    }

                    return root;
                }
                return null;
            }
        }

        /// <summary>
        /// Removes three byte values from the UTF-8 encoding of the string before decoding it back.
        /// All three are below 0x80, and in UTF-8 such bytes only stand alone as whole characters,
        /// never inside a multibyte sequence, so every other character survives intact. For
        /// example, "a", char 0x0b, "b" returns "ab".
        /// </summary>
        private static string GetXmlString(string url)
        {
            byte[] invalid = new byte[] { 0x02, 0x03, 0x0b };

            return Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(url).Where(x => !invalid.Contains(x)).ToArray());
        }


        /// <summary>
        /// For every product with at least one exported FastCentrik e-shop code, rewrites the name
        /// on its first FastCentrik code. The name is built from the manufacturer and the profile,
        /// width, height, diameter, li and si parameter values, each trimmed. The name changes only
        /// when manufacturer, profile, width, height and diameter are all non-blank; li and si may
        /// be missing.
        /// </summary>
        [GodFunction]
        public static void ZmenaNazvuNaEshopuSolrozo()
        {
            using (DatovyProstor ds = new DatovyProstor())
            {
                foreach (var produkt in ds.Query<Produkt>().Where(x => x.KodyEshop.Any(y => y.Exportovat && y.Eshop.Typ == EshopyEnum.Fastcentrik)))
                {
                    string vyrobce = produkt.Vyrobce?.Nazev;
                    var kodEshopu = produkt.KodyEshop.FirstOrDefault(x => x.Eshop.Typ == EshopyEnum.Fastcentrik);
                    if (kodEshopu != null)
                    {
                        string profil = produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "profile")?.Hodnota?.Trim();
                        string sirka = produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "width")?.Hodnota?.Trim();
                        string vyska = produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "height")?.Hodnota?.Trim();
                        string prumer = produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "diameter")?.Hodnota?.Trim();
                        string li = produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "li")?.Hodnota?.Trim();
                        string si = produkt.HodnotyParametru.FirstOrDefault(x => x.Parametr.Kod == "si")?.Hodnota?.Trim();

                        if (!(string.IsNullOrWhiteSpace(vyrobce) || string.IsNullOrWhiteSpace(profil) || string.IsNullOrWhiteSpace(sirka) || string.IsNullOrWhiteSpace(vyska) || string.IsNullOrWhiteSpace(prumer)))
                        {
                            // Example: manufacturer "M", profile "P", width "205", height "55",
                            // diameter "16", li "91", si "V" gives "M P 205/55 R16 91V"; without
                            // li and si the name ends in "R16 " with a trailing space.
                            kodEshopu.Nazev = $"{vyrobce} {profil} {sirka}/{vyska} R{prumer} {li}{si}";

                        }
                    }
                }
                // Changes are committed once, after every product has been processed.
                ds.CommitChanges();
            }
        }

        /// <summary>
        /// Builds an Attribute element for a commodity variant from a code, the shared nVariantId
        /// value and the given order position.
        /// </summary>
        private static XElement VytvorAtributKomodity(XNamespace cns, string kod, int poradi)
        {
            return new XElement(cns + "Attribute",
                            new XAttribute("sCode", kod),
                            new XAttribute("nVariantId", nVariantId),
                            new XAttribute("nOrder", poradi)
                            );
        }

        public static string DejNazevSouboru(VerzeSouboru s)
        {
            return s.Soubor.CelyNazev;
        }

        /// <summary>
        /// Writes one Commodity element per product that has a variant parent, linking it to the
        /// parent's Oid through sExternalCommodityMasterId. produkty only decides the flag passed
        /// to UpravRoot: true when it is null or empty.
        /// </summary>
        public static XElement ExportVariantZboziDoFastcentrinku(Eshop eshop, int[] produkty = null)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                string nazev = "Commodity";

                // Ordering by parent keeps all variants of one parent consecutive, which the
                // running counter below relies on; the order within one parent is not specified.
                var variantyazbozi = session.Query<Produkt>().Where(x => x.RodicVarianty != null).OrderBy(x => x.RodicVarianty.Oid).Select(x => new { x.Oid, Rodic = x.RodicVarianty.Oid, x.Poradi });

                if (variantyazbozi.Any())
                {
                    XNamespace cns = $"http://schemas.netdirect.cz/data/scl/{nazev}Variant";
                    XNamespace sqlns = "urn: schemas - microsoft - com:xml - sql";

                    string nazevMnozneCislo = nazev.EndsWith("y") ? nazev.Substring(0, nazev.Length - 1) + "ies" : nazev + "s";
                    XElement root = new XElement(cns + nazevMnozneCislo,
                               new XAttribute(XNamespace.Xmlns + "o", cns.NamespaceName),
                               new XAttribute(XNamespace.Xmlns + "sql", sqlns.NamespaceName));

                    // poradi counts variants within the current parent group, and minuleRodic
                    // remembers that group's parent Oid.
                    int poradi = 0;
                    int minuleRodic = 0;

                    foreach (var produktvariantazbozi in variantyazbozi)
                    {
                        // Example: parents 5, 5, 7 give counters 1, 2, 1. If the first parent Oid
                        // were 0, the else branch would run, and 0 + 1 still gives 1.
                        if (produktvariantazbozi.Rodic != minuleRodic)
                        {
                            poradi = 1;
                        }
                        else
                        {
                            poradi++;
                        }

                        XElement element = new XElement(cns + nazev,
                            new XAttribute("sExternalRecordId", produktvariantazbozi.Oid),
                            new XAttribute("sExternalCommodityMasterId", produktvariantazbozi.Rodic),
                            new XAttribute("nOrderSlave", produktvariantazbozi.Poradi ?? poradi)
                            );

                        root.Add(element);

                        minuleRodic = produktvariantazbozi.Rodic;
                    }


                    string adresar = eshop.SouboroveUloziste;

                    UpravRoot(ref root, produkty?.Any() != true);

                    if (Directory.Exists(adresar))
                    {
                        // Unlike the other exports, the file name uses the singular plus
                        // "Variant", giving fastcentrikCommodityVariant.xml, while the root
                        // element is still named "Commodities".
                        root.Save($@"{adresar}\fastcentrik{nazev + "Variant"}.xml");
                    }

                    return root;
                }
                return null;
            }
        }

        /// <summary>
        /// Requests pages 1, 2, 3 and so on through nactiStranku and returns their roots in page
        /// order, stopping at the first page without any Order element; that empty page is not
        /// included. Elements are matched by local name only, so any namespace is accepted.
        /// nactiStranku must return a non-null element, since its Name is read straight away.
        /// </summary>
        internal static List<XElement> NactiStrankyObjednavekFastcentriku(Func<int, XElement> nactiStranku)
        {
            var stranky = new List<XElement>();
            var predchoziSouhrny = new HashSet<string>(StringComparer.Ordinal);

            for (int cisloStranky = 1; ; cisloStranky++)
            {
                XElement root = nactiStranku(cisloStranky);
                // A page with a different root aborts the whole import with an exception instead
                // of being skipped.
                if (root.Name.LocalName != "Orders")
                {
                    throw new InvalidOperationException($"FastCentrik: stránka {cisloStranky} neobsahuje očekávaný kořen Orders, ale {root.Name.LocalName}.");
                }

                var objednavky = root.Descendants().Where(x => x.Name.LocalName == "Order").ToList();
                if (!objednavky.Any()) break;

                // U některých integrací FastCentrik na poslední stránku stále opakuje tutéž poslední objednávku.
                // Identifikátor objednávky proto porovnáváme mezi stránkami a při shodě import zastavíme.
                var klice = objednavky
                    .Select(x => (string)x.Attribute("nOrderId") ?? (string)x.Attribute("sOrderNumber") ?? x.ToString())
                    .ToList();
                // Each order is keyed by nOrderId, then sOrderNumber, then the whole element's XML.
                // A page counts as a repeat when every one of its keys was already stored from an
                // earlier page, regardless of their order on the page.
                if (klice.All(k => predchoziSouhrny.Contains(k)))
                {
                    // The exception leaves the loop, so the caller gets none of the pages read so
                    // far.
                    throw new InvalidOperationException($"FastCentrik: stránka {cisloStranky} opakuje již načtené objednávky. Import byl zastaven.");
                }
                // Keys are merged only after the check, so repeats within the current page alone
                // never trigger it. A page with at least one new key is kept, and all its keys are
                // added.
                predchoziSouhrny.UnionWith(klice);

                stranky.Add(root);
            }

            return stranky;
        }

        /// <summary>
        /// Builds a one-line summary such as "Stránka 2: 15 objednávek" ending in a newline, so
        /// summaries of several pages can be concatenated. Orders are counted with the same
        /// local-name match as the paging loop.
        /// </summary>
        internal static string VytvorSouhrnStrankyObjednavek(int cisloStranky, XElement root)
        {
            int pocetObjednavek = root.Descendants().Count(x => x.Name.LocalName == "Order");
            return $"Stránka {cisloStranky}: {pocetObjednavek} objednávek" + Environment.NewLine;
        }
    }
}
