/*
 * Describes a data type for binding and display: which of its properties count as members, which
 * serve as key, display and fast-lookup properties, and how dotted property paths resolve across
 * related types. Members are gathered once by reflection from attributed public properties.
 * Persistent aliases, custom relations and custom members are added to the same dictionary later
 * without replacing existing names. Path-based methods take the first path segment, get that
 * member's metadata from SupervisorCore and call themselves on it with the rest of the path.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System.ComponentModel;

namespace Torravio.Framework;

public abstract class AXMetadata{
    /// <summary>
    /// DataType must be set first because reading Members reflects over it, and Members is built
    /// here before any object initializer can set ExtendedByType. When several members are marked
    /// key, main or fast lookup, the one enumerated last is kept; without a main member, a member
    /// named ThisString becomes the display property.
    /// </summary>
    public AXMetadata(System.Type type){
        DataType = type;
        _ThisMemberInfo = new AXMemberInfo(this);
        foreach (var mi in Members.Values){
            if (mi.IsKey){
                _KeyProperty = mi;
            }
            if (mi.IsMain){
                _DisplayProperty = mi;
            }
            if (mi.IsFastLookup){
                _FastLookupProperty = mi;
            }
        }
        if (DisplayProperty == null && Members.ContainsKey("ThisString")){
            _DisplayProperty = Members["ThisString"];
        }
    }

    private List<PersistentAliasInfo> _PersistentAliases;
    /// <summary>
    /// Built on first read and then cached; a null from GetPersistentAliases becomes an empty list.
    /// Each alias whose name is not yet a member is added with this metadata as owner, while
    /// existing members keep their entries.
    /// </summary>
    public List<PersistentAliasInfo> PersistentAliases{
        get{
            if (_PersistentAliases == null){
                _PersistentAliases = GetPersistentAliases() ?? new List<PersistentAliasInfo>();
                foreach (var pa in _PersistentAliases){
                    if (!_Members.ContainsKey(pa.Name)){
                        var mi = new AXMemberInfo(pa){Owner = this};
                        _Members.Add(pa.Name, mi);
                    }
                }
            }
            return _PersistentAliases;
        }
    }

    /// <summary>
    /// Not cached: each call asks GetCustomRelationsInternal again and registers only names not
    /// already present, so repeating a call with the same relations adds nothing.
    /// </summary>
    public List<AssociationInfo> GetCustomRelations(XPClassInfo owner){
        var ret = GetCustomRelationsInternal(owner) ?? new List<AssociationInfo>();
        foreach (var ai in ret){
            if (!_Members.ContainsKey(ai.Name)){
                var mi = new AXMemberInfo(ai, true);
                _Members.Add(ai.Name, mi);
            }
        }
        return ret;
    }

    /// <summary>
    /// Works like GetCustomRelations for plain members, passing false instead of true to the
    /// AXMemberInfo constructor.
    /// </summary>
    public List<XPMemberInfo> GetCustomMembers(XPClassInfo owner){
        var ret = GetCustomMembersInternal(owner) ?? new List<XPMemberInfo>();
        foreach (var ai in ret){
            if (!_Members.ContainsKey(ai.Name)){
                var mi = new AXMemberInfo(ai, false);
                _Members.Add(ai.Name, mi);
            }
        }
        return ret;
    }

    public virtual List<XPMemberInfo> GetCustomMembersInternal(XPClassInfo owner){
        return new List<XPMemberInfo>();
    }

    protected virtual List<AssociationInfo> GetCustomRelationsInternal(XPClassInfo owner){
        return null;
    }

    /// <summary>
    /// Returns the path to search in full text, or null. For a dotted path the brackets are
    /// stripped, the first segment's metadata is asked about the rest, and a non-null answer is
    /// prefixed with that first segment. A final ThisString is replaced by the related type's
    /// KeywordsProperty. Otherwise the whole path qualifies when its resolved member has a
    /// full-text index.
    /// </summary>
    public virtual string IsFulltext(string propertyName){
        if (propertyName != null && propertyName.Contains('.')){
            propertyName = propertyName.Replace("[", "").Replace("]", "");
            var metadata = GetMemberMetadata(propertyName, null, out var memberName);
            if (metadata != null){
                var nested = metadata.IsFulltext(memberName);
                if (nested != null){
                    return AXExtensionsCore.GetFirstPathMember(propertyName) + "." + nested;
                }
                if (memberName == "ThisString" && metadata.KeywordsProperty != null){
                    return AXExtensionsCore.RemoveLastPathMember(propertyName) + "." + metadata.KeywordsProperty;
                }
            }
        }
        if (GetMemberRecursive(propertyName)?.HasFulltexIndex == true){
            return propertyName;
        }
        return null;
    }

    /// <summary>
    /// An explicit Mask on the member wins; otherwise DateTime and DateTime? get "d", int gets "n0"
    /// and decimal gets "n2", the standard .NET formats for short date and for numbers with zero or
    /// two decimals. Nullable int and decimal, other types, unknown members and a null name get
    /// null.
    /// </summary>
    public virtual string GetMask(string propertyName = null, object data = null){
        if (propertyName != null){
            var mi = GetMemberRecursive(propertyName);
            if (mi != null){
                if (mi.Mask != null){
                    return mi.Mask;
                }
                if (mi.MemberType == typeof(System.DateTime) || mi.MemberType == typeof(System.DateTime?)){
                    return "d";
                }
                if (mi.MemberType == typeof(int)){
                    return "n0";
                }
                if (mi.MemberType == typeof(decimal)){
                    return "n2";
                }
            }
        }
        return null;
    }

    /// <summary>
    /// These three display-member methods return the name unchanged unless a derived class
    /// overrides them.
    /// </summary>
    public virtual string GetDisplayMember(string propertyName, bool shortname = false){
        return propertyName;
    }

    public virtual string GetLongDisplayMember(string propertyName){
        return propertyName;
    }

    public virtual string GetShortDisplayMember(string propertyName){
        return propertyName;
    }

    /// <summary>
    /// Only dotted paths are delegated, to the first segment's metadata with the remainder; a plain
    /// name yields null here.
    /// </summary>
    public virtual string GetImageName(string propertyName = null, IAXDataDescription data = null){
        if (propertyName != null && propertyName.Contains('.')){
            var metadata = GetMemberMetadata(propertyName, data, out var pummy);
            if (metadata != null){
                return metadata.GetImageName(pummy, data);
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves the first segment of path to metadata and returns the rest through propertyName, so
    /// Customer.Address.City gives Customer's metadata and Address.City. A blank path yields null
    /// with propertyName left as the input.
    /// </summary>
    public AXMetadata GetMemberMetadata(string path, object inData, out string propertyName){
        propertyName = path;
        if (string.IsNullOrWhiteSpace(path)){
            return null;
        }
        var first = AXExtensionsCore.GetFirstPathMember(propertyName);
        propertyName = AXExtensionsCore.RemoveFirstPathMember(propertyName);
        return GetMemberMetadata(first);
    }

    /// <summary>
    /// A blank name means this type itself. Otherwise the member, which may be a dotted path, must
    /// exist and be bindable; collections resolve to their item type's metadata, other members to
    /// their own type's metadata, and anything else gives null.
    /// </summary>
    public AXMetadata GetMemberMetadata(string propertyName){
        if (string.IsNullOrWhiteSpace(propertyName)){
            return this;
        }
        if (DataType != null){
            var mi = GetMemberRecursive(propertyName);
            if (mi != null && mi.IsBindable){
                if (mi.IsList){
                    return SupervisorCore.GetMetadata(mi.CollectionType);
                }
                return SupervisorCore.GetMetadata(mi.MemberType);
            }
        }
        return null;
    }

    /// <summary>
    /// Descends the path one segment at a time. A bindable object value is first replaced by its
    /// value for that segment; an enumerable value has each item formatted with the remaining path,
    /// and the non-blank results are joined with ", ", or null is returned when none remain. When
    /// the path ends or cannot be resolved, the value's ToString is returned, or null for a null
    /// value.
    /// </summary>
    public virtual string GetDisplayText(string propertyName = null, object data = null, object value = null, string mask = null){
        if (!string.IsNullOrWhiteSpace(propertyName)){
            var first = AXExtensionsCore.GetFirstPathMember(propertyName);
            var metadata = GetMemberMetadata(first);
            if (metadata != null){
                if (value is IAXBindableObject){
                    value = ((IAXBindableObject) value).GetValue(AXExtensionsCore.GetFirstPathMember(propertyName));
                }
                var newPropertyName = AXExtensionsCore.RemoveFirstPathMember(propertyName);
                if (value is System.Collections.IEnumerable en){
                    var l = new List<string>();
                    foreach (var o in en){
                        var r = metadata.GetDisplayText(newPropertyName, null, o, mask);
                        if (!string.IsNullOrWhiteSpace(r)){
                            l.Add(r);
                        }
                    }
                    if (l.Count > 0){
                        return l.Aggregate((x, y) => x + ", " + y);
                    }
                    return null;
                }
                return metadata.GetDisplayText(newPropertyName, data, value, mask);
            }
        }
        if (value != null){
            return value.ToString();
        }
        return null;
    }

    public virtual AXFormTask DetailTask => null;

    public virtual AXFormTask ListTask => null;

    /// <summary>
    /// ThisString segments are dropped first, so Customer.ThisString is treated as Customer.
    /// Resolvable paths recurse into the related metadata; otherwise, including for a blank name,
    /// the only assignable type is DataType.
    /// </summary>
    public virtual IList<System.Type> GetAssignableDataTypes(string propertyName = null){
        if (propertyName != null){
            propertyName = propertyName.Replace(".ThisString", "");
            propertyName = propertyName.Replace("ThisString", "");
        }
        if (!string.IsNullOrWhiteSpace(propertyName)){
            var first = AXExtensionsCore.GetFirstPathMember(propertyName);
            var metadata = GetMemberMetadata(first);
            if (metadata != null){
                return metadata.GetAssignableDataTypes(AXExtensionsCore.RemoveFirstPathMember(propertyName));
            }
        }
        return new List<System.Type>{DataType};
    }

    public virtual bool GenerateGUID => false;

    public abstract string KeywordsProperty{ get; }

    public abstract List<PersistentAliasInfo> GetPersistentAliases();

    public abstract string LookupSerializationName{ get; }

    public AXMemberInfo KeyProperty => _KeyProperty;

    private readonly AXMemberInfo _KeyProperty;

    public AXMemberInfo DisplayProperty => _DisplayProperty;

    private readonly AXMemberInfo _DisplayProperty;

    /// <summary>
    /// Falls back to DisplayProperty when no member is marked for fast lookup.
    /// </summary>
    public AXMemberInfo FastLookupProperty => _FastLookupProperty ?? DisplayProperty;

    private readonly AXMemberInfo _FastLookupProperty;

    private readonly AXMemberInfo _ThisMemberInfo;

    public static AXMetadata GetClassInfo(System.Type type){
        return SupervisorCore.GetMetadata(type);
    }

    virtual public XPDictionary GetXPDictionary(string logika = null){
        return SupervisorCore.GetXPDictionary(false);
    }

    public virtual void UpdateClassInfo(XPClassInfo info){
    }

    /// <summary>
    /// Markers "!Key" and "!" are removed before lookup, so "Customer!Key" and "Customer" resolve
    /// to the same member. Each dot segment is resolved against the metadata of the previous member
    /// type, or of its item type when that member is a collection.
    /// </summary>
    private static AXMemberInfo GetMemberRecursive(AXMetadata metadata, string propertyName){
        if (metadata == null){
            return null;
        }
        if (propertyName != null){
            propertyName = propertyName.Replace("!Key", "");
            propertyName = propertyName.Replace("!", "");
        }
        if (string.IsNullOrWhiteSpace(propertyName)){
            // A name that is blank after the markers are removed means the type itself.
            return metadata.ThisMemberInfo;
        }
        if (propertyName.Contains(".")){
            // Only the first segment is resolved here and the rest recurses on that segment's
            // type, or on its item type for collections; an unknown segment ends the walk with
            // null.
            var mi = metadata.GetMember(propertyName.Substring(0, propertyName.IndexOf(".")));
            if (mi != null){
                return GetMemberRecursive(
                    GetClassInfo(mi.IsList ? mi.CollectionType : mi.MemberType),
                    propertyName.Substring(propertyName.IndexOf(".") + 1));
            }
            return null;
        }
        return metadata.GetMember(propertyName);
    }

    /// <summary>
    /// Joins the names of members whose lookup column index is above -1, in index order and each
    /// followed by a comma, so indexes 0 for Code and 1 for Name give "Code,Name,". With no such
    /// member the null seed comes back unchanged.
    /// </summary>
    public string GetLookupColumns(){
        return Members.Values.Where(mi => mi.IsLookUpMember && mi.LookUpMember.LookUpColumnIndex > -1)
            .OrderBy(mi => mi.LookUpMember.LookUpColumnIndex).Aggregate((string) null, (str, info) => {
                if (info.Name == null){
                    return str;
                }
                return str + info.Name + ",";
            });
    }

    /// <summary>
    /// Selects members by DisplayMemberIndex but orders them by LookUpColumnIndex; it uses the same
    /// trailing comma and returns null when nothing matches.
    /// </summary>
    public string GetLookupDisplayMembers(){
        return Members.Values.Where(mi => mi.IsLookUpMember && mi.LookUpMember.DisplayMemberIndex > -1)
            .OrderBy(mi => mi.LookUpMember.LookUpColumnIndex).Aggregate((string) null, (str, info) => {
                if (info.Name == null){
                    return str;
                }
                return str + info.Name + ",";
            });
    }

    /// <summary>
    /// Depends only on a parent mapping; a children mapping alone does not count.
    /// </summary>
    public bool HasTreeStructure => TreeParentMember != null;

    /// <summary>
    /// When several members carry the mapping, the first in Members order is used.
    /// </summary>
    public AXMemberInfo TreeParentMember => Members.Values.FirstOrDefault(mi => mi.IsTreeMember && mi.TreeMember.MappingMember == AXTreeAttribute.TreeMappingEnum.Parent);

    public AXMemberInfo TreeChildrenMember => Members.Values.FirstOrDefault(mi => mi.IsTreeMember && mi.TreeMember.MappingMember == AXTreeAttribute.TreeMappingEnum.Children);

    public AXMemberInfo GetCategorizedByMember(System.Type categoryType){
        return Members.Values.FirstOrDefault(mi => mi.IsCategoriziedByMember && mi.CategoriziedByMember.CategoryType == categoryType);
    }

    public System.Type IsCategorizedBy{
        get{
            // Returns the category type of the first member with a categorized-by attribute, or
            // null.
            var mi = Members.Values.FirstOrDefault(mi => mi.IsCategoriziedByMember);
            if (mi != null){
                return mi.CategoriziedByMember.CategoryType;
            }
            return null;
        }
    }

    /// <summary>
    /// Only types derived from AXDataObject are asked; a session is opened for this call alone and
    /// disposed on return. Other types give an empty string.
    /// </summary>
    public string GetListName(PropertyDescriptor[] listAccessors){
        if (DataType != null && typeof(AXDataObject).IsAssignableFrom(DataType)){
            using var session = SupervisorCore.GetSession();
            var info = ((ITypedList) session.GetClassInfo(DataType));
            return info.GetListName(listAccessors);
        }
        return "";
    }

    public virtual string GetSorting(){
        return null;
    }

    public override string ToString(){
        if (DataType != null){
            return AXExtensionsCore.GetLocalName(DataType);
        }
        return base.ToString();
    }

    public IEnumerable<AXMemberInfo> GetCalendarMappings(){
        return from mi in Members.Values where mi.IsCalendarMapping select mi;
    }

    public bool HasCalendarStructure => (from mi in Members.Values where mi.IsCalendarMapping select mi).FirstOrDefault() != null;

    public virtual string DisplayName => AXExtensionsCore.GetLocalName(DataType);

    public virtual string DisplayNameList => DisplayName;

    private System.Type dataType;

    /// <summary>
    /// ExtendedByType, when set, takes precedence over the stored type for every reader, while
    /// Members built during construction keep the properties of the type passed to the constructor.
    /// </summary>
    public System.Type DataType{
        get{
            if (ExtendedByType != null){
                return ExtendedByType;
            }
            return dataType;
        }
        set{
            if (dataType == value){
                return;
            }
            dataType = value;
        }
    }

    public System.Type ExtendedByType{ get; set; }

    public AXDataRule GetIAXObjectRules(AXSpace space){
        return AXExtensionsCore.GetIAXObjectRules(DataType, space);
    }

    public AXDataRight GetIAXObjectRights(AXSpace space){
        return AXExtensionsCore.GetIAXObjectRights(DataType, space);
    }

    public Attribute[] GetBindableAttributes(){
        return new Attribute[]{new AXBindableAttribute()};
    }

    public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors){
        return TypeDescriptor.GetProperties(DataType, GetBindableAttributes());
    }

    /// <summary>
    /// Uses reflection only: a blank name returns the type itself, a single public property name
    /// returns its type, and dotted paths or a null type give null.
    /// </summary>
    public static System.Type GetMemberType(System.Type type, string propertyName){
        if (type != null){
            if (string.IsNullOrWhiteSpace(propertyName)){
                return type;
            }
            var mi = type.GetProperty(propertyName);
            if (mi != null){
                return mi.PropertyType;
            }
        }
        return null;
    }

    /// <summary>
    /// Member metadata is tried first and follows dotted paths; reflection on DataType is the
    /// fallback for properties that are not members.
    /// </summary>
    public System.Type GetMemberType(string propertyName){
        var mi = GetMemberRecursive(propertyName);
        if (mi != null){
            return mi.MemberType;
        }
        return GetMemberType(DataType, propertyName);
    }

    private AXMemberInfo GetMember(string propertyName){
        if (string.IsNullOrWhiteSpace(propertyName)){
            return ThisMemberInfo;
        }
        // The dictionary uses its default, case-sensitive string comparer, and an unknown name
        // gives null.
        Members.TryGetValue(propertyName, out var ret);
        return ret;
    }

    public AXMemberInfo GetMemberRecursive(string propertyName){
        if (string.IsNullOrWhiteSpace(propertyName)){
            return ThisMemberInfo;
        }
        return GetMemberRecursive(this, propertyName);
    }

    public AXMemberInfo ThisMemberInfo => _ThisMemberInfo;

    /// <summary>
    /// Built once from DataType's public properties that carry any of the bindable, tree, calendar,
    /// categorized-by or XPO key attributes. A property whose attributes cannot be read, or whose
    /// name is already present, throws inside the try and is skipped, so the first property of a
    /// name wins. The setter replaces the whole dictionary.
    /// </summary>
    public Dictionary<string, AXMemberInfo> Members{
        get{
            if (_Members == null){
                _Members = new Dictionary<string, AXMemberInfo>();
                foreach (var pi in DataType.GetProperties()){
                    try{
                        var bindableAttribute = pi.GetCustomAttribute<AXBindableAttribute>();
                        var treeAttribute = pi.GetCustomAttribute<AXTreeAttribute>();
                        var calendarAttribute = pi.GetCustomAttribute<AXCalendarAttribute>();
                        var categoriziedByAttribute = pi.GetCustomAttribute<AXCategoriziedByAttribute>();
                        var keyAttribute = pi.GetCustomAttribute<DevExpress.Xpo.KeyAttribute>();
                        if (bindableAttribute != null || treeAttribute != null || keyAttribute != null || calendarAttribute != null ||
                            categoriziedByAttribute != null){
                            var info = new AXMemberInfo(pi){Owner = this};
                            _Members.Add(pi.Name, info);
                        }
                    } catch{
                    }
                }
            }
            return _Members;
        }
        set => _Members = value;
    }

    private Dictionary<string, AXMemberInfo> _Members;
}
