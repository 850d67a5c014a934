/*
 * Holds one eshop channel as a persisted XPO catalog record: how it is connected, the stock and
 * price lists for export, its order series, and its FTP settings. Every stored property reads and
 * writes through the base class's GetMemberValue and SetMemberValue. Two static helpers work on
 * incoming orders. One picks the order series for a currency and a note, and the other decides
 * whether an order counts as approved. In both, the passed series are filtered by the eshop's Oid.
 * DejSkladyEshopu gathers warehouses from this eshop and from eshops whose Rodic points to it. All
 * FTP helpers pass the stored server, credentials and port to FTP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Alvilia.Komunikace;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Eshop (obchodní kanál), se kterým se synchronizují produkty, ceny, dostupnost a objednávky:
    /// typ napojení, přístupové údaje, sklad a ceník exportu, řady objednávek a způsoby dodání.
    /// Podřízený eshop přebírá nevyplněné údaje od <see cref="Rodic"/>.
    /// </summary>
    [DataInfo("Eshop")]
    [Ciselnik]
    public class Eshop : DatovyObjekt
    {
        /// <summary>
        /// Které produkty katalogu se do eshopu exportují.
        /// </summary>
        public enum OmezeniKataloguProEshopEnum
        {
            /// <summary>
            /// The explicit numbers fix what is stored for TypOmezeniProExport. Because 0 is the
            /// default of the backing field, a new eshop starts with Jen_skladové_položky.
            /// </summary>
            Jen_skladové_položky = 0,
            Podle_exportovat = 1,
            Podle_definovaného_omezení = 2
        }

        /// <summary>
        /// Druhy eshopů podle způsobu napojení; hodnoty jsou hodnotami <see cref="EshopyEnum"/>.
        /// </summary>
        public enum EshopType
        {
            /// <summary>
            /// The member takes the numeric value of EshopyEnum.GoogleFeed, so casting a Typ value
            /// between the two enums lands on feed_Eshop for that connection kind.
            /// </summary>
            feed_Eshop = EshopyEnum.GoogleFeed
        }

        /// <summary>
        /// XPO needs this constructor to create or load the record inside the given session;
        /// related objects assigned to it must come from the same session.
        /// </summary>
        public Eshop(Session session) : base(session)
        {
        }

        private string _Kod;
        /// <summary>
        /// The code is limited to 20 characters and indexed. It also appears in the export log
        /// title written by ZalogujExport and leads the short description built by DejKratkyPopis.
        /// </summary>
        [AXBindable("Kód")]
        [Size(20)]
        [MainDisplay]
        [Indexed]
        public string Kod
        {
            get => GetMemberValue(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        /// <summary>
        /// This is the connection kind, stored as EshopyEnum rather than the nested EshopType.
        /// </summary>
        private EshopyEnum _Typ;
        [AXBindable("Typ")]
        public EshopyEnum Typ
        {
            get => GetMemberValue(nameof(Typ), ref _Typ);
            set => SetMemberValue(nameof(Typ), value, ref _Typ);
        }

        private Eshop _Rodic;
        /// <summary>
        /// A child eshop points to its parent here. The parent's DejSkladyEshopu finds children by
        /// comparing this reference's Oid with its own, so only direct children are found, not
        /// grandchildren.
        /// </summary>
        [AXBindable("Nadřazený eshop")]
        public Eshop Rodic
        {
            get => GetMemberValue(nameof(Rodic), ref _Rodic);
            set => SetMemberValue(nameof(Rodic), value, ref _Rodic);
        }

        private Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get => GetMemberValue(nameof(Subjekt), ref _Subjekt);
            set => SetMemberValue(nameof(Subjekt), value, ref _Subjekt);
        }

        private Subjekt _SubjektObjednavekBezIca;
        [AXBindable("Subjekt objednávek bez IČ")]
        public Subjekt SubjektObjednavekBezIca
        {
            get => GetMemberValue(nameof(SubjektObjednavekBezIca), ref _SubjektObjednavekBezIca);
            set => SetMemberValue(nameof(SubjektObjednavekBezIca), value, ref _SubjektObjednavekBezIca);
        }

        private Sklad _Sklad;
        /// <summary>
        /// When set, this warehouse goes into DejSkladyEshopu first, keyed by its Oid, with this
        /// eshop's Omezeni as the value.
        /// </summary>
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get => GetMemberValue(nameof(Sklad), ref _Sklad);
            set => SetMemberValue(nameof(Sklad), value, ref _Sklad);
        }

        private Cenik _Cenik;
        [AXBindable("Ceník")]
        public Cenik Cenik
        {
            get => GetMemberValue(nameof(Cenik), ref _Cenik);
            set => SetMemberValue(nameof(Cenik), value, ref _Cenik);
        }

        private Cenik _CenikKatalog;
        [AXBindable("Ceník katalogu")]
        public Cenik CenikKatalog
        {
            get => GetMemberValue(nameof(CenikKatalog), ref _CenikKatalog);
            set => SetMemberValue(nameof(CenikKatalog), value, ref _CenikKatalog);
        }

        private Zeme _Zeme;
        [AXBindable("Země")]
        public Zeme Zeme
        {
            get => GetMemberValue(nameof(Zeme), ref _Zeme);
            set => SetMemberValue(nameof(Zeme), value, ref _Zeme);
        }

        private KategorieProduktu _Kategorie;
        [AXBindable("Kategorie")]
        public KategorieProduktu Kategorie
        {
            get => GetMemberValue(nameof(Kategorie), ref _Kategorie);
            set => SetMemberValue(nameof(Kategorie), value, ref _Kategorie);
        }

        private Produkt _Zaokrouhleni;
        [AXBindable("Produkt zaokrouhlení")]
        public Produkt Zaokrouhleni
        {
            get => GetMemberValue(nameof(Zaokrouhleni), ref _Zaokrouhleni);
            set => SetMemberValue(nameof(Zaokrouhleni), value, ref _Zaokrouhleni);
        }

        private JazykEnum? _Jazyk;
        [AXBindable("Jazyk")]
        public JazykEnum? Jazyk
        {
            get => GetMemberValue(nameof(Jazyk), ref _Jazyk);
            set => SetMemberValue(nameof(Jazyk), value, ref _Jazyk);
        }

        private string _Upozorneni;
        /// <summary>
        /// The text has unlimited size, so it is stored as a large text column rather than a
        /// fixed-length string.
        /// </summary>
        [AXBindable("Upozornění")]
        [Size(SizeAttribute.Unlimited)]
        public string Upozorneni
        {
            get => GetMemberValue(nameof(Upozorneni), ref _Upozorneni);
            set => SetMemberValue(nameof(Upozorneni), value, ref _Upozorneni);
        }

        private string _Omezeni;
        /// <summary>
        /// This is an unlimited text criterion. DejSkladyEshopu passes it on unchanged as the
        /// product restriction for this eshop's own warehouse, and a child's value is used for the
        /// child's warehouse.
        /// </summary>
        [AXBindable("Omezení katalogu")]
        [Size(SizeAttribute.Unlimited)]
        public string Omezeni
        {
            get => GetMemberValue(nameof(Omezeni), ref _Omezeni);
            set => SetMemberValue(nameof(Omezeni), value, ref _Omezeni);
        }

        private OmezeniKataloguProEshopEnum _TypOmezeniProExport;
        [AXBindable("Omezení katalogu pro export")]
        public OmezeniKataloguProEshopEnum TypOmezeniProExport
        {
            get => GetMemberValue(nameof(TypOmezeniProExport), ref _TypOmezeniProExport);
            set => SetMemberValue(nameof(TypOmezeniProExport), value, ref _TypOmezeniProExport);
        }

        private string _KodyProduktuProDostupnost;
        /// <summary>
        /// This raw text is what KodyProduktuSDostupnosti parses, splitting on comma, semicolon and
        /// also space. Tokens that fail to parse or are not positive are dropped. For example, "3;
        /// 7,x" gives 3 and 7. The list is rebuilt on every read of that property, so edits here
        /// show up at once.
        /// </summary>
        [AXBindable("Druhy kódů produktu pro dostupnost")]
        public string KodyProduktuProDostupnost
        {
            get => GetMemberValue(nameof(KodyProduktuProDostupnost), ref _KodyProduktuProDostupnost);
            set => SetMemberValue(nameof(KodyProduktuProDostupnost), value, ref _KodyProduktuProDostupnost);
        }

        private double? _MaximalniZustatek;
        /// <summary>
        /// The value is nullable, so an unset maximum stays distinguishable from 0.
        /// </summary>
        [AXBindable("Maximální zůstatek")]
        public double? MaximalniZustatek
        {
            get => GetMemberValue(nameof(MaximalniZustatek), ref _MaximalniZustatek);
            set => SetMemberValue(nameof(MaximalniZustatek), value, ref _MaximalniZustatek);
        }

        private bool _NeprebiratCenyZEshopu;
        [AXBindable("Nepřebírat ceny z eshopu")]
        public bool NeprebiratCenyZEshopu
        {
            get => GetMemberValue(nameof(NeprebiratCenyZEshopu), ref _NeprebiratCenyZEshopu);
            set => SetMemberValue(nameof(NeprebiratCenyZEshopu), value, ref _NeprebiratCenyZEshopu);
        }

        private bool _SetExportedTrueFastcentrik;
        [AXBindable("Označit exportované (Fastcentrik)")]
        public bool SetExportedTrueFastcentrik
        {
            get => GetMemberValue(nameof(SetExportedTrueFastcentrik), ref _SetExportedTrueFastcentrik);
            set => SetMemberValue(nameof(SetExportedTrueFastcentrik), value, ref _SetExportedTrueFastcentrik);
        }

        private int? _PrimarnibarvaB2B;
        [AXBindable("Primární barva B2B")]
        public int? PrimarnibarvaB2B
        {
            get => GetMemberValue(nameof(PrimarnibarvaB2B), ref _PrimarnibarvaB2B);
            set => SetMemberValue(nameof(PrimarnibarvaB2B), value, ref _PrimarnibarvaB2B);
        }

        private int? _SekundarniBarvaB2B;
        [AXBindable("Sekundární barva B2B")]
        public int? SekundarniBarvaB2B
        {
            get => GetMemberValue(nameof(SekundarniBarvaB2B), ref _SekundarniBarvaB2B);
            set => SetMemberValue(nameof(SekundarniBarvaB2B), value, ref _SekundarniBarvaB2B);
        }

        private string _KodRadyObjednavek;
        [AXBindable("Kód řady objednávek")]
        public string KodRadyObjednavek
        {
            get => GetMemberValue(nameof(KodRadyObjednavek), ref _KodRadyObjednavek);
            set => SetMemberValue(nameof(KodRadyObjednavek), value, ref _KodRadyObjednavek);
        }

        private string _ApiUserName;
        [AXBindable("API uživatel")]
        public string ApiUserName
        {
            get => GetMemberValue(nameof(ApiUserName), ref _ApiUserName);
            set => SetMemberValue(nameof(ApiUserName), value, ref _ApiUserName);
        }

        private string _Token;
        /// <summary>
        /// The token is stored as unlimited text, so it has no fixed length limit.
        /// </summary>
        [AXBindable("Token")]
        [Size(SizeAttribute.Unlimited)]
        public string Token
        {
            get => GetMemberValue(nameof(Token), ref _Token);
            set => SetMemberValue(nameof(Token), value, ref _Token);
        }

        private string _APIUrlImport;
        [AXBindable("API url importu")]
        public string APIUrlImport
        {
            get => GetMemberValue(nameof(APIUrlImport), ref _APIUrlImport);
            set => SetMemberValue(nameof(APIUrlImport), value, ref _APIUrlImport);
        }

        private string _APIUrlExport;
        [AXBindable("API url exportu")]
        public string APIUrlExport
        {
            get => GetMemberValue(nameof(APIUrlExport), ref _APIUrlExport);
            set => SetMemberValue(nameof(APIUrlExport), value, ref _APIUrlExport);
        }

        private string _IdPartnera;
        [AXBindable("ID partnera")]
        public string IdPartnera
        {
            get => GetMemberValue(nameof(IdPartnera), ref _IdPartnera);
            set => SetMemberValue(nameof(IdPartnera), value, ref _IdPartnera);
        }

        private string _FormatDat;
        [AXBindable("Formát dat")]
        public string FormatDat
        {
            get => GetMemberValue(nameof(FormatDat), ref _FormatDat);
            set => SetMemberValue(nameof(FormatDat), value, ref _FormatDat);
        }

        private DateTime? _DatumPoslednihoImportu;
        [AXBindable("Datum posl. importu")]
        public DateTime? DatumPoslednihoImportu
        {
            get => GetMemberValue(nameof(DatumPoslednihoImportu), ref _DatumPoslednihoImportu);
            set => SetMemberValue(nameof(DatumPoslednihoImportu), value, ref _DatumPoslednihoImportu);
        }

        private DateTime? _DatumPoslednihoImportuKatalogu;
        [AXBindable("Datum posl. importu katalogu")]
        public DateTime? DatumPoslednihoImportuKatalogu
        {
            get => GetMemberValue(nameof(DatumPoslednihoImportuKatalogu), ref _DatumPoslednihoImportuKatalogu);
            set => SetMemberValue(nameof(DatumPoslednihoImportuKatalogu), value, ref _DatumPoslednihoImportuKatalogu);
        }

        private DateTime? _DatumPoslednihoExportu;
        /// <summary>
        /// ZalogujExport fills this in with the processing start time passed by the caller, not the
        /// moment the export finished.
        /// </summary>
        [AXBindable("Datum posl. exportu")]
        public DateTime? DatumPoslednihoExportu
        {
            get => GetMemberValue(nameof(DatumPoslednihoExportu), ref _DatumPoslednihoExportu);
            set => SetMemberValue(nameof(DatumPoslednihoExportu), value, ref _DatumPoslednihoExportu);
        }

        private long? _LastIdEventFulfillment;
        [AXBindable("Poslední událost fulfillmentu")]
        public long? LastIdEventFulfillment
        {
            get => GetMemberValue(nameof(LastIdEventFulfillment), ref _LastIdEventFulfillment);
            set => SetMemberValue(nameof(LastIdEventFulfillment), value, ref _LastIdEventFulfillment);
        }

        private string _SouboroveUloziste;
        [AXBindable("Souborové úložiště")]
        public string SouboroveUloziste
        {
            get => GetMemberValue(nameof(SouboroveUloziste), ref _SouboroveUloziste);
            set => SetMemberValue(nameof(SouboroveUloziste), value, ref _SouboroveUloziste);
        }

        private string _NazevSouboru;
        [AXBindable("Název souboru")]
        public string NazevSouboru
        {
            get => GetMemberValue(nameof(NazevSouboru), ref _NazevSouboru);
            set => SetMemberValue(nameof(NazevSouboru), value, ref _NazevSouboru);
        }

        private string _FTPServer;
        [AXBindable("FTP server")]
        public string FTPServer
        {
            get => GetMemberValue(nameof(FTPServer), ref _FTPServer);
            set => SetMemberValue(nameof(FTPServer), value, ref _FTPServer);
        }

        private string _FTPFolder;
        [AXBindable("FTP složka")]
        public string FTPFolder
        {
            get => GetMemberValue(nameof(FTPFolder), ref _FTPFolder);
            set => SetMemberValue(nameof(FTPFolder), value, ref _FTPFolder);
        }

        private int _FTPPort;
        /// <summary>
        /// A value of 0 or less, including the default 0 of a new record, is not sent as a port.
        /// DejFtpPort turns it into null for every FTP call.
        /// </summary>
        [AXBindable("FTP port")]
        public int FTPPort
        {
            get => GetMemberValue(nameof(FTPPort), ref _FTPPort);
            set => SetMemberValue(nameof(FTPPort), value, ref _FTPPort);
        }

        private string _FTPServerUserName;
        [AXBindable("FTP uživatel")]
        public string FTPServerUserName
        {
            get => GetMemberValue(nameof(FTPServerUserName), ref _FTPServerUserName);
            set => SetMemberValue(nameof(FTPServerUserName), value, ref _FTPServerUserName);
        }

        private string _FTPServerPassword;
        /// <summary>
        /// The FTP password is stored as plain string data alongside the user name. Each FTP helper
        /// in this class forwards both to FTP unchanged.
        /// </summary>
        [AXBindable("FTP heslo")]
        public string FTPServerPassword
        {
            get => GetMemberValue(nameof(FTPServerPassword), ref _FTPServerPassword);
            set => SetMemberValue(nameof(FTPServerPassword), value, ref _FTPServerPassword);
        }

        /// <summary>
        /// Oid druhů kódů produktu, jejichž dostupnost se do eshopu posílá (z <see cref="KodyProduktuProDostupnost"/>,
        /// čísla oddělená čárkou nebo středníkem).
        /// </summary>
        [NonPersistent]
        public IEnumerable<int> KodyProduktuSDostupnosti =>
            (KodyProduktuProDostupnost ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(x => int.TryParse(x, out var oid) ? oid : 0).Where(x => x > 0).ToList();

        /// <summary>
        /// Aggregated makes these payment and delivery rows parts of the eshop, so XPO deletes them
        /// together with it.
        /// </summary>
        [Association("Eshop-Zpusoby"), Aggregated]
        [AXBindable("Způsoby dodání a úhrady")]
        public XPCollection<EshopZpusobDodaniUhrady> ZpusobyDodaniUhrady => GetCollection<EshopZpusobDodaniUhrady>(nameof(ZpusobyDodaniUhrady));

        [Association("Eshop-Rady"), Aggregated]
        [AXBindable("Řady objednávek")]
        public XPCollection<EshopMenaRada> Rady => GetCollection<EshopMenaRada>(nameof(Rady));

        /// <summary>
        /// Řada objednávek eshopu pro měnu (ISO nebo vlastní kód měny; řada bez měny platí pro každou).
        /// Řada, jejíž kritéria jsou obsažena v poznámce objednávky, má přednost před řadou bez kritérií.
        /// </summary>
        public static EshopMenaRada DejRaduObjednavky(Eshop eshop, IEnumerable<EshopMenaRada> rady, string kodMeny, string poznamka)
        {
            // The series are compared by Oid through null-conditional access. If eshop is null,
            // only series with no Eshop match. A series with no currency matches any kodMeny, and
            // otherwise kodMeny may equal either the ISO code or the own code. ToArray evaluates
            // the filter once for both lookups below.
            var radyEshopu = rady.Where(x => x.Eshop?.Oid == eshop?.Oid
                && (x.Mena == null || x.Mena.ISOKod == kodMeny || x.Mena.Kod == kodMeny)).ToArray();
            // The first series whose trimmed, non-blank criterion occurs in the note wins,
            // compared case-sensitively. Otherwise the first series with a blank criterion is
            // used, and if there is none the result is null. For example, with series A (" B2B ")
            // and series B (no criterion), the note "obj B2B" gives A, while a null note gives B.
            // The order of the input decides ties.
            return radyEshopu.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Kriteria) && poznamka != null && poznamka.Contains(x.Kriteria.Trim()))
                ?? radyEshopu.FirstOrDefault(x => string.IsNullOrWhiteSpace(x.Kriteria));
        }

        /// <summary>
        /// Objednávka je schválená, když tak vyšla z importu, nebo když je její řada u eshopu označena jako vždy schválená.
        /// </summary>
        public static bool ResolveSchvaleno(Eshop eshop, IEnumerable<EshopMenaRada> rady, bool schvaleno, RadaDokladu rada)
        {
            // An order already approved by the import stays approved. Otherwise it needs a series
            // of this eshop whose Rada has the same Oid as the given document series and is marked
            // SchvalenaVzdy. A null rada falls back to the schvaleno value alone.
            return schvaleno || rady.Any(x => x.Eshop?.Oid == eshop?.Oid && rada != null && x.Rada?.Oid == rada.Oid && x.SchvalenaVzdy);
        }

        [Association("Eshop-Stavy"), Aggregated]
        [AXBindable("Stavy objednávek")]
        public XPCollection<EshopStavObjednavkyDosle> Stavy => GetCollection<EshopStavObjednavkyDosle>(nameof(Stavy));

        [Association("Eshop-Objednavky")]
        [AXBindable("Objednávky")]
        public XPCollection<EshopObjednavka> Objednavky => GetCollection<EshopObjednavka>(nameof(Objednavky));

        [Association("Eshop-Uzivatele")]
        [AXBindable("Externí uživatelé")]
        public XPCollection<EshopExterniUzivatel> Uzivatele => GetCollection<EshopExterniUzivatel>(nameof(Uzivatele));

        private bool _Importovat;
        [AXBindable("Importovat objednávky")]
        public bool Importovat
        {
            get => GetMemberValue(nameof(Importovat), ref _Importovat);
            set => SetMemberValue(nameof(Importovat), value, ref _Importovat);
        }

        private bool _Exportovat;
        [AXBindable("Exportovat katalog")]
        public bool Exportovat
        {
            get => GetMemberValue(nameof(Exportovat), ref _Exportovat);
            set => SetMemberValue(nameof(Exportovat), value, ref _Exportovat);
        }

        private bool _Aktivni;
        [AXBindable("Aktivní")]
        public bool Aktivni
        {
            get => GetMemberValue(nameof(Aktivni), ref _Aktivni);
            set => SetMemberValue(nameof(Aktivni), value, ref _Aktivni);
        }

        /// <summary>
        /// Sklady, jejichž zásoby eshop nabízí: klíč skladu a omezení produktů (kritérium, null = všechny);
        /// vlastní sklad eshopu a sklady jeho podřízených eshopů.
        /// </summary>
        public Dictionary<int, string> DejSkladyEshopu()
        {
            // The result is keyed by warehouse Oid, so each warehouse appears at most once. It is
            // empty when neither this eshop nor any child has a warehouse.
            var sklady = new Dictionary<int, string>();
            // The own warehouse is added first so that its Omezeni wins when a child uses the same
            // warehouse.
            if (Sklad != null)
                sklady[Sklad.Oid] = Omezeni;
            // ToList runs the query before the loop. A child whose warehouse is already a key
            // keeps the first value seen, so between children the query's order decides.
            foreach (var podrizeny in Session.Query<Eshop>().Where(x => x.Rodic.Oid == Oid && x.Sklad != null).ToList())
                if (!sklady.ContainsKey(podrizeny.Sklad.Oid))
                    sklady[podrizeny.Sklad.Oid] = podrizeny.Omezeni;
            return sklady;
        }

        /// <summary>
        /// Zapíše proběhlý export (čas zpracování a výsledek) a uloží eshop.
        /// </summary>
        public void ZalogujExport(string vysledek, DateTime zpracovaniOd)
        {
            // The caller's processing start is stored rather than the current time, so the
            // recorded moment marks when processing began.
            DatumPoslednihoExportu = zpracovaniOd;
            // The log title carries Kod, so entries for different eshops can be told apart. The
            // result text is logged at normal severity whatever it says.
            SupervisorCore.LogEvent($"Export do eshopu {Kod}", vysledek, LogSeverityEnum.Normal);
            // Save stores the new export date through the object's session, after the log entry is
            // written.
            Save();
        }

        /// <summary>
        /// Nahraje exportovaný dokument na FTP eshopu (soubor <see cref="NazevSouboru"/> ve složce <see cref="FTPFolder"/>).
        /// </summary>
        public string NahrejNaFTP(XElement data, bool smazatSlozkuPredNahranim)
        {
            using (var ms = new MemoryStream())
            {
                // The XML is written fully into memory before the upload. If NazevSouboru is blank
                // as null, the file is named export.xml.
                data.Save(ms);
                return NahrejNaFTP(ms, FTPFolder, NazevSouboru ?? "export.xml", smazatSlozkuPredNahranim);
            }
        }

        /// <summary>
        /// Nahraje exportovaný text (CSV) na FTP eshopu (soubor <see cref="NazevSouboru"/> ve složce <see cref="FTPFolder"/>).
        /// </summary>
        public string NahrejNaFTP(string data, bool smazatSlozkuPredNahranim)
        {
            // The text is encoded as UTF-8 without a byte order mark, since GetBytes emits none.
            // The stream starts at position 0, and the default file name is export.csv.
            using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data)))
                return NahrejNaFTP(ms, FTPFolder, NazevSouboru ?? "export.csv", smazatSlozkuPredNahranim);
        }

        /// <summary>
        /// This overload uploads under a caller-chosen name into FTPFolder and never clears the
        /// folder first.
        /// </summary>
        public string NahrejNaFTP(Stream data, string nazevSouboru)
        {
            return NahrejNaFTP(data, FTPFolder, nazevSouboru, false);
        }

        /// <summary>
        /// Every upload overload ends here. Only this one lets the caller choose a folder other
        /// than FTPFolder, and it passes the stored server, user, password and port to FTP.
        /// </summary>
        public string NahrejNaFTP(Stream data, string slozka, string nazevSouboru, bool smazatSlozkuPredNahranim)
        {
            return FTP.NahrejNaFTP(FTPServer, slozka, FTPServerUserName, FTPServerPassword, nazevSouboru, data, smazatSlozkuPredNahranim, DejFtpPort());
        }

        public bool ExistujeNaFTP(string nazevSouboru)
        {
            // This checks only inside FTPFolder, using the same credentials and port rule as the
            // uploads.
            return FTP.ExistujeNaFTP(FTPServer, FTPFolder, FTPServerUserName, FTPServerPassword, nazevSouboru, DejFtpPort());
        }

        /// <summary>
        /// Leaving cesta null reads from FTPFolder. zacinaNa and encoding are passed through to FTP
        /// unchanged, including when they are null.
        /// </summary>
        public Tuple<string, string>[] StahniVseZFTP(string cesta = null, string zacinaNa = null, Encoding encoding = null)
        {
            return FTP.StahniVseZFTP(FTPServer, cesta ?? FTPFolder, FTPServerUserName, FTPServerPassword, DejFtpPort(), encoding, zacinaNa);
        }

        public Tuple<string, string>[] PresunSouboryFTP(string[] soubory, string doSlozky)
        {
            // The listed files are taken from FTPFolder and moved into doSlozky on the same
            // server.
            return FTP.PresunSouboryNaFTP(FTPServer, FTPFolder, FTPServerUserName, FTPServerPassword, soubory, DejFtpPort(), doSlozky);
        }

        private int? DejFtpPort()
        {
            // Turns a non-positive stored port into null. For example, FTPPort 0 gives null and
            // FTPPort 2121 gives 2121.
            return FTPPort > 0 ? FTPPort : (int?)null;
        }

        public override string DejKratkyPopis()
        {
            // A blank or whitespace Nazev leaves just the code, for example "CZ1". Otherwise the
            // two are joined with a space, so Kod "CZ1" and Nazev "Hlavní" give "CZ1 Hlavní".
            return string.IsNullOrWhiteSpace(Nazev) ? Kod : $"{Kod} {Nazev}";
        }
    }
}
