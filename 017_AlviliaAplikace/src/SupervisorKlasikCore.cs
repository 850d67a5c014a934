using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Supervisor aplikace Alvilia (dříve Klasik; volán i jako SupervisorKlasikCore): prostředí přihlášeného
    /// uživatele s nastavením aplikace a firmou majitele licence, datový model (<see cref="DataInfo"/> záznamy typů)
    /// a systémová relace. Hostitel (desktop, terminál, mobil) jej nastaví jako <c>SupervisorCore.ApplicationSupervisor</c>.
    /// </summary>
    public class SupervisorKlasikCore : SupervisorCore
    {
        /// <summary>
        /// Metadata aplikace k datovému typu; bez nich null.
        /// </summary>
        public static Metadata DejMetadata(Type typ) => GetMetadata(typ) as Metadata;

        #region Prostředí uživatele

        private static ProstrediUzivatele _ProstrediUzivateleProcesu;

        /// <summary>
        /// Procesní prostředí uživatele (desktop, terminál: jediný přihlášený uživatel procesu).
        /// </summary>
        public static ProstrediUzivatele ProstrediUzivateleProcesu
        {
            get
            {
                if (_ProstrediUzivateleProcesu == null)
                    _ProstrediUzivateleProcesu = new ProstrediUzivatele();
                return _ProstrediUzivateleProcesu;
            }
        }

        /// <summary>
        /// Prostředí aktuálního uživatele.
        /// </summary>
        public static ProstrediUzivatele ProstrediUzivatele => ProstrediUzivateleProcesu;

        /// <summary>
        /// Zda se čte prostředí jiného než procesního uživatele.
        /// </summary>
        public static bool JeVeScopeUzivatele => !ReferenceEquals(ProstrediUzivatele, ProstrediUzivateleProcesu);

        /// <summary>
        /// Nastavení aplikace platné pro aktuálního uživatele.
        /// </summary>
        public static NastaveniAplikace Nastaveni => ProstrediUzivatele.Nastaveni;

        /// <summary>
        /// Nahraje (podnikové) nastavení aplikace do procesního prostředí.
        /// </summary>
        public static void NahratNastaveniAplikace(NastaveniAplikace nastaveni)
        {
            ProstrediUzivateleProcesu.Nastaveni = nastaveni;
        }

        /// <summary>
        /// Zahodí procesní prostředí uživatele (přihlášení, nastavení, firma); další přístup začne s čistým.
        /// </summary>
        public static void ResetProcessUserEnvironment()
        {
            var prostredi = _ProstrediUzivateleProcesu;
            _ProstrediUzivateleProcesu = null;
            prostredi?.ZlikvidujVlastniSession();
        }

        /// <summary>
        /// Přepne režim práce uživatele (běžný, správce, ...).
        /// </summary>
        public static void NastavRezimUzivatele(UserTypeEnum rezim)
        {
            UserMode = rezim;
        }

        /// <summary>
        /// Oid přihlášeného uživatele bez načtení jeho záznamu.
        /// </summary>
        public static int OidUzivateleBezNacitani => ProstrediUzivatele.OidPrihlasenehoUzivatele;

        /// <summary>
        /// Běží nahrávání souborů dokumentů (při ukončení aplikace se na ně čeká).
        /// </summary>
        public static bool NahravatSoubory { get; set; }

        public static Firma FirmaMajiteleLicence => ProstrediUzivatele.FirmaMajiteleLicence;

        public static string IcoMajiteleLicence => ProstrediUzivatele.IcoMajiteleLicence;

        /// <summary>
        /// Firma, pro kterou program běží (majitel licence), v zadané relaci.
        /// </summary>
        public static Firma DejFirmuProgramu(Session session)
        {
            var ico = IcoMajiteleLicence;
            if (session == null || string.IsNullOrWhiteSpace(ico))
                return null;
            return session.Query<Firma>().FirstOrDefault(f => f.Ico == ico);
        }

        public static Firma DejFirmuProgramu(AXSpace prostor)
        {
            return DejFirmuProgramu(prostor?.Session);
        }

        #endregion

        #region Instalace

        /// <summary>
        /// Instalace u zákazníků se zvláštní logikou; výchozí instalace nemá žádnou z nich.
        /// </summary>
        public static bool JeBrirovan { get; set; }
        public static bool JeNordadex { get; set; }
        public static bool JeDalvotia { get; set; }
        public static bool JeZalbeno { get; set; }
        public static bool JeVelrerel { get; set; }
        public static bool JeFendevan { get; set; }
        public static bool JeYpsilon { get; set; }
        public static bool JeGarleria { get; set; }
        public static bool JePribedor { get; set; }
        public static bool JeGarneTec { get; set; }

        /// <summary>
        /// Instalace Solrozo: běží pod jejím supervisorem (<see cref="SolrozoSupervisor"/>).
        /// </summary>
        public static bool JeSolrozo => ApplicationSupervisor is SolrozoSupervisor;

        /// <summary>
        /// Databáze projektu 2010 (starší legislativa směn a mezd).
        /// </summary>
        public static bool Projekt2010 { get; set; }

        #endregion

        #region Nebe (centrální databáze sdílených nastavení)

        /// <summary>
        /// Centrální databáze („nebe“), do kterých se publikují sdílené serializace a menu.
        /// </summary>
        public enum TypNebeEnum
        {
            None = 0,
            Aplha = 1,
            Beta = 2,
            REST = 3
        }

        /// <summary>
        /// Názvy databází nebe na serveru aktuálního připojení.
        /// </summary>
        public static string NazevDatabazeAlfaNebe { get; set; } = "alfa_nebe";
        public static string NazevDatabazeBetaNebe { get; set; } = "beta_nebe";

        /// <summary>
        /// Kód funkce osoby nazvané „Expedient“ (kontaktní osoba odesílatele zásilek u firmy majitele licence);
        /// bez takové funkce prázdný.
        /// </summary>
        public static string DejKodKontaktniFunkceExpedient()
        {
            using (var session = SupervisorCore.GetSession())
                return session.Query<FunkceOsoby>().Where(x => x.Nazev == "Expedient").Select(x => x.Kod).FirstOrDefault() ?? "";
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Session, object> _SessionyNebe =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Session, object>();

        /// <summary>
        /// Soubor uživatelské knihovny dané verze programu ve společné složce dat ("{název}.{verze}[.Core].dll").
        /// </summary>
        public static string DejNazevUzivatelskeKnihovny(Version verze, string nazev, bool core = false)
        {
            return Path.Combine(PlatformSuperVisor.GetCommonDataFolder("Knihovny").FullName, $"{nazev}.{verze}{(core ? ".Core" : "")}.dll");
        }

        public static string DejNazevDatabazeNebe(TypNebeEnum typ)
        {
            switch (typ)
            {
                case TypNebeEnum.Aplha:
                    return NazevDatabazeAlfaNebe;
                case TypNebeEnum.Beta:
                    return NazevDatabazeBetaNebe;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Relace do databáze nebe na serveru aktuálního připojení (bez typu do bety). Nebe přes REST API se
        /// odtud nepřipojuje.
        /// </summary>
        public static Session VytvorSessionNebe(TypNebeEnum typ = TypNebeEnum.Beta, XPDictionary dictionary = null)
        {
            if (typ == TypNebeEnum.None)
                typ = TypNebeEnum.Beta;
            if (typ == TypNebeEnum.REST)
                throw new NotSupportedException("Nebe přes REST API se z aplikace nepřipojuje; použijte databázi alfa nebo beta.");
            var builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = ConnectionString };
            string databaze = DejNazevDatabazeNebe(typ);
            foreach (var klic in new[] { "Initial Catalog", "Database" })
                if (builder.ContainsKey(klic))
                    builder[klic] = databaze;
            if (!builder.ContainsKey("Initial Catalog") && !builder.ContainsKey("Database"))
                builder["Database"] = databaze;
            var store = DevExpress.Xpo.XpoDefault.GetConnectionProvider(builder.ConnectionString, DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema);
            var session = new Session(new SimpleDataLayer(dictionary ?? GetXPDictionary(false), store));
            _SessionyNebe.Add(session, typ);
            return session;
        }

        public static bool JeSessionNebe(Session session)
        {
            return session != null && _SessionyNebe.TryGetValue(session, out _);
        }

        public static bool JeAlfaNebe(Session session)
        {
            return session != null && _SessionyNebe.TryGetValue(session, out var typ) && (TypNebeEnum)typ == TypNebeEnum.Aplha;
        }

        public static bool JeBetaNebe(Session session)
        {
            return session != null && _SessionyNebe.TryGetValue(session, out var typ) && (TypNebeEnum)typ == TypNebeEnum.Beta;
        }

        #endregion

        #region Datový model

        private static Session _SystemovaSession;

        /// <summary>
        /// Relace procesu pro systémová data (datový model, serializace nastavení).
        /// </summary>
        public static Session SystemovaSession
        {
            get
            {
                if (_SystemovaSession == null)
                    _SystemovaSession = GetSession();
                return _SystemovaSession;
            }
        }

        private static readonly ConcurrentDictionary<Type, int> _KliceDataInfo = new ConcurrentDictionary<Type, int>();
        private static readonly ConcurrentDictionary<int, Type> _TypyDataInfo = new ConcurrentDictionary<int, Type>();
        private static readonly object _ZamekDataInfo = new object();
        private static readonly HashSet<Type> _ZakladaneDataInfo = new HashSet<Type>();

        /// <summary>
        /// Načte klíče záznamů datového modelu (<see cref="DataInfo"/>) ze systémové relace.
        /// </summary>
        public static void NactiDataInfos(bool znovu = false)
        {
            lock (_ZamekDataInfo)
            {
                if (znovu)
                {
                    _KliceDataInfo.Clear();
                    _TypyDataInfo.Clear();
                }
                foreach (var di in SystemovaSession.Query<DataInfo>().ToList())
                {
                    var typ = di.ObjectDataType;
                    if (typ == null)
                        continue;
                    _KliceDataInfo[typ] = di.Oid;
                    _TypyDataInfo[di.Oid] = typ;
                }
            }
        }

        /// <summary>
        /// Založí (nebo doplní) záznam datového modelu pro typ a vrátí jeho klíč.
        /// </summary>
        public static int UpdateDataInfo(Type typ)
        {
            lock (_ZamekDataInfo)
            {
                // The record being created for this type asks for its own key while it is constructed.
                if (!_ZakladaneDataInfo.Add(typ))
                    return 0;
                try
                {
                    var s = SystemovaSession;
                    var objectType = s.Query<XPObjectType>().FirstOrDefault(x => x.TypeName == typ.FullName)
                        ?? new XPObjectType(s, typ.Assembly.GetName().Name, typ.FullName);
                    var di = (s.IsNewObject(objectType) ? null : s.Query<DataInfo>().FirstOrDefault(x => x.XPObjectType.Oid == objectType.Oid))
                        ?? new DataInfo(s) { XPObjectType = objectType };
                    var atribut = (DataInfoAttribute)Attribute.GetCustomAttribute(typ, typeof(DataInfoAttribute), true);
                    di.Name = atribut?.DisplayName ?? typ.Name;
                    di.Kod = typ.Name;
                    di.Poradi = atribut?.DataSortOrder ?? 0;
                    if (s.IsNewObject(objectType))
                        objectType.Save();
                    di.Save();
                    _KliceDataInfo[typ] = di.Oid;
                    _TypyDataInfo[di.Oid] = typ;
                    return di.Oid;
                }
                finally
                {
                    _ZakladaneDataInfo.Remove(typ);
                }
            }
        }

        /// <summary>
        /// Klíč záznamu datového modelu typu; chybějící záznam se založí.
        /// </summary>
        public static int DejKlicDataInfa(Type typ)
        {
            if (typ == null)
                return 0;
            if (_KliceDataInfo.TryGetValue(typ, out var klic))
                return klic;
            NactiDataInfos();
            if (_KliceDataInfo.TryGetValue(typ, out klic))
                return klic;
            return UpdateDataInfo(typ);
        }

        /// <summary>
        /// Záznam datového modelu typu v zadané relaci (bez relace v systémové).
        /// </summary>
        public static DataInfo DejDataInfo(Type typ, Session session = null)
        {
            if (typ == null)
                return null;
            int klic = DejKlicDataInfa(typ);
            return (session ?? SystemovaSession).GetObjectByKey<DataInfo>(klic);
        }

        /// <summary>
        /// Záznam datového modelu typu podle jména typu (bez jmenného prostoru).
        /// </summary>
        public static DataInfo DejDataInfo(string nazevTypu, Session session = null)
        {
            NactiDataInfos();
            return DejDataInfo(_KliceDataInfo.Keys.FirstOrDefault(x => x.Name == nazevTypu), session);
        }

        /// <summary>
        /// Záznam datového modelu s klíčem <paramref name="klic"/> (bez relace v systémové).
        /// </summary>
        public static DataInfo DejDataInfo(int klic, Session session = null)
        {
            return (session ?? SystemovaSession).GetObjectByKey<DataInfo>(klic);
        }

        public static DataInfo DejDataInfo(Type typ, AXSpace prostor)
        {
            return DejDataInfo(typ, prostor?.Session);
        }

        /// <summary>
        /// Typ dat záznamu datového modelu s klíčem <paramref name="oid"/>.
        /// </summary>
        public static Type DejTypDat(int oid)
        {
            if (_TypyDataInfo.TryGetValue(oid, out var typ))
                return typ;
            NactiDataInfos();
            return _TypyDataInfo.TryGetValue(oid, out typ) ? typ : null;
        }

        public static Type DejTypDat(object oid)
        {
            return oid == null ? null : DejTypDat(Convert.ToInt32(oid));
        }

        /// <summary>
        /// Všechny záznamy datového modelu (systémová relace).
        /// </summary>
        public static IEnumerable<DataInfo> DejDataInfos()
        {
            return SystemovaSession.Query<DataInfo>().ToList();
        }

        /// <summary>
        /// Právě se obnovují globální identity záznamů (<see cref="RebuildGUIDs"/>).
        /// </summary>
        public static bool IsRebuildingGuids { get; private set; }

        /// <summary>
        /// Obnoví globální identity všech záznamů typu: chybějící založí, popisy a klíčová slova přepíše;
        /// <paramref name="poradi"/> z <paramref name="zeVsech"/> je pořadí typu v obnově více typů.
        /// </summary>
        public static void RebuildGUIDs(Type typ, int poradi = 0, int zeVsech = 0)
        {
            if (typ == null || !typeof(DatovyObjekt).IsAssignableFrom(typ))
                return;
            IsRebuildingGuids = true;
            try
            {
                using (var prostor = new DatovyProstor())
                {
                    prostor.PerformValidations = false;
                    foreach (DatovyObjekt objekt in new XPCollection(prostor.Session, typ))
                        objekt.RefreshAXGUID();
                    if (!prostor.Save(true))
                        throw prostor.Exception;
                }
            }
            finally
            {
                IsRebuildingGuids = false;
            }
        }

        /// <summary>
        /// Pojmenované popisy definované pro typ v datovém modelu: (název, definice).
        /// </summary>
        public static IEnumerable<Tuple<string, DefinicePopisuObjektu>> DejPopisyTypu(Type typ)
        {
            var di = DejDataInfo(typ);
            if (di == null)
                return Enumerable.Empty<Tuple<string, DefinicePopisuObjektu>>();
            return di.Popisy.Where(p => !string.IsNullOrEmpty(p.Nazev)).Select(p => Tuple.Create(p.Nazev, p)).ToList();
        }

        #endregion

        #region Start, sestavy a přihlášení

        /// <summary>
        /// Sestava aplikace mimo jádro (úlohy, formuláře), kterou nastavuje její start.
        /// </summary>
        public static System.Reflection.Assembly NeCOREAssemby { get; set; }

        /// <summary>
        /// Název uživatelské knihovny zákazníka, jak ji zná nastavení přihlášení (null = žádná).
        /// </summary>
        public static string JmenoUzivatelskeKnihovny { get; set; }

        /// <summary>
        /// Název uživatelské knihovny, kterou licence přiděluje verzi programu (null = žádná).
        /// </summary>
        public static string DejNazevUzivatelskeKnihovny(Version verze, LicenceUzivatele licence)
        {
            return string.IsNullOrEmpty(licence?.NazevUzivatelskeKnihovny) ? null : licence.NazevUzivatelskeKnihovny;
        }

        public static AXMenuTree DejStromoveMenu() => Menu.DejStromoveMenu();

        /// <summary>
        /// Při založení databáze dotáhne datové schéma (tabulky, indexy) relace.
        /// </summary>
        public static void UpdateDataSchema(Session session)
        {
            ApplicationSupervisor.UpdateSchema(session);
        }

        /// <summary>
        /// Data sestavy: tištěné objekty (Data) s jejich popisem (Jine) v jedné struktuře.
        /// </summary>
        public override object GetReportDataStructure(object data, object description = null)
        {
            return new List<AXReportDataStructure> { new AXReportDataStructure(data as System.Collections.IList, description) };
        }

        /// <summary>
        /// Sestavy, jejichž typy framework čte: tato a sestava mimo jádro, je-li nastavena.
        /// </summary>
        public override IList<System.Reflection.Assembly> GetAssemblies()
        {
            var result = new List<System.Reflection.Assembly> { typeof(SupervisorKlasikCore).Assembly };
            if (NeCOREAssemby != null && !result.Contains(NeCOREAssemby))
                result.Add(NeCOREAssemby);
            return result;
        }

        /// <summary>
        /// Název úlohy ze starší verze převede na nynější; jiné názvy zůstanou.
        /// </summary>
        protected override string GetNewNameInternal(string name)
        {
            return name != null && UlohaFake.DejNovyNazevStareUlohy(name, out var novyNazev) ? novyNazev : name;
        }

        private static readonly ConcurrentDictionary<Type, AXMetadata> obecnaMetadata = new ConcurrentDictionary<Type, AXMetadata>();

        /// <summary>
        /// Metadata datového objektu, který nemá vlastní třídu metadat: obecná <see cref="Metadata"/>, jedna na typ.
        /// </summary>
        protected override AXMetadata GetMetadataInternal(Type type, AXSpace space)
        {
            return typeof(DatovyObjekt).IsAssignableFrom(type) ? obecnaMetadata.GetOrAdd(type, x => new Metadata(x)) : null;
        }

        /// <summary>
        /// Zaregistruje automatické úlohy datových typů, které hledají jejich metadata: číselník (s kartou,
        /// má-li ji), jinak knihu a doklad nebo kartu. Úlohy tvořené kódem pod stejným názvem zůstanou.
        /// </summary>
        public override void OnStarting()
        {
            base.OnStarting();
            foreach (var typ in GetLoadedTypes(typeof(DatovyObjekt)).Where(x => !x.IsAbstract && !x.ContainsGenericParameters
                && System.Reflection.CustomAttributeExtensions.GetCustomAttribute<DataInfoAttribute>(x) != null))
            {
                var ciselnik = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<CiselnikAttribute>(typ);
                if (ciselnik != null)
                {
                    Proxy.AddTask(new AutomatickaUloha(TypUlohyEnum.Ciselnik, typ), false);
                    if (ciselnik.MaKartu)
                        Proxy.AddTask(new AutomatickaUloha(TypUlohyEnum.Karta, typ), false);
                }
                else
                {
                    Proxy.AddTask(new AutomatickaUloha(TypUlohyEnum.Kniha, typ), false);
                    Proxy.AddTask(new AutomatickaUloha(AplikaceHelperCore.JeDoklad(typ) ? TypUlohyEnum.Doklad : TypUlohyEnum.Karta, typ), false);
                }
            }
        }

        /// <summary>
        /// Přihlášený uživatel v dané session (null, není-li nikdo přihlášen).
        /// </summary>
        protected override object GetUserInternal(Session session)
        {
            return session?.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
        }

        /// <summary>
        /// Přihlásí uživatele podle jména a hesla: prostředí procesu dostane jeho a jeho roli
        /// a kritéria mohou číst jejich Oid funkcemi PrihlasenyUzivatelOid() a StrediskoRoleOid().
        /// </summary>
        public override bool Login(string userName, string password)
        {
            var uzivatel = SystemovaSession.Query<Uzivatel>().FirstOrDefault(x => x.Name == userName);
            if (uzivatel == null || (uzivatel.Password ?? string.Empty) != (password ?? string.Empty))
                return false;
            ProstrediUzivateleProcesu.OidPrihlasenehoUzivatele = uzivatel.Oid;
            ProstrediUzivateleProcesu.OidPrihlaseneRole = uzivatel.Role?.Oid ?? -1;
            KontextUzivateleFunkce.Register();
            return true;
        }

        /// <summary>
        /// Text QR kódu, kterým se mobilní aplikace připojí za uživatele: server, databáze, adresa API,
        /// volné pole a jméno uživatele oddělené středníkem, zašifrované jeho heslem.
        /// </summary>
        public static string DejQRKodPripojeniUzivatele(Uzivatel uzivatel)
        {
            if (uzivatel == null)
                return null;
            return Encrypt(string.Join(";", ServerName, DatabaseName, Alvilia.Komunikace.API.APIUrl, string.Empty, uzivatel.Name), uzivatel.Password);
        }

        /// <summary>
        /// Zašifruje text heslem (AES, klíč ze SHA-256 hesla, náhodný IV před šifrou), výsledek v Base64.
        /// </summary>
        public static string Encrypt(string text, string heslo)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                aes.Key = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(heslo ?? string.Empty));
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var data = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
                    var sifra = encryptor.TransformFinalBlock(data, 0, data.Length);
                    return Convert.ToBase64String(aes.IV.Concat(sifra).ToArray());
                }
            }
        }

        /// <summary>
        /// Rozšifruje text z <see cref="Encrypt"/>; špatné heslo vyhodí výjimku.
        /// </summary>
        public static string Decrypt(string text, string heslo)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return SecretHelper.Decrypt(text, sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(heslo ?? string.Empty)));
        }

        #endregion
    }
}
