using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Microsoft.Extensions.Logging;
using Npgsql;

namespace Torravio.Framework {
    [NonPersistent]
    public abstract class AXDataObject : AXPersistentBase, IAXObject, IAXPersistentObject, IAXLoadable, IAXBindableObject, IAXValueProvider, IAXDataSpaceProvider, IAXValueInfosHolder, IAXDataDescription {

        private List<Tuple<string, string, bool>> _AffectedFields;
        private IAXObjectChangedReasonEnum _BindedReasons = IAXObjectChangedReasonEnum.All;
        private bool _CanBeReloaded = true;
        private CollectionCastHelper _CastingHelper;
        private AXDataRight _DataRight;
        private AXDataRule _DataRules;
        private bool _Fake = false;
        private CollectionFilterHelper _FilteringHelper;
        private bool _IsChanged;
        private bool _IsLoaded;
        private IAXObjectChangedReasonEnum _NotifyReasons = IAXObjectChangedReasonEnum.All;
        private AXMetadata _metadata;
        private bool _ReadOnly;
        private string _SavingGroupName;
        private SavingGroupOrderEnum _SavingGroupOrder;
        private LockingOption _SavingStrategy;
        private AXSpace _Space;
        private bool _ToBeDeleted;
        private int _ValidateGroupIndex;
        private AXValueInfosHolder _Values;
        private Dictionary<string, bool> IsDelayedStore = new Dictionary<string, bool>();
        private List<string> LoadedExcludedProperties = new List<string>();
        private string lastnotfoundpropertyvalue;
        private string PropertyChanging;
        private int PropertyChangingCounter;
        private string propertytryingtoget;

        public Dictionary<string, List<string>> propertiesToBeCalculated;
        private Dictionary<string, object> backingStore = new Dictionary<string, object>();
        
        /// <summary>
        /// Vrací collci customovou pro zadanou property. Collekce má nastaveny kriteria na to, aby v sobě měla jen objekty s vazbou na tento objekt.
        /// </summary>
        public XPCollection<T> GetCustomCollection<T>(string name) where T : class {
            return base.GetCollection<T>(name);
        }

        /// <value><c>true</c> if this instance can be validated; otherwise, <c>false</c>.</value>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public bool CanBeValidated { get; set; } = true;

        /// <summary>
        /// Inicializuje novou instanci třídy
        /// </summary>
        public AXDataObject() {
        }

        /// <summary>
        /// Inicializuje novou instanci třídy s připojením k databázi
        /// </summary>
        public AXDataObject(Session session)
            : base(session) {
            // The space is taken from the session at construction, so an object created in a
            // space-aware session keeps that space even if the session's space changes later.
            if (session is IAXDataSpaceProvider) {
                Space = ((IAXDataSpaceProvider)session).Space;
            }
        }

        /// <summary>
        /// Se vyvolá po načtení zobrazeného objektu
        /// </summary>
        public event EventHandler AfterLoaded;

        /// <summary>
        /// Událost, která je vyvolávána, když je zobrazený objekt změněn
        /// </summary>
        public event IAXObjectChangedHandler ObjectChanged;

        /// <summary>
        /// Přidavadá dvojici, která
        /// </summary>
        /// <param name="x">Jméno property, která eviduje závislost na property s jménem y</param>
        /// <param name="y">Jméno property ve které vyvolá notifikace pro property s jménme x</param>
        /// <param name="ownmember">Ukazuje, zda zadaná property je primárně definovaná v tomto zobrazeným objektu
        /// nebo ne. To je kvůli tomu, jestli přidávat sebe sama</param>
        private void AddAffectedPair(string x, string y, bool ownmember) {
            if (_AffectedFields == null) {
                _AffectedFields = new List<Tuple<string, string, bool>>();
            }
            // A pair is stored only once; the ownmember flag of the first stored pair wins.
            if (!_AffectedFields.Any(z => z.Item1 == x && z.Item2 == y)) {
                _AffectedFields.Add(new Tuple<string, string, bool>(x, y, ownmember));
            }
        }

        /// <summary>
        /// Podpora pro vytváření kolekcí a evidenci povinnosti
        /// </summary>
        private CollectionCastHelper CastingHelper {
            get {
                if (_CastingHelper == null) {
                    _CastingHelper = new CollectionCastHelper();
                }
                return _CastingHelper;
            }
        }

        /// <summary>
        /// Vrací KeyValue na základě předaného jména hodnoty.
        /// Pokud je jméno hodnoty u hodnoty typu vazby, vrací KeyValue vazby namísto samotné hodnoty.
        /// </summary>
        public object GetPropertyOrKey(string propertyName) {
            var member = ClassInfo.GetMember(propertyName);
            if (member?.ReferenceType != null) {
                // The raw custom property store is read so that a delayed property is not loaded
                // as a side effect of the check.
                object stored = PersistentBase.GetCustomPropertyStore(this).GetCustomPropertyValue(member);
                if (stored is XPDelayedProperty p) {
                    if (!p.IsLoaded) {
                        // A delayed reference that has not been loaded yet still holds the raw
                        // key, so it is read straight from the private field instead of loading
                        // the referenced object just to read its key.
                        return typeof(XPDelayedProperty).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
                    }
                }
                object obj = member.GetValue(this);
                if (obj != null) {
                    return member.ReferenceType.KeyProperty.GetValue(obj);
                } else {
                    return null;
                }
            } else {
                return member.GetValue(this);
            }
        }

        /// <summary>
        /// Práva k objektu
        /// </summary>
        private AXDataRight DataRight {
            get {
                // Rights are cached on first access once a space is available; while there is no
                // space no rights apply, and every check passes.
                if (_DataRight == null && Space != null) {
                    _DataRight = Space.GetIAXObjectRights(GetType());
                }
                return _DataRight;
            }
        }

        /// <summary>
        /// Podpora pro vytváření collcí a evidenci povinnosti
        /// </summary>
        private CollectionFilterHelper FilteringHelper {
            get {
                if (_FilteringHelper == null) {
                    _FilteringHelper = new CollectionFilterHelper {
                        TheObject = this
                    };
                }
                return _FilteringHelper;
            }
        }

        /// <summary>
        /// Funkce, která je volána před voláním funkce AfterLoained
        /// </summary>
        protected virtual void BeforeAfterLoaded() {
        }

        /// <summary>
        /// Vrací informaci o tom, na jaké změny tento objekt bude upozorňovat
        /// </summary>
        protected virtual IAXObjectChangedReasonEnum GetNotifyReasons() {
            return _NotifyReasons;
        }

        /// <summary>
        /// Volána po vymazání objektu
        /// </summary>
        protected override void OnDeleted() {
            base.OnDeleted();
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Deleted));
        }

        /// <summary>
        /// Volána před vymazáním objektu
        /// </summary>
        protected override void OnDeleting() {
            base.OnDeleting();
        }

        /// <summary>
        /// Volána při změně property
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue) {
            base.OnChanged(propertyName, oldValue, newValue);
            // Changes made while the object is loading, or before it has been loaded, are not
            // recorded as user changes and raise no notification.
            if (!IsLoading && IsLoaded) {
                // An excluded property assigned before the excluded values were loaded is the
                // initial fill from the server, so it is neither tracked nor announced.
                if (IsPropertyExcluded(propertyName) && !ExcludedPropertiesLoaded) {
                    return;
                }
                Values.SetValueInfo(propertyName, newValue, oldValue);
                OnObjectChanged(this, new IAXObjectChangedEventArgs {
                    PropertyName = propertyName,
                    Data = this,
                    NewValue = newValue,
                    OldValue = oldValue,
                    Reason = IAXObjectChangedReasonEnum.PropertyChanged
                });
            }
        }

        /// <summary>
        /// Volána po načtení objektu
        /// </summary>
        protected override void OnLoaded() {
            Load();
        }

        /// <summary>
        /// Volána po změně objektu
        /// </summary>
        protected virtual void OnObjectChanged(object sender, IAXObjectChangedEventArgs e) {
            // While BeginPropertyChanged is active for a property, only the first change
            // notification for that property passes; later ones are dropped until
            // EndPropertyChanged clears the name or BeginPropertyChanged resets the counter.
            if (PropertyChanging != null && e.IsPropertyChanged(PropertyChanging)) {
                if (PropertyChangingCounter > 0) {
                    return;
                }
                PropertyChangingCounter++;
            }
            // A notification is raised only when every bit of its reason is contained in
            // NotifyReasons; a reason made of several flags needs all of them enabled.
            if ((NotifyReasons & e.Reason) == e.Reason) {

                var handler = ObjectChanged;
                handler?.Invoke(sender, e);
                // Loaded notifications go to local handlers only; the space is told about loading
                // separately through OnObjectLoaded.
                if (e.Reason != IAXObjectChangedReasonEnum.Loaded) {
                    if (Session is IAXDataSpaceProvider provider) {
                        if (provider.Space != null) {
                            provider.Space.OnObjectChanged(this, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Volána při reset objektu
        /// </summary>
        protected virtual void Onresetting() {
        }

        /// <summary>
        /// Volána po uložení objektu
        /// </summary>
        protected override void OnSaved() {
            base.OnSaved();
            // Inside an explicit transaction the change tracking is kept, so a rollback still
            // finds the object changed; StrongSave and StrongSaveAsync reset the values themselves
            // after a successful save.
            if ((Session as AXSession)?.InExplicitTransaction != true) {
                Reset();
            }
        }

        /// <summary>
        /// Funkce, která rozhoduje, zda je property výjimka v nové strategii načítání property ze serveru
        /// </summary>
        internal protected bool IsPropertyExcluded(string propertyName) {
            // Under the old loading strategy no property is treated as excluded.
            return !MemberLoadingStrategy.UseOldStrategy && ((XPTypeInfo)ClassInfo.GetMember(propertyName)).HasAttribute(typeof(AXNonPersistentAttribute));
        }

        /// <summary>
        /// Zobrazuje zda již byly načteny property, které jsou v nové strategii načítání property ze serveru
        /// označeny jako vyjímky
        /// </summary>
        [NonPersistent]
        internal protected bool ExcludedPropertiesLoaded { get; set; }

        /// <summary>
        /// Přidá obrázek ze zadané cesty
        /// </summary>
        public virtual void AddImage(object path) {
        }

        /// <summary>
        /// Volána po založení nového objektu
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            // A newly constructed object counts as loaded at once, so later property sets are
            // tracked as changes.
            _IsLoaded = true;
            if (Session is IAXDataSpaceProvider provider) {
                if (provider.Space != null) {
                    provider.Space.OnObjectLoaded(new ObjectManipulationEventArgs(this));
                }
            }
            // Same Loaded sequence as Load, so new and fetched objects look alike to listeners.
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Loaded));
            // Then the new object is announced as created, so the rules give it their defaults.
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Created));
        }

        /// <summary>
        /// Začátek změny property, během které se potlačí opakované notifikace
        /// </summary>
        public void BeginPropertyChanged(string propertyName, int changingcounter = 0) {
            PropertyChanging = propertyName;
            PropertyChangingCounter = changingcounter;
        }

        /// <summary>
        /// Zkopíruje hodnoty tohoto objektu do zadaného objektu včetně agregovaných kolekcí
        /// </summary>
        public virtual void CloneMe(AXDataObject into) {
            if (into != null) {
                // Aggregated references get a fresh empty child of the declared type rather than a
                // shared reference, so the copy never points at the source's owned object.
                foreach (XPMemberInfo member in ClassInfo.PersistentProperties) {
                    if (member.IsAggregated) {
                        AXDataObject child = Activator.CreateInstance(member.MemberType, new object[] { into.Session }) as AXDataObject;
                        if (child != null) {
                            into.SetMemberValue(member.Name, child);
                        }
                    } else if (!member.IsCollection && !member.IsKey && member.Name != "GUID" && HasUserRight(RightEnum.Read, member.Name) && into.HasUserRight(RightEnum.Write, member.Name)) {
                        into.SetMemberValue(member.Name, GetMemberValue(member.Name));
                    }
                }
                // Aggregated collections are copied item by item, and each item is cloned
                // recursively, so nested owned children are duplicated too.
                foreach (XPMemberInfo member in ClassInfo.CollectionProperties) {
                    if (member.IsAggregated) {
                        XPBaseCollection sourceCollection = GetMemberValue(member.Name) as XPBaseCollection;
                        IList targetCollection = into.GetMemberValue(member.Name) as IList;
                        if (sourceCollection != null && targetCollection != null) {
                            // The items are enumerated from a new collection built on the source,
                            // so adding to the target list cannot disturb the enumeration.
                            foreach (AXDataObject item in new XPCollection(sourceCollection)) {
                                AXDataObject clone = Activator.CreateInstance(member.CollectionElementType.ClassType, new object[] { into.Session }) as AXDataObject;
                                item.CloneMe(clone);
                                targetCollection.Add(clone);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zkopíruje hodnoty z jednoho objektu do druhého
        /// </summary>
        public static void CloneObject(AXDataObject from, AXDataObject into) {
            if (from != null) {
                from.CloneMe(into);
            }
        }

        /// <summary>
        /// Vytvoří nový objekt stejného typu jako kopii zadaného objektu, pokud to práva dovolují
        /// </summary>
        public static AXDataObject CreateDataObject(AXDataObject from) {
            if (from != null && from.Space != null) {
                AXDataRight right = from.Space.GetIAXObjectRights(from.GetType());
                // The create right is checked without a property or an instance; any result other
                // than true, including null, blocks the copy and returns null.
                if (right != null && right.HasDataRight(RightEnum.Create, null, null) == true) {
                    AXDataObject created = (AXDataObject)Activator.CreateInstance(from.GetType(), new object[] { from.Session });
                    CloneObject(from, created);
                    return created;
                }
            }
            return null;
        }

        /// <summary>
        /// Založí hodnotu zadané property, pokud je prázdná
        /// </summary>
        public void CreateIfNull(string propertyName) {
            XPMemberInfo member = ClassInfo.GetMember(propertyName);
            if (member != null && member.GetValue(this) == null) {
                CreateMember(propertyName);
            }
        }

        /// <summary>
        /// Založí hodnotu zadané property
        /// </summary>
        public virtual void CreateMember(string propertyName) {
        }

        /// <summary>
        /// Smaže obrázek se zadaným indexem
        /// </summary>
        public virtual void DeleteImage(int index) {
        }

        /// <summary>
        /// Konec změny property
        /// </summary>
        public void EndPropertyChanged() {
            PropertyChanging = null;
        }

        /// <summary>
        /// Vynutí uložení objektu
        /// </summary>
        public virtual void ForceObjectSaving() {
            if (Session is IAXDataSpaceProvider) {
                _IsChanged = true;
                Fake = false;
                ((IAXDataSpaceProvider)Session).Space.ForceObjectSaving(this);
            }
        }

        [NonPersistent]
        bool IAXPersistentObject.IsForcedValidation { get; set; }

        /// <summary>
        /// Vynutí validaci objektu
        /// </summary>
        public virtual void ForceObjectValidation() {
            if (Session is IAXDataSpaceProvider) {
                ((IAXDataSpaceProvider)Session).Space?.ForceObjectValidation(this);
                ((IAXPersistentObject)this).IsForcedValidation = true;
            }
        }

        /// <summary>
        /// Vrací aktuální hodnotu zadané property přímo z databáze
        /// </summary>
        public object GetActualValue(string propertyName) {
            if (!IsNew) {
                // The value is read with a separate query by key, so it reflects the database and
                // not the in-memory state; a new object has no row and yields null.
                using (XPView view = new XPView(Session, GetType(), propertyName, new BinaryOperator(ClassInfo.KeyProperty.Name, GetKey()))) {
                    if (view.Count > 0) {
                        return view[0][0];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Vrací hodnotu zadané property
        /// </summary>
        public virtual object GetAXValue(string propertyName) {
            if (string.IsNullOrWhiteSpace(propertyName)) {
                return this;
            }
            return GetMemberValue(propertyName);
        }

        /// <summary>
        /// Vrací tento objekt v rámci zadané session
        /// </summary>
        public IAXObject GetDataObject(Session session) {
            // A null session is treated as the object's own session.
            if (session == Session || session == null) {
                return this;
            }
            // A new object does not exist in the database yet, so another session cannot find it
            // by key.
            if (IsNew) {
                return null;
            }
            return session.GetObjectByKey(DataType, Key) as IAXObject;
        }

        /// <summary>
        /// Načte hodnotu property, která je výjimkou v nové strategii načítání, přímo z databáze
        /// </summary>
        public T GetExcludedValue<T>(string propertyName, ref T oldvalue) {
            object value = default(T);
            // Each excluded property is read from the database at most once per load; ReloadEx
            // clears this list.
            if (LoadedExcludedProperties.Contains(propertyName)) {
                return oldvalue;
            }
            if (!IsNew) {
                // The property name is parsed as a criteria expression and evaluated for this row
                // only, selected by key.
                value = Session.Evaluate(GetType(), CriteriaOperator.Parse(propertyName), new BinaryOperator(ClassInfo.KeyProperty.Name, Key));
                LoadedExcludedProperties.Add(propertyName);
            }
            // When the evaluated value is not a T, for example null from the database, the default
            // of T is returned and the field is left unchanged.
            if (value is T) {
                SetMemberValue<T>(propertyName, (T)value, ref oldvalue);
                return (T)value;
            }
            return default(T);
        }

        /// <summary>
        /// Bude z aktuálního uživatele atp. vytáhnout expresi
        /// </summary>
        public virtual string GetExpression(string name) {
            return null;
        }

        /// <summary>
        /// Bude odfiltruje collekci natahovanou z BE
        /// </summary>
        public XPCollection<T> GetFilteredCollection<T>(string propertyName, XPCollection<T> sourceCollection, Expression<Func<T, bool>> predicate, Action<T> setNew) {
            return FilteringHelper.FilterCollection(propertyName, sourceCollection, predicate, setNew);
        }

        /// <summary>
        /// Bude z objektu vytaženým ze superdatabáze hledat GUID
        /// </summary>
        public virtual Guid? GetGuid() {
            return null;
        }

        /// <summary>
        /// Bude z objektu vytaženým ze superdatabáze hledat jaké image soubory jsou v něm uloženy na databázi (POZOR JSOU BLOB)
        /// </summary>
        public virtual AXImage GetImage(int index) {
            return null;
        }

        /// <summary>
        /// Zjišťuje, zda je property s daným jménem property s obrázkem pro gallerii
        /// </summary>
        public virtual bool IsImageGalleryField(string fieldName) {
            return false;
        }

        /// <summary>
        /// Replicated Idle
        /// Vrací hodnotu, i v případě problému.
        /// </summary>
        public virtual T GetMemberValue<T>(string propertyName, ref T value) {
            // Without a space the backing field is returned as it stands and no delayed loading
            // takes place.
            if (Space == null) {
                return value;
            }
            try {
                // Delayed loading is skipped during loading and on an invalidated object or
                // disposed space; any failure is logged and the backing field value is returned
                // instead.
                if (!base.IsInvalidated && !Space.IsDisposed && !IsLoading && Space != null) {
                    Space.LogGetter(this, propertyName);
                    if (IsPropertyDelayed(propertyName)) {
                        OnGettingDelayedProperty(propertyName);
                        return GetDelayedPropertyValue<T>(propertyName);
                    }
                }
            } catch (Exception e) {
                SupervisorCore.LogException(e, LogSeverityEnum.High);
            }
            return value;
        }

        /// <summary>
        /// Variant for properties without their own field: the value lives in the shared backing
        /// store keyed by the calling member's name, and delayed loading also requires the object
        /// to be loaded.
        /// </summary>
        public virtual T GetMemberValue<T>([CallerMemberName] string propertyName = null) {
            T value = this.GetBS<T>(propertyName);
            if (Space == null) {
                return value;
            }
            try {
                if (!IsInvalidated && !Space.IsDisposed && !IsLoading && IsLoaded && Space != null) {
                    Space.LogGetter(this, propertyName);
                    if (IsPropertyDelayed(propertyName)) {
                        OnGettingDelayedProperty(propertyName);
                        return GetDelayedPropertyValue<T>(propertyName);
                    }
                }
            } catch (Exception e) {
                SupervisorCore.LogException(e, LogSeverityEnum.High);
            }
            return value;
        }

        /// <summary>
        /// Vrací data pro vstupní formulář
        /// Bude se hledat to, co byly původně přednastaveny pro form (namísto toho, co je právě v okně)
        /// </summary>
        public object GetOriginalValue(string propertyName) {
            AXValueInfo valueInfo = Values.GetValueInfo(propertyName);
            return valueInfo?.OriginalValue;
        }

        /// <summary>
        /// Vrací data pro vstupní formulář
        /// Bude se hledat to, co byly původně přednastaveny pro form (namísto toho, co je právě v okně)
        /// </summary>
        public T GetOriginalValue<T>(string propertyName) {
            object value = GetOriginalValue(propertyName);
            if (value is T) {
                return (T)value;
            }
            return default(T);
        }

        /// <summary>
        /// Bude přetypovávat collekci natahovaou z databáze
        /// </summary>
        public XPCollection<T> GetTypedCollection<T, S>(string propertyName, XPCollection<S> sourceCollection) {
            return CastingHelper.CastCollection<S, T>(propertyName, sourceCollection);
        }

        /// <summary>
        /// Plně reloadne objekt
        /// </summary>
        public virtual void FullReload() {
        }

        /// <summary>
        /// Vrací hodnotu zadané property jako object
        /// </summary>
        public virtual object GetValue(string propertyName) {
            try {
                // While the session is loading objects every lookup returns null, to avoid
                // touching half-loaded objects.
                if (Session.IsObjectsLoading) {
                    return null;
                }
                propertytryingtoget = propertyName;
                if (string.IsNullOrWhiteSpace(propertyName)) {
                    return this;
                }
                // For a dotted path, the part before the last dot is resolved first, recursively.
                // For "Order.Customer.Name" the object at "Order.Customer" is fetched and asked
                // for "Name"; if that object is not bindable the result is null.
                if (propertyName.Contains(".")) {
                    object objbinded = GetValue(propertyName.Substring(0, propertyName.LastIndexOf(".")));
                    if (objbinded is IAXBindableObject) {
                        string target = propertyName.Substring(propertyName.LastIndexOf(".") + 1);
                        return ((IAXBindableObject)objbinded).GetValue(target);
                    }
                } else {
                    return GetMemberValue(propertyName);
                }
            } catch (Exception e) {
                // The same missing property is shown to the user only once in a row, so a repeated
                // binding does not flood with error dialogs.
                if (lastnotfoundpropertyvalue != propertytryingtoget) {
                    SupervisorCore.ShowException(e);
                }
                lastnotfoundpropertyvalue = propertytryingtoget;
            }
            return null;
        }

        /// <summary>
        /// Vrací hodnotu zadané property
        /// </summary>
        public T GetValue<T>(string propertyName, T defaultValue = default(T), bool loadIfNotFound = true) {
            object value = GetValue(propertyName);
            if (value is T)
                return (T)value;
            return defaultValue;
        }

        /// <summary>
        /// Zjišťuje, zda uživateli patří nějaké právo u tohoto objektu
        /// </summary>
        public bool HasUserAnyRight() {
            if (Space != null) {
                // The type criteria act as a row filter: an object outside them has no right at
                // all, whatever the data rights say.
                CriteriaOperator co = Space.GetTypeCriteria(GetType());
                if (co != null) {
                    Func<object, bool> predicate = AXExtensionsCore.CreatePredicate(co, Session, ClassInfo, false);
                    if (predicate != null && !predicate(this)) {
                        return false;
                    }
                }
                if (DataRight != null) {
                    // The cast assumes HasDataRight returns a value for a read check with an
                    // instance; a null result would throw here.
                    return (bool)DataRight.HasDataRight(RightEnum.Read, null, this);
                }
            }
            return true;
        }

        /// <summary>
        /// Zjišťuje, zda uživatel je oprávněn dělat akce zadané v right
        /// </summary>
        public bool HasUserRight(RightEnum right, string toProperty = null) {
            if (DataRight != null) {
                return (bool)DataRight.HasDataRight(right, toProperty, this);
            }
            return true;
        }

        /// <summary>
        /// Zjišťuje, zda je daná property označěna jako delayed natahovaná
        /// </summary>
        public bool IsPropertyDelayed(string propertyName) {
            // The answer is cached per property name for the lifetime of the object.
            if (IsDelayedStore.TryGetValue(propertyName, out var result)) return result;
            // A new object has nothing to load later, so none of its properties is treated as
            // delayed, and that answer stays cached after the object is saved.
            if (IsNew) {
                IsDelayedStore.Add(propertyName, false);
                return false;
            }
            result = ((XPTypeInfo)ClassInfo.GetMember(propertyName)).HasAttribute(typeof(DelayedAttribute));
            IsDelayedStore.Add(propertyName, result);
            return result;
        }

        /// <summary>
        /// Zjišťuje, zda je daná property persistentní - nepersistentní ne
        /// </summary>
        public bool IsPropertyPersistent(string propertyName) {
            var member = ClassInfo.FindMember(propertyName);
            return member != null && member.IsPersistent;
        }

        /// <summary>
        /// Provede načtení nového objektu z databáze
        /// </summary>
        public virtual void Load() {
            // Tracked values are cleared before the base load, so the values loaded from the
            // database become the new baseline.
            Values.Clear();
            base.OnLoaded();
            BeforeAfterLoaded();
            _IsLoaded = true;
            // The Loaded notification is raised only when the session provides a space, unlike
            // AfterConstruction, which raises it in every case.
            if (Session is IAXDataSpaceProvider) {
                IAXDataSpaceProvider provider = (IAXDataSpaceProvider)Session;
                if (provider.Space != null) {
                    provider.Space.OnObjectLoaded(new ObjectManipulationEventArgs(this));
                }
                OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Loaded));
            }
            if (_CastingHelper != null) {
                _CastingHelper.Reload();
            }
            if (_FilteringHelper != null) {
                _FilteringHelper.Reload();
            }
            // AfterLoaded is raised last, after the helper collections have been reloaded, so
            // handlers see a consistent object.
            if (AfterLoaded != null) {
                AfterLoaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// Buduje map kalkulovaných proměnných v závislosti na hodnotě fake předaném z db session
        /// </summary>
        /// <param name="value"></param>
        public virtual void OnFakeSet(bool value) {
            Values.Fake = value;
        }

        /// <summary>
        /// Volá se, když se přistupuje ke Delayed property.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnGettingDelayedProperty(string propertyName) {
        }

        /// <summary>
        /// Provede znovu načtení hodnoty a resetuje helpery (XPCollection)
        /// </summary>
        public virtual void ReloadEx() {
            // ReloadEx also forgets the excluded properties already read, so they are queried
            // again on the next access.
            base.Reload();
            CastingHelper.Reload();
            FilteringHelper.Reload();
            LoadedExcludedProperties.Clear();
        }

        /// <summary>
        /// Bude z objektu vytaženým ze superdatabáze hledat a vyměňovat image soubory uložené na databázi (POZOR JSOU BLOB)
        /// </summary>
        public virtual void ReplaceImage(int index, string path) {
        }

        /// <summary>
        /// Uvede objekt do výchozího stavu, neboli můžeme aplikovat podmínky pro invalidaci objektu a hledání změn
        /// </summary>
        public void Reset(bool setOriginalValues = false) {
            // Reset clears every kind of change mark: the forced change, forced validation, the
            // tracked values and the Fake flag, then lets subclasses react.
            IsChanged = false;
            ((IAXPersistentObject)this).IsForcedValidation = false;
            Values?.Reset(setOriginalValues);
            Fake = false;
            Onresetting();
        }

        /// <summary>
        /// Nastavuje hodnotu zadané property
        /// </summary>
        public virtual void SetAXValue(string propertyName, object value) {
            if (!string.IsNullOrWhiteSpace(propertyName)) {
                SetMemberValue(propertyName, value);
            }
        }

        /// <summary>
        /// Returns true only when the values are surely equal: the same reference, equal value
        /// types or equal strings. Other reference types are never skipped even when they are
        /// equal.
        /// </summary>
        internal static bool CanSkipAssignment(object oldValue, object newValue) {
            // same reference or both null
            if (oldValue == newValue) return true; // null==null also handled

            // numeric structs (int, decimal, bool)
            if (oldValue is ValueType && newValue is ValueType && object.Equals(oldValue, newValue)) return true;

            // string best-practice
            if (oldValue is string && newValue is string && object.Equals(oldValue, newValue)) return true;


            return false;
        }

        /// <summary>
        /// Vrací, zda se opravdu provedlo nastavení nové hodnoty nebo zda nedošlo k nastavení kvůli nezměněnosti hodnoty
        /// </summary>
        public virtual bool SetMemberValue<T>(string propertyName, T value, ref T oldValue) {
            bool set = false;
            // For a delayed property the current value is loaded and compared first, so assigning
            // the same value does not mark the property as changed.
            if (Space != null && IsPropertyDelayed(propertyName)) {
                var todelay = GetDelayedPropertyValue(propertyName);
                if (!CanSkipAssignment(todelay, value))
                    set = SetDelayedPropertyValue<T>(propertyName, value);
            } else {
                set = SetPropertyValue<T>(propertyName, ref oldValue, value);
            }
            // True only for a real change on a loaded object that is not loading, so callers run
            // follow-up logic only for user changes.
            return set && IsLoaded && !IsLoading;
        }

        private T GetBS<T>(string propertyname) {
            // A missing entry or a value of another type reads as the default of T.
            if (backingStore.TryGetValue(propertyname, out object val) && val is T)
                return (T)val;
            return default(T);
        }

        private void SetBS<T>(string propertyname, object value) {
            if (backingStore.ContainsKey(propertyname))
                backingStore[propertyname] = value;
            else
                backingStore.Add(propertyname, value);
        }

        public bool SetMemberValue<T>(T value, [CallerMemberName] string propertyName = null) {
            bool set = false;
            if (Space != null && IsPropertyDelayed(propertyName)) {
                set = SetDelayedPropertyValue<T>(propertyName, value);
            } else {
                // The backing store is written before SetPropertyValue so a getter called during
                // change notification already sees the new value; if nothing was set, the old
                // value is put back.
                T oldValue = this.GetBS<T>(propertyName);
                this.SetBS<T>(propertyName, value);
                set = SetPropertyValue<T>(propertyName, ref oldValue, value);
                if (!set) this.SetBS<T>(propertyName, oldValue);
            }
            return set && IsLoaded && !IsLoading;
        }

        /// <summary>
        /// Přenastavuje reasons
        /// </summary>
        public void SetReasons(IAXObjectChangedReasonEnum reasons) {
            _BindedReasons = reasons;
        }

        /// <summary>
        /// Nastavuje hodnotu zadané proměnné
        /// </summary>
        public virtual void SetValue(string propertyName, object value) {
            SetMemberValue(propertyName, value);
        }

        /// <summary>
        /// Bude silně odstraňovat (nebrat jako z dvojího)
        /// </summary>
        public void StrongDelete() {
            AXSession session = null;
            if (Session is AXSession) {
                session = (AXSession)Session;
                // The explicit transaction flag keeps OnSaved from resetting tracked values during
                // the delete; it is cleared on both success and failure.
                session.InExplicitTransaction = true;
            }
            try {
                // The object is taken out of the space before Delete, so it is not handled again
                // as a pending change.
                Space?.RemoveObject(this);
                Delete();
                if (session != null) {
                    session.InExplicitTransaction = false;
                }
            } catch (Exception) {
                if (session != null) {
                    session.InExplicitTransaction = false;
                }
                throw;
            }
        }

        /// <summary>
        /// Bude silně ukládat (nebrat jako z dvojího)
        /// </summary>
        public void StrongSave() {
            if (Session is AXSession) {
                ((AXSession)Session).InExplicitTransaction = true;
            }
            // The session locking option is changed only for this save and restored on both paths,
            // because it is shared by every object in the session.
            LockingOption old = Session.LockingOption;
            try {
                Session.LockingOption = SavingStrategy;
                Save();
                Space?.RemoveObject(this);
                Values?.Reset();
                if (Session is AXSession) {
                    ((AXSession)Session).InExplicitTransaction = false;
                }
                Session.LockingOption = old;
            } catch (Exception) {
                // After a failed save the object is still removed from the space, but its tracked
                // values are kept.
                Space?.RemoveObject(this);
                Session.LockingOption = old;
                if (Session is AXSession) {
                    ((AXSession)Session).InExplicitTransaction = false;
                }
                throw;
            }
        }

        public async Task StrongSaveAsync() {
            if (Session is AXSession)
                ((AXSession)Session).InExplicitTransaction = true;

            var old = Session.LockingOption;
            try {
                // Unlike StrongSave, this variant wraps Save in its own transaction and rolls it
                // back on any failure, including a failed commit.
                Session.BeginTransaction();

                Session.LockingOption = SavingStrategy;
                Save();

                await Session.CommitTransactionAsync();

                Space?.RemoveObject(this);
                // Values are reset only after the commit succeeds, because OnSaved skipped the
                // reset during the explicit transaction.
                Values?.Reset();

                if (Session is AXSession)
                    ((AXSession)Session).InExplicitTransaction = false;

                Session.LockingOption = old;
            } catch (Exception) {
                Session.RollbackTransaction();
                Space?.RemoveObject(this);
                Session.LockingOption = old;
                if (Session is AXSession)
                    ((AXSession)Session).InExplicitTransaction = false;
                throw;
            }
        }

        /// <summary>
        /// Zavolá zobrazovaný objekt tak, aby byl změněn. POZOR v UI smyčky mohou vzniknout!
        /// </summary>
        public void TriggerObjectChanged() {
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, null, null, null));
        }

        /// <summary>
        /// Zavolá zobrazovaný objekt s daným jménem property tak, aby byl změněn. POZOR v UI smyčky mohou vzniknout!
        /// </summary>
        public void TriggerPropertyChanged(string propertyName) {
            // A dotted path is passed on member by member to the nested data object; if a member
            // on the path is not an AXDataObject, nothing is raised.
            if (propertyName != null && propertyName.Contains(".")) {
                string firstObj = propertyName.GetFirstPathMember();
                string restPath = propertyName.RemoveFirstPathMember();
                object val = GetValue(firstObj);
                if (val is AXDataObject) {
                    ((AXDataObject)val).TriggerPropertyChanged(restPath);
                }
            } else {
                object value = GetMemberValue(propertyName);
                // The old and new value are the same, so listeners can tell a forced refresh from
                // a real change.
                OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, propertyName, value, value));
            }
        }

        /// <summary>
        /// Provede validaci daného objektu v rámci definovaných pravidel (DataRule)
        /// </summary>
        /// <exception cref="AppValidationException">AppValidationException</exception>
        public void Validate() {
            if (DataRules != null) {
                DataRules.Validate(this);
            }
        }

        /// <summary>
        /// Podpora pro vytváření collekcí a evidenci povinnosti
        /// </summary>
        [IgnoreDataMember]
        public List<Tuple<string, string, bool>> AffectedFields {
            get {
                if (_AffectedFields == null) {
                    _AffectedFields = new List<Tuple<string, string, bool>>();
                    // The pairs are built once per instance, on first access. For a member with a
                    // rule field "Customer.Name" the pairs are (member, "Customer.Name") and
                    // ("Customer", "Name"), the second marked as not the object's own member.
                    foreach (XPMemberInfo member in ClassInfo.Members) {
                        HasEffectOnAttribute attr = (HasEffectOnAttribute)member.FindAttributeInfo(typeof(HasEffectOnAttribute));
                        if (attr != null) {
                            foreach (string affected in attr.Fields) {
                                AddAffectedPair(member.Name, affected, true);
                                if (affected.Contains(".")) {
                                    string path = affected.GetFirstPathMember();
                                    if (path != null)
                                        AddAffectedPair(path, affected.RemoveFirstPathMember(), false);
                                }
                            }
                        }
                    }
                }
                return _AffectedFields;
            }
        }

        /// <summary>
        /// Vrací hodnotu informující o tom na jaké změny tento objekt bude upozorňovat
        /// </summary>
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public IAXObjectChangedReasonEnum BindedReasons { get { return _BindedReasons; } }

        public bool IsCalculatedProperty(string propertyname) {
            NactiVazbyVypoctenychUdaju();
            return calculatedFields?.Contains(propertyname) ?? false;
        }

        private List<string> calculatedFields = new List<string>();

        // Kompilace vazeb z atributu na mapy závislostí. Pro každou třídu tak vznikne pouze jednou
        // (při prvním objektu) a další instance si vazby jen referencují.
        private sealed class VazbyVypoctu
        {
            public Dictionary<string, List<string>> Mapa;
            public List<string> Pole;
        }

        private static readonly ConcurrentDictionary<XPClassInfo, VazbyVypoctu> _vazbyVypoctuPodleTridy
            = new ConcurrentDictionary<XPClassInfo, VazbyVypoctu>();

        public void NactiVazbyVypoctenychUdaju()
        {
            // Once loaded, the instance keeps a reference to the shared map, so the map and list
            // must never be changed.
            if (propertiesToBeCalculated != null) return;
            // GetOrAdd may call the builder more than once when threads race, but only one result
            // is kept and the build has no side effects, so this is harmless.
            var vazby = _vazbyVypoctuPodleTridy.GetOrAdd(ClassInfo, SestavVazbyVypoctu);
            propertiesToBeCalculated = vazby.Mapa;
            calculatedFields = vazby.Pole;
        }

        private static VazbyVypoctu SestavVazbyVypoctu(XPClassInfo classInfo)
        {
            Dictionary<string, List<string>> mapa = new Dictionary<string, List<string>>();
            foreach (XPMemberInfo member in classInfo.Members)
            {
                AXCalculatedAttribute attr = (AXCalculatedAttribute)member.FindAttributeInfo(typeof(AXCalculatedAttribute));
                if (attr != null)
                {
                    foreach (string field in attr.Fields)
                    {
                        // The map is keyed by source field and lists the calculated members that
                        // use it. If Total lists Price and Count, both Price and Count map to
                        // Total.
                        if (!mapa.TryGetValue(field, out List<string> names))
                        {
                            names = new List<string>();
                            mapa.Add(field, names);
                        }
                        if (!names.Contains(member.Name)) names.Add(member.Name);
                    }
                }
            }
            // Every calculated member appears once in this list, however many fields it depends
            // on.
            List<string> pole = mapa.SelectMany(x => x.Value).Distinct().ToList();
            return new VazbyVypoctu { Mapa = mapa, Pole = pole };
        }

        public IEnumerable<string> GetPropertiesToBeCalculated(string propertyName)
        {
            NactiVazbyVypoctenychUdaju();
            if (propertiesToBeCalculated.TryGetValue(propertyName, out List<string> vl))
            {
                return vl;
            }
            // An unknown property yields an empty sequence, never null.
            return new string[] { };
        }

        /// <summary>
        /// Informuje o tom, zda je možné objekt nově načítat při změně objektu. Pokud je nastaveno na false,
        /// není to hint. Ale přímý příkaz.
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public bool CanBeReloaded {
            get {
                return _CanBeReloaded;
            }
            set {
                _CanBeReloaded = value;
            }
        }

        /// <summary>
        /// Vrací informaci o tom, zda tento objekt je možné rovnou ověřovat nebo je nutné to na později.
        /// </summary>
        public virtual bool IsObjectToValidate() {
            return CanBeValidated;
        }

        /// <summary>
        /// Vrací objekt s aktivními předky
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public AXDataRule DataRules {
            get {
                // Rules are cached once found; without a space-aware session this stays null and
                // Validate does nothing.
                if (_DataRules == null && Session is IAXDataSpaceProvider) {
                    IAXDataSpaceProvider provider = (IAXDataSpaceProvider)Session;
                    _DataRules = provider.Space?.GetIAXObjectRules(GetType());
                }
                return _DataRules;
            }
        }

        /// <summary>
        /// Vrací datový typ objektu
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public Type DataType {
            get {
                return GetType();
            }
        }

        protected virtual bool IsFake() {
            return _Fake;
        }

        /// <summary>
        /// Bude zajišťovat fake hodnoty (posílané v hiearchickém modu a modálním modu do dalších formulářů)
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public bool Fake {
            get {
                return IsFake();
            }
            set {
                // OnFakeSet runs only when the value really changes.
                if (_Fake == value)
                    return;
                _Fake = value;
                OnFakeSet(value);
            }
        }

        /// <summary>
        /// Vrací GUID pro tento objekt. Je používaný když dochji ke komunikaci mezi systémy.
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public Guid? GlobalKey {
            get {
                return GetGuid();
            }
        }

        /// <summary>
        /// Vrací GUID pro tento objekt. Je používaný když dochji ke komunikaci mezi systémy.
        /// </summary>
        public Guid? GetGlobalKey() {
            return GlobalKey;
        }

        /// <summary>
        /// Bude vracet, zda v datastoru došlo ke změnám v existujícím objektu
        /// Nebo zda je objekt starší. Tedy je možné ho nahrát, bez přepsání novějších hodnot
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public bool HasChangedInDataStore {
            get {
                if (IsNew) return false;
                // The concurrency counter is read from the database for this row and compared with
                // the loaded value; a mismatch means another writer saved the row in the meantime.
                // A new object is never reported as changed.
                var countInDb = (int)Session.Evaluate(ClassInfo, new AggregateOperand("", "OptimisticLockField", Aggregate.Max), new BinaryOperator(ClassInfo.KeyProperty.Name, GetKey()));
                var countInObject = (int)GetMemberValue("OptimisticLockField");
                return countInDb != countInObject;
            }
        }

        /// <summary>
        /// Vrací, zda je zobrazovaný objekt smazatelný
        /// </summary>
        [IgnoreDataMember]
        public bool IsDeleted {
            get {
                // When a space exists, it decides whether the object is deleted, so an object only
                // marked in the space also counts as deleted.
                if (Space != null) {
                    return Space.IsDeleted(this);
                } else {
                    return base.IsDeleted;
                }
            }
        }

        /// <summary>
        /// Bude hledat v hodnotách zda existuje nějaká hodnota změněna
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        public bool IsChanged {
            get {
                if (_IsChanged)
                    return true;
                else {
                    // An explicit change mark always wins. Otherwise a Fake object counts as
                    // changed only when it is deleted; a new object counts as changed even with no
                    // tracked values.
                    return ((!Fake) && (IsNew || Values.IsChanged)) || IsDeleted;
                }
            }
            set {
                _IsChanged = value;
            }
        }

        /// <summary>
        /// Vrací informaci o tom, zda již bylo proběhlo načítání dat z datastoru
        /// </summary>
        public bool IsLoaded {
            get {
                return _IsLoaded;
            }
        }

        /// <summary>
        /// Vrací objekt
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public object Key {
            get {
                return GetKey();
            }
        }

        /// <summary>
        /// Vrací medatadata pro tento objekt, která jsou zvolena výhradně podle jeho typu
        /// </summary>
        [IgnoreDataMember]
        public AXMetadata Metadata {
            get {
                return _metadata ?? (_metadata = SupervisorCore.GetMetadata(GetType()));
            }
            set {
                _metadata = value;
            }
        }

        /// <summary>
        /// Vrací informaci o tom, na jaké změny tento objekt bude upozorňovat
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public IAXObjectChangedReasonEnum NotifyReasons {
            get {
                return GetNotifyReasons();
            }
            set {
                _NotifyReasons = value;
            }
        }

        /// <summary>
        /// Obsahuje informaci o tom, zda je tento záznam pouze pro čtení
        /// </summary>
        [AXBindable("ReadOnly")]
        [NonPersistent]
        [IgnoreDataMember]
        public bool ReadOnly { get { return GetMemberValue<bool>("ReadOnly", ref _ReadOnly); } set { SetMemberValue<bool>("ReadOnly", value, ref _ReadOnly); } }

        /// <summary>
        /// Pro optimistickou współbieżność
        /// </summary>
        [Persistent("RowVersion"), DbType("RowVersion"), FetchOnly]
        public byte[] RowVersion { get; set; }


        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public string SavingGroupName {
            get {
                return _SavingGroupName;
            }
            set {
                if (_SavingGroupName == value)
                    return;
                _SavingGroupName = value;
            }
        }

        /// <summary>
        /// V rámci uložení ve skupině. Objekty uloží seřazeny, tak aby nedocházelo ke kolizím a zbytečnému načítání.
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public SavingGroupOrderEnum SavingGroupOrder {
            get {
                return _SavingGroupOrder;
            }
            set {
                if (_SavingGroupOrder == value) return;
                _SavingGroupOrder = value;
            }
        }

        /// <summary>
        /// Zajišťuje informaci o tom, kdy má daný objekt být přepsán v závislosti na objektové validaci a aktuálním
        /// stavu objektu v DB.
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public LockingOption SavingStrategy {
            get {
                return _SavingStrategy;
            }
            set {
                _SavingStrategy = value;
            }
        }

        /// <summary>
        /// Vrací vlastnictví datového prostoru tímto objektem
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public AXSpace Space {
            get {
                if (_Space == null && Session is IAXDataSpaceProvider) {
                    // Without its own space the object uses the session's space, read on every
                    // access and not cached.
                    return ((IAXDataSpaceProvider)Session).Space;
                }
                return _Space;
            }
            set {
                _Space = value;
            }
        }

        /// <summary>
        /// Zajišťuje možnost debuggovat kód
        /// </summary>
        [NonPersistent]
        [IgnoreDataMember]
        [MemberDesignTimeVisibility(false)]
        [Browsable(false)]
        public string SpaceGetterLog => Space?.GetterLog;

        /// <summary>
        /// Obsahuje informaci, zda je záznam určen k výmazu
        /// </summary>
        [NonPersistent]
        [DoNotAutoGenerate]
        [AXBindable("K výmazu")]
        [IgnoreDataMember]
        public bool ToBeDeleted { get { return GetMemberValue<bool>("ToBeDeleted", ref _ToBeDeleted); } set { SetMemberValue<bool>("ToBeDeleted", value, ref _ToBeDeleted); } }

        [NonPersistent]
        public int ValidationGroupIndex {
            get {
                return _ValidateGroupIndex;
            }
            set {
                if (_ValidateGroupIndex == value)
                    return;
                _ValidateGroupIndex = value;
            }
        }

        /// <summary>
        /// Vrací seznam uložených informací o objektu
        /// </summary>
        [IgnoreDataMember]
        public AXValueInfosHolder Values {
            get {
                if (_Values == null) {
                    _Values = new AXValueInfosHolder(this);
                }
                return _Values;
            }
        }

        /// <summary>
        /// Vrací informaci o tom, zda tento objekt je validní.
        /// </summary>
        public bool IsValid {
            get {
                return !IsInvalidated;
            }
        }

        void IAXPersistentObject.Save() {
            Save();
        }

        void IAXPersistentObject.Delete() {
            Delete();
        }

        void IAXPersistentObject.Reload() {
            Reload();
        }

        bool IAXLoadable.IsLoading { get { return IsLoading; } }
    }
}
