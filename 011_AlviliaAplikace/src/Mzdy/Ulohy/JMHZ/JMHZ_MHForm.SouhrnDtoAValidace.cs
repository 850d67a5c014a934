/*
 * Defines the bindable data holders that a JMHZ form uses for worked days and hours, non-worked
 * hours, obstacles to work, taxable income, wage breakdown and yearly summary data, together with
 * a translator that turns English XSD validation messages into Czech user messages. Most nested
 * objects are created with their parent, so a freshly built tree can be walked down without null
 * checks. The translator tries its regex patterns in a fixed order, from the most specific message
 * shape to the most general, and falls back to a generic text with the raw message attached.
 * JmhzValidationMessage can pair such a raw message with its translation and a position.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Svg.Skia;
using System.Xml.Schema;
using System.Text.RegularExpressions;







namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Day counts are nullable ints, so a missing value stays distinct from zero days.
        /// </summary>
        public class OdpracovaneDnyBezPriznakuDto : AXBindableObjectBase
        {
            public int? DnyEvidencniStav{ get; set; }
            public int? DnyOdpracovanePocet{ get; set; }
        }

        public class OdpracovaneHodinyBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? Pocet{ get; set; }
            /// <summary>
            /// Rozpad and its Riziko child are created eagerly, so Pocet, Rozpad.Prescas and
            /// Rozpad.Riziko can be reached on a new instance unless a caller assigns null.
            /// </summary>
            public RozpadOdpracovanychHodinBezPriznakuDto Rozpad{ get; set; } = new RozpadOdpracovanychHodinBezPriznakuDto();
        }

        public class RozpadOdpracovanychHodinBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? Prescas{ get; set; }
            public RizikovaPraceBezPriznakuDto Riziko{ get; set; } = new RizikovaPraceBezPriznakuDto();
        }

        public class RizikovaPraceBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? HodinyOdpracovanePocet{ get; set; }
            /// <summary>
            /// The category code and its display text are kept as two separate strings, and nothing
            /// here keeps them in step.
            /// </summary>
            public string KategorizaceRizika{ get; set; }
            public string KategorizaceRizikaText{ get; set; }
        }

        public class NeodpracovaneHodinyBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? HodinyNeodpracCelkem{ get; set; }
            public decimal? HodinyNeodpracNahrada{ get; set; }
            public decimal? HodinyNeodpracBezNahrady{ get; set; }
            public decimal? HodinyNeodpracNeschop{ get; set; }
            public decimal? HodinyNeodpracDovol{ get; set; }
            public decimal? HodinyNeodpracOcr{ get; set; }
            public decimal? HodinyNeodpracNeomluvenaAbsence{ get; set; }
        }

        public class PrekazkyVPraciBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? PrekazkaZamestnanec{ get; set; }
            public decimal? PrekazkaZamestnavatel{ get; set; }
        }

        public class PrijemBezPriznakuDto : AXBindableObjectBase
        {
            /// <summary>
            /// Dan is created with the parent, so ZakladDane can be set without first building the
            /// tax object.
            /// </summary>
            public PrijemDanBezPriznakuDto Dan{ get; set; } = new PrijemDanBezPriznakuDto();
        }

        public class PrijemDanBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? ZakladDane{ get; set; }
        }

        public class MzdaBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? MzdaZuctovana{ get; set; }
            /// <summary>
            /// MzdaRozpad, Nahrady and Vydelek are all created when the wage object is built, so
            /// the whole wage subtree exists from the start.
            /// </summary>
            public MzdaRozpadBezPriznakuDto MzdaRozpad{ get; set; } = new MzdaRozpadBezPriznakuDto();
            public NahradyBezPriznakuDto Nahrady{ get; set; } = new NahradyBezPriznakuDto();
            public VydelekBezPriznakuDto Vydelek{ get; set; } = new VydelekBezPriznakuDto();
        }

        public class MzdaRozpadBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? Tarif{ get; set; }
            public decimal? OdmenyPravidelne{ get; set; }
            public decimal? OdmenyNepravidelne{ get; set; }
            public PriplatkyBezPriznakuDto Priplatky{ get; set; } = new PriplatkyBezPriznakuDto();
        }

        public class PriplatkyBezPriznakuDto : AXBindableObjectBase
        {
            /// <summary>
            /// Celkem is a separate stored value, and nothing here derives it from the individual
            /// supplements.
            /// </summary>
            public decimal? Celkem{ get; set; }
            public decimal? Prescas{ get; set; }
            public decimal? Nocni{ get; set; }
            public decimal? SobotaNedele{ get; set; }
            public decimal? Svatek{ get; set; }
        }

        public class NahradyBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? MzdyZuctovane{ get; set; }
            public decimal? Dovolena{ get; set; }
            public decimal? Svatky{ get; set; }
            public decimal? PrekazkyZamestnavatel{ get; set; }
            public decimal? PrekazkyZamestnanec{ get; set; }
            public decimal? DocasnaNeschopnost{ get; set; }
        }

        public class VydelekBezPriznakuDto : AXBindableObjectBase
        {
            public decimal? VydelekPrumernyHod{ get; set; }
        }

        /// <summary>
        /// Gathers four summary sections, monthly tax, yearly tax, yearly employer data and a
        /// specific fact, each created eagerly.
        /// </summary>
        public class SouhrnUdajeDto : AXBindableObjectBase
        {
            public DanUdajeMesicDto DanUdajeMesic{ get; set; } = new DanUdajeMesicDto();
            public DanUdajeRokDto DanUdajeRok{ get; set; } = new DanUdajeRokDto();
            public ZamestnavatelUdajeRokDto ZamestnavatelUdajeRok{ get; set; } = new ZamestnavatelUdajeRokDto();
            public SpecifickaSkutecnostDto SpecifickaSkutecnost{ get; set; } = new SpecifickaSkutecnostDto();
        }

        public class DanUdajeMesicDto : AXBindableObjectBase
        {
            public decimal? DanZalohaPoSleve{ get; set; }
            public decimal? DanBonus{ get; set; }
        }

        public class DanUdajeRokDto : AXBindableObjectBase
        {
            /// <summary>
            /// Unlike the nullable amounts around it, this flag is a plain bool and so defaults to
            /// false.
            /// </summary>
            public bool ZahrnoutDoHlaseni{ get; set; }
            public decimal? DanPreplatek{ get; set; }
            public decimal? DanBonusDoplatek{ get; set; }
        }

        public class ZamestnavatelUdajeRokDto : AXBindableObjectBase
        {
            public FormaVlastnictviEnum? FormaVlastnictvi{ get; set; }
            public ZamestnavaniOzpDto ZamestnavaniOzp{ get; set; } = new ZamestnavaniOzpDto();
            /// <summary>
            /// Starts as an empty list rather than null, so callers can add contracts straight
            /// away.
            /// </summary>
            public List<KolektivniSmlouvaDto> KolektivniSmlouvy{ get; set; } = new List<KolektivniSmlouvaDto>();
        }

        public class ZamestnavaniOzpDto : AXBindableObjectBase
        {
            public decimal? ZecPocetPrepRok{ get; set; }
            public decimal? ZecPocetPrepOzpRok{ get; set; }
            public decimal? PodilZamZtp{ get; set; }
        }

        public class KolektivniSmlouvaDto : AXBindableObjectBase
        {
            /// <summary>
            /// A null type means no contract type has been chosen.
            /// </summary>
            public TypKolektivniSmlouvyEnum? TypKolektSmlouvy{ get; set; }
        }

        public class SpecifickaSkutecnostDto : AXBindableObjectBase
        {
            public string Typ{ get; set; }
            public DateTime? Datum{ get; set; }
        }

        public static class JmhzValidationTranslator
        {
            /// <summary>
            /// Pattern order matters: the general "element is invalid" pattern would also match the
            /// more specific invalid-value message, so it is tried last. If it ran first, the
            /// per-constraint texts would never be produced. Null, empty or whitespace input
            /// returns the generic failure text.
            /// </summary>
            public static string Translate(string message)
            {
                if (string.IsNullOrWhiteSpace(message))
                {
                    return "XML neprošlo validací vůči XSD.";
                }

                // The groups capture the element name, the rejected value and the datatype. The
                // value group allows zero characters, so an empty value still matches and is shown
                // as ''.
                var invalidValueMatch = Regex.Match(
                    message,
                    @"The '([^']+)' element is invalid - The value '([^']*)' is invalid according to its datatype '([^']+)'",
                    RegexOptions.CultureInvariant);

                if (invalidValueMatch.Success)
                {
                    var elementName = ToFriendlyElementName(invalidValueMatch.Groups[1].Value);
                    var invalidValue = invalidValueMatch.Groups[2].Value;
                    var datatype = ToLocalName(invalidValueMatch.Groups[3].Value);

                    // Within an invalid-value message the constraints are checked in order:
                    // pattern, then MaxLength, then MinLength, then a generic text. For example,
                    // "The 'rodneCislo' element is invalid - The value 'ab/1' is invalid according
                    // to its datatype 'p:rodneCisloType' - The Pattern constraint failed." gives
                    // datatype "rodneCisloType" and element label "Rodné číslo", which produces
                    // the birth-number format hint quoting 'ab/1'.
                    if (message.IndexOf("Pattern constraint failed", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Datatype names are compared case-insensitively after ToLocalName has
                        // removed any prefix.
                        if (string.Equals(datatype, "rodneCisloType", StringComparison.OrdinalIgnoreCase))
                        {
                            return $"{elementName} má neplatný formát. Rodné číslo musí být bez lomítka a obsahovat jen číslice. Zadaná hodnota: '{invalidValue}'.";
                        }

                        if (string.Equals(datatype, "jmenoType", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(datatype, "prijmeniType", StringComparison.OrdinalIgnoreCase))
                        {
                            return $"{elementName} má neplatný formát. Zkontrolujte nepovolené znaky a mezery na začátku nebo na konci. Zadaná hodnota: '{invalidValue}'.";
                        }

                        return $"{elementName} má neplatný formát. Zadaná hodnota: '{invalidValue}'.";
                    }

                    if (message.IndexOf("The MaxLength constraint failed", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return $"{elementName} je příliš dlouhé. Zadaná hodnota: '{invalidValue}'.";
                    }

                    if (message.IndexOf("The MinLength constraint failed", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return $"{elementName} je příliš krátké. Zadaná hodnota: '{invalidValue}'.";
                    }

                    return $"{elementName} obsahuje neplatnou hodnotu '{invalidValue}'.";
                }

                // The greedy ".*" parts let any text sit between the element name and "has
                // incomplete content.", and between that phrase and "expected: ". Group 2 takes
                // the text inside the quotes after the final "expected: " in the message.
                var missingContentMatch = Regex.Match(
                    message,
                    @"The element '([^']+)' .* has incomplete content\..*expected: '([^']+)'",
                    RegexOptions.CultureInvariant);

                if (missingContentMatch.Success)
                {
                    var parent = ToFriendlyElementName(missingContentMatch.Groups[1].Value);
                    // The missing name goes through the same prefix stripping and label lookup as
                    // the parent, so a qualified name such as "p:jmeno" is shown as "Jméno".
                    var missing = ToFriendlyElementName(missingContentMatch.Groups[2].Value);
                    return $"{parent} nemá kompletní obsah. Chybí povinný údaj {missing}.";
                }

                // This catch-all handles element-invalid messages that lack the value and datatype
                // part required by the first pattern.
                var invalidElementMatch = Regex.Match(
                    message,
                    @"The '([^']+)' element is invalid",
                    RegexOptions.CultureInvariant);

                if (invalidElementMatch.Success)
                {
                    var elementName = ToFriendlyElementName(invalidElementMatch.Groups[1].Value);
                    return $"Prvek {elementName} není platný podle XSD.";
                }

                // When no pattern matches, the raw message is appended so the technical detail
                // reaches the user.
                return "XML neprošlo validací vůči XSD. Technický detail: " + message;
            }

            /// <summary>
            /// Maps a local element name to a Czech label. Any name not in the table is returned as
            /// its local name, untranslated, so "p:poradi" becomes "Pořadí dítěte" while "p:other"
            /// becomes "other".
            /// </summary>
            private static string ToFriendlyElementName(string name)
            {
                var localName = ToLocalName(name);

                return localName switch
                {
                    "jmeno" => "Jméno",
                    "prijmeni" => "Příjmení",
                    "rodneCislo" => "Rodné číslo",
                    "datumNarozeni" => "Datum narození",
                    "dite" => "Dítě",
                    "jinaOsoba" => "Jiná osoba",
                    "vyzivovaneDite" => "Vyživované dítě",
                    "vyzivujeJinaOsoba" => "Příznak jiné vyživující osoby",
                    "poradi" => "Pořadí dítěte",
                    "prukazZtpp" => "Průkaz ZTP/P",
                    _ => localName
                };
            }

            /// <summary>
            /// Strips a prefix by taking the text after the last colon. Only when no colon gives a
            /// non-empty remainder does it try the text after the last '}', so "{ns}jmeno" becomes
            /// "jmeno". A colon or brace in the final position is ignored, which stops the result
            /// from becoming empty.
            /// </summary>
            private static string ToLocalName(string? value)
            {
                // Null or whitespace gives an empty string, which ToFriendlyElementName then
                // passes through its default branch unchanged.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return string.Empty;
                }

                var colonIndex = value.LastIndexOf(':');
                if (colonIndex >= 0 && colonIndex < value.Length - 1)
                {
                    return value.Substring(colonIndex + 1);
                }

                var closeBraceIndex = value.LastIndexOf('}');
                if (closeBraceIndex >= 0 && closeBraceIndex < value.Length - 1)
                {
                    return value.Substring(closeBraceIndex + 1);
                }

                return value;
            }
        }

        /// <summary>
        /// Holds a raw validation message, its translated form and the line and position where it
        /// was reported. The class only stores these values and does not fill them.
        /// </summary>
        public sealed class JmhzValidationMessage
        {
            public string? OriginalMessage { get; set; }
            public string? UserMessage { get; set; }
            public int LineNumber { get; set; }
            public int LinePosition { get; set; }
        }
    }
}
