/*
 * Builds an XML category feed for an e-shop and returns it, or null when the shop or its top
 * category is missing. All categories up to four levels below the top category are loaded through
 * one XPO session and sorted. Each becomes a Category element with its texts and, if requested,
 * links to one preview image, which is uploaded to the shop's FTP when it is not already there.
 * The finished tree goes through UpravRoot and is saved to the shop's file storage folder when
 * that folder exists.
 */
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceSFastcentrikem
    {
        public static async Task<XElement?> GenerujFastCentrikKategorieFeed(Eshop eshop, bool pictures)
        {
            using Session sess = Torravio.Framework.SupervisorCore.GetSession();
            // With no shop or no top category nothing is built or saved, and the method returns
            // null.
            if (eshop?.Kategorie != null)
            {
                XNamespace tns = "http://schemas.netdirect.cz/data/scl/Category";
                XNamespace diffgr = "urn: schemas - microsoft - com:xml - sql";

                // The root element declares both namespaces as prefixes, so the child elements
                // created under tns use the "o" prefix.
                var tab = new XElement(tns + "Categories",
                new XAttribute(XNamespace.Xmlns + "o", tns.NamespaceName),
             new XAttribute(XNamespace.Xmlns + "sql", diffgr.NamespaceName));
                {
                    var top = eshop.Kategorie;
                    // Running counter that becomes nOrder, so the emitted order is always 1, 2, 3
                    // and so on, whatever values the stored Poradi has.
                    var Poradi = 0;
                    // The depth filter reaches at most four levels below the top category. Direct
                    // children get a null Parent, which later maps to ROOT_1. Sorting happens in
                    // memory after ToList, by Poradi and then by Nazev. For example, Poradi values
                    // 5 "B", 2 "X" and 5 "A" come out as X, A, B with nOrder 1, 2, 3.
                    foreach (var x in
                                        from x in (from x in new XPQuery<KategorieProduktu>(sess)
                                                   where (x.Parent.Oid == top.Oid) ||
                                                            (x.Parent.Parent.Oid == top.Oid) ||
                                                            (x.Parent.Parent.Parent.Oid == top.Oid) ||
                                                            (x.Parent.Parent.Parent.Parent.Oid == top.Oid)
                                                   select new
                                                   {
                                                       x.Oid,
                                                       x.SkrytNaEshopu,
                                                       x.Poradi,
                                                       Parent = (x.Parent == null || x.Parent.Oid == top.Oid ? (int?)null : x.Parent.Oid),
                                                       x.Nazev,
                                                       x.Popis,
                                                       x.AlternativniPopis,
                                                       x.GUID.GUID
                                                   }).ToList()
                                        orderby x.Poradi, x.Nazev
                                        select x)
                    {
                        ++Poradi;
                        var element = new XElement(
                            tns + "Category",

                            new XAttribute("sExternalRecordId", x.Oid),
                            new XAttribute("bDisabled", x.SkrytNaEshopu),
                            new XAttribute("nOrder", Poradi),

                            new XAttribute("nVariantMaskId", nVariantId),
                            (x.Parent.HasValue
                                ? new XAttribute("sExternalRecordParentId", x.Parent.Value)
                                : new XAttribute("sExternalRecordParentId", "ROOT_1"))
                        );
                        // XElement skips null content, so a missing name or description leaves its
                        // attribute out instead of writing an empty one.
                        var priloha = new XElement(tns + "Bodies", new XElement(tns + "Body",
                                new XAttribute("nVariantId", nVariantId), (x.Nazev == null ? null : new XAttribute("sName", x.Nazev)),
                                (x.Popis == null ? null : new XAttribute("sDescription", x.Popis)),
                                (x.AlternativniPopis == null
                                    ? null
                                    : new XAttribute("sAlternativeDescription", x.AlternativniPopis))));
                        element.Add(priloha);
                        if (pictures)
                        {
                            // Looks for files in gallery folders whose parent folder belongs to an
                            // object with this category's GUID, counting only files that have a
                            // preview. Only the first match is used.
                            var query = new XPQuery<Soubor>(sess).Where(y =>
                                    y.Slozky.Any(z => z.Slozka.JeFotogalerie && z.Slozka.Nadslozka.Objekt.GUID == x.GUID) && y.Nahled != null);
                            if (query != null && query.Any())
                            {
                                var f = query.FirstOrDefault();
                                if (f != null)
                                {
                                    var odkazy = new XElement(tns + "ResourceLinks");
                                    var url = f.AktualniVerze.Url;
                                    // Only the last URL segment is kept. For example,
                                    // ".../a/b/foto.jpg" gives spath "foto.jpg" and the feed path
                                    // "Images/foto.jpg".
                                    var slozky = url?.Split('/');
                                    string? spath = slozky?.LastOrDefault();

                                    var imgPath = "Images/" + spath;
                                    if (imgPath != null)
                                    {
                                        XElement image = new XElement(tns + "CategoryImage", new XAttribute("sPath", imgPath));
                                        odkazy.Add(image);
                                        XElement obr = new XElement(tns + "CategoryIcon", new XAttribute("sPath", imgPath));
                                        odkazy.Add(obr);
                                        // Uploads the current file version under the bare file
                                        // name, and only when that name is not yet on the FTP.
                                        // Repeated runs therefore do not upload the same name
                                        // again.
                                        if (eshop != null && !eshop.ExistujeNaFTP(spath))
                                        {
                                            System.IO.Stream iStrean = await f.AktualniVerze.Stahnout();
                                            eshop.NahrejNaFTP(iStrean, spath);
                                        }
                                    }
                                    element.Add(odkazy);
                                }
                            }
                        }
                        tab.Add(element);
                    }
                    var soubor = eshop.SouboroveUloziste;
                    // UpravRoot takes the tree by ref, so tab may be replaced before it is saved
                    // and returned.
                    UpravRoot(ref tab, true);

                    // When the storage folder does not exist, the feed is still returned but no
                    // file is written.
                    if (System.IO.Directory.Exists(soubor))
                        tab.Save(soubor + @"\fastcentrikKategorieFeed.xml");
                    return tab;
                }
            }
            return null;
        }
    }
}
