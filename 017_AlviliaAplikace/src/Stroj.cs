/*
 * Persistent record of one machine, held in a DevExpress XPO session through the DatovyObjekt
 * base. Most members are plain properties that read and write through GetMemberValue and
 * SetMemberValue. The others are associated collections of work entries, product movements and
 * service orders, plus read-only aggregates computed from service orders and trips. DejKratkyPopis
 * and DejDlouhyPopis build display text from the code, the name and the linked Majetek.
 * DejObjektyKlicovychSlov gathers the values listed as the object's keywords. StrojValidace reacts
 * to edits of these properties: it keeps JeVyrazen and DatumVyrazeni in step and fills Kod and
 * Produkt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Transactions;
using DevExpress.Data.Filtering;
using Alvilia.Komunikace.Core;
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Stroj")]
	public class Stroj : DatovyObjekt
	{
		/// <summary>
		/// XPO builds both new and loaded instances through this Session constructor, so it must
		/// stay free of logic; defaults belong in AfterConstruction.
		/// </summary>
		public Stroj(Session session) : base(session) { }

		/// <summary>
		/// XPO calls AfterConstruction only for newly created objects, not for ones loaded from the
		/// database, so this default applies just once at creation. When the StrojDefaultVlastni
		/// setting is on, CiziStroj keeps its default of false.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
			if (!SupervisorKlasikCore.Nastaveni.StrojDefaultVlastni)
			{
				CiziStroj = true;
            }
		}

        /// <summary>
        /// One side of the Stroj-PohybyPrace association. XPO pairs it with the reference on
        /// PohybPrace declared under the same association name, so renaming one side requires
        /// renaming the other.
        /// </summary>
        [Association("Stroj-PohybyPrace")]
        [AXBindable("Pohyby")]
        public XPCollection<PohybPrace> PohybyPrace
        {
            get { return GetCollection<PohybPrace>(nameof(PohybyPrace)); }
        }

        private bool _VykazujePraci;
        [AXBindable("Vykazuje práci")]
        public bool VykazujePraci
        {
            get { return GetMemberValue(nameof(VykazujePraci), ref _VykazujePraci); }
            set { SetMemberValue(nameof(VykazujePraci), value, ref _VykazujePraci); }
        }
        
        private string _KlicoveSlova;
		/// <summary>
		/// Stored with room for up to 4000 characters.
		/// </summary>
		[Size(4000), NeKopirovat, Keywords]
		[AXBindable("Klíčová slova")]
		[Nelogovat]
		public string KlicovaSlova
		{
			get { return GetMemberValue(nameof(KlicovaSlova), ref _KlicoveSlova); }
			set { SetMemberValue(nameof(KlicovaSlova), value, ref _KlicoveSlova); }
		}

		/// <summary>
		/// Starts from the base list and always appends the identifying values: code, name,
		/// supplier code, both serial numbers and the registration plate. With detailni true, the
		/// default, it also appends the asset, the three free texts, the description, the
		/// acquisition note and the owner. Values are added without null checks, so unset members
		/// appear in the list as nulls.
		/// </summary>
		public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
		{
			List<object> lst = base.DejObjektyKlicovychSlov(detailni); 
			lst.AddRange(new List<object>() {Kod, Nazev, KodDodavatele, VyrobniCislo, VyrobniCislo2, RegZnacka});
			
			if (detailni)
			{
				lst.AddRange(new List<object>() { Majetek, Text1, Text2, Text3, Popis, PoznamkaPorizeni, Subjekt});
            }
			return lst;
		}
		
		private string _Kod;
		/// <summary>
		/// Indexed in the database. StrojValidace warns when another machine has the same code
		/// after trimming and ignoring case, and fills it from VyrobniCislo while it is blank.
		/// </summary>
		[AXBindable("Kód"), Indexed, MainDisplay()]
		public string Kod
		{
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

		private string _Zkratka;
		[AXBindable]
		public string Zkratka
		{
            get { return GetMemberValue(nameof(Zkratka), ref _Zkratka); }
            set { SetMemberValue(nameof(Zkratka), value, ref _Zkratka); }
        }

		private bool _VykazujeJizdy;
		[AXBindable("Kniha jízd")]
		public bool VykazujeJizdy
		{
            get { return GetMemberValue(nameof(VykazujeJizdy), ref _VykazujeJizdy); }
            set { SetMemberValue(nameof(VykazujeJizdy), value, ref _VykazujeJizdy); }
        }

		/// <summary>
		/// When set, DejKratkyPopis and DejDlouhyPopis build their text from this asset's
		/// registration plate and name instead of Kod and Nazev.
		/// </summary>
		private Majetek _Majetek;
		[AXBindable]
		public Majetek Majetek
		{
            get { return GetMemberValue(nameof(Majetek), ref _Majetek); }
            set { SetMemberValue(nameof(Majetek), value, ref _Majetek); }
        }
		
		
		/// <summary>
		/// Takes precedence over Kod in both descriptions whenever it is not blank or whitespace.
		/// </summary>
		private string _KodDodavatele;
		[AXBindable("Kód dodavatele")]
		public string KodDodavatele
		{
            get { return GetMemberValue(nameof(KodDodavatele), ref _KodDodavatele); }
            set { SetMemberValue(nameof(KodDodavatele), value, ref _KodDodavatele); }
        }

		private string _Text1;
		[AXBindable]
		public string Text1
		{
            get { return GetMemberValue(nameof(Text1), ref _Text1); }
            set { SetMemberValue(nameof(Text1), value, ref _Text1); }
        }

		private string _Text2;
		[AXBindable]
		public string Text2
		{
            get { return GetMemberValue(nameof(Text2), ref _Text2); }
            set { SetMemberValue(nameof(Text2), value, ref _Text2); }
        }

		private string _Text3;
		[AXBindable]
		public string Text3
		{
            get { return GetMemberValue(nameof(Text3), ref _Text3); }
            set { SetMemberValue(nameof(Text3), value, ref _Text3); }
        }

		private TypPrace _TypPrace;
		[AXBindable]
		public TypPrace TypPrace
		{
            get { return GetMemberValue(nameof(TypPrace), ref _TypPrace); }
            set { SetMemberValue(nameof(TypPrace), value, ref _TypPrace); }
        }

		private PolozkaPrace _VychoziPrace;
		[AXBindable]
		public PolozkaPrace VychoziPrace
		{
            get { return GetMemberValue(nameof(VychoziPrace), ref _VychoziPrace); }
            set { SetMemberValue(nameof(VychoziPrace), value, ref _VychoziPrace); }
        }

		/// <summary>
		/// Travel price kept as a cost side here and a revenue side below, in the same way as the
		/// hourly CenaHodNaklad and CenaHodVynos pair.
		/// </summary>
		private decimal _CestovneCenaNaklad;
		[AXBindable("Cestovné cena náklad")]
		public decimal CestovneCenaNaklad
		{
            get { return GetMemberValue(nameof(CestovneCenaNaklad), ref _CestovneCenaNaklad); }
            set { SetMemberValue(nameof(CestovneCenaNaklad), value, ref _CestovneCenaNaklad); }
        }

		private decimal _CestovneCenaVynos;
		[AXBindable("Cestovné cena výnos")]
		public decimal CestovneCenaVynos
		{
            get { return GetMemberValue(nameof(CestovneCenaVynos), ref _CestovneCenaVynos); }
            set { SetMemberValue(nameof(CestovneCenaVynos), value, ref _CestovneCenaVynos); }
        }

		private string _Nazev;
		[AXBindable("Název")]
		public string Nazev
		{
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

		/// <summary>
		/// Choosing a series makes StrojValidace copy its Produkt into Produkt. Validation fails
		/// when the series and the machine point at different products.
		/// </summary>
		private Serie _Serie;
		[AXBindable("Série")]
		public Serie Serie
		{
            get { return GetMemberValue(nameof(Serie), ref _Serie); }
            set { SetMemberValue(nameof(Serie), value, ref _Serie); }
        }

		private decimal _PorizovaciCena;
		/// <summary>
		/// Mask n0 displays the value with group separators and no decimal places, so 1234567.8 is
		/// shown rounded as 1,234,568 with culture-dependent separators.
		/// </summary>
		[AXBindable(Mask = "n0")]
		public decimal PorizovaciCena
		{
            get { return GetMemberValue(nameof(PorizovaciCena), ref _PorizovaciCena); }
            set { SetMemberValue(nameof(PorizovaciCena), value, ref _PorizovaciCena); }
        }

		private double _ObjemNadrze;
		[AXBindable("Objem nádrže", Mask = "n0")]
		public double ObjemNadrze
		{
            get { return GetMemberValue(nameof(ObjemNadrze), ref _ObjemNadrze); }
            set { SetMemberValue(nameof(ObjemNadrze), value, ref _ObjemNadrze); }
        }

		private DateTime? _DatumKoupe;
		[AXBindable("Datum koupě")]
		public DateTime? DatumKoupe
		{
            get { return GetMemberValue(nameof(DatumKoupe), ref _DatumKoupe); }
            set { SetMemberValue(nameof(DatumKoupe), value, ref _DatumKoupe); }
        }

		private DateTime? _DatumVyroby;
		[AXBindable("Datum výroby")]
		public DateTime? DatumVyroby
		{
            get { return GetMemberValue(nameof(DatumVyroby), ref _DatumVyroby); }
            set { SetMemberValue(nameof(DatumVyroby), value, ref _DatumVyroby); }
        }

		private DateTime? _DatumZarazeni;
		[AXBindable("Datum zařazení")]
		public DateTime? DatumZarazeni
		{
            get { return GetMemberValue(nameof(DatumZarazeni), ref _DatumZarazeni); }
            set { SetMemberValue(nameof(DatumZarazeni), value, ref _DatumZarazeni); }
        }

		/// <summary>
		/// Kept in step with JeVyrazen by StrojValidace: any date sets JeVyrazen to true, and
		/// clearing the date sets it to false.
		/// </summary>
		private DateTime? _DatumVyrazeni;
		[AXBindable("Datum vyřazení")]
		public DateTime? DatumVyrazeni
		{
            get { return GetMemberValue(nameof(DatumVyrazeni), ref _DatumVyrazeni); }
            set { SetMemberValue(nameof(DatumVyrazeni), value, ref _DatumVyrazeni); }
        }

		private string _DuvodVyrazeni;
		[AXBindable("Důvod vyřazení")]
		public string DuvodVyrazeni
		{
            get { return GetMemberValue(nameof(DuvodVyrazeni), ref _DuvodVyrazeni); }
            set { SetMemberValue(nameof(DuvodVyrazeni), value, ref _DuvodVyrazeni); }
        }

		private decimal _CenaVyrazeni;
		[AXBindable("Cena vyřazení")]
		public decimal CenaVyrazeni
		{
            get { return GetMemberValue(nameof(CenaVyrazeni), ref _CenaVyrazeni); }
            set { SetMemberValue(nameof(CenaVyrazeni), value, ref _CenaVyrazeni); }
        }

		/// <summary>
		/// Setting this flag while DatumVyrazeni is empty makes StrojValidace fill in today's date.
		/// Clearing the flag leaves any existing date in place.
		/// </summary>
		private bool _JeVyrazen;
		[AXBindable("Je vyřazen")]
		public bool JeVyrazen
		{
            get { return GetMemberValue(nameof(JeVyrazen), ref _JeVyrazen); }
            set { SetMemberValue(nameof(JeVyrazen), value, ref _JeVyrazen); }
        }

		private DateTime? _DatumPristiServisniProhlidky;
		[AXBindable("Příští servisní prohlídka")]
		public DateTime? DatumPristiServisniProhlidky
		{
            get { return GetMemberValue(nameof(DatumPristiServisniProhlidky), ref _DatumPristiServisniProhlidky); }
            set { SetMemberValue(nameof(DatumPristiServisniProhlidky), value, ref _DatumPristiServisniProhlidky); }
        }

		private DateTime? _DatumJineKontroly1;
		[AXBindable]
		public DateTime? DatumJineKontroly1
		{
            get { return GetMemberValue(nameof(DatumJineKontroly1), ref _DatumJineKontroly1); }
            set { SetMemberValue(nameof(DatumJineKontroly1), value, ref _DatumJineKontroly1); }
        }
		
		private DateTime? _DatumJineKontroly2;
		[AXBindable]
		public DateTime? DatumJineKontroly2
		{
            get { return GetMemberValue(nameof(DatumJineKontroly2), ref _DatumJineKontroly2); }
            set { SetMemberValue(nameof(DatumJineKontroly2), value, ref _DatumJineKontroly2); }
        }
		
		private DateTime? _DatumJineKontroly3;
		[AXBindable]
		public DateTime? DatumJineKontroly3
		{
            get { return GetMemberValue(nameof(DatumJineKontroly3), ref _DatumJineKontroly3); }
            set { SetMemberValue(nameof(DatumJineKontroly3), value, ref _DatumJineKontroly3); }
        }
		
		private DateTime? _DatumJineKontroly4;
		[AXBindable]
		public DateTime? DatumJineKontroly4
		{
            get { return GetMemberValue(nameof(DatumJineKontroly4), ref _DatumJineKontroly4); }
            set { SetMemberValue(nameof(DatumJineKontroly4), value, ref _DatumJineKontroly4); }
        }
		
		
		private DateTime? _DatumJineKontroly5;
		[AXBindable]
		public DateTime? DatumJineKontroly5
		{
            get { return GetMemberValue(nameof(DatumJineKontroly5), ref _DatumJineKontroly5); }
            set { SetMemberValue(nameof(DatumJineKontroly5), value, ref _DatumJineKontroly5); }
        }
				

		private Subjekt _Subjekt;
		/// <summary>
		/// Shown as the owner and included only in the detailed keyword list.
		/// </summary>
		[AXBindable("Vlastník")]
		public Subjekt Subjekt
		{
            get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); }
            set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
        }


		private string _RegZnacka;
		[AXBindable("Reg. značka")]
		public string RegZnacka
		{
            get { return GetMemberValue(nameof(RegZnacka), ref _RegZnacka); }
            set { SetMemberValue(nameof(RegZnacka), value, ref _RegZnacka); }
        }

		private DateTime? _ZarukaDo;
		[AXBindable("Záruka do")]
		public DateTime? ZarukaDo
		{
            get { return GetMemberValue(nameof(ZarukaDo), ref _ZarukaDo); }
            set { SetMemberValue(nameof(ZarukaDo), value, ref _ZarukaDo); }
        }

		/// <summary>
		/// StrojValidace copies this into Kod while Kod is blank. A value already used by another
		/// machine only produces a warning dialog; the value is still accepted.
		/// </summary>
		private string _VyrobniCislo;
		[AXBindable("Výrobní číslo")]
		public string VyrobniCislo
		{
            get { return GetMemberValue(nameof(VyrobniCislo), ref _VyrobniCislo); }
            set { SetMemberValue(nameof(VyrobniCislo), value, ref _VyrobniCislo); }
        }

		private string _VyrobniCislo2;
		[AXBindable("Výrobní číslo 2")]
		public string VyrobniCislo2
		{
            get { return GetMemberValue(nameof(VyrobniCislo2), ref _VyrobniCislo2); }
            set { SetMemberValue(nameof(VyrobniCislo2), value, ref _VyrobniCislo2); }
        }

		/// <summary>
		/// Set to true for every new machine in AfterConstruction unless the StrojDefaultVlastni
		/// setting is on.
		/// </summary>
		private bool _CiziStroj;
		[AXBindable("Cizí stroj")]
		public bool CiziStroj
		{
            get { return GetMemberValue(nameof(CiziStroj), ref _CiziStroj); }
            set { SetMemberValue(nameof(CiziStroj), value, ref _CiziStroj); }
        }
		

		private decimal _CenaHodNaklad;
		[AXBindable("Cena náklad/hod")]
		public decimal CenaHodNaklad
		{
            get { return GetMemberValue(nameof(CenaHodNaklad), ref _CenaHodNaklad); }
            set { SetMemberValue(nameof(CenaHodNaklad), value, ref _CenaHodNaklad); }
        }

		private decimal _CenaHodVynos;
		[AXBindable("Cena výnos/hod")]
		public decimal CenaHodVynos
		{
            get { return GetMemberValue(nameof(CenaHodVynos), ref _CenaHodVynos); }
            set { SetMemberValue(nameof(CenaHodVynos), value, ref _CenaHodVynos); }
        }
		
		/// <summary>
		/// Service orders of this machine. StavTachometru, DobaProvozu and Motohodiny aggregate
		/// over the same ServisniZakazka rows, matched by Stroj.Oid.
		/// </summary>
		[Association("Stroj-Servis")]
		[AXBindable]
		public XPCollection<ServisniZakazka> Servis
		{
			get { return GetCollection<ServisniZakazka>(nameof(Servis)); }
		}
		
		/// <summary>
		/// Highest odometer reading among this machine's service orders. In the alias, ^ refers to
		/// this Stroj. The type is int?, so a machine without readings can yield null.
		/// </summary>
		[PersistentAlias("[<ServisniZakazka>][Stroj.Oid == ^.Oid].Max(StavTachometru)")]
		[AXBindable("Stav tachometru")]
		public int? StavTachometru
		{
			get { return AXEvaluateAliasCached<int?>(); }
		}
		
		/// <summary>
		/// The getter does not evaluate the alias. It runs a LINQ query over ServisniZakazka for
		/// this Oid, takes the longest DobaProvozu, and caches the result under the property name
		/// through GetCachedValue.
		/// </summary>
		[PersistentAlias("[<ServisniZakazka>][Stroj.Oid == ^.Oid].Max(DobaProvozu)")]
		[AXBindable("Doba provozu")]
		public TimeSpan? DobaProvozu
		{
			get
			{
				return GetCachedValue<TimeSpan?>(nameof(DobaProvozu), () => Session.Query<ServisniZakazka>().Where(x => x.Stroj.Oid == Oid).Max(x => x.DobaProvozu));
			}
		}

		/// <summary>
		/// The getter converts DobaProvozu to hours, so a span of 1 day 6 hours gives 30.0. When
		/// there is no span it returns 0, not null.
		/// </summary>
		[PersistentAlias("[<ServisniZakazka>][Stroj.Oid == ^.Oid].Max(DobaProvozu) / 3600")]
		[AXBindable]
		public double? Motohodiny
		{
			get { return DobaProvozu?.TotalHours ?? 0; }
		}
		
		/// <summary>
		/// One side of the Stroj-PohybProduktu association. It is paired by that name with the
		/// reference on PohybProduktu.
		/// </summary>
		[Association("Stroj-PohybProduktu")]
		[AXBindable("Pohyby produktu")]
		public XPCollection<PohybProduktu> PohybyProduktu
		{
			get { return GetCollection<PohybProduktu>(nameof(PohybyProduktu)); }
		}
		
		/// <summary>
		/// Has no backing field; the value goes through the parameterless GetMemberValue and
		/// SetMemberValue. StrojValidace fills it from Serie.Produkt whenever a series is chosen.
		/// </summary>
		[AXBindable]
		public Produkt Produkt
		{
			get { return GetMemberValue<Produkt>(); }
			set { SetMemberValue(value); }
		}
		
		/// <summary>
		/// Highest trip end odometer across Jizda records whose Vykaz belongs to this machine. It
		/// is separate from StavTachometru, which reads service orders instead of trips.
		/// </summary>
		[PersistentAlias("[<Jizda>][Vykaz.Stroj.Oid == ^.Oid].Max(StavTachometruKmKonec)")]
		[AXBindable("Konec Km")]
		public int? KonecKm
		{
			get
			{
				return AXEvaluateAliasCached<int?>();
			}
		}

		/// <summary>
		/// With an asset, it joins the non-blank values of Zkratka, the asset's plate and the
		/// asset's name with " - "; for example, "T1", an empty plate and "Traktor" give "T1 -
		/// Traktor". Without an asset, it uses the supplier code, or Kod when that is blank, then
		/// the abbreviation, or Nazev when that is blank; for example, a blank KodDodavatele,
		/// "S01", a blank Zkratka and "Bagr" give "S01 - Bagr".
		/// </summary>
		public override string DejKratkyPopis()
		{
			if (Majetek != null) return String.Join(" - ", new[] { Zkratka, Majetek.RegistracniZnacka, Majetek.Nazev }.Where(x => !String.IsNullOrWhiteSpace(x)));
			return (!String.IsNullOrWhiteSpace(KodDodavatele) ? KodDodavatele : Kod) + " - " + (String.IsNullOrWhiteSpace(Zkratka) ? Nazev : Zkratka);
		}

		/// <summary>
		/// Identical to the short text when an asset is linked. Otherwise it always pairs the
		/// supplier code or Kod with Nazev and ignores Zkratka.
		/// </summary>
		public override string DejDlouhyPopis()
		{
			if (Majetek != null) return DejKratkyPopis();
            return (!String.IsNullOrWhiteSpace(KodDodavatele) ? KodDodavatele : Kod) + " - " + Nazev;
        }
        
        

		private string _Popis;
		/// <summary>
		/// Stored with room for up to 1024 characters. It appears only in the detailed keyword
		/// list.
		/// </summary>
		[AXBindable]
		[Size(1024)]
		public string Popis
		{
            get { return GetMemberValue(nameof(Popis), ref _Popis); }
            set { SetMemberValue(nameof(Popis), value, ref _Popis); }
        }

		private decimal _UcetniNaklad;
		[AXBindable("Účetní náklad")]
		public decimal UcetniNaklad
		{
            get { return GetMemberValue(nameof(UcetniNaklad), ref _UcetniNaklad); }
            set { SetMemberValue(nameof(UcetniNaklad), value, ref _UcetniNaklad); }
        }

		[AXBindable("Pořízení pozn.")]
		private string _PoznamkaPorizeni;
		[AXBindable("Pořízení pozn.")]
		public string PoznamkaPorizeni
		{
            get { return GetMemberValue(nameof(PoznamkaPorizeni), ref _PoznamkaPorizeni); }
            set { SetMemberValue(nameof(PoznamkaPorizeni), value, ref _PoznamkaPorizeni); }
        }
		
		private Stredisko _Stredisko;
		[AXBindable("Středisko")]
		public Stredisko Stredisko
		{
            get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }
		
		/// <summary>
		/// Like Produkt, it has no backing field and is stored through the parameterless member
		/// accessors.
		/// </summary>
		[AXBindable("Šablona servisnich úkonů")]
		public SablonaServisnichUkonu SablonaServisnichUkonu
		{
			get { return GetMemberValue<SablonaServisnichUkonu>(); }
			set { SetMemberValue(value); }
		}
    }
}
