using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using DevExpress.XtraRichEdit;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Aplikace;
using System.Collections;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System.Collections.Concurrent;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Helpers;

namespace Alvilia.Aplikace
{
	public class HledacekInfo : AXLookupInfo
	{
		static Dictionary<string, Image> Obrazky = new Dictionary<string, Image>();
		private string _nazevSloupceSObrazkem;
		private Dictionary<System.Type, string> ObrazkyTypu { get; set; }
		public bool? _MaObrazek = null;
		public ChovaniDatVAplikaci ChovaniDat;
		public bool MaObrazek
		{
			get
			{
				// A set image column turns images on, but the per-type image map below is still
				// built, because GetImage(Type) reads it.
				if (NazevSloupceSObrazkem != null)
					_MaObrazek = true;
				// The type-to-image map is built once, on first access, from the metadata of every
				// default lookup type. Types without an image name get no entry.
				if (ObrazkyTypu == null)
				{
					ObrazkyTypu = new Dictionary<System.Type, string>();
					foreach (System.Type type in GetDefaultLookupTypes())
					{
						var metadata = Control.Form.DataSpace.GetIAXObjectMetaData(type);
						if (metadata != null)
						{
							var nazevObrazku = metadata.GetImageName();
							if (nazevObrazku != null)
							{
								ObrazkyTypu.Add(type, nazevObrazku);
								_MaObrazek = true;
							}
						}
					}
					// When no image column is set and no type has an image, the result is cached
					// as false so the map is not rebuilt.
					if (!_MaObrazek.HasValue)
					{
						_MaObrazek = false;
					}
				}
				return _MaObrazek.Value;
			}
		}

		/// <summary>
		/// Nastaví že sloupec obrázkem je bude načítat v hledáčku
		/// </summary>
		public string NazevSloupceSObrazkem
		{
			get { return _nazevSloupceSObrazkem; }
			set { _nazevSloupceSObrazkem = value; }
		}

		bool rychlyPristupKFiltruHledacku;
		/// <summary>
		/// Indikuje že je v hledáčku povolen rychlý přístup na filtr hledáčku
		/// </summary>
		public bool RychlyPristupKFiltruHledacku
		{
			// Any caller criteria enables the quick filter access regardless of the stored flag.
			get { return UserCriteria != null || rychlyPristupKFiltruHledacku; }
			set { rychlyPristupKFiltruHledacku = value; }
		}

		public string NazevSerializaceHledacku { get; set; }

		/// <summary>
		/// Je zavoláno jako reakce na vytvoření nového prvku z hledáčku
		/// </summary>
		public event AfterDataCreatedHandler PoPridaniRadkuZHledacku;
		/// <summary>
		/// Je zavoláno jako reakce na vytvoření nového prvku
		/// </summary>
		/// <param name="data">vytvořený prvek</param>
		/// <param name="original">původní prvek</param>
		public override void AfterDataCreated(object data, object original)
		{
			base.AfterDataCreated(data, original);
			if (PoPridaniRadkuZHledacku != null)
				PoPridaniRadkuZHledacku(data, original);
		}

		/// <summary>
		/// Název filtru hledáčku
		/// </summary>
		public string NazevFiltruHledacku { get; set; } = "Filtr hledáčku";

		/// <summary>
		/// Informace a chování Hledáčku
		/// </summary>
		/// <param name="forControl">Ovládací prvek hledačku</param>
		public HledacekInfo(IAXInteractive forControl) : base(forControl)
		{

		}

		/// <summary>
		/// Rychlé vyhledání položky
		/// </summary>
		/// <param name="text">Text předaný z textboxu</param>
		/// <param name="mi"></param>
		/// <returns>Oid nalezeného prvku</returns>
		public override object FastLookup(string text, AXMemberInfo mi)
		{
			if (DataType == typeof(Subjekt))
			{
				// For Subjekt, the typed text is compared exactly to the company ID number of
				// Firma records. The first match's Oid is returned, or the default value when
				// nothing matches.
				return (from x in DataSpace.Session.Query<Firma>() where x.Ico == text select x.Oid).FirstOrDefault();
			}
			return base.FastLookup(text, mi);
		}

		protected override IList<System.Type> GetDefaultLookupTypes()
		{
			ChovaniDatVAplikaci chovaniDat = ChovaniAplikace.DejChovaniDatVAplikaci(DataType);
			if(chovaniDat!=null)
			{
				return chovaniDat.DejTypyDatZalozitelnych(Control);
			}
			return base.GetDefaultLookupTypes();
		}

		public override CriteriaOperator GetCriteria()
		{
			ArrayList typ = new ArrayList();
			CriteriaOperator cokoliv = null;
			// The list is always empty here, so no type filter is added. The result is the
			// access-rights criteria combined with UserCriteria.
			if (typ.Count > 0)
			{
				cokoliv = new InOperator("GUID.DataInfo.Oid", typ) ;
			}
			cokoliv &= DataSpace.GetIAXObjectRights(DataType)?.GetTypeCriteria();
			return cokoliv & UserCriteria;
		}

		/// <summary>
		/// Criteria předané z uživatelovo ovládacího prvku, kde se Hledáček používá
		/// </summary>
		public CriteriaOperator UserCriteria
		{
			get
			{
				CriteriaOperator result = null;
				if (Control is IAXLookupInfoProvider)
				{
					result = ((IAXLookupInfoProvider) Control).Criteria;
				}
				// The info's own Criteria is combined with the criteria supplied by the hosting
				// control, if that control provides any.
				return Criteria & result;
			}
		}

		/// <summary>
		/// Zjistí asynchronně počet korespondujících objektů s parametrem filter
		/// </summary>
		/// <param name="numberOfAlreadyFoundRecords"></param>
		/// <param name="filter">filtr podle kterého je vyhledáno</param>
		/// <param name="callback">Metoda zpracovávající výsledek a je volaná po načtení</param>
		public override void GetDataCountAsync(string filter, int numberOfAlreadyFoundRecords, AsyncLoadObjectsCallback callback)
		{
			int nasobekPoctuHodnot = TopReturnedFullTextRecords;
			// The count is only queried once the loaded rows reach TopReturnedFullTextRecords,
			// because below that the list already holds every match. A null callback means nobody
			// would receive the count, so no query runs.
			if (callback != null && numberOfAlreadyFoundRecords >= nasobekPoctuHodnot)
			{
				XPView view = new XPView(HledacekSession, DataType) {Criteria = GetGetCriteriaWithFilter(filter)};
				view.AddProperty("Pocet", "Count()");
				view.LoadAsync(callback);
			}
		}

		public override string GetImage(System.Type type)
		{
			string nazevObrazku;
			if (type != null && MaObrazek && ObrazkyTypu.TryGetValue(type, out nazevObrazku))
			{
				return nazevObrazku;
			}
			return base.GetImage(type);
		}

		public override string GetImage(object key)
		{
			if (key is int)
			{
				System.Type typ = SupervisorKlasikCore.DejTypDat((int)key);
				if (typ != null)
					return GetImage(typ);
			}
			return base.GetImage(key);
		}

		public override string GetImage(IAXDataDescription value, bool forobject=false)
		{
			if (value != null)
			{
				object obrazek;
				if (forobject)
				{
					// A data object has no ObrazekTypu member of its own: its GUID stores DejObrazekTypu.
					obrazek = value is DatovyObjekt datovyObjekt ? datovyObjekt.DejObrazekTypu() : value.GetValue("ObrazekTypu");
				}
				else
				{
					obrazek = value.GetValue(NazevSloupceSObrazkem);
				}
				if (obrazek is string)
					return (string)obrazek;
				else if (obrazek is Color)
				{
					Color c = (Color)obrazek;
					// A colour is passed on as "c#" followed by its ARGB integer, so callers can
					// tell it apart from an image name.
					return "c#" + c.ToArgb().ToString();
				}
				// When the row has no usable image value, the image falls back to the one for the
				// row's data type.
				return GetImage(value.DataType);
			}
			return base.GetImage(value);
		}

		/// <summary>
		/// Vrací objekt vybraný v hledáčku. Pokud se jedná o prvek typu IAXDataDescription, je automaticky konvertován na objektový typ
		/// </summary>
		/// <param name="lookedUp">Předaný vyhledaný prvek</param>
		/// <returns>Vybraný prvek v hledáčku</returns>
		public override object GetLookedUpObject(object lookedUp)
		{
			// Data behaviour may first map the picked value using the parent member and object.
			// This runs before the conversions below, so it sees the raw value.
			if (ChovaniDat != null && ParentObject != null)
			{
				lookedUp = ChovaniDat.UrciVyhledanouHodnotu(lookedUp, ParentObject.Value.AsMember, ParentObject.Value.OfObject);
			}
			if (lookedUp is ViewRecord)
			{
				DevExpress.Xpo.Metadata.XPClassInfo ci = DataSpace.Session.GetClassInfo(DataType);
				// A view row is turned into the persistent object by reading its key column. A row
				// with a null key stays a ViewRecord.
				var oid = ((ViewRecord)lookedUp)[ci.KeyProperty.Name];
				if (oid != null)
					lookedUp = DataSpace.Session.GetObjectByKey(DataType, oid);
			}
			if (lookedUp is IAXDataDescription)
			{
				lookedUp = ((IAXDataDescription)lookedUp).GetDataObject(DataSpace);
			}
			if (CustomLookedUpObject != null)
			{
				var args = new CustomLookedUpValueArgs() { VyhledanaHodnota = lookedUp };
				CustomLookedUpObject(this, args);
				// A handler only replaces the result when it sets Handled. Otherwise the converted
				// value is returned.
				if (args.Handled)
					return args.PredanaHodnota;
			}
			return lookedUp;
		}
		/// <summary>
		/// Handler na uživatelem předpřipravenou hodnotu, kterou chce vrátit jako důsledek výběru v hledáčku.
		/// Použije se pokud se provedou úpravy v prvku "pod" hledáčkem
		/// </summary>
		/// <param name="info">Předaná informace o prvku hledáčku</param>
		/// <param name="value">Hodnota pro uživatele</param>
		public delegate void CustomLookedUpValueHandler(HledacekInfo info, CustomLookedUpValueArgs value);
		public event CustomLookedUpValueHandler CustomLookedUpObject;

		public delegate void AfterDataCreatedHandler(object data, object original);

		private CriteriaOperator GetGetCriteriaWithFilter(string filter)
		{
			var criteria = GetCriteria();
			if (!string.IsNullOrWhiteSpace(filter))
			{
				// A single typed character matches only display texts that start with it. A
				// substring match on one character would return too many rows.
				if (filter.Length == 1 && Metadata is Metadata)
				{
					criteria &= new FunctionOperator(FunctionOperatorType.StartsWith, new[] {
						CriteriaOperator.Parse("ThisString"),
						filter
					});
				}
				else if (Metadata.KeywordsProperty == null)
				{
					if (Metadata.GenerateGUID)
					{
						criteria &= filter.GetFulltextCriteria("GUID.KlicovaSlova");
					}
					else
					{
						criteria &= new FunctionOperator(FunctionOperatorType.Contains, new[] {
							CriteriaOperator.Parse("ThisString"),
							filter
						});
					} 
				}
				else
				{
					criteria &= filter.GetFulltextCriteria(((Metadata)Metadata).KeywordsProperty);
				}
			}
			// On PostgreSQL the whole criteria is passed through a lower-casing conversion. An
			// empty criteria is skipped, so the indexer on the result is only used when there is
			// something to convert.
			if (SupervisorCore.DatabaseType == SupervisorCore.AXDatabaseTypeEnum.PosgreSQL && !object.Equals(criteria, default))
			{
				criteria = AXDatalayer.CriteriaToLower1(criteria)[0];
			}
			return criteria;
		}

		public string KdeHledat { get; set; }
		/// <summary>
		/// Řadí hledáček podle zadané hodnoty.
		/// </summary>
		public string KdeRadit { get; set; }
		/// <summary>
		/// Specifikuje na základě jakých parametrů se má řadit
		/// </summary>
		public Tuple<string, LookupInfoSortingTypeEnum>[] Razeni { get; set; }
		/// <summary>
		/// Session, která slouží pouze k pro hledáček a nezapisuje do ní.
		/// </summary>
		public static Session HledacekSession
		{
			get 
			{
				// One shared, lazily created session serves every instance for reads only. The
				// getter is not synchronised.
				if (hledacekSession == null)
					hledacekSession = SupervisorCore.GetTSSession(15, AutoCreateOption.SchemaAlreadyExists, null, "HledacekSession");
				return hledacekSession;
			}
		}
		static Session hledacekSession = null;
		/// <summary>
		/// Vyhledá všechny objekty, které splňují kritérium a pole naplní danými informacemi podle nastavených vlastností hledačky
		/// </summary>
		/// <param name="data">Předaný parametr</param>
		/// <param name="filter">Filtr</param>
		/// <returns>Vhodné objekty pro hledáček</returns>
		/// <param name="topReturnedRecords">Maximální počet načtených záznamů</param>
		public override System.Collections.IList GetDataList(object data=null, string filter=null, int topReturnedRecords = 200)
		{
			// A list from the base class takes precedence over the view built here.
			var s = base.GetDataList(data, filter, topReturnedRecords);
			if (s != null)
				return s;
			if (DataType != null)
			{
				int pocetZaznamu = topReturnedRecords;
				var criteria = GetGetCriteriaWithFilter(filter);
				XPView view = new XPView(HledacekSession, DataType);
				// Zero or a negative count leaves the view without a row limit.
				if (pocetZaznamu > 0)
					view.TopReturnedRecords = pocetZaznamu;
				// Columns are cleared on every call, because the view's properties are rebuilt
				// from the current settings.
				Columns.Clear();
				view.AddProperty("Oid");
				view.AddProperty("DataInfo.Oid");
				// ObjectType.Oid is only added when the class has that member, because adding a
				// missing property would fail.
				if (view.ObjectClassInfo.Members.Any((x) => x.Name == "ObjectType"))
					view.AddProperty("ObjectType.Oid");
				view.AddProperty("GUID.Typ");
				if (NazevSloupceSObrazkem != null)
					view.AddProperty("GUID.ObrazekTypu", NazevSloupceSObrazkem);
				if (SloupecSCislem != null)
					view.AddProperty("Number", SloupecSCislem);
				if (SloupecSPostfixemCisla != null)
					view.AddProperty("NumberPostfix", SloupecSPostfixemCisla);
				if (SloupecDalsiInfo != null)
					view.AddProperty("Info", SloupecDalsiInfo);
				string sloupecNazev = "GUID.FulltextPopis";
				if (NazevZobrazovanehoSloupce != null)
					sloupecNazev = NazevZobrazovanehoSloupce;
				view.AddProperty("ThisString", sloupecNazev);
				var razeni = Razeni;
				var orderingProperty = KdeRadit ?? sloupecNazev;
				// Without a keywords property, rows whose display text starts with the filter sort
				// first: they get a leading space and the rest a leading 'x', so an ascending sort
				// puts every space-prefixed row ahead. For filter "ab", "abc" becomes " abc" and
				// "xab" becomes "xxab", so "abc" comes before "xab".
				if (Metadata.KeywordsProperty == null) // Bez vlastnosti klíčových slov se hledáček řadí na dvě skupiny (začínající textem a obsahující text)
					orderingProperty = KdeRadit ?? "iif(startswith(ThisString,'" + filter?.Replace("'", "''") + "'),' '+ThisString,'x'+ThisString)";
				// A caller-set Razeni replaces this default ordering entirely, including the
				// starts-with grouping above.
				if (razeni == null)
					razeni = new[] { new Tuple<string, LookupInfoSortingTypeEnum>(orderingProperty, LookupInfoSortingType) };
				foreach (var razeniSloupec in razeni)
				{
					// Every sort column is added under the same "Ordering" name, is not fetched
					// and is not grouped. It serves only to sort, in the order the Razeni entries
					// are listed.
					view.AddProperty("Ordering", razeniSloupec.Item1, false, false, razeniSloupec.Item2 == LookupInfoSortingTypeEnum.Descending ? DevExpress.Xpo.SortDirection.Descending : DevExpress.Xpo.SortDirection.Ascending);
				}
				view.Criteria = criteria;
				// The returned XPView is the data list itself, and its rows are what
				// GetLookedUpObject later receives.
				return view;
			}
			return null;
		}

		/// <summary>
		/// Nastavuje název sloupce s náhradou za název prvku, který se zobrazí v hledáčku
		/// </summary>
		public string NazevZobrazovanehoSloupce { get; set; }
		/// <summary>
		/// Nastavuje číselný sloupec, který se zobrazuje jako druhý v seznamu
		/// </summary>
		public string SloupecSCislem { get; set; }
		/// <summary>
		/// Nastavuje sloupec s doplňkovými informacemi, který se zobrazuje jako třetí
		/// </summary>
		public string SloupecDalsiInfo { get; set; }
		/// <summary>
		/// Nastavuje sloupec s textem, který se zobrazuje vpravo od čísla
		/// </summary>
		public string SloupecSPostfixemCisla { get; set; }
	}

	public class HodnotaVstupujiciDoPopisuAtribute : Attribute
	{
		public HodnotaVstupujiciDoPopisuAtribute()
		{
		}
	}
}
