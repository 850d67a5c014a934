/*
 * Maps the XML of an EDI exchange onto C# object trees: the nested Orders classes read incoming
 * order messages, and the nested Invoic classes write outgoing invoice messages. The static
 * classes hold the string codes those messages use for party roles, units, order kinds, document
 * kinds and payment means. Orders are read with XmlSerializer, either from an XmlReader whose root
 * must be named Orders, or from a string or file whose root is orion_message. Invoices are written
 * by Invoic.SerializeObject, which serializes through CustomDateTimeWriter so that zero numbers,
 * empty text and unset dates leave their element empty, then deletes those empty elements and
 * strips the root namespace declarations from the saved file. Most money and rate values are
 * nullable doubles marked XmlIgnore, and each is exchanged through a string twin that formats it
 * with invariant culture and parses it back.
 */
using Torravio.Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Groups the order model, the invoice model and the code tables as nested types. An instance
    /// holds only one Orders object and one Invoic object, created by the constructor and exposed
    /// through OrionEdiOrders and OrionEdiInvoic.
    /// </summary>
    public class OrionEdi
    {

        /// <summary>
        /// Kvalifikátory partnerů - typ je pojmenován barvitým a trošičku protimluvným názvem party qualifier.
        /// </summary>
        public static class KvalifikatorPartnera
        {
            /// <summary>
            /// Strana, která provádí nákup.
            /// </summary>
            public static string kupujici = "BY";
            /// <summary>
            /// První v obchodním procesu. Pokud se nejedná o nákup z naskladněných zásob, je deklarován GLN kód tohoto sídla ve struktuře zprávy ORDERS.
            /// </summary>
            public static string objednatel = "OB";
            /// <summary>
            /// Pokud je zboží nakupováno za účelem pouze jeho přeskladnění, je GLN odběratele uváděn v této roli. Někdy je zejména ve starších aplikacích uváděno, že se GLN týkají odběratelů i příjemců.
            /// Pokud tedy není odběratel uveden, počítá se s tím, že orioní partner je zároveň odběratelem i příjemcem zboží
            /// </summary>
            public static string místoDodani = "DP";
            /// <summary>
            /// Je-li zboží přeskladněno, je v tomto „poli“ uvedena firma, která je zákazníkem odběratele, konkrétně pak jeho provozní jednotka, které je zboží dodáváno.
            /// </summary>
            public static string konecneMistoDodani = "SN";
            /// <summary>
            ///  Záznam do tohoto „pole“ není povinný. Není-li uveden, je konečným odběratelem počítáno GLN firmy identifikované v roli budoucího zákazníka.
            /// </summary>
            public static string koncovyZakaznik = "UC";
            /// <summary>
            /// Objednávka je pro faktury dodavatele zaslána na místo jejich příjmu a zpracování. Pokud tato role není uvedena, je platným GLN to, které je definováno pro roli Odběratel.
            /// </summary>
            public static string fakturacniMisto = "IV";
            /// <summary>
            /// Dodavatel je firma, která z výrobního závodu nebo ze skladu v Orionu zabezpečuje dodávku produktů, které jsou předmětem objednávky. Pokud tuto roli v objednávce nenajdete, je považován za dodavatele subjekt deklarovaný v roli Kupující.
            /// </summary>
            public static string dodavatel = "SU";
            /// <summary>
            /// Importuje se.
            /// </summary>
            public static string distribucniSklad = "SF";
        }
        /// <summary>
        /// IsoMerneJednotky
        /// </summary>
        public static class IsoMerneJednotky
        {
            /// <summary>
            /// Several names here share one code: box and krabice give CS; deska, kus and pytel
            /// give PCE; běžnýMetr and metr give MTR; sada and set give SET. Mapping a received
            /// code back to a single name is therefore not one-to-one.
            /// </summary>
            public static string balení = "PA";
            public static string balík = "PK";
            public static string běžnýMetr = "MTR";
            /// <summary>
            /// Same code as krabice, so code CS alone cannot tell a box from a krabice.
            /// </summary>
            public static string box = "CS";
            /// <summary>
            /// Shares PCE with kus and pytel, so this unit and a plain piece look the same in a
            /// message.
            /// </summary>
            public static string deska = "PCE";
            public static string gram = "GRM";
            public static string karton = "CT";
            public static string kilogram = "KGM";
            /// <summary>
            /// Duplicates the box value. Changing one of the two without the other makes them send
            /// different codes for what this table treats as the same unit.
            /// </summary>
            public static string krabice = "CS";
            /// <summary>
            /// These units are public static fields rather than constants, so any code can reassign
            /// them at run time, and every later reader then sees the new value.
            /// </summary>
            public static string kus = "PCE";
            public static string litr = "LTR";
            /// <summary>
            /// Same code as běžnýMetr, so both names produce identical XML.
            /// </summary>
            public static string metr = "MTR";
            /// <summary>
            /// Čtvereční metr
            /// </summary>
            public static string m2 = "MTK";
            /// <summary>
            /// Krychlový metr
            /// </summary>
            public static string m3 = "MTQ";

            /// <summary>
            /// nositelem palety je dřeněná, plastová nebo kovová plošina. Zpravidla se paleta vyrábí normalizovaných rozměrů pro lepší manipulaci. Skládá se z podlahy, případně dna, na kterém je umístěno zboží. Podlaha je od země oddělena nejčastěji pěti nebo devíti dílci, které ji zároveň zpevňují. Tyto dílce se také nazývají nohy nebo dráhy a běžně se súhledem na směr uložení rozlišuje: horizontální drány; vertikální drány; spojovací drány.
            ///   Použité kódové označení: PF    Paleta
            /// </summary>
            public static string paleta = "PF";
            /// <summary>
            /// A sack is sent as PCE, the same code as a piece, so the receiver cannot tell the two
            /// apart by unit alone.
            /// </summary>
            public static string pytel = "PCE";
            /// <summary>
            /// A single code with no other name sharing it in this table.
            /// </summary>
            public static string role = "RO";

            /// <summary>
            /// SET (býv. ST)
            ///   @deprecated Is an archaic term indicating a group of related items having some predetermined or fixed total. [2018-05-03]
            /// </summary>
            public static string sada = "SET";
            /// <summary>
            /// Same SET code as sada, so either name can be used when writing.
            /// </summary>
            public static string set = "SET";
            /// <summary>
            /// Weight unit. Like kilogram and gram it only names the code; no conversion between
            /// weight units happens in this class.
            /// </summary>
            public static string tuna = "TNE";
            /// <summary>
            /// Nestandardní Udavadací jednotka pro krabice házecích karet.
            /// </summary>
            public static string stoKusů = "SKS"; 


        }

        /// <summary>
        /// Holds the order model and the ways to read it. The class has no fields, so one Orders
        /// instance can serve any number of Load calls without carrying anything from one read to
        /// the next.
        /// </summary>
        public class Orders
        {

            /// <summary>
            /// Builds a fresh serializer for OrionMessage on each call. The root override replaces
            /// the orion_message name from the class attribute with Orders, so Deserialize accepts
            /// only documents whose root element is Orders, while both Load overloads expect
            /// orion_message.
            /// </summary>
            private static XmlSerializer GetSerializer()
            {
                var xmlRootAttribute = new XmlRootAttribute();
                xmlRootAttribute.ElementName = "Orders";
                xmlRootAttribute.IsNullable = true;

                return new XmlSerializer(typeof(OrionMessage), xmlRootAttribute);
            }

            /// <summary>
            /// Reads one order from a reader supplied by the caller. A root element with the wrong
            /// name makes CanDeserialize fail, and a plain Exception with no message is thrown.
            /// Malformed content inside an accepted root raises the serializer's
            /// InvalidOperationException instead.
            /// </summary>
            public static OrionMessage Deserialize(XmlReader reader)
            {
                var serializer = GetSerializer();
                // CanDeserialize looks only at the root element, not at its children, so passing
                // this check does not mean the rest of the document will read.
                if (serializer.CanDeserialize(reader))
                {
                    // Reads from the reader's current position. The method neither closes nor
                    // disposes the reader, so the caller keeps ownership of it.
                    var result = serializer.Deserialize(reader);
                    // The serializer is built for OrionMessage under an "Orders" root, and the
                    // result is cast to OrionMessage.
                    if (result is OrionMessage)
                    {
                        // Cannot throw for a successful read, because the type test above has
                        // already passed.
                        return (OrionMessage)result;
                    }

                    else
                        throw new Exception();
                }
                else
                    throw new Exception();
            }
            /// <summary>
            /// Deserializuje z xml stringu
            /// </summary>
            /// <param name="xmlContent"></param>
            /// <returns></returns>
            public OrionMessage Load(string xmlContent)
            {
                // Uses the orion_message root from the class attribute rather than the Orders
                // override. An empty or malformed string makes Deserialize throw
                // InvalidOperationException, which is not caught here.
                XmlSerializer serializer = new(typeof(OrionMessage));
                // The StringReader is disposed when the block ends, which happens after the
                // deserialized object has been returned from inside it.
                using (StringReader reader = new(xmlContent))
                {
                    // The serializer is built for OrionMessage, so for a successful read the
                    // direct cast matches the result type. Unlike Deserialize, this overload does
                    // not test the type before casting.
                    return (OrionMessage)serializer.Deserialize(reader);
                }
            }

            /// <summary>
            /// Deserializuje z xml souboru
            /// </summary>
            /// <returns></returns>
            public OrionMessage Load()
            {
                // Reads from a fixed path on local disk instead of a path supplied by the caller.
                // If that file or its folder is missing, StreamReader throws before any parsing
                // starts.
                XmlSerializer serializer = new(typeof(OrionMessage));

                // StreamReader opened from a path defaults to UTF-8 and switches encoding if the
                // file starts with a byte-order mark, so the mark rather than the XML declaration
                // decides how the text is decoded.
                StreamReader reader = new(@"C:\zrus\edi\Orders_22110001.xml");
                return (OrionMessage)serializer.Deserialize(reader);
            }

            /// <summary>
            /// Tento kód se používá tehdy, když odběratel chce, aby na příslušné faktuře bylo uvedeno jiné množství k fakturaci, než je jako objednané. Pokud tuto informaci ve struktuře items.:item.:cod_type nenajdete, počítá se automaticky s tím, že dodavatel fakturuje pouze to, co je v objednávce. Pokud je tato informace uvedena uvnitř struktury, která se týká jedné konkrétní položky (jedno číslo v „poli“ items.:item.:id_number), má přednost před celkovou informací uvedenou ve struktuře summary.:other_summaries.:other_summary.:total_quantity_type.
            /// </summary>
            public static class OznaceneMnozstvi
            {
                /// <summary>
                /// Item.QuantityType is read as a string, so relating it to these codes means
                /// comparing text exactly as sent. A numeric-looking code like this one is never
                /// converted to a number.
                /// </summary>
                public static string objednaneMnozstvi = "21";

                /// <summary>
                /// Contains a letter, so this set of codes could not be held as integers.
                /// </summary>
                public static string objednaneMnozstviPromoAkce = "91E";

                /// <summary>
                /// Problémem tohoto kódu je, že používaná verze aplikace vedoucí k vytvoření zprávy orders (Orion Desktop) jej do odpovídajících „polí“ nedefinuje. Proto pro správné definování obchodní transakce je třeba se všemi dodavateli dohodnut systém identifikace těchto informací zvlášť.
                /// </summary>
                
                public static string objednaneBezplatneMnozstvi = "192";
            }
            /// <summary>
            /// Definice typu objednávky.
            /// </summary>
            public static class DruhObjednávky
            {
                /// <summary>
                ///  Objednávka
            ///  Tento typ dokumentu sdružuje jak smluvní nabídky, tak i klasické objednávky, které jsou v této struktuře po splnění nastavených podmínek automaticky akceptovány.
                /// </summary>
                public static string objednavka = "220";

                /// <summary>
                /// Like the other order kinds, held as text to match DocHeader.DocType, which is
                /// also a string property.
                /// </summary>
                public static string urgentníObjednavka = "224";

                /// <summary>
                /// Komise.
                /// </summary>
                public static string komise = "227";
                /// <summary>
                /// Numeric in form but stored as a string. A DocType value with surrounding spaces
                /// or leading zeros would not be equal to it.
                /// </summary>
                public static string objednavkaProCDC = "402";
            }

            /// <summary>
            /// Message envelope of an order. Each property maps to the child element named in its
            /// attribute. Elements absent from the document leave strings null and DateTime
            /// properties at DateTime.MinValue.
            /// </summary>
            [XmlRoot("header")]
            public class Header
            {
                /// <summary>
                /// Orders.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "message_type")]
                public string MessageType { get; set; }

                /// <summary>
                /// 2.2.4
                /// </summary>
                [XmlElement(ElementName = "version")]
                public string Version { get; set; }
                /// <summary>
                /// Read as text here, whereas the invoice header declares message_id as an int, so
                /// an identifier from an order must be parsed before it can be copied into an
                /// invoice.
                /// </summary>
                [XmlElement(ElementName = "message_id")]
                public string MessageId { get; set; }

                /// <summary>
                /// Datum vytvoření zprávy. (YYYY-MM-DD)
                /// </summary>
                [XmlElement(ElementName = "creation_date", DataType = "date")]
                public DateTime CreationDate { get; set; }
                /// <summary>
                /// Times are kept as raw strings, so no time format is checked when an order is
                /// read.
                /// </summary>
                [XmlElement(ElementName = "creation_time")]
                public string CreationTime { get; set; }
                /// <summary>
                /// Receiver and sender are plain text with no format check on read. Any content of
                /// the element is accepted.
                /// </summary>
                [XmlElement(ElementName = "receiver")]
                public string Receiver { get; set; }
                [XmlElement(ElementName = "sender")]
                public string Sender { get; set; }
                /// <summary>
                /// Kept as the raw element text. Nothing in this class interprets the flag or
                /// changes behaviour because of it.
                /// </summary>
                [XmlElement(ElementName = "test_flag")]
                public string TestFlag { get; set; }
                /// <summary>
                /// Nejpozdější datum dodávky.  (YYYY-MM-DD)
                /// </summary>
                [XmlElement(ElementName = "delivery_date_latest")]
                public DateTime DeliveryDateLatest { get; set; }
                /// <summary>
                /// Nejdřívější datum dodávky. (YYYY-MM-DD)
                /// </summary>
                [XmlElement(ElementName = "delivery_date_earliest")]
                public DateTime DeliveryDateEarliest { get; set; }
            }

            /// <summary>
            /// One trading party of an order. DocHeader collects these in a list, with the role of
            /// each party given by PartyQualifier.
            /// </summary>
            [XmlRoot("party")]
            public class Party
            {
                /// <summary>
                /// Holds the role code as text. KvalifikatorPartnera lists such codes, and a match
                /// against them must compare the strings exactly.
                /// </summary>
                [XmlElement(ElementName = "party_qualifier")]
                public string PartyQualifier { get; set; }
                /// <summary>
                /// Kept as a string, so leading zeros in the identifier survive the read.
                /// </summary>
                [XmlElement(ElementName = "party_ean")]
                public string PartyEan { get; set; }
                [XmlElement(ElementName = "party_description")]
                public string PartyDescription { get; set; }
                [XmlElement(ElementName = "party_name")]
                public string PartyName { get; set; }
                [XmlElement(ElementName = "street")]
                public string Street { get; set; }
                [XmlElement(ElementName = "place")]
                public string Place { get; set; }
                [XmlElement(ElementName = "postcode")]
                public string Postcode { get; set; }
                [XmlElement(ElementName = "country_code")]
                public string CountryCode { get; set; }
                [XmlElement(ElementName = "country_name")]
                public string CountryName { get; set; }
                /// <summary>
                /// Declared as int, so a company_id element whose text is not a whole number, or is
                /// empty, makes the whole order fail to deserialize. An absent element reads as 0.
                /// The invoice party holds the same element as a string.
                /// </summary>
                [XmlElement(ElementName = "company_id")]
                public int CompanyId { get; set; }
                /// <summary>
                /// Tax and VAT identifiers are plain strings with no validation on read.
                /// </summary>
                [XmlElement(ElementName = "tax_id")]
                public string TaxId { get; set; }
                [XmlElement(ElementName = "vat_id")]
                public string VatId { get; set; }
                [XmlElement(ElementName = "registration")]
                public string Registration { get; set; }
                [XmlElement(ElementName = "contact_type")]
                public string ContactType { get; set; }
                [XmlElement(ElementName = "contact_name")]
                public string ContactName { get; set; }
                [XmlElement(ElementName = "contact_tel")]
                public string ContactTel { get; set; }
                [XmlElement(ElementName = "contact_fax")]
                public string ContactFax { get; set; }
                [XmlElement(ElementName = "contact_email")]
                public string ContactEmail { get; set; }
            }

            /// <summary>
            /// Header of the order document. The dates of issue are strings, while delivery_date is
            /// a DateTime, so only the latter must be in a form the serializer can parse.
            /// </summary>
            [XmlRoot("doc_header")]
            public class DocHeader
            {


                /// <summary>
                /// Compared by text with DruhObjednávky values; the codes are not parsed.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "doc_type")]
                public string DocType { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "doc_number")]
                public string DocNumber { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "doc_function")]
                public string DocFunction { get; set; }
                /// <summary>
                /// Kept as a raw string, so any date format in the message is accepted and left for
                /// the caller to interpret.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "doc_date_of_issue")]
                public string DocDateOfIssue { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "doc_time_of_issue")]
                public string DocTimeOfIssue { get; set; }
                /// <summary>
                /// An absent delivery_date leaves DateTime.MinValue. An element that is present but
                /// empty or not an XML date makes the read fail.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "delivery_date")]
                public DateTime DeliveryDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "delivery_time")]
                public string DeliveryTime { get; set; }
                /// <summary>
                /// A string here, while Item.DeliveryType is an int, so the same element name is
                /// read into different types at header and line level.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "delivery_type")]
                public string DeliveryType { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "currency_code")]
                public string CurrencyCode { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "transport_mode")]
                public string TransportMode { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "promotion_deal")]
                public string PromotionDeal { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contract_number")]
                public string ContractNumber { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "offer_number_supplier")]
                public string OfferNumberSupplier { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "reference_number_free")]
                public string ReferenceNumberFree { get; set; }

                /// <summary>
                /// With XmlElement on a list, party elements sit directly inside doc_header without
                /// a wrapper element, and each one found is added in document order.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "party")]
                public List<Orders.Party> Party { get; set; }
            }

            /// <summary>
            /// One order line. Prices come in through the string Formatted twins, whose setters
            /// turn an empty element into 0. An absent element never calls the setter, so the
            /// nullable value stays null; null means not sent, and 0 means sent empty or zero.
            /// </summary>
            [XmlRoot("item")]
            public class Item
            {
                /// <summary>
                /// An int, so a non-numeric item_number fails the read of the whole order.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "item_number")]
                public int ItemNumber { get; set; }
                [XmlElement(ElementName = "article_gtin")]
                public string ArticleGtin { get; set; }
                [XmlElement(ElementName = "article_id_supplier")]
                public string ArticleIdSupplier { get; set; }
                [XmlElement(ElementName = "article_id_buyer")]
                public string ArticleIdBuyer { get; set; }
                /// <summary>
                /// Read by the serializer in invariant form, so a decimal point is required. A
                /// value written with a decimal comma, such as 13,95, makes deserialization throw.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "quantity")]
                public double Quantity { get; set; }
                /// <summary>
                /// Compare with OznaceneMnozstvi values as text; an absent element leaves null.
                /// </summary>
                [XmlElement(ElementName = "quantity_type")]
                public string QuantityType { get; set; }
                [XmlElement(ElementName = "unit")]
                public string Unit { get; set; }
                /// <summary>
                /// Absent means DateTime.MinValue. An empty element fails the read because it is
                /// not a valid date.
                /// </summary>
                [XmlElement(ElementName = "delivery_date")]
                public DateTime DeliveryDate { get; set; }
                [XmlElement(ElementName = "delivery_time")]
                public string DeliveryTime { get; set; }
                /// <summary>
                /// Read as an int, unlike the string DeliveryType of DocHeader.
                /// </summary>
                [XmlElement(ElementName = "delivery_type")]
                public int DeliveryType { get; set; }
                /// <summary>
                /// Both expiry fields are ints, and an absent element reads as 0, so a true zero
                /// and a missing value cannot be told apart.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "expiry_remaining")]
                public int ExpiryRemaining { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "expiry_remaining_qualifier")]
                public int ExpiryRemainingQualifier { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "article_name")]
                public string ArticleName { get; set; }

                /// <summary>
                /// Skipped by the serializer. Its value travels only through GrossPriceFormatted.
                /// </summary>
                [XmlIgnore]
                public Double? GrossPrice { get; set; }
                /// <summary>
                ///  gross_price
                /// Bývá "", nebo 0, nebo jen výjimečně uvedena.
                /// </summary>
                [XmlElement(ElementName = "gross_price")]
                public string GrossPriceFormatted
                {
                    // Example: 1234.5 formats with N2 as "1,234.50" and comma removal gives
                    // "1234.50". A null price returns null, and the serializer then writes no
                    // gross_price element at all.
                    get
                    {
                        if (GrossPrice == null)
                        {
                            return null;
                        }
                        else
                        {
                            return GrossPrice.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
                    }
                    set
                    {
                        // Double.Parse with invariant culture also accepts commas as thousands
                        // separators, so "1,234.50" reads as 1234.5, but a decimal comma is taken
                        // the same way, and "13,95" becomes 1395. Text that is not a number throws
                        // FormatException and stops the whole read.
                        GrossPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Not nullable, unlike the other line prices, so an absent allowance_rate leaves
                /// 0, and the getter always yields text, "0.00" for zero.
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public double AllowanceRate { get; set; }
                /// <summary>
                /// The getter below has no null branch because the backing value is a plain double.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_rate")]
                public string AllowanceRateFormatted
                {
                    get
                    {
                        return AllowanceRate.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        // An empty element and an absent one both end as 0 here, because the
                        // backing property cannot hold null.
                        AllowanceRate = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Null when allowance_total is absent, 0 when it is present but empty.
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public Double? AllowanceTotal { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_total")]
                public string AllowanceTotalFormatted
                {
                    get
                    {
                        if (AllowanceTotal == null)
                        {
                            return null;
                        }
                        else
                        {
                            return AllowanceTotal.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
                    }
                    set
                    {
                        // Same parsing rules as GrossPriceFormatted, including the thousands-comma
                        // behaviour of invariant Double.Parse.
                        AllowanceTotal = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                
                /// <summary>
                /// Null means net_price was absent. The value is never derived from the gross price
                /// or the allowance in this class.
                /// </summary>
                [XmlIgnore]
                public Double? NetPrice { get; set; }
                /// <summary>
                /// Net price
                /// </summary>
                [XmlElement(ElementName = "net_price")]
                public string NetPriceFormatted
                {
                    get
                    {
                        if (NetPrice == null)
                        {
                            return null;
                        }
                        else
                        {
                            return NetPrice.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
                    }
                    set
                    {
                        // An empty net_price element becomes 0 rather than null.
                        NetPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Line total as sent. Nothing here checks it against Quantity times NetPrice.
                /// </summary>
                [XmlIgnore]
                public Double? TotalPrice { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "total_price")]
                public string TotalPriceFormatted
                {
                    get
                    {
                        if (TotalPrice == null)
                        {
                            return null;
                        }
                        else
                        {
                            return TotalPrice.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
                    }
                    set
                    {
                        // Same empty-to-zero rule as the other price setters.
                        TotalPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// Free text of the line, kept as is; whitespace is not trimmed by this class.
                /// </summary>
                [XmlElement(ElementName = "free_text")]
                public string FreeText { get; set; }
                /// <summary>
                /// Plain text specification; an absent element leaves null.
                /// </summary>
                [XmlElement(ElementName = "specification")]
                public string Specification { get; set; }
            }

            /// <summary>
            /// Wrapper for line_items. Each item child becomes one Item in document order.
            /// </summary>
            [XmlRoot("line_items")]
            public class LineItems
            {
                /// <summary>
                /// XmlElement on the list means item elements sit directly inside line_items.
                /// </summary>
                [XmlElement(ElementName = "item")]
                public List<Item> Item { get; set; }
            }

            /// <summary>
            /// One free-text block of an order, numbered by text_number, with up to five text
            /// lines.
            /// </summary>
            [XmlRoot("text")]
            public class Text
            {
                /// <summary>
                /// An int, so a non-numeric text_number fails the read.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "text_number")]
                public int TextNumber { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "text_1")]
                public string Text1 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "text_2")]
                public string Text2 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "text_3")]
                public string Text3 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "text_4")]
                public string Text4 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "text_5")]
                public string Text5 { get; set; }
            }

            /// <summary>
            /// Wrapper for line_texts, holding the Text blocks in document order.
            /// </summary>
            [XmlRoot("line_texts")]
            public class LineTexts
            {
                [XmlElement(ElementName = "text")]
                public List<Text> Text { get; set; }
            }

            /// <summary>
            /// Order totals as sent by the buyer. The class only carries them; no property computes
            /// a total or checks one against the lines.
            /// </summary>
            [XmlRoot("summary")]
            public class Summary
            {
                /// <summary>
                /// Read directly by the serializer, unlike the other totals, so an empty
                /// price_ordered element fails the read instead of becoming 0.
                /// </summary>
                [XmlElement(ElementName = "price_ordered")]
                public double PriceOrdered { get; set; }
                /// <summary>
                /// Null when total_allowance_rate is absent; the twin below formats it with two
                /// decimals.
                /// </summary>
                [XmlIgnore]
                public Double? TotalAllowanceRate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "total_allowance_rate")]
                public string TotalAllowanceRateFormatted
                {
                    get
                    {
                        if (TotalAllowanceRate == null)
                        {
                            return null;
                        }
                        else
                        {
                            return TotalAllowanceRate.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
                    }
                    set
                    {
                        // Empty text becomes 0, keeping a present-but-empty element apart from an
                        // absent one, which stays null.
                        TotalAllowanceRate = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                [XmlIgnore]
                public Double? TotalAllowance { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "total_allowance")]
                public string TotalAllowanceFormatted
                {
                    get
                    {
                        if (TotalAllowance == null)
                        {
                            return null;
                        }
                        else
                        {
                            return TotalAllowance.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
                    }
                    set
                    {
                        TotalAllowance = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// A nullable double here, while the invoice summary declares total_quantity as an
                /// int.
                /// </summary>
                [XmlIgnore]
                public Double? TotalQuantity { get; set; }

                /// <summary>
                /// A fractional quantity such as 12.5 keeps its decimals here and is written back
                /// as "12.50".
                /// </summary>
                [XmlElement(ElementName = "total_quantity")]
                public string TotalQuantityFormatted
                {
                    get
                    {
                        if (TotalQuantity == null)
                        {
                            return null;
                        }
                        else return TotalQuantity.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                       
                    }
                    set
                    {
                        TotalQuantity = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                [XmlIgnore]
                public Double? ItemsPrice { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "items_price")]
                public string ItemsPriceFormatted
                {
                    get
                    {
                        if (ItemsPrice == null)
                        {
                            return null;
                        }
                        else
                        {
                            return ItemsPrice.Value.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                        }
          
                    }
                    set
                    {
                        ItemsPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// Taken from the message as sent, not counted from LineItems.
                /// </summary>
                [XmlElement(ElementName = "number_of_items")]
                public int NumberOfItems { get; set; }
                /// <summary>
                /// Like NumberOfItems, an int read straight from the element, so an empty element
                /// fails the read.
                /// </summary>
                [XmlElement(ElementName = "number_of_texts")]
               
                public int NumberOfTexts { get; set; }
            }

            /// <summary>
            /// Joins the four parts of an order. Each class-typed property is left null when its
            /// element is absent, so callers must check before going deeper.
            /// </summary>
            [XmlRoot("body")]
            public class Body
            {
                /// <summary>
                /// Nadpis
                /// </summary>
                [XmlElement(ElementName = "doc_header")]
                public DocHeader DocHeader { get; set; }
                /// <summary>
                /// Null if the order has no line_items element.
                /// </summary>
                [XmlElement(ElementName = "line_items")]
                public LineItems LineItems { get; set; }
                /// <summary>
                /// Null if the order has no line_texts element.
                /// </summary>
                [XmlElement(ElementName = "line_texts")]
                public LineTexts LineTexts { get; set; }
                /// <summary>
                /// Null if the order has no summary element.
                /// </summary>
                [XmlElement(ElementName = "summary")]
                public Summary Summary { get; set; }
            }

            /// <summary>
            /// Dodavatelska objednavka
            /// </summary>
            [XmlRoot("orion_message")]
            public class OrionMessage
            {
                /// <summary>
                /// Both parts are null if their elements are missing, so code reading an order must
                /// check Header and Body before use.
                /// </summary>
                [XmlElement(ElementName = "header")]
                public Header Header { get; set; }
                /// <summary>
                /// The body carries the document header, lines, texts and totals.
                /// </summary>
                [XmlElement(ElementName = "body")]
                public Body Body { get; set; }
            }
        }

        /// <summary>
        /// Holds the invoice model and the routines that write and read it. An Invoic instance has
        /// no fields, so its methods depend only on their arguments.
        /// </summary>
        public class Invoic
        {
            /// <summary>
            /// Writes any object as XML to filePath in steps: serialize into memory through
            /// CustomDateTimeWriter, load the result into an XmlDocument, delete elements with no
            /// content and save, then rewrite the saved file twice to strip the declaration and
            /// root namespace text. A null object returns at once without touching the file, and
            /// any failure is rethrown wrapped with the path in its message.
            /// </summary>
            public void SerializeObject<T>(T serializableObject, string filePath)
            {
                // For null the file is not created or changed, and no exception is raised.
                if (serializableObject == null) { return; }

                try
                {
                    XmlDocument xmlDocument = new XmlDocument();


                    // Built from the runtime type rather than T, so a derived object is written
                    // with its own members and root name.
                    XmlSerializer serializer = new XmlSerializer(serializableObject.GetType());

                    // Serializing to memory first lets the output be cleaned as a DOM before
                    // anything reaches disk.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Opened with UTF-8. Zeros, empty text and unset dates passed to this
                        // writer leave their element empty rather than holding a value.
                        using (CustomDateTimeWriter writer = new CustomDateTimeWriter(stream, Encoding.UTF8))
                        {

                            serializer.Serialize(writer, serializableObject);
                            // Rewinds the stream so Load reads the serialized bytes from the
                            // start.
                            stream.Position = 0;
                            xmlDocument.Load(stream);

                            // Selects every element with no child node of any kind, text included.
                            // That covers the elements the writer left empty and any element
                            // serialized empty in its own right.
                            var nodesWithoutChildren = xmlDocument.SelectNodes("//*[not(node())]");

                            // Walks the matches from the end, removing each from its own parent.
                            // This is a single pass, so a parent whose only children were removed
                            // here stays in the document as an empty element.
                            for (int i = nodesWithoutChildren.Count - 1; i >= 0; i--)
                            {
                                nodesWithoutChildren[i].ParentNode.RemoveChild(nodesWithoutChildren[i]);
                            }
                            // Writes the cleaned document to filePath, replacing any existing file
                            // there.
                            xmlDocument.Save(filePath);


                            // Each rewrite reads the whole file back and writes it again, so the
                            // replaced text has an effect only when it matches the saved file
                            // character for character.
                            File.WriteAllText(filePath, File.ReadAllText(filePath).Replace(@"<?xml version=""1.0"" encoding =""utf-8""?>", ""));
                            // Replaces a root tag carrying the xsd and xsi namespace declarations
                            // with a bare orion_message tag. It matches only a root named
                            // orion_message with these two declarations in exactly this order and
                            // spacing.
                            File.WriteAllText(filePath, File.ReadAllText(filePath).Replace(@"<orion_message xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">", "<orion_message>"));
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The caught exception is kept as InnerException. The Czech message names the
                    // target file.
                    throw new Exception($"Nepodařila se serializace faktury vydané do souboru " + filePath, ex);
                }

            }

            /// <summary>
            /// Reads an object of type T from a file. It returns default(T), which is null for
            /// reference types, when the name is null or empty, or when loading or deserializing
            /// fails. Failures are logged rather than thrown, so a null result alone does not tell
            /// the caller which of these happened.
            /// </summary>
            public T DeSerializeObject<T>(string fileName)
            {
                if (string.IsNullOrEmpty(fileName)) { return default(T); }

                T objectOut = default(T);

                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // Clearing the resolver stops XmlDocument from fetching external DTDs or
                    // entities that the file refers to.
                    xmlDocument.XmlResolver = null;
                    // Parses the whole file into memory first, so a malformed file fails here and
                    // lands in the catch below.
                    xmlDocument.Load(fileName);

                    // The parsed document is turned back into text and read a second time, so the
                    // serializer works on what XmlDocument accepted.
                    using (StringReader read = new StringReader(xmlDocument.OuterXml))
                    {
                        // Built from the static type T, unlike SerializeObject, so the file's root
                        // must match the root name of T.
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        using (XmlTextReader reader = new XmlTextReader(read))
                        {
                            // Also cleared on this reader, so the second parse resolves nothing
                            // external either.
                            reader.XmlResolver = null;
                            objectOut = (T)serializer.Deserialize(reader);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged at Error severity. The method then returns objectOut, which is still
                    // default(T) because the assignment never completed.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                }

                return objectOut;
            }

            /// <summary>
            /// Druh dokladu.
            /// </summary>
            public static class DruhDokladu
            {
                /// <summary>
                /// Faktura.
                /// </summary>
                public static string faktura = "380";

                /// <summary>
                /// Document kind codes are strings; several are three digits, but financniDobropis
                /// below has two, so they should not be assumed to share one length.
                /// </summary>
                public static string zalohovaFaktura = "386";

                public static string ProformaFaktura = "325";

                public static string dobropis = "381";

                public static string vrubopis = "383";

                /// <summary>
                /// Two characters long, unlike the other document kinds here.
                /// </summary>
                public static string financniDobropis = "83";
            }

            /// <summary>
            /// Způsoby úhrady.
            /// </summary>
            public static class ZpusobUhrady
            {
                /// <summary>
                /// Úhrada na účet banky dodavatele.
                /// </summary>
                public static string UhradaNaBankovniUcet = "42";

                /// <summary>
                /// 42 Úhrada na účet banky dodavatele
                /// 10 Hotově
                /// 21 Bankovní směnka
                /// 23 Bankovní šek
                /// ZZZ Definováno vzájemně
                /// </summary>
                public static string VHotovosti = "10";
                /// <summary>
                /// None of BankovniSmenka, BankovniSek or DefinovanoVzajemne is returned by
                /// ResolveZpusobUhrady; callers must use them directly.
                /// </summary>
                public static string BankovniSmenka = "21";
                public static string BankovniSek = "23";
                /// <summary>
                /// A letter code rather than digits, so these values are kept as strings.
                /// </summary>
                public static string DefinovanoVzajemne = "ZZZ";
            }
            /// <summary>
            /// Maps a payment code given by the caller to a ZpusobUhrady value: "HOT" gives "10"
            /// and "PRE" gives "42". The switch is exact and case-sensitive, so "hot", "PRE " with
            /// a trailing space, null and any other text all return null.
            /// </summary>
            public static string ResolveZpusobUhrady(string kodZpusobuUhrady)
            {
                switch (kodZpusobuUhrady)
                {
                    // Exact match on uppercase text only.
                    case "HOT":
                        return ZpusobUhrady.VHotovosti;
                    case "PRE":
                        return ZpusobUhrady.UhradaNaBankovniUcet;
                    // Unknown codes give null, and the callers decide what a null payment code
                    // means.
                    default:
                        return null;
                }
            }
    


            /// <summary>
            /// XmlTextWriter that filters the values XmlSerializer hands it. Zeros, empty text and
            /// the default DateTime leave their element empty, and dates are cut to the yyyy-MM-dd
            /// form; SerializeObject then removes the empty elements.
            /// </summary>
            public class CustomDateTimeWriter : XmlTextWriter
            {
                /// <summary>
                /// All three constructors only pass their arguments to XmlTextWriter and add no
                /// state.
                /// </summary>
                public CustomDateTimeWriter(TextWriter writer) : base(writer)
                {
                }

                /// <summary>
                /// The overload SerializeObject uses, writing to a stream with the given encoding.
                /// </summary>
                public CustomDateTimeWriter(Stream stream, Encoding encoding) : base(stream, encoding)
                {
                }

                public CustomDateTimeWriter(string filename, Encoding encoding) : base(filename, encoding)
                {
                }

                /// <summary>
                /// Receives the text of values written raw, such as ints, doubles and dates. The
                /// checks run in order: the literal "0", empty or "00:00"; text that parses as
                /// integer zero; text that parses as double zero; then date-like text of ten or
                /// more characters.
                /// </summary>
                public override void WriteRaw(string data)
                {
                    // Returning without calling the base leaves the surrounding element open but
                    // empty.
                    if (data == "0" || data == "" || data == "00:00")
                    {
                        return;
                    }
                    // Catches forms such as "00" or "+0" that the literal test above misses.
                    if (int.TryParse(data, out int intValue) && intValue == 0)
                    {
                        return;
                    }
                    // Catches "0.0" and "-0" as well, since negative zero compares equal to zero.
                    if (double.TryParse(data, out double doubleValue) && doubleValue == 0)
                    {
                        return;
                    }
                    // Only text at least ten characters long is tried as a date, so short numbers
                    // such as "12345" are never read as one. A timestamp like yyyy-MM-ddTHH:mm:ss
                    // passes, and DateTime.MinValue, which an unset DateTime property holds, is
                    // dropped.
                    if (data.Length >= 10 && DateTime.TryParse(data, out DateTime parsedValue))
                    {
                        // The default date is left out
                        if (parsedValue == DateTime.MinValue)
                        {
                            return;
                        }
                        else
                        {
                            // Format the date as "yyyy-MM-dd" and write it
                            base.WriteRaw(parsedValue.ToString("yyyy-MM-dd"));
                        }
                    }
                    else
                    {
                        // Anything else, for example "12.5" or "true", passes through unchanged.
                        base.WriteRaw(data);
                    }
                }

                /// <summary>
                /// Receives string values, including the Formatted twins. "0.00" is what the
                /// two-decimal getters produce for zero, so zero prices, rates and totals leave
                /// their element empty. The "0.000" from the three-decimal ExciseDuty getters does
                /// not match and is still written.
                /// </summary>
                public override void WriteString(string text)
                {
                    // A value of "0.0" or "0.000" reaches the base writer, because only these
                    // three exact strings are dropped.
                    if (text == "0.00" || text == "" || text == "00:00")
                    {
                        return;
                    }

                    else
                    {
                        // All other text is escaped and written by XmlTextWriter as usual.
                        base.WriteString(text);
                    }
                }
            }

            /// <summary>
            /// Invoice envelope. MessageId is an int here, so an unset 0 is written raw as "0",
            /// dropped by CustomDateTimeWriter and removed with its empty element.
            /// </summary>
            [XmlRoot("header")]
            public class Header
            {
                [XmlElement(ElementName = "message_type")]
                public string MessageType { get; set; }
                /// <summary>
                /// Text as given; the writer drops it only when empty.
                /// </summary>
                [XmlElement(ElementName = "version")]
                public string Version { get; set; }
                [XmlElement(ElementName = "message_id")]
                public int MessageId { get; set; }

                /// <summary>
                /// Datum vytvoření zprávy. (YYYY-MM-DD)
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "creation_date")]
                public DateTime CreationDate { get; set; }

                /// <summary>
                /// A time of "00:00" is dropped by WriteString, so midnight given in that form is
                /// left out of the file.
                /// </summary>
                [XmlElement(ElementName = "creation_time")]
                public string CreationTime { get; set; }
                [XmlElement(ElementName = "receiver")]
                public string Receiver { get; set; }
                [XmlElement(ElementName = "sender")]
                public string Sender { get; set; }
                /// <summary>
                /// Plain text; null or empty leaves no test_flag element in the saved file.
                /// </summary>
                [XmlElement(ElementName = "test_flag")]
                public string TestFlag { get; set; }
            }

            /// <summary>
            /// Party of an invoice, with bank details in addition to the address and contact fields
            /// of an order party. A null or empty string property ends with no element after
            /// SerializeObject.
            /// </summary>
            [XmlRoot("party")]
            public class Party
            {
                [System.Xml.Serialization.XmlElement(ElementName = "party_qualifier")]
                public string PartyQualifier { get; set; }
                /// <summary>
                /// Named party_id here, where the order party uses party_ean, so the two party
                /// classes do not map the same element.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "party_id")]
                public string PartyId { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "party_name")]
                public string PartyName { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "street")]
                public string Street { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "place")]
                public string Place { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "postcode")]
                public string Postcode { get; set; }
                [XmlElement(ElementName = "country_code")]
                public string CountryCode { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "country_name")]
                public string CountryName { get; set; }
                /// <summary>
                /// A string here, while the order party reads company_id as an int, so leading
                /// zeros are kept on the invoice side.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "company_id")]
                public string CompanyId { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "tax_id")]
                public string TaxId { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "vat_id")]
                public string VatId { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contact_type")]
                public string ContactType { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contact_name")]
                public string ContactName { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contact_tel")]
                public string ContactTel { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contact_fax")]
                public string ContactFax { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contact_email")]
                public string ContactEmail { get; set; }
                [XmlElement(ElementName = "account_number")]
                public string AccountNumber { get; set; }
                [XmlElement(ElementName = "bank_code")]
                public string BankCode { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "bank_name")]
                public string BankName { get; set; }
                /// <summary>
                /// IBAN and SWIFT are written as given; no format check is made.
                /// </summary>
                [XmlElement(ElementName = "iban")]
                public string IBAN { get; set; }
                [XmlElement(ElementName = "swift")]
                public string SWIFT { get; set; }
                /// <summary>
                /// An int, so a value of 0 is dropped by the writer, and leading zeros of a symbol
                /// such as 0308 are lost, giving "308".
                /// </summary>
                [XmlElement(ElementName = "constant_symbol")]
                public int ConstantSymbol { get; set; }
                /// <summary>
                /// Kept as text, so leading zeros survive, unlike ConstantSymbol.
                /// </summary>
                [XmlElement(ElementName = "variable_symbol")]
                public string VariableSymbol { get; set; }

            }

            /// <summary>
            /// Invoice header with document identity, dates, references and parties. Each DateTime
            /// left unset stays at MinValue and is dropped when written, so only the dates the
            /// caller fills appear in the file.
            /// </summary>
            [XmlRoot("message_header")]
            public class MessageHeader
            {
                /// <summary>
                /// Číslo dokladu.
                /// </summary>
                [
                    System.Xml.Serialization.XmlElement(ElementName = "doc_number")]
                public string DocNumber { get; set; }
                /// <summary>
                /// 380 - Faktura
                /// </summary>
                [
                    System.Xml.Serialization.XmlElement(ElementName = "doc_type")]
                public string DocType { get; set; }
                /// <summary>
                /// Originál
                /// </summary>
                [
                    System.Xml.Serialization.XmlElement(ElementName = "doc_function")]
                public string DocFunction { get; set; }
                /// <summary>
                /// Datum vystavení - YYYY-MM-DD
                /// </summary>
                [
                    System.Xml.Serialization.XmlElement(ElementName = "issue_date")]
                public DateTime IssueDate { get; set; }
            
                /// <summary>
                /// The period start and end are written only when set, each independently of the
                /// other.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "invoice_period_start")]
                public DateTime InvoicePeriodStart { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "invoice_period_end")]
                public DateTime InvoicePeriodEnd { get; set; }

                /// <summary>
                /// Datum uskutečnění zdanitelného plnění
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "tax_date")]
                public DateTime TaxDate { get; set; }

                /// <summary>
                /// Datum dodání
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "delivery_date")]
                public DateTime DeliveryDate { get; set; }

                /// <summary>
                /// Datum splatnosti
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "due_date")]
                public DateTime DueDate { get; set; }

                /// <summary>
                /// Text references are written as given; dates linked to them are separate
                /// properties.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "reference_number")]
                public string ReferenceNumber { get; set; }
                /// <summary>
                /// A string, so it is written exactly as given; only DateTime properties get the
                /// yyyy-MM-dd cut in CustomDateTimeWriter.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "reference_number_date")]
                public string ReferenceNumberDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_1")]
                public string FreeText1 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_2")]
                public string FreeText2 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_3")]
                public string FreeText3 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_4")]
                public string FreeText4 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_5")]
                public string FreeText5 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_6")]
                public string FreeText6 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_7")]
                public string FreeText7 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_8")]
                public string FreeText8 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_9")]
                public string FreeText9 { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "free_text_10")]
                public string FreeText10 { get; set; }
                /// <summary>
                /// A null value, such as ResolveZpusobUhrady returns for an unknown code, leaves
                /// payment_means out of the file.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "payment_means")]
                public string PaymentMeans { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "country_of_origin")]
                public string CountryOfOrigin { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "contract_number")]
                public string ContractNumber { get; set; }
                /// <summary>
                /// Měna 
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "currency_code")]
                public string CurrencyCode { get; set; }

                /// <summary>
                /// Target currency code; written only when non-empty.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "currency_target_code")]
                public string CurrencyTargetCode { get; set; }

                /// <summary>
                /// Written raw, so a rate of 0 is dropped, and any other rate keeps the full digits
                /// of XmlConvert rather than two decimals.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "currency_exchange_rate")]
                public double CurrencyExchangeRate { get; set; }
         
                /// <summary>
                /// Text as given, kept separate from the double CurrencyExchangeRate above.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "currency_rate_value")]
                public string CurrencyRateValue { get; set; }
                /// <summary>
                /// A string, unlike the DateTime fields, so it is not reformatted when written.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "currency_exchange_date")]
                public string CurrencyExchangeDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "registration")]
                public string Registration { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "regulatory_information")]
                public string RegulatoryInformation { get; set; }
                /// <summary>
                /// Text as given; the line items and VAT groups each carry their own reverse_charge
                /// too.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "reverse_charge")]
                public string ReverseCharge { get; set; }
                /// <summary>
                /// Order reference as text; empty or null leaves no element.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "order_number")]
                public string OrderNumber { get; set; }
                /// <summary>
                /// XmlSerializer calls a ShouldSerialize method matching a property name before
                /// writing that property. This one always answers true, so order_number_date always
                /// reaches the writer, where an unset MinValue is still dropped and the element
                /// removed.
                /// </summary>
                public bool ShouldSerializeOrderNumberDate()
                {
                    return true;
                }
                [System.Xml.Serialization.XmlElement(ElementName = "order_number_date")]
                public DateTime OrderNumberDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "order_number_time")]
                public string OrderNumberTime { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "supplier_order_number")]
                public string SupplierOrderNumber { get; set; }
                /// <summary>
                /// Left out of the file while it holds MinValue.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "supplier_order_number_date")]
                public DateTime SupplierOrderNumberDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "despatch_advice_number")]
                public string DespatchAdviceNumber { get; set; }
                /// <summary>
                /// The despatch date and the despatch advice date below are separate values, each
                /// dropped while unset.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "despatch_date")]
                public DateTime DespatchDate { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "despatch_advice_date")]
                public DateTime DespatchAdviceDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "despatch_advice_time")]
                public string DespatchAdviceTime { get; set; }
                /// <summary>
                /// An int, so 0 is dropped and leading zeros of the number are lost.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "receiving_advice_number")]
                
                public int ReceivingAdviceNumber { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "receiving_advice_date")]
                public DateTime ReceivingAdviceDate { get; set; }
            
                /// <summary>
                /// Party elements are written directly inside message_header without a wrapper, one
                /// per list entry.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "party")]
                public List<Party> Party { get; set; }
            }

            /// <summary>
            /// One invoice line. Amounts are nullable doubles written through string twins; null
            /// writes nothing, and the twin getters apply an invariant two-decimal format unless
            /// noted.
            /// </summary>
            [XmlRoot("item")]
            public class Item
            {
                /// <summary>
                ///  item_number
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "item_number")]
                public int ItemNumber { get; set; }

                /// <summary>
                ///  article_gtin
                /// GTIN artiklu.
                /// </summary>
                [XmlElement(ElementName = "article_gtin")]
                public string ArticleGtin { get; set; }

                /// <summary>
                ///  article_id_supplier
                /// Identifikátor artiklu u dodavatele.
                /// </summary>
                [XmlElement(ElementName = "article_id_supplier")]
                public string ArticleIdSupplier { get; set; }

                /// <summary>
                ///  article_id_buyer
                /// Identifikuje artikl v systému orionu u odběratele. V případě nevyplněného (nulového) GLN se nechává tato položka nevyplněna.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "article_id_buyer")]
                public int ArticleIdBuyer { get; set; }

                /// <summary>
                /// Název položky
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "article_name")]
                public string ArticleName { get; set; }

                /// <summary>
                /// Druh položky identifikující, zda se jedná o výrobek, dopravu nebo kauci.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "item_type")]
                public string ItemType { get; set; }

                /// <summary>
                ///  quantity  13,95 Fakturované množství.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "quantity")]
                public double Quantity { get; set; }

                /// <summary>
                /// Skipped by the serializer; set this, not the twin below.
                /// </summary>
                [XmlIgnore]
                public Double? GrossPrice { get; set; }
                /// <summary>
                /// Hrubá cena za jednotku.
                /// </summary>
                [XmlElement(ElementName = "gross_price")]
                public string GrossPriceFormatted
                {
                    // Builds the N2 text and compares it with "0". For a zero price the result is
                    // "0.00", which CustomDateTimeWriter.WriteString then drops, leaving an empty
                    // element for SerializeObject to remove.
                    get
                    {

                        return GrossPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") is "0" ? "" :
                            GrossPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        // Empty text becomes 0, so reading back a file saved without this element
                        // leaves null, while an empty element gives 0.
                        GrossPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Percentage discount on the line, as set by the caller.
                /// </summary>
                [XmlIgnore]
                public Double? AllowanceRate { get; set; }

                /// <summary>
                /// Udelená sleva v procentech pro dané číslo položky.
                /// </summary>
                [XmlElement(ElementName = "allowance_rate")]
                public string AllowanceRateFormatted
                {
                    // No comma is removed here, unlike most siblings, so a rate of 1234.5 would
                    // come out as "1,234.50"; rates under 1000 are unaffected.
                    get
                    {
                        return AllowanceRate?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture) == "0" ? "" :
                           AllowanceRate?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    set
                    {
                        AllowanceRate = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Null leaves allowance_total out of the file.
                /// </summary>
                [XmlIgnore]
                public Double? AllowanceTotal { get; set; }
                /// <summary>
                /// Celková cena položky po snížení o udelenou slevu.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_total")]
                public string AllowanceTotalFormatted
                {
                    get
                    {
                        // Commas are removed here, so totals of 1000 or more are written as,
                        // for example, "1234.50".
                        return AllowanceTotal?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") == "0" ? "" :
                            AllowanceTotal?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        AllowanceTotal = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// Net unit price; null or zero leaves no net_price in the saved file.
                /// </summary>
                [XmlIgnore]
                public Double? NetPrice { get; set; }
                /// <summary>
                ///  Net price
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "net_price")]
                public string NetPriceFormatted
                {
                    // For 19.9 the N2 text is "19.90", written as is.
                    get
                    {

                        return NetPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") == "0" ? "" :
                            NetPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        NetPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// Line total before VAT as set by the caller; not derived from quantity or price
                /// here.
                /// </summary>
                [XmlIgnore]
                public Double? TotalPrice { get; set; }
                /// <summary>
                /// Celkova cena položky.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "total_price")]
                public string TotalPriceFormatted
                {
                    // The first expression, used only for the comparison, keeps commas. The
                    // returned text has them removed, so 1234.5 is written as "1234.50".
                    get
                    {
                        return TotalPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture) == "0" ? "" :
                            TotalPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        TotalPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// A rate of 21 is written as "21.00". A zero rate gives "0.00" and is dropped, so
                /// a zero-rated line carries no vat_rate element.
                /// </summary>
                [XmlIgnore]
                public Double? VatRate { get; set; }

                /// <summary>
                /// Sazba DPH, uplatněná na danou položku.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "vat_rate")]
                public string VatRateFormatted
                {
                    get
                    {
                        return VatRate?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") == "0" ? "" :
                            VatRate?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        VatRate = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// VAT amount of the line; not computed from VatRate and TotalPrice here.
                /// </summary>
                [XmlIgnore]
                public Double? VatTotal { get; set; }

                /// <summary>
                /// Celková částka DPH u dané položky.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "vat_total")]
                public string VatTotalFormatted
                {
                    get
                    {
                        // Commas are removed here, so a VAT total of 1000 or more is written
                        // without a thousands separator.
                        return VatTotal?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") == "0" ? "" :
                            VatTotal?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        VatTotal = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Gross line total including VAT as set by the caller.
                /// </summary>
                [XmlIgnore]
                public Double? TotalPriceVat { get; set; }
                /// <summary>
                /// Celkova cena položky vč. DPH.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "total_price_vat")]
                public string TotalPriceVatFormatted
                {
                    // For 1210 the text is "1210.00" after the thousands comma is removed.
                    get
                    {
                        return TotalPriceVat?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") == "0" ? "" :
                         TotalPriceVat?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        TotalPriceVat = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Kód měrné jednotky použité pro danou položku.
                /// </summary>
                [XmlElement(ElementName = "unit")]
                public string Unit { get; set; }

                /// <summary>
                /// An int, so zero units are dropped by the writer like any other raw zero.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "number_of_units")]
                public int NumberOfUnits { get; set; }

                /// <summary>
                /// Plain text group code, written only when non-empty.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "excise_duty_group")]
                public string ExciseDutyGroup { get; set; }

                /// <summary>
                /// Excise base of the line; zero or null leaves it out.
                /// </summary>
                [XmlIgnore]
                public Double? ExciseDutyBasis { get; set; }
                /// <summary>
                /// Zdaniteľná hodnota spotřebních daní – báze daně ze spotřeby – v položce
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "excise_duty_basis")]
                public string ExciseDutyBasisFormatted
                {
                    get
                    {
                        return ExciseDutyBasis?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "") == "0" ? "" :
                            ExciseDutyBasis?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        ExciseDutyBasis = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Unlike the other line amounts, formatted with three decimals below.
                /// </summary>
                [XmlIgnore]
                public Double? ExciseDuty { get; set; }

                /// <summary>
                /// Celková hodnota uplatněných spotřebních daní bez DPH – spotřebních daní v položce
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "excise_duty")]
                public string ExciseDutyFormatted
                {
                    // Three decimals, so 0.5 becomes "0.500" and 1234.5 becomes "1234.500". Zero
                    // gives "0.000", which CustomDateTimeWriter does not treat as empty, so a zero
                    // excise duty is still written.
                    get
                    {
                        return ExciseDuty?.ToString("N" + 3.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        ExciseDuty = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Line-level reverse charge marker, written as given.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "reverse_charge")]
                public string ReverseCharge { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "country_of_origin")]
                public string CountryOfOrigin { get; set; }

                /// <summary>
                /// An int, so a value of 0 is dropped and the element disappears from the file.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "special_condition")]
                public int SpecialCondition { get; set; }

                /// <summary>
                /// Line delivery date, written as yyyy-MM-dd when set and dropped while MinValue.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "delivery_date")]
                public DateTime DeliveryDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "order_number")]
                public string OrderNumber { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "order_number_date")]
                public DateTime OrderNumberDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "order_number_time")]
                public string OrderNumberTime { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "supplier_order_number")]
                public string SupplierOrderNumber { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "supplier_order_number_date")]
                public DateTime SupplierOrderNumberDate { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "despatch_advice_number")]
                public string DespatchAdviceNumber { get; set; }

                [System.Xml.Serialization.XmlElement(ElementName = "despatch_advice_date")]
                public DateTime DespatchAdviceDate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "despatch_advice_time")]
                public string DespatchAdviceTime { get; set; }
                /// <summary>
                /// Same int handling as in MessageHeader: 0 is dropped and leading zeros are lost.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "receiving_advice_number")]
                public int ReceivingAdviceNumber { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "receiving_advice_date")]
                public DateTime ReceivingAdviceDate { get; set; }
            }

            /// <summary>
            /// Wrapper for the invoice lines; item elements sit directly inside line_items.
            /// </summary>
            [XmlRoot("line_items")]
            public class LineItems
            {
                [XmlElement(ElementName = "item")]
                public List<Item> Item { get; set; }
            }

            /// <summary>
            /// Tax summary for one VAT group, listed inside TaxDetails.
            /// </summary>
            [XmlRoot("vat")]
            public class Vat
            {
                [XmlElement(ElementName = "vat_group")]
                public string VatGroup { get; set; }

                /// <summary>
                /// Tax base of the group; null leaves vat_basis out.
                /// </summary>
                [XmlIgnore]
                public Double? VatBasis { get; set; }

                /// <summary>
                ///  vat_basis
                /// Daňová základna pro danou skupinu daně.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "vat_basis")]
                public string VatBasisFormatted
                {
                    // No zero test in this getter. Zero still becomes "0.00", which the writer
                    // drops, so a zero basis leaves vat_basis out of the file.
                    get
                    {
                        return VatBasis?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        VatBasis = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Rate of the group, formatted like the line VatRate.
                /// </summary>
                [XmlIgnore]
                public Double? VatRate { get; set; }

                /// <summary>
                ///  vat_rate
                /// Sazba DPH pro danou skupinu daně.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "vat_rate")]
                public string VatRateFormatted
                {
                    get
                    {
                        return VatRate?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        VatRate = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Text as given; null leaves it out.
                /// </summary>
                [XmlElement(ElementName = "reverse_charge")]
                public string ReverseCharge { get; set; }

                /// <summary>
                ///  local_currency
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "local_currency")]
                public double? LocalCurrency { get; set; }
                /// <summary>
                /// VAT amount of the group; TaxDetails carries a separate overall total.
                /// </summary>
                [XmlIgnore]
                public Double? VatTotal { get; set; }

                /// <summary>
                ///  vat_total
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "vat_total")]
                public string VatTotalFormatted
                {
                    get
                    {
                        return VatTotal?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        VatTotal = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            /// <summary>
            /// VAT summary of the invoice, with one Vat entry per group plus the overall VAT total
            /// and excise duty.
            /// </summary>
            [XmlRoot("tax_details")]
            public class TaxDetails
            {
                /// <summary>
                /// Informace o daňovém souhrnu pro jednotlivé sazby DPH. Každá sazba má své číslo vat_group.
                /// </summary>
                [
                    System.Xml.Serialization.XmlElement(ElementName = "vat")]
                public List<Vat> Vat { get; set; }
                /// <summary>
                /// Overall VAT total; not summed from the Vat list here.
                /// </summary>
                [XmlIgnore]
                public Double? VatTotal { get; set; }
                /// <summary>
                /// vat_total
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "vat_total")]
                public string VatTotalFormatted
                {
                    get
                    {
                        return VatTotal?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        VatTotal = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// Three-decimal format, as on the line, so a zero value is still written as
                /// "0.000".
                /// </summary>
                [XmlIgnore]
                public Double? ExciseDuty { get; set; }

                /// <summary>
                /// excise_duty
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "excise_duty")]
                public string ExciseDutyFormatted
                {
                    get
                    {
                        return ExciseDuty?.ToString("N" + 3.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        ExciseDuty = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            /// <summary>
            /// Document-level allowance. All its values, rates and totals included, are plain
            /// strings, so the caller supplies them already formatted and nothing here converts
            /// them.
            /// </summary>
            [XmlRoot("allowance")]
            public class Allowance
            {
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_group")]
                public string AllowanceGroup { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_id")]
                public string AllowanceId { get; set; }
                /// <summary>
                /// Not reformatted, so "0.00" set here is dropped by the writer, while "0" is
                /// written.
                /// </summary>
                [XmlElement(ElementName = "allowance_rate")]
                public string AllowanceRate { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_total")]
                public string AllowanceTotal { get; set; }
                [System.Xml.Serialization.XmlElement(ElementName = "calculation_sequence")]
                public string CalculationSequence { get; set; }
            }

            /// <summary>
            /// Document-level charge; like Allowance, every value is text written as given.
            /// </summary>
            [XmlRoot("charge")]
            public class Charge
            {
                /// <summary>
                ///  charge_group
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge_group")]
                public string ChargeGroup { get; set; }
                /// <summary>
                ///  charge_id
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge_id")]
                public string ChargeId { get; set; }
                /// <summary>
                ///  charge_rate
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge_rate")]
                public string ChargeRate { get; set; }
                /// <summary>
                ///  charge_total
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge_total")]
                public string ChargeTotal { get; set; }
                /// <summary>
                ///  calculation_sequence
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "calculation_sequence")]
                public string CalculationSequence { get; set; }
            }

            /// <summary>
            /// Holds a single Allowance and a single Charge, not lists, so at most one of each is
            /// written inside allowances_and_charges.
            /// </summary>
            [XmlRoot("allowances_and_charges")]
            public class AllowancesAndCharges
            {
                /// <summary>
                /// Null leaves no allowance element.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "allowance")]
                public Allowance Allowance { get; set; }
                /// <summary>
                ///  allowance_rate_total
                /// Procentní sazba celkové obchodní slevy v procentech.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_rate_total")]
                public string AllowanceRateTotal { get; set; }
                /// <summary>
                ///  allowance_total
                /// Celková souhrnná hodnota obchodní slevy na faktuře.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "allowance_total")]
                public string AllowanceTotal { get; set; }

                /// <summary>
                /// Null leaves no charge element.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge")]
                public Charge Charge { get; set; }
                /// <summary>
                ///  charge_rate_total
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge_rate_total")]
                public string ChargeRateTotal { get; set; }
                /// <summary>
                ///  charge_total
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "charge_total")]
                public string ChargeTotal { get; set; }
            }

            /// <summary>
            /// Invoice totals as set by the caller; nothing here checks them against the lines.
            /// </summary>
            [XmlRoot("summary")]
            public class Summary
            {
                /// <summary>
                /// Null leaves the whole allowances_and_charges block out.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "allowances_and_charges")]
                public AllowancesAndCharges AllowancesAndCharges { get; set; }
                /// <summary>
                ///  number_of_items
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "number_of_items")]
                public int NumberOfItems { get; set; }
                /// <summary>
                ///  total_quantity
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "total_quantity")]
                public int TotalQuantity { get; set; }

                /// <summary>
                /// Amount invoiced; null or zero leaves price_invoiced out.
                /// </summary>
                [XmlIgnore]
                public Double? PriceInvoiced { get; set; }
                /// <summary>
                ///  price_invoiced
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "price_invoiced")]
                public string PriceInvoicedFormatted
                {
                    // For 2420.5 this gives "2420.50".
                    get
                    {
                        return PriceInvoiced?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");


                    }
                    set
                    {
                        PriceInvoiced = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Sum of line prices as supplied; not computed from LineItems here.
                /// </summary>
                [XmlIgnore]
                public Double? ItemsPrice { get; set; }

                /// <summary>
                ///  items_price
                /// Celková cena položek faktury.
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "items_price")]
                public string ItemsPriceFormatted
                {
                    get
                    {
                        return ItemsPrice?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");


                    }
                    set
                    {
                        ItemsPrice = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Twin of TaxableAmount, which is declared below it; both follow the same null and
                /// zero rules as the other totals.
                /// </summary>
                [XmlElement(ElementName = "taxable_amount")]
                public string TaxableAmountFormatted
                {
                    get
                    {
                        return TaxableAmount?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");
                    }
                    set
                    {
                        TaxableAmount = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// Skipped by the serializer; read and written only through the twin above.
                /// </summary>
                [XmlIgnore]
                public Double? TaxableAmount { get; set; }
                /// <summary>
                /// Rate and price of the advance payment are plain text, written as given.
                /// </summary>
                [XmlElement(ElementName = "advance_payment_rate")]
                public string AdvancePaymentRate { get; set; }
                [XmlElement(ElementName = "advance_payment_price")]
                public string AdvancePaymentPrice { get; set; }
                /// <summary>
                /// A plain double written raw, so 0 is dropped and other values keep full precision
                /// rather than two decimals.
                /// </summary>
                [XmlElement(ElementName = "advance_payment_paid")]
                public double AdvancePaymentPaid { get; set; }

                /// <summary>
                /// Amount still to pay as set by the caller; not derived from the advance payment
                /// fields.
                /// </summary>
                [XmlIgnore]
                public Double? RemainsUnsettled { get; set; }
                /// <summary>
                ///  remains_unsettled
                /// </summary>
                [XmlElement(ElementName = "remains_unsettled")]
                public string RemainsUnsettledFormatted
                {
                    get
                    {
                        return RemainsUnsettled?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        RemainsUnsettled = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                /// <summary>
                /// A negative difference keeps its minus sign, so -0.4 becomes "-0.40"; only an
                /// exact zero gives "0.00" and is dropped.
                /// </summary>
                [XmlIgnore]
                public Double? RoundingDifference { get; set; }

                /// <summary>
                /// rounding_difference
                /// </summary>
                [System.Xml.Serialization.XmlElement(ElementName = "rounding_difference")]
                public string RoundingDifferenceFormatted
                {
                    get
                    {
                        return RoundingDifference?.ToString("N" + 2.ToString(), System.Globalization.CultureInfo.InvariantCulture).Replace(",", "");

                    }
                    set
                    {
                        RoundingDifference = string.IsNullOrEmpty(value) ? 0 : Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                /// <summary>
                /// Null leaves tax_details out of the summary.
                /// </summary>
                [XmlElement(ElementName = "tax_details")]
                public TaxDetails TaxDetails { get; set; }
            }

            /// <summary>
            /// Joins the invoice parts. A null part writes no element for it.
            /// </summary>
            [XmlRoot("body")]
            public class Body
            {
                [XmlElement(ElementName = "message_header")]
                public MessageHeader MessageHeader { get; set; }
                [XmlElement(ElementName = "line_items")]
                public LineItems LineItems { get; set; }

                [XmlElement(ElementName = "summary")]
                public Summary Summary { get; set; }
            }

            /// <summary>
            /// Root of an invoice message. The namespace clean-up in SerializeObject matches this
            /// root's orion_message tag.
            /// </summary>
            [XmlRoot("orion_message")]
            public class OrionMessage
            {
                [XmlElement(ElementName = "header")]
                public Header Header { get; set; }
                [XmlElement(ElementName = "body")]
                public Body Body { get; set; }
            }
        }

        /// <summary>
        /// Creates one Orders and one Invoic so both properties are non-null until a caller assigns
        /// otherwise.
        /// </summary>
        public OrionEdi()
        {
            _orders = new Orders();
            _invoic = new Invoic();
        }
        /// <summary>
        /// Backing field of OrionEdiInvoic; replaced only through that property's setter.
        /// </summary>
        private Invoic _invoic;
        private Orders _orders;
        /// <summary>
        /// The setter accepts any value, null included, replacing the instance made by the
        /// constructor.
        /// </summary>
        public Orders OrionEdiOrders
        {
            get
            {
                return _orders;
            }
            set
            {
                _orders = value;
            }
        }

        /// <summary>
        /// Same pattern as OrionEdiOrders: a plain get and set over the field, with no null check.
        /// </summary>
        public Invoic OrionEdiInvoic
        {
            get
            {
                return _invoic;
            }
            set
            {
                _invoic = value;
            }
        }
    }


}
