/*
 * Moves a product catalogue between databases through one JSON file. ExportovatKatalog reads valid
 * products that sit in at least one category, together with their parameter values, category links
 * and gallery images. It also reads the parameter definitions, the permitted values, all
 * categories and the supplier firms, and writes them as one ExportKatalogu object to katalog.json
 * under C:\torravio. ImportKatalog reads that file back and finds database objects by Kod. Oids in
 * the file serve only to link records inside the file. The import goes in a fixed order:
 * categories first, then products with parents ahead of variants, then each product's parameters,
 * category links and images.
 */
using Alvilia.Komunikace.Core;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Alvilia.Aplikace;

public class ExportImportKatalogu
{
    /// <summary>
    /// Exportuje platné produkty zařazené v kategoriích do souboru JSON.
    /// </summary>
    [GodFunction]
    public static void ExportovatKatalog()
    {
        // Fixed target path, which ImportKatalog rebuilds from C:\torravio and katalog.json; an
        // existing file is overwritten by WriteAllText.
        string path = $@"C:\torravio\katalog.json";
        using (var session = SupervisorCore.GetSession())
        {
            ExportKatalogu exportKatalogu = new ExportKatalogu();
            // Keeps a product only if it is valid, has at least one category, and has either no
            // variant parent or a valid one, so variants of an invalid parent are left out.
            // References are flattened to Oids, or null when absent.
            var produkty = session.Query<Produkt>()
                .Where(x => x.Kategorie.Any() && x.JePlatny && (x.RodicVarianty == null || x.RodicVarianty.JePlatny)).Select(x => new ExportProdukt()
                {
                    Oid = x.Oid,
                    Kod = x.Kod,
                    Guid = x.GUID.GUID,
                    Nazev = x.Nazev,
                    Popis = x.Popis,
                    EAN = x.EAN,
                    KodDodavatele = x.KodDodavatele,
                    MS = x.MS == null ? null : x.MS.Oid,
                    Typ = x.Typ == null ? null : x.Typ.Oid,
                    ZemePuvodu = x.ZemePuvodu == null ? null : x.ZemePuvodu.Oid,
                    Dodavatel = x.Dodavatel == null ? null : x.Dodavatel.Oid,
                    UcetTrzby = x.UcetTrzby == null ? null : x.UcetTrzby.Oid,
                    DruhSazbyDPH = (int)x.DruhSazbyDPH,
                    Rodic = x.RodicVarianty == null ? null : x.RodicVarianty.Oid,
                }).ToList();
            exportKatalogu.produkty = produkty;

            // Product Oids drive the later per-product queries for parameter values and category
            // links.
            var oids = produkty.Select(x => x.Oid).Distinct().ToArray();

            var hodnotyParametru = new List<hodnotaParametruProduktu>();
            // EnumerateInBatches(1000) splits the Oid list, so each Contains filter sent to the
            // database stays bounded instead of growing with the whole catalogue.
            foreach (var poids in oids.EnumerateInBatches(1000))
            {
                hodnotyParametru.AddRange(session.Query<HodnotaParametruProduktu>().Where(x => poids.Contains(x.Produkt.Oid)).Select(x => new hodnotaParametruProduktu()
                {
                    Oid = x.Oid,
                    HodnotaCislo = x.HodnotaCislo,
                    HodnotaText = x.HodnotaText,
                    Parametr = x.Parametr.Oid,
                    HodnotaVybrana = x.HodnotaVybrana == null ? null : x.HodnotaVybrana.Oid,
                    Produkt = x.Produkt.Oid,
                }));
            }

            // Groups values by product Oid, so each product's lookup is a dictionary hit; a
            // product with no values keeps Parametry null.
            var parametryProduktu = hodnotyParametru.GroupBy(x => x.Produkt).ToDictionary(x => x.Key, x => x.ToArray());
            foreach (var p in produkty)
            {
                if (parametryProduktu.TryGetValue(p.Oid, out var parametry))
                { 
                    p.Parametry = parametry;
                }
            }

            // Exports only the parameter definitions that some exported value actually uses.
            foreach (var poids in hodnotyParametru.Select(x => x.Parametr).Distinct().ToArray().EnumerateInBatches(1000))
            {
                exportKatalogu.parametry.AddRange(session.Query<ParametrProduktu>().Where(x => poids.Contains(x.Oid)).Select(x => new parametrProduktu()
                {
                    Oid = x.Oid,
                    Nazev = x.Nazev,
                    Kod = x.Kod,
                    Typ = (int)x.TypHodnot,
                }));
            }

            // Permitted values are fetched only for parameters of type Definované_hodnoty; the
            // import resolves each HodnotaVybrana Oid against this list.
            foreach (var poids in exportKatalogu.parametry.Where(x => x.Typ == (int)TypParametruProduktuEnum.Definované_hodnoty).Select(x => x.Oid).Distinct().ToArray().EnumerateInBatches(1000))
            {
                exportKatalogu.hodnotyParametru.AddRange(session.Query<PripustnaHodnotaParametruProduktu>().Where(x => poids.Contains(x.Parametr.Oid)).Select(x => new hodnotaParametru()
                {
                    Oid = x.Oid,
                    Hodnota = x.Hodnota,
                    Parametr = x.Parametr.Oid,
                }));
            }

            var vazbyProduktu = new List<vazbaProduktKategorie>();
            foreach (var poids in oids.EnumerateInBatches(1000))
            {
                vazbyProduktu.AddRange(session.Query<VazbaProduktKategorie>().Where(x => poids.Contains(x.Produkt.Oid)).Select(x => new vazbaProduktKategorie()
                {
                    Oid = x.Oid,
                    Kategorie = x.Kategorie.Oid,
                    Produkt = x.Produkt.Oid,
                    Poradi = x.Poradi,
                }));
            }

            // Same grouping as for parameter values; a product whose links are not found keeps
            // Kategorie null.
            var kategorieProduktu = vazbyProduktu.GroupBy(x => x.Produkt).ToDictionary(x => x.Key, x => x.ToArray());
            foreach (var p in produkty)
            {
                if (kategorieProduktu.TryGetValue(p.Oid, out var kategorie))
                {
                    p.Kategorie = kategorie;
                }
            }

            // Every category is exported, linked or not. Nadrazena carries the parent's code
            // rather than its Oid, because the import links parents by code.
            exportKatalogu.kategorie.AddRange(session.Query<KategorieProduktu>().Select(x => new kategorieProduktu()
            {
                Oid = x.Oid,
                Nazev = x.Nazev,
                Kod = x.Kod,
                Nadrazena = x.Parent.Kod,
                Poradi = x.Poradi,
                Popis = x.Popis,
            }));

            // Supplier Oids are cast from int? only after the null filter; each referenced firm is
            // exported with its Ico.
            foreach (var poids in produkty.Where(x => x.Dodavatel != null).Select(x => (int)x.Dodavatel).Distinct().ToArray().EnumerateInBatches(1000))
            {
                exportKatalogu.subjekty.AddRange(session.Query<Firma>().Where(x => poids.Contains(x.Oid)).Select(x => new ExportSubjekt()
                {
                    Oid = x.Oid,
                    Ico = x.Ico,
                }));
            }

            // Images belong to a product when they are files in a gallery folder whose parent
            // folder's object has the product's GUID.
            var kody = produkty.Select(x => x.Guid).Distinct().ToArray();
            var obrazky = new List<ExportObrazek>();
            foreach (var guids in kody.EnumerateInBatches(1000))
            {
                obrazky.AddRange(session.Query<SouborVeSlozce>().Where(x => x.Slozka.JeFotogalerie && guids.Contains(x.Slozka.Nadslozka.Objekt.GUID)).Select(x => new ExportObrazek()
                {
                    Oid = x.Oid,
                    Nazev = x.Soubor.CelyNazev,
                    Url = x.Soubor.UrlAktualniVerze,
                    Guid = x.Slozka.Nadslozka.Objekt.GUID,
                }));
            }

            // Grouped by owning GUID, so each product picks up its gallery through its own Guid.
            var obrazkyProduktu = obrazky.GroupBy(x => x.Guid).ToDictionary(x => x.Key, x => x.ToArray());
            foreach (var p in produkty)
            {
                if (obrazkyProduktu.TryGetValue(p.Guid, out var obr))
                {
                    p.Obrazky = obr;
                }
            }

            // Default Newtonsoft settings turn property names into JSON keys, so renaming a DTO
            // property changes what the import can read back.
            string j = Newtonsoft.Json.JsonConvert.SerializeObject(exportKatalogu);
            System.IO.File.WriteAllText(path, j);
        }
    }

    /// <summary>
    /// Root of the JSON file. The lists start empty, so AddRange works on them at once and empty
    /// sections serialise as [] rather than null.
    /// </summary>
    public class ExportKatalogu
    {
        public List<ExportProdukt> produkty { get; set; } = new List<ExportProdukt>();
        public List<parametrProduktu> parametry { get; set; } = new List<parametrProduktu>();
        public List<kategorieProduktu> kategorie { get; set; } = new List<kategorieProduktu>();
        public List<hodnotaParametru> hodnotyParametru { get; set; } = new List<hodnotaParametru>();
        public List<ExportSubjekt> subjekty { get; set; } = new List<ExportSubjekt>();
        public List<ExportObrazek> obrazky { get; set; } = new List<ExportObrazek>();
    }

    public class ExportSubjekt
    {
        public int Oid { get; set; }
        public string Ico { get; set; }
    }

    /// <summary>
    /// The reference fields hold Oids from the exporting side. Rodic is the Oid of another product
    /// in the same file, which the import resolves through importProduktuSlovnik.
    /// </summary>
    public class ExportProdukt
    {
        public Guid Guid { get; set; }
        public int Oid { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
        public string Popis { get; set; }
        public string EAN { get; set; }
        public string KodDodavatele { get; set; }
        public int? MS { get; set; }
        public int? Typ { get; set; }
        public int? ZemePuvodu { get; set; }
        public int? Dodavatel { get; set; }
        public int? UcetTrzby { get; set; }
        public int DruhSazbyDPH { get; set; }

        public hodnotaParametruProduktu[] Parametry { get; set; }
        public vazbaProduktKategorie[] Kategorie { get; set; }
        /// <summary>
        /// The import gives a product the variant-group material group when this array is
        /// non-empty.
        /// </summary>
        public int[] Varianty { get; set; }
        public ExportObrazek[] Obrazky { get; set; }
        public int? Rodic { get; set; }
    }

    public class parametrProduktu
    {
        public int Oid { get; set; }
        public string Nazev { get; set; }
        public string Kod { get; set; }
        public int Typ { get; set; }
        public int[] Hodnoty { get; set; }
    }

    public class kategorieProduktu
    {
        public int Oid { get; set; }
        public string Nazev { get; set; }
        public string Kod { get; set; }
        public int Poradi { get; set; }
        public string Popis { get; set; }
        /// <summary>
        /// Code of the parent category; the import's second category pass resolves it.
        /// </summary>
        public string Nadrazena { get; set; }
    }

    public class vazbaProduktKategorie
    {
        public int Oid { get; set; }
        public int Kategorie { get; set; }
        public int Produkt { get; set; }
        public int Poradi { get; set; }
    }

    public class ExportFirma
    {
        public int Oid { get; set; }
        public string Ico { get; set; }
    }

    public class hodnotaParametru
    {
        public int Oid { get; set; }
        public int Parametr { get; set; }
        public string Hodnota { get; set; }
    }

    /// <summary>
    /// Parametr points into the file's parametry list by Oid, and HodnotaVybrana points into its
    /// hodnotyParametru list.
    /// </summary>
    public class hodnotaParametruProduktu
    {
        public int Oid { get; set; }
        public int Parametr { get; set; }
        public int Produkt { get; set; }
        public double? HodnotaCislo { get; set; }
        public string HodnotaText { get; set; }
        public int? HodnotaVybrana { get; set; }
    }

    public class ExportObrazek
    {
        public int Oid { get; set; }
        public Guid Guid { get; set; }
        public string Nazev { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Flushes pending changes only when more than 2000 objects wait; because of &amp;&amp;, Save
    /// is not even called at 2000 or fewer. With 2001 pending it saves, and a failed save rethrows
    /// the exception stored on the data space.
    /// </summary>
    static void save(DatovyProstor prostor)
    {
        if (prostor.NumberOfObjectsToCommit > 2000 && !prostor.Save(true))
        {
            throw prostor.Exception;
        }
    }

    [GodFunction]
    public async static Task ImportKatalog()
    {
        // Same folder the export writes to; images are also cached here under files.
        string cast = @$"C:\torravio";
        using (var prostor = new DatovyProstor<Produkt>() { TrackObjectLoading = false })
        {
            var session = prostor.Session;
            var json = System.IO.File.ReadAllText(System.IO.Path.Combine(cast, "katalog.json"));
            var katalog = Newtonsoft.Json.JsonConvert.DeserializeObject<ExportKatalogu>(json);
            // Default material groups for ordinary items and for variant groups; either is null if
            // no group has that system kind.
            var materiálMs = session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka);
            var variantyMs = session.Query<MaterialovaSkupina>().FirstOrDefault(x => x.SystemovyDruhProduktu == DruhProduktuEnum.Skupina_variant);
            // Existing products keyed by Kod; ToDictionary throws if two existing products share a
            // code, so codes must be unique for the import to start.
            var produkty = session.Query<Produkt>().ToDictionary(x => x.Kod);
            // Prefetching these collections loads them up front for all products, rather than one
            // by one as the loop touches them.
            session.PreFetch(produkty.Values, new string[] { "Kody", "CaroveKody", "HodnotyParametru", "Kategorie", "GUID" });
            // Snapshot of gallery file names per owning object GUID, taken before the loop. Files
            // uploaded during this run are not added to it.
            var soubory = session.Query<SouborVeSlozce>().Where(x => x.Slozka.JeFotogalerie && x.Slozka.Nadslozka.Objekt != null).Select(x => new { guid = x.Slozka.Nadslozka.Objekt.GUID, nazev = x.Soubor.CelyNazev }).ToArray();
            var lookUpSoubory = soubory.ToLookup(x => x.guid, x => x.nazev);
            var importProduktu = katalog.produkty;
            // File products keyed by their exported Oid; this is what turns a Rodic Oid into the
            // parent's Kod.
            var importProduktuSlovnik = importProduktu.ToDictionary(x => x.Oid);
            var parametry = session.Query<ParametrProduktu>().ToDictionary(x => x.Kod);
            var kategorie = session.Query<KategorieProduktu>().ToDictionary(x => x.Kod);
            // First pass creates missing categories by code and sets Poradi on all of them; Nazev
            // is set only on newly created ones.
            foreach (var kategorie1 in katalog.kategorie)
            {
                if (kategorie1.Kod != null)
                {
                    if (!kategorie.TryGetValue(kategorie1.Kod, out var kategorie2))
                    {
                        kategorie2 = new KategorieProduktu(prostor) { Kod = kategorie1.Kod, Nazev = kategorie1.Nazev };
                        kategorie.Add(kategorie2.Kod, kategorie2);
                    }


                    kategorie2.Poradi = kategorie1.Poradi;

                }
            }

            // Second pass runs once every category exists, so a parent listed after its child in
            // the file still resolves. The inequality check keeps a category from becoming its own
            // parent.
            foreach (var kategorie1 in katalog.kategorie.Where(x => x.Nadrazena != null))
            {
                if (kategorie1.Kod != null && kategorie.TryGetValue(kategorie1.Kod, out var kategorie2) && kategorie.TryGetValue(kategorie1.Nadrazena, out var rodic) && kategorie2 != rodic)
                {
                    kategorie2.Parent = rodic;
                }
            }

            // For the rest of the import, duplicate EAN checks are switched off and product
            // validations suspended.
            if (prostor.GetIAXObjectRules(typeof(Produkt)) is ProduktValidace)
            {
                ((ProduktValidace)prostor.GetIAXObjectRules(typeof(Produkt)))!.NEKontrolovatDuplicitniEAN(); ;
                ((ProduktValidace)prostor.GetIAXObjectRules(typeof(Produkt)))!.SuspendValidations();
            }
            // Permitted values keyed by parameter code and value text; a database holding the same
            // pair twice makes ToDictionary throw.
            var pripustneHodnoty = session.Query<PripustnaHodnotaParametruProduktu>().ToDictionary(x => (x.Parametr.Kod, x.Hodnota));
            // Commits the category changes before any product is touched.
            if (!prostor.Save(true))
            {
                throw prostor.Exception;
            }

            //projdutí odstupňovaně, aby byly uloženy nejdřív rodiče
            foreach (var hodnota in importProduktu.OrderBy(x => x.Rodic == null ? 1 : 2))
            {
                // Products are matched by Kod. A new product is registered in the dictionary at
                // once, so a variant processed later can find it as its parent.
                if (!produkty.TryGetValue(hodnota.Kod, out var prod))
                {
                    prod = new Produkt(prostor);
                    produkty.Add(hodnota.Kod, prod);
                    prod.MS = materiálMs;
                }
                // A non-empty Varianty marks the product as a variant group; otherwise the
                // existing group stays, falling back to the default material group when none is
                // set.
                if (hodnota.Varianty != null && hodnota.Varianty.Any())
                {
                    prod.MS = variantyMs;
                }
                if (prod.MS == null)
                {
                    prod.MS = materiálMs;
                }
                prod.Kod = hodnota.Kod;
                prod.Nazev = hodnota.Nazev;
                // Blank or whitespace descriptions are stored as null.
                prod.Popis = string.IsNullOrWhiteSpace(hodnota.Popis) ? null : hodnota.Popis;
                prod.EAN = hodnota.EAN;
                // Resolves the parent in two hops: the Rodic Oid gives the file product, and its
                // Kod gives the database product. For example, Rodic 15 with file product 15
                // having Kod "A" gives produkty["A"]. A miss at either hop clears the parent.
                prod.RodicVarianty = hodnota.Rodic != null && importProduktuSlovnik.TryGetValue(hodnota.Rodic.Value, out var produktRodic)
                              && produkty.TryGetValue(produktRodic.Kod, out var produktRodicFirma) ? produktRodicFirma : null;
                if (hodnota.Parametry != null && hodnota.Parametry.Any())
                {
                    foreach (var par in hodnota.Parametry)
                    {
                        // A parameter Oid of 0 is skipped; the definition is found by a linear
                        // search of the file's parameter list.
                        if (par.Parametr != default && katalog.parametry.FirstOrDefault(x => x.Oid == par.Parametr) is var parametr)
                        {


                            // The database parameter is found by code; a missing one is created
                            // with the file's name and value type and cached for later products.
                            if (!parametry.TryGetValue(parametr.Kod, out var par1))
                            {
                                par1 = new ParametrProduktu(prostor) { Kod = parametr.Kod, Nazev = parametr.Nazev, TypHodnot = (TypParametruProduktuEnum)parametr.Typ };
                                parametry.Add(par1.Kod, par1);
                            }
                            // Reuses the product's existing value for the same parameter, so a
                            // repeated import updates it instead of adding a second one.
                            var hod = prod.HodnotyParametru.FirstOrDefault(x => x.Parametr == par1) ?? new HodnotaParametruProduktu(prostor) { Parametr = par1 };
                            // Only a freshly created value, which has no product yet, is added to
                            // the product's collection.
                            if (hod.Produkt == null)
                            {
                                prod.HodnotyParametru.Add(hod);
                            }

                            // A selected value is matched by parameter code and value text, not by
                            // Oid. A missing permitted value is created and cached, so later
                            // products share it.
                            if (par.HodnotaVybrana != null && katalog.hodnotyParametru.FirstOrDefault(x => x.Oid == par.HodnotaVybrana.Value) is var hodnotyParametr)
                            {

                                if (!pripustneHodnoty.TryGetValue((par1.Kod, hodnotyParametr.Hodnota), out var pripustnaHodnota))
                                {
                                    pripustnaHodnota = new PripustnaHodnotaParametruProduktu(prostor) { Hodnota = hodnotyParametr.Hodnota, Parametr = par1 };
                                    pripustneHodnoty.Add((par1.Kod, hodnotyParametr.Hodnota), pripustnaHodnota);
                                }

                                hod.HodnotaVybrana = pripustnaHodnota;
                            }
                            else
                            {
                                // Without a selected value, the text and the number are both
                                // copied, overwriting what the product had.
                                hod.HodnotaText = par.HodnotaText;
                                hod.HodnotaCislo = par.HodnotaCislo;
                            }
                        }
                    }
                }
                if (hodnota.Kategorie != null && hodnota.Kategorie.Any())
                {
                    foreach (var par in hodnota.Kategorie)
                    {
                        // The category Oid from the file is turned into a code, and then into the
                        // database category created or found in the first pass.
                        if (par.Kategorie != default && katalog.kategorie.FirstOrDefault(x => x.Oid == par.Kategorie) is var kat0)
                        {

                            if (kat0.Kod != null && kategorie.TryGetValue(kat0.Kod, out var kat))
                            {
                                // Same reuse pattern as parameter values; Poradi is overwritten on
                                // existing links as well.
                                var hod = prod.Kategorie.FirstOrDefault(x => x.Kategorie == kat) ?? new VazbaProduktKategorie(prostor) { Kategorie = kat };
                                if (hod.Produkt == null)
                                {
                                    prod.Kategorie.Add(hod);
                                }
                                hod.Poradi = par.Poradi;
                            }
                        }
                    }


                }

                if (hodnota.Obrazky != null && hodnota.Obrazky.Any())
                {

                    foreach (var o in hodnota.Obrazky)
                    {
                        // Skips an image whose file name already existed in this product's gallery
                        // when the run started.
                        if (lookUpSoubory.Contains(prod.GUID.GUID) && lookUpSoubory[prod.GUID.GUID].Any(x => x == o.Nazev))
                        {
                            continue;
                        }

                        // Local cache folder files/<exported product GUID>/ under the import
                        // folder.
                        string slozka = System.IO.Path.GetFullPath(System.IO.Path.Combine(cast, "files", $"{o.Guid}"));
                        string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(slozka, o.Nazev));
                        string korenSlozky = System.IO.Path.TrimEndingDirectorySeparator(slozka) + System.IO.Path.DirectorySeparatorChar;
                        // Skips names that resolve outside the cache folder, such as "..\x.jpg";
                        // the trailing separator stops a sibling folder sharing the prefix from
                        // passing.
                        if (!fullPath.StartsWith(korenSlozky, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        if (!System.IO.Directory.Exists(slozka))
                        {
                            System.IO.Directory.CreateDirectory(slozka);
                        }
                        // Downloads only when the file is not cached yet, so a rerun reuses
                        // earlier downloads.
                        if (!System.IO.File.Exists(fullPath))
                        {
                            using (var client = new HttpClient())
                            {
                                var bajty = await client.GetByteArrayAsync(o.Url);
                                System.IO.File.WriteAllBytes(fullPath, bajty);
                            }
                        }

                        // Makes sure the product has its object folder, then uses its gallery
                        // subfolder or creates one named Fotogalerie.
                        prod.GUID.VytvorSlozkuObjektuPokudPotreba(true);
                        var foto = prod.GUID.Slozka.Podslozky.FirstOrDefault(x => x.JeFotogalerie) ?? new Slozka(prod.Session) { Nadslozka = prod.GUID.Slozka, Nazev = "Fotogalerie", JeFotogalerie = true };
                        await DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(fullPath, foto);
                    }
                }
                // Flushes every 2000+ pending objects while the loop runs, so that pending changes
                // do not grow with the whole catalogue.
                save(prostor);

            }
            // Final save commits whatever the periodic flushes left pending.
            if (!prostor.Save(true))
            {
                throw prostor.Exception;
            }
        }
    }
}
