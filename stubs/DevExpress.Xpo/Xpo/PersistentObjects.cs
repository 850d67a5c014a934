// Stand-in for DevExpress XPO (not served here): the persistent object bases (PersistentBase,
// XPBaseObject, XPCustomObject, XPObject, XPLiteObject) with property storage, change notification
// and the life-cycle hooks the session calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class ObjectChangeEventArgs : EventArgs
    {
        public ObjectChangeEventArgs(object theObject, string propertyName, object oldValue, object newValue)
        {
            Object = theObject;
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public ObjectChangeEventArgs(Session session, object theObject, string propertyName, object oldValue, object newValue)
            : this(theObject, propertyName, oldValue, newValue)
        {
            Session = session;
        }

        public Session Session { get; }
        public object Object { get; }
        public string PropertyName { get; }
        public object OldValue { get; }
        public object NewValue { get; }
        /// <summary>The stand-in raises object changes for member values only.</summary>
        public ObjectChangeReason Reason { get; set; } = ObjectChangeReason.PropertyChanged;
    }

    public delegate void ObjectChangeEventHandler(object sender, ObjectChangeEventArgs e);

    /// <summary>
    /// The value of a [Delayed] member: holds what the store had (a reference as its key) and
    /// gives the value on first use.
    /// </summary>
    public sealed class XPDelayedProperty
    {
        private object _value;
        private readonly Session session;
        private readonly XPMemberInfo member;

        internal XPDelayedProperty(Session session, XPMemberInfo member, object storedValue)
        {
            this.session = session;
            this.member = member;
            _value = storedValue;
        }

        internal XPDelayedProperty(object value)
        {
            _value = value;
            IsLoaded = true;
        }

        public bool IsLoaded { get; private set; }

        public object Value
        {
            get
            {
                if (!IsLoaded)
                {
                    if (member?.ReferenceType != null) _value = _value == null ? null : session.GetObjectByKey(member.ReferenceType, _value);
                    else if (member?.Converter != null) _value = member.Converter.ConvertFromStorageType(_value);
                    IsLoaded = true;
                }
                return _value;
            }
            set
            {
                _value = value;
                IsLoaded = true;
            }
        }
    }

    /// <summary>A persistent object as its session sees it: the hooks can be called from outside.</summary>
    public interface IXPObject
    {
        void OnSaving();
    }

    [NonPersistent]
    public abstract class PersistentBase : INotifyPropertyChanged, IXPCustomPropertyStore, IXPObject
    {
        private readonly Dictionary<string, object> propertyValues = new Dictionary<string, object>();
        private Dictionary<string, XPBaseCollection> collections;
        private XPClassInfo classInfo;
        internal bool loading;
        internal bool deleted;

        protected PersistentBase() : this(null) { }

        protected PersistentBase(Session session) : this(session, null) { }

        protected PersistentBase(Session session, XPClassInfo classInfo)
        {
            Session = session ?? Session.DefaultSession;
            this.classInfo = classInfo;
            // A session that is loading objects builds this one from the store; otherwise it is new.
            if (!Session.IsObjectsLoading)
                Session.RegisterNewObject(this);
        }

        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public Session Session { get; private set; }

        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public XPClassInfo ClassInfo => classInfo ??= Session.GetClassInfo(GetType());

        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public bool IsLoading => loading;

        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public bool IsDeleted => deleted;

        /// <summary>True while the session writes this object (from OnSaving until the write is done).</summary>
        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public bool IsSaving => Session.IsObjectsSaving && Session.GetObjectsToSave().Cast<object>().Contains(this);

        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public bool IsInvalidated { get; internal set; }

        [Browsable(false), NonPersistent, MemberDesignTimeVisibility(false)]
        public object This => this;

        public event ObjectChangeEventHandler Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Called once when a new object has been constructed in its session.</summary>
        public virtual void AfterConstruction() { }

        protected virtual void OnLoading() { }

        protected virtual void OnLoaded() { }

        protected virtual void OnSaving() { }

        protected virtual void OnSaved() { }

        protected virtual void OnDeleting() { }

        protected virtual void OnDeleted() { }

        protected virtual void OnSessionProcessingProcessProcessed() { }

        internal void CallAfterConstruction() => AfterConstruction();
        internal void CallOnLoading() => OnLoading();
        internal void CallOnLoaded() => OnLoaded();
        internal void CallOnSaving() => OnSaving();
        void IXPObject.OnSaving() => OnSaving();
        internal void CallOnSaved() => OnSaved();
        internal void CallOnDeleting() => OnDeleting();
        internal void CallOnDeleted() => OnDeleted();

        protected void OnChanged() => OnChanged(null, null, null);

        protected void OnChanged(string propertyName) => OnChanged(propertyName, null, null);

        /// <summary>Notifies listeners and the session of a changed member (not while loading).</summary>
        protected virtual void OnChanged(string propertyName, object oldValue, object newValue)
        {
            if (loading) return;
            var args = new ObjectChangeEventArgs(Session, this, propertyName, oldValue, newValue);
            Changed?.Invoke(this, args);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Session.OnObjectChangedCore(this, args);
        }

        public object GetPropertyValue(string propertyName) =>
            propertyValues.TryGetValue(propertyName, out var v) ? v : null;

        /// <summary>A member's value; called without a name from a property's getter, it reads that property.</summary>
        public T GetPropertyValue<T>([CallerMemberName] string propertyName = null) =>
            propertyValues.TryGetValue(propertyName, out var v) && v is T t ? t : default(T);

        public bool SetPropertyValue(string propertyName, object newValue)
        {
            var old = GetPropertyValue(propertyName);
            if (Equals(old, newValue) && propertyValues.ContainsKey(propertyName)) return false;
            propertyValues[propertyName] = newValue;
            AfterMemberSet(propertyName, old, newValue);
            return true;
        }

        public bool SetPropertyValue<T>(string propertyName, T newValue) => SetPropertyValue(propertyName, (object)newValue);

        /// <summary>
        /// Sets the member named by the calling property (SetPropertyValue(value) in a setter). The
        /// placeholder parameter keeps every two-argument call SetPropertyValue("Name", value) bound
        /// to the overloads above, so a name can never be taken as the value.
        /// </summary>
        public bool SetPropertyValue<T>(T newValue, CallerMemberNameOnly callerMemberNameOnly = default, [CallerMemberName] string propertyName = null) =>
            SetPropertyValue(propertyName, (object)newValue);

        public bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            var old = propertyValueHolder;
            propertyValueHolder = newValue;
            AfterMemberSet(propertyName, old, newValue);
            return true;
        }

        public T GetDelayedPropertyValue<T>([CallerMemberName] string propertyName = null) =>
            propertyValues.TryGetValue(propertyName, out var v) && v is XPDelayedProperty dp && dp.Value is T t ? t : default(T);

        public object GetDelayedPropertyValue(string propertyName) => GetDelayedPropertyValue<object>(propertyName);

        public bool SetDelayedPropertyValue<T>(string propertyName, T newValue)
        {
            if (!(propertyValues.TryGetValue(propertyName, out var v) && v is XPDelayedProperty dp))
                propertyValues[propertyName] = dp = new XPDelayedProperty(null);
            var old = dp.Value;
            if (Equals(old, newValue)) return false;
            dp.Value = newValue;
            AfterMemberSet(propertyName, old, newValue);
            return true;
        }

        /// <summary>Sets the delayed member named by the calling property; the placeholder works as in SetPropertyValue(value).</summary>
        public bool SetDelayedPropertyValue<T>(T newValue, CallerMemberNameOnly callerMemberNameOnly = default, [CallerMemberName] string propertyName = null) =>
            SetDelayedPropertyValue(propertyName, newValue);

        /// <summary>Puts the stored value of a delayed member in place, to be read on first use.</summary>
        internal void SetDelayedStoredValue(XPMemberInfo member, object storedValue) =>
            propertyValues[member.Name] = new XPDelayedProperty(Session, member, storedValue);

        /// <summary>The raw entry this object keeps for a member (an XPDelayedProperty for delayed ones).</summary>
        public object GetCustomPropertyValue(XPMemberInfo property) =>
            propertyValues.TryGetValue(property.Name, out var v) ? v : null;

        internal void SetCustomPropertyValue(XPMemberInfo property, object theValue) => propertyValues[property.Name] = theValue;

        public static IXPCustomPropertyStore GetCustomPropertyStore(object theObject) => (IXPCustomPropertyStore)theObject;

        /// <summary>Keeps association collections in step with a changed reference, then notifies.</summary>
        private void AfterMemberSet(string propertyName, object oldValue, object newValue)
        {
            if (loading) return;
            if (propertyName != null && (oldValue is PersistentBase || newValue is PersistentBase))
            {
                var member = ClassInfo.FindMember(propertyName);
                if (member != null && member.IsAssociation && !member.IsCollection)
                    Session.AssociationReferenceChanged(this, member, oldValue as PersistentBase, newValue as PersistentBase);
            }
            OnChanged(propertyName, oldValue, newValue);
        }

        public object GetMemberValue(string propertyName) => ClassInfo.GetMember(propertyName).GetValue(this);

        public void SetMemberValue(string propertyName, object newValue) => ClassInfo.GetMember(propertyName).SetValue(this, newValue);

        /// <summary>The value of a PersistentAlias member, computed from its expression on this object.</summary>
        public object EvaluateAlias(string memberName)
        {
            var member = ClassInfo.GetMember(memberName);
            var expression = member.AliasExpression
                ?? throw new InvalidOperationException("'" + memberName + "' of " + ClassInfo.FullName + " is not a PersistentAlias");
            return Session.Evaluate(this, AliasCache.Get(expression));
        }

        public object Evaluate(CriteriaOperator expression) => Session.Evaluate(this, expression);

        /// <summary>
        /// The collection of an association (or a plain collection) member, made by CreateCollection on
        /// first use; called without a name from a property's getter, it is that property's collection.
        /// </summary>
        protected XPCollection<T> GetCollection<T>([CallerMemberName] string propertyName = null) where T : class
        {
            collections ??= new Dictionary<string, XPBaseCollection>();
            if (!collections.TryGetValue(propertyName, out var c))
            {
                var member = ClassInfo.GetMember(propertyName);
                collections[propertyName] = c = CreateCollection<T>(member);
            }
            return (XPCollection<T>)c;
        }

        /// <summary>Makes a collection member's collection: the objects of its association with this owner.
        /// A class may build one otherwise (by a criteria) for some of its members.</summary>
        protected virtual XPCollection<T> CreateCollection<T>(XPMemberInfo property) where T : class =>
            new XPCollection<T>(Session, this, property);

        /// <summary>An association collection of this object if it has been loaded.</summary>
        internal XPBaseCollection FindLoadedCollection(string propertyName) =>
            collections != null && collections.TryGetValue(propertyName, out var c) ? c : null;

        internal void ForgetCollections() => collections = null;

        public virtual void Save() => Session.Save(this);

        public virtual void Delete() => Session.Delete(this);

        public virtual void Reload() => Session.Reload(this);

        /// <summary>Typed criteria operands of a class's members ("Fields.Kod == x"); nested for paths.</summary>
        public class FieldsClass : OperandProperty
        {
            public FieldsClass() : base(null) { }

            public FieldsClass(string propertyName) : base(propertyName) { }

            /// <summary>The member's name prefixed with this operand's path, if any.</summary>
            protected string GetNestedName(string propertyName) =>
                string.IsNullOrEmpty(PropertyName) ? propertyName : PropertyName + "." + propertyName;
        }

        /// <summary>The class's members as criteria operands; a class with its own members declares its own.</summary>
        public static FieldsClass Fields { get; } = new FieldsClass();

        private static class AliasCache
        {
            private static readonly Dictionary<string, CriteriaOperator> parsed = new Dictionary<string, CriteriaOperator>();

            public static CriteriaOperator Get(string expression)
            {
                lock (parsed)
                {
                    if (!parsed.TryGetValue(expression, out var op)) parsed[expression] = op = CriteriaOperator.Parse(expression);
                    return op;
                }
            }
        }
    }

    /// <summary>Stands between the value and the caller's name in SetPropertyValue(value); never passed.</summary>
    public struct CallerMemberNameOnly { }

    [NonPersistent]
    public abstract class XPBaseObject : PersistentBase
    {
        protected XPBaseObject() { }
        protected XPBaseObject(Session session) : base(session) { }
        protected XPBaseObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }

    /// <summary>A persistent object whose class declares its own key.</summary>
    [NonPersistent]
    public abstract class XPCustomObject : XPBaseObject
    {
        protected XPCustomObject() { }
        protected XPCustomObject(Session session) : base(session) { }
        protected XPCustomObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }

    /// <summary>Like XPCustomObject, without deferred deletion or optimistic locking.</summary>
    [NonPersistent]
    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject() { }
        protected XPLiteObject(Session session) : base(session) { }
        protected XPLiteObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }

    /// <summary>A persistent object keyed by an auto-generated int Oid (-1 until first saved).</summary>
    [NonPersistent]
    public abstract class XPObject : XPCustomObject
    {
        private int oid = -1;

        protected XPObject() { }
        protected XPObject(Session session) : base(session) { }
        protected XPObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }

        [Key(true), Persistent("OID")]
        public int Oid
        {
            get => oid;
            set => SetPropertyValue(nameof(Oid), ref oid, value);
        }
    }
}
