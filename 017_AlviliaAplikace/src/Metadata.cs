using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Metadata popisující účel, vlastnosti a hodnoty daného datového typu (<see cref="Type"/>).
	/// </summary>
	public class Metadata : Torravio.Framework.AXMetadata, IAXPopisObjektuProvider
	{
		/// <summary>
		/// One lock object is shared by every Metadata instance, so dictionary creation in
		/// GetDictionary is serialized across all data types, not just within this one.
		/// </summary>
		private static object Lock = new object();

		/// <summary>
		/// Metadata pro zadaný datový typ.
		/// </summary>
		/// <param name="type"></param>
		public Metadata(Type type) : base(type)
		{
			// A property marked with KeywordsAttribute takes precedence over the field name given
			// by the attribute on the type. If neither is present, KeywordsProperty stays null.
			string name = Members.Values.Where(x => x.PropertyInfo?.GetCustomAttribute<KeywordsAttribute>() != null).FirstOrDefault()?.Name
				??
				(type.GetCustomAttribute<KeywordsAttribute>()?.NazevPoleSFulltextem == null ? null : type.GetCustomAttribute<KeywordsAttribute>()?.NazevPoleSFulltextem);
			_KeywordsProperty = name;
		}


		/// <summary>
		/// Název datového typu pro prezentaci uživateli. Pokud je potřeba jiný název nez pro vypis, nastavte v modelu. Vypisy pak maji vlastni metodu GetDisplayMember
		/// </summary>
		public override string DisplayName
		{
			get
			{
				var dataInfoAttribute = DataType.GetCustomAttribute<DataInfoAttribute>();
				return dataInfoAttribute != null ? 
					Cestina.VysklonujPodstaneJmeno(dataInfoAttribute.DisplayName, Cestina.PadovaOtazkaEnum.KdoCo, Cestina.CisloEnum.Jednotne) : Cestina.VysklonujPodstaneJmeno(base.DisplayName, Cestina.PadovaOtazkaEnum.KdoCo, Cestina.CisloEnum.Jednotne);
			}
		}
		private readonly string _KeywordsProperty;


        /// <summary>
        /// Definuje property nesenou <see cref="Type"/> pro fulltextové vyhledávání.
        /// Definovaná pomocí atributu <see cref="KeywordsAttribute"/>.
        /// </summary>
        /// <overloads>
        /// Definuje property nesenou <see cref="Type"/> pro fulltextové vyhledávání.
        /// </overloads>
        /// <returns>Název definované property.</returns>
        public override string KeywordsProperty => _KeywordsProperty;

		private bool? generateGuid = null;
		/// <summary>
		/// Definuje, zda bude do tabulky <see cref="Type"/> přidávána property GUID
		/// pro definování vztahů s jinými databázovými typy.
		/// </summary>
		/// <overloads>
		/// Definuje, zda bude do tabulky <see cref="Type"/> přidávána property GUID
		/// pro definování vztahů s jinými databázovými typy.
		/// </overloads>
		/// <returns>True, pokud bude typu <see cref="Type"/> generováno GUID, jinak false.</returns>
		public override bool GenerateGUID
		{
			get
			{
				if (generateGuid == null)
				{
					// A throwaway instance is created only to read GenerujeGUID. The session is
					// disposed right away, and the answer is cached for the life of this metadata.
					using (var s = Torravio.Framework.SupervisorCore.GetSession())
					{
						var ent = Activator.CreateInstance(DataType, s) as DatovyObjekt;
						// Types whose instance is not a DatovyObjekt are treated as not generating
						// a GUID.
						generateGuid = ent == null ? false : ent.GenerujeGUID;
					}
				}
				return generateGuid.Value;
			}
		}


		private string sorting;
		/// <summary>
		/// Definuje property nesenou <see cref="Type"/> pro řazení. Jediná property v této množině bude vždy výchozí.
		/// Definovaná pomocí atributu <see cref="PoradiAttribute"/>.
		/// </summary>
		/// <overloads>
		/// Definuje property nesenou <see cref="Type"/> pro řazení.
		/// </overloads>
		/// <returns>Název definované property.</returns>
		public override string GetSorting()
		{
			if (sorting == null)
			{
				sorting = Members.Where(x => x.Value.PropertyInfo?.GetCustomAttribute<PoradiAttribute>() != null).Select(x => x.Value.Name).FirstOrDefault();
				if (sorting == null)
					sorting = "";
			}
			// An empty string marks that the lookup already ran and found no field with
			// PoradiAttribute, so the reflection scan runs only once per instance while callers
			// still receive null.
			return sorting == "" ? null : sorting;
		}

		private ObrazekAttribute obrazektypu;
		public override string GetImageName(string propertyName = null, Torravio.Framework.IAXDataDescription data = null)
		{
			var name = base.GetImageName(propertyName, data);
			if (name == null)
			{
				// Any Doklad subtype that has no image from the base class gets the fixed name
				// "Template", even when a property name is given.
				if (typeof(Doklad).IsAssignableFrom(DataType))
					return "Template";
				if (propertyName != null)
				{
					return GetMemberRecursive(propertyName)?.Image;
				}
				else if (obrazektypu != null)
					return obrazektypu.NazevObrazku;
				else
				{
					// When the type has no ObrazekAttribute, an attribute with a null image name
					// is stored. This keeps the reflection lookup from repeating while the method
					// still returns null.
					obrazektypu = DataType.GetCustomAttribute<ObrazekAttribute>() ?? new ObrazekAttribute(null);
					return obrazektypu.NazevObrazku;
				}
			}
			return name;
		}

		private string DejCestuKNazvu(string propertyName)
		{
			// For a dotted path, the last member is dropped unless the path mentions GUID. Without
			// a dot, only the ThisString marker is stripped, and null passes through unchanged.
			if (propertyName?.Contains(".") == true && !propertyName.Contains("GUID")) //pokud už obsahuje cestu k cílovému poli
				propertyName = propertyName.RemoveLastPathMember();
			else
				propertyName = propertyName?.Replace("ThisString", "");
			return propertyName;
		}
		#region Pojmenování
		/// <summary>
		/// Získá pojmenování datového typu nebo jeho jednotlivého pole.
		/// </summary>
		/// <param name="propertyName">Název datového pole nebo null, pokud je požadováno pojmenování datového typu.</param>
		/// <param name="shortname"></param>
		/// <returns>Pojmenování datového typu nebo jeho datového pole s nazvem <paramref name="propertyName"/>.</returns>
		/// <overloads>
		/// Získá pojmenování datového typu nebo jeho jednotlivého pole.
		/// </overloads>
		public override string GetDisplayMember(string propertyName, bool shortname = false)
		{
			// A model-defined name from DejNazvyClenuDat ranks below a name the user set on the
			// member, but above the member's own DisplayName.
			var nazev = DejNazvyClenuDat(propertyName);
			if (propertyName == null || propertyName == "ThisString")
				return DisplayName;

			//pokud je to cesta, tak je jejím posledním prvkem pole, pro které to chceme zjistit
			if (propertyName.Contains(".")) //je to cesta k náhledu
			{
				var autokompletace = propertyName.GetLastPathMember();                         //název náhledu
				var propertyNameZjednoduseno = propertyName.RemoveLastPathMember(); //název pole náhledu
				AXMemberInfo object2 = GetMemberRecursive(propertyNameZjednoduseno);
				Torravio.Framework.AXMetadata xp = object2?.GetMemberMetadata();//metadata objektu náhledu
				//pokud není název autokompletace nebo zobrazovací pole náhledu
				if ("ThisString" == autokompletace ||
					xp?.GetMask() == autokompletace)
				{
					if (object2?.IsUserDisplayName == true || nazev == null)
					{
						return object2?.DisplayName;
					}
				}
			}
			AXMemberInfo object1 = GetMemberRecursive(propertyName);
			if (object1?.IsUserDisplayName == true)
				return object1.DisplayName;
			if (nazev != null)
				return nazev.Nazev;
			return object1?.DisplayName
				?? propertyName;
		}

		/// <summary>
		/// Získá pojmenování datového pole.
		/// </summary>
		/// <param name="propertyName">Název datového pole.</param>
		/// <returns></returns>
		public override string GetLongDisplayMember(string propertyName)
		{
			var nazev = DejNazvyClenuDat(propertyName);
			if (propertyName == null || propertyName == "ThisString")
				return DisplayName;
			AXMemberInfo object1 = GetMemberRecursive(propertyName);

			// A path caption joins the reference member's caption and the target field's caption
			// with " - ". The second part is added only when the reference caption differs from
			// the target field's name.
			if (propertyName.Contains(".")) //je to cesta k náhledu
			{
				var ret = GetMemberRecursive(propertyName.RemoveLastPathMember())?.DisplayName;

				if (object1 != null && object1.Name != "ThisString")
				{
					if (ret != object1?.Name)
						ret += " - " + object1.DisplayName;
				}
				return ret;
			}

			// Collection members are declined into the nominative plural, so a list column reads
			// as plural even when the member caption is singular.
			if (object1?.CollectionType != null)
				return Cestina.VysklonujPodstaneJmeno(object1.DisplayName, Cestina.PadovaOtazkaEnum.KdoCo, Cestina.CisloEnum.Mnozne);

			if (object1?.IsUserDisplayName == true)
				return object1?.DisplayName;
			if (nazev != null)
				return nazev.Nazev;

			return object1?.DisplayName ?? propertyName;
		}

		/// <summary>
		/// Získá zkrácené pojmenování datového pole, koncepčně je vhodné pro zobrazení v tabulce.
		/// </summary>
		/// <param name="propertyName">Název datového pole.</param>
		/// <returns></returns>
		public override string GetShortDisplayMember(string propertyName)
		{
			var nazev = DejNazvyClenuDat(propertyName);
			if (propertyName == null || propertyName == "ThisString")
				return DisplayName;
			// je to cesta k náhledu
			if (propertyName.Contains(".")) 
			{
				var autokompletace = propertyName.GetLastPathMember();                //název autokompletace
				var propertyNameZjednoduseno = propertyName.RemoveLastPathMember();
				AXMemberInfo MemberRecursive = GetMemberRecursive(propertyNameZjednoduseno); //info o autokompletaci  
				var propertyMetadata  = MemberRecursive?.GetMemberMetadata(); //metadata o autokompletaci 

				//pokud je autokompletace
				//pokud je v cestě k vypisovanému display fieldu posledním fieldem DisplayProperty metadat autokompletace
				var zobrazovaciPole = propertyMetadata?.DisplayProperty?.Name;
				// This mirrors GetDisplayMember, but it compares the last path member with the
				// DisplayProperty of the referenced type rather than with its mask.
				if (zobrazovaciPole == autokompletace || autokompletace == "ThisString")
				{
					if (MemberRecursive?.IsUserShortDisplayName == true || nazev == null)//vraci zkratku udanou v modelu
						return MemberRecursive?.ShortDisplayName;
				}
			}
			AXMemberInfo mi = GetMemberRecursive(propertyName);
			if (mi?.IsUserShortDisplayName == true)
				return mi.ShortDisplayName;
			if (nazev != null)
				return nazev.Zkratka;
			// Falls back to the full caption when neither the user nor the model defines an
			// abbreviation.
			return GetDisplayMember(propertyName, true)  //zkratka nebo displayName s vypustenim hvezdicky
				?? mi?.ShortDisplayName //rovnou s hvezdickou
				?? propertyName;
		}
		
		#endregion

		#region XPDictionary

		private static XPDictionary getdict() { return Torravio.Framework.SupervisorCore.GetXPDictionary(false); }

		private Dictionary<string, AXDictionaryMetadata> dicts = new Dictionary<string, AXDictionaryMetadata>();
		/// <summary>
		/// Získá slovník <see cref="XPDictionary"/>, ve kterém je <see cref="Type"/> definován.
		/// </summary>
		/// <param name="logika"></param>
		/// <returns>Instance <see cref="XPDictionary"/> pro konkrétní instanci <see cref="Type"/>.</returns>
		public override XPDictionary GetXPDictionary(string logika = null)
		{
			// A null logic name is treated as the empty string, so GetXPDictionary(null) and
			// GetXPDictionary("") share one cached dictionary entry.
			return GetDictionary(logika ?? "")?.Dictionary ?? base.GetXPDictionary(logika);
		}
		/// <summary>
		/// Získá slovník <see cref="XPDictionary"/>, ve kterém je <see cref="Type"/> definován.
		/// </summary>
		/// <returns>Instance <see cref="XPDictionary"/> pro konkrétní instanci <see cref="Type"/>.</returns>
		internal AXDictionaryMetadata GetDictionary(DatovyProstor prostor)
		{
			return GetDictionary(prostor?.Logika ?? "");
		}
		private AXDictionaryMetadata GetDictionary(string logika)
		{
			AXDictionaryMetadata dict;
			lock (Lock)
			{
				// The entry is built and added inside the lock, so each logic name gets exactly
				// one AXDictionaryMetadata per type even when several threads ask at once.
				if (!dicts.TryGetValue(logika, out dict))
				{
					dict = new AXDictionaryMetadata();
					dict.Dictionary = Torravio.Framework.SupervisorCore.GetXPDictionary(false);
					dict.Logika = logika;
					dict.UrcujiciTypDatLogiky = DataType;
					dict.Metadata = this;
					dict.PoZadaniTypuLogiky();
					dicts.Add(logika, dict);
				}
			}
			return dict;
		}

		#endregion

		#region DefaultPrezentace

		public virtual PopisNazvu DejNazvyClenuDat(string propertyName)
		{
			return null;
		}

		public override string LookupSerializationName => "Hledáček";



		public override string GetMask(string propertyName = null, object data = null)
		{
			// Only a plain member name that refers to another class takes that class's mask. Paths
			// and ordinary fields go to the base class.
			if (propertyName?.Contains(".") == false)
			{
				var xd = GetMemberRecursive(propertyName);
				if (xd?.IsClassInfoProvider == true)
				{
					return xd.GetMemberMetadata()?.GetMask();
				}
			}
			if (propertyName == null)
				return  ThisMemberInfo?.Mask ?? DisplayProperty?.Name;
			return base.GetMask(propertyName, data);
		}
		#endregion

		#region Tasks

		public override Torravio.Framework.AXFormTask ListTask
		{
			get
			{
				// A role with no default task right sees no list screen at all, whatever attribute
				// or automatic task would otherwise apply.
				if (Role.RolePrihlasenehouzivatele.VychoziPravoKUloham == 0)
					return null;
				var ret = base.ListTask;
				if (ret == null)
				{
					var uloha = DataType.GetCustomAttribute<UlohaSeznamuAttribute>();
					// Resolution order is an explicit UlohaSeznamuAttribute, then the automatic
					// code-list task for CiselnikAttribute types, then the automatic book task.
					if (uloha != null)
						ret = uloha.Uloha;
					else if (DataType.GetCustomAttribute<CiselnikAttribute>() != null)
						ret = Torravio.Framework.SupervisorCore.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Ciselnik, DataType));
					else
						ret = Torravio.Framework.SupervisorCore.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Kniha, DataType));
				}
				var ulohaCast1 = ret as Uloha;
				// A resolved Uloha to which the signed-in role has right 0 is hidden by returning
				// null. Tasks that are not Uloha pass through without this check.
				if (ulohaCast1 != null && Role.RolePrihlasenehouzivatele.DejPravo(ulohaCast1) == 0)
					return null;
				return ret;
			}
		}

		public bool JeCiselnik => DataType.GetCustomAttribute<CiselnikAttribute>() != null;

		public override Torravio.Framework.AXFormTask DetailTask
		{
			get
			{
				var ret = base.DetailTask;
				if (ret == null)
				{
					var uloha = DataType.GetCustomAttribute<UlohaDetailuAttribute>();
					if (uloha != null)
						ret = uloha.Uloha;
					//spec náhled na karty - vytvoř je
					var ciselnik = DataType.GetCustomAttribute<CiselnikAttribute>();
					// Code lists without a card get no automatic detail task. All other types get
					// the document task when JeDoklad holds, or the card task otherwise.
					if (ciselnik == null || ciselnik.MaKartu)
					{
						if (AplikaceHelperCore.JeDoklad(DataType))
							ret = Torravio.Framework.SupervisorCore.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Doklad, DataType));
						else
							ret = Torravio.Framework.SupervisorCore.GetTaskByName(AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta, DataType));
					}
				}
				var ulohaCast1 = ret as Uloha;
				if (ulohaCast1 != null && Role.RolePrihlasenehouzivatele.DejPravo(ulohaCast1) == 0)
					return null;
				return ret;
			}
		}
		#endregion

		private DataInfo _dataInfo;
		/// <summary>
		/// When no value has been assigned, DataInfo is looked up again on every read and is not
		/// cached.
		/// </summary>
		public DataInfo DataInfo { get => _dataInfo ?? SupervisorKlasikCore.DejDataInfo(DataType); set => _dataInfo = value; }

		#region Popis objektu

		public virtual string DejKratkyPopisObjektu(object data, DefinicePopisuObjektu vzorec = null)
		{
			if (vzorec != null)
				return vzorec.DejPopisObjektu(data);

			string ret = null;
			// Without a template, only DatovyObjekt instances have a short description. Any other
			// data yields null.
			if (ret == null && data is DatovyObjekt)
				return (data as DatovyObjekt).DejKratkyPopis();
			return ret;
		}
		public virtual string DejDlouhyPopisObjektu(object data, DefinicePopisuObjektu vzorec = null)
		{
			// A supplied template always wins. Without one, the model description from DataInfo is
			// tried first, and the object's own description is used only when that gives null.
			if (vzorec != null)
				return vzorec.DejPopisObjektu(data);

			string ret = null;
			if (data is DatovyObjekt && (data as DatovyObjekt).DataInfo != null)
				ret = (data as DatovyObjekt).DataInfo.DejPopisObjektu(TypPopisuObjektuEnum.Dlouhy, data);//prohledá model
			if (ret == null && data is DatovyObjekt)
				return (data as DatovyObjekt).DejDlouhyPopis();
			return ret;
		}
		public virtual string DejKlicovaSlovaObjektu(object data, DefinicePopisuObjektu vzorec = null)
		{
			if (vzorec != null)
				return vzorec.DejPopisObjektu(data);

			string ret = null;
			if (data is DatovyObjekt && (data as DatovyObjekt).DataInfo != null)
				ret = (data as DatovyObjekt).DataInfo.DejPopisObjektu(TypPopisuObjektuEnum.KlicovaSlova, data);//prohledá model
			if (ret == null && data is DatovyObjekt)
				return (data as DatovyObjekt).DejKlicovaSlova();
			return ret;
		}
		#endregion

		#region Default metadata
		DataInfo _DefaultDataInfo;

		/// <summary>
		/// Definuje výchozí dolezite informace o danem typu (napriklad nema byt mozne mazat zaznamy atd.)
		/// </summary>
		public DataInfo DefaultDataInfo => _DefaultDataInfo ?? (_DefaultDataInfo = SupervisorKlasikCore.DejDataInfo(DataType));

		/// <summary>
		/// Vrátí popis objektu daného typu
		/// </summary>
		/// <param name="typ"></param>
		/// <param name="data"></param>
		/// <param name="nazevPopisu"></param>
		/// <returns></returns>
		public string DejPopisObjektu(TypPopisuObjektuEnum typ, object data, string nazevPopisu = null)
		{
			// Only the Jiny type takes nazevPopisu into account, and it yields null when the type
			// has no default DataInfo.
			if (typ == TypPopisuObjektuEnum.Kratky)
				return DejKratkyPopisObjektu(data);
			else if (typ == TypPopisuObjektuEnum.Dlouhy)
				return DejDlouhyPopisObjektu(data);
			else if (typ == TypPopisuObjektuEnum.KlicovaSlova)
				return DejKlicovaSlovaObjektu(data);
			else if (typ == TypPopisuObjektuEnum.Jiny)
				if (DefaultDataInfo != null)
					return DefaultDataInfo.DejPopisObjektu(typ, data, nazevPopisu);
			return null;
		}

		/// <summary>
		/// Vrátí popis objektu daného typu podle definice popisu
		/// </summary>
		/// <param name="d"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public string DejPopisObjektu(DefinicePopisuObjektu d, object data)
		{
			return d.DejPopisObjektu(data);
		}

		/// <summary>
		/// For Jiny the template is evaluated directly. An enum value not handled here returns
		/// null.
		/// </summary>
		public string DejPopisObjektuPodleVzorce(DefinicePopisuObjektu vzorec, DatovyObjekt data)
		{
			switch (vzorec.Typ)
			{
				case TypPopisuObjektuEnum.Kratky:
					return DejKratkyPopisObjektu(data, vzorec);
				case TypPopisuObjektuEnum.Dlouhy:
					return DejDlouhyPopisObjektu(data, vzorec);
				case TypPopisuObjektuEnum.KlicovaSlova:
					return DejKlicovaSlovaObjektu(data, vzorec);
				case TypPopisuObjektuEnum.Jiny:
					return vzorec.DejPopisObjektu(data);
			}
			return null;
		}

		#endregion

		#region AliasyPraNove
		/// <summary>
		/// Builds one alias per description name defined for the type. Each alias takes the
		/// greatest Popis among the descriptions with that name that belong to the record.
		/// </summary>
		public override List<Torravio.Framework.PersistentAliasInfo> GetPersistentAliases()
		{
			List<Torravio.Framework.PersistentAliasInfo> popisy = new List<Torravio.Framework.PersistentAliasInfo>();
			foreach (var pp in SupervisorKlasikCore.DejPopisyTypu(DataType))
			{
				popisy.Add(new Torravio.Framework.PersistentAliasInfo
				{
					Name = pp.Item1,
					Expression = $"GUID.Popisy[DefinicePopisu.Nazev='{pp.Item1?.Replace("'", "''")}'].Max(Popis)",
				});
			}
			return popisy;
		}

		public virtual void AfterMetadateSet(DataInfo item)
		{
		}
		#endregion

		/// <summary>
		/// Clears both cached DataInfo values so they are loaded again from the database on next
		/// access. The dictionary cache in dicts is left untouched.
		/// </summary>
		internal void ResetDatabaseReferences()
		{
			_dataInfo = null;
			_DefaultDataInfo = null;
		}
	}

	/// <summary>
	/// Generic varianta pro přístup ke statickým proměnným v datových objektech
	/// <code>Metadata.GetMetadata(typeof(datovytyp)).Members;</code> ~
	/// <code>Metadata&lt;datovytyp&gt;.Members;</code>
	/// </summary>
	/// <typeparam name="T">Datový objekt.</typeparam>
	public class Metadata<T> : Metadata
		where T : DatovyObjekt
	{
		/// <summary>
		/// Instance Metadata pro zadaný typ.
		/// </summary>
		public Metadata() : base(typeof(T)) { }
	}
}
