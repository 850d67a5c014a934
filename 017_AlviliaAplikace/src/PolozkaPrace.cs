/*
 * Defines a persisted catalogue record for one kind of work, stored through DevExpress XPO on top
 * of the framework's DatovyObjekt base. Each scalar and reference property reads and writes its
 * own private field through GetMemberValue and SetMemberValue, passing the property's name so the
 * base class can tell which member is being accessed. Two association collections link the item to
 * employees and to task types. Two overrides supply the item's short description and its search
 * keywords, both built from Kod and Nazev.
 */
using Torravio.Framework;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using N = Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace {
	[DataInfo("Práce")]
	public class PolozkaPrace:DatovyObjekt
	{
		/// <summary>
		/// XPO calls this constructor both when a new item is created and when one is loaded,
		/// binding the object to the given session.
		/// </summary>
		public PolozkaPrace(Session session) : base(session)
		{
		}

		
		

		/// <summary>
		/// MainDisplay is set on Kod alone, and Kod also leads the short description and the
		/// keyword list further down.
		/// </summary>
		[AXBindable("Kód"), MainDisplay]
		public string Kod
		{
			// The string passed must equal the property name, which nameof keeps true under
			// renaming; the ref field is the storage the base reads and writes.
			get => GetMemberValue(nameof(Kod), ref this._Kod);
            set => SetMemberValue(nameof(Kod), value, ref this._Kod);
        }
		[AXBindable("Název")]
		public string Nazev
		{
			get => GetMemberValue(nameof(Nazev), ref this._Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref this._Nazev);
        }
		[AXBindable("Název dodatečný")]
		public string Nazev2 {
			get {
				return GetMemberValue(nameof(Nazev2), ref this._Nazev2);
			}
			set {
				SetMemberValue(nameof(Nazev2), value, ref this._Nazev2);
			}
		}
		[AXBindable("Jednotka")]
		public Jednotka Jednotka {
			get {
				return this.GetMemberValue(nameof(Jednotka), ref this._Jednotka);
			}
			set {
				this.SetMemberValue(nameof(Jednotka), value, ref this._Jednotka);
			}
		}
		[AXBindable("EAN")]
		public string EAN {
			get {
				return this.GetMemberValue(nameof(EAN), ref this._EAN);
			}
			set {
				this.SetMemberValue(nameof(EAN), value, ref this._EAN);
			}
		}
		[AXBindable("Nákladová cena")]
		public decimal CenaNaklad {
			get {
				return this.GetMemberValue(nameof(CenaNaklad), ref this._CenaNaklad);
			}
			set {
				this.SetMemberValue(nameof(CenaNaklad), value, ref this._CenaNaklad);
			}
		}
		[AXBindable("Výnosová cena", "c3")]
		public decimal CenaVynos {
			get {
				return this.GetMemberValue(nameof(CenaVynos), ref this._CenaVynos);
			}
			set {
				this.SetMemberValue(nameof(CenaVynos), value, ref this._CenaVynos);
			}
		}
		[AXBindable("Vychozí počet hodin")]
		public double VychoziPocetHodin {
			get => GetMemberValue(nameof(VychoziPocetHodin), ref this._VychoziPocetHodin);
            set => SetMemberValue(nameof(VychoziPocetHodin), value, ref this._VychoziPocetHodin);
        }
		[AXBindable("Cestovné cena výnos")]
		public decimal CestovneCenaVynos {
			get => GetMemberValue(nameof(CestovneCenaVynos), ref this._CestovneCenaVynos);
            set => SetMemberValue(nameof(CestovneCenaVynos), value, ref this._CestovneCenaVynos);
        }
		[AXBindable("Cestovné cena náklad")]
		public decimal CestovneCenaNaklad {
			get => GetMemberValue(nameof(CestovneCenaNaklad), ref this._CestovneCenaNaklad);
            set => SetMemberValue(nameof(CestovneCenaNaklad), value, ref this._CestovneCenaNaklad);
        }
		[AXBindable("Středisko")]
		public Stredisko Stredisko {
			get {
				return this.GetMemberValue(nameof(Stredisko), ref this._Stredisko);
			}
			set {
				this.SetMemberValue(nameof(Stredisko), value, ref this._Stredisko);
			}
		}
		[AXBindable("Činnost")]
		public Cinnost Cinnost {
			get {
				return this.GetMemberValue(nameof(Cinnost), ref this._Cinnost);
			}
			set {
				this.SetMemberValue(nameof(Cinnost), value, ref this._Cinnost);
			}
		}
		[AXBindable("Typ")]
		public TypProduktu Typ {
			get {
				return this.GetMemberValue(nameof(Typ), ref this._Typ);
			}
			set {
				this.SetMemberValue(nameof(Typ), value, ref this._Typ);
			}
		}
		/// <summary>
		/// Both bounds are nullable, so either may be left open, and no code in this class compares
		/// PlatnyOd with PlatnyDo.
		/// </summary>
		[AXBindable("Platný od")]
		public DateTime? PlatnyOd {
			get {
				return this.GetMemberValue(nameof(PlatnyOd), ref this._PlatnyOd);
			}
			set {
				this.SetMemberValue(nameof(PlatnyOd), value, ref this._PlatnyOd);
			}
		}
		[AXBindable("Platný do")]
		public DateTime? PlatnyDo {
			get {
				return this.GetMemberValue(nameof(PlatnyDo), ref this._PlatnyDo);
			}
			set {
				this.SetMemberValue(nameof(PlatnyDo), value, ref this._PlatnyDo);
			}
		}

		[AXBindable("Barva")]
		public int? Barva {
			get {
				return this.GetMemberValue(nameof(Barva), ref this._Barva);
			}
			set {
				this.SetMemberValue(nameof(Barva), value, ref this._Barva);
			}
		}

		[AXBindable("Produkt")]
		public Produkt Produkt {
			get {
				return this.GetMemberValue(nameof(Produkt), ref this._Produkt);
			}
			set {
				this.SetMemberValue(nameof(Produkt), value, ref this._Produkt);
			}
		}

		[AXBindable("Produkt cestovné")]
		public Produkt ProduktCestovne {
			get {
				return this.GetMemberValue(nameof(ProduktCestovne), ref this._ProduktCestovne);
			}
			set {
				this.SetMemberValue(nameof(ProduktCestovne), value, ref this._ProduktCestovne);
			}
		}

		/// <summary>
		/// Size(Unlimited) makes XPO create an unbounded text column for this description, while
		/// the other string properties here keep XPO's default column size.
		/// </summary>
		[AXBindable("Popis")]
		[Size(SizeAttribute.Unlimited)]
		public string Popis {
			get {
				return this.GetMemberValue(nameof(Popis), ref this._Popis);
			}
			set {
				this.SetMemberValue(nameof(Popis), value, ref this._Popis);
			}
		}

		/// <summary>
		/// The flag is stored unchanged in _VyuctovatHodinove, with no inversion between the
		/// property and its field, so callers read back exactly what they set.
		/// </summary>
		[AXBindable("Neúčtovat hodinově")]
		public bool NeuctovatHodinove {
			get {
				return this.GetMemberValue(nameof(NeuctovatHodinove), ref this._VyuctovatHodinove);
			}
			set {
				this.SetMemberValue(nameof(NeuctovatHodinove), value, ref this._VyuctovatHodinove);
			}
		}

		[AXBindable("Pevná částka")]
		public bool PevnaCastka {
			get {
				return this.GetMemberValue(nameof(PevnaCastka), ref this._PevnaCastka);
			}
			set {
				this.SetMemberValue(nameof(PevnaCastka), value, ref this._PevnaCastka);
			}
		}

		[AXBindable("Mzdový formulář")]
		public MzdovyFormular MzdovyFormular {
			get {
				return this.GetMemberValue(nameof(MzdovyFormular), ref this._MzdovyFormular);
			}
			set {
				this.SetMemberValue(nameof(MzdovyFormular), value, ref this._MzdovyFormular);
			}
		}

		/// <summary>
		/// Joins Kod and Nazev with a space, e.g. Kod "P01" and Nazev "Montáž" give "P01 Montáž"; a
		/// null Kod interpolates as empty, leaving " Montáž" with a leading space.
		/// </summary>
		public override string DejKratkyPopis()
			=> $"{this.Kod} {this.Nazev}";

		/// <summary>
		/// The base list comes first and Kod and Nazev are appended after it, in that order, even
		/// when either one is null; the detailni flag is only passed on to the base.
		/// </summary>
		public override List<object> DejObjektyKlicovychSlov(bool detailni = true) {
			List<object> vrat = base.DejObjektyKlicovychSlov(detailni);
			vrat.AddRange(new object[] { this.Kod, this.Nazev });
			return vrat;
		}

		[AXBindable("Typ docházky")]
		public TypPrichodOdchod TypDochazky {
			get {
				return this.GetMemberValue(nameof(TypDochazky), ref this._TypDochazky);
			}
			set {
				this.SetMemberValue(nameof(TypDochazky), value, ref this._TypDochazky);
			}
		}

		[AXBindable("Absence")]
		public bool Absence {
			get {
				return this.GetMemberValue(nameof(Absence), ref this._Absence);
			}
			set {
				this.SetMemberValue(nameof(Absence), value, ref this._Absence);
			}
		}

		[AXBindable("Neplacená absence")]
		public bool NeplacenaAbsence {
			get {
				return this.GetMemberValue(nameof(NeplacenaAbsence), ref this._NeplacenaAbsence);
			}
			set {
				this.SetMemberValue(nameof(NeplacenaAbsence), value, ref this._NeplacenaAbsence);
			}
		}

		[AXBindable("Výchozí")]
		public bool Vychozi {
			get {
				return this.GetMemberValue(nameof(Vychozi), ref this._Vychozi);
			}
			set {
				this.SetMemberValue(nameof(Vychozi), value, ref this._Vychozi);
			}
		}

		/// <summary>
		/// The association name is built from nameof values, so renaming the class or the property
		/// changes it, and XPO only pairs it with the other end if that end uses the same name.
		/// </summary>
		[AXBindable("Zaměstnaci"), Association(nameof(PolozkaPrace) + "-" + nameof(Zamestnanci))]
		public XPCollection<ZamestnanecProPolozkuPrace> Zamestnanci
			=> this.GetCollection<ZamestnanecProPolozkuPrace>(nameof(Zamestnanci));

		/// <summary>
		/// The collection is paired with the other end by the literal association name, which must
		/// stay identical on TypUkoluPrace.
		/// </summary>
		[Association("Prace-" + nameof(TypUkoluPrace))]
		public XPCollection<TypUkoluPrace> TypyUkolu
			=> this.GetCollection<TypUkoluPrace>(nameof(TypyUkolu));

		#region member variables
		/// <summary>
		/// Private storage for the properties above; in this class each field is touched only
		/// through the GetMemberValue and SetMemberValue calls of its property.
		/// </summary>
		private DateTime? _PlatnyDo;
		private DateTime? _PlatnyOd;
		private string _EAN;
		private Cinnost _Cinnost;
		private Stredisko _Stredisko;
		private TypProduktu _Typ;
		private string _Nazev2;
		private Jednotka _Jednotka;
		private decimal _CenaVynos;
        private decimal _CenaNaklad;
        private string _Nazev;
        private string _Kod;
		private bool _NeplacenaAbsence;
        private bool _Absence;
        private bool _Vychozi;
        private TypPrichodOdchod _TypDochazky;
        private double _VychoziPocetHodin;
        private decimal _CestovneCenaVynos;
        private decimal _CestovneCenaNaklad;
        private int? _Barva;
        private Produkt _Produkt;
        private Produkt _ProduktCestovne;
        private string _Popis;
        private bool _VyuctovatHodinove;
        private bool _PevnaCastka;
        private MzdovyFormular _MzdovyFormular;
		#endregion
	}
}
