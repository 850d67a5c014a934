/*
 * Keeps the signed-in user's working context on one XPO session and resolves its entities lazily:
 * licence owner firm, stock and payroll closings, licence, accounting year, role, user, assembly
 * and per-type access rules. Most getters look up an Oid through NastaveniInstalaceCache.Dej and
 * then load the object by key. The result is held in a private field until a setter, a reset
 * method or ClearCache sets it back to null. Setting the role or user Oid clears the objects
 * derived from it. Static GodFunction methods find this machine's WorkStation terminal and run
 * sale, reversal, repeat and close-totals requests on a GpeTerminal, reporting results and errors
 * through SupervisorCore dialogs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// One instance holds one session and the objects loaded through it. Every cached entity
	/// belongs to prostorNastaveni and must not be mixed with objects from another session.
	/// </summary>
	public class ProstrediUzivatele
    {
        /// <summary>
        /// True only when the constructor created the session itself. ZlikvidujVlastniSession
        /// disposes only such a session.
        /// </summary>
        private readonly bool _vlastniSession;
        /// <summary>
        /// Session used by every query and GetObjectByKey in this class. It is set once, in the
        /// constructor.
        /// </summary>
        private Session prostorNastaveni;

        /// <summary>
        /// Passing null makes the main constructor open a session of its own.
        /// </summary>
        public ProstrediUzivatele() : this(null)
        {
        }

        public NastaveniAplikace Nastaveni { get; internal set; } = new NastaveniAplikace();

		/// <summary>
		/// Public field, so writing to it directly bypasses the lazy lookup in FirmaMajiteleLicence
		/// and the reset done by the IcoMajiteleLicence setter.
		/// </summary>
		public Firma _FirmaMajiteleLicence;
        private UzaverkaZasob _AktualniUzaverka;
        private UzaverkaMezd _UzaverkaMezd;
        private string _icoMajiteleLicence;
        private LicenceUzivatele _Licence;
        private UcetniRok _AktualniRok;
        private Sestaveni _PrihlaseneSestaveni;
        private string _NazevSestaveni;
        private Uzivatel _PrihlasenehyUzivatel;
        private Role _PrihlasenaRole;

        /// <summary>
        /// Access rules for each type, keyed by the Oid passed to DejAclTypu. It is emptied by
        /// ClearCache and whenever OidPrihlaseneRole changes, because its content depends on the
        /// role.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<int, AclTypu> _aclTypu =
            new System.Collections.Concurrent.ConcurrentDictionary<int, AclTypu>();
	
		/// <summary>
		/// Access data for one type, built once by DejAclTypu.
		/// </summary>
		internal sealed class AclTypu
		{
			/// <summary>
			/// Rights and criteria grouped by data member name. A null member name is stored under
			/// the empty string, which also holds the whole-object rows.
			/// </summary>
			public System.Linq.ILookup<string, (RightEnum Prava, string Criteria)> Lookup;

			/// <summary>
			/// Row filter for the whole object. It stays null when the role has no row without a
			/// data member for this type.
			/// </summary>
			public string FiltrDat;
		}

		/// <summary>
		/// A supplied session is borrowed and never disposed here. Without one, a new session is
		/// opened over the existing schema (AutoCreateOption.SchemaAlreadyExists, so nothing is
		/// created in the database) and this instance owns it.
		/// </summary>
		public ProstrediUzivatele(Session session)
        {
            if (session != null)
            {
                prostorNastaveni = session;
                _vlastniSession = false;
                return;
            }

            if (prostorNastaveni == null)
            {
                // The XPDictionary is passed to GetTSSession, so the new session works from that
                // metadata.
                XPDictionary xpd = SupervisorCore.GetXPDictionary(false);
                var sd = SupervisorCore.GetTSSession(null, AutoCreateOption.SchemaAlreadyExists, xpd);

                prostorNastaveni = sd;
                _vlastniSession = true;
            }
        }

        /// <summary>
        /// Disposes the session only if this instance opened it, so a session passed in by the
        /// caller stays usable.
        /// </summary>
        internal void ZlikvidujVlastniSession()
        {
            if (_vlastniSession)
            {
                prostorNastaveni?.Dispose();
            }
        }
        
        public Session ProstorNastaveni => prostorNastaveni;

        /// <summary>
        /// Loads the firm whose Ico equals IcoMajiteleLicence. A blank Ico, or a cached Oid of 0
        /// (no matching firm), leaves the result null, and the next read tries again.
        /// </summary>
        public Firma FirmaMajiteleLicence
        {
            get
            {
                if (_FirmaMajiteleLicence != null)
                {
                    return _FirmaMajiteleLicence;
                }
                if (!string.IsNullOrWhiteSpace(IcoMajiteleLicence))
                {
                    // The cache key is derived from the Ico, so each licence Ico gets its own
                    // entry. The query runs as the factory and yields the firm's Oid, or 0 when no
                    // firm matches.
                    int oidFirmy = NastaveniInstalaceCache.Dej(
                        NastaveniInstalaceCache.KlicFirmaMajitele(IcoMajiteleLicence),
                        () => prostorNastaveni.Query<Firma>().Where(f => f.Ico == IcoMajiteleLicence).Select(f => f.Oid).FirstOrDefault());
                    // Oid 0 is what FirstOrDefault returns for an empty int sequence, so 0 means
                    // no firm was found.
                    if (oidFirmy > 0)
                    {
                        _FirmaMajiteleLicence = prostorNastaveni.GetObjectByKey<Firma>(oidFirmy);
                    }
                }
                return _FirmaMajiteleLicence;
            }
        }

        /// <summary>
        /// Returns the first stock closing whose state is Probíhá or Nezahájeno. If there is none,
        /// it returns null and queries again on the next read. Stock closing data is cleared by
        /// AktualniUzaverkaZasobReset and ClearCache.
        /// </summary>
        public UzaverkaZasob AktualniUzaverkaZasob
        {
            get
            {
                if (_AktualniUzaverka != null)
                {
                    return _AktualniUzaverka;
                }

                // All sessions share the fixed key "UzaverkaZasob", unlike the firm key, which
                // includes the Ico.
                int oidUzaverky = NastaveniInstalaceCache.Dej(
                    "UzaverkaZasob",
                    () => prostorNastaveni.Query<UzaverkaZasob>().Where(x => x.Stav == StavUzaverkyZasobEnum.Probíhá || x.Stav == StavUzaverkyZasobEnum.Nezahájeno).Select(x => x.Oid).FirstOrDefault());

                if (oidUzaverky > 0)
                {
                    _AktualniUzaverka = prostorNastaveni.GetObjectByKey<UzaverkaZasob>(oidUzaverky);
                }

                return _AktualniUzaverka;
            }
        }

        /// <summary>
        /// Payroll closing is cleared only by AktualniUzaverkaMezdReset; ClearCache leaves it
        /// alone.
        /// </summary>
        public UzaverkaMezd AktualniUzaverkaMezd
        {
            get
            {
                if (_UzaverkaMezd != null)
                {
                    return _UzaverkaMezd;
                }
                // No filter or ordering is applied, so the closing returned is whichever row the
                // query yields first.
                int oidUzaverky = NastaveniInstalaceCache.Dej(
                    "UzaverkaMezd",
                    () => prostorNastaveni.Query<UzaverkaMezd>().Select(x => x.Oid).FirstOrDefault());
                if (oidUzaverky > 0)
                {
                    _UzaverkaMezd = prostorNastaveni.GetObjectByKey<UzaverkaMezd>(oidUzaverky);
                }
                return _UzaverkaMezd;
            }
        }

        /// <summary>
        /// Changing the Ico discards the cached firm, so the next FirmaMajiteleLicence read looks
        /// it up again for the new Ico.
        /// </summary>
        public string IcoMajiteleLicence
        {
            get { return _icoMajiteleLicence; }
            set
            {
                // The ordinal comparison treats "123" and "123 " as different, so such a change
                // still resets the firm.
                if (string.Equals(_icoMajiteleLicence, value, StringComparison.Ordinal))
                {
                    return;
                }
                _icoMajiteleLicence = value;
                _FirmaMajiteleLicence = null; // přenačte se při dalším přístupu
            }
        }

        /// <summary>
        /// Zahodí cachované entity (uzávěrka, firma, rok, cache typů). Volat po commitu, kde se mohla
        /// měnit data týkající se konkrétní práce.
        /// </summary>
        public void ClearCache()
        {
            // Licence, payroll closing, assembly and the role and user objects are kept. They have
            // their own setters or reset methods.
            _AktualniUzaverka = null;
            _FirmaMajiteleLicence = null;
            _AktualniRok = null;
            _aclTypu.Clear();
        }

        /// <summary>
        /// Picks the licence with the lowest Oid. For example, with Oids 7 and 3 it loads 3.
        /// </summary>
        public LicenceUzivatele Licence
        {
            get
            {
                if (_Licence != null)
                {
                    return _Licence;
                }
                int oidLicence = NastaveniInstalaceCache.Dej(
                    "Licence",
                    () => prostorNastaveni.Query<LicenceUzivatele>().OrderBy(x => x.Oid).Select(x => x.Oid).FirstOrDefault());
                if (oidLicence > 0)
                {
                    _Licence = prostorNastaveni.GetObjectByKey<LicenceUzivatele>(oidLicence);
                }
                return _Licence;
            }
            // Setting a licence replaces the cached one without touching NastaveniInstalaceCache,
            // so a later null assignment brings back the lookup.
            set { _Licence = value; }
        }

        /// <summary>
        /// Chooses the year whose DatumOd–DatumDo range contains today, including both ends. If no
        /// year does, it chooses the year with the latest DatumOd.
        /// </summary>
        public UcetniRok AktualniRok
        {
            get
            {
                if (_AktualniRok != null)
                {
                    return _AktualniRok;
                }

                // DateTime.Today is read inside the factory, so "today" is the date when the Oid
                // is first computed, not when the property is read.
                int oidRoku = NastaveniInstalaceCache.Dej("UcetniRok", () =>
                {
                    var dnes = DateTime.Today;
                    // Přednostně rok, který aktuálně pokrývá dnešní datum...
                    int oid = prostorNastaveni.Query<UcetniRok>()
                        .Where(r => r.DatumOd <= dnes && dnes <= r.DatumDo)
                        .Select(r => r.Oid).FirstOrDefault();
                    // If years A and B exist and neither covers today, oid stays 0 here, and the
                    // year with the later DatumOd of the two is taken below.
                    if (oid > 0)
                    {
                        return oid;
                    }
                    // ...jinak nejnovější rok.
                    return prostorNastaveni.Query<UcetniRok>()
                        .OrderByDescending(r => r.DatumOd).Select(r => r.Oid).FirstOrDefault();
                });

                if (oidRoku > 0)
                {
                    _AktualniRok = prostorNastaveni.GetObjectByKey<UcetniRok>(oidRoku);
                }

                return _AktualniRok;
            }
            // Assigning null makes the next read resolve the year again.
            set { _AktualniRok = value; }
        }

        /// <summary>
        /// Asynchronně načte aktuálně platný účetní rok přímo z DB,
        /// jinak nejnovější rok.
        /// </summary>
        public async Task NactiAktualniRokAsync()
        {
            // An already known year, whether loaded by the getter or set by the setter, is kept
            // and no query runs.
            if (_AktualniRok != null)
            {
                return;
            }

            // Applies the same two-step choice as the AktualniRok getter, but loads the objects
            // directly and does not go through NastaveniInstalaceCache.
            var dnes = DateTime.Today;
            _AktualniRok = await prostorNastaveni.Query<UcetniRok>()
                .Where(r => r.DatumOd <= dnes && dnes <= r.DatumDo)
                .FirstOrDefaultAsync();

            // If no year exists at all, _AktualniRok stays null and the getter will query again
            // later.
            if (_AktualniRok == null)
            {
                _AktualniRok = await prostorNastaveni.Query<UcetniRok>()
                    .OrderByDescending(r => r.DatumOd)
                    .FirstOrDefaultAsync();
            }
        }

        /// <summary>
        /// Musí se zavolat po commitu uzávěrky
        /// </summary>
        public void AktualniUzaverkaZasobReset()
        {
            _AktualniUzaverka = null;
        }

        /// <summary>
        /// Clears only the payroll closing, which ClearCache does not touch.
        /// </summary>
        public void AktualniUzaverkaMezdReset()
        {
            _UzaverkaMezd = null;
        }

        /// <summary>
        /// Null when no role is signed in, that is, when OidPrihlaseneRole is not positive.
        /// </summary>
        public XPCollection<UzivatelskePravoKDatum> PravaPrihlaseneRoleKDatum => PrihlasenaRole?.PravaKDatum;

        public XPCollection<UzivatelskePravoKUloze> PravaPrihlaseneRoleKUloham => PrihlasenaRole?.PravaKUloham;

        /// <summary>
        /// Builds the access rules of the signed-in role for one type on first use, then returns
        /// the stored copy. Returns null, and stores nothing, when AclRoleCache.Dej gives no
        /// records.
        /// </summary>
        internal AclTypu DejAclTypu(int oidDataInfa)
        {
            // The fast path on the dictionary avoids rebuilding the lookup on every call.
            if (_aclTypu.TryGetValue(oidDataInfa, out var existujici))
            {
                return existujici;
            }

            // The records cover the whole role, so they are filtered to the requested type below.
            var zaznamy = AclRoleCache.Dej(OidPrihlaseneRole, prostorNastaveni);
            if (zaznamy == null)
            {
                return null;
            }

            // Only rows for this type with OidRady 0 are kept. Ordering puts rows with criteria
            // before rows with blank criteria, and the lookup keeps that order inside each member.
            // Example: for member "Cena", rows with Criteria "" and "X > 0" come out as "X > 0"
            // first, then "".
            var typ = new AclTypu
            {
				Lookup = zaznamy
					.Where(x => x.OidDataInfa == oidDataInfa && x.OidRady == 0)
					.OrderBy(x => string.IsNullOrWhiteSpace(x.Criteria) ? 1 : 0)
					.ToLookup(x => x.ClenDat ?? "", x => (x.Prava, x.Criteria)),
            };

            // Řádek bez člena dat = filtr na celý objekt.
            var celoObjektovy = zaznamy.FirstOrDefault(x => x.OidDataInfa == oidDataInfa && x.OidRady == 0 && string.IsNullOrWhiteSpace(x.ClenDat));
            // The whole-object row is the first matching row in the record order, not in the
            // criteria ordering used for the lookup. With rights 0 the filter is set to the
            // constant "0 = 1"; otherwise it is set to that row's Criteria, which may be blank.
            if (celoObjektovy != null)
            {
				// Prava=0: "0 = 1" je falešná pro všechny řádky.
				typ.FiltrDat = celoObjektovy.Prava == 0 ? "0 = 1" : celoObjektovy.Criteria;
			}

            // If another thread stored an entry for the same Oid first, GetOrAdd returns that one
            // and this freshly built object is dropped.
            return _aclTypu.GetOrAdd(oidDataInfa, typ);
        }

		/// <summary>
		/// Resolves the assembly in this order: the role's own assembly, one named NazevSestaveni,
		/// one named "ERP", and finally a newly created and saved "ERP". From the second read on,
		/// the stored value is returned until the role or NazevSestaveni changes.
		/// </summary>
		public Sestaveni PrihlaseneSestaveni
		{
			get
			{
				if(_PrihlaseneSestaveni == null)
				{
					_PrihlaseneSestaveni = PrihlasenaRole?.Sestaveni;
					if(_PrihlaseneSestaveni == null)
					{
						// NazevSestaveni is read here, so its own lazy lookup may run first.
						_PrihlaseneSestaveni = ProstorNastaveni.Query<Sestaveni>().FirstOrDefault(x => x.Nazev == NazevSestaveni);
					}
					if(_PrihlaseneSestaveni == null)
					{
						_PrihlaseneSestaveni = ProstorNastaveni.Query<Sestaveni>().FirstOrDefault(x => x.Nazev == "ERP");
						if(_PrihlaseneSestaveni == null)
						{
							// Runs only when no assembly matches any of the above. It writes a new
							// "ERP" record through ProstorNastaveni, so reading this property can
							// change the database.
							_PrihlaseneSestaveni = new Sestaveni(ProstorNastaveni)
							{
								Nazev = "ERP",
							};
							_PrihlaseneSestaveni.Save();
						}
					}
				}
				return _PrihlaseneSestaveni;
			}
		}

		/// <summary>
		/// When not set, takes the name of the first assembly the query returns. A null result is
		/// not stored as a value, so the lookup runs again on the next read.
		/// </summary>
		public string NazevSestaveni
        {
            get
            {
                if (_NazevSestaveni == null)
                {
                    _NazevSestaveni = NastaveniInstalaceCache.Dej(
                        "NazevSestaveni",
                        () => ProstorNastaveni.Query<Sestaveni>().Select(x => x.Nazev).FirstOrDefault());
                }
                return _NazevSestaveni;
            }
            set
            {
				// Any real change drops the resolved assembly, so PrihlaseneSestaveni is worked
				// out again under the new name.
				if (_NazevSestaveni == value) return;

				_PrihlaseneSestaveni = null;
                _NazevSestaveni = value;
            }
        }

        /// <summary>
        /// Loaded by key only when the Oid is positive. With the default of -1 the result is null.
        /// </summary>
        public Uzivatel PrihlasenehyUzivatel
        {
            get
            {
                if (_PrihlasenehyUzivatel == null && OidPrihlasenehoUzivatele > 0)
                {
                    _PrihlasenehyUzivatel = ProstorNastaveni.GetObjectByKey<Uzivatel>(OidPrihlasenehoUzivatele);
                }
                return _PrihlasenehyUzivatel;
            }
        }

        public int OidPrihlasenehoUzivatele
        {
            get { return _OidPrihlasenehoUzivatele; }
            set
            {
                // A new Oid drops the loaded user; an unchanged one keeps it.
                if (_OidPrihlasenehoUzivatele == value) return;

                _OidPrihlasenehoUzivatele = value;
                _PrihlasenehyUzivatel = null;
            }
        }
        /// <summary>
        /// Loads the role by key and also loads its data and task right collections, so the two
        /// PravaPrihlaseneRole… properties return already filled collections.
        /// </summary>
        public Role PrihlasenaRole
        {
            get
            {
                if (_PrihlasenaRole == null && OidPrihlaseneRole > 0)
                {
                    _PrihlasenaRole = ProstorNastaveni.GetObjectByKey<Role>(OidPrihlaseneRole);
                    _PrihlasenaRole.PravaKDatum.Load();
                    _PrihlasenaRole.PravaKUloham.Load();
                }
                return _PrihlasenaRole;
            }
        }

        /// <summary>
        /// -1 marks that no user or role is signed in. The getters load an object only for Oids
        /// greater than 0.
        /// </summary>
        private int _OidPrihlasenehoUzivatele = -1;
        private int _OidPrihlaseneRole = -1;

        public int OidPrihlaseneRole
        {
            get { return _OidPrihlaseneRole; }
            set
            {
                if (_OidPrihlaseneRole == value) return;

                _OidPrihlaseneRole = value;
                // The role, its assembly and the per-type access rules all depend on the role, so
                // all three are rebuilt on the next use.
                _PrihlasenaRole = null;
				_PrihlaseneSestaveni = null;
				_aclTypu.Clear();
            }
        }

        /// <summary>
        /// Platba kartou.
        /// </summary>
        [GodFunction]
        public static async Task TC01()
        {
            // Each terminal method opens a DatovyProstor and takes the Terminal of the WorkStation
            // whose MachineName equals Environment.MachineName. It connects a GpeTerminal to that
            // terminal's IPAddress and port. The success dialog runs only if the request completes
            // without an exception.
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
                try
                {
                    // The same identifier string is built in every terminal method and passed with
                    // each request.
                    string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

					// The using block closes the terminal connection before the result dialog is
					// shown.
					using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
					{
						await terminal.SendSaleRequest(600, 0, "", ecrIdentifier);
					}
					
					// Not reached when the sale throws; control goes to one of the catch blocks
					// instead.
					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));
				}
                catch (Alvilia.Komunikace.GpeException ex)
                {
                    // A GpeException shows its message together with the question whether to skip
                    // the terminal payment. It is not logged.
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
					// Any other exception is logged with Normal severity before the same question
					// is shown.
					SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

					if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Platba kartou.
        /// </summary>
        [GodFunction]
        public static async Task TC01v()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
                try
                {
                    string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

                    using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
                    {
						// The response is kept because its AuthorizationCode identifies the sale
						// for a possible reversal.
						var response = await terminal.SendSaleRequest(600, 0, "", ecrIdentifier);
						// The signature question appears only when the terminal's response sets
						// VerifySignature.
						if (response.VerifySignature)
                        {
                            if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Souhlasí podpisy na kartě a na účtence?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                            {
                                // Answering No reverses the sale over the still open connection,
                                // using the same amount and identifier. It then returns before the
                                // success dialog, which therefore never follows a reversal.
                                await terminal.SendReversalRequest(600, ecrIdentifier, response.AuthorizationCode);
                                return;
                            }
                        }
                    }
                   
                    SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));
                }
                catch (Alvilia.Komunikace.GpeException ex)
                {
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Platba kartou.
        /// </summary>
        [GodFunction]
        public static async Task TC03()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
                try
                {
                    string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

                    using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
                    {
						// Follows the same sale, signature check and reversal sequence as TC01v.
						var response = await terminal.SendSaleRequest(600, 0, "", ecrIdentifier);
						if (response.VerifySignature)
						{
							if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Souhlasí podpisy na kartě a na účtence?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
							{
								await terminal.SendReversalRequest(600, ecrIdentifier, response.AuthorizationCode);
								return;
							}
						}
					}

					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));
				}
                catch (Alvilia.Komunikace.GpeException ex)
                {
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Platba kartou.
        /// </summary>
        [GodFunction]
        public static async Task TC03b()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
                try
                {
                    string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

                    using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
                    {
						// Follows the same sale, signature check and reversal sequence as TC01v
						// and TC03.
						var response = await terminal.SendSaleRequest(600, 0, "", ecrIdentifier);
						if (response.VerifySignature)
						{
							if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Souhlasí podpisy na kartě a na účtence?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
							{
								await terminal.SendReversalRequest(600, ecrIdentifier, response.AuthorizationCode);
								return;
							}
						}
					}

					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));
				}
                catch (Alvilia.Komunikace.GpeException ex)
                {
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Zopakovat poslednu operaci
        /// </summary>
        [GodFunction]
        public static async Task TC06()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
                try
                {
					string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

					using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
                    {
                        // The terminal's reply to the repeat request is cast with "as", so a reply
                        // of another type gives null instead of throwing. The success dialog below
                        // is shown either way.
                        var response = await terminal.RepeatLastMessage(ecrIdentifier) as Alvilia.Komunikace.GpeSaleResponse;
                    }

					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));
				}
				catch (Alvilia.Komunikace.GpeException ex)
                {
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
            }
        }

		/// <summary>
		/// Refund
		/// </summary>
		[GodFunction]
		public static async Task TC10()
		{
			using (DatovyProstor dp = new DatovyProstor())
			{
				var prac = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName);
				var paymentTerminal = prac?.Terminal;
				try
				{
					string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

					using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
					{
						// Unlike the signature variants, the operator is always asked whether to
						// reverse, whatever the response contains.
						var response = await terminal.SendSaleRequest(100, 0, "", ecrIdentifier);

						if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Chcete transakci vrátit?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
						{
							// The reversal goes over a second GpeTerminal connection, opened while
							// the first one is still inside its using block.
							using (Alvilia.Komunikace.GpeTerminal terminalVraceni = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
							{
								await terminalVraceni.SendReversalRequest(100, ecrIdentifier, response.AuthorizationCode);
								return;
							}
						}
					}

					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));
				}
				catch (Alvilia.Komunikace.GpeException ex)
				{
					if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
					{
						return;
					}
				}
				catch (Exception ex)
				{
					SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

					if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// CLOSE TOTALS
		/// </summary>
		[GodFunction]
        public static async Task TC12()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
				try
				{
					string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

					using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
					{
						// Sends only the close-totals request with the identifier; no amount or
						// authorization code is involved.
						await terminal.SendCloseTotalsRequest(ecrIdentifier);
					}

					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Odeslání CLOSE BATCH proběhlo úspěšně."));
				}
				catch (Alvilia.Komunikace.GpeException ex)
				{
					if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
					{
						return;
					}
				}
				catch (Exception ex)
				{
					SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

					if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
					{
						return;
					}
				}
			}
		}
     


        /// <summary>
        /// Runs two sale rounds on thread pool threads, 5000 ms (five seconds) apart. In each round
        /// the operator may reverse the sale. The dialogs in both rounds are shown from inside
        /// Task.Run.
        /// </summary>
        [GodFunction]
        public static async Task TC13()
        {
            WorkStation prac;

            using (DatovyProstor dp = new DatovyProstor())
            {
                 prac = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName);
                 var paymentTerminal = prac?.Terminal;
                try
                {
                    // An exception in the first round comes back through this await to the outer
                    // catch blocks, and the second round and the delay are then skipped.
                    await Task.Run(async () =>
                    {
                        using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
                        {
							string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";
							var response = await terminal.SendSaleRequest(100, 0, "", ecrIdentifier);

                            if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Chcete transakci vrátit?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                            {
                                await terminal.SendReversalRequest(100, ecrIdentifier, response.AuthorizationCode);
                                // This return leaves only the lambda, so after a reversal in the
                                // first round the delay and the second round still run.
                                return;
                            }
                        }
                    });

                    // The second round starts only after this pause ends.
                    await Task.Delay(5000);

                    // The second round has its own catch blocks, so its errors are reported and
                    // logged inside the lambda and never reach the outer handlers.
                    await Task.Run(async () =>
                    {

                        // After an error in this round is reported, the lambda ends and the final
                        // dialog below is still shown.
                        try
                        {
                            using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
                            {
								string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";
                                var response = await terminal.SendSaleRequest(100, 0, "", ecrIdentifier);

                                if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Chcete transakci vrátit?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                                {
                                    await terminal.SendReversalRequest(100, ecrIdentifier, response.AuthorizationCode);
                                    return;
                                }
                            }
                        }
                        catch (Alvilia.Komunikace.GpeException ex)
                        {
                            if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                            if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                            {
                                return;
                            }
                        }
                    });

                    // Reached after both rounds, unless the first round threw.
                    SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Odeslání CLOSE BATCH proběhlo úspěšně."));
                }
                catch (Alvilia.Komunikace.GpeException ex)
                {
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                
            }
        }

		/// <summary>
		/// Platba kartou.
		/// </summary>
		[GodFunction]
		public static async Task TC20()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {

                var paymentTerminal = dp.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName)?.Terminal;
                try
                {
					string ecrIdentifier = $"\u001d241ZUK1H\u001dTORRAVIO\u001d{SupervisorCore.ApplicationVersion}\u001d13.14";

					using (Alvilia.Komunikace.GpeTerminal terminal = new Alvilia.Komunikace.GpeTerminal(paymentTerminal.IPAddress, paymentTerminal.Port.ToString()))
					{
						// Same sale-then-ask sequence as TC10.
						var response = await terminal.SendSaleRequest(100, 0, "", ecrIdentifier);

						if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Chcete transakci vrátit?"), "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
						{
							// Unlike TC10, the reversal reuses the sale's connection instead of
							// opening a second one.
							await terminal.SendReversalRequest(100, ecrIdentifier, response.AuthorizationCode);
							return;
						}
					}

					SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Platba proběhla úspěšně."));

				}
                catch (Alvilia.Komunikace.GpeException ex)
                {
                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Normal);

                    if (SupervisorCore.ShowDialogMessage($"{ex.Message}{SupervisorCore.Translate(" Chcete přeskočit platbu na terminálu?")}", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No)
                    {
                        return;
                    }
                }
            }
        }


        [GodFunction]
        public static async Task TC25()
        {
            
        }
    }
}
