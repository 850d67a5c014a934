using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Datový objekt aplikace: základ všech obchodních objektů (doklady, subjekty, produkty, ...).
    /// Nese klíč Oid, vazbu na globální identitu <see cref="AXGUID"/> (popisy, klíčová slova, obrázek,
    /// složka dokumentů), popisy objektu, klíčová slova a kopírování do jiného objektu.
    /// </summary>
    [NonPersistent]
    public abstract class DatovyObjekt : AXDataObject
    {
        #region Konstruktory

        public DatovyObjekt()
        {
        }

        public DatovyObjekt(Session session) : base(session)
        {
        }

        #endregion

        #region Klíč a globální identita

        private int _Oid;

        [Key(true)]
        [AXBindable("Oid")]
        public int Oid
        {
            get => _Oid;
            set => SetPropertyValue(nameof(Oid), ref _Oid, value);
        }

        private AXGUID _GUID;

        /// <summary>
        /// Globální identita záznamu; jen u typů, které <see cref="GenerujeGUID"/>.
        /// </summary>
        [AXBindable("GUID")]
        [NeKopirovat]
        [Nelogovat]
        public AXGUID GUID
        {
            get => GetMemberValue(nameof(GUID), ref _GUID);
            set => SetMemberValue(nameof(GUID), value, ref _GUID);
        }

        /// <summary>
        /// Hodnota globální identity, null bez GUID.
        /// </summary>
        [PersistentAlias("GUID.GUID")]
        public Guid? Guid => GUID?.GUID;

        /// <summary>
        /// Krátký popis záznamu z globální identity (náhled detailu jej čte podle jména), null bez GUID.
        /// </summary>
        [PersistentAlias("GUID.KratkyPopis")]
        public string KratkyPopis => GUID?.KratkyPopis;

        /// <summary>
        /// Datum poslední změny záznamu z globální identity, null bez GUID.
        /// </summary>
        [PersistentAlias("GUID.DatumPoslZmeny")]
        public DateTime? DatumPosledniZmeny => GUID?.DatumPoslZmeny;

        /// <summary>
        /// Fotogalerie záznamu (podsložka jeho složky označená jako fotogalerie); chybějící se založí,
        /// pokud záznam složku má nebo ji lze vytvořit.
        /// </summary>
        public Slozka DejFotogalerii()
        {
            var fotogalerie = GUID?.Slozka?.Podslozky.FirstOrDefault(x => x.JeFotogalerie);
            if (fotogalerie == null && GUID != null)
            {
                GUID.VytvorSlozkuObjektuPokudPotreba();
                if (GUID.Slozka != null)
                {
                    fotogalerie = new Slozka(Session)
                    {
                        Nazev = "Fotogalerie",
                        JeFotogalerie = true,
                        Nadslozka = GUID.Slozka
                    };
                }
            }
            return fotogalerie;
        }

        /// <summary>
        /// Zda se pro záznamy typu zakládá globální identita <see cref="AXGUID"/>.
        /// </summary>
        [NonPersistent]
        public virtual bool GenerujeGUID => true;

        public override Guid? GetGuid()
        {
            return GUID?.GUID;
        }

        /// <summary>
        /// Globální identita záznamu; chybějící se založí (u typů, které ji generují).
        /// </summary>
        public AXGUID GetAXGUID()
        {
            if (GUID == null && GenerujeGUID)
                GUID = new AXGUID(GetType(), Session) { Objekt = this, DatumZalozeni = DateTime.Now };
            return GUID;
        }

        /// <summary>
        /// Obnoví popisy globální identity (založí ji, chybí-li).
        /// </summary>
        public void RefreshAXGUID()
        {
            GetAXGUID();
            RefreshPopisy(true);
        }

        private string _CiziOid;

        /// <summary>
        /// Identifikátor záznamu v cizím systému (eshop, CRM, ...), se kterým se záznam synchronizuje.
        /// </summary>
        [AXBindable("Cizí ID")]
        [Indexed]
        [NeKopirovat]
        public string CiziOid
        {
            get => GetMemberValue(nameof(CiziOid), ref _CiziOid);
            set => SetMemberValue(nameof(CiziOid), value, ref _CiziOid);
        }

        /// <summary>
        /// Datový prostor, ve kterém se s objektem pracuje.
        /// </summary>
        [NonPersistent]
        public DatovyProstor DatovyProstor => Space as DatovyProstor;

        #endregion

        #region Popisy

        private string _ThisString;

        /// <summary>
        /// Uložený krátký popis (obnoví jej každé uložení, <see cref="RefreshPopisy"/>); dosud neuložený objekt
        /// jej počítá.
        /// </summary>
        [AXBindable("Popis")]
        [Size(255)]
        [NeKopirovat]
        [Nelogovat]
        public string ThisString
        {
            get => GetMemberValue(nameof(ThisString), ref _ThisString) ?? (IsLoading ? null : DejKratkyPopis());
            set => SetMemberValue(nameof(ThisString), value, ref _ThisString);
        }

        [NonPersistent]
        [AXBindable("Dlouhý popis")]
        public string DlouhyPopis => DejDlouhyPopis();

        /// <summary>
        /// Obrázek objektu vedený u jeho globální identity.
        /// </summary>
        [NonPersistent]
        [AXBindable("Obrázek")]
        public Soubor Obrazek => GetCachedValue(nameof(Obrazek), () => GUID?.Obrazek);

        /// <summary>
        /// Popis záznamu z datového modelu (<see cref="DataInfo"/> typu).
        /// </summary>
        [NonPersistent]
        public DataInfo DataInfo => SupervisorKlasikCore.DejDataInfo(GetType());

        /// <summary>
        /// Krátký popis: hodnoty členů označených <see cref="MainDisplayAttribute"/> oddělené mezerou,
        /// bez nich typ a Oid.
        /// </summary>
        public virtual string DejKratkyPopis()
        {
            var hodnoty = DejHlavniClenyPopisu()
                .Select(p => p.GetValue(this))
                .Select(v => v is DatovyObjekt d ? d.DejKratkyPopis() : v?.ToString())
                .Where(v => !string.IsNullOrWhiteSpace(v))
                .ToList();
            if (hodnoty.Count > 0)
                return string.Join(" ", hodnoty);
            return $"{GetType().GetCustomAttribute<DataInfoAttribute>(true)?.DisplayName ?? GetType().Name} {Oid}";
        }

        /// <summary>
        /// Dlouhý popis; bez vlastní definice je shodný s krátkým.
        /// </summary>
        public virtual string DejDlouhyPopis()
        {
            return DejKratkyPopis();
        }

        /// <summary>
        /// Název obrázku typu (ikona v seznamech) podle metadat typu.
        /// </summary>
        public virtual string DejObrazekTypu()
        {
            return Metadata?.GetImageName();
        }

        /// <summary>
        /// Název typu záznamu z datového modelu.
        /// </summary>
        public virtual string DejPopisTypu()
        {
            return DataInfo?.Name;
        }

        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _hlavniClenyPopisu = new ConcurrentDictionary<Type, PropertyInfo[]>();

        private PropertyInfo[] DejHlavniClenyPopisu()
        {
            return _hlavniClenyPopisu.GetOrAdd(GetType(), t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<MainDisplayAttribute>(true) != null)
                .ToArray());
        }

        /// <summary>
        /// Nadřízený objekt, bez něj objekt sám.
        /// </summary>
        public DatovyObjekt DejNadrizenyObjektCore()
        {
            return DejNadrizenyObjekt() ?? this;
        }

        /// <summary>
        /// Nadřízený objekt (např. doklad u řádku); bez vlastní definice žádný.
        /// </summary>
        public virtual DatovyObjekt DejNadrizenyObjekt()
        {
            return null;
        }

        public override string ToString()
        {
            return DejKratkyPopis();
        }

        #endregion

        #region Klíčová slova

        /// <summary>
        /// Objekty, z jejichž popisů se skládají klíčová slova; naplní je <see cref="NastavObjektyKlicovychSlov"/>.
        /// </summary>
        public virtual List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var pomocnik = new PomocnikSVyberemKlicovychSlov(detailni);
            NastavObjektyKlicovychSlov(pomocnik);
            return pomocnik.DejKlicovaSlova();
        }

        protected virtual void NastavObjektyKlicovychSlov(PomocnikSVyberemKlicovychSlov e)
        {
        }

        /// <summary>
        /// Klíčová slova objektu: popisy objektů klíčových slov (vnořené datové objekty krátkým popisem),
        /// bez opakování, nejvýše 4000 znaků. Typ, který objekty klíčových slov neurčí (např. materiálová skupina),
        /// se hledá podle svého krátkého popisu.
        /// </summary>
        public virtual string DejKlicovaSlova()
        {
            var slova = new List<string>();
            foreach (var o in DejObjektyKlicovychSlov())
            {
                string s;
                switch (o)
                {
                    case null:
                        continue;
                    case DatovyObjekt d:
                        s = ReferenceEquals(d, this) ? null : d.DejKratkyPopis();
                        break;
                    case DateTime dt:
                        s = dt.ToString("d.M.yyyy");
                        break;
                    default:
                        s = o.ToString();
                        break;
                }
                if (!string.IsNullOrWhiteSpace(s) && !slova.Contains(s.Trim()))
                    slova.Add(s.Trim());
            }
            var vysledek = slova.Count == 0 ? DejKratkyPopis() ?? "" : string.Join(" ", slova);
            return vysledek.Length > 4000 ? vysledek.Substring(0, 4000) : vysledek;
        }

        /// <summary>
        /// Zapíše klíčová slova do vlastního členu objektu (typy, které je nesou u sebe, <see cref="KeywordsAttribute"/>).
        /// </summary>
        protected virtual void PriZapisuKlicovychSlov(string klicovaslova)
        {
            if (Metadata?.KeywordsProperty is string clen && !clen.Contains('.'))
                ClassInfo.GetMember(clen).SetValue(this, klicovaslova);
        }

        #endregion

        #region Hodnoty členů

        public T GetMemberValue<T>(ref T value, [CallerMemberName] string propertyName = null)
        {
            return GetMemberValue(propertyName, ref value);
        }

        public bool SetMemberValue<T>(T value, ref T oldValue, [CallerMemberName] string propertyName = null)
        {
            return SetMemberValue(propertyName, value, ref oldValue);
        }

        public bool SetMemberValue<T>(ref T oldValue, T value, [CallerMemberName] string propertyName = null)
        {
            return SetMemberValue(propertyName, value, ref oldValue);
        }

        /// <summary>
        /// Hodnota členu vedeného jen v úložišti objektu (bez pole), v typu členu.
        /// </summary>
        public dynamic GetMemberValue([CallerMemberName] string propertyName = null)
        {
            var hodnota = GetMemberValue<object>(propertyName);
            if (hodnota == null)
            {
                var typ = GetType().GetProperty(propertyName)?.PropertyType;
                if (typ != null && typ.IsValueType && Nullable.GetUnderlyingType(typ) == null)
                    hodnota = Activator.CreateInstance(typ);
            }
            return hodnota;
        }

        /// <summary>
        /// Hodnota členu daného výrazem. Je-li ve výrazu pole objektu (<c>() =&gt; _Pole</c>),
        /// čte se pole pod jménem volající vlastnosti; je-li v něm vlastnost, čte se z úložiště.
        /// </summary>
        public T GetMemberValue<T>(Expression<Func<T>> property, [CallerMemberName] string propertyName = null)
        {
            var clen = ((MemberExpression)property.Body).Member;
            if (clen is FieldInfo pole && !pole.IsStatic)
            {
                var hodnota = (T)pole.GetValue(this);
                return GetMemberValue(propertyName ?? pole.Name, ref hodnota);
            }
            return GetMemberValue<T>(clen.Name);
        }

        /// <summary>
        /// Hodnota pole členu daného výrazem (<c>GetMemberValue(() =&gt; Kod, ref _Kod)</c>).
        /// </summary>
        public T GetMemberValue<T>(Expression<Func<T>> property, ref T value)
        {
            return GetMemberValue(DejJmenoClenu(property), ref value);
        }

        /// <summary>
        /// Hodnota členu vedeného jen v úložišti objektu, člen daný výrazem s parametrem (<c>GetMemberValue(x =&gt; C2r5)</c>).
        /// </summary>
        public T GetMemberValue<T>(Expression<Func<DatovyObjekt, T>> property)
        {
            return GetMemberValue<T>(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Zápis členu vedeného jen v úložišti objektu, člen daný výrazem s parametrem (<c>SetMemberValue(x =&gt; C2r5, value)</c>).
        /// </summary>
        public bool SetMemberValue<T>(Expression<Func<DatovyObjekt, T>> property, T value)
        {
            return SetMemberValue(value, ((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Zápis hodnoty do pole daného výrazem (<c>SetMemberValue(value, () =&gt; _Pole)</c>) pod jménem
        /// volající vlastnosti; je-li ve výrazu vlastnost, zapíše se do úložiště pod jejím jménem.
        /// </summary>
        public bool SetMemberValue<T>(T value, Expression<Func<T>> field, [CallerMemberName] string propertyName = null)
        {
            var clen = ((MemberExpression)field.Body).Member;
            if (clen is FieldInfo pole && !pole.IsStatic)
            {
                var hodnota = (T)pole.GetValue(this);
                var zmena = SetMemberValue(propertyName ?? pole.Name, value, ref hodnota);
                pole.SetValue(this, hodnota);
                return zmena;
            }
            return SetMemberValue(value, clen.Name);
        }

        /// <summary>
        /// Hodnota pole s nastavovačem vlastnosti (<c>GetMemberValue(ref _Pole, value =&gt; Pole = value)</c>);
        /// odložené načtení obstará základ sám, nastavovač se nevolá.
        /// </summary>
        public T GetMemberValue<T>(ref T value, Action<T> setter, [CallerMemberName] string propertyName = null)
        {
            return GetMemberValue(propertyName, ref value);
        }

        /// <summary>
        /// Zápis hodnoty do pole, člen daný výrazem na konci (<c>SetMemberValue(value, ref _Pole, () =&gt; Pole)</c>).
        /// </summary>
        public bool SetMemberValue<T>(T value, ref T oldValue, Expression<Func<T>> property)
        {
            return SetMemberValue(DejJmenoClenu(property), value, ref oldValue);
        }

        /// <summary>
        /// Zápis hodnoty do pole členu daného výrazem (<c>SetMemberValue(() =&gt; Kod, value, ref _Kod)</c>).
        /// </summary>
        public bool SetMemberValue<T>(Expression<Func<T>> property, T value, ref T oldValue)
        {
            return SetMemberValue(DejJmenoClenu(property), value, ref oldValue);
        }

        /// <summary>
        /// Zápis hodnoty dané výrazem (<c>() =&gt; value</c>) do pole pod jménem volající vlastnosti.
        /// </summary>
        public bool SetMemberValue<T>(Func<T> value, ref T oldValue, [CallerMemberName] string propertyName = null)
        {
            return SetMemberValue(propertyName, value(), ref oldValue);
        }

        public bool SetMemberValue<T>(Expression<Func<T>> property, T value)
        {
            return SetMemberValue(value, DejJmenoClenu(property));
        }

        private static string DejJmenoClenu<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

        private readonly Dictionary<string, object> _cachedValues = new Dictionary<string, object>();

        /// <summary>
        /// Hodnota spočtená jednou a držená do <see cref="ResetCachedValues"/>.
        /// </summary>
        public T GetCachedValue<T>(string propertyName, Func<T> getter)
        {
            lock (_cachedValues)
            {
                if (_cachedValues.TryGetValue(propertyName, out var v))
                    return (T)v;
            }
            var value = getter();
            lock (_cachedValues)
            {
                _cachedValues[propertyName] = value;
            }
            return value;
        }

        public T GetCachedValue<T>(Func<T> getter, [CallerMemberName] string propertyName = null)
        {
            return GetCachedValue(propertyName, getter);
        }

        /// <summary>
        /// Dotaz na objekty typu <typeparamref name="T"/> v relaci objektu.
        /// </summary>
        public XPQuery<T> Query<T>()
        {
            return Session.Query<T>();
        }

        /// <summary>
        /// Zahodí držené hodnoty zadaných členů; bez jmen všechny.
        /// </summary>
        public void ResetCachedValues(params string[] propertyNames)
        {
            lock (_cachedValues)
            {
                if (propertyNames == null || propertyNames.Length == 0)
                    _cachedValues.Clear();
                else
                    foreach (var p in propertyNames)
                        _cachedValues.Remove(p);
            }
        }

        /// <summary>
        /// Vyhodnotí persistentní alias členu.
        /// </summary>
        public T AXEvaluateAlias<T>([CallerMemberName] string propertyName = null)
        {
            var v = EvaluateAlias(propertyName);
            return PrevedHodnotu<T>(v);
        }

        /// <summary>
        /// Vyhodnotí persistentní alias členu; <paramref name="revaluatePersistentAliases"/> jej vyhodnotí znovu i tehdy,
        /// je-li výsledek držen, <paramref name="cachovat"/> výsledek drží do změny objektu.
        /// </summary>
        public T AXEvaluateAlias<T>(string propertyName, bool revaluatePersistentAliases, bool cachovat = false)
        {
            if (revaluatePersistentAliases)
                ResetCachedValues(propertyName);
            if (cachovat)
                return AXEvaluateAliasCached<T>(propertyName);
            return AXEvaluateAlias<T>(propertyName);
        }

        /// <summary>
        /// Vyhodnotí persistentní alias členu a drží výsledek do změny některého členu objektu; bez výsledku
        /// vrací <paramref name="defaultVal"/>.
        /// </summary>
        public T AXEvaluateAliasCached<T>([CallerMemberName] string propertyName = null, bool revaluatePersistentAliases = false, T defaultVal = default)
        {
            if (revaluatePersistentAliases)
                ResetCachedValues(propertyName);
            return GetCachedValue(propertyName, () =>
            {
                var v = EvaluateAlias(propertyName);
                return v == null || v is DBNull ? defaultVal : PrevedHodnotu<T>(v);
            });
        }

        /// <summary>
        /// Držený výsledek persistentního aliasu členu v typu, který čte volající.
        /// </summary>
        public dynamic AXEvaluateAliasCached(string propertyName, bool revaluatePersistentAliases)
        {
            if (revaluatePersistentAliases)
                ResetCachedValues(propertyName);
            return GetCachedValue(propertyName, () => EvaluateAlias(propertyName));
        }

        private static T PrevedHodnotu<T>(object v)
        {
            if (v == null || v is DBNull)
                return default;
            if (v is T t)
                return t;
            var cil = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (cil.IsEnum)
                return (T)Enum.ToObject(cil, v);
            return (T)Convert.ChangeType(v, cil);
        }

        /// <summary>
        /// Hodnota členu, jehož hodnota se odvozuje z jiného objektu (delegovaný člen): uložená v úložišti objektu.
        /// </summary>
        public T GetDelegateValue<T>([CallerMemberName] string propertyName = null)
        {
            return GetMemberValue<T>(propertyName);
        }

        public bool SetDelegateValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            return SetMemberValue(value, propertyName);
        }

        /// <summary>Oznámí změnu popisu objektu (ThisString) jeho posluchačům.</summary>
        public void ThisStringChanged() => OnChanged(nameof(ThisString));

        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            // Held values (aliases, image) may depend on any member.
            if (!IsLoading && _cachedValues.Count > 0)
                ResetCachedValues();
            if (!IsLoading)
                ZaradPodlePoradi(propertyName, newValue);
        }

        #endregion

        #region Pravidla

        /// <summary>
        /// Pravidla (validace) objektu daného typu.
        /// </summary>
        public T DejValidace<T>() where T : class
        {
            return DataRules as T;
        }

        /// <summary>
        /// Zda se práva k objektu řídí jeho uživateli (autorstvím).
        /// </summary>
        [NonPersistent]
        public virtual bool PouzivaPravaNaUzivatele => false;

        /// <summary>
        /// Naplní připomínku k objektu: objekt, text a čas.
        /// </summary>
        public virtual void NastavPripominku(Pripominka pripominka)
        {
            pripominka.Objekt = GUID;
            pripominka.Text = DejDlouhyPopis();
        }

        /// <summary>
        /// Připomínka k objektu pro přihlášeného uživatele; bez ní null.
        /// </summary>
        public Pripominka DejPripominkuUzivatele()
        {
            return GUID?.Pripominky.FirstOrDefault(x => x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele);
        }

        #region Správa objektů (administrátor)

        /// <summary>
        /// Token pro práci s hesly objektů: heslo přihlášeného uživatele, pokud souhlasí s jeho přihlašovacím heslem; jinak null.
        /// </summary>
        public static System.Threading.Tasks.Task<string> DejHesloToken(string hesloUzivatele)
        {
            var uzivatel = Uzivatel.PrihlasenehyUzivatel;
            return System.Threading.Tasks.Task.FromResult(uzivatel != null && hesloUzivatele == uzivatel.Password ? hesloUzivatele : null);
        }

        /// <summary>
        /// Heslo objektu (člen Heslo) rozšifrované tokenem z <see cref="DejHesloToken"/>; bez hesla null.
        /// </summary>
        public static System.Threading.Tasks.Task<string> DejHeslo(IAXDataDescription data, string hesloToken)
        {
            using (var session = SupervisorCore.GetSession())
            {
                var objekt = session.GetObjectByKey(data.DataType, data.Key) as DatovyObjekt;
                var heslo = objekt?.ClassInfo.FindMember("Heslo")?.GetValue(objekt) as string;
                return System.Threading.Tasks.Task.FromResult(string.IsNullOrEmpty(heslo) ? null : SupervisorKlasikCore.Decrypt(heslo, hesloToken));
            }
        }

        /// <summary>
        /// Uloží objektu (člen Heslo) nové heslo zašifrované tokenem z <see cref="DejHesloToken"/>; false, když objekt heslo nemá.
        /// </summary>
        public static System.Threading.Tasks.Task<bool> NastavHeslo(IAXDataDescription data, string noveHeslo, string hesloToken)
        {
            using (var uow = new UnitOfWork(SupervisorCore.GetSession().DataLayer))
            {
                var objekt = uow.GetObjectByKey(data.DataType, data.Key) as DatovyObjekt;
                var clen = objekt?.ClassInfo.FindMember("Heslo");
                if (clen == null)
                    return System.Threading.Tasks.Task.FromResult(false);
                clen.SetValue(objekt, SupervisorKlasikCore.Encrypt(noveHeslo, hesloToken));
                uow.CommitChanges();
                return System.Threading.Tasks.Task.FromResult(true);
            }
        }

        /// <summary>
        /// Smaže objekt; všechny odkazy jiných objektů na něj se předtím vynulují.
        /// </summary>
        public static void VymazObjekt(IAXDataDescription data)
        {
            using (var uow = new UnitOfWork(SupervisorCore.GetSession().DataLayer))
            {
                var objekt = uow.GetObjectByKey(data.DataType, data.Key);
                if (objekt == null)
                    return;
                PresmerujOdkazy(uow, objekt, null);
                uow.Delete(objekt);
                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Sloučí objekt <paramref name="zdroj"/> do <paramref name="cil"/>: odkazy na zdroj převede na cíl a zdroj smaže.
        /// </summary>
        public static bool SlucObjekty(IAXDataDescription zdroj, IAXDataDescription cil, Session session)
        {
            var uow = session ?? new UnitOfWork(SupervisorCore.GetSession().DataLayer);
            try
            {
                var z = uow.GetObjectByKey(zdroj.DataType, zdroj.Key);
                var c = uow.GetObjectByKey(cil.DataType, cil.Key);
                if (z == null || c == null || z == c)
                    return false;
                PresmerujOdkazy(uow, z, c);
                uow.Delete(z);
                if (session == null)
                    uow.CommitTransaction();
                return true;
            }
            finally
            {
                if (session == null)
                    uow.Dispose();
            }
        }

        static void PresmerujOdkazy(Session session, object z, object na)
        {
            foreach (var typ in typeof(DatovyObjekt).Assembly.GetTypes().Where(t => typeof(DatovyObjekt).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
            {
                var info = session.GetClassInfo(typ);
                foreach (var clen in info.ObjectProperties.Where(m => m.ReferenceType.ClassType.IsInstanceOfType(z)))
                {
                    foreach (var odkazujici in session.GetObjects(info, new BinaryOperator(clen.Name, z), null, 0, false, true).Cast<object>().ToList())
                    {
                        clen.SetValue(odkazujici, na);
                        session.Save(odkazujici);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Znovu načte kolekce vazeb objektu, které nejsou agregované (jejich prvky mění jiné objekty).
        /// </summary>
        public void AktualizujNeagregovaneVazby()
        {
            foreach (var vazba in ClassInfo.CollectionProperties.Where(x => !x.IsAggregated))
            {
                (vazba.GetValue(this) as XPBaseCollection)?.Reload();
            }
        }

        #endregion

        #region Email

        /// <summary>
        /// Adresa příjemce emailu s objektem; bez vlastní definice žádná.
        /// </summary>
        public virtual string DejPrijemceEmailu()
        {
            return null;
        }

        /// <summary>
        /// Adresa odesílatele emailu s objektem; bez vlastní definice žádná.
        /// </summary>
        public virtual string DejEmailOdesilatele()
        {
            return null;
        }

        /// <summary>
        /// Odešle hned přes SMTP bránu email s jednou přílohou (např. PDF sestavy) na adresu <paramref name="prijemce"/>.
        /// </summary>
        public static void OdesliEmail(string prijemce, string odesilatel, string telo, string predmet, string nazevPrilohy, System.IO.Stream priloha)
        {
            var message = new MimeKit.MimeMessage { Subject = predmet };
            message.From.Add(new MimeKit.MailboxAddress("", odesilatel));
            message.To.Add(new MimeKit.MailboxAddress("", prijemce));
            var telo2 = new MimeKit.BodyBuilder { TextBody = telo };
            priloha.Position = 0;
            telo2.Attachments.Add(nazevPrilohy, priloha);
            message.Body = telo2.ToMessageBody();
            Alvilia.Komunikace.SMTPBrana.OdesliEmail(message);
        }

        public static System.Threading.Tasks.Task OdesliEmailAsync(string prijemce, string odesilatel, string telo, string predmet, string nazevPrilohy, System.IO.Stream priloha)
            => System.Threading.Tasks.Task.Run(() => OdesliEmail(prijemce, odesilatel, telo, predmet, nazevPrilohy, priloha));

        /// <summary>
        /// Připraví email s objektem k odeslání přes SMTP bránu (odešle jej automat odesílání): příjemce a odesílatel
        /// podle objektu, předmět, tělo ze sestavy <paramref name="sestavaTelo"/>, příloha ze sestavy
        /// <paramref name="sestavaPriloha"/> (u dokladů), vazba na objekt. Uloží se s relací objektu.
        /// </summary>
        public static EmailovaZprava OdesliEmail<T>(T data, string sestavaTelo, string sestavaPriloha = null, Func<T, string> predmet = null,
            string prijemci = null, DatovyObjekt dalsiObjekt = null, string odesilatel = null, AutomatickyEmail automat = null, AXGUID objekt = null)
            where T : DatovyObjekt
        {
            if (data == null)
                return null;
            return NaplnEmail(new EmailovaZprava(data.Session), data, sestavaTelo, sestavaPriloha, predmet, prijemci, dalsiObjekt, odesilatel, automat, objekt);
        }

        /// <summary>
        /// Jako předchozí, ale naplní již založenou emailovou zprávu <paramref name="email"/> (např. tu, kterou
        /// pořídil formulář); bez ní založí novou.
        /// </summary>
        public static EmailovaZprava OdesliEmail<T>(T data, string sestavaTelo, string sestavaPriloha, Func<T, string> predmet,
            EmailovaZprava email, DatovyObjekt dalsiObjekt) where T : DatovyObjekt
        {
            if (data == null)
                return null;
            return NaplnEmail(email ?? new EmailovaZprava(data.Session), data, sestavaTelo, sestavaPriloha, predmet, null, dalsiObjekt, null, null, null);
        }

        private static EmailovaZprava NaplnEmail<T>(EmailovaZprava email, T data, string sestavaTelo, string sestavaPriloha, Func<T, string> predmet,
            string prijemci, DatovyObjekt dalsiObjekt, string odesilatel, AutomatickyEmail automat, AXGUID objekt) where T : DatovyObjekt
        {
            email.Smer = SmerPostyEnum.Odeslaná;
            email.Odesilatel = odesilatel ?? data.DejEmailOdesilatele();
            email.Prijemci = prijemci ?? data.DejPrijemceEmailu();
            email.Nazev = predmet != null ? predmet(data) : data.ThisString;
            email.Datum = DateTime.Now;
            email.DatumOd = DateTime.Now;
            email.ZobrazovatVKalendari = false;
            email.VazbaNaDoklad = data as Doklad;
            email.VazbaNaDokladSestavaTelo = sestavaTelo;
            email.VazbaNaDokladSestavaPriloha = sestavaPriloha;
            email.Telo = string.IsNullOrEmpty(sestavaTelo) ? null : AplikaceHelperCore.Implementace?.VyexportujDataDoHtml(data, sestavaTelo);
            email.Automat = automat;
            email.OdeslatPresSMTPBranu = true;
            if (objekt != null)
                email.Objekty.Add(new VazbaAktivityNaGUID(data.Session) { Objekt = objekt });
            else
                email.PridejVazbuNaObjekt(data);
            email.PridejVazbuNaObjekt(dalsiObjekt);
            return email;
        }

        /// <summary>
        /// Připraví SMS s objektem k odeslání přes SMS bránu (telefonní hovor, který odešle automat): číslo z kontaktního
        /// telefonu objektu, jinak z výchozího telefonu jeho subjektu, text ze sestavy <paramref name="nazevSestavy"/>.
        /// Bez čísla nebo bez nastavené SMS brány vrací null.
        /// </summary>
        public static TelefonniHovor OdesliSms<T>(T data, string nazevSestavy, AutomatickyEmail automat = null, AXGUID objekt = null) where T : DatovyObjekt
        {
            if (data == null || !SupervisorKlasikCore.Nastaveni.JeSmsBranaNakonfigurovana)
                return null;
            string cislo = data.ClassInfo.FindMember("KontaktniTelefon") != null ? data.GetValue("KontaktniTelefon")?.ToString() : null;
            if (string.IsNullOrWhiteSpace(cislo) && data.ClassInfo.FindMember("Subjekt") != null)
                cislo = (data.GetValue("Subjekt") as Subjekt)?.VychoziTelefon?.Cislo;
            if (string.IsNullOrWhiteSpace(cislo))
                return null;
            var sms = new TelefonniHovor(data.Session)
            {
                TelefonniCislo = cislo,
                Nazev = data.ThisString,
                Text = string.IsNullOrEmpty(nazevSestavy) ? null : AplikaceHelperCore.Implementace?.VyexportujDataDoHtml(data, nazevSestavy)?.ConvertHTMLString2PlainString(),
                Datum = DateTime.Now,
                DatumOd = DateTime.Now,
                ZobrazovatVKalendari = false,
                Automat = automat,
                OdeslatPresSMSBranu = true
            };
            if (objekt != null)
                sms.Objekty.Add(new VazbaAktivityNaGUID(data.Session) { Objekt = objekt });
            else
                sms.PridejVazbuNaObjekt(data);
            return sms;
        }

        /// <summary>
        /// Předmět a tělo emailu s objekty; bez vlastní definice předmětem jsou jejich popisy.
        /// </summary>
        public virtual EmailovyObsah DejEmailovyObsah(IEnumerable<DatovyObjekt> objekty)
        {
            return new EmailovyObsah(string.Join(", ", (objekty ?? new[] { this }).Select(x => x.ThisString)), null, false);
        }

        /// <summary>
        /// Předmět emailu s objektem, z jeho emailového obsahu.
        /// </summary>
        public virtual string DejPredmetEmailu() => DejEmailovyObsah(new[] { this }).Predmet;

        /// <summary>
        /// Tělo emailu s objektem, z jeho emailového obsahu.
        /// </summary>
        public virtual string DejTeloEmailu() => DejEmailovyObsah(new[] { this }).Telo;

        /// <summary>
        /// Zda je tělo emailu s objektem v HTML.
        /// </summary>
        public virtual bool JeTeloEmailuHtml() => DejEmailovyObsah(new[] { this }).TeloJeHtml;

        /// <summary>
        /// Zda lze objekt tisknout sestavou.
        /// </summary>
        public virtual bool CanBePrinted()
        {
            return true;
        }

        /// <summary>
        /// Naplní nový objekt podle šablony jeho typu: šablony přihlášeného uživatele, jinak společné.
        /// </summary>
        public void NastavObjektPodleSablony()
        {
            var typ = DataInfo;
            if (typ == null)
                return;
            int oidUzivatele = Uzivatel.OidPrihlasenehoUzivatele;
            var sablony = Session.Query<SablonaObjektu>().Where(x => x.TypObjektu.Oid == typ.Oid && (x.Uzivatel == null || x.Uzivatel.Oid == oidUzivatele)).ToList();
            var sablona = sablony.FirstOrDefault(x => x.Uzivatel != null) ?? sablony.FirstOrDefault();
            sablona?.NastavObjekt(this);
        }

        /// <summary>Keeps the [Sablona] members of this object as a template of its type: of the signed-in user, or common to all (podnikova).</summary>
        public void UlozJakoSablonu(bool podnikova = false)
        {
            var sablona = new SablonaObjektu(Session) { Uzivatel = podnikova ? null : Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele), TypObjektu = SupervisorKlasikCore.DejDataInfo(GetType(), Session) };
            sablona.VemSablonuPodleObjektu(this);
            sablona.Save();
        }

        #endregion

        #region Kopírování

        /// <summary>
        /// Pořadí, ve kterém se členy kopírují jako první (závislé členy po nich).
        /// </summary>
        public virtual string[] DejPoradiKopirovanychClenu()
        {
            return new string[0];
        }

        /// <summary>
        /// Zda se člen kopíruje: ne klíč, GUID, neperzistentní a členy/typy označené <see cref="NeKopirovatAttribute"/>;
        /// kolekce jen agregované.
        /// </summary>
        public virtual bool KopirovatClena(string propertyName)
        {
            var info = ClassInfo?.FindMember(propertyName);
            if (info == null || info.IsKey || propertyName == nameof(GUID) || info.IsReadOnly && !info.IsCollection)
                return false;
            if (info.HasAttribute(typeof(NeKopirovatAttribute)))
                return false;
            if (info.IsCollection)
                return info.IsAggregated;
            if (!info.IsPersistent)
                return false;
            return info.ReferenceType == null || NeKopirovatAttribute.JeKopirovaniPovoleno(info.MemberType);
        }

        /// <summary>
        /// Prvky kolekce, které se kopírují; bez vlastní definice všechny.
        /// </summary>
        protected virtual IEnumerable GetListToCopy(XPBaseCollection coll, XPMemberInfo info)
        {
            return coll;
        }

        /// <summary>
        /// Zkopíruje kopírovatelné členy do zadaného objektu: nejdříve členy z <see cref="DejPoradiKopirovanychClenu"/>,
        /// pak podle pořadí <see cref="KopirovatAttribute"/>; odkazy se načtou v relaci cíle, agregované kolekce
        /// se zkopírují prvek po prvku.
        /// </summary>
        public virtual void ZkopirujSe(DatovyObjekt doObjektu)
        {
            if (doObjektu == null || ReferenceEquals(doObjektu, this))
                return;
            var prvni = DejPoradiKopirovanychClenu() ?? new string[0];
            var cleny = ClassInfo.Members
                .Where(m => m.IsPublic && doObjektu.ClassInfo.FindMember(m.Name) != null)
                .OrderBy(m => Array.IndexOf(prvni, m.Name) is int i && i >= 0 ? i : int.MaxValue)
                .ThenBy(m => ((KopirovatAttribute)m.FindAttributeInfo(typeof(KopirovatAttribute)))?.Poradi ?? 0)
                .ToList();
            foreach (var m in cleny)
            {
                if (!KopirovatClena(m.Name))
                    continue;
                var cil = doObjektu.ClassInfo.FindMember(m.Name);
                if (m.IsCollection)
                {
                    if (!(m.GetValue(this) is XPBaseCollection zdroj) || !(cil.GetValue(doObjektu) is XPBaseCollection cilova))
                        continue;
                    foreach (var prvek in GetListToCopy(zdroj, m))
                    {
                        if (prvek is DatovyObjekt d)
                        {
                            var kopie = (DatovyObjekt)Activator.CreateInstance(d.GetType(), doObjektu.Session);
                            d.ZkopirujSe(kopie);
                            // Added after copying, so the copied reference to the source owner is replaced by the target.
                            cilova.BaseAdd(kopie);
                        }
                    }
                    continue;
                }
                var hodnota = m.GetValue(this);
                if (hodnota is PersistentBase odkaz && !ReferenceEquals(odkaz.Session, doObjektu.Session))
                    hodnota = doObjektu.Session.GetObjectByKey(hodnota.GetType(), odkaz.Session.GetKeyValue(odkaz));
                var kopirovat = (KopirovatAttribute)m.FindAttributeInfo(typeof(KopirovatAttribute));
                if (kopirovat?.PridatTextKopie == true && hodnota is string text)
                    hodnota = text + " - kopie";
                cil.SetValue(doObjektu, hodnota);
            }
        }

        #endregion

        #region Uložení a výmaz

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            if (GenerujeGUID && GUID == null)
            {
                GUID = new AXGUID(GetType(), Session)
                {
                    Objekt = this,
                    DatumZalozeni = DateTime.Now,
                    Zalozil = Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele)
                };
            }
        }

        protected override void OnSaving()
        {
            base.OnSaving();
            if (IsDeleted)
                return;
            if (!PotlacitPopisy)
            {
                if (Metadata?.KeywordsProperty != null || GetType().IsDefined(typeof(KeywordsAttribute), true))
                    PriZapisuKlicovychSlov(DejKlicovaSlova());
                RefreshPopisy(!PotlacitNacteniGUID);
            }
            if (!PotlacitZaznamPosledniZmeny && !PotlacitNacteniGUID)
                PoznamenatPosledniZmenu();
        }

        /// <summary>
        /// Uložení neobnovuje popisy ani klíčová slova (záznamy, jejichž popis se nemění, a hromadné
        /// přepočty); dosud neuložený objekt je pak bez uloženého <see cref="ThisString"/>.
        /// </summary>
        [NonPersistent]
        public bool PotlacitPopisy { get; set; }

        /// <summary>
        /// Uložení nesahá na globální identitu (hromadné zakládání, kvůli rychlosti).
        /// </summary>
        [NonPersistent]
        public bool PotlacitNacteniGUID { get; set; }

        /// <summary>
        /// Uložení nezapisuje datum a uživatele poslední změny.
        /// </summary>
        [NonPersistent]
        public bool PotlacitZaznamPosledniZmeny { get; set; }

        /// <summary>
        /// Zapíše k globální identitě datum (bez něj teď) a uživatele poslední změny; s <paramref name="ulozit"/> ji hned uloží.
        /// </summary>
        public void PoznamenatPosledniZmenu(DateTime? datum = null, bool ulozit = false)
        {
            if (GUID == null)
                return;
            GUID.DatumPoslZmeny = datum ?? DateTime.Now;
            GUID.UzivatelPoslZmeny = Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
            if (ulozit)
                GUID.Save();
        }

        /// <summary>
        /// Vynutí uložení objektu s obnovou jeho popisů.
        /// </summary>
        public void VynutitZmenuPopisu()
        {
            ForceObjectSaving();
            RefreshPopisy(GUID != null);
        }

        /// <summary>
        /// Objekt vytištěný sestavou <paramref name="nazevSestavy"/> (bez ní výchozí sestavou typu) do PDF;
        /// tiskne platforma (<see cref="AplikaceHelperCore.Implementace"/>), bez ní null.
        /// </summary>
        public System.IO.Stream VytisknoutDoPdf(string nazevSestavy = null)
        {
            return AplikaceHelperCore.Implementace?.VytisknoutDoPdf(this, nazevSestavy);
        }

        /// <summary>
        /// Vytiskne objekt sestavou <paramref name="nazevSestavy"/> (bez ní výchozí sestavou typu).
        /// </summary>
        public void Vytisknout(string nazevSestavy = null)
        {
            AplikaceHelperCore.Implementace?.Vytisknout(this, nazevSestavy);
        }

        /// <summary>
        /// Vytiskne objekt v <paramref name="pocetKopii"/> kopiích sestavou <paramref name="nazevSestavy"/>
        /// (bez ní výchozí sestavou typu); tiskne platforma (<see cref="AplikaceHelperCore.Implementace"/>).
        /// </summary>
        public void Vytisknout(int pocetKopii, string nazevSestavy = null)
        {
            AplikaceHelperCore.Implementace?.Vytisknout(this, pocetKopii, nazevSestavy);
        }

        /// <summary>
        /// Přiloží soubor k dokumentům objektu (složka globální identity).
        /// </summary>
        public System.Threading.Tasks.Task PrilozSoubor(System.IO.Stream data, string nazev)
        {
            return DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(data, nazev, DejSlozkuDokumentu());
        }

        /// <summary>
        /// Přiloží soubor z cesty k dokumentům objektu (složka globální identity).
        /// </summary>
        public System.Threading.Tasks.Task<Soubor> PrilozSoubor(string cesta)
        {
            return DokumentyHelperCore.Implementace.NahrejSouborDoSlozky(cesta, DejSlozkuDokumentu());
        }

        /// <summary>
        /// Přiloží soubory z cest k dokumentům objektu a uloží jeho prostor; chyba uložení se vyhodí.
        /// </summary>
        public async System.Threading.Tasks.Task PrilozSouborAUloz(params string[] cesty)
        {
            foreach (var cesta in cesty ?? new string[0])
                await PrilozSoubor(cesta);
            if (Space != null && !Space.Save(true))
                throw Space.Exception;
        }

        private Slozka DejSlozkuDokumentu()
        {
            var guid = GetAXGUID();
            guid.VytvorSlozkuObjektuPokudPotreba(false);
            return guid.Slozka;
        }

        /// <summary>
        /// Obnoví uložené popisy objektu: <see cref="ThisString"/>, s <paramref name="includeGuid"/> i popisy, klíčová slova
        /// a obrázek typu u globální identity.
        /// </summary>
        public void RefreshPopisy(bool includeGuid = false)
        {
            ThisString = Zkrat(DejKratkyPopis(), 255);
            if (includeGuid && GUID != null)
            {
                GUID.Objekt = this;
                GUID.KratkyPopis = Zkrat(ThisString, 128);
                GUID.DlouhyPopis = Zkrat(DejDlouhyPopis(), 256);
                GUID.KlicovaSlova = DejKlicovaSlova();
                GUID.ObrazekTypu = DejObrazekTypu();
            }
        }

        private static string Zkrat(string s, int delka)
        {
            return s != null && s.Length > delka ? s.Substring(0, delka) : s;
        }

        protected override void OnDeleting()
        {
            base.OnDeleting();
            // The global identity goes with the record; AXGUID.OnDeleting cleans its folder and changes.
            if (GUID != null && !GUID.IsDeleted)
                GUID.Delete();
        }

        /// <summary>
        /// Dokončí výmaz globální identity: datový objekt, ke kterému patřila, se vymaže s ní.
        /// </summary>
        public static void Vymaz(AXDataObject objekt)
        {
            if (objekt is AXGUID g && g.Objekt is DatovyObjekt d && !d.IsDeleted && ReferenceEquals(d.Session, g.Session))
                d.Delete();
        }

        /// <summary>
        /// Před výmazem objektu s klíčem <paramref name="klic"/> zruší odkazy na něj v členu <paramref name="clen"/>
        /// všech objektů třídy, která člen nese.
        /// </summary>
        public static void OdpojReferenceNaObjektPredVymazem(Session session, XPMemberInfo clen, object klic)
        {
            if (session == null || clen?.ReferenceType == null || klic == null)
                return;
            var odkazujici = new XPCollection(session, clen.Owner, new BinaryOperator(new OperandProperty(clen.Name + "." + clen.ReferenceType.KeyProperty.Name), new OperandValue(klic), BinaryOperatorType.Equal));
            foreach (var o in odkazujici.Cast<object>().ToList())
                clen.SetValue(o, null);
        }

        /// <summary>
        /// Připojí k objektu s globální identitou <paramref name="objekt"/> podpis (obrázek či křivky
        /// podpisu a jeho údaje). V předané session se podpis uloží s ní (objekt, který se teprve
        /// ukládá); bez ní se uloží hned ve vlastním datovém prostoru.
        /// </summary>
        public static PodpisObjektu Podepis(Guid objekt, byte[] data, AxSignatureMetadata metadata,
            PodpisObjektu.TypObrazkuPodpisuEnum typ, int? subjektOid = null, Session session = null)
        {
            if (objekt == System.Guid.Empty)
                throw new ArgumentException("Podepisovaný objekt nemá globální identitu.", nameof(objekt));
            if (data == null || data.Length == 0)
                throw new ArgumentException("Podpis je prázdný.", nameof(data));
            metadata ??= new AxSignatureMetadata { DateTimeUTC = DateTime.UtcNow };
            var utc = metadata.DateTimeUTC == default ? DateTime.UtcNow : metadata.DateTimeUTC;

            PodpisObjektu Vytvor(Session s) => new PodpisObjektu(s)
            {
                Objekt = objekt,
                Jmeno = metadata.Name,
                Datum = DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime(),
                KodPodpisu = metadata.Kod,
                Data = data,
                SubjektOid = subjektOid,
                TypDatPodpisu = typ,
                TypOvereni = metadata.DocumentType,
                PodpisMetadata = System.Text.Json.JsonSerializer.Serialize(metadata),
            };

            if (session != null)
                return Vytvor(session);
            using (var prostor = new DatovyProstor())
            {
                var podpis = Vytvor(prostor);
                if (!prostor.Save(true))
                    throw prostor.Exception;
                return podpis;
            }
        }

        /// <summary>
        /// Po připojení podpisu zahodí držené hodnoty objektu, aby se členy odvozené z podpisu načetly znovu.
        /// </summary>
        public void PodpisReload()
        {
            ResetCachedValues();
        }

        /// <summary>
        /// Podpis se jménem, subjektem a ověřeným dokladem zadanými zvlášť.
        /// </summary>
        public static PodpisObjektu Podepis(Guid objekt, byte[] data, string jmeno, int? subjektOid,
            AxSignatureMetadata.VerifyTypeEnum typOvereni, string cisloOverenehoDokladu, string nazevDokumentu,
            PodpisObjektu.TypObrazkuPodpisuEnum typ, Session session = null)
        {
            var metadata = new AxSignatureMetadata
            {
                Name = jmeno,
                DateTimeUTC = DateTime.UtcNow,
                DocumentType = typOvereni,
                DocumentName = nazevDokumentu,
                VerifiedDocumentNumber = cisloOverenehoDokladu,
            };
            return Podepis(objekt, data, metadata, typ, subjektOid, session);
        }

        /// <summary>
        /// Znovu vytvoří popisy a klíčová slova globálních identit všech záznamů typu <typeparamref name="T"/>.
        /// </summary>
        public static void PregenerovaniPopisu<T>() where T : DatovyObjekt
        {
            using (var prostor = new DatovyProstor())
            {
                prostor.PerformValidations = false;
                foreach (var o in prostor.Query<T>().ToList())
                {
                    if (o.GUID == null && o.GenerujeGUID)
                        o.GUID = new AXGUID(o.GetType(), o.Session) { Objekt = o, DatumZalozeni = DateTime.Now };
                    o.RefreshPopisy(true);
                }
                if (!prostor.Save(true))
                    throw prostor.Exception;
            }
        }

        #endregion

        #region Výchozí řazení

        private static readonly ConcurrentDictionary<(Session, Type, string), int> _zastaveneRazeni = new ConcurrentDictionary<(Session, Type, string), int>();

        /// <summary>
        /// Pozastaví výchozí řazení (číslování členu s <see cref="PoradiAttribute"/>) podle členu <paramref name="clen"/>
        /// u objektů typu <typeparamref name="T"/> v relaci; vrací true, pokud dosud nebylo pozastaveno.
        /// </summary>
        public static bool ZastavVychoziRazeni<T>(Session session, string clen) where T : DatovyObjekt
        {
            return _zastaveneRazeni.AddOrUpdate((session, typeof(T), clen), 1, (k, n) => n + 1) == 1;
        }

        /// <summary>
        /// Obnoví výchozí řazení pozastavené <see cref="ZastavVychoziRazeni"/>; vrací true, když opět běží.
        /// </summary>
        public static bool SpustVychoziRazeni<T>(Session session, string clen) where T : DatovyObjekt
        {
            var klic = (session, typeof(T), clen);
            if (!_zastaveneRazeni.TryGetValue(klic, out var n))
                return true;
            if (n <= 1)
                return _zastaveneRazeni.TryRemove(klic, out _);
            _zastaveneRazeni[klic] = n - 1;
            return false;
        }

        private bool JeVychoziRazeniZastaveno(string clen)
        {
            return _zastaveneRazeni.Keys.Any(k => ReferenceEquals(k.Item1, Session) && k.Item3 == clen && k.Item2.IsAssignableFrom(GetType()));
        }

        /// <summary>
        /// Výchozí řazení: nový objekt zařazený do relace (<see cref="PoradiAttribute.VRelaci"/>) dostane
        /// v členu pořadí číslo o jedna vyšší než poslední objekt relace.
        /// </summary>
        private void ZaradPodlePoradi(string propertyName, object newValue)
        {
            if (newValue == null || !IsNew)
                return;
            foreach (var m in ClassInfo.Members)
            {
                var poradi = (PoradiAttribute)m.FindAttributeInfo(typeof(PoradiAttribute));
                if (poradi == null || poradi.VRelaci != propertyName || JeVychoziRazeniZastaveno(m.Name))
                    continue;
                if (Convert.ToInt64(m.GetValue(this) ?? 0) != 0)
                    continue;
                var vazba = ClassInfo.FindMember(propertyName)?.GetAssociatedMember();
                if (!(vazba?.GetValue(newValue) is IEnumerable sourozenci))
                    continue;
                long max = 0;
                foreach (var o in sourozenci)
                    if (!ReferenceEquals(o, this))
                        max = Math.Max(max, Convert.ToInt64(m.GetValue(o) ?? 0));
                m.SetValue(this, Convert.ChangeType(max + 1, Nullable.GetUnderlyingType(m.MemberType) ?? m.MemberType));
            }
        }

        #endregion
    }
}
