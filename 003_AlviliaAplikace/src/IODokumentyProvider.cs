/*
 * Stores document versions as plain files, with each version in a folder named by its guid under
 * the configured DocumentsPath. The full file path returned by an upload serves as the URL for
 * later downloads and deletes. Having document access just means the base folder exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace;

public class IODokumentyProvider : IAXDokumentyProviderCore
{


    public static string CestaKDokumentum
    {
        get
        {
            return SupervisorKlasikCore.Nastaveni.DocumentsPath;
        }
    }

    public bool MaUzivatelPristupKDokumentum
    {
        get
        {
            return Directory.Exists(CestaKDokumentum);
        }
    }

    public string DejCestuVerze(Guid guid)
    {
        return Path.Combine(CestaKDokumentum, guid.ToString());
    }

    public string NahrejSouborBase(Guid guid, string nazev, Stream stream)
    {
        var cestaVerze = DejCestuVerze(guid);
        DirectoryInfo dirInfo;

        if (Directory.Exists(cestaVerze))
        {
            dirInfo = new DirectoryInfo(cestaVerze);
        }
        else
        {
            dirInfo = Directory.CreateDirectory(cestaVerze);
        }

        // Only the first existing file is removed, so a new upload replaces the previous one.
        var oldfile = dirInfo.GetFiles().FirstOrDefault();
        if (oldfile != null)
            oldfile.Delete();


        // The file takes the name nazev, or the guid when nazev is blank, giving
        // DocumentsPath/guid/guid.
        string filename = Path.Combine(cestaVerze, string.IsNullOrWhiteSpace(nazev) ? guid.ToString() : nazev);

        using (var fileStream = new FileStream(filename, FileMode.Create))
        {

            // Rewinds first because the caller may already have read the stream, for example while
            // hashing it.
            stream.Seek(0, SeekOrigin.Begin);
            stream.CopyTo(fileStream);

        }
        return filename;
    }

    public Task<System.IO.Stream> StahniSouborAsync(string url)
    {
        // Completes synchronously; the Task only fits the async interface.
        return Task.FromResult(this.StahniSouborBase(url));
    }

    public Stream StahniSouborBase(string url)
    {
        if (File.Exists(url))
        {
            // Reads the whole file into memory so it is not held open; a missing path returns
            // null.
            return new MemoryStream(File.ReadAllBytes(url));

        }
        return null;
    }

    public void VymazSouborBase(string url)
    {
        if (File.Exists(url))
        {
            File.Delete(url);
        }
    }
}
