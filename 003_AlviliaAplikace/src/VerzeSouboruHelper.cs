/*
 * Extension methods on VerzeSouboru that compute a content hash and wrap downloads through
 * DokumentyHelper.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Torravio.Framework;

namespace Alvilia.Aplikace;

public static class VerzeSouboruHelper
{
    /// <summary>
    /// Returns the SHA-1 of the stream from its current position to the end, as Base64; the stream
    /// is left at its end.
    /// </summary>
    public static string DejHash(this VerzeSouboru verze, Stream bytes)
    {
        using (var sha = SHA1.Create())
        {
            return Convert.ToBase64String(sha.ComputeHash(bytes));

        }
    }




    public static async Task<string> Stahnout(this VerzeSouboru verze, string doAdresare)
    {

        var stream = await DokumentyHelper.StahniDokument(verze);


        if (stream != null)
        {
            // Saves the file under the version's name in doAdresare and returns that path, or
            // returns null when no stream came back.
            var predpokladanySonSouboru = Path.Combine(doAdresare, verze.Nazev);
            stream.SaveToFile(predpokladanySonSouboru);
            return predpokladanySonSouboru;
        }
        return null;
    }

    public static Task<Stream> Stahnout(this VerzeSouboru verze)
    {

        return DokumentyHelper.StahniDokument(verze);
    }

    /// <summary>
    /// Synchronous and returns nothing; it only hands the target path and dotaz to
    /// DokumentyHelper.StahniDokument.
    /// </summary>
    public static void StahnoutAsync(this VerzeSouboru verze, string doAdresare, DotazatSeNaOtevreniPoStahnutiEnum dotaz)
    {

        var predpokladanySonSouboru = Path.Combine(doAdresare, verze.Nazev);
        DokumentyHelper.StahniDokument(verze, predpokladanySonSouboru, dotaz);

    }
}
