/*
 * Imports data from the shop's XML interface into the data store. The category feed becomes a tree
 * of KategorieProduktu records keyed by Kod. The address feed becomes Firma or Osoba subjects with
 * their registered and delivery addresses, e-mail and phone. Feeds are fetched as text through
 * GetXmlString, and values are read by local name through GetValue and GetParameter, so XML
 * namespaces play no part in matching. Only the import entry points call Save; NastavSubjekt,
 * NastavSubjektNew and NastavAdresuSubjektuReleigisV2 just change objects in the session they are
 * given.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.IO.Compression;
using System.Numerics;
using System.Security.Cryptography;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using System.Web;
using System.IO;

namespace Alvilia.Aplikace;

public static partial class BLYpsilon
{
    /// <summary>
    /// Reconciles product validity with the set of shop ids from a catalogue import, first
    /// invalidating and then re-validating by stock.
    /// </summary>
    private static void AktualizujPlatnostProduktuTordevel(DatovyProstor session, HashSet<string> ids, bool complete, bool onlysomeproducts)
    {
        // Invalidation runs only for a complete import of all products with a non-empty id set, so
        // an empty or partial feed never marks products invalid.
        if (!onlysomeproducts && complete && ids.Count > 0)
        {
            // The query loads only Oid and IDpolozkyEshop of valid products with a shop id, and
            // the membership test against ids runs in memory after ToArray.
            var produktyNevyskytovaneVIDkatalogu = session.Query<Produkt>().Where(x => x.JePlatny == true && x.IDpolozkyEshop != null).Select(x => new { x.Oid, x.IDpolozkyEshop }).ToArray().Where(x => !ids.Contains(x.IDpolozkyEshop)).Select(x => x.Oid).ToArray();
            // Each UPDATE carries at most 1000 OIDs in its IN list; 2500 products, for example,
            // give three statements of 1000, 1000 and 500.
            foreach (var batch in produktyNevyskytovaneVIDkatalogu.Chunk(1000))
                session.Session.ExecuteNonQuery($"UPDATE PRODUKT SET {nameof(Produkt.JePlatny)} = 0 WHERE OID IN ({string.Join(",", batch)})");

            SupervisorCore.LogEvent("import katalogu", $"Probehlo zneplatneni {produktyNevyskytovaneVIDkatalogu.Length} polozek");
        }

        // This runs after the invalidation and on every call, so a product missing from the feed
        // but with a stock card balance above zero ends up valid again.
        session.Session.ExecuteNonQuery("update produkt set jeplatny = 1 where jeplatny = 0 and exists(select * from skladovakarta where skladovakarta.polozka = produkt.oid and ZustatekMnozstvi > 0)");
    }

    private static void NaimportujKategorii(XElement kategorie, KategorieProduktu parent, DatovyProstor session, List<KategorieProduktu> katgs)
    {
        var uid = kategorie.GetValue<string>("note");
        // A category without a note value is skipped together with its whole subcategory subtree.
        if (uid != null)
        {
            // The note value is the lookup key on Kod, so a repeated import updates the existing
            // record instead of creating a duplicate.
            var katg = session.Query<KategorieProduktu>().FirstOrDefault(x => x.Kod == uid);
            if (katg == null)
            {
                katg = new KategorieProduktu(session) { Kod = uid };
            }
            katg.Nazev = kategorie.GetValue<string>("name");
            katg.Popis = kategorie.GetValue<string>("description");
            // Top-level categories get a null parent, and the recursion below passes the current
            // category as the parent of its children.
            katg.Parent = parent;
            // Categories are added before their children, so the list is in pre-order with every
            // parent ahead of its subcategories.
            katgs.Add(katg);

            var subCategories = kategorie.Elements().FirstOrDefault(x => x.Name.LocalName == "subCategories");
            if (subCategories?.HasElements == true)
            {
                foreach (var sub in subCategories.Elements())
                {
                    NaimportujKategorii(sub, katg, session, katgs);
                }
            }
        }
    }

    /// <summary>
    /// Downloads the category feed, creates or updates the whole tree in one session and returns
    /// the touched categories.
    /// </summary>
    public static async Task<List<KategorieProduktu>> ImportZEshopTordevelKategorie(DatovyProstor? session)
    {
        var xx = XDocument.Parse(await GetXmlString($"{TordevelAPIURL}/xml/?agenda=category&hash={TordevelHash}"));

        var katgs = new List<KategorieProduktu>();
        // With no session given, a new one is created here and the method's own Save below
        // persists the changes.
        session ??= new DatovyProstor<KategorieProduktu>(null);
        // Only the direct children of each categoryDetail element are treated as root categories;
        // deeper levels come from the recursion.
        foreach (var xml in xx.Descendants().Where(x => x.Name.LocalName == "categoryDetail"))
        {
            foreach (var item in xml.Elements())
            {
                NaimportujKategorii(item, null, session, katgs);
            }
        }
        // A failed save is logged and its exception rethrown, so callers never receive a list of
        // unsaved categories.
        if (!session.Save(true))
        {
            SupervisorCore.LogException(session.Exception);
            throw session.Exception!;
        }

        return katgs;
    }

    /// <summary>The text of the shop's XML feed at the address, without the control bytes 0x02, 0x03 and 0x0B that break XML parsing.</summary>
    static async Task<string> GetXmlString(string url)
    {
        using var client = new System.Net.Http.HttpClient();
        // The filtered stream is created with leaveOpen false, so disposing it also disposes the
        // HTTP response stream.
        using var stream = new FilteredXmlReadStream(await client.GetStreamAsync(url), 0x0b, false);
        using var reader = new StreamReader(stream, System.Text.Encoding.UTF8);
        var text = await reader.ReadToEndAsync();
        // The first byte is removed from the raw bytes before decoding, and these two characters
        // are removed from the decoded text.
        return text.Replace("\u0002", "").Replace("\u0003", "");
    }

    /// <summary>
    /// A user parameter of a feed element (parameter with name and a ...Value child) as T; the
    /// default when the element has no such parameter or its value does not convert.
    /// </summary>
    static T GetParameter<T>(XElement element, string nazev, T vychozi = default)
    {
        // The first parameter element at any depth whose name child, trimmed, equals nazev is
        // used; later parameters with the same name are ignored.
        var parametr = element.Descendants()
            .Where(x => x.Name.LocalName == "parameter")
            .FirstOrDefault(x => x.Elements().Any(y => y.Name.LocalName == "name" && y.Value.Trim() == nazev));
        // The value is the first child other than name whose local name ends in "Value", compared
        // without regard to case.
        var hodnota = parametr?.Elements().FirstOrDefault(x => x.Name.LocalName != "name" && x.Name.LocalName.EndsWith("Value", StringComparison.OrdinalIgnoreCase))?.Value;
        if (string.IsNullOrWhiteSpace(hodnota)) return vychozi;
        // Only FormatException is turned into the default; any other conversion exception reaches
        // the caller.
        try
        {
            var cil = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Booleans are parsed by hand: "1" or "true" in any case gives true, and every other
            // non-blank text gives false.
            if (cil == typeof(bool))
                return (T)(object)(hodnota.Trim() == "1" || hodnota.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
            return hodnota.GetValue<T>();
        }
        catch (FormatException)
        {
            return vychozi;
        }
    }

    /// <summary>
    /// Reads the first descendant with the given local name at any depth and converts its text to
    /// T; any failure is logged and returns default.
    /// </summary>
    public static T? GetValue<T>(this XElement xml, string propertyName)
    {
        try
        {
            string? val = xml.Descendants().FirstOrDefault(x => x.Name.LocalName == propertyName)?.Value;
            // A dot becomes the current culture's decimal separator, so with a comma culture
            // "12.5" turns into "12,5" before Convert.ChangeType parses it.
            if (typeof(T).IsNumeric())
                val = val?.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            // A missing element gives null, which Convert.ChangeType returns as null for string
            // but rejects for value types, ending in the logged default.
            return (T)Convert.ChangeType(val, typeof(T));
        }
        catch (Exception ex)
        {
            SupervisorCore.LogException(ex);
            return default;
        }
    }

    public static void ImportZEshopTordevelAdresar()
    {
        ImportZEshopTordevelAdresar(XElement.Load($"{TordevelAPIURL}/xml/?agenda=address&hash={TordevelHash}"));
    }
    public static void ImportZEshopTordevelAdresar(params string[] args)
    {
        // The ids are joined with "&". For example, ("a", "b") gives "shop_ids[]=a&shop_ids[]=b",
        // and a single id gives "shop_ids[]=a".
        var filtr = args.Aggregate<string, string?>(null, (x, y) => (x == null ? null : $"{x}&") + $"shop_ids[]={y}");
        // With no ids the filter is null and interpolates as empty, so the URL then has no
        // shop_ids[] parameter.
        ImportZEshopTordevelAdresar(XElement.Load($"{TordevelAPIURL}/xml/?agenda=address&{filtr}&hash={TordevelHash}"));
    }
    /// <summary>
    /// Walks every dataPackItem with an id attribute, maps it onto an existing or new subject and
    /// saves after each item.
    /// </summary>
    public static void ImportZEshopTordevelAdresar(XElement root)
    {
        using var session = new DatovyProstor<Subjekt>("import subjektu z eshopu");
        foreach (var s in root.Descendants().Where(x => x.Name.LocalName == "dataPackItem"))
        {
            var idEshop = s.Attributes().FirstOrDefault(x => x.Name == "id")?.Value;
            if (idEshop != null)
            {
                // A subject already linked to this shop id is passed on for update; null lets
                // NastavSubjekt look one up by IČO, DIČ or e-mail.
                var subjekt = session.Query<Subjekt>().FirstOrDefault(x => x.IdEshop == idEshop);
                NastavSubjekt(s, subjekt, session);
                // Save runs once per item, and a failed save throws, ending the loop at that item.
                if (!session.Save(true))
                {
                    throw session.Exception!;
                }
            }
        }
    }

    /// <summary>
    /// Maps one address-book item onto a company or a person, fills its contact link and returns
    /// the subject, which may differ from the one passed in.
    /// </summary>
    public static Subjekt NastavSubjekt(XElement s, Subjekt subjekt, Session session)
    {
        // With no address element the delivery address is used instead, and then it fills both the
        // registered and the delivery address below.
        var address = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "address");
        if (address == null)
            address = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "shipToAddress");
        var jmeno = address.Elements().FirstOrDefault(x => x.Name?.LocalName == "name")?.Value?.Trim();
        address.Elements().FirstOrDefault(x => x.Name?.LocalName == "company")?.Value?.Trim();
        var ico = address.Elements().FirstOrDefault(x => x.Name?.LocalName == "ico")?.Value?.Trim();
        var dic = address.Elements().FirstOrDefault(x => x.Name?.LocalName == "dic")?.Value?.Trim();
        var phone = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "phone")?.Value?.Trim();
        var email = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "email")?.Value?.Trim();
        // A non-blank IČO or DIČ makes the item a company; otherwise it becomes a person.
        if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
        {
            // The match uses only the identifier that is present; with both present a firm
            // matching either one is taken.
            if (subjekt is not Firma)
                subjekt = string.IsNullOrWhiteSpace(ico) ? session.Query<Firma>().FirstOrDefault(x => x.Dic.Trim() == dic)
                    : string.IsNullOrWhiteSpace(dic) ? session.Query<Firma>().FirstOrDefault(x => x.Ico.Trim() == ico)
                    : session.Query<Firma>().FirstOrDefault(x => x.Ico.Trim() == ico || x.Dic.Trim() == dic);
            var firma = subjekt as Firma;
            if (firma == null)
                firma = new Firma(session);
            firma.Ico = ico;
            firma.Dic = dic;
            firma.Nazev = jmeno;
            subjekt = firma;
        }
        else
        {
            // A person is looked up by the e-mail of their default e-mail record, and only when
            // the item has an e-mail.
            if (subjekt is not Osoba && !string.IsNullOrWhiteSpace(email))
                subjekt = session.Query<Osoba>().FirstOrDefault(x => x.VychoziEmail.Email.Trim() == email);
            var osoba = subjekt as Osoba;
            if (osoba == null)
                osoba = new Osoba(session);
            osoba.Jmeno = jmeno;
            subjekt = osoba;
        }
        // The shop id is taken from the element's first attribute, whatever its name.
        subjekt.IdEshop = s.FirstAttribute.Value;
        VazbaOsoby vazba;
        // Persons keep their contact data on SoukromaVazba, all other subjects on VychoziVazba.
        if (subjekt is Osoba os)
        {
            if (os.SoukromaVazba == null)
                subjekt.CreateIfNull(nameof(Osoba.SoukromaVazba));

            vazba = os.SoukromaVazba;
        }
        else
        {
            vazba = subjekt.VychoziVazba;
        }
        if (vazba.Sidlo == null)
            vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.Sidlo));
        BLYpsilon.NastavAdresuSubjektuReleigisV2(address, vazba.Sidlo);
        if (s.Descendants().FirstOrDefault(x => x.Name.LocalName == "shipToAddress") is XElement shipToAddress)
        {
            if (vazba.DodaciAdresa == null)
                vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.DodaciAdresa));
            BLYpsilon.NastavAdresuSubjektuReleigisV2(shipToAddress, vazba.DodaciAdresa);
        }

        // E-mail and phone are overwritten on every import, so an item without them leaves both
        // values null.
        vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.Email));
        vazba.Email.Email = email;
        vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.Telefon1));
        vazba.Telefon1.Cislo = phone;
        return subjekt;
    }

    /// <summary>
    /// Like NastavSubjekt, but it always finds the subject through DejFirmu or DejOsobu, normalizes
    /// the phone and passes the country code on to the addresses.
    /// </summary>
    public static async Task<Subjekt> NastavSubjektNew(XElement s, Session session, string piid, string sessionPool, string? kodzeme = null)
    {

        Subjekt subjekt = null;
        var address = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "address");
        if (address == null)
            address = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "shipToAddress");
        var jmeno = address.Elements().FirstOrDefault(x => x.Name?.LocalName == "name")?.Value?.Trim();
        address.Elements().FirstOrDefault(x => x.Name?.LocalName == "company")?.Value?.Trim();
        var ico = address.Elements().FirstOrDefault(x => x.Name?.LocalName == "ico")?.Value?.Trim();
        var dic = address.Elements().FirstOrDefault(x => x.Name?.LocalName == "dic")?.Value?.Trim();
        var phone = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "phone")?.Value?.Trim();
        // International prefix 00 becomes a plus: "00421901234567" gives "+421901234567".
        if (phone?.StartsWith("00") == true && phone.Length > 2)
            phone = "+" + phone.Substring(2);
        // Without a plus, the last nine digits get the prefix for the country code, with +420 for
        // any other or missing code: "0777123456" gives "+420777123456".
        if (phone != null && !phone.StartsWith("+"))
        {
            if (kodzeme == "PL")
                phone = "+48" + (phone.Length <= 9 ? phone : phone.Substring(phone.Length - 9));
            else if (kodzeme == "SK")
                phone = "+421" + (phone.Length <= 9 ? phone : phone.Substring(phone.Length - 9));
            else
                phone = "+420" + (phone.Length <= 9 ? phone : phone.Substring(phone.Length - 9));
        }
        // A Slovak number that kept a leading zero is shortened: "+4210901234567" has 14
        // characters and becomes "+421901234567".
        if (phone?.StartsWith("+4210") == true && phone.Length == 14)
            phone = "+421" + phone.Substring(phone.Length - 9);

        var email = s.Descendants().FirstOrDefault(x => x.Name?.LocalName == "email")?.Value?.Trim();
        if (!string.IsNullOrWhiteSpace(ico) || !string.IsNullOrWhiteSpace(dic))
        {
            // For a company, a VAT-payer check is awaited after DejFirmu returns it and before its
            // contact data are filled.
            var firma = DejFirmu(sessionPool, session, ico, dic, piid, jmeno);
            await BLAdresarCore.ZkusOveritPlatceDPHAsync(firma);
            subjekt = firma;
        }
        else
        {
            subjekt = DejOsobu(sessionPool, session, email, jmeno, piid);
        }

        VazbaOsoby vazba;
        if (subjekt is Osoba os)
        {
            if (os.SoukromaVazba == null)
                subjekt.CreateIfNull(nameof(Osoba.SoukromaVazba));

            // A person's private link with no Podsubjekt is pointed at the person for both
            // Podsubjekt and Nadsubjekt.
            if (os.SoukromaVazba.Podsubjekt == null)
            {
                os.SoukromaVazba.Podsubjekt = subjekt;
                os.SoukromaVazba.Nadsubjekt = subjekt;
            }

            vazba = os.SoukromaVazba;
        }
        else
        {
            vazba = subjekt.VychoziVazba;
        }
        if (vazba.Sidlo == null)
            vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.Sidlo));
        // The country code also selects the Zeme record of the registered and delivery address.
        BLYpsilon.NastavAdresuSubjektuReleigisV2(address, vazba.Sidlo, kodzeme: kodzeme);
        if (s.Descendants().FirstOrDefault(x => x.Name.LocalName == "shipToAddress") is XElement shipToAddress)
        {
            if (vazba.DodaciAdresa == null)
                vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.DodaciAdresa));
            BLYpsilon.NastavAdresuSubjektuReleigisV2(shipToAddress, vazba.DodaciAdresa, kodzeme: kodzeme);
        }

        vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.Email));
        vazba.Email.Email = email;
        vazba.CreateIfNull(nameof(Subjekt.VychoziVazba.Telefon1));
        vazba.Telefon1.Cislo = phone;


        return subjekt;
    }

    /// <summary>
    /// Copies one XML address onto a postal address and, when a document is given, its contact and
    /// identification fields too; nothing happens when a or p is null.
    /// </summary>
    public static void NastavAdresuSubjektuReleigisV2(XElement a, PostovniAdresa p, Doklad d = null, string? kodzeme = null)
    {
        if (a != null && p != null)
        {
            var jmeno = a.Elements().FirstOrDefault(x => x.Name.LocalName == "name")?.Value?.Trim();
            var ico = a.Elements().FirstOrDefault(x => x.Name.LocalName == "ico")?.Value?.Trim();
            var dic = a.Elements().FirstOrDefault(x => x.Name.LocalName == "dic")?.Value?.Trim();
            var street = a.Elements().FirstOrDefault(x => x.Name.LocalName == "street")?.Value?.Trim();
            var city = a.Elements().FirstOrDefault(x => x.Name.LocalName == "city")?.Value?.Trim();
            var zip = a.Elements().FirstOrDefault(x => x.Name.LocalName == "zip")?.Value?.Trim();
            // Spaces are removed before normalizing, so "00 420 777 123 456" becomes
            // "00420777123456" and then "+420777123456" below.
            var telefon = a.Elements().FirstOrDefault(x => x.Name.LocalName == "phone")?.Value?.Replace(" ", "");
            if (telefon?.StartsWith("00") == true && telefon.Length > 2)
                telefon = "+" + telefon.Substring(2);
            if (telefon != null && !telefon.StartsWith("+"))
            {
                if (kodzeme == "PL")
                    telefon = "+48" + (telefon.Length <= 9 ? telefon : telefon.Substring(telefon.Length - 9));
                else if (kodzeme == "SK")
                    telefon = "+421" + (telefon.Length <= 9 ? telefon : telefon.Substring(telefon.Length - 9));
                else
                    telefon = "+420" + (telefon.Length <= 9 ? telefon : telefon.Substring(telefon.Length - 9));
            }
            if (telefon?.StartsWith("+4210") == true && telefon.Length == 14)
                telefon = "+421" + telefon.Substring(telefon.Length - 9);

            var email = a.Elements().FirstOrDefault(x => x.Name.LocalName == "email")?.Value?.Trim();

            // The document receives the normalized phone and the raw name, IČO and DIČ from the
            // same address element.
            if (d != null)
            {
                d.ProvozovnaKontaktniTelefon = telefon;
                d.ProvozovnaKontaktniEmail = email;
                d.PravniSubjektJmeno = jmeno;
                d.Ico = ico;
                d.DIC = dic;
            }
            p.Adresat1 = jmeno;
            p.Ulice = street;
            p.Obec = city;
            p.PSC = zip;
            // The country is cleared first, so a missing or unknown country code leaves the
            // address with no Zeme.
            p.Zeme = null;

            if (kodzeme != null)
                p.Zeme = p.Session.Query<Zeme>().FirstOrDefault(x => x.Kod == kodzeme);


        }
    }

    private static object importlock = new object();
    private static object behkatalogu = new object();
    private static DateTime posledniexport = DateTime.MinValue;

    internal sealed class TordevelExportProductKey
    {
        public int Oid { get; set; }
        public string? Produkt { get; set; }
    }

    internal sealed class ZustatekTordevel
    {
        public int Oid { get; set; }
        public string? Produkt { get; set; }
        public double Skladem { get; set; }
    }


    /// <summary>
    /// Describes one export batch: its number, offset and products, plus the outcome of its
    /// attempts.
    /// </summary>
    internal sealed class TordevelExportBatch
    {
        public TordevelExportBatch(int cisloDavky, int offset, IEnumerable<TordevelExportProductKey> produkty)
        {
            CisloDavky = cisloDavky;
            Offset = offset;
            // The products are copied into an array, so later changes to the source sequence do
            // not affect the batch.
            PuvodniProdukty = produkty.ToArray();
        }

        public int CisloDavky { get; }
        public int Offset { get; }
        public IReadOnlyList<TordevelExportProductKey> PuvodniProdukty { get; }
        /// <summary>
        /// Starts as an empty array, so readers never see null before the first attempt.
        /// </summary>
        public IReadOnlyList<ZustatekTordevel> PosledniProdukty { get; internal set; } = Array.Empty<ZustatekTordevel>();
        public int PocetProduktu => PuvodniProdukty.Count;
        public int Pokusy { get; internal set; }
        public bool Uspesna { get; internal set; }
        public string? PosledniChyba { get; internal set; }
    }


    /// <summary>
    /// Summarizes an export over all its batches.
    /// </summary>
    internal sealed class TordevelExportResult
    {
        public TordevelExportResult(IEnumerable<TordevelExportBatch> davky)
        {
            Davky = davky.ToArray();
            // Failed batches are taken once, here, so later changes to a batch's Uspesna do not
            // change NeuspesneDavky or Uspesny.
            NeuspesneDavky = Davky.Where(x => !x.Uspesna).ToArray();
        }

        public IReadOnlyList<TordevelExportBatch> Davky { get; }
        public IReadOnlyList<TordevelExportBatch> NeuspesneDavky { get; }
        public bool Uspesny => NeuspesneDavky.Count == 0;
        /// <summary>
        /// Unlike NeuspesneDavky, this sum is computed again on each read from the current Uspesna
        /// values.
        /// </summary>
        public int PocetUspesneExportovanychProduktu => Davky.Where(x => x.Uspesna).Sum(x => x.PocetProduktu);
    }

    internal sealed class TordevelPostResult
    {
        /// <summary>
        /// The constructor is private, so results come only from Uspech, with no error text, or
        /// Neuspech, with an optional one.
        /// </summary>
        private TordevelPostResult(bool uspesny, string? chyba)
        {
            Uspesny = uspesny;
            Chyba = chyba;
        }

        public bool Uspesny { get; }
        public string? Chyba { get; }

        public static TordevelPostResult Uspech()
        {
            return new TordevelPostResult(true, null);
        }

        public static TordevelPostResult Neuspech(string? chyba)
        {
            return new TordevelPostResult(false, chyba);
        }
    }

    /// <summary>
    /// A read-only, forward-only stream that drops every occurrence of one byte value from what it
    /// reads from the inner stream.
    /// </summary>
    private sealed class FilteredXmlReadStream : Stream
    {
        private readonly Stream inner;
        private readonly byte filteredByte;
        private readonly bool leaveOpen;

        public FilteredXmlReadStream(Stream inner, byte filteredByte, bool leaveOpen)
        {
            this.inner = inner;
            this.filteredByte = filteredByte;
            this.leaveOpen = leaveOpen;
        }

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Reading repeats while a whole chunk is filtered away, because returning zero would
            // tell the reader the stream has ended; zero is returned only when the inner stream
            // ends.
            while (true)
            {
                var read = inner.Read(buffer, offset, count);
                if (read == 0)
                    return 0;

                var filtered = Filter(buffer, offset, read);
                if (filtered > 0)
                    return filtered;
            }
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            while (true)
            {
                var read = await inner.ReadAsync(buffer, offset, count, cancellationToken);
                if (read == 0)
                    return 0;

                var filtered = Filter(buffer, offset, read);
                if (filtered > 0)
                    return filtered;
            }
        }

        /// <summary>
        /// Compacts the chunk in place and returns the number of bytes kept: with the filtered byte
        /// X, the bytes A X B become A B and the result is 2.
        /// </summary>
        private int Filter(byte[] buffer, int offset, int count)
        {
            var target = offset;
            var end = offset + count;

            for (var source = offset; source < end; source++)
            {
                if (buffer[source] != filteredByte)
                    buffer[target++] = buffer[source];
            }

            return target - offset;
        }

        /// <summary>
        /// The inner stream is disposed only when leaveOpen is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !leaveOpen)
                inner.Dispose();

            base.Dispose(disposing);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
