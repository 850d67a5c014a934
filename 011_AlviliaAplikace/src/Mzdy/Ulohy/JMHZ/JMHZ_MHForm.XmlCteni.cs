using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        // Target namespaces of the JMHZ schemas, as ValidujJmhzXml adds them to the schema set.
        private static readonly XNamespace JmhzPodaniNamespace = "http://schemas.cssz.cz/JMHZ/podani/1.0";
        private static readonly XNamespace JmhzFormNamespace = "http://schemas.cssz.cz/JMHZ/form/1.0";
        private static readonly XNamespace JmhzSouhrnNamespace = "http://schemas.cssz.cz/JMHZ/souhrn/1.0";
        private static readonly XNamespace JmhzPvpojNamespace = "http://schemas.cssz.cz/JMHZ/PVPOJ/1.0";

        // The status query (DZMH) answer, the same namespace ChovaniJMHZHlaseni reads it in.
        private static readonly XNamespace DzmhNamespace = "http://schemas.cssz.cz/JMHZ/dotazNaStav/2025";

        /// <summary>
        /// Text of the child element; null when the parent or the child is missing.
        /// </summary>
        private static string DejText(XElement rodic, XNamespace ns, string nazev)
        {
            return rodic?.Element(ns + nazev)?.Value;
        }

        /// <summary>
        /// Amount of the child element as written by the export (invariant culture); null when it is
        /// missing, blank or not a number.
        /// </summary>
        private static decimal? DejDecimal(XElement rodic, XNamespace ns, string nazev)
        {
            string text = DejText(rodic, ns, nazev);
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal hodnota) ? hodnota : (decimal?)null;
        }

        /// <summary>
        /// Whole number of the child element; null when it is missing, blank or not a number.
        /// </summary>
        private static int? DejInt(XElement rodic, XNamespace ns, string nazev)
        {
            string text = DejText(rodic, ns, nazev);
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int hodnota) ? hodnota : (int?)null;
        }

        /// <summary>
        /// Date of the child element as the export writes it (yyyy-MM-dd); null when it is missing,
        /// blank or not a date.
        /// </summary>
        private static DateTime? DejDatum(XElement rodic, XNamespace ns, string nazev)
        {
            string text = DejText(rodic, ns, nazev);
            return DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime datum) ? datum : (DateTime?)null;
        }

        /// <summary>
        /// Flag of the child element: "true" or "1" (as xs:boolean allows); anything else, or a missing
        /// element, is false.
        /// </summary>
        private static bool DejBool(XElement rodic, XNamespace ns, string nazev)
        {
            string text = DejText(rodic, ns, nazev)?.Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The enum member whose number is the code; null for a blank or non-numeric code.
        /// </summary>
        private static T? DejEnumInt<T>(string kod) where T : struct
        {
            return int.TryParse(kod, NumberStyles.Integer, CultureInfo.InvariantCulture, out int hodnota) ? (T)Enum.ToObject(typeof(T), hodnota) : (T?)null;
        }

        private static decimal? AbsolutniHodnota(decimal? hodnota)
        {
            return hodnota.HasValue ? Math.Abs(hodnota.Value) : (decimal?)null;
        }

        /// <summary>
        /// Blank becomes null; otherwise whitespace and braces are removed, so "{ABC}" and "ABC"
        /// compare equal (the rule KartaJMHZHlaseni compares the filings' identifiers by).
        /// </summary>
        private static string NormalizujIdentifikator(string hodnota)
        {
            return string.IsNullOrWhiteSpace(hodnota) ? null : hodnota.Trim().Trim('{', '}');
        }

        /// <summary>
        /// Answer to the status query of a filing (DZMH), read from the answer itself or from its
        /// GovTalk envelope.
        /// </summary>
        public class DzmhOdpovedDto
        {
            public string VariabilniSymbol { get; set; }
            public string IdPodani { get; set; }
            public int Mesic { get; set; }
            public int Rok { get; set; }
            public int StavKod { get; set; }
            public string StavNazev { get; set; }
            public DateTime? DatumZpracovani { get; set; }
            public int HlavniKodChyby { get; set; }
            public string HlavniTextChyby { get; set; }
            public int PocetChyb { get; set; }
            public int PocetPolozek { get; set; }
            public int PocetVarovani { get; set; }
            public List<DzmhProtokolDto> Protokoly { get; } = new List<DzmhProtokolDto>();
        }

        public class DzmhProtokolDto
        {
            public DateTime? DatumProtokolu { get; set; }
            public DateTime? DatumPodani { get; set; }
            public string IdKonkretnihoPodani { get; set; }
            public int Kod { get; set; }
            public string Nazev { get; set; }
            public List<DzmhChybaDto> Chyby { get; } = new List<DzmhChybaDto>();
        }

        public class DzmhChybaDto
        {
            public string Id { get; set; }
            public string TypChyby { get; set; }
            public string CastPodani { get; set; }
            public string IdFormulare { get; set; }
            public int Kod { get; set; }
            public string Popis { get; set; }
        }
    }
}
