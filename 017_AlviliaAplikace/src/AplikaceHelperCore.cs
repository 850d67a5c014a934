/*
 * Extension helpers shared across the application. HTML and plain-text conversions go through the
 * settable Implementace and return null until it is assigned. Product code and name generation go
 * through the product's ProduktValidace. Images are fetched from the platform supervisor and
 * returned as bytes. The type helpers read a Zkratka attribute or test for Doklad ancestry.
 */
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rozhran\u00ed pro roz\u0161\u00ed\u0159en\u00ed pomocick\u00fdch funkc\u00ed prom\u011bnn\u00fdch
    /// Nap\u0159i\u010d jednotliv\u00fdmi projekty aplikace
    /// </summary>
    public static class AplikaceHelperCore
    {
        /// <summary>
        /// A single static instance shared by every caller; assigning it replaces the behaviour
        /// application-wide.
        /// </summary>
        public static IAplikaceHelper Implementace { get; set; }

        public static byte[] GetImage(this AXMetadata metadata, string propertyName, DatovyObjekt dataObjekt)
        {
            var image = SupervisorCore.PlatformSuperVisor?.GetImage(metadata.GetImageName(propertyName, dataObjekt));
            // Returns null when the supervisor is absent or gives no image; otherwise
            // ImageConverter serializes the image to a byte array.
            return image == null ? null : (byte[])new System.Drawing.ImageConverter().ConvertTo(image, typeof(byte[]));
        }

        public static string ConvertHTMLString2PlainString(this string telo)
        {
            return Implementace?.ConvertHTMLString2PlainString(telo);
        }

        public static string ConvertString2HTMLString(this string telo)
        {
            return Implementace?.ConvertString2HTMLString(telo);
        }

        public static string GenerujKodProduktu(this Produkt produkt)
        {
            // The third argument is passed as null here.
            return produkt.DejValidace<ProduktValidace>()?.GenerujKodProduktu(produkt, produkt.Session, null);
        }

        public static string GenerujNazevProduktu(this Produkt produkt)
        {
            return produkt.DejValidace<ProduktValidace>()?.GenerujNazevProduktu(produkt, produkt.Session);
        }

        public static string AddTextToHTMLText(this string telo, string text)
        {
            return Implementace?.AddTextToHTMLText(telo, text);
        }

        public static string DejZkratku(this System.Type typ)
        {
            if (typ == null)
                return null;

            var result = typ.GetCustomAttribute<ZkratkaAttribute>();
            return result?.Text;
        }

        public static bool JeDoklad(this System.Type typ)
        {
            // A null type yields false; Doklad itself and any subclass yield true.
            return typ != null && typeof(Doklad).IsAssignableFrom(typ);
        }
    }
}
