/*
 * Represents a stock closing as a persistent record chained to its previous closing. Each record
 * carries a closing date, partial and full editing-lock flags, workflow flags, a state and a log
 * text. Static properties take the current closing from the user environment and derive cutoff
 * dates from it: up to which date editing is partly or fully blocked, and which of the two applies
 * to the logged-in user's role. Changing the closing date (only after loading), either lock flag
 * or the state calls VynutitNacteniAktualniUzaverky right after the new value is stored.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Uzávěrka zásob
    /// </summary>
    [DataInfo("Uzávěrka zásob")]
    public class UzaverkaZasob : DatovyObjekt
    {

	    #region 	Constructors
	    public UzaverkaZasob(Session session): base(session){}
	    #endregion

    #region 	Properties

	/// <summary>
	/// Předchozí uzávěrka
	/// </summary>
	[AXBindable("Předchozí uzávěrka", Delayed = true)]
	[Delayed]
	public UzaverkaZasob PredchoziUzaverka
	{
		// Because of the Delayed attribute, XPO fetches the previous closing only on first access
		// instead of together with this record.
		get { return GetDelayedPropertyValue<UzaverkaZasob>("PredchoziUzaverka"); }
		set { SetDelayedPropertyValue<UzaverkaZasob>("PredchoziUzaverka", value); }
	}
	/// <summary>
	/// DatumCasZahajeni
	/// </summary>
	[AXBindable("DatumCasZahajeni")]
	public DateTime DatumCasZahajeni
	{
		get { return this.GetMemberValue<DateTime>("DatumCasZahajeni", ref _DatumCasZahajeni); }
		set { this.SetMemberValue<DateTime>("DatumCasZahajeni", value, ref _DatumCasZahajeni); }	
	}
	/// <summary>
	/// Datum uzavření
	/// </summary>
	[AXBindable("Datum uzavření")]
	public DateTime UzavrenoKeDni
	{
		get { return this.GetMemberValue<DateTime>("UzavrenoKeDni", ref _UzavrenoKeDni); }
		set 
		{ 
			this.SetMemberValue<DateTime>("UzavrenoKeDni", value, ref _UzavrenoKeDni);
			// The IsLoaded and not IsLoading test keeps the call from running while the object is
			// being filled from the database, so only later edits trigger it. The lock-flag and
			// state setters below call it without this test.
			if(this.IsLoaded && !this.IsLoading)
            {
				VynutitNacteniAktualniUzaverky();
			}
		}	
	}
	/// <summary>
	/// Je částečně uzavřena editace?
	/// </summary>
	[AXBindable("Je částečně uzavřena editace?")]
	public bool UzavrenaEditaceCastecne
	{
		get { return this.GetMemberValue<bool>("UzavrenaEditaceCastecne", ref _UzavrenaEditaceCastecne); }
		set 
		{
			this.SetMemberValue<bool>("UzavrenaEditaceCastecne", value, ref _UzavrenaEditaceCastecne);
			VynutitNacteniAktualniUzaverky();
		}	
	}
	/// <summary>
	/// Je kompletně uzavřena editace?
	/// </summary>
	[AXBindable("Je kompletně uzavřena editace?")]
	public bool UzavrenaEditaceKompletne
	{
		get { return this.GetMemberValue<bool>("UzavrenaEditaceKompletne", ref _UzavrenaEditaceKompletne); }
		set 
		{ 
			this.SetMemberValue<bool>("UzavrenaEditaceKompletne", value, ref _UzavrenaEditaceKompletne);

			VynutitNacteniAktualniUzaverky();
		}	
	}
	/// <summary>
	/// Proběhly přepočty?
	/// </summary>
	[AXBindable("Proběhly přepočty?")]
	public bool ProbehlyPrepocty
	{
		get { return this.GetMemberValue<bool>("ProbehlyPrepocty", ref _ProbehlyPrepocty); }
		set { this.SetMemberValue<bool>("ProbehlyPrepocty", value, ref _ProbehlyPrepocty); }	
	}
	/// <summary>
	/// OdsouhlazenyZustatky
	/// </summary>
	[AXBindable("OdsouhlazenyZustatky")]
	public bool OdsouhlazenyZustatky
	{
		get { return this.GetMemberValue<bool>("OdsouhlazenyZustatky", ref _OdsouhlazenyZustatky); }
		set { this.SetMemberValue<bool>("OdsouhlazenyZustatky", value, ref _OdsouhlazenyZustatky); }	
	}
	/// <summary>
	/// Zaúčtovány všechny doklady
	/// </summary>
	[AXBindable("Zaúčtovány všechny doklady")]
	public bool Zuctovano
	{
		get { return this.GetMemberValue<bool>("Zuctovano", ref _Zuctovano); }
		set { this.SetMemberValue<bool>("Zuctovano", value, ref _Zuctovano); }	
	}
	/// <summary>
	/// Odsouhlašeno na účto?
	/// </summary>
	[AXBindable("Odsouhlašeno na účto?")]
	public bool OdsouhlasenoNaUcto
	{
		get { return this.GetMemberValue<bool>("OdsouhlasenoNaUcto", ref _OdsouhlasenoNaUcto); }
		set { this.SetMemberValue<bool>("OdsouhlasenoNaUcto", value, ref _OdsouhlasenoNaUcto); }	
	}
	/// <summary>
	/// Uzávěrka dokončena?
	/// </summary>
	[AXBindable("Uzávěrka dokončena?")]
	public bool UzaverkaDokoncena
	{
		get { return this.GetMemberValue<bool>("UzaverkaDokoncena", ref _UzaverkaDokoncena); }
		set { this.SetMemberValue<bool>("UzaverkaDokoncena", value, ref _UzaverkaDokoncena); }	
	}
	/// <summary>
	/// Stav
	/// </summary>
	[AXBindable("Stav")]
	public StavUzaverkyZasobEnum Stav
	{
		get { return this.GetMemberValue<StavUzaverkyZasobEnum>("Stav", ref _Stav); }
		set 
		{ 
			this.SetMemberValue<StavUzaverkyZasobEnum>("Stav", value, ref _Stav);

			VynutitNacteniAktualniUzaverky();
		}	
	}
	/// <summary>
	/// Protokol
	/// </summary>
	[AXBindable("Protokol")]
	[Size(-1)]
	public string Protokol
	{
		// Size(-1) gives the log text an unlimited column length instead of the default string
		// size.
		get { return this.GetMemberValue<string>("Protokol", ref _Protokol); }
		set { this.SetMemberValue<string>("Protokol", value, ref _Protokol); }	}
	/// <summary>
	/// Od
	/// </summary>
	[PersistentAlias("Iif(PredchoziUzaverka is null,null,AddDays(PredchoziUzaverka.UzavrenoKeDni,1))")]
	[AXBindable("Období OD")]
	public DateTime ObdobiOd
	{
		// The alias yields null when there is no previous closing, otherwise the day after the
		// previous closing date, e.g. previous closing 31 Jan gives 1 Feb. Convert.ToDateTime
		// turns null into DateTime.MinValue.
		get { return Convert.ToDateTime(base.EvaluateAlias("ObdobiOd")); }
	}
	/// <summary>
	/// Do
	/// </summary>
	[PersistentAlias("Iif(UzavrenoKeDni is null,null,UzavrenoKeDni)")]
	[AXBindable("Období Do")]
	public DateTime ObdobiDo
	{
		// The alias returns this closing's own UzavrenoKeDni, or null when it is not set.
		get { return AXEvaluateAlias<DateTime>("ObdobiDo", true, false); }
	}

        public static UzaverkaZasob AktualniUzaverka
        {
            get
            {
                // Read from the user environment on each access rather than queried here; it can
                // be null, which is why every static cutoff below checks for it.
                return SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaZasob;
            }
        }
        private static void DefaultSession_Disposed(object sender, EventArgs e)
        {
        }
       public static void VynutitNacteniAktualniUzaverky()
       {
        }
        /// <summary>
        /// Partial-lock cutoff. If the current closing has UzavrenaEditaceCastecne set, the cutoff
        /// is that closing's own date. Otherwise it is the previous closing's date. It is MinValue
        /// when there is no current closing, or when the lock is off and there is no previous one.
        /// E.g. current closes 31 Mar, previous 28 Feb, lock off gives 28 Feb.
        /// </summary>
        public static DateTime CastecnaBlokacePoDatum
	    {
		    get
		    {
			    DateTime bldatum = DateTime.MinValue;

			    UzaverkaZasob uz = UzaverkaZasob.AktualniUzaverka;
			    if (uz != null)
			    {
				    if (uz.UzavrenaEditaceCastecne)
				    {
					    bldatum = uz.UzavrenoKeDni;
				    }
				    else
				    {
					    if (uz.PredchoziUzaverka != null)
					    {
						    bldatum = uz.PredchoziUzaverka.UzavrenoKeDni;
					    }
				    }
			    }

			    return bldatum;
		    }
	    }
        /// <summary>
        /// Same rule as CastecnaBlokacePoDatum but keyed on the full-lock flag
        /// UzavrenaEditaceKompletne, so the two cutoffs differ when only one of the flags is set.
        /// </summary>
        public static DateTime UplnaBlokacePoDatum
        {
            get
            {
                DateTime bldatum = DateTime.MinValue;

                UzaverkaZasob uz = UzaverkaZasob.AktualniUzaverka;
                if (uz != null)
                {
                    if (uz.UzavrenaEditaceKompletne)
                    {
                        bldatum = uz.UzavrenoKeDni;
                    }
                    else
                    {
                        if (uz.PredchoziUzaverka != null)
                        {
                            bldatum = uz.PredchoziUzaverka.UzavrenoKeDni;
                        }
                    }
                }

                return bldatum;
            }
        }
        /// <summary>
        /// Ignores both lock flags and returns the previous closing's date. It returns MinValue
        /// when there is no current closing or it has no previous one.
        /// </summary>
        public static DateTime KompletneUzavrenoPoDatum
        {
            get
            {
                DateTime bldatum = DateTime.MinValue;

                UzaverkaZasob uz = UzaverkaZasob.AktualniUzaverka;
                if (uz != null)
                {
                    if (uz.PredchoziUzaverka != null)
                    {
                        bldatum = uz.PredchoziUzaverka.UzavrenoKeDni;
                    }
                }

                return bldatum;
            }
        }
        /// <summary>
        /// Chooses by role: users with PravoUctovat get the full-lock cutoff, all others the
        /// partial-lock cutoff.
        /// </summary>
        public static DateTime BlokacePoDatum
        {
            get
            {
                if (Role.RolePrihlasenehouzivatele.PravoUctovat)
                {
                    return UplnaBlokacePoDatum;
                }
                return CastecnaBlokacePoDatum;
            }
        }
        /// <summary>
        /// Instance counterpart of BlokacePoDatum. It returns UzavrenaEditaceKompletne for users
        /// with PravoUctovat and UzavrenaEditaceCastecne for others, and its caption repeats the
        /// one on UzavrenaEditaceKompletne.
        /// </summary>
        [AXBindable("Je kompletně uzavřena editace?")]
        public bool PlokacePoDatum
        {
            get
            {
                if (Role.RolePrihlasenehouzivatele.PravoUctovat)
                {
                    return this.UzavrenaEditaceKompletne;
                }
                return this.UzavrenaEditaceCastecne;
            }
        }
	#endregion

    #region 	Members
	/// <summary>
	/// Backing fields passed by ref to GetMemberValue and SetMemberValue; PredchoziUzaverka has
	/// none because it goes through the delayed-property calls.
	/// </summary>
	private string _Protokol;
	private StavUzaverkyZasobEnum _Stav;
	private DateTime _UzavrenoKeDni;	
	private DateTime _DatumCasZahajeni;
	private bool _UzavrenaEditaceKompletne;
	private bool _UzavrenaEditaceCastecne;
	private bool _ProbehlyPrepocty;
	private bool _OdsouhlazenyZustatky;
	private bool _Zuctovano;
	private bool _OdsouhlasenoNaUcto;
	private bool _UzaverkaDokoncena;
	#endregion    
	}
}
