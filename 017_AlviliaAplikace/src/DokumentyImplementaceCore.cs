/*
 * Lets the application upload a stream into a document folder and download stored files through
 * one AzureDokumenty provider. Uploads go through NahrejVerziDoSlozkyAsync: it finds or creates
 * the folder's file record, sends the bytes to the provider, and records the returned address,
 * size and timestamps on the file's current version. The synchronous and interface entry points
 * all reuse that method. Downloads turn a version into its Url and pass it to the provider. Most
 * other members throw NotSupportedException.
 */
using DevExpress.Xpo;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public class DokumentyImplementaceCore : IAXDokumentyImplementace
    {
        /// <summary>
        /// Every upload and download of this instance goes through this single provider.
        /// </summary>
        AzureDokumenty Provider = new AzureDokumenty();
        /// <summary>
        /// Callers cannot use this flag to query access rights here, because reading it throws
        /// NotSupportedException.
        /// </summary>
        public bool MaUzivatelPristupKDokumentum
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public void NahrejSouborDoSlozky(string cesta, Slozka guidSlozka)
        {
            throw new NotSupportedException();
        }

        Task<Soubor> IAXDokumentyImplementace.NahrejSouborDoSlozky(string cesta, Slozka guidSlozka)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Blocks the caller until the upload task finishes, so a failure comes back wrapped in an
        /// AggregateException from Wait.
        /// </summary>
        public void NahrejSouborDoSlozky(Stream data, string nazev, Slozka slozka)
        {
            NahrejSouborDoSlozkyAsync(data, nazev, slozka).Wait();
        }

        Task IAXDokumentyImplementace.NahrejSouborDoSlozky(Stream data, string nazev, Slozka slozka)
        {
            return NahrejSouborDoSlozkyAsync(data, nazev, slozka);
        }

        /// <summary>
        /// Nahraje soubor do složky a vrátí adresu, pod níž jej úložiště vede (null bez složky).
        /// </summary>
        public async Task<string> NahrejSouborDoSlozkyAsync(Stream data, string nazev, Slozka slozka)
        {
            // The null-conditional passes a null version through as a null address, which happens
            // when the folder is null or no file record could be made.
            return (await NahrejVerziDoSlozkyAsync(data, nazev, slozka))?.Url;
        }

        Task<VerzeSouboru> IAXDokumentyImplementace.NahrejSouborDoSlozkyAsync(Stream data, string nazev, Slozka slozka)
        {
            return NahrejVerziDoSlozkyAsync(data, nazev, slozka);
        }

        // Mobile storage keeps one version per file; uploading without overwriting is not offered here.
        Task<VerzeSouboru> IAXDokumentyImplementace.NahrejSouborDoSlozkyBezPrepisovaniAsync(Stream data, string nazev, Slozka slozka)
        {
            throw new NotSupportedException();
        }

        Task<VerzeSouboru> IAXDokumentyImplementace.NahrejSouborDoSlozkyBezPrepisovaniAsync(Stream data, string nazev, Slozka slozka, Guid fileGuid)
        {
            throw new NotSupportedException();
        }

        Task IAXDokumentyImplementace.PrehrejSoubor(Soubor soubor, string url)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Without a folder nothing is uploaded and the result is null. Otherwise the method picks
        /// the file name, reuses or creates the folder's file with that name, uploads to the
        /// provider and fills in the current version.
        /// </summary>
        private async Task<VerzeSouboru> NahrejVerziDoSlozkyAsync(Stream data, string nazev, Slozka slozka)
        {
            if (slozka != null)
            {
                    // A FileStream takes its name from the last segment of its path, split on
                    // either slash (e.g. "C:\data\a.txt" gives "a.txt"). Any other stream uses
                    // nazev.
                    var filename = (data as FileStream)
                                    ?.Name
                                    .Split('/', '\\')
                                    .LastOrDefault()
                                    ?? nazev;
                
                    //dohledat jestli existuje i soubor (jestli ne tak jej vytvorit
                    Soubor soubor = slozka.Soubory.FirstOrDefault(x => x.Soubor.CelyNazev == filename)?.Soubor;
                    // VytvorDokument makes a new Soubor with a fresh current version. Its null
                    // result leaves soubor null, so the method returns null.
                    if (soubor == null)
                    {
                       soubor=VytvorDokument(filename, slozka)?.Soubor;
                    }

                    if (soubor != null)
                    {
                        // The upload uses the current version's guid together with nazev, not the
                        // derived filename. Its result is the address the version keeps.
                        string adresa = await Provider.NahrejSouborBaseAsync(soubor.GuidAktualniVerze, nazev, data);
                    soubor.AktualniVerze.Url = adresa;
                    // data must support Length. The size comes from the whole stream, not from how
                    // much was read.
                    soubor.AktualniVerze.Velikost = data.Length;
                    soubor.AktualniVerze.DatumVytvoreniSouboru = DateTime.Now;
                    soubor.AktualniVerze.DatumPoslUpravySouboru = DateTime.Now;
                    return soubor.AktualniVerze;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new Soubor in the folder's session, links it to the folder, and returns its new
        /// current version. It returns null for a blank name, a null folder, or a name a file in
        /// that folder already has.
        /// </summary>
        public VerzeSouboru VytvorDokument(string nazevSPriponou, Slozka doSlozky)
        {
           if (!String.IsNullOrWhiteSpace(nazevSPriponou))
            {
                var nazevPripona = new String[2];

                // The name splits at the last dot. "zprava.pdf" gives Nazev "zprava" and Pripona
                // "pdf". "soubor." and ".profil" (dot at position 0) leave Pripona null, and
                // ".profil" keeps the whole name as Nazev.
                var posledni = nazevSPriponou.LastIndexOf(".");
                if (posledni > 0)
                {
                    nazevPripona[0] = nazevSPriponou.Substring(0,posledni);
                    if (nazevSPriponou.Length > posledni +1)
                    {
                        nazevPripona[1] = nazevSPriponou.Substring(posledni + 1);
                    }
                }
                else
                {
                    nazevPripona[0] = nazevSPriponou;
                }

                //zkontrolovat jestli neexistuje stejny
                var slozka = doSlozky;
                // The duplicate test compares the full name with extension, CelyNazev, so "a.txt"
                // and "a.pdf" can both exist in one folder.
                if (slozka != null && !slozka.Soubory.Any(x => x.Soubor?.CelyNazev == nazevSPriponou ))
                { 
                    //nazev pripona
                    Soubor soubor = new Soubor(slozka.Session) { Nazev = nazevPripona[0],Pripona = nazevPripona[1]};
                    soubor.Slozky.Add(new SouborVeSlozce(slozka.Session) { Slozka=slozka});
                    var verze = new VerzeSouboru(slozka.Session) { Soubor = soubor };
                    // The new version becomes the file's current version, which is the one
                    // NahrejVerziDoSlozkyAsync later fills in.
                    soubor.AktualniVerze = verze;
                    return verze;
                }
            }
            return null;
        }

        public void PrehrajObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index, string cesta)
        {
            throw new NotSupportedException();
        }

        Task IAXDokumentyImplementace.PrehrajObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index, string cesta)
        {
            throw new NotSupportedException();
        }

        public void PrilozObrazekKDatovemuObjektu(DatovyObjekt datovyObjekt, object dataorpath)
        {
            throw new NotSupportedException();
        }

        public Stream StahniDokument(VerzeSouboru verzeSouboru)
        {
            throw new NotSupportedException();
        }

        Task<Stream> IAXDokumentyImplementace.StahniDokument(VerzeSouboru verzeSouboru)
        {
            return StahniDokumentAsync(verzeSouboru);
        }
        /// <summary>
        /// Only the version's Url is used, so the version must not be null.
        /// </summary>
        public async Task<Stream> StahniDokumentAsync(VerzeSouboru verzeSouboru)
        {
            return await StahniDokumentAsync(verzeSouboru.Url);
        }

        public async Task<Stream> StahniDokumentAsync(string url)
        {
            // The provider resolves the stored address back into a readable stream.
            return await Provider.StahniSouborBaseAsync(url, true); 
        }

        public void VymazObrazekDatovehoObjektu(DatovyObjekt datovyObjekt, int index)
        {
            throw new NotSupportedException();
        }
    }
}
