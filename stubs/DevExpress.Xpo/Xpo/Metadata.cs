// Stand-in for DevExpress XPO (not served here): metadata built from reflection and the mapping
// attributes; XPDictionary/ReflectionDictionary, XPClassInfo, XPMemberInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Metadata
{
    /// <summary>Something that carries attributes (a class or a member).</summary>
    public abstract class XPTypeInfo
    {
        private List<Attribute> attributes;

        protected virtual IEnumerable<Attribute> ReadAttributes() => Enumerable.Empty<Attribute>();

        private List<Attribute> AttributeList => attributes ??= ReadAttributes().ToList();

        public Attribute[] Attributes => AttributeList.ToArray();

        public bool HasAttribute(Type attributeType) => FindAttributeInfo(attributeType) != null;

        public Attribute FindAttributeInfo(Type attributeType) =>
            AttributeList.FirstOrDefault(a => attributeType.IsInstanceOfType(a));

        public Attribute FindAttributeInfo(string attributeName) =>
            AttributeList.FirstOrDefault(a => a.GetType().Name == attributeName || a.GetType().Name == attributeName + "Attribute");

        public Attribute GetAttributeInfo(Type attributeType) =>
            FindAttributeInfo(attributeType) ?? throw new InvalidOperationException(attributeType.Name + " missing on " + this);

        public void AddAttribute(Attribute attribute)
        {
            AttributeList.Add(attribute);
            DropCache();
        }

        public void RemoveAttribute(Type attributeType)
        {
            AttributeList.RemoveAll(a => attributeType.IsInstanceOfType(a));
            DropCache();
        }

        /// <summary>Forgets what was computed from the attributes.</summary>
        protected virtual void DropCache() { }
    }

    /// <summary>Converts a member's value to the type that is stored and back.</summary>
    public abstract class ValueConverter
    {
        public abstract Type StorageType { get; }
        public abstract object ConvertToStorageType(object value);
        public abstract object ConvertFromStorageType(object value);
    }

    public abstract class XPDictionary
    {
        private readonly Dictionary<Type, XPClassInfo> classes = new Dictionary<Type, XPClassInfo>();
        private readonly object sync = new object();

        /// <summary>The classes known so far, typed (foreach gives XPClassInfo) and usable as an ICollection.</summary>
        public List<XPClassInfo> Classes
        {
            get { lock (sync) return classes.Values.ToList(); }
        }

        public XPClassInfo GetClassInfo(Type classType)
        {
            if (classType == null) throw new ArgumentNullException(nameof(classType));
            return QueryClassInfo(classType) ?? throw new InvalidOperationException(classType.FullName + " is not a class");
        }

        public virtual XPClassInfo QueryClassInfo(Type classType) =>
            classType == null || !classType.IsClass ? null : ResolveClassInfoByType(classType);

        /// <summary>The class info of a type, made and registered on first use.</summary>
        protected virtual XPClassInfo ResolveClassInfoByType(Type classType)
        {
            lock (sync)
            {
                if (classes.TryGetValue(classType, out var ci)) return ci;
                ci = CreateClassInfo(classType);
                AddClassInfoCore(ci);
                return ci;
            }
        }

        protected virtual XPClassInfo CreateClassInfo(Type classType) => new XPClassInfo(this, classType);

        protected virtual void AddClassInfoCore(XPClassInfo classInfo)
        {
            lock (sync) classes[classInfo.ClassType] = classInfo;
        }

        public XPClassInfo GetClassInfo(object theObject) =>
            theObject is PersistentBase pb && pb.ClassInfo != null ? pb.ClassInfo : GetClassInfo(theObject.GetType());

        public XPClassInfo GetClassInfo(string assemblyName, string className) =>
            QueryClassInfo(assemblyName, className) ?? throw new InvalidOperationException("Class " + className + " not found");

        public XPClassInfo QueryClassInfo(object theObject) => theObject == null ? null : GetClassInfo(theObject);

        public XPClassInfo QueryClassInfo(string assemblyName, string className)
        {
            lock (sync)
            {
                var known = classes.Values.FirstOrDefault(c => c.FullName == className);
                if (known != null) return known;
            }
            var type = FindType(assemblyName, className);
            return type == null ? null : GetClassInfo(type);
        }

        internal static Type FindType(string assemblyName, string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!string.IsNullOrEmpty(assemblyName) && asm.GetName().Name != assemblyName) continue;
                var t = asm.GetType(className, false);
                if (t != null) return t;
            }
            return null;
        }
    }

    public class ReflectionDictionary : XPDictionary
    {
    }

    public class XPClassInfo : XPTypeInfo
    {
        /// <summary>The members a path ("Adresa.Obec") runs through from this class; throws for a member not found.</summary>
        public MemberInfoCollection ParsePath(string path) => MemberInfoCollection.ParsePath(this, path);

        private List<XPMemberInfo> ownMembers;
        private XPMemberInfo keyProperty;
        private bool keySearched;

        public XPClassInfo(XPDictionary dictionary, Type classType)
        {
            Dictionary = dictionary;
            ClassType = classType;
        }

        public XPDictionary Dictionary { get; }
        public Type ClassType { get; }
        public string FullName => ClassType.FullName;
        public string AssemblyName => ClassType.Assembly.GetName().Name;
        public bool IsAbstract => ClassType.IsAbstract;

        protected override IEnumerable<Attribute> ReadAttributes() => ClassType.GetCustomAttributes(true).OfType<Attribute>();

        public XPClassInfo BaseClass =>
            ClassType.BaseType == null || ClassType.BaseType == typeof(object) ? null : Dictionary.GetClassInfo(ClassType.BaseType);

        /// <summary>A class is persistent unless it itself says NonPersistent.</summary>
        public bool IsPersistent =>
            !ClassType.GetCustomAttributes(typeof(NonPersistentAttribute), false).Any()
            && (typeof(PersistentBase).IsAssignableFrom(ClassType) || ClassType.GetCustomAttributes(typeof(PersistentAttribute), false).Any());

        /// <summary>The nearest persistent ancestor class; null when there is none.</summary>
        public XPClassInfo PersistentBaseClass
        {
            get
            {
                for (var c = BaseClass; c != null; c = c.BaseClass)
                    if (c.IsPersistent) return c;
                return null;
            }
        }

        private bool? hasDescendants;

        /// <summary>Whether a class of the loaded assemblies derives from this one.</summary>
        public bool HasDescendants => hasDescendants ??= AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
            .Any(t => t != ClassType && t.IsSubclassOf(ClassType));

        internal bool IsAssignableTo(XPClassInfo other) => other != null && other.ClassType.IsAssignableFrom(ClassType);

        public string TableName
        {
            get
            {
                var attr = ClassType.GetCustomAttributes(typeof(PersistentAttribute), false).OfType<PersistentAttribute>().FirstOrDefault();
                return string.IsNullOrEmpty(attr?.MapTo) ? ClassType.Name : attr.MapTo;
            }
        }

        /// <summary>The topmost persistent class of this class's hierarchy; its table holds the rows of all.</summary>
        internal XPClassInfo RootClass
        {
            get
            {
                var root = this;
                for (var c = BaseClass; c != null; c = c.BaseClass)
                    if (c.IsPersistent && c.KeyProperty != null) root = c;
                return root;
            }
        }

        public ICollection<XPMemberInfo> OwnMembers
        {
            get
            {
                if (ownMembers == null)
                {
                    var list = new List<XPMemberInfo>();
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    bool ownAssembly = ClassType.Assembly == typeof(XPClassInfo).Assembly;
                    foreach (var p in ClassType.GetProperties(flags))
                    {
                        if (p.GetIndexParameters().Length > 0) continue;
                        bool isPublic = p.GetGetMethod() != null;
                        bool marked = p.IsDefined(typeof(PersistentAttribute), true) || p.IsDefined(typeof(KeyAttribute), true);
                        if (!isPublic && !marked) continue;
                        if (ownAssembly && !marked) continue;
                        if (p.Name.Contains(".")) continue;
                        if (list.Any(m => m.Name == p.Name)) continue;
                        list.Add(new ReflectionPropertyInfo(this, p));
                    }
                    foreach (var f in ClassType.GetFields(flags))
                    {
                        if (!f.IsDefined(typeof(PersistentAttribute), true) && !f.IsDefined(typeof(KeyAttribute), true)) continue;
                        var name = f.Name;
                        if (list.Any(m => m.Name == name)) continue;
                        list.Add(new ReflectionFieldInfo(this, f));
                    }
                    list.AddRange(customMembers.Where(c => !list.Any(m => m.Name == c.Name)));
                    ownMembers = list;
                }
                return ownMembers;
            }
        }

        private readonly List<XPMemberInfo> customMembers = new List<XPMemberInfo>();
        private static int metadataVersion;
        private List<XPMemberInfo> members;
        private Dictionary<string, XPMemberInfo> membersByName;
        private int membersVersion = -1;

        /// <summary>Adds a member made in code to this class.</summary>
        public void AddMember(XPMemberInfo member)
        {
            customMembers.Add(member);
            ownMembers = null;
            System.Threading.Interlocked.Increment(ref metadataVersion);
        }

        private XPMemberInfo optimisticLockField;

        /// <summary>
        /// The service member counting the object's saves, for optimistic locking: classes derived from
        /// XPBaseObject have it (not XPLiteObject ones) unless they say OptimisticLocking(false).
        /// </summary>
        public XPMemberInfo OptimisticLockField
        {
            get
            {
                if (!typeof(XPBaseObject).IsAssignableFrom(ClassType) || typeof(XPLiteObject).IsAssignableFrom(ClassType)
                    || typeof(XPObjectType).IsAssignableFrom(ClassType)
                    || (FindAttributeInfo(typeof(OptimisticLockingAttribute)) as OptimisticLockingAttribute)?.Enabled == false)
                    return null;
                return optimisticLockField ??= new ServiceMemberInfo(this, "OptimisticLockField", typeof(int));
            }
        }

        public ICollection<XPMemberInfo> Members
        {
            get
            {
                if (members != null && membersVersion == metadataVersion) return members;
                int version = metadataVersion;
                var result = new List<XPMemberInfo>();
                if (OptimisticLockField != null) result.Add(OptimisticLockField);
                var chain = new List<XPClassInfo>();
                for (var c = this; c != null; c = c.BaseClass) chain.Insert(0, c);
                foreach (var c in chain)
                    foreach (var m in c.OwnMembers)
                    {
                        int i = result.FindIndex(x => x.Name == m.Name);
                        if (i >= 0) result[i] = m; else result.Add(m);
                    }
                members = result;
                membersByName = new Dictionary<string, XPMemberInfo>();
                foreach (var m in result) membersByName[m.Name] = m;
                membersVersion = version;
                return result;
            }
        }

        public IEnumerable<XPMemberInfo> PersistentProperties => Members.Where(m => m.IsPersistent);

        public IEnumerable<XPMemberInfo> ObjectProperties => Members.Where(m => m.IsPersistent && m.ReferenceType != null);

        public IEnumerable<XPMemberInfo> CollectionProperties => Members.Where(m => m.IsAssociationList);

        public XPMemberInfo KeyProperty
        {
            get
            {
                if (!keySearched)
                {
                    keyProperty = Members.FirstOrDefault(m => m.IsKey);
                    keySearched = true;
                }
                return keyProperty;
            }
        }

        public XPMemberInfo FindMember(string memberName)
        {
            if (string.IsNullOrEmpty(memberName)) return null;
            _ = Members;
            membersByName.TryGetValue(memberName, out var m);
            if (m != null || !memberName.Contains(".")) return m;
            // a path: the last member of it
            var path = MemberInfoCollection.ParsePath(this, memberName);
            return path.Count == memberName.Split('.').Length ? path[path.Count - 1] : null;
        }

        public XPMemberInfo GetMember(string memberName) =>
            FindMember(memberName) ?? throw new InvalidOperationException("Member '" + memberName + "' not found in " + FullName);

        public XPMemberInfo GetPersistentMember(string memberName)
        {
            var m = GetMember(memberName);
            return m.IsPersistent ? m : throw new InvalidOperationException("Member '" + memberName + "' of " + FullName + " is not persistent");
        }

        public object CreateNewObject(Session session)
        {
            var ctor = ClassType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Session) }, null);
            if (ctor != null) return ctor.Invoke(new object[] { session });
            return Activator.CreateInstance(ClassType, true);
        }

        protected override void DropCache()
        {
            ownMembers = null;
            keySearched = false;
            System.Threading.Interlocked.Increment(ref metadataVersion);
        }

        public override string ToString() => FullName;
    }

    public abstract class XPMemberInfo : XPTypeInfo
    {
        protected XPMemberInfo(XPClassInfo owner)
        {
            Owner = owner;
        }

        private readonly bool readOnly;

        /// <summary>A member made in code rather than read from the class (its maker adds it to the owner).</summary>
        protected XPMemberInfo(XPClassInfo owner, bool isReadOnly) : this(owner)
        {
            readOnly = isReadOnly;
        }

        /// <summary>Whether the member can be stored at all.</summary>
        protected virtual bool CanPersist => true;

        /// <summary>
        /// None of these four track anything in this stub: GetModified always gives false,
        /// GetOldValue always gives null, and ResetModified and SetModified do nothing. XPO keeps
        /// per-member modification state for objects whose property changes are tracked.
        /// </summary>
        public virtual bool GetModified(object theObject) => false;
        public virtual object GetOldValue(object theObject) => null;
        public virtual void ResetModified(object theObject) { }
        public virtual void SetModified(object theObject, object oldValue) { }

        public XPClassInfo Owner { get; }
        public abstract string Name { get; }
        public abstract Type MemberType { get; }
        public virtual bool IsPublic => true;
        public virtual bool IsReadOnly => readOnly;
        public abstract object GetValue(object theObject);
        public abstract void SetValue(object theObject, object theValue);

        public string DisplayName =>
            (FindAttributeInfo(typeof(System.ComponentModel.DisplayNameAttribute)) as System.ComponentModel.DisplayNameAttribute)?.DisplayName ?? Name;

        public ValueConverter Converter => (FindAttributeInfo(typeof(ValueConverterAttribute)) as ValueConverterAttribute)?.Converter;

        /// <summary>The type the store holds: the converter's storage type, the key type of a reference, else the member type.</summary>
        public Type StorageType =>
            Converter?.StorageType ?? (ReferenceType != null ? ReferenceType.KeyProperty?.StorageType ?? typeof(object) : MemberType);

        public bool IsKey => HasAttribute(typeof(KeyAttribute));

        public bool IsAliased => HasAttribute(typeof(PersistentAliasAttribute));

        public string AliasExpression => (FindAttributeInfo(typeof(PersistentAliasAttribute)) as PersistentAliasAttribute)?.AliasExpression;

        public bool IsDelayed => HasAttribute(typeof(DelayedAttribute));

        /// <summary>Delayed by the member's own declaration, not only by an attribute added at run time.</summary>
        internal bool IsDeclaredDelayed => ReadAttributes().OfType<DelayedAttribute>().Any();

        /// <summary>A SQL Server row version column (DbType "RowVersion"/"timestamp").</summary>
        internal bool IsRowVersion =>
            (FindAttributeInfo(typeof(DbTypeAttribute)) as DbTypeAttribute)?.DbColumnTypeName is string t
            && (t.Equals("RowVersion", StringComparison.OrdinalIgnoreCase) || t.Equals("timestamp", StringComparison.OrdinalIgnoreCase));

        public bool IsAssociation => HasAttribute(typeof(AssociationAttribute));

        public bool IsAggregated => HasAttribute(typeof(AggregatedAttribute));

        public bool IsCollection => typeof(XPBaseCollection).IsAssignableFrom(MemberType);

        public bool IsAssociationList => IsCollection && IsAssociation;

        internal bool IsManyToMany => IsAssociationList && GetAssociatedMember()?.IsAssociationList == true;

        public string MappingField
        {
            get
            {
                var attr = FindAttributeInfo(typeof(PersistentAttribute)) as PersistentAttribute;
                return string.IsNullOrEmpty(attr?.MapTo) ? Name : attr.MapTo;
            }
        }

        /// <summary>Stored in the data store: not aliased, not NonPersistent, not a collection; writable or marked Persistent.</summary>
        public virtual bool IsPersistent
        {
            get
            {
                if (!CanPersist || HasAttribute(typeof(NonPersistentAttribute)) || IsAliased || IsCollection) return false;
                if (HasAttribute(typeof(PersistentAttribute)) || IsKey) return true;
                if (IsReadOnly) return false;
                return Converter != null || IsStorableType(MemberType);
            }
        }

        internal static bool IsStorableType(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(Guid) || t == typeof(TimeSpan) || t == typeof(DateTimeOffset) || t == typeof(byte[])) return true;
            return t.IsClass && typeof(PersistentBase).IsAssignableFrom(t);
        }

        /// <summary>The class info of a reference member's persistent type.</summary>
        public virtual XPClassInfo ReferenceType =>
            !IsCollection && MemberType.IsClass && typeof(PersistentBase).IsAssignableFrom(MemberType) ? Owner.Dictionary.GetClassInfo(MemberType) : null;

        /// <summary>The element class of an association collection.</summary>
        public XPClassInfo CollectionElementType
        {
            get
            {
                if (!IsCollection) return null;
                var et = (FindAttributeInfo(typeof(AssociationAttribute)) as AssociationAttribute)?.ElementType;
                if (et == null)
                    for (var t = MemberType; t != null && et == null; t = t.BaseType)
                        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(XPCollection<>)) et = t.GetGenericArguments()[0];
                return et == null ? null : Owner.Dictionary.GetClassInfo(et);
            }
        }

        public string AssociationName => (FindAttributeInfo(typeof(AssociationAttribute)) as AssociationAttribute)?.Name;

        /// <summary>The member at the other end of this member's association.</summary>
        public XPMemberInfo GetAssociatedMember()
        {
            var name = AssociationName;
            if (name == null) return null;
            var other = IsCollection ? CollectionElementType : ReferenceType;
            return other?.Members.FirstOrDefault(m => m != this && m.IsAssociation && m.AssociationName == name
                && Related(m.IsCollection ? m.CollectionElementType?.ClassType : m.MemberType, Owner.ClassType));
        }

        private static bool Related(Type a, Type b) => a != null && (a.IsAssignableFrom(b) || b.IsAssignableFrom(a));

        /// <summary>
        /// This stub always returns a new empty list, so no member ever has sub-members. In XPO, a
        /// member of a struct type, such as a compound key, lists its nested members here.
        /// </summary>
        public IList<XPMemberInfo> SubMembers => new List<XPMemberInfo>();

        public override string ToString() => Name;
    }

    /// <summary>A member read through a property.</summary>
    public class ReflectionPropertyInfo : XPMemberInfo
    {
        private readonly PropertyInfo property;

        public ReflectionPropertyInfo(XPClassInfo owner, PropertyInfo property) : base(owner)
        {
            this.property = property;
        }

        public override string Name => property.Name;
        public override Type MemberType => property.PropertyType;
        public override bool IsPublic => property.GetGetMethod() != null;
        public override bool IsReadOnly => property.GetSetMethod(true) == null;
        protected override IEnumerable<Attribute> ReadAttributes() => property.GetCustomAttributes(true).OfType<Attribute>();
        private Func<object, object> getter;

        /// <summary>Reads the property through a compiled getter (queries and filters read members of many objects).</summary>
        public override object GetValue(object theObject)
        {
            if (getter == null)
            {
                var o = System.Linq.Expressions.Expression.Parameter(typeof(object));
                getter = System.Linq.Expressions.Expression.Lambda<Func<object, object>>(System.Linq.Expressions.Expression.Convert(
                    System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Convert(o, property.DeclaringType), property), typeof(object)), o).Compile();
            }
            return getter(theObject);
        }

        public override void SetValue(object theObject, object theValue)
        {
            if (property.GetSetMethod(true) != null) property.SetValue(theObject, theValue, null);
            else if (theObject is PersistentBase pb) pb.SetPropertyValue(Name, theValue);
        }
    }

    /// <summary>A member added to a class in code; its value lives in the object's property store.</summary>
    public class XPCustomMemberInfo : XPMemberInfo
    {
        private readonly string name;
        private readonly Type memberType;
        private readonly XPClassInfo referenceType;
        private readonly bool nonPersistent;
        private readonly bool nonPublic;

        public XPCustomMemberInfo(XPClassInfo owner, string propertyName, Type propertyType, XPClassInfo referenceType, bool nonPersistent, bool nonPublic)
            : base(owner)
        {
            name = propertyName;
            memberType = propertyType ?? referenceType?.ClassType;
            this.referenceType = referenceType;
            this.nonPersistent = nonPersistent;
            this.nonPublic = nonPublic;
            owner.AddMember(this);
        }

        public override string Name => name;
        public override Type MemberType => memberType;
        public override bool IsPublic => !nonPublic;
        public override XPClassInfo ReferenceType => referenceType ?? base.ReferenceType;
        public override bool IsPersistent => !nonPersistent && base.IsPersistent;
        public override object GetValue(object theObject) => ((PersistentBase)theObject).GetPropertyValue(name);
        public override void SetValue(object theObject, object theValue) => ((PersistentBase)theObject).SetPropertyValue(name, theValue);
    }

    /// <summary>A member XPO adds to a class itself (such as OptimisticLockField); its value lives in the object's property store.</summary>
    public class ServiceMemberInfo : XPMemberInfo
    {
        private readonly string name;
        private readonly Type memberType;

        public ServiceMemberInfo(XPClassInfo owner, string name, Type memberType) : base(owner)
        {
            this.name = name;
            this.memberType = memberType;
        }

        public override string Name => name;
        public override Type MemberType => memberType;
        public override bool IsPersistent => true;
        public override object GetValue(object theObject) => ((PersistentBase)theObject).GetCustomPropertyValue(this);
        public override void SetValue(object theObject, object theValue) => ((PersistentBase)theObject).SetCustomPropertyValue(this, theValue);
    }

    /// <summary>A field marked Persistent.</summary>
    public class ReflectionFieldInfo : XPMemberInfo
    {
        private readonly FieldInfo fieldInfo;

        public ReflectionFieldInfo(XPClassInfo owner, FieldInfo fieldInfo) : base(owner)
        {
            this.fieldInfo = fieldInfo;
        }

        public override string Name => fieldInfo.Name;
        public override Type MemberType => fieldInfo.FieldType;
        public override bool IsPublic => fieldInfo.IsPublic;
        public override bool IsReadOnly => fieldInfo.IsInitOnly;
        protected override IEnumerable<Attribute> ReadAttributes() => fieldInfo.GetCustomAttributes(true).OfType<Attribute>();
        public override object GetValue(object theObject) => fieldInfo.GetValue(theObject);
        public override void SetValue(object theObject, object theValue) => fieldInfo.SetValue(theObject, theValue);
    }
}

namespace DevExpress.Xpo.Metadata.Helpers
{
    public class MemberInfoCollection : List<XPMemberInfo>
    {
        public MemberInfoCollection() { }
        public MemberInfoCollection(XPClassInfo classInfo) { }
        public MemberInfoCollection(XPClassInfo classInfo, IEnumerable<XPMemberInfo> members) : base(members) { }

        /// <summary>The members along a dotted path such as "Customer.Address.City".</summary>
        public static MemberInfoCollection ParsePath(XPClassInfo classInfo, string path)
        {
            var result = new MemberInfoCollection();
            var ci = classInfo;
            foreach (var part in (path ?? "").Split('.'))
            {
                if (ci == null) break;
                var m = ci.FindMember(part.Trim().Trim('[', ']'));
                // A part that names no member ends the path, and the members found so far are
                // returned without an exception, so a partial path is possible. XPO's ParsePath
                // throws when a part of the path is not a member.
                if (m == null) break;
                result.Add(m);
                ci = m.ReferenceType ?? m.CollectionElementType;
            }
            return result;
        }
    }

    /// <summary>Something that has a dictionary of persistent classes.</summary>
    public interface IXPDictionaryProvider
    {
        XPDictionary Dictionary { get; }
    }

    /// <summary>Something that knows the persistent class it works with.</summary>
    public interface IXPClassInfoProvider : IXPDictionaryProvider
    {
        XPClassInfo ClassInfo { get; }
    }
}
