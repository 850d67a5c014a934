/*
 * Holds plain result and settings carriers for loan dialogs, a persistent change-log record,
 * version-change event data, and two document templates with a rights proxy. The change log works
 * in two steps: NactiZmeny copies who, when and which object from the changed DatovyObjekt, then
 * DejPopisZmeny rebuilds one child PopisZmenyObjektu row per logged member. The live object is
 * held only in the non-persistent ObjektZmeny. OnSaving reads it again, so it must be set, which
 * NactiZmeny does, before a save that runs outside Space.IsSaving.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Plain value carrier with no logic: every member is an auto-property, so
	/// default(VysledekDialoguVznikuZApujcky) has false, null and zero in every member.
	/// </summary>
	public struct VysledekDialoguVznikuZApujcky
	{
		public bool PrijatJistinu { get; set; }

		public DateTime? DatumPrijetiJistiny { get; set; }

		public decimal PrijatCastkuJistiny { get; set; }

		public bool JistinaKartou { get; set; }

		public int TisknoutSmlouvu { get; set; }

		public bool TisknoutPrijemJistiny { get; set; }

		public int KlicSestavySmlouvy { get; set; }
		public bool ZobrazitDokladJistiny { get; set; }
	}

	/// <summary>
	/// Plain value carrier like the one above; in a default instance TypVyuctovani holds the enum's
	/// zero value and both amounts are 0m.
	/// </summary>
	public struct VysledekDialoguDokonceniZApujcky
	{
		public bool VratitJistinu { get; set; }

		public decimal VratitCastkuJistiny { get; set; }

		public DateTime? DatumVratkyJistina { get; set; }

		public bool Vyuctovat { get; set; }

		public TypVyuctovaniZapujckyEnum TypVyuctovani { get; set; }

		public DateTime? DatumVyuctovani { get; set; }

		public bool VyuctovatNaFakturu { get; set; }

		public bool VyuctovatNaParagon { get; set; }

		public decimal CastkaHotove { get; set; }

		public decimal CastkaKartou { get; set; }

		public bool TisknoutDL { get; set; }

		public bool TisknoutFV { get; set; }

		public bool TisknoutVratkuJistiny { get; set; }

		public int TisknoutParagon { get; set; }

		public int KlicSestavyParagonu { get; set; }

		public bool StornovatDL { get; set; }

		public bool Fakturovatdl { get; set; }

		public int PocetKopiiFV { get; set; }

		public int KlicSestavyFV { get; set; }

		public int OidZpusobuUhradyFaktury { get; set; }
		public bool ZobrazitDokladJistiny { get; set; }
	}

	/// <summary>
	/// Every member is nullable, so a default instance carries null in each rather than false or
	/// zero, and a reader must handle the unset case.
	/// </summary>
	public struct NastaveniDialoguVyuctovaniZapujcky
	{
		public bool? DefaultFakturovatDL { get; set; }

		public bool? DefaultTiskFV { get; set; }

		public int? PocetKopiiFV { get; set; }

		public bool? DefaultTiskDL { get; set; }

		public int? PocetKopiiDL { get; set; }
	}
}
namespace Alvilia.Aplikace
{
	/// <summary>
	/// One persisted log entry about a single DatovyObjekt. The header holds the user, time,
	/// account, type and Oid, and the Zmeny collection holds one row per changed persistent member.
	/// </summary>
	[DataInfo("Změna objektu")]
	public class ZmenaObjektu : DatovyObjekt
	{
		public enum TypZmenyObjektuEnum
		{
			Založení,
			Úprava,
			Výmaz
		}

		private bool _JeVytvoreni;

		private bool _JeVymaz;

		private DataInfo _TypObjektu;

		private int _OidObjektu;

		/// <summary>
		/// Kept only in memory, so after the record is reloaded this is null. OidObjektu and Zmena
		/// are the persisted copies taken from it.
		/// </summary>
		private DatovyObjekt _ObjektZmeny;

		private string _Zmena;

		private string _MacAdresa;

		private string _PrihlasenyUcet;

		private DateTime _Datum;

		private Uzivatel _Uzivatel;

		private AXGUID _Objekt;

		/// <summary>
		/// Links the entry to the GUID of the changed object's superior object. NactiZmeny leaves
		/// it null when DejNadrizenyObjektCore returns null.
		/// </summary>
		[AXBindable("Objekt")]
		[Association("AXGUID-Zmeny")]
		public AXGUID Objekt
		{
			get
			{
				return GetMemberValue<AXGUID>("Objekt", ref _Objekt);
			}
			set
			{
				SetMemberValue("Objekt", value, ref _Objekt);
			}
		}

		[AXBindable("Typ")]
		[PersistentAlias("Iif(JeVymaz,'Výmaz',JeVytvoreni,'Vznik','Úprava')")]
		public string TypZmeny => AXEvaluateAlias<string>();

		[NonPersistent]
		public DatovyObjekt ObjektZmeny
		{
			get
			{
				return _ObjektZmeny;
			}
			set
			{
				_ObjektZmeny = value;
			}
		}

		public ZmenaObjektu(Session session)
			: base(session)
		{
		}

		/// <summary>
		/// Runs the base logic first. Then, unless the Space is already in its saving phase, it
		/// copies the current Oid and ThisString from ObjektZmeny. Here Zmena becomes ThisString
		/// alone, without the 100-character cut and the " - type (Oid)" suffix that NactiZmeny
		/// builds.
		/// </summary>
		protected override void OnSaving()
		{
			base.OnSaving();
			if (!base.Space.IsSaving)
			{
				OidObjektu = ObjektZmeny.Oid;
				Zmena = ObjektZmeny.ThisString;
			}
		}

		[AXBindable("OidObjektu")]
		public int OidObjektu
		{
			get
			{
				return GetMemberValue("OidObjektu", ref _OidObjektu);
			}
			set
			{
				SetMemberValue("OidObjektu", value, ref _OidObjektu);
			}
		}

		[AXBindable("Typ objektu")]
		public DataInfo TypObjektu
		{
			get
			{
				return GetMemberValue("TypObjektu", ref _TypObjektu);
			}
			set
			{
				SetMemberValue("TypObjektu", value, ref _TypObjektu);
			}
		}

		[AXBindable("Uživatel")]
		public Uzivatel Uzivatel
		{
			get
			{
				return GetMemberValue("Uzivatel", ref _Uzivatel);
			}
			set
			{
				SetMemberValue("Uzivatel", value, ref _Uzivatel);
			}
		}

		[AXBindable("Datum", Mask = "ddd dd.MM.yyyy HH:mm:ss")]
		public DateTime Datum
		{
			get
			{
				return GetMemberValue("Datum", ref _Datum);
			}
			set
			{
				SetMemberValue("Datum", value, ref _Datum);
			}
		}

		[AXBindable("PrihlasenyUcet")]
		public string PrihlasenyUcet
		{
			get
			{
				return GetMemberValue("PrihlasenyUcet", ref _PrihlasenyUcet);
			}
			set
			{
				SetMemberValue("PrihlasenyUcet", value, ref _PrihlasenyUcet);
			}
		}

		[AXBindable("MacAdresa")]
		public string MacAdresa
		{
			get
			{
				return GetMemberValue("MacAdresa", ref _MacAdresa);
			}
			set
			{
				SetMemberValue("MacAdresa", value, ref _MacAdresa);
			}
		}

		[AXBindable("Zmena")]
		public string Zmena
		{
			get
			{
				return GetMemberValue("Zmena", ref _Zmena);
			}
			set
			{
				SetMemberValue("Zmena", value, ref _Zmena);
			}
		}

		/// <summary>
		/// Fills the header from the object about to be saved or deleted. The caller passes
		/// isDeleted because deletion is not read from the object here.
		/// </summary>
		public void NactiZmeny(DatovyObjekt objektu, bool isDeleted)
		{
			Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(base.Session);
			Datum = DateTime.Now;
			ObjektZmeny = objektu;
			TypObjektu = objektu.DataInfo;
			OidObjektu = objektu.Oid;
			// The Windows account name is stored next to the application user, so both identities
			// are logged.
			PrihlasenyUcet = SupervisorCore.WindowsUserName;
			Objekt = objektu.DejNadrizenyObjektCore()?.GUID;
			// The text is built as ThisString, " - ", the declined display name, then the Oid in
			// brackets. If the metadata or the declension gives null, "objektu" is used instead,
			// e.g. ThisString "ABC" with Oid 42 gives "ABC - objektu (42)".
			string text = objektu.ThisString + " - " + (Cestina.VysklonujPodstaneJmeno(SupervisorCore.GetMetadata(objektu.GetType())?.DisplayName, Cestina.PadovaOtazkaEnum.KdoCo, Cestina.CisloEnum.Jednotne) ?? "objektu") + " " + "(" + objektu.Oid + ")";
			// Longer text is cut to its first 100 characters, so for a long ThisString the type
			// name and Oid suffix may be lost.
			if (text != null && text.Length > 100)
			{
				text = text.Substring(0, 100);
			}
			Zmena = text;
			// New objects get no member rows, because DejPopisZmeny is called only when
			// JeVytvoreni is false.
			JeVytvoreni = objektu.IsNew;
			JeVymaz = isDeleted;
			if (!JeVytvoreni)
			{
				DejPopisZmeny(objektu);
			}
		}

		[AXBindable("JeVymaz")]
		public bool JeVymaz
		{
			get
			{
				return GetMemberValue("JeVymaz", ref _JeVymaz);
			}
			set
			{
				SetMemberValue("JeVymaz", value, ref _JeVymaz);
			}
		}

		[AXBindable("JeVytvoreni")]
		public bool JeVytvoreni
		{
			get
			{
				return GetMemberValue("JeVytvoreni", ref _JeVytvoreni);
			}
			set
			{
				SetMemberValue("JeVytvoreni", value, ref _JeVytvoreni);
			}
		}

		[AXBindable("Změny")]
		[Association("ZmenaObjektu-Zmeny")]
		[Aggregated]
		public XPCollection<PopisZmenyObjektu> Zmeny => GetCollection<PopisZmenyObjektu>("Zmeny");

		/// <summary>
		/// Returns the enum's zero value rather than the base class's reasons.
		/// </summary>
		protected override IAXObjectChangedReasonEnum GetNotifyReasons()
		{
			return default(IAXObjectChangedReasonEnum);
		}

		/// <summary>
		/// Rebuilds the member rows for data. Existing rows are deleted first, so calling it again
		/// does not keep rows from an earlier pass. A deleted object ends with no rows at all.
		/// </summary>
		public void DejPopisZmeny(DatovyObjekt data)
		{
			if (Zmeny.Count > 0)
			{
				base.Session.Delete(Zmeny);
			}
			if (!data.IsDeleted)
			{
				// Only values reported as changed are visited. A member is written only if XPO
				// knows it, it is persistent, and it is not marked with NelogovatAttribute.
				// Aliases, non-persistent helpers and opted-out members are skipped.
				foreach (AXValueInfo changedValue in data.Values.GetChangedValues())
				{
					XPMemberInfo memberInfo = ((PersistentBase)data).ClassInfo.FindMember(changedValue.PropertyName);
					if (memberInfo != null && memberInfo.IsPersistent && !memberInfo.HasAttribute(typeof(NelogovatAttribute)))
					{
						ZapisZmenu(changedValue.PropertyName, changedValue.Value, changedValue.OriginalValue);
					}
				}
			}
		}

		/// <summary>
		/// Writes one member's new and old value into the row whose Clen matches clena. If no row
		/// matches, a new PopisZmenyObjektu is created and tied to this entry through ZmenaObjektu,
		/// which puts it into the Zmeny association.
		/// </summary>
		private void ZapisZmenu(string clena, object hodnota, object starahodnota = null)
		{
			PopisZmenyObjektu popisZmenyObjektu = Zmeny.FirstOrDefault((PopisZmenyObjektu x) => x.Clen == clena);
			if (popisZmenyObjektu == null)
			{
				popisZmenyObjektu = new PopisZmenyObjektu(base.Session)
				{
					ZmenaObjektu = this,
					Clen = clena
				};
			}
			// Values are stored as their ToString text and null stays null. For example, a member
			// changed from 3 to 5 stores Hodnota "5" and StaraHodnota "3".
			popisZmenyObjektu.Hodnota = ((hodnota != null) ? hodnota.ToString() : null);
			popisZmenyObjektu.StaraHodnota = ((starahodnota != null) ? starahodnota.ToString() : null);
		}

		/// <summary>
		/// Log entries do not generate a GUID of their own; they point to one only through Objekt.
		/// </summary>
		public override bool GenerujeGUID => false;
	}
}
namespace Alvilia.Aplikace
{
	/// <summary>
	/// Carries the session and the data and program versions as public fields, so handlers read
	/// them directly and can set Handled.
	/// </summary>
	public class ZmenaVerzeEventArgs : EventArgs
	{
		public Session Session;

		public Version VerzeDat;

		public Version VerzeProgramu;

		public bool Handled;
	}
}
namespace Alvilia.Aplikace
{
	/// <summary>
	/// Template for bank documents. Most settings come in pairs: a VariantaDoplneniZSablonyEnum
	/// member (…Varianta) and the value it applies to (…Hodnota). Ucet and BankovniUcet are stored
	/// as plain values without a variant.
	/// </summary>
	[DataInfo("Šablona bankovního dokladu")]
	public class SablonaBankovniDoklad : SablonaDokladu
	{
		private VariantaDoplneniZSablonyEnum _DPBankyVarianta;

		private DruhPohybuBanky _DPBankyHodnota;

		private VariantaDoplneniZSablonyEnum _JeUhradaSaldaVarianta;

		private bool _JeUhradaSaldaHodnota;

		private BankovniUcet _BankovniUcet;

		private Ucet _Ucet;

		private VariantaDoplneniZSablonyEnum _PopisVarianta;

		private string _PopisHodnota;

		[AXBindable("PopisHodnota")]
		public string PopisHodnota
		{
			get
			{
				return GetMemberValue("PopisHodnota", ref _PopisHodnota);
			}
			set
			{
				SetMemberValue("PopisHodnota", value, ref _PopisHodnota);
			}
		}

		[AXBindable("PopisVarianta")]
		public VariantaDoplneniZSablonyEnum PopisVarianta
		{
			get
			{
				return GetMemberValue("PopisVarianta", ref _PopisVarianta);
			}
			set
			{
				SetMemberValue("PopisVarianta", value, ref _PopisVarianta);
			}
		}

		[AXBindable("Účet")]
		public Ucet Ucet
		{
			get
			{
				return GetMemberValue("Ucet", ref _Ucet);
			}
			set
			{
				SetMemberValue("Ucet", value, ref _Ucet);
			}
		}

		[AXBindable("BankovniUcet")]
		public BankovniUcet BankovniUcet
		{
			get
			{
				return GetMemberValue("BankovniUcet", ref _BankovniUcet);
			}
			set
			{
				SetMemberValue("BankovniUcet", value, ref _BankovniUcet);
			}
		}

		[AXBindable("DP banky varianta")]
		public VariantaDoplneniZSablonyEnum DPBankyVarianta
		{
			get
			{
				return GetMemberValue("DPBankyVarianta", ref _DPBankyVarianta);
			}
			set
			{
				SetMemberValue("DPBankyVarianta", value, ref _DPBankyVarianta);
			}
		}

		[AXBindable("DP banky hodnota")]
		public DruhPohybuBanky DPBankyHodnota
		{
			get
			{
				return GetMemberValue("DPBankyHodnota", ref _DPBankyHodnota);
			}
			set
			{
				SetMemberValue("DPBankyHodnota", value, ref _DPBankyHodnota);
			}
		}

		[AXBindable("JeUhradaSaldaVarianta")]
		public VariantaDoplneniZSablonyEnum JeUhradaSaldaVarianta
		{
			get
			{
				return GetMemberValue("JeUhradaSaldaVarianta", ref _JeUhradaSaldaVarianta);
			}
			set
			{
				SetMemberValue("JeUhradaSaldaVarianta", value, ref _JeUhradaSaldaVarianta);
			}
		}

		[AXBindable("JeUhradaSaldaHodnota")]
		public bool JeUhradaSaldaHodnota
		{
			get
			{
				return GetMemberValue("JeUhradaSaldaHodnota", ref _JeUhradaSaldaHodnota);
			}
			set
			{
				SetMemberValue("JeUhradaSaldaHodnota", value, ref _JeUhradaSaldaHodnota);
			}
		}

		/// <summary>
		/// Template rows belong to this template through the "SablonaBV-RadkySablonyBV" association
		/// and are marked PevnaVazba.
		/// </summary>
		[AXBindable("Řádky")]
		[Association("SablonaBV-RadkySablonyBV")]
		[PevnaVazba]
		public XPCollection<SablonaRadekBanky> Radky => GetCollection<SablonaRadekBanky>("Radky");

		public SablonaBankovniDoklad(Session session)
			: base(session)
		{
		}
	}
}
namespace Alvilia.Aplikace
{
	/// <summary>
	/// Template settings for delivery notes: series for invoices and cash documents, report and
	/// copy count for receipts, header/footer takeover flags and transport defaults, all stored
	/// through Get/SetMemberValue.
	/// </summary>
	[DataInfo("Šablona dodací list")]
	public class SablonaDodaciList : SablonaDokladu
	{
		private bool _AutomatickeVystaveniPokladnihoDokladu;

		private RadaDokladu _RadaFakturHodnota;

		private RadaDokladu _RadaPokladnyHodnota;

		private TypDodacihoListuEnum _typDLHodnota;

		private VariantaDoplneniZSablonyEnum _TypDLVarianta;

		private bool _PouzeProduktySkladem;

		private bool _Nezaokrouhlovat;

		private Serializace _ReportProdejky;

		private bool _PrebiratZahlaviZOD;

		private bool _PrebiratZapatiZOD;

		private int? _PocetKopiiSestavyProdejkyPoUlozeni;

		private string _KodRadyFakturHodnota;

		private int _VychoziHodnotaPostuPalikuPriPrepreve;

		private bool _ZasilatFVVPrilozeOznameniOPreprave;

		/// <summary>
		/// ColumnDefaultValue(true) gives the database column a default of true.
		/// </summary>
		[AXBindable("Přebírat záhlaví z OD")]
		[ColumnDefaultValue(true)]
		public bool PrebiratZahlaviZOD
		{
			get
			{
				return GetMemberValue("PrebiratZahlaviZOD", ref _PrebiratZahlaviZOD);
			}
			set
			{
				SetMemberValue("PrebiratZahlaviZOD", value, ref _PrebiratZahlaviZOD);
			}
		}

		[AXBindable("Přebírat zápatí z OD")]
		[ColumnDefaultValue(true)]
		public bool PrebiratZapatiZOD
		{
			get
			{
				return GetMemberValue("PrebiratZapatiZOD", ref _PrebiratZapatiZOD);
			}
			set
			{
				SetMemberValue("PrebiratZapatiZOD", value, ref _PrebiratZapatiZOD);
			}
		}

		[AXBindable("Report prodejky")]
		public Serializace ReportProdejky
		{
			get
			{
				return GetMemberValue("ReportProdejky", ref _ReportProdejky);
			}
			set
			{
				SetMemberValue("ReportProdejky", value, ref _ReportProdejky);
			}
		}

		[AXBindable("Vytisknout po uložení prodejky kopií")]
		public int? PocetKopiiSestavyProdejkyPoUlozeni
		{
			get
			{
				return GetMemberValue("PocetKopiiSestavyProdejkyPoUlozeni", ref _PocetKopiiSestavyProdejkyPoUlozeni);
			}
			set
			{
				SetMemberValue("PocetKopiiSestavyProdejkyPoUlozeni", value, ref _PocetKopiiSestavyProdejkyPoUlozeni);
			}
		}

		[AXBindable("Automaticky vystavit pokladní doklad?")]
		public bool AutomatickeVystaveniPokladnihoDokladu
		{
			get
			{
				return GetMemberValue("AutomatickeVystaveniPokladnihoDokladu", ref _AutomatickeVystaveniPokladnihoDokladu);
			}
			set
			{
				SetMemberValue("AutomatickeVystaveniPokladnihoDokladu", value, ref _AutomatickeVystaveniPokladnihoDokladu);
			}
		}

		[AXBindable("Řada FV hodnota")]
		public RadaDokladu RadaFakturHodnota
		{
			get
			{
				return GetMemberValue("RadaFakturHodnota", ref _RadaFakturHodnota);
			}
			set
			{
				SetMemberValue("RadaFakturHodnota", value, ref _RadaFakturHodnota);
			}
		}

		[AXBindable("Kód řady FV")]
		public string KodRadyFakturHodnota
		{
			get
			{
				return GetMemberValue("KodRadyFakturHodnota", ref _KodRadyFakturHodnota);
			}
			set
			{
				SetMemberValue("KodRadyFakturHodnota", value, ref _KodRadyFakturHodnota);
			}
		}

		[AXBindable("Řada pokladních dokladů hodnota")]
		public RadaDokladu RadaPokladnyHodnota
		{
			get
			{
				return GetMemberValue("RadaPokladnyHodnota", ref _RadaPokladnyHodnota);
			}
			set
			{
				SetMemberValue("RadaPokladnyHodnota", value, ref _RadaPokladnyHodnota);
			}
		}

		[AXBindable("typDL")]
		public TypDodacihoListuEnum TypDLHodnota
		{
			get
			{
				return GetMemberValue("TypDLHodnota", ref _typDLHodnota);
			}
			set
			{
				SetMemberValue("TypDLHodnota", value, ref _typDLHodnota);
			}
		}

		/// <summary>
		/// The member name passed to Get/SetMemberValue is the property name, not the backing
		/// field's name, so renaming the field alone does not change the stored member.
		/// </summary>
		[AXBindable("Výchozí hodnota počtu balíku pří přepravě")]
		public int VychoziHodnotaPoctuPalikuPriPrepreve
		{
			get
			{
				return GetMemberValue("VychoziHodnotaPoctuPalikuPriPrepreve", ref _VychoziHodnotaPostuPalikuPriPrepreve);
			}
			set
			{
				SetMemberValue("VychoziHodnotaPoctuPalikuPriPrepreve", value, ref _VychoziHodnotaPostuPalikuPriPrepreve);
			}
		}

		[AXBindable("TypDLVarianta")]
		public VariantaDoplneniZSablonyEnum TypDLVarianta
		{
			get
			{
				return GetMemberValue("TypDLVarianta", ref _TypDLVarianta);
			}
			set
			{
				SetMemberValue("TypDLVarianta", value, ref _TypDLVarianta);
			}
		}

		[AXBindable("Zasílat FV v příloze oznámení o přepravě")]
		public bool ZasilatFVVPrilozeOznameniOPreprave
		{
			get
			{
				return GetMemberValue("ZasilatFVVPrilozeOznameniOPreprave", ref _ZasilatFVVPrilozeOznameniOPreprave);
			}
			set
			{
				SetMemberValue("ZasilatFVVPrilozeOznameniOPreprave", value, ref _ZasilatFVVPrilozeOznameniOPreprave);
			}
		}

		/// <summary>
		/// The column is declared non-nullable with a database default of false, so stored rows
		/// always hold a value.
		/// </summary>
		[AXBindable("Nezaokrouhlovat")]
		[ColumnDefaultValue(false)]
		[Nullable(false)]
		public bool Nezaokrouhlovat
		{
			get
			{
				return GetMemberValue("Nezaokrouhlovat", ref _Nezaokrouhlovat);
			}
			set
			{
				SetMemberValue("Nezaokrouhlovat", value, ref _Nezaokrouhlovat);
			}
		}

		[AXBindable("Pouze produkty skladem")]
		public bool PouzeProduktySkladem
		{
			get
			{
				return GetMemberValue("PouzeProduktySkladem", ref _PouzeProduktySkladem);
			}
			set
			{
				SetMemberValue("PouzeProduktySkladem", value, ref _PouzeProduktySkladem);
			}
		}

		public SablonaDodaciList(Session session)
			: base(session)
		{
		}

		/// <summary>
		/// Second constructor that builds the template from an AXSpace instead of a Session.
		/// </summary>
		public SablonaDodaciList(AXSpace dataSpace)
			: base(dataSpace)
		{
		}
	}
	/// <summary>
	/// Rights object registered through AXProxy for SablonaDodaciList.
	/// </summary>
	[AXProxy(new Type[] { typeof(SablonaDodaciList) })]
	internal class SablonaDodaciListRights : AXDataRight
	{
		public SablonaDodaciListRights(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		// Both branches return RightEnum.Editace, so every property name and every data argument,
		// null included, gets Editace.
		protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
		{
			RightEnum result = RightEnum.Editace;
			if (data is SablonaDodaciList)
			{
				return RightEnum.Editace;
			}
			return result;
		}
	}
}
