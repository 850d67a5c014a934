/*
 * Describes one data member for binding and display: its type, names, mask, persistence and list
 * flags, and the framework attributes attached to it. Each constructor fills a different subset of
 * these properties, from a Type, an AXMetadata, a PersistentAliasInfo, an XPMemberInfo, explicit
 * values, or a reflected property. Properties a constructor does not set keep their defaults. Most
 * of the work is done by the PropertyInfo setter, which reads the property's attributes in an
 * order that matters, because later steps override earlier ones. GetMemberMetadata and
 * GetClassInfo resolve further metadata only when IsClassInfoProvider is true.
 */
using System;
using System.Drawing;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace Torravio.Framework
{
    public class AXMemberInfo
    {

        /// <summary>
        /// Set only by the PropertyInfo setter. Every other constructor leaves it false.
        /// </summary>
        private bool _IsDataObject;
        private PropertyInfo _PropertyInfo;
        /// <summary>
        /// These attribute instances are cached from the property, and each paired Is... property
        /// just checks whether one was found.
        /// </summary>
        private AXCalendarAttribute _CalendarMapping;
        private AXTreeAttribute _TreeParentMember;
        private AXCategoriziedByAttribute _CategoriziedByMember;
        private AXLookUpAttribute _LookUpMember;
        public AXMemberInfo()
        {
        }

        /// <summary>
        /// Allows a Type to be used wherever an AXMemberInfo is expected, by going through the Type
        /// constructor.
        /// </summary>
        public static implicit operator AXMemberInfo(Type type)
        {
            return new AXMemberInfo(type);
        }

        public AXMemberInfo(Type type)
        {
            MemberType = type;
            // For list types this value is replaced below, so a collection counts as a provider
            // only when it is assignable to XPCollection.
            IsClassInfoProvider = type.IsSubclassOf(typeof(AXDataObject));
            // The interface is matched by its simple name "IList". Name and DisplayName stay null,
            // so ToString falls back to the type's local name.
            if (type.GetInterface(typeof(System.Collections.IList).Name) != null)
            {
                CollectionType = type.GetCollectionType();
                IsList = true;
                IsClassInfoProvider = typeof(XPCollection).IsAssignableFrom(type);
            }
        }

        public AXMemberInfo(AXMetadata info)
        {
            this.Owner = info;
            this.MemberType = info.DataType;
            // Name is the data type's name. DisplayName is set only when the type carries
            // DevExpress.Xpo.DisplayNameAttribute, and ShortDisplayName is never set here.
            this.Name = info.DataType.Name;
            this.IsKey = false;
            this.IsClassInfoProvider = true;

            DisplayNameAttribute dp = info.DataType.GetCustomAttribute<DevExpress.Xpo.DisplayNameAttribute>();
            if (dp != null)
            {
                this.DisplayName = dp.DisplayName;
            }
        }

        public AXMemberInfo(PersistentAliasInfo info)
        {
            this.MemberType = info.DataType;
            this.Name = info.Name;
            this.IsKey = false;
            this.IsClassInfoProvider = false;

            this.DisplayName = info.Caption;
            this.ShortDisplayName = info.Caption;
            this.MemberType = info.DataType;
            this.IsPersistentAlias = true;
            this.IsBindable = true;
            this.AutoGenerate = true;
            this.Mask = info.Mask;
        }

        public AXMemberInfo(Type datatype, string name, string caption, bool isclassinfoprov, string mask)
        {
            this.MemberType = datatype;
            this.Name = name;
            this.IsKey = false;
            this.IsClassInfoProvider = isclassinfoprov;

            this.DisplayName = caption;
            this.ShortDisplayName = caption;
            this.MemberType = datatype;
            this.IsPersistentAlias = false;
            this.IsPersistent = true;
            this.IsBindable = true;
            this.AutoGenerate = true;
            this.Mask = mask;
            // Marks a member defined from explicit values rather than read from a class, and
            // treats it as persistent.
            this.IsUserDefined = true;
        }

        /// <summary>
        /// With islist true (the default), a list that is not an association, or has no element
        /// type, gets no CollectionType and stays a non-provider.
        /// </summary>
        public AXMemberInfo(XPMemberInfo info, bool islist = true)
        {
            this.MemberType = info.MemberType;
            this.Name = info.Name;
            this.DisplayName = info.DisplayName;
            this.ShortDisplayName = info.DisplayName;
            this.IsBindable = true;
            if (islist)
            {
                this.IsList = true;
                if (info.IsAssociationList)
                {
                    if (info.CollectionElementType != null)
                    {
                        CollectionType = info.CollectionElementType?.ClassType;
                        this.IsClassInfoProvider = true;
                    }
                }
            }
            else
            {
                // A non-list member provides class info only when it references another persistent
                // class.
                this.IsClassInfoProvider = info.ReferenceType != null;
                this.IsPersistent = true;
                this.IsBindable = true;
                this.AutoGenerate = true;
            }
        }

        public AXMemberInfo(PropertyInfo propertyInfo)
        {
            // Every flag is derived by the setter below.
            this.PropertyInfo = propertyInfo;
        }

        public override string ToString()
        {
            // Prefers DisplayName, then the member type's local name, then the default object
            // text.
            if (DisplayName != null)
            {
                return DisplayName;
            }
            if (MemberType != null)
            {
                return MemberType.GetLocalName();
            }
            return base.ToString();
        }

        /// <summary>
        /// PropertyInfo that member represendts or null if it is dynamic property
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            get
            {
                return _PropertyInfo;
            }
            set
            {
                // Reassigning the same PropertyInfo does nothing. A null value that differs from
                // the current one throws at value.PropertyType.
                if (_PropertyInfo == value)
                    return;
                _PropertyInfo = value;

                this.MemberType = value.PropertyType;
                this.Name = value.Name;

                _IsDataObject = value.PropertyType.IsSubclassOf(typeof(AXDataObject));
                // Matches _IsDataObject here, but the list branch below can replace it.
                IsClassInfoProvider = MemberType.IsSubclassOf(typeof(AXDataObject));

                this.IsKey = (value.GetCustomAttribute<KeyAttribute>() != null);

                AXBindableAttribute attribute = value.GetCustomAttribute<AXBindableAttribute>();

                // Without AXBindableAttribute, IsBindable and the display names keep their earlier
                // values (false and null on a new instance), unless the list branch sets
                // IsBindable.
                if (attribute != null)
                {
                    this.DisplayName = attribute.DisplayName;
                    // When the attribute gives no short name, the full display name is used.
                    this.ShortDisplayName = attribute.ShortDisplayName ?? attribute.DisplayName;
                    this.Mask = attribute.Mask;
                    this.DefaultOperator = attribute.DefaultOperator;
                    this.IsBindable = true;
                }

                this.IsFastLookup = value.GetCustomAttribute<FastLookupAttribute>() != null;
                this.HasFulltexIndex = value.GetCustomAttribute<FulltextIndexAttribute>() != null;
                this.IsMain = value.GetCustomAttribute<MainDisplayAttribute>() != null;
                // This must run after the attribute is read: a string without a fulltext index
                // gets StartsWith even if AXBindableAttribute named another operator.
                if (MemberType == typeof(string) && HasFulltexIndex == false)
                {
                    this.DefaultOperator = AXDefaultOperatorEnum.StartsWith;
                }
                IndexedAttribute indexedAttribute = value.GetCustomAttribute<IndexedAttribute>();
                this.IsIndexed = indexedAttribute != null;
                // A member that is not indexed is never unique.
                this.IsUnique = indexedAttribute?.Unique ?? false;
                this.DesignTimeVisibility = true;
                MemberDesignTimeVisibilityAttribute timeVisibility = value.GetCustomAttribute<MemberDesignTimeVisibilityAttribute>();
                if (timeVisibility != null)
                {
                    DesignTimeVisibility = timeVisibility.IsVisible;
                }
                // A list is always bindable, and it provides class info only when its type is
                // assignable to XPBaseCollection.
                this.IsList = value.PropertyType.GetInterface(typeof(System.Collections.IList).Name) != null;
                if (IsList)
                {
                    this.IsBindable = true;
                    CollectionType = value.PropertyType.GetCollectionType();
                    this.IsClassInfoProvider = typeof(XPBaseCollection).IsAssignableFrom(value.PropertyType);
                }

                this.Image = value.GetCustomAttribute<AXImageAttribute>()?.Image;
                _CalendarMapping = value.GetCustomAttribute<AXCalendarAttribute>();
                _TreeParentMember = value.GetCustomAttribute<AXTreeAttribute>();
                _LookUpMember = value.GetCustomAttribute<AXLookUpAttribute>();
                _CategoriziedByMember = value.GetCustomAttribute<AXCategoriziedByAttribute>();

                // NonPersistent takes precedence over PersistentAlias. An alias is treated as
                // delayed, and a plain persistent member is delayed only with DelayedAttribute.
                if (value.GetCustomAttribute<NonPersistentAttribute>() != null)
                {
                    this.IsPersistent = false;
                    this.IsPersistentAlias = false;
                }
                else if (value.GetCustomAttribute<PersistentAliasAttribute>() != null)
                {
                    this.IsPersistent = false;
                    this.IsPersistentAlias = true;
                    this.IsDelayed = true;
                }
                else
                {
                    this.IsPersistent = true;
                    this.IsPersistentAlias = false;
                    this.IsDelayed = (value.GetCustomAttribute<DevExpress.Xpo.DelayedAttribute>() != null);
                }

                this.IsSensitive = value.GetCustomAttribute<SensitiveAttribute>() != null;

                // AutoGenerate is written only for bindable, non-list members that are persistent
                // or aliases, so this has to follow the list and persistence steps. In every other
                // case it keeps its earlier value.
                if (IsBindable)
                {
                    if (IsPersistent || IsPersistentAlias)
                    {
                        if (IsList == false)
                        {
                            this.AutoGenerate = (value.GetCustomAttribute<DoNotAutoGenerateAttribute>() == null);
                        }
                    }
                }
                if (_CategoriziedByMember != null)
                {
                    // When the attribute names no category type, the property's own type is stored
                    // into that attribute instance.
                    if (_CategoriziedByMember.CategoryType == null)
                    {
                        _CategoriziedByMember.CategoryType = PropertyInfo.PropertyType;
                    }
                }
            }
        }

        public bool IsCalendarMapping
        {
            get
            {
                return _CalendarMapping != null;
            }
        }

        public AXCalendarAttribute CalendarMapping
        {
            get
            {
                return _CalendarMapping;
            }
        }

        public bool IsTreeMember
        {
            get
            {
                return _TreeParentMember != null;
            }
        }

        public AXTreeAttribute TreeMember
        {
            get
            {
                return _TreeParentMember;
            }
        }

        public bool IsCategoriziedByMember
        {
            get
            {
                return _CategoriziedByMember != null;
            }
        }

        public AXCategoriziedByAttribute CategoriziedByMember
        {
            get
            {
                return _CategoriziedByMember;
            }
        }

        public bool IsDataObject
        {
            get
            {
                return _IsDataObject;
            }
        }

        public bool IsLookUpMember
        {
            get
            {
                return _LookUpMember != null;
            }
        }

        public AXLookUpAttribute LookUpMember
        {
            get
            {
                return _LookUpMember;
            }
        }

        /// <summary>
        /// True if member has fulltext index
        /// </summary>
        public bool HasFulltexIndex { get; set; }

        public Type CollectionType { get; set; }
        public Nullable<bool> IsCopied { get; set; }

        public bool IsKey { get; set; }
        public bool IsMain{ get; set; }
        public bool IsFastLookup { get; set; }
        public bool IsIndexed { get; set; }
        public bool IsUnique { get; set; }
        public AXDefaultOperatorEnum DefaultOperator { get; set; }

        public string DisplayName { get; set; }
        public bool IsUserDisplayName { get; set; }
        public bool IsUserDefined { get; set; }

        public string ShortDisplayName { get; set; }
        public bool IsUserShortDisplayName { get; set; }
        public bool IsClassInfoProvider { get; set; }
        /// <summary>
        /// Returns null for members that are not class-info providers, and otherwise returns the
        /// metadata SupervisorCore holds for MemberType.
        /// </summary>
        public AXMetadata GetMemberMetadata()
        {
            if (IsClassInfoProvider)
                return SupervisorCore.GetMetadata(MemberType);
            return null;
        }
        public AXMetadata Owner { get; set; }
        /// <summary>
        /// Asks the given session for class info only when this member is a provider, and otherwise
        /// returns null.
        /// </summary>
        public XPClassInfo GetClassInfo(Session session)
        {
            if (IsClassInfoProvider)
                return session.GetClassInfo(MemberType);
            return null;
        }
        public bool IsBindable { get; set; }
        public string Mask { get; set; }
        public bool IsUserMask { get; set; }
        public bool IsList { get; set; }
        public Type MemberType { get; set; }
        public string Name { get; set; }

        public bool DesignTimeVisibility { get; set; }
        public bool AutoGenerate { get; set; }
        public bool IsPersistent { get; set; }

        /// <summary>
        /// True for properties with Delayed attribute.
        /// </summary>
        public bool IsDelayed { get; set; }
        /// <summary>
        /// True for properties with Sensitive attribute;
        /// </summary>
        public bool IsSensitive { get; set; }
        /// <summary>
        /// Name of image for this member from ImageAttribute
        /// </summary>
        public string Image { get; set; }
        /// <summary>
        /// True if memeber is PersistentAlias
        /// </summary>
        public bool IsPersistentAlias { get; set; }
    }
}
