/*
 * Defines persisted license records and login audit records. LicenceUzivatele holds a license's
 * validity window, user count, modules, program version references and service URLs. It exposes
 * the current environment's license through a static property and checks validity against the
 * current time. It can also overwrite a record with fetched data, reusing or creating the matching
 * VerzeProgramu in the target session. StahniDll fetches a binary over HTTP with Basic
 * authentication into a memory stream, and LogPrihlaseni records who logged in or out, from which
 * machine and with which application version.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    [DataInfo("Licence uživatele")]
    [DataContract]
    public class LicenceUzivatele : DatovyObjekt
    {
        /// <summary>
        /// Backing fields for the properties that pass a ref to GetMemberValue/SetMemberValue; the
        /// string properties further down use the overloads without a field.
        /// </summary>
        private System.Version _VerzeDat;
        private VerzeProgramu _Verze;
        private DateTime _PlatnaDo;
        private DateTime _PlatnaOd;
        private System.Version _MinimalniPozadovanaVerze;
        private ModulEnum _Moduly;
        private Subjekt _Subjekt;
        private int _PocetUzivatelu;
        private VerzeProgramu _VerzeTest;


        /// <summary>
        /// The record is bound to the given XPO session, and every read, query and save of it,
        /// including the version lookup in Kopirujlicenci, goes through that session.
        /// </summary>
        public LicenceUzivatele(Session session) : base(session) { }

        /// <summary>
        /// Platnost licence do
        /// </summary>
        [AXBindable("PlatnaDo"), DataMember]
        public DateTime PlatnaDo { get { return GetMemberValue(value: ref _PlatnaDo); } set { SetMemberValue(value, ref _PlatnaDo); } }

        /// <summary>
        /// Platnost licence od
        /// </summary>
        [AXBindable("PlatnaOd")]
        public DateTime PlatnaOd { get { return GetMemberValue(value: ref _PlatnaOd); } set { SetMemberValue(value, ref _PlatnaOd); } }

        /// <summary>
        /// Počet uživatelů
        /// </summary>
        [AXBindable("PocetUzivatelu"), DataMember]
        public int PocetUzivatelu { get { return this.GetMemberValue(value: ref _PocetUzivatelu); } set { this.SetMemberValue(value, ref _PocetUzivatelu); } }

        /// <summary>
        /// Verze databáze
        /// </summary> 
        [AXBindable("VerzeDat"), ValueConverter(typeof(VersionValueConverter))]
        public System.Version VerzeDat { get { return GetMemberValue(value: ref _VerzeDat); } set { SetMemberValue(value, ref _VerzeDat); } }

        /// <summary>
        /// Verze programu
        /// </summary>
        [AXBindable("Verze")]
        public VerzeProgramu VerzeProgramu { get { return GetMemberValue(value: ref _Verze); } set { SetMemberValue(value, ref _Verze); } }

        /// <summary>
        /// Second program version reference, bound separately from VerzeProgramu; nothing in this
        /// file reads or copies it.
        /// </summary>
        [AXBindable("VerzeTest")]
        public VerzeProgramu VerzeProgramuTest { get { return GetMemberValue(value: ref _VerzeTest); } set { SetMemberValue(value, ref _VerzeTest); } }

        /// <summary>
        /// Combines the owning subject and the program version; string.Format renders a null for
        /// either as empty text, leaving just the separating space.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Subjekt, VerzeProgramu);
        }

        /// <summary>
        /// Kód licence
        /// </summary>
        [AXBindable("Kod")]
        public string Kod { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Url pro verzi
        /// </summary>
        [AXBindable("UrlProVerzi")]
        public string UrlProVerzi { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }
        /// <summary>
        /// Upozornění
        /// </summary>
        [AXBindable("Upozorneni")]
        public string Upozorneni { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Url pro API
        /// </summary>
        [AXBindable("UrlProAPI")]
        public string UrlProAPI { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Url pro API mobilní aplikaci
        /// </summary>
        [AXBindable("UrlProAPIMobil")]
        public string UrlProAPIMobil { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Url pro API Obrázků
        /// </summary>
        [AXBindable("UrlKnihovny")]
        public string UrlKnihovny { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Url pro API Obrázků
        /// </summary>
        [AXBindable("UrlKnihovnyCore")]
        public string UrlKnihovnyCore { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Url/IP adresa automatu
        /// </summary>
        [AXBindable("UrlAutomatu")]
        public string UrlAutomatu { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Token, UserName and Database are plain stored strings, and Kopirujlicenci does not copy
        /// them, so an update keeps their existing values.
        /// </summary>
        [AXBindable("Token")]
        public string Token { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        [AXBindable("UserName")]
        public string UserName { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        [AXBindable("Database")]
        public string Database { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Označení že jde o uživatelskou knihovnu uživatele (automat jako samostatný program),
        /// jiné funkce než dané programy tato dll obsahovat nebude
        /// </summary>
        [AXBindable("UzivatelskaKnihovna")]
        public bool UzivatelskaKnihovna { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }

        /// <summary>
        /// Název uživatelské knihovny
        /// </summary>
        [AXBindable("Název už. knihovny")]
        public string NazevUzivatelskeKnihovny { get { return this.GetMemberValue(); } set { this.SetMemberValue(value); } }
        /// <summary>
        /// Minimální požadovaná verze programu
        /// </summary>
        [AXBindable("MinimalniPozadovanaVerze"), ValueConverter(typeof(VersionValueConverter))]
        public System.Version MinimalniPozadovanaVerze { get { return GetMemberValue(value: ref _MinimalniPozadovanaVerze); } set { SetMemberValue(value, ref _MinimalniPozadovanaVerze); } }

        [AXBindable("Subjekt")]
        public Subjekt Subjekt { get { return GetMemberValue(value: ref _Subjekt); } set { SetMemberValue(value, ref _Subjekt); } }

        [AXBindable("Moduly")]
        public ModulEnum Moduly { get { return GetMemberValue(value: ref _Moduly); } set { SetMemberValue(value, ref _Moduly); } }

        /// <summary>
        /// The association names must match those on the counterpart references in
        /// KomponentaLicence, UzivatelLicence and DatabaseLicence for XPO to pair the two ends.
        /// </summary>
        [AXBindable("KomponentyLicence"), Association("Licence-Komponenty")]
        public XPCollection<KomponentaLicence> KomponentyLicence { get { return GetCollection<KomponentaLicence>("KomponentyLicence"); } }

        [AXBindable("UzivateleLicence"), Association("Licence-Uzivatele")]
        public XPCollection<UzivatelLicence> UzivateleLicence { get { return this.GetCollection<UzivatelLicence>("UzivateleLicence"); } }

        [AXBindable("DatabaseLicence"), Association("Licence-Database")]
        public XPCollection<DatabaseLicence> DatabaseLicence { get { return this.GetCollection<DatabaseLicence>("DatabaseLicence"); } }

        /// <summary>
        /// Requires SupervisorKlasikCore.ProstrediUzivatele to be set, since the getter reads it
        /// without a null check.
        /// </summary>
        public static LicenceUzivatele Licence
        {
            get { return SupervisorKlasikCore.ProstrediUzivatele.Licence; }
        }

        /// <summary>
        /// Drops the license held by the environment by setting it to null, and does nothing when
        /// no environment exists.
        /// </summary>
        public static void NactiLicenciZnovu()
        {
            if(SupervisorKlasikCore.ProstrediUzivatele != null) SupervisorKlasikCore.ProstrediUzivatele.Licence = null;
        }

        /// <summary>
        /// Three-state freshness result; no member in this file returns or consumes it.
        /// </summary>
        public enum AktualnostLicenceEnum
        {
            Aktualni, Neaktualni, Neplatna
        }

        /// <summary>
        /// Both bounds are exclusive and a null license is invalid. For PlatnaOd 08:00 and PlatnaDo
        /// 18:00 on the same day, a check at 08:00 gives false, at 12:00 true and at exactly 18:00
        /// false.
        /// </summary>
        public static bool ZkontrolujPlatnostLicence(LicenceUzivatele licence)
        {
            if (licence == null) return false;

            // DateTime.Now is read twice, so the two comparisons may use slightly different
            // instants.
            return licence.PlatnaOd < DateTime.Now && DateTime.Now <  licence.PlatnaDo;
        }

        /// <summary>
        /// Fetches license data synchronously and copies it into the given record, returning false
        /// when nothing came back. The copy only changes the record in its session; saving is left
        /// to the caller.
        /// </summary>
        public static bool AktualizujLicenciUzivatele(LicenceUzivatele licence, string jmeno = null, string heslo = null)
        {
            var t = StahniLicenci(jmeno, heslo);
            // Wait blocks the calling thread until the task finishes, and a faulted task surfaces
            // here as an AggregateException.
            t.Wait();
            if (t.Result != null)
            {
                Kopirujlicenci(t.Result, licence);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Overwrites the listed fields of the target with those of the source and does nothing
        /// when either is null. The API URLs, Token and the collections are left untouched.
        /// </summary>
        private static void Kopirujlicenci(LicenceUzivatele zLicence, LicenceUzivatele doLicence)
        {
            if (zLicence != null && doLicence != null)
            {
                doLicence.Kod = zLicence.Kod;
                doLicence.Moduly = zLicence.Moduly;
                doLicence.PlatnaDo = zLicence.PlatnaDo;
                doLicence.PlatnaOd = zLicence.PlatnaOd;
                doLicence.PocetUzivatelu = zLicence.PocetUzivatelu;
                doLicence.UrlProVerzi = zLicence.UrlProVerzi;
                doLicence.NazevUzivatelskeKnihovny = zLicence.NazevUzivatelskeKnihovny;
                // A null source version clears the target's reference rather than keeping the
                // previous one.
                if (zLicence.VerzeProgramu == null)
                {
                    doLicence.VerzeProgramu = null;
                }
                else
                {
                    // An XPO reference must point to an object in the same session, so the
                    // source's version object is not assigned directly. Instead, the target
                    // session is searched for a version with the same VerzeJakoCislo, and that one
                    // is updated.
                    var verze = doLicence.Session.Query<VerzeProgramu>().FirstOrDefault(x => x.VerzeJakoCislo == zLicence.VerzeProgramu.VerzeJakoCislo);
                    // With no match, a new version is created in the target session and filled by
                    // the next four assignments.
                    if (verze == null) verze = new VerzeProgramu(doLicence.Session);
                    verze.Verze = zLicence.VerzeProgramu.Verze;
                    verze.UrlProStazeni = zLicence.VerzeProgramu.UrlProStazeni;
                    verze.Nazev = zLicence.VerzeProgramu.Nazev;
                    verze.Popis = zLicence.VerzeProgramu.Popis;
                    doLicence.VerzeProgramu = verze;
                }
                doLicence.Kod = zLicence.Kod;
            }
        }

        /// <summary>
        /// Completes immediately with the static Licence, so the Wait in AktualizujLicenciUzivatele
        /// does not block, and a null environment license makes that method return false.
        /// </summary>
        public static async Task<LicenceUzivatele> StahniLicenci(string jmeno = null, string heslo = null)
        {
            return Licence;
        }

        /// <summary>
        /// Runs the download on the thread pool and yields the whole response body as a
        /// MemoryStream positioned at its start, which the caller then owns. On any failure the
        /// exception is shown through SupervisorCore.ShowException and the task yields null, so
        /// callers check for null instead of catching.
        /// </summary>
        public static Task<System.IO.Stream> StahniDll()
        {
           return Task.Run<System.IO.Stream>(async () =>
            {
                try
                {
                    // A new client is created per call and disposed when the lambda returns; the
                    // body is fully read into a byte array first, so the returned stream does not
                    // depend on it.
                    using var client = new HttpClient();
                    // Basic authentication sends user:password ASCII-encoded and then
                    // Base64-encoded; for example "a:b" becomes "YTpi".
                    var authenticationString = $"{"USERNAME"}:{"PASSWORD"}";
                    var base64String = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(authenticationString));

                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64String);
                    // GetByteArrayAsync throws on a non-success status code, which the catch below
                    // handles like any other failure.
                    return new System.IO.MemoryStream(await client.GetByteArrayAsync("http://localhost:52285/api/LicenceDll"));
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                return null;
            }
            );
        }
    }

    /// <summary>
    /// Each instance is one login or logout event of a user, told apart by JePrihlaseni.
    /// </summary>
    [DataInfo("Log přihlášení")]
    public class LogPrihlaseni : DatovyObjekt
    {
        private Uzivatel _Uzivatel;
        private DateTime _Datum;
        private string _MAcAdresa;
        private string _IPAdresa;
        private string _VerzeAplikace;
        private string _WinUserName;

        public override bool GenerujeGUID { get { return false; } }

        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel { get { return GetMemberValue(value: ref _Uzivatel); } set { SetMemberValue(value, ref _Uzivatel); } }

        /// <summary>
        /// The mask shows the weekday, the date and the time down to seconds.
        /// </summary>
        [AXBindable("Datum", Mask = "ddd dd.MM.yyyy HH:mm:ss")]
        public DateTime Datum { get { return GetMemberValue(value: ref _Datum); } set { SetMemberValue(value, ref _Datum); } }
        
        [AXBindable("MAC adresa")]
        public string MAcAdresa { get { return GetMemberValue(value: ref _MAcAdresa); } set { SetMemberValue(value, ref _MAcAdresa); } }

        [AXBindable("IP adresa")]
        public string IPAdresa { get { return GetMemberValue(value: ref _IPAdresa); } set { SetMemberValue(value, ref _IPAdresa); } }

        [AXBindable("Verze Aplikace")]
        public string VerzeAplikace { get { return GetMemberValue(value: ref _VerzeAplikace); } set { SetMemberValue(value, ref _VerzeAplikace); } }

        [AXBindable("Uživatel Windows")]
        public string WinUserName { get { return GetMemberValue(value: ref _WinUserName); } set { SetMemberValue(value, ref _WinUserName); } }

        public LogPrihlaseni(Session session) : base(session) { }

        private bool _JePrihlaseni;
        [AXBindable("JePrihlaseni")]
        public bool JePrihlaseni { get { return GetMemberValue(value: ref _JePrihlaseni); } set { SetMemberValue(value, ref _JePrihlaseni); } }

        /// <summary>
        /// The returned task is discarded, so the caller does not wait for the entry and exceptions
        /// from saving are not observed here.
        /// </summary>
        public static void ZalogujStav(bool prihlaseni = true)
        {
            ZalogujStavAsync(prihlaseni);
        }

        /// <summary>
        /// Builds and saves the entry on a thread pool thread in a fresh session that is disposed
        /// after Save. The logged-in user is looked up in that same session, so the reference
        /// belongs to it.
        /// </summary>
        public static Task ZalogujStavAsync(bool prihlaseni = true)
        {
            return Task.Run(() =>
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var l = new LogPrihlaseni(session);

                    l.Uzivatel = Alvilia.Aplikace.Uzivatel.DejPrihlasenehoUzivatele(session);
                    // Local time taken when the background task runs, which can be later than the
                    // call.
                    l.Datum = DateTime.Now;
                    l.MAcAdresa = SupervisorCore.UserMacAdress;
                    l.IPAdresa = SupervisorCore.UserIpAdress;
                    l.WinUserName = SupervisorCore.WindowsUserName;
                    l.JePrihlaseni = prihlaseni;
                    l.VerzeAplikace = SupervisorCore.ApplicationVersion.ToString();
                    l.Save();
                }
            });
        }

        /// <summary>
        /// Synchronous counterpart with JePrihlaseni fixed to false; the entry is saved before the
        /// method returns, unlike with ZalogujStav.
        /// </summary>
        public static void ZalogujStavOdhlaseni()
        {
            using (var session = SupervisorCore.GetSession())
            {
                var l = new LogPrihlaseni(session);

                // Same field collection as in ZalogujStavAsync, so any change to the logged data
                // has to be made in both places.
                l.Uzivatel = Alvilia.Aplikace.Uzivatel.DejPrihlasenehoUzivatele(session);
                l.Datum = DateTime.Now;
                l.MAcAdresa = SupervisorCore.UserMacAdress;
                l.IPAdresa = SupervisorCore.UserIpAdress;
                l.WinUserName = SupervisorCore.WindowsUserName;
                l.JePrihlaseni = false;
                l.VerzeAplikace = SupervisorCore.ApplicationVersion.ToString();
                l.Save();
            }
        }
    }
}
