/*
 * Represents one row of an AXView as a name-to-value dictionary that data binding sees through the
 * view's DisplayProps. Values are read through the indexer, which can route them through a static
 * converter method on the object class, and GetValue adds on-demand loading through the session
 * for properties not yet loaded. The record can also resolve its persistent object by key, its
 * concrete type through a static XPObjectType lookup, and a GUID-based global key.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Torravio.Framework
{
    public sealed class AXViewRecord : ICustomTypeDescriptor, IAXDataDescription, IAXValueProvider
    {
        /// <summary>
        /// Every view property starts as a null value marked not loaded; duplicate property names
        /// make Dictionary.Add throw.
        /// </summary>
        public AXViewRecord(AXView view, int index, int oid, int typeOid = -1)
        {
            Data = new Dictionary<string, object>();
            PropertyLoaded = new Dictionary<string, bool>();
            this.view = view;
            this.Index = index;
            this.Oid = oid;
            this.TypeOid = typeOid;
            foreach (ViewProperty member in this.view.Properties)
            {
                this.Data.Add(member.Name, null);
                this.PropertyLoaded.Add(member.Name, false);
            }
        }

        internal Dictionary<string, object> Data { get; set; }
        internal Dictionary<string, bool> PropertyLoaded { get; set; }
        public bool IsPropertyLoaded(string propertyName)
        {
            bool result;
            // Unknown names count as not loaded instead of throwing.
            return PropertyLoaded.TryGetValue(propertyName, out result) ? result : false;
        }
        private AXView view;
        public AXView View { get { return view; } }
        public object this[string name]
        {
            get
            {
                if (Data.TryGetValue(name, out object result))
                {
                    // The attribute lookup result is cached per name, including null, so
                    // reflection on the class metadata runs once per record and member.
                    if (!converters.TryGetValue(name, out AXValueConverterAttribute converter))
                    {
                        converter = (View.ObjectClassInfo.FindMember(name) as XPTypeInfo)?.FindAttributeInfo(typeof(AXValueConverterAttribute)) as AXValueConverterAttribute;
                        converters.Add(name, converter);
                    }
                    if (converter != null)
                    {
                        if (!converterMethods.TryGetValue(name, out MethodInfo converterMethod))
                        {
                            // The converter is a public method named after the member plus
                            // "Converter", e.g. member Status uses StatusConverter; it only runs
                            // when static, receiving the stored value and returning the one handed
                            // out.
                            converterMethod = View.ObjectClassInfo.ClassType.GetMethod(name + "Converter");
                            converterMethods.Add(name, converterMethod);
                        }
                        if (converterMethod?.IsStatic == true)
                            result = converterMethod.Invoke(null, new object[] { result });
                    }
                    return result;
                }
                return null;
            }
            set
            {
                PropertyDescriptor desc;
                // Writes go through the view's property descriptor, found case-insensitively, and
                // names without a descriptor are ignored.
                if ((desc = View.DisplayProps.Find(name, true)) != null) desc.SetValue(this, value);
            }
        }
        public object this[CriteriaOperator property]
        {
            get
            {
                ViewProperty prop = View.Properties[property];
                // Reading a property that the view does not hold or does not fetch throws instead
                // of returning null.
                if (prop == null || !prop.Fetch)
                    throw new Exception();
                else
                    return this[prop.Name];
            }
        }
        public int Oid { get; set; }
        public int Index { get; set; }
        public int TypeOid { get; set; }
        public bool IsLoaded { get; set; }
        private Dictionary<string, AXValueConverterAttribute> converters = new Dictionary<string, AXValueConverterAttribute>();
        private Dictionary<string, MethodInfo> converterMethods = new Dictionary<string, MethodInfo>();
        public object GetObject()
        {
            XPMemberInfo mi = View.ObjectClassInfo.KeyProperty;
            object key;
            // A simple key is read from the row; a composite key collects its persistent
            // sub-members in order into an IdList, and both paths need those members fetched.
            if (mi.SubMembers.Count == 0)
                key = this[new OperandProperty(mi.Name)];
            else
            {
                IdList idList = new IdList();
                foreach (XPMemberInfo member in mi.SubMembers)
                {
                    if (member.IsPersistent)
                        idList.Add(this[new OperandProperty(member.Name)]);
                }
                key = idList;
            }
            return View.Session.GetObjectByKey(View.ObjectClassInfo, key);
        }

        #region ICustomTypeDescriptor
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return AttributeCollection.Empty;
        }
        string ICustomTypeDescriptor.GetClassName()
        {
            return View.ObjectClassInfo.FullName;
        }
        string ICustomTypeDescriptor.GetComponentName()
        {
            return View.ObjectClassInfo.FullName;
        }
        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // Binding sees the view's display properties rather than this class's own members, and
            // GetPropertyOwner returns the record so descriptors receive it.
            return View.DisplayProps;
        }
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return View.DisplayProps;
        }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion

        #region IAXDataDescription
        public object Key
        {
            get { return Oid; }
        }

        public Type DataType
        {
            get
            {
                // The result is cached per record; a TypeOid of -1 or below keeps the view's class
                // type.
                if (type == null)
                {
                    type = View.ObjectClassInfo.ClassType;
                    if (TypeOid > -1)
                    {
                        try
                        {
                            // The Oid-to-type map is static and built once from all XPObjectType
                            // rows, then shared by records of every view.
                            if (types == null)
                            {
                                types = View.Session.Query<XPObjectType>()
                                      .Select(x => new { x.Oid, x.TypeName, x.AssemblyName })
                                      .ToArray()
                                      .ToDictionary(x => x.Oid, x => View.Session.Dictionary.QueryClassInfo(x.AssemblyName, x.TypeName)?.ClassType);
                            }
                            type = types[TypeOid];
                        }
                        catch (Exception ex)
                        {
                            // On failure, such as an Oid missing from the map, the error is shown
                            // and the class type already assigned is returned.
                            SupervisorCore.ShowException(ex);
                        }
                    }
                }
                return type;
            }
        }
        Type type;
        static Dictionary<int, Type> types;

        public IAXObject GetDataObject(Session session)
        {
            if (session == null)
                session = View.Session;
            // Only the simple Oid is used as key here, unlike GetObject, and a null session falls
            // back to the view's.
            return session.GetObjectByKey(View.ObjectClassInfo.ClassType, Oid) as IAXObject;
        }

        public Guid? GlobalKey
        {
            get
            {
                // Only GetGlobalKey fills the cache; otherwise the GUID.GUID value is loaded if
                // missing whenever the record holds that property, and null is returned when it
                // does not.
                if (_GlobalKey.HasValue)
                    return _GlobalKey;
                else if (!AXExtensionsCore.ContainsProperty(this, "GUID.GUID"))
                    return null;
                else
                    return (Guid?)GetValue("GUID.GUID", true);
            }
        }
        Guid? _GlobalKey;
        public Guid? GetGlobalKey()
        {
            // When GlobalKey is null, the value is loaded on demand and stored, e.g. a record
            // without a GUID.GUID property still gets its key through the session query.
            return GlobalKey ?? (_GlobalKey = GetValue("GUID.GUID", default(Guid?), true));
        }

        public object GetValue(string propertyName, bool loadIfNotFound)
        {
            // A null name returns the whole value dictionary.
            if (propertyName == null)
                return Data;
            else if (AXExtensionsCore.ContainsProperty(this, propertyName) && IsPropertyLoaded(propertyName))
                return this[propertyName];
            else if (loadIfNotFound && !View.Session.IsObjectsLoading)
                return View.Session.Evaluate(View.ObjectClassInfo.ClassType, CriteriaOperator.Parse(propertyName), new BinaryOperator(View.ObjectClassInfo.KeyProperty.Name, Key));
            else
                return null;
        }
        public object GetValue(string propertyName)
        {
            return GetValue(propertyName, false);
        }
        public T GetValue<T>(string propertyName, T defaultValue = default, bool loadIfNotFound = false)
        {
            object value = GetValue(propertyName, loadIfNotFound);
            // Null or a value of another type yields defaultValue, so no cast exception arises.
            return value is T ? (T)value : defaultValue;
        }
        #endregion
    }
}
