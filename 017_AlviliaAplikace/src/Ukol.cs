/*
 * Ukol is a persisted entity derived from Aktivita that holds a number, state, order, solvers,
 * parent/child links, completion flags and product requests, and it can be filled from GitHub
 * issues. SyncGithub and SyncGithubFull download issues and look up each one's Ukol by number and
 * repository name. They pass the Ukol (or null) to NastvUkolPodleGithubu, which creates or
 * overwrites it, resolving GitHub logins to Uzivatel through dejuzivatelegithub. All of these
 * steps share one DatovyProstor session, which is saved after each issue. UkolMetaData supplies
 * the icon and one changed member label for the UI.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Octokit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Alvilia.Aplikace.Ukol;

namespace Alvilia.Aplikace
{
	[DataInfo("Úkol")]
	public class Ukol : Aktivita
	{
        /// <summary>
        /// XPO stores enums as their integer value by default, so these members map to 0 through 8
        /// in declaration order. Reordering them would change the meaning of stored rows. The
        /// GitHub sync only ever sets Nezahájen and Dokončen.
        /// </summary>
        public enum StavEnum
        {
            Nezahájen,
            Probíhá,
            Dokončen,
            Čeká,
            Odložen,
            Zrušen,
            Přečteno,
            Nepřečteno,
            Na_vědomí
        }
        public Ukol(Session session) : base(session)
        {
        }

        /// <summary>
        /// Union drops duplicates, so a Cislo or Zakazka already returned by the base list appears
        /// only once in the result.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return base.DejObjektyKlicovychSlov(detailni).Union(new object[] { Cislo, Zakazka}).ToList();
        }

        [AXBindable("Zakázka")]
        [Association("Plan-Ukoly")]
        public ZakazkaPlan ZakazkaPlan
        {
            get { return GetMemberValue<ZakazkaPlan>(); }
            set { SetMemberValue(value); }
        }

        public override string DejPrijemceEmailu()
        {
            return string.Join(";", Resitele.Select(x => x.Resitel?.EmailUpominek).Where(x => x?.Contains("@") == true).Distinct());
        }

        [AXBindable("Zakázka pruběh")]
        public Zakazka ZakazkaPrubeh
        {
            get { return GetMemberValue<Zakazka>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Předchozí úkol")]
        public Ukol PredchoziUkol
        {
            get { return GetMemberValue<Ukol>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Původní úkol")]
        public Ukol PuvodniUkol
        {
            get { return GetMemberValue<Ukol>(); }
            set { SetMemberValue(value); }
        }
        [AXBindable("Práce")]
        public PolozkaPrace VychoziPrace
        {
            get { return GetMemberValue<PolozkaPrace>(); }
            set { SetMemberValue(value); }
        }
        [AXBindable("Číslo")]
        public int? Cislo
        {
            get { return GetMemberValue<int?>(); }
            set { SetMemberValue(value); }
        }
        /// <summary>
        /// For example, Cislo 42 and Nazev "Oprava" give "42 - Oprava". Without a number only Nazev
        /// is returned.
        /// </summary>
        public override string DejKratkyPopis()
        {
            if (Cislo == null)
                return Nazev;

            return Cislo.ToString() + " - " + Nazev;
        }

        public override string DejDlouhyPopis()
        {
            // When Zakazka is null, the result is the short description followed by a trailing
            // space.
            return DejKratkyPopis() + " " + Zakazka?.Nazev;
        }

        public override void NastavPripominku(Pripominka pripominka)
        {
            base.NastavPripominku(pripominka);

            // This runs after the base setup, so the reminder's activity time is always DatumDo,
            // whatever the base assigned.
            pripominka.CasAktivity = DatumDo;
        }


        private StavEnum _Stav;
        [AXBindable("Stav")]
        public StavEnum Stav
        {
            get { return GetMemberValue("Stav", ref _Stav); }
            set { SetMemberValue("Stav", value, ref _Stav); }
        }

        int _Poradi;
        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue("Poradi", ref _Poradi); }
            set { SetMemberValue("Poradi", value, ref _Poradi); }
        }

        [AXBindable("Typ úkolu")]
        public TypUkolu TypUkolu
        {
            get { return GetMemberValue<TypUkolu>(); }
            set { SetMemberValue(value); }
        }



        /// <summary>
        /// Matches the issue user's Login against Uzivatel.GithubName in the given session. It
        /// throws when the user is null or no Uzivatel matches, so a single unknown login stops the
        /// calling sync loop.
        /// </summary>
        private static Uzivatel dejuzivatelegithub(Session s, User user)
        {
            if (user == null)
                throw new Exception("Uživatel (issue user) nenalezen");

            var u = s.Query<Uzivatel>().FirstOrDefault(x => x.GithubName == user.Login);

            if (u == null)
                throw new Exception($"Uživatel {user.Login} nenalezen");
            return u;
        }


        /// <summary>
        /// This is the incremental sync: it takes only issues updated after a fixed cut-off, using
        /// the download method's default state filter. Each issue is saved on its own, so issues
        /// processed before a thrown exception stay stored. Any exception ends the run and is only
        /// logged, at Debug severity.
        /// </summary>
        [GodFunction]
        public static async Task SyncGithub()
        {

            try
            {
                using (var prostor = new DatovyProstor<Ukol>())
                {
                    SupervisorCore.LogEvent(nameof(SyncGithub), "Začátek synchronizace Github v " + DateTime.Now.ToString(), LogSeverityEnum.Debug);
                    var issues = await Alvilia.Komunikace.Core.Github.DownloadIssuesFromGithubRepoUpdatedAfter(new DateTimeOffset(new DateTime(2024, 1, 1)));
                    foreach (var issue in issues)
                    {
                        // Issue 12 from "aplexerp_win" matches an Ukol with Cislo 12 and Umisteni
                        // "aplexerp_win" or null. Issue 12 from any other repository matches only
                        // Umisteni equal to that repository's name.
                        var ukol = prostor.Query<Ukol>().FirstOrDefault(x => x.Cislo == issue.Number && (x.Umisteni == issue.Repository.Name || (x.Umisteni == null && issue.Repository.Name == "aplexerp_win")));
                        NastvUkolPodleGithubu(ukol, issue, prostor);
                        // A failed save is shown to the user and the loop carries on with the next
                        // issue.
                        if (!prostor.Save(true))
                        {
                            prostor.Exception.ShowException();
                        }
                    }
                }
                SupervisorCore.LogEvent(nameof(SyncGithub), "Konec synchronizace Github v " + DateTime.Now.ToString(), LogSeverityEnum.Debug);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogEvent(nameof(SyncGithub), "Konec synchronizace Github v " + DateTime.Now.ToString() + "s chybou " + ex.Message, LogSeverityEnum.Debug);
            }
        }

        /// <summary>
        /// Works like SyncGithub but uses an earlier cut-off and ItemStateFilter.All, so closed
        /// issues are included too. Its log entries are written under the name SyncGithub.
        /// </summary>
        [GodFunction]
        public static async Task SyncGithubFull()
        {

            try
            {
                using (var prostor = new DatovyProstor<Ukol>())
                {
                    SupervisorCore.LogEvent(nameof(SyncGithub), "Začátek synchronizace Github v " + DateTime.Now.ToString(), LogSeverityEnum.Debug);
                    var issues = await Alvilia.Komunikace.Core.Github.DownloadIssuesFromGithubRepoUpdatedAfter(new DateTimeOffset(new DateTime(2020, 3, 1)), filter: Octokit.ItemStateFilter.All);
                    foreach (var issue in issues)
                    {
                        var ukol = prostor.Query<Ukol>().FirstOrDefault(x => x.Cislo == issue.Number && (x.Umisteni == issue.Repository.Name || (x.Umisteni == null && issue.Repository.Name == "aplexerp_win")));
                        NastvUkolPodleGithubu(ukol, issue, prostor);
                        if (!prostor.Save(true))
                        {
                            prostor.Exception.ShowException();
                        }
                    }
                }
                SupervisorCore.LogEvent(nameof(SyncGithub), "Konec synchronizace Github v " + DateTime.Now.ToString(), LogSeverityEnum.Debug);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogEvent(nameof(SyncGithub), "Konec synchronizace Github v " + DateTime.Now.ToString() + "s chybou " + ex.Message, LogSeverityEnum.Debug);
            }
        }




        /// <summary>
        /// Creates a new Ukol when none is given, otherwise overwrites title, repository, body,
        /// creation date and author on the existing one. Stav changes only for Open or Closed
        /// issues. Solvers are only added here, never removed, and the caller must save the session
        /// afterwards.
        /// </summary>
        public static void NastvUkolPodleGithubu(Ukol ukol, Issue issue, DatovyProstor prostor)
        {
            if (ukol == null)
            {
                ukol = new Ukol(prostor.Session);
                ukol.Cislo = issue.Number;
                ukol.Umisteni = issue.Repository.Name;
                ukol.Nazev = issue.Title;
                ukol.Telo = issue.Body;
                ukol.Datum = issue.CreatedAt.DateTime;
                ukol.Stav = Ukol.StavEnum.Nezahájen;
                ukol.Bezpecnost = Aktivita.PravaKAktiviteEnum.Volná;
                ukol.Uzivatel = dejuzivatelegithub(prostor.Session, issue.User);
                prostor.Session.Delete(ukol.Resitele);
                ukol.Resitele.Add(new ResitelUkolu(prostor.Session) { Resitel = ukol.Uzivatel });
                // Any state other than Open or Closed leaves Stav at Nezahájen, which was set just
                // above.
                switch (issue.State.Value)
                {
                    case ItemState.Open:
                        ukol.Stav = StavEnum.Nezahájen;
                        break;
                    case ItemState.Closed:
                        ukol.Stav = StavEnum.Dokončen;
                        break;
                }
                foreach (var a in issue.Assignees)
                {
                    var resitel = dejuzivatelegithub(prostor.Session, a);
                    // Solvers are compared by Oid, so an author who is also an assignee is listed
                    // once.
                    if (!ukol.Resitele.Any(x => x.Resitel?.Oid == resitel.Oid))
                    {
                        ukol.Resitele.Add(new ResitelUkolu(prostor.Session) { Resitel = resitel });
                    }
                }
            }
            else
            {
                ukol.Nazev = issue.Title;
                ukol.Umisteni = issue.Repository.Name;
                ukol.Telo = issue.Body;
                ukol.Datum = issue.CreatedAt.DateTime;
                ukol.Uzivatel = dejuzivatelegithub(prostor.Session, issue.User);

                switch (issue.State.Value)
                {
                    case ItemState.Open:
                        ukol.Stav = StavEnum.Nezahájen;
                        break;
                    case ItemState.Closed:
                        ukol.Stav = StavEnum.Dokončen;
                        break;
                }
                // On update the author is made a solver if missing. Solvers who no longer appear
                // on GitHub are kept.
                if (!ukol.Resitele.Any(x => x.Resitel?.Oid == ukol.Uzivatel.Oid))
                {
                    ukol.Resitele.Add(new ResitelUkolu(prostor.Session) { Resitel = ukol.Uzivatel });
                }
                foreach (var a in issue.Assignees)
                {
                    var resitel = dejuzivatelegithub(prostor.Session, a);
                    // In this branch assignees are compared by GithubName rather than Oid. The
                    // lookup above still runs for every assignee and throws if the login is
                    // unknown.
                    if (!ukol.Resitele.Any(x => x.Resitel?.GithubName == a.Login))
                    {
                        ukol.Resitele.Add(new ResitelUkolu(prostor.Session) { Resitel = resitel });
                    }
                }
            }
        }


        protected override void OnDeleting()
        {
            base.OnDeleting();
        }



        /// <summary>
        /// True when any solver with a non-null Resitel has the Oid of the signed-in user.
        /// </summary>
        [NonPersistent]
        public bool JePrihlasenyUzivatelresitel
        {
            get { return Resitele.Count(x => x.Resitel != null && x.Resitel.Oid == Uzivatel.OidPrihlasenehoUzivatele) > 0; }
        }

        public Uzivatel Resitel
        {
            get { return GetMemberValue<Uzivatel>(); }
            set { SetMemberValue(value); }
        }

     
        [AXBindable("Řešitelé")]
        [Association("Ukol-Resitele")]
        [PevnaVazba]
        public XPCollection<ResitelUkolu> Resitele
        {
            get { return GetCollection<ResitelUkolu>(); }
        }

        /// <summary>
        /// Queries use the alias, which joins Resitel.Name with ','. The in-memory getter instead
        /// sorts by ThisString and joins with ", ". For example, "Novák" and "Adam" give "Adam,
        /// Novák", and an empty collection gives null.
        /// </summary>
        [AXBindable("Řešitelé")]
        [PersistentAlias("Resitele.StringAgg(Resitel.Name,',')")]
        public string ResitelePopis
        {
            get
            {
                if (Resitele.Count == 0)
                    return null;
                return Resitele.OrderBy(x => x.Resitel.ThisString).Select(r => r.Resitel.ThisString).Aggregate((x, y) => $"{x}, {y}");
            }
        }

        private int _Prubeh;
        [AXBindable("Hotovo v %")]
        public int Prubeh
        {
            get { return GetMemberValue("Prubeh", ref _Prubeh); }
            set { SetMemberValue("Prubeh", value, ref _Prubeh); }
        }

        private int _Vaha;
        [AXBindable("Váha")]
        public int Vaha
        {
            get { return GetMemberValue("Vaha", ref _Vaha); }
            set { SetMemberValue("Vaha", value, ref _Vaha); }
        }

        /// <summary>
        /// Tri-state value: null means undecided, true means fulfilled, false means not fulfilled.
        /// SplnenoAno and SplnenoNe drive it from the UI.
        /// </summary>
        private bool? _Splneno;
        [AXBindable("Splněno")]
        public bool? Splneno
        {
            get { return GetMemberValue("Splneno", ref _Splneno); }
            set { SetMemberValue("Splneno", value, ref _Splneno); }
        }


        [AXBindable("Splněno datum")]
        public DateTime? SplnenoDatum
        {
            get { return GetMemberValue<DateTime?>(); }
            set { SetMemberValue(value); }
        }
        [AXBindable("Splněno text")]
        public string SplnenoText
        {

            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        [Nullable(false)]
        [AXBindable("Přepracovat")]
        public bool Prepracovat
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Přepracování text")]
        [PersistentAlias("PuvodniUkol.SplnenoText")]
        public string PuvodniUkolSplnenoText => PuvodniUkol?.SplnenoText;

        /// <summary>
        /// SplnenoAno and SplnenoNe are a non-persistent checkbox pair. Setting Ano to true sets Ne
        /// to false, and Ne's setter then sets Splneno to null. Only after that does the next line
        /// set Splneno to true, so this order is required for the final value to be true. Clearing
        /// either box resets Splneno to null.
        /// </summary>
        [NonPersistent]
        [AXBindable("Splněno")]
        public bool SplnenoAno
        {
            get { return GetMemberValue<bool>(); }
            set
            {
                SetMemberValue(value);
                if (value)
                {
                    SplnenoNe = false;
                    Splneno = true;
                    return;
                }
                Splneno = null;
            }
        }
        /// <summary>
        /// Mirror of SplnenoAno: Splneno is assigned after SplnenoAno = false, so it ends up false
        /// and not null.
        /// </summary>
        [NonPersistent]
        [AXBindable("Nesplněno")]
        public bool SplnenoNe
        {
            get { return GetMemberValue<bool>(); }
            set
            {
                SetMemberValue(value);
                if (value)
                {
                    SplnenoAno = false;
                    Splneno = false;
                    return;
                }
                Splneno = null;
            }
        }


        /// <summary>
        /// NadUkol and Reseni are the two ends of the "Ukol-Reseni" association, forming the
        /// parent/child tree shown through AXTree.
        /// </summary>
        private Ukol _NadUkol;
        [AXBindable("Nadúkol")]
        [Association("Ukol-Reseni")]
        [AXTree]
        public Ukol NadUkol
        {
            get { return GetMemberValue("NadUkol", ref _NadUkol); }
            set { SetMemberValue<Ukol>("NadUkol", value, ref _NadUkol); }
        }


        [AXBindable("Řešení")]
        [Association("Ukol-Reseni")]
        [PevnaVazba]
        public XPCollection<Ukol> Reseni
        {
            get { return GetCollection<Ukol>(); }
        }


        [Association("Ukol-Pozadavky")]
        public XPCollection<PozadavekNaProdukt> Pozadavky => GetCollection<PozadavekNaProdukt>();


        /// <summary>
        /// Returns false when TypUkolu is null or does not require quantities. Otherwise it returns
        /// true only if some Pozadavky row has no ZpracovanoMnozstvi, so an empty Pozadavky list
        /// gives false.
        /// </summary>
        [NonPersistent]
        [AXBindable("Nutno zadat množství")]
        public bool NutnoZadatMnozstvi
        {
            get 
            { 
                if(TypUkolu?.PozadovatDodatMnozstvi != true)
                {
                    return false;
                }
                return Pozadavky.Any(x => x.ZpracovanoMnozstvi == null);
            
            }
        }

    }

    [AXProxy(typeof(Ukol))]
	public class UkolMetaData : AktivitaMetaData<Ukol>
	{
		/// <summary>
		/// A null propertyName means the image of the entity itself, which is "Task". Member images
		/// come from the base.
		/// </summary>
		public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
		{
            if(propertyName == null)
                return "Task";
            return base.GetImageName( propertyName, data);
		}

		/// <summary>
		/// Only Uzivatel is relabelled, as "Zadavatel". Every other member keeps the base label.
		/// </summary>
		public override PopisNazvu DejNazvyClenuDat(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(Ukol.Uzivatel):
					return "Zadavatel";
			}
			return base.DejNazvyClenuDat(propertyName);
		}
	}
}
