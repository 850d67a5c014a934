/*
 * Builds the XML data the e-shop import expects from database entities and delivers it.
 * ExportDoFastCentrinku puts the export blocks into one "data" root in a fixed order, chosen by
 * the full, subjekt and image flags. It may save a local copy, then calls NahrejDoFastecenrriku,
 * which replaces the remote FTP import folder's contents with the file and calls the shop's API to
 * start the import. The block builders, such as the manufacturer export, each open their own XPO
 * session and return an XElement. The smaller helpers give a category subtree and price-list
 * codes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Torravio.Framework;
using DevExpress.Xpo;
using FluentFTP;
using FluentFTP.Exceptions;
using System.Text;
using System.IO;
using SkiaSharp;

namespace Alvilia.Aplikace
{
    public static partial class KomunikaceSFastcentrikem
    {
        /// <summary>
        /// Walks every e-shop of the e-shop type that has Exportovat set and awaits the
        /// availability export for each one in turn. Because the method is async void, callers
        /// cannot await it or see its failures, so any exception is logged here instead.
        /// </summary>
        public static async void ExportDoFastCentrinkuPouzeZmenenych()
        {
            try
            {
                using (Session session = SupervisorCore.GetSession())
                {
                    // The query is deferred and only runs in the foreach below, so it must be
                    // enumerated while the session is still open.
                    var eshopy = session.Query<Eshop>().Where(x=>x.Typ == EshopyEnum.Fastcentrik && x.Exportovat).
                        Select(x=>x.Oid);
                    foreach (var eshopOid in eshopy)
                    {
                        await ExportDostupnostiZboziDoFastcentrinku(eshopOid);
                    }
                }

            }
            catch (Exception e)
            {
                SupervisorCore.LogException(e);
            }
        }

        /// <summary>
        /// Runs a partial export with no product filter, full=false and no images. For example,
        /// with subjekt=5 only the availability block goes into the root, and even that is left out
        /// when JeSolrozo is set. With subjekt=0, the product and stock-balance blocks are added as
        /// well.
        /// </summary>
        public static async Task ExportDoFastCentrinkuProSubjekt(int subjekt, Eshop eshop)
        {
            await ExportDoFastCentrinku(null, subjekt, false, false, eshop.Oid);
        }

        /// <summary>
        /// Returns true once the file has been built and uploaded. It returns false when eshopOid
        /// is not positive or when any step throws; the exception is then logged. The wait window
        /// is hidden on both paths.
        /// </summary>
        public static async Task<bool> ExportDoFastCentrinku(int[] produkty, int subjekt, bool full, bool sobrazky, int eshopOid)
        {
            SupervisorCore.ShowWaitWindow("Probíhá export do fastcentriku ...");
            try
            {
                // An eshopOid of zero or below skips the whole export and falls through to return
                // false.
                if (eshopOid > 0)
                {
                    using (Session session = SupervisorCore.GetSession())
                    {
                        var eshop = session.Query<Eshop>().FirstOrDefault(x => x.Oid == eshopOid);

                        // A null product list becomes an empty array, so every block builder below
                        // gets a non-null array.
                        produkty = produkty ?? new int[]{};
                        var root = new XElement("data");
                        {
                           // The availability block is left out only when JeSolrozo is set; every
                           // other block depends on full and subjekt alone.
                           if (!SupervisorKlasikCore.JeSolrozo)
                            {
                                root.Add(ExporDostupnostiDoFastcentrinku(eshop));
                            }

                            // The blocks are added in this fixed order. For full=true, subjekt=0
                            // and sobrazky=false, the root gets these in turn: availability,
                            // categories, price lists, parameters, parameter values (unless
                            // JeDalvotia), units, manufacturers, products, stock, variants, unit
                            // bindings, product parameter values, categorization, alternative
                            // goods, related goods, prices and standard prices.
                            if (full)
                            {
                                if (subjekt == 0)
                                {
                                    root.Add(await ExporKategoriiDoFastcentrinku(eshop));
                                }
                                root.Add(ExporCenikuDoFastcentrinku(eshop,subjekt));
                                if (subjekt == 0)
                                {
                                    root.Add(ExporParametruDoFastcentrinku(eshop));
                                    if (!SupervisorKlasikCore.JeDalvotia)
                                    {
                                        root.Add(ExporHodnotParametruDoFastcentrinku(eshop));
                                    }
                                    root.Add(ExportJednotkyDoFastcentrinku(eshop));
                                    root.Add(ExportVyrobcuDoFastcentrinku(eshop));
                                }
                            }

                            // Product, stock, variant and image blocks are only written for
                            // subjekt 0. A nonzero subjekt with full set gets only availability,
                            // its price list and its prices.
                            if (subjekt == 0)
                            {

                                root.Add(ExporProduktuDoFastcentrinku(eshop, produkty));
                                root.Add(ExportZustatkuSkladuDoFastcentrinku(eshop, produkty));
                                if (full)
                                {
                                    root.Add(ExportVariantZboziDoFastcentrinku(eshop, produkty));
                                    if (sobrazky)
                                    {
                                        root.Add(await ExportVazebnNaObrazkyFastcentrinku(eshop, produkty, false));
                                    }
                                }
                            }
                            if (full)
                            {
                                if (subjekt == 0)
                                {
                                    root.Add(ExportVazebProduktJednotkaDoFastcentrinku(eshop, produkty));
                                    root.Add(ExportHodnotParametruProduktuDoFastcentrinku(eshop, produkty));
                                    root.Add(ExportKategorizaceZboziDoFastcentrinku(eshop, produkty));
                                    
                                    root.Add(ExportAlternativnihoZboziDoFastcentrinku(eshop, produkty));
                                    root.Add(ExportSouvisejiciZboziDoFastcentrinku(eshop, produkty));
                                }
                                root.Add(ExportCenZboziDoFastcentrinku( eshop, produkty, subjekt));
                                if (subjekt == 0)
                                {
                                    root.Add(ExportStandartnichCenZboziDoFastcentrinku(eshop, produkty, full));
                                }
                            }
                            var container = eshop.SouboroveUloziste;
                            // The local copy is written only when the storage directory exists.
                            // The interpolated literal makes the name fastcentrikDATA.xml.
                            if (Directory.Exists(container))
                            {
                                root.Save($"{container}\\fastcentrik{"DATA"}.xml");
                            }

                            // The upload, and the import it starts, finish before the wait window
                            // is hidden and true is returned.
                            await NahrejDoFastecenrriku(eshop,root);

                            SupervisorCore.HideWaitForm();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var st = new StackTrace(ex);
                var sb = new StringBuilder();

                foreach (var frame in st.GetFrames())
                {
                    int lineNumber = frame.GetFileLineNumber();
                    string filePath = frame.GetFileName();
                    string methodName = frame.GetMethod().Name;
                    string typeName = frame.GetMethod().DeclaringType?.FullName;

                    sb.AppendLine($"at {typeName}.{methodName} ({filePath}:{lineNumber})");
                }

                string printed = sb.ToString();

                var machine = ex.StackTrace;

                SupervisorCore.LogException(ex);

            }

            SupervisorCore.HideWaitForm();

            return false;
        }

        /// <summary>
        /// Does nothing when eshop is null. Otherwise it logs in with the e-shop's FTP credentials,
        /// works in the fixed import folder and uploads the XML. It then sends a GET request that
        /// asks the shop to run the import, so the upload must finish before that request.
        /// </summary>
        private static async Task NahrejDoFastecenrriku(Eshop eshop, XElement root, string filename = "universalImport")
        {
            using (Session session = SupervisorCore.GetSession())
            {
                if (eshop != null)
                {
                        var server = eshop.FTPServer;
                        var folder = "Files/universalTransport/import/";
                        var resource = $"{server}/{folder}";

                        var username = eshop.FTPServerUserName;
                        var password = eshop.FTPServerPassword;
                        using (var conn = new FtpClient(server))
                        {
                            conn.Credentials = new NetworkCredential(username, password);
                            conn.Connect();

                            conn.SetWorkingDirectory(folder);
                            var now = DateTime.Now;
                            // Every entry listed in the import folder is deleted first. This
                            // leaves only the file about to be uploaded for the import to pick up.
                            foreach (var item in conn.GetListing())
                            {
                                conn.DeleteFile(item.FullName);
                            }

                            // The remote name is the filename prefix, an underscore, the local
                            // time to the second as year-month-day_hour-minute-second, and ".xml".
                            conn.UploadStream(root.ToStream(),
                                filename +"_"+DateTime.Now.ToString("yyyMMdd_HHmmss")+ ".xml", 
                                FtpRemoteExists.Overwrite);
                            using (HttpClient client = new HttpClient())
                            {
                                // The API URL is trimmed before the query string is added. The
                                // response body is read but not used.
                                await client.GetStringAsync(eshop.APIUrlExport.Trim() + "?task=runImport");
                                return;
                            }
                        }
                }
            }
        }

		/// <summary>
		/// Returns the code unchanged.
		/// </summary>
		private static string aplexcodeprefix(string code)
		{
			return code;
		}
		/// <summary>
		/// Gives the XML namespace used for category elements.
		/// </summary>
		private static XNamespace DejNamespaceKategorieFastcentrik()
		{
			return "http://schemas.netdirect.cz/data/scl/Category";
		}

        /// <summary>
        /// Builds the manufacturer block. It finds products with an export-enabled code for this
        /// e-shop and collects their manufacturers that have a non-empty name. For each one it
        /// writes a Person element with its Oid as the external id, an optional image link from the
        /// manufacturer's photo gallery, and a body with name and description. It may save a local
        /// copy and then returns the root.
        /// </summary>
        public static XElement ExportVyrobcuDoFastcentrinku(Eshop eshop)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                XNamespace xmlns = "http://schemas.netdirect.cz/data/scl/Person";
                XNamespace xmlns1 = "urn: schemas - microsoft - com:xml - sql"; 

				XElement persons1 = new XElement(xmlns + "Persons",
              new XAttribute(XNamespace.Xmlns + "o", xmlns.NamespaceName),
              new XAttribute(XNamespace.Xmlns + "sql", xmlns1.NamespaceName));
				XElement persons = persons1;

                if (persons != null)
                {
                    var pro = session.Query<Produkt>()
                        .Where(x => x.KodyEshop.Any(y => y.Exportovat && y.Eshop.Oid == eshop.Oid))
                        .ToArray();

                        // The array can hold the same manufacturer many times when products share
                        // one. The Contains filter below still yields each manufacturer only once.
                        var vyrobci = pro.Where(x=>x.Vyrobce != null).Select(x=>x.Vyrobce.Oid).ToArray();

                    var vyrobciData = session.Query<Vyrobce>().Where(x => !string.IsNullOrEmpty(x.Nazev) && vyrobci.Contains(x.Oid))
                        .Select(x => new
                        {
                            x.Oid,
                            x.Nazev,
                            x.Popis,
                            x.GUID.GUID,

                        }).ToArray();
                    
                            foreach (var kategoriePro in vyrobciData)
                            {
                                XElement xPerson = new XElement(xmlns + "Person");
                                xPerson.Add(new XAttribute("sExternalRecordId",kategoriePro.Oid));
                                xPerson.Add(new XAttribute("nVariantMaskId", nVariantMaskId));
                                
                                // Selects URLs of files in gallery folders attached to the object
                                // with the manufacturer's GUID.
                                var kategoriepro2 = session.Query<Soubor>().Where(x =>
                                        x.Slozky.Any(y => y.Slozka.JeFotogalerie && y.Slozka.Objekt.GUID == kategoriePro.GUID))
                                    .Select(x => x.UrlAktualniVerze).ToArray();
                                if (kategoriepro2 != null)
                                {
                                    string soubor = null;
                                    foreach (var item2 in kategoriepro2)
                                    {
                                        // Only the first URL is used: its last path segment gets
                                        // the "Images/" prefix, so ".../a/logo.png" becomes
                                        // "Images/logo.png". A null URL gives just "Images/",
                                        // because concatenating null adds nothing.
                                        soubor = "Images/" + item2?.Split('/').LastOrDefault();
                                        break;
                                    }

                                    if (soubor != null)
                                    {
                                        XElement xResourceLink = new XElement(xmlns + "ResourceLink");
                                        xResourceLink.Add(new XAttribute("sPath", soubor));
                                        xPerson.Add(xResourceLink);
                                    }
                                }
                                XElement xBodies = new XElement(xmlns + "Bodies");
                                XElement xBody = new XElement(xmlns + "Body");


                                xBody.Add(new XAttribute("nVariantId",
                                    nVariantId));
                                xBody.Add(new XAttribute("bTagExist", "false"));
                                if (kategoriePro.Nazev != null)
                                    xBody.Add(new XAttribute("sName", kategoriePro.Nazev));
                                // The description attribute is written only when a description
                                // exists.
                                if (kategoriePro.Popis != null)
                                    xBody.Add(new XAttribute("sDescription", kategoriePro.Popis));
                                xBodies.Add(xBody);
                                xPerson.Add(xBodies);

                                persons.Add(xPerson);

                            }
                    }
                
                string container = eshop.SouboroveUloziste;
           
               
                UpravRoot(ref persons, true);
                if (Directory.Exists(container))
                {
                    // The local copy is saved only when the storage directory exists.
                    persons.Save(container + "\\fastcentrikVyrobciFeed.xml");
                }
                     return persons;
            }
        }

        /// <summary>
        /// Finds categories whose name equals proRodice regardless of case and takes the first
        /// match. It returns all of that category's descendants, not the category itself. The list
        /// is empty when no category matches or the match has no children.
        /// </summary>
        private static IEnumerable<int> DejPripustneKategorie(string proRodice)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                var pc = new List<int>();

            var kategorie = session.Query<KategorieProduktu>().Where(x => x.Nazev.ToUpper() == proRodice.ToUpper()).
              Select(x=>x.Oid).ToArray();
            if (kategorie.Any())
            {
                DejPripustneKategorie(kategorie.First(), pc);
            }
            return pc;
            }
        }
        /// <summary>
        /// Collects descendants depth-first, opening a new session at each level. Each level adds
        /// all of its children before going deeper into each one. Example: parent A has children B
        /// and C, and B has child D. AddRange gives [B, C], recursing into B adds D, and D and C
        /// have no children, so the result is [B, C, D].
        /// </summary>
        private static void DejPripustneKategorie(int parent, List<int> pripustneKategorie)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                var zaciname = session.Query<KategorieProduktu>().
                    Where(x => x.Parent.Oid == parent).Select(x=>x.Oid).ToArray();
                if (zaciname.Any())
                {
                    pripustneKategorie.AddRange(zaciname);
                    foreach (var item in zaciname)
                    {
                        DejPripustneKategorie(item, pripustneKategorie);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the code of the e-shop's price list through a new session. It yields null when no
        /// e-shop row matches the Oid.
        /// </summary>
        private static string GetKodCenikuProFastcentrik(Eshop eshop)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                return session.Query<Eshop>().Where(x=>x.Oid == eshop.Oid).Select(x=>x.Cenik.Kod).FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses the catalog price list's code when the query gives one. When the result is null, it
        /// falls back to the regular price list code.
        /// </summary>
        private static string GetKodKatalogCenikuProFastcentrik(Eshop eshop)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                return session.Query<Eshop>().Where(x=>x.Oid == eshop.Oid).
                    Select(x=>x.CenikKatalog.Kod).FirstOrDefault() ?? GetKodCenikuProFastcentrik(eshop);
            }
        }
    }
}
