/*
 * Models a persisted request for a piece of work, tied to an order, a document, an activity, a
 * plan and a task, together with its metadata proxy and a class that decides access rights.
 * Prices, amounts, VAT group, dates and states are stored fields. Delivered quantity, worked
 * hours, the overrun flag, the latest work date and the VAT-adjusted amounts are instead computed
 * through XPO persistent aliases over the Skutecnost collection or over related objects. Deleting
 * a request deletes its task first. PozadavekNaPraciRights works out, per object and per property,
 * what the logged-in user may do.
 */
using DevExpress.Xpo;
using System;
using System.Linq;
using Torravio.Framework;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace {
	[DataInfo("Požadavek na práci")]
	public class PozadavekNaPraci:DatovyObjekt {
		
		public PozadavekNaPraci(Session session) : base(session)
		{

		}

		public override bool GenerujeGUID => true;

		/// <summary>
		/// Plan and Subjekt use the overloads without a backing field, so their values are held by
		/// the base class; the association name must match the one used on the plan's side.
		/// </summary>
		[AXBindable("Plán"),Association("PlanZakazky-Pozadavky")]
		public ZakazkaPlan Plan {
			get {
				return this.GetMemberValue<ZakazkaPlan>(nameof(Plan));
			}
			set {
				this.SetMemberValue(value,nameof(Plan));
			}
		}

		/// <summary>
		/// XPO calls AfterConstruction only for newly created objects, not for loaded ones, so only
		/// new requests start out active; the base runs first so that this default is applied after
		/// its own.
		/// </summary>
		public override void AfterConstruction()
		{
            base.AfterConstruction();
			this.Aktivni = true;
		}

		/// <summary>
		/// The linked task is deleted in the same session before the base deleting logic runs, so
		/// removing a request also removes its Ukol; without a task nothing extra happens.
		/// </summary>
		protected override void OnDeleting()
		{
			if (this.Ukol != null) {
				this.Ukol.Delete();
    		}
			base.OnDeleting();
		}

		[AXBindable("Pozadavek na produkt")]
		public PozadavekNaProdukt PozadavekNaProdukt {
			get {
				return this.GetMemberValue<PozadavekNaProdukt>(nameof(PozadavekNaProdukt));
			}
			set {
				this.SetMemberValue(value, nameof(PozadavekNaProdukt));
			}
		}

		[Association("Doklad-PozadavkyNaPraci"),AXBindable("Doklad")]
		public Doklad Doklad {
			get {
				return this.GetMemberValue(nameof(Doklad), ref this._Doklad);
			}
			set {
				this.SetMemberValue(nameof(Doklad), value, ref this._Doklad);
			}
		}

		[AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
		public int CisloRadku {
			get {
				return this.GetMemberValue(nameof(CisloRadku), ref this._CisloRadku);
			}
			set {
				this.SetMemberValue(nameof(CisloRadku), value, ref this._CisloRadku);
			}
		}

		[Association("Aktivita-PozadavkyPrace"), AXBindable("Aktivita")]
		public Aktivita Aktivita {
			get {
				return this.GetMemberValue(nameof(Aktivita), ref this._Aktivita);
			}
			set {
				this.SetMemberValue(nameof(Aktivita), value, ref this._Aktivita);
			}
		}

		/// <summary>
		/// Stored in the field _Produkt; the calendar attribute maps this work item to the calendar
		/// entry's subject, just as Datum and DatumDo map its start and end.
		/// </summary>
		[AXBindable("Práce"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Subject)]
		public PolozkaPrace Prace {
			get {
				return this.GetMemberValue(nameof(Prace), ref this._Produkt);
			}
			set {
				this.SetMemberValue(nameof(Prace), value, ref this._Produkt);
			}
		}

		[AXBindable("Text1")]
		public string Text1 {
			get {
				return this.GetMemberValue(nameof(Text1), ref this._Text1);
			}
			set {
				this.SetMemberValue(nameof(Text1), value, ref this._Text1);
			}
		}

		[AXBindable("Text2")]
		public string Text2 {
			get {
				return this.GetMemberValue(nameof(Text2), ref this._Text2);
			}
			set {
				this.SetMemberValue(nameof(Text2), value, ref this._Text2);
			}
		}

		/// <summary>
		/// Reading evaluates the alias Ukol.Prubeh; writing forwards the value to the task's Prubeh
		/// and is silently dropped when no Ukol is linked, so a later read then gives the alias
		/// result and not the value just set.
		/// </summary>
		[AXBindable("Splněno")]
		[PersistentAlias("Ukol.Prubeh")]
		public int Splneno {
			get {
				return this.AXEvaluateAlias<int>(nameof(Splneno), revaluatePersistentAliases: true);
		}
			set {
				if (this.Ukol != null) {
					this.Ukol.Prubeh = value;
                } 
			}
		}

		[AXBindable("Ukol")]
		public Ukol Ukol {
			get {
				return this.GetMemberValue(nameof(Ukol), ref this._Ukol);
			}
			set {
				this.SetMemberValue(nameof(Ukol), value, ref this._Ukol);
			}
		}

		[AXBindable("Množství")]
		public float Mnozstvi {
			get {
				return this.GetMemberValue(nameof(Mnozstvi), ref this._Mnozstvi);
			}
			set {
				this.SetMemberValue(nameof(Mnozstvi), value, ref this._Mnozstvi);
			}
		}
		[AXBindable("Potvrzené mnozstvi")]
		public float PotvrzeneMnozstvi {
			get {
				return this.GetMemberValue(nameof(PotvrzeneMnozstvi), ref this._PotvrzeneMnozstvi);
			}
			set {
				this.SetMemberValue(nameof(PotvrzeneMnozstvi), value, ref this._PotvrzeneMnozstvi);
			}
		}

		/// <summary>
		/// Datum is stored in _Od and DatumDo in _Do; both are non-nullable, so an unset date on a
		/// new request is DateTime.MinValue.
		/// </summary>
		[AXBindable("Datum"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Start)]
		public DateTime Datum {
			get {
				return this.GetMemberValue(nameof(Datum), ref this._Od);
			}
			set {
				this.SetMemberValue(nameof(Datum), value, ref this._Od);
			}
		}

		[AXBindable("Datum do"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.End)]
		public DateTime DatumDo {
			get {
				return this.GetMemberValue(nameof(DatumDo), ref this._Do);
			}
			set {
				this.SetMemberValue(nameof(DatumDo), value, ref this._Do);
			}
		}

		[AXBindable("Poznámka")]
		[Size(SizeAttribute.Unlimited)]
		public string Poznamka {
			get {
				return this.GetMemberValue(nameof(Poznamka), ref this._Poznamka);
			}
			set {
				this.SetMemberValue(nameof(Poznamka), value, ref this._Poznamka);
			}
		}


		[AXBindable("Středisko")]
		public Stredisko Stredisko
		{
			get
			{
				return this.GetMemberValue(nameof(Stredisko), ref this._Stredisko);
			}
			set
			{
				this.SetMemberValue(nameof(Stredisko), value, ref this._Stredisko);
			}
		}

		[AXBindable("Nákladová cena", "n3")]
		public decimal CenaNaklad
		{
			get
			{
				return this.GetMemberValue(nameof(CenaNaklad), ref this._CenaNaklad);
			}
			set
			{
				this.SetMemberValue(nameof(CenaNaklad), value, ref this._CenaNaklad);
			}
		}

		[AXBindable("Částka náklad")]
		public decimal CastkaNaklad
		{
			get
			{
				return this.GetMemberValue(nameof(CastkaNaklad), ref this._CastkaNaklad);
			}
			set
			{
				this.SetMemberValue(nameof(CastkaNaklad), value, ref this._CastkaNaklad);
			}
		}

		[AXBindable("Výnosová cena", "n3")]
		public decimal CenaVynos
		{
			get
			{
				return this.GetMemberValue(nameof(CenaVynos), ref this._CenaVynos);
			}
			set
			{
				this.SetMemberValue(nameof(CenaVynos), value, ref this._CenaVynos);
			}
		}

		[AXBindable("Sleva", "n1")]
		public float Sleva {
			get {
				return this.GetMemberValue(nameof(Sleva), ref this._Sleva);
			}
			set {
				this.SetMemberValue(nameof(Sleva), value, ref this._Sleva);
			}
		}

		[AXBindable("Částka výnos")]
		public decimal CastkaVynos {
			get {
				return this.GetMemberValue(nameof(CastkaVynos), ref this._CastkaVynos);
			}
			set {
				this.SetMemberValue(nameof(CastkaVynos), value, ref this._CastkaVynos);
            }
		}

		[AXBindable("Skupina DPH",ShortDisplayName="DPH")]
		public SkupinaDPH SkupinaDPH {
			get {
				return this.GetMemberValue(nameof(SkupinaDPH), ref this._SkupinaDPH);
			}
			set {
				this.SetMemberValue(nameof(SkupinaDPH), value, ref this._SkupinaDPH);
			}
		}

		/// <summary>
		/// Returns CastkaVynos unchanged when the VAT group or the document is missing, or when the
		/// document's prices are without VAT; otherwise it divides by (100 + Sazba)/100 and rounds
		/// to 2 places to strip VAT from a gross amount.
		/// </summary>
		[PersistentAlias($"Iif(SkupinaDPH is null or Doklad is null or not Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
		[AXBindable("Částka bez DPH", "n2"), AXCalculated(nameof(CastkaVynos))]
		public decimal CastkaVynosBezDph {
			get {
				return AXEvaluateAlias<decimal>(nameof(CastkaVynosBezDph), revaluatePersistentAliases: true);
			}
        }

        /// <summary>
        /// Mirrors the net alias: it returns CastkaVynos unchanged when the VAT group or the
        /// document is missing, or when the prices already include VAT; otherwise it multiplies by
        /// (100 + Sazba)/100 and rounds to 2 places.
        /// </summary>
        [PersistentAlias($"Iif(SkupinaDPH is null or Doklad is null or Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos*ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
		[AXBindable("Castka s DPH", "n2")]
		[AXCalculated(nameof(CastkaVynos), nameof(SkupinaDPH))]
		public decimal CastkaVynosSDph {
			get {
				return AXEvaluateAlias<decimal>(nameof(CastkaVynosSDph), revaluatePersistentAliases: true);
            }
        }

		[AXBindable("Zakázka"),Association("Zakazka-RozpocetPrace")]
		public Zakazka Zakazka
		{
			get
			{
				return this.GetMemberValue(nameof(Zakazka), ref this._Zakazka);
			}
			set
			{
				this.SetMemberValue(nameof(Zakazka), value, ref this._Zakazka);
			}
		}

		/// <summary>
		/// Stored in _Validni; it is set to true on construction, and the rights class gives this
		/// property its own rule.
		/// </summary>
		[AXBindable("Aktivní")]
		public bool Aktivni
		{
			get
			{
				return this.GetMemberValue(nameof(Aktivni), ref this._Validni);
			}
			set
			{
				this.SetMemberValue(nameof(Aktivni), value, ref this._Validni);
			}
		}

		[AXBindable("Popis validačních chyb")]
		public string PopisChybValidace
		{
			get
			{
				return this.GetMemberValue(nameof(PopisChybValidace), ref this._PopisChybValidace);
			}
			set
			{
				this.SetMemberValue(nameof(PopisChybValidace), value, ref this._PopisChybValidace);
			}
		}

		[AXBindable("Schváleno")]
		public bool Schvaleno
		{
			get
			{
				return this.GetMemberValue(nameof(Schvaleno), ref this._Schvaleno);
			}
			set
			{
				this.SetMemberValue(nameof(Schvaleno), value, ref this._Schvaleno);
			}
		}

		[AXBindable("Uzavřeno")]
		public bool Uzavreno
		{
			get
			{
				return this.GetMemberValue(nameof(Uzavreno), ref this._Uzavreno);
			}
			set
			{
				this.SetMemberValue(nameof(Uzavreno), value, ref this._Uzavreno);
			}
		}

		[AXBindable("Skutečnost"), Association("PozadavekNaPraci-Skutecnost")]
		public XPCollection<PohybPrace> Skutecnost {
			get {
				return this.GetCollection<PohybPrace>(nameof(Skutecnost));
			}
		}

		/// <summary>
		/// Null parts print as empty text, e.g. no Prace with order number "Z1" and name "Stavba"
		/// gives " Z1 Stavba".
		/// </summary>
		public override string DejKratkyPopis() => $"{this.Prace?.Nazev} {this.Zakazka?.Cislo} {this.Zakazka?.Nazev}";

		/// <summary>
		/// The Iif returns 0 when there are no actual records instead of summing an empty set; the
		/// result is then converted to float.
		/// </summary>
		[PersistentAlias("Iif(Skutecnost.Count = 0, 0, Skutecnost.Sum(Mnozstvi))")]
		[AXBindable("Dodáno množství")]
		public float DodanoMnozstvi => Convert.ToSingle(EvaluateAlias(nameof(DodanoMnozstvi)));

		[AXBindable("Hodin")]
		public double Hodin {
			get => GetMemberValue(nameof(Hodin), ref this._Hodin);
            set => SetMemberValue(nameof(Hodin), value, ref this._Hodin);
        }

		/// <summary>
		/// Sums Hodin over all actual-work records, with 0 when there are none.
		/// </summary>
		[PersistentAlias("Iif(Skutecnost.Count = 0, 0, Skutecnost.Sum(Hodin))")]
		[AXBindable("Odvedeno hodin")]
		public double OdvedenoHodin => AXEvaluateAlias<double>(nameof(OdvedenoHodin), revaluatePersistentAliases: true);

		/// <summary>
		/// True only when a positive budget is exceeded, e.g. Hodin 8 with 9.5 worked gives true;
		/// with Hodin 0 it is always false, however many hours are worked.
		/// </summary>
		[PersistentAlias("Iif(Hodin>0 and OdvedenoHodin>Hodin,true,false)")]
		[AXBindable("Překročeny hodiny")]
		public bool PrekrocenOdvodhodin => AXEvaluateAlias<bool>(nameof(PrekrocenOdvodhodin), revaluatePersistentAliases: true);

		/// <summary>
		/// Not persisted; null when Doklad is null or is any type other than PlanPrace.
		/// </summary>
		[AXBindable("Plán práce"),NonPersistent]
		public PlanPrace PlanPrace => this.Doklad as PlanPrace;
		/// <summary>
		/// Takes the latest Datum among the actual-work records; any result that is not a DateTime
		/// falls back to DateTime.MinValue.
		/// </summary>
		[AXBindable("Datum posl. práce")]
		[PersistentAlias(nameof(Skutecnost) + ".Max(Datum)")]
		public DateTime PoslDatumPrace => EvaluateAlias(nameof(PoslDatumPrace)) is DateTime d ? d : DateTime.MinValue;

		[AXBindable("Zadavatel")]
		public Uzivatel Zadavatel {
			get {
				return this.GetMemberValue(nameof(Zadavatel), ref this._Zadavatel);
			}
			set {
				this.SetMemberValue(nameof(Zadavatel), value, ref this._Zadavatel);
			}
		}
		[AXBindable("Subjekt"),Association(nameof(Subjekt) + "-PozadavkyNaPraci")]
		public Subjekt Subjekt {
			get {
				return this.GetMemberValue<Subjekt>(nameof(Subjekt));
			}
			set {
				this.SetMemberValue(value,nameof(Subjekt));
			}
		}
		/// <summary>
		/// Follows subject → user → employee and yields null as soon as any link in that chain is
		/// missing.
		/// </summary>
		[NonPersistent]
		public Zamestnanec Zamestnanec => Subjekt?.Uzivatel?.Zamestnanec;
		[AXBindable("Nazev")]
		public string Nazev {
			get {
				return this.GetMemberValue(nameof(Nazev), ref this._Nazev);
			}
			set {
				this.SetMemberValue(nameof(Nazev), value, ref this._Nazev);
			}
		}

		[AXBindable("Stav")]
		public StavPozadavkuNaPraciEnum Stav {
			get {
				return this.GetMemberValue(nameof(Stav), ref this._Stav);
			}
			set {
				this.SetMemberValue(nameof(Stav), value, ref this._Stav);
			}
		}
		[AXBindable("Popis"), Size(SizeAttribute.Unlimited)]
		public string Popis {
			get {
				return this.GetMemberValue(nameof(Popis), ref this._Popis);
			}
			set {
				this.SetMemberValue(nameof(Popis), value, ref this._Popis);
			}
		}

		/// <summary>
		/// The members carry the implicit values 0 to 4, and XPO stores enums by their numeric
		/// value, so reordering or inserting members changes the meaning of rows already saved.
		/// </summary>
		public enum StavPozadavkuNaPraciEnum {
			Požadavek,
			Potvrzeno,
			Realizace,
			Dokončeno,
			Zrušeno
		}

		private Ukol _Ukol;
		private bool _Schvaleno;
		private bool _Uzavreno;
		private string _PopisChybValidace;
		private bool _Validni;
		private float _PotvrzeneMnozstvi;
		private string _Text2;
		private string _Text1;
		private decimal _CastkaVynos;
		private float _Sleva;
        private decimal _CastkaNaklad;
        private string _Poznamka;
		private int _CisloRadku;
        private Doklad _Doklad;
        private Stredisko _Stredisko;
        private Zakazka _Zakazka;
        private decimal _CenaVynos;
        private decimal _CenaNaklad;
        private DateTime _Do;
        private DateTime _Od;
        private float _Mnozstvi;
        private PolozkaPrace _Produkt;
        private double _Hodin;
        private string _Popis;
        private StavPozadavkuNaPraciEnum _Stav;
        private string _Nazev;
        private Uzivatel _Zadavatel;
        private Aktivita _Aktivita;
        private SkupinaDPH _SkupinaDPH;
	}

    /// <summary>
    /// Metadata proxy for the request type, tied to it through the AXProxy attribute.
    /// </summary>
    [AXProxy(typeof(PozadavekNaPraci))]
    public class PozadavekNaPraciMetadata:Metadata<PozadavekNaPraci> {
        public PozadavekNaPraciMetadata() { 
        }

		/// <summary>
		/// Looks the list task up by name on every access rather than caching it.
		/// </summary>
		public override AXFormTask ListTask => SupervisorCore.GetTaskByName("KnihaPozadavkuPraci");
    }

	/// <summary>
	/// Rights proxy for requests, tied to the type through AXProxy; the logic lives in
	/// GetDataRightEnum.
	/// </summary>
	[AXProxy(typeof(PozadavekNaPraci))]
	public class PozadavekNaPraciRights:PravaKDatum {
		public PozadavekNaPraciRights(AXSpace dataSpace) : base(dataSpace) {
			
		}

		/// <summary>
		/// Administrators get UpdateGranted for every property and object, before anything else is
		/// checked.
		/// </summary>
		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null) {
			if (Role.RolePrihlasenehouzivatele?.JeAdministrator == true) {
				return RightEnum.UpdateGranted;
			}
            // This is compared by Oid against the responsible person, the request's subject and
            // the centre head. A null Oid never matches the responsible person, but matches the
            // others when they are also null.
            int? uziovs = Uzivatel.PrihlasenehyUzivatel?.Subjekt?.Oid;
            // Data that is not a request, including null, skips every rule and falls through to
            // ReadGranted.
            switch (data) {
				case PozadavekNaPraci p:
					// A request not yet saved is always editable, so its creator can fill it in
					// before any order or subject is set.
					if (p.IsNew) {
						return RightEnum.UpdateGranted;
					}
                    var zin = p.Zakazka;
                    // The null check on uziovs keeps a missing logged-in subject from matching an
                    // order that has no responsible person; a match grants update on every
                    // property.
                    if (uziovs != null && zin?.ZodpovednaOsoba?.Oid == uziovs) {
						return RightEnum.UpdateGranted;
					}

					else {
						switch (propertyName) {
							case nameof(PozadavekNaPraci.Aktivni):
								// Only for Aktivni: the request's own subject, or the head of the
								// responsible person's centre, gets ReadOnly instead of the
								// default; every other property and user falls through.
								if ((p.Subjekt != null && p.Subjekt.Oid == uziovs) || zin?.ZodpovednaOsoba?.Stredisko?.Vedouci?.Oid == uziovs) {
									return RightEnum.ReadOnly;
								}
								break;
						}
					}
					break;
			}

			// The default for existing requests whose order is not handled by the current user.
			return RightEnum.ReadGranted;
        }
    }
}
