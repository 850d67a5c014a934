/*
 * Uploads an XML document to a fixed import URL through one shared HttpClient. Success means the
 * reply was 200 OK.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Alvilia.Komunikace;

public static class EshopNordadex
{
    static private readonly HttpClient HttpClient = new HttpClient();

    private const string Url = "https://www.shop.example/extensions/import.php";

    public static bool Post(XElement xml)
    {
        return PostAsync(xml).GetAwaiter().GetResult();
    }

    public static async Task<bool> PostAsync(XElement xml)
    {
        using var stream = new MemoryStream();

        xml.Save(stream);
        // Save leaves the stream at its end, so without this rewind an empty body would be sent.
        stream.Position = 0;

        using var content = new StreamContent(stream);

        using var response = await HttpClient.PostAsync(Url, content).ConfigureAwait(false);

        // Any other status, including other 2xx codes, gives false, while network errors surface
        // as exceptions.
        return response.StatusCode == HttpStatusCode.OK;
    }
}
