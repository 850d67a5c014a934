/*
 * Persists an application user as an XPO object: login name, password fields, PIN, role, reminder
 * contacts, data-box credentials, an electronic signature serial number and a delayed link to a
 * Subjekt. Static members read the signed-in user from SupervisorKlasikCore.ProstrediUzivatele,
 * either as that environment's own instance or reloaded into a given Session by its Oid. Several
 * read-only members are persistent aliases over other classes (the matching Zamestnanec, counts of
 * unread tasks), so the same expressions also work inside queries. Reminder e-mails are gathered
 * once from the Subjekt's contacts and cached on the instance, and saving refreshes the AX GUID
 * unless a GUID rebuild is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using DevExpress.Xpo;

using Torravio.Framework;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevExpress.Data.Filtering;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Key members:   Name
    /// </summary>
    [DataInfo("Uživatel")]
    [Ciselnik()]
    [Sensitive()]
    public class Uzivatel : DatovyObjekt, IAXUser
    {

        /// <summary>
        /// Backing fields for the properties that use the ref overload of
        /// GetMemberValue/SetMemberValue; AktivniCRM, GithubName and PovolitMobilniAplikaci have no
        /// field here and go through the name-only overload instead.
        /// </summary>
        private Role _Role;
        private string _Password;
        private string _Heslo;
        private string _PIN;
        private string _Name;
        private string _EmailUpominek;
        private string _TelefonniCisloUpominek;
        private string _JmenoDatoveSchranky;
        private string _HesloDatoveSchranky;
        private string _ElektronickyPodpisSN;
        private Boolean _Aktivni;

        /// <summary>
        /// Hashes the UTF-8 bytes of rawData with SHA-256 and returns the 32-byte digest as 64
        /// lowercase hex characters; a null rawData makes Encoding.GetBytes throw
        /// ArgumentNullException.
        /// </summary>
        public static string ComputeSha256Hash(string rawData)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Convert byte array to a string
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Format "x2" writes each byte as exactly two lowercase hex digits, so byte
                    // 0x0A becomes "0a" and the output length stays fixed at twice the byte count.
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }

        public Uzivatel(Session session) : base(session) { }

        /// <summary>
        /// In memory the flag compares this Oid with the signed-in user's Oid; the alias states the
        /// same test in criteria form so filters and sorts can use it. With no user environment the
        /// compared Oid is 0.
        /// </summary>
        [AXBindable("Je přihlášený uživatel")]
        [PersistentAlias("Oid = PrihlasenyUzivatelOid()")]
        public bool JePrihlasenyUzivatel
        {
            get
            {
                return Oid == OidPrihlasenehoUzivatele;
            }
        }

        /// <summary>
        /// Null when no user environment is set, through the null-conditional access.
        /// </summary>
        public static Uzivatel PrihlasenehyUzivatel => SupervisorKlasikCore.ProstrediUzivatele?.PrihlasenehyUzivatel;

        [AXBindable("Seriové číslo el. podpisu")]
        public string ElektronickyPodpisSN
        {
            get
            {
                return GetMemberValue(nameof(ElektronickyPodpisSN), ref _ElektronickyPodpisSN);
            }
            set
            {
                SetMemberValue(nameof(ElektronickyPodpisSN), value, ref _ElektronickyPodpisSN);
            }
        }

        /// <summary>
        /// Je-li přihlášen nějaký uživatel, vrátí jej
        /// </summary>
        /// <returns></returns>
        public static Uzivatel DejPrihlasenehoUzivatele(Session session = null)
        {
            // Only a negative Oid returns null here; OidPrihlasenehoUzivatele gives 0, not a
            // negative number, when no environment exists.
            if (OidPrihlasenehoUzivatele >= 0)
            {
                // Without a session the environment's own instance is returned; with one, the user
                // is reloaded by Oid so the returned object belongs to the caller's session.
                if (session == null)
                {
                    return SupervisorKlasikCore.ProstrediUzivatele?.PrihlasenehyUzivatel;
                }
                else
                {
                    return session.GetObjectByKey<Uzivatel>(OidPrihlasenehoUzivatele);
                }
            }
            return null;
        }
        /// <summary>
        /// Evaluates to 0 when ProstrediUzivatele is null.
        /// </summary>
        public static int OidPrihlasenehoUzivatele => SupervisorKlasikCore.ProstrediUzivatele?.OidPrihlasenehoUzivatele ?? 0;


        /// <summary>
        /// Finds the Zamestnanec whose Osoba is this user's Subjekt; ^ refers to this Uzivatel
        /// inside the subquery, and the getter evaluates that same alias.
        /// </summary>
        [PersistentAlias("[<Zamestnanec>][Osoba.Oid = ^.Subjekt.Oid].Single()")]
        public Zamestnanec Zamestnanec
        {
            get
            {
                return AXEvaluateAlias<Zamestnanec>("Zamestnanec");
            }
        }

        [AXBindable("Aktivni")]
        public Boolean Aktivni
        {
            get
            {
                return GetMemberValue(nameof(Aktivni), ref _Aktivni);
            }
            set
            {
                SetMemberValue(nameof(Aktivni), value, ref _Aktivni);
            }
        }

        /// <summary>
        /// Nullable, so unlike Aktivni it can hold an unset state besides true and false.
        /// </summary>
        [AXBindable("Aktivni CRM")]
        public bool? AktivniCRM
        {
            get
            {
                return GetMemberValue<bool?>(nameof(AktivniCRM));
            }
            set
            {
                SetMemberValue(value, nameof(AktivniCRM));
            }
        }

        [AXBindable("Uživatelské jméno")]
        public string Name
        {
            get
            {
                return GetMemberValue(nameof(Name), ref _Name);
            }
            set
            {
                SetMemberValue(nameof(Name), value, ref _Name);
            }
        }

        [AXBindable("Githubname")]
        public string GithubName
        {
            get
            {
                return GetMemberValue<string>(nameof(GithubName));
            }
            set
            {
                SetMemberValue(value, nameof(GithubName));
            }
        }


        [AXBindable("Password")]
        public string Password
        {
            get
            {
                return GetMemberValue(nameof(Password), ref _Password);
            }
            set
            {
                SetMemberValue(nameof(Password), value, ref _Password);
            }
        }

        [AXBindable("Heslo")]
        public string Heslo
        {
            get
            {
                return GetMemberValue(nameof(Heslo), ref _Heslo);
            }
            set
            {
                SetMemberValue(nameof(Heslo), value, ref _Heslo);
            }
        }

        [AXBindable("Pin")]
        public string PIN
        {
            get
            {
                return GetMemberValue(nameof(PIN), ref _PIN);
            }
            set
            {
                SetMemberValue(nameof(PIN), value, ref _PIN);
            }
        }


        [NonPersistent()]
        [AXBindable("QR")]
        public string QRKod
        {
            // Not stored; computed by SupervisorKlasikCore on every read.
            get => SupervisorKlasikCore.DejQRKodPripojeniUzivatele(this);
        }


        /// <summary>
        /// One side of the "Uzivatel-Menu" association; XPO pairs it with the member carrying the
        /// same association name in Menu and loads the collection on first access.
        /// </summary>
        [DevExpress.Xpo.Association("Uzivatel-Menu")]
        [AXBindable("Menu")]
        public XPCollection<Menu> Menu
        {
            get
            {
                return GetCollection<Menu>(nameof(Menu));
            }
        }

        [NonPersistent()]
        public bool IsAdmin
        {
            get
            {
                // Without a role the user does not count as admin. This reads the Role of this
                // instance.
                return Role != null && Role.JeAdministrator;
            }
        }


        public override string DejKratkyPopis()
        {
            // Prefers the Subjekt's display text and falls back to the login name when no Subjekt
            // is linked.
            if (Subjekt != null)
            {
                return Subjekt.ThisString;
            }
            else
            {
                return Name;
            }
        }

        public override string DejKlicovaSlova()
        {
            // Keywords join both values, e.g. Name "abc" with Subjekt text "XYZ" gives "abc -
            // XYZ"; without a Subjekt only the name is searchable.
            if (Subjekt != null)
            {
                return Name + " - " + Subjekt.ThisString;
            }
            else
            {
                return Name;
            }
        }

        [AXBindable("Role")]
        /// <summary>
        /// Role
        /// </summary>
        public Role Role
        {
            get
            {
                return GetMemberValue(nameof(Role), ref _Role);
            }
            set
            {
                SetMemberValue(nameof(Role), value, ref _Role);
            }
        }

        [AXBindable("Telefonní čislo upomínek")]
        public string TelefonniCisloUpominek
        {
            get
            {
                return GetMemberValue(nameof(TelefonniCisloUpominek), ref _TelefonniCisloUpominek);
            }
            set
            {
                SetMemberValue(nameof(TelefonniCisloUpominek), value, ref _TelefonniCisloUpominek);
            }
        }

        [AXBindable("E-mail upomínek")]
        public string EmailUpominek
        {
            get
            {
                return GetMemberValue(nameof(EmailUpominek), ref _EmailUpominek);
            }
            set
            {
                SetMemberValue(nameof(EmailUpominek), value, ref _EmailUpominek);
            }
        }

        /// <summary>
        /// Cache filled on the first read of EmailyUzivatele and never reset on this instance, so
        /// contacts added later are not picked up by an instance that has already built it.
        /// </summary>
        private SortedSet<string> _EmailyUzivatele;
        public SortedSet<string> EmailyUzivatele
        {
            get
            {
                if(_EmailyUzivatele == null)
                {
                    _EmailyUzivatele = new();
                    // Both Subjekt and its VychoziVazba must be set, otherwise the set stays
                    // empty; only contacts of type ElektronickaAdresa contribute.
                    if (Subjekt != null && Subjekt.VychoziVazba != null)
                    {
                        var eladdrs = Subjekt.Kontakty.Where(x => x is ElektronickaAdresa).Cast<ElektronickaAdresa>();
                        foreach (var item in eladdrs)
                        {
                            // An address shared by several contacts ends up in the set once, in
                            // sorted order.
                            if (!_EmailyUzivatele.Contains(item.Email))
                            {
                                _EmailyUzivatele.Add(item.Email);
                            }
                        }
                    }
                }
                return _EmailyUzivatele;
            }
        }

        /// <summary>
        /// Delayed property: the referenced Subjekt is loaded only when first read, not together
        /// with the user row.
        /// </summary>
        [DelayedAttribute()]
        [AXBindable("Subjekt", Delayed = true)]
        public Subjekt Subjekt
        {
            get
            {
                return GetDelayedPropertyValue<Subjekt>(nameof(Subjekt));
            }
            set
            {
                SetDelayedPropertyValue<Subjekt>(nameof(Subjekt), value);
            }
        }

        [AXBindable("Jméno datové schránky")]
        public string JmenoDatoveSchranky
        {
            get
            {
                return GetMemberValue(nameof(JmenoDatoveSchranky), ref _JmenoDatoveSchranky);
            }
            set
            {
                SetMemberValue(nameof(JmenoDatoveSchranky), value, ref _JmenoDatoveSchranky);
            }
        }

        [AXBindable("Heslo datové schranky")]
        public string HesloDatoveSchranky
        {
            get
            {
                return GetMemberValue(nameof(HesloDatoveSchranky), ref _HesloDatoveSchranky);
            }
            set
            {
                SetMemberValue(nameof(HesloDatoveSchranky), value, ref _HesloDatoveSchranky);
            }
        }

        [AXBindable("Povolit mobilní aplikaci")]
        public bool PovolitMobilniAplikaci
        {
            get
            {
                return GetMemberValue<bool>(nameof(PovolitMobilniAplikaci));
            }
            set
            {
                SetMemberValue(value, nameof(PovolitMobilniAplikaci));
            }
        }


        /// <summary>
        /// Counts ResitelUkolu rows with this user as Resitel and no PrectenoDatum; Convert.ToInt32
        /// turns a null evaluation result into 0.
        /// </summary>
        [PersistentAlias("[<Alvilia.Aplikace.ResitelUkolu>][PrectenoDatum Is Null And Resitel.Oid = ^.Oid].Count()")]
        public int PocetNeprectenychUkoluJakoResitel
        {
            get
            {
                return Convert.ToInt32(EvaluateAlias(nameof(PocetNeprectenychUkoluJakoResitel)));
            }
        }

        /// <summary>
        /// Counts Ukol rows entered by this user whose Precteno flag is false.
        /// </summary>
        [PersistentAlias("[<Alvilia.Aplikace.Ukol>][Uzivatel.Oid = ^.Oid And Precteno = False].Count()")]
        public int PocetNeprectenychUkoluJakoZadavatel
        {
            get
            {
                return Convert.ToInt32(EvaluateAlias(nameof(PocetNeprectenychUkoluJakoZadavatel)));
            }
        }

        /// <summary>
        /// Base saving logic runs first; the AX GUID is then refreshed on every save except while
        /// SupervisorKlasikCore.IsRebuildingGuids is set, when it is left as is.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            if (!SupervisorKlasikCore.IsRebuildingGuids)
            {
                RefreshAXGUID();
            }
        }

    }
}
