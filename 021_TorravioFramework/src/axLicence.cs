/*
 * Carries a set of strings, including a token and several URLs, and a PripojeniStruct value, all
 * as settable auto-properties.
 */
using System.IO.Compression;
using System.Net.Http;
using System.Xml.Serialization;

namespace Torravio.Framework;

public class axLicence
{
    public string Upozorneni { get; set; }
    public string Uzivatel { get; set; }
    public string Databaze { get; set; }
    public PripojeniStruct Connection { get; set; }
    public string Token { get; set; }
    public string UrlVerzeKeStazeni { get; set; }
    public string UzivatelskaKnihovna { get; set; }

    public string UrlAPI{ get; set; }
    public string UrlAPIMobile{ get; set; }
    


    /// <summary>
    /// Because this is a struct, Connection returns a copy, so changing one field means assigning a
    /// whole new value to Connection.
    /// </summary>
    public struct PripojeniStruct
    {
        public string JmenoTabulka { get; set; }
        public string Heslo { get; set; }
    }

 
}
