/*
 * Provides the base component. It tracks nested initialisation and update brackets, loads its
 * settings lazily from a stored XML element, and reports every change through ObjectChanged. The
 * constructor wraps Init in an init bracket and announces Created. Property getters go through
 * GetMemberValue, so the first read after initialisation runs Load, which applies the stored XML
 * with notifications suppressed. Setters go through SetMemberValue, which records values in Values
 * and raises PropertyChanged only once the component is loaded, initialised and outside an update.
 * Serialization hands back the raw stored XML until a load has happened.
 */
using static Torravio.Framework.SupervisorCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Torravio.Framework.Application;

public class AXComponent : Component, IAXComponent, IAXSerializableComponent, 
    IAXSerializable, IAXSerializableBase, IAXLoadable, IAXFormProvider, 
    IComponent, IDisposable,
    IAXBindableObject, IAXValueProvider

{
    private bool _CanBeCreatedFromSerialization = true;

    private bool _CanBeDeserialized = true;

    private bool _CanBeSerialized = true;

    private string _Caption;

    private AXValueInfosHolder _Values;

    private bool _Enabled = true;

    private bool _Visible;

    private Version _Version;

    private string _Name;

    private int InitCounter;

    private bool _IsInitialized;

    private int UpdateCounter;

    private string _TypeName;

    public AXForm _Form;

    internal bool _IsLoaded;

    private bool _IsLoading;

    private bool _IsBeingSerialized;

    private bool _SerializeAllProperties;

    private XElement _Serialization;

    /// <summary>
    /// Becomes true once OnShowing has run. From then on, setting Visible no longer triggers a load
    /// or another OnShowing.
    /// </summary>
    private bool VisibleSet;

    public object Tag;

    private PropertySerializationInfos _SerializationInfo;

    private bool _Prefetch;

    /// <summary>
    /// Form is assigned before Name because the Name setter ignores names while Form is null or
    /// when the form already uses the name. EndInit then raises Created through the virtual
    /// OnObjectChanged. Derived field initialisers have already run at that point, but derived
    /// constructor bodies have not.
    /// </summary>
    public AXComponent(AXForm form, string name = null)
    {
        BeginInit();
        _Form = form;
        Name = name;
        Init();
        EndInit();
    }

    public virtual void LoadIfNeeded()
    {
        // The IsLoading check stops re-entry when properties are read while Load applies the
        // serialization.
        if (IsInitialized && !IsLoaded && !IsLoading)
        {
            Load();
        }
    }

    public virtual void OnShowing()
    {
        VisibleSet = true;
    }

    /// <summary>
    /// Runs inside the constructor's init bracket, so values set here raise no PropertyChanged.
    /// </summary>
    protected virtual void Init()
    {
    }

    public void BeginInit()
    {
        ++InitCounter;
    }

    /// <summary>
    /// _IsInitialized is set even while outer brackets are still open. IsInitialized only becomes
    /// true, and Created is only raised, when the counter returns to zero.
    /// </summary>
    public void EndInit()
    {
        --InitCounter;
        _IsInitialized = true;
        if (InitCounter == 0)
        {
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Created));
        }
    }

    public bool IsInitialized
    {
        get { return _IsInitialized && InitCounter == 0; }
    }

    public void BeginUpdate()
    {
        ++UpdateCounter;
    }

    /// <summary>
    /// With notifyUpdated the counter is forced to zero whatever the nesting, and Updated is
    /// raised. After two BeginUpdate calls, a single EndUpdate() ends the update completely.
    /// Passing false only undoes one level.
    /// </summary>
    public void EndUpdate(bool notifyUpdated = true)
    {
        if (UpdateCounter > 0)
        {
            --UpdateCounter;
        }

        if (notifyUpdated)
        {
            UpdateCounter = 0;
            Update();
        }
    }

    public void Update()
    {
        // Raised even before the component is loaded, but OnObjectChanged still drops it while a
        // load is in progress.
        if (InitCounter == 0)
        {
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Updated));
        }
    }

    public bool IsBeingUpdated
    {
        get { return UpdateCounter != 0; }
    }

    public bool Overriden { get; set; }

    public bool ExistsInParent
    {
        get;
        set;
    }

    /// <summary>The property's value, the property named by the caller (the getter it is called from).</summary>
    public T GetMemberValue<T>(ref T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => GetMemberValue(propertyName, ref value);

    /// <summary>Sets the property named by the caller (the setter it is called from).</summary>
    public bool SetMemberValue<T>(T value, ref T oldValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => SetMemberValue(propertyName, value, ref oldValue);

    /// <summary>
    /// Every property read through here can start the lazy load, so even reading Caption in
    /// ToString may deserialize the component.
    /// </summary>
    public T GetMemberValue<T>(string propertyName, ref T value)
    {
        LoadIfNeeded();
        return value;
    }

    public bool SetMemberValue<T>(string propertyName, T value, ref T oldValue)
    {
        // Returns false only when the value is unchanged and an original value is already
        // recorded. The first assignment of an equal value is still recorded and returns true.
        if (value == null && oldValue == null || value != null && value.Equals(oldValue))
        {
            if (Values.GetValueInfo(propertyName).IsOriginalSet)
            {
                return false;
            }
        }

        var oldVal = oldValue;
        oldValue = value;
        Values.SetValueInfo(propertyName, value, oldVal);
        // Values assigned during Load or inside an update bracket are stored without an event,
        // because IsLoaded is still false or IsBeingUpdated is true.
        if (IsLoaded && !IsBeingUpdated && IsInitialized)
        {
            OnObjectChanged(
                this,
                new IAXObjectChangedEventArgs
                {
                    PropertyName = propertyName,
                    Data = this,
                    NewValue = value,
                    OldValue = oldVal,
                    Reason = IAXObjectChangedReasonEnum.PropertyChanged
                });
        }

        return true;
    }

    public AXValueInfosHolder Values
    {
        get
        {
            if (_Values == null)
                _Values = new AXValueInfosHolder(this);
            return _Values;
        }
    }

    public virtual void SetValue(string propertyName, object value)
    {
        var p = GetType().GetProperty(propertyName);
        if (p != null && p.CanWrite)
        {
            // For value types the boxed values are compared by reference, so the setter always
            // runs. The property's own SetMemberValue then filters out equal values.
            if (p.GetValue(this, null) != value)
                p.SetValue(this, value);
        }
    }

    public object GetValue(string propertyName)
    {
        var p = GetType().GetProperty(propertyName);
        if (p != null && p.CanRead)
        {
            return p.GetValue(this);
        }
        return null;
    }

    public string Name
    {
        get => _Name;
        set
        {
            var name = value;
            // Null or blank names and repeats are ignored. When no form is set, or the form
            // already contains the name, the name stays unchanged and no notification follows.
            if (string.IsNullOrWhiteSpace(value) || _Name == name)
            {
                return;
            }

            if (Form != null && !Form.ContainsName(name))
            {
                _Name = name;
                // Keeps the designer site's name in step with the component's name.
                if (Site != null)
                {
                    Site.Name = name;
                }

                OnNameChanged();
            }
        }
    }

    [Editor]
    [AXSerializable(CanBeOverriden = false)]
    public string TypeName
    {
        get { return _TypeName; }
        set { _TypeName = value; }
    }

    [Browsable(true)]
    public string ComponenName
    {
        get { return Name; }
    }

    [Browsable(true)]
    public string ComponentType
    {
        get { return GetType().GetLocalName(); }
    }

    public string ComponentName
    {
        get
        {
            // Built from the raw name plus an optional subclass prefix, so a prefix "grid" and
            // name "Orders" give "grid_Orders".
            var name = _Name;
            if (NamePrefix != null)
            {
                return NamePrefix + "_" + name;
            }

            return name;
        }
    }

    [AXSerializable]
    public string BaseName
    {
        get { return _Name; }
        set
        {
            if (value == null || _Name == value)
                return;
            // The notification is raised directly instead of through SetMemberValue, so it does
            // not wait for the component to be loaded. It is still dropped while a load is in
            // progress.
            var oldName = _Name;
            Name = value;
            OnObjectChanged(this,
                new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, "Name", value, oldName));
        }
    }

    protected virtual string NamePrefix => null;

    protected virtual void OnNameChanged()
    {
    }

    public Version Version
    {
        get => _Version;
        set
        {
            if (_Version == value)
                return;
            _Version = value;
        }
    }

    [AXBindable("Caption")]
    [AXSerializable]
    public string Caption
    {
        get => this.GetMemberValue("Caption", ref _Caption);
        set => this.SetMemberValue("Caption", value, ref this._Caption);
    }

    public AXForm Form
    {
        get => this._Form;
    }


    public void Load()
    {
        // Nothing happens until both the component and its form have finished initialising.
        // _IsLoaded is set before AfterLoaded fires, so handlers that set properties do raise
        // change events.
        if (this.IsInitialized && this.Form != null && this.Form.IsInitialized)
        {
            this._IsLoading = true;
            this.OnLoading();
            ISerializableHelper.SetUpObject((IAXSerializable)this, this._Serialization);
            this._IsLoaded = true;
            this._IsLoading = false;
            this.OnAfterLoaded(this, EventArgs.Empty);
        }
    }

    public event EventHandler AfterLoaded;

    protected virtual void OnAfterLoaded(object sender, EventArgs e)
    {
        EventHandler afterLoaded = this.AfterLoaded;
        // Listeners on ObjectChanged are told about AfterLoaded before subscribers to the
        // AfterLoaded event run.
        this.OnObjectChanged(this, new IAXObjectChangedEventArgs()
        {
            Data = (IAXBindableObject)this,
            Reason = IAXObjectChangedReasonEnum.AfterLoaded
        });
        if (afterLoaded == null)
            return;
        afterLoaded(sender, e);
    }

    public event EventHandler BeforeSerialization;

    protected virtual void OnBeforeSerialization(object sender, EventArgs e)
    {
        EventHandler beforeSerialization = BeforeSerialization;
        if (beforeSerialization == null)
            return;
        beforeSerialization(sender, e);
    }

    public virtual void OnLoading()
    {
    }

    public bool IsLoaded => this._IsLoaded;

    public bool IsLoading => this._IsLoading;

    public bool IsBeingSerialized => this._IsBeingSerialized;

    [AXSerializable]
    public bool SerializeAllProperties
    {
        // The form-wide flag wins first, then any non-null override of GetSerializeAllProperties,
        // and only then the stored value.
        get
        {
            if (this.Form != null && this.Form.SerializeAllPropertiesIncludedChildren)
                return true;
            bool? serializeAllProperties = this.GetSerializeAllProperties();
            return serializeAllProperties.HasValue ? serializeAllProperties.Value : this._SerializeAllProperties;
        }
        set => this._SerializeAllProperties = value;
    }

    public virtual bool? GetSerializeAllProperties() => new bool?();

    public XElement GetXMLSerialization(UserTypeEnum forUserType)
    {
        // An unloaded component returns its stored XML as it is, so settings that were never read
        // are written back unchanged.
        if (!this.IsLoaded)
            return this._Serialization;
        // Handlers of BeforeSerialization run inside an update bracket, so values they set raise
        // no PropertyChanged. EndUpdate(false) closes that level without raising Updated.
        this.BeginUpdate();
        this.OnBeforeSerialization(this, EventArgs.Empty);
        this.EndUpdate(false);
        this._IsBeingSerialized = true;
        XElement xmlSerialization = ISerializableHelper.SerializeSetting((IAXSerializableBase)this, forUserType);
        this._IsBeingSerialized = false;
        return xmlSerialization;
    }

    public XElement XMLSerialization
    {
        get => this.GetXMLSerialization(SupervisorCore.UserMode);
        set
        {
            if (this._Serialization == value)
                return;
            // The component is marked unloaded even when the new XML is rejected, so the next
            // property read loads again from whatever XML is still stored.
            if (this.CanBeDeserialized)
                this._Serialization = value;
            this._IsLoaded = false;
            // Subclasses returning true from IsLoadedAfterDeserialized load immediately instead of
            // waiting for the first property read.
            if (!this.IsLoadedAfterDeserialized)
                return;
            this.Load();
        }
    }

    public virtual bool IsLoadedAfterDeserialized => false;

    public bool CanBeSerialized
    {
        get => this._CanBeSerialized;
        set => this._CanBeSerialized = value;
    }

    public bool CanBeDeserialized
    {
        get => this._CanBeDeserialized;
        set => this._CanBeDeserialized = value;
    }

    public bool CanBeCreatedFromSerialization
    {
        get => this._CanBeCreatedFromSerialization;
        set => this._CanBeCreatedFromSerialization = value;
    }

    [AXSerializable]
    public virtual int SerializationOrder { get; set; }

    public override string ToString()
    {
        var caption = string.IsNullOrWhiteSpace(Caption) ? Name : Caption;
        var da = GetType().GetCustomAttribute<DisplayNameAttribute>();
        if (da != null) return $"{da.DisplayName} - {caption}";
        return caption;
    }


    protected virtual void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
    {
        // Every notification raised while settings are being applied by Load is dropped.
        if (IsLoading) return;
        ObjectChanged?.Invoke(sender, e);
    }

    public event IAXObjectChangedHandler ObjectChanged;

    /// <summary>
    /// Subclasses can adjust the stored visibility before it is returned, for example to hide the
    /// component whatever _Visible holds.
    /// </summary>
    protected virtual bool GetVisible(bool visible) => visible;

    [AXBindable("Visible")]
    [AXSerializable(PropertyType = UserTypeEnum.Administrator)]
    public bool Visible
    {
        get => this.GetVisible(this.GetMemberValue<bool>("Visible", ref this._Visible));
        set
        {
            // Only the first change to true before showing loads the component first. OnShowing
            // runs only if the form is already shown, and Form is read only in that case.
            bool flag = !this.VisibleSet && value;
            if (flag)
                this.LoadIfNeeded();
            this.SetMemberValue<bool>("Visible", value, ref this._Visible);
            if (!(flag && this.Form.IsShown))
                return;
            this.OnShowing();
        }
    }

    [AXBindable("Prefetch")]
    [AXSerializable]
    public bool Prefetch
    {
        get => this.GetMemberValue<bool>("Prefetch", ref this._Prefetch);
        set => this.SetMemberValue<bool>("Prefetch", value, ref this._Prefetch);
    }

    [AXBindable("Enabled")]
    public bool Enabled
    {
        get => this.GetMemberValue<bool>("Enabled", ref this._Enabled);
        set => this.SetMemberValue<bool>("Enabled", value, ref this._Enabled);
    }

    public PropertySerializationInfos SerializationInfo
    {
        get
        {
            // Created on first use and kept for the component's lifetime.
            if (this._SerializationInfo == null)
                this._SerializationInfo = new PropertySerializationInfos((IAXSerializable)this, false);
            return this._SerializationInfo;
        }
    }

    public IEnumerable<PropertyInfo> GetPropertiesForSerialization(UserTypeEnum forUserType)
    {
        return (IEnumerable<PropertyInfo>)this.SerializationInfo.PropertiesForSerialization(forUserType);
    }

    public virtual bool CanBePropertySerialized(string propertyName)
    {
        return true;
    }

    public Type SerializationType
    {
        get => this.GetType();
    }
}
