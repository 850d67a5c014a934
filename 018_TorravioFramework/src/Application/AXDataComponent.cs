/*
 * Binds a form component to one member of a data source: DataSource supplies an object, FieldName
 * selects a member path, GetDataValue pulls the value into Data, and SetDataValue writes changes
 * back through the form's DataSpace. The DataSource setter subscribes to the source's events, so
 * resets, matching property changes and replaced data reload the value. A flag stops values that
 * came from the source from being written back, since every Data assignment ends in SetDataValue.
 * ReadOnly combines a stored flag with Editable, AlwaysEditable and DataSpace rights. Those rights
 * are found by walking chained components up to the root metadata and member path. UpdateClassInfo
 * refreshes member info only after the first load.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Komponenta formuláře zobrazující datové hodnoty
    /// </summary>
    public class AXDataComponent : AXComponent, IAXDataComponent
    {
        public AXDataComponent(AXForm form, string name = null)
            : base(form, name)
        {
        }

        /// <summary>
        /// ReadOnly starts from the form's setting. The setter still forces true when the component
        /// is not editable.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ReadOnly = Form.ReadOnly;
        }

        /// <summary>
        /// For example, a component whose base text is "C1" with FieldName "Customer.Name" gives
        /// "C1 - Customer.Name".
        /// </summary>
        public override string ToString()
        {
            String part1 = base.ToString();
            if (!String.IsNullOrWhiteSpace(FieldName)) part1 += " - " + FieldName;
            return part1;
        }

        bool _Editable = true;
        [AXSerializable, AXBindable("Editable")]
        public bool Editable
        {
            get { return GetMemberValue(ref _Editable); }
            set { SetMemberValue(value, ref _Editable); }
        }

        string _Mask;
        [AXSerializable, AXBindable("Mask")]
        public string Mask
        {
            get { return GetMemberValue(ref _Mask); }
            set { SetMemberValue(value, ref _Mask); }
        }

        /// <summary>
        /// A non-blank Mask wins. Otherwise the metadata mask for FieldName is used, and without
        /// metadata the blank or null Mask is returned.
        /// </summary>
        public virtual string GetMask()
        {
            if (string.IsNullOrWhiteSpace(Mask) && DataSourceMetadata != null)
            {
                return DataSourceMetadata.GetMask(FieldName);
            }
            return Mask;
        }

        [AXSerializable]
        public bool AlwaysEditable { get; set; }
        /// <summary>
        /// Stored ReadOnly defaults to true. EditableBase is a plain public field outside
        /// member-value storage, so changing it raises no notification.
        /// </summary>
        bool _ReadOnly = true;
        public bool EditableBase = true;
        public bool ReadOnly
        {
            // AlwaysEditable overrides everything, including missing rights. Otherwise
            // EditableBase false, Editable false or a missing edit right each force true, and only
            // then does the stored value count.
            get
            {
                if (AlwaysEditable) return false;
                bool baseReadOnly = GetMemberValue(ref _ReadOnly);
                if (!EditableBase || !Editable || !GetEditRight()) return true;
                return baseReadOnly;
            }
            // While not editable the stored value becomes true whatever is assigned. It stays true
            // after Editable is turned back on until ReadOnly is assigned again.
            set 
            {
                if (!EditableBase || !Editable)
                {
                    SetMemberValue(true, ref _ReadOnly);
                    return;
                }
                SetMemberValue(value, ref _ReadOnly);
            }
        }

        /// <summary>
        /// Namísto použití ReadOnly = 
        /// </summary>
        internal void TriggerReadOnlyChanged()
        {
            // The current ReadOnly value is sent as both old and new value. Listeners re-read it
            // after rights-relevant data changes even though the stored flag did not change.
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.PropertyChanged, "ReadOnly", ReadOnly, ReadOnly));
        }

        bool _ControledByForm = true;
        public bool ControledByForm
        {
            get { return _ControledByForm; }
            set { _ControledByForm = value; }
        }

        bool _CreateIfNull = false;
        [AXSerializable(CanBeOverriden = false)]
        public bool CreateIfNull
        { 
            get { return _CreateIfNull; }
            set { _CreateIfNull = value; }
        }

        #region Zobrazení
        /// <summary>
        /// The source is marked visible before the value is read, so a source that loads only while
        /// visible can supply data.
        /// </summary>
        public override void OnShowing()
        {
            base.OnShowing();
            if (DataSource != null) DataSource.Visible = true;
            GetDataValue();
        }
        public virtual void GetDataValue()
        {
            // Hidden components load nothing. Delayed members are skipped until the form is shown,
            // and a FieldName without View right is skipped. These early returns also leave
            // dataloaded unset, while a missing DataSource still sets it.
            if (Visible)
            {
                if (!Form.IsShown && DataMemberInfo != null && DataMemberInfo.IsDelayed) { return; }
                if (DataSource != null)
                {
                    if (DataSource.Data is IAXDataDescription)
                    {
                        if (FieldName != null && !GetRight(RightEnum.View)) return;
                        settingDataFromDatasource = true;
                        Data = (DataSource.Data as IAXDataDescription).GetValue<object>(FieldName, null, true);
                        settingDataFromDatasource = false;
                    }
                    else
                    {
                        // A blank FieldName binds the whole source object. A non-bindable object
                        // with a FieldName gives null.
                        if (string.IsNullOrWhiteSpace(FieldName)) Data = DataSource.Data; else
                        {
                            IAXBindableObject dso = DataSource.Data as IAXBindableObject;
                            if (dso != null) Data = dso.GetValue(FieldName); else Data = null;
                        }
                    }
                }
                // Once this is true, UpdateClassInfo stops returning early.
                dataloaded = true;
            }
        }

        bool settingDataFromDatasource;
        /// <summary>
        /// Nothing is written while the value is being copied in from the source. A data object is
        /// created only for a non-null value, so clearing an empty field creates no record.
        /// </summary>
        public virtual void SetDataValue(object data)
        {
            if (!settingDataFromDatasource && DataSource != null)
            {
                if (data != null && DataSource.Data == null && (DataSource is AXDataObjectDataSource))
                {
                    (DataSource as AXDataObjectDataSource).CreateIfNull();
                }
                if (DataSource.Data is IAXBindableObject)
                {
                    Form.DataSpace.SetMemberValue(DataSource.Data as IAXBindableObject, FieldName, data);
                }
                else
                {
                    if (DataSource is FocusedDataDataSource)
                    {
                        FocusedDataDataSource fdataSource = (FocusedDataDataSource)DataSource;
                        if (fdataSource.FocusedData != null && fdataSource.Data is IAXBindableObject)
                        {
                            Form.DataSpace.SetMemberValue(DataSource.Data as IAXBindableObject, FieldName, data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When true, any property change on the source data reloads this value, even for unrelated
        /// properties.
        /// </summary>
        public bool ForceGetValueWheneverDSChanged = false;

        /// <summary>
        /// object.Equals compares boxed values by value. For example, assigning 5 when Data holds 5
        /// is not a change, and the setter does nothing.
        /// </summary>
        public virtual bool IsDataChanged(object value)
        {
            return !object.Equals(_Data, value);
        }

        protected object _Data;
        public object Data
        {
            // A null value of a loaded DateTime member is replaced by default(DateTime) and cached
            // in _Data without raising DataChanged. The inner value-type check always passes for
            // DateTime.
            get
            {
                if (DataSource?.IsLoaded == true && _Data == null && DataType == typeof(DateTime))
                {
                    if (DataType?.IsValueType == true)
                    {
                        _Data = Activator.CreateInstance(DataType);
                    }
                }

                return _Data;
            }
            // An unchanged value raises nothing. The component unsubscribes from the old bindable
            // object, calls the BeforeDataChanged hook, stores the value, notifies (which may
            // write back), and only then subscribes to the new object.
            set
            {
                if (!IsDataChanged(value)) return;
                if (_Data is IAXBindableObject) ((IAXBindableObject)_Data).ObjectChanged -= AXDataComponent_ObjectChanged;
                BeforeDataChanged();
                _Data = value;
                OnDataChanged(this, new EventArgs());
                if (_Data is IAXBindableObject) ((IAXBindableObject)_Data).ObjectChanged += AXDataComponent_ObjectChanged;
            }
        }

        protected virtual void BeforeDataChanged()
        {
        }

        /// <summary>
        /// A deleted bound object clears Data, which also unsubscribes. Any other change is passed
        /// on as DataPropertyChanged.
        /// </summary>
        private void AXDataComponent_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.Deleted)
            {
                Data = null;
            }
            else OnDataPropertyChanged(sender, e);
        }

        private string _FieldName;
        [AXSerializable(CanBeOverriden = false), Editor(typeof(PropertyNameEditor), typeof(UITypeEditor))]
        public string FieldName
        {
            get { return GetMemberValue(ref _FieldName); }
            // Class info is refreshed only when SetMemberValue reports that the stored value
            // actually changed.
            set { if (SetMemberValue(value, ref _FieldName)) UpdateClassInfo(); }
        }

        /// <summary>
        /// The field is used directly, but the load goes through LoadIfNeeded just as the
        /// DataSource getter does.
        /// </summary>
        public override void OnLoading()
        {
            base.OnLoading();
            if (_DataSource != null) _DataSource.LoadIfNeeded();
        }
        public string CaptionBase = null;
        public string GetCaption()
        {
            return SupervisorCore.Translate(GetCaptionInternal());
        }

        /// <summary>
        /// CaptionBase wins and is parsed by the form. An empty Caption falls back to the metadata
        /// display name of FieldName, which is not parsed. Otherwise the form parses Caption.
        /// </summary>
        public virtual string GetCaptionInternal()
        {
            if (!string.IsNullOrEmpty(CaptionBase))
            {
                return Form.ParseCaption(CaptionBase);
            }
            if (string.IsNullOrEmpty(Caption) && DataSourceMetadata != null)
            {
                return DataSourceMetadata.GetDisplayMember(FieldName);
            }
            return Form.ParseCaption(Caption);
        }

        public event EventHandler DataSourceChanged;
        /// <summary>
        /// This is skipped during Dispose, so clearing DataSource there triggers no reload or
        /// handlers.
        /// </summary>
        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
            if (!IsDisposing)
            {
                UpdateClassInfo();
                if (DataSourceChanged != null) DataSourceChanged(sender, e);
            }
        }

        public event EventHandler DataChanged;
        /// <summary>
        /// Without a DataSource the base UpdateClassInfo returns at once, but overrides such as
        /// AXControl's still run their own part. DataChanged is raised before the value is written
        /// back.
        /// </summary>
        protected virtual void OnDataChanged(object sender, System.EventArgs e)
        {
            if (!IsDisposing)
            {
                if (DataSource == null) UpdateClassInfo();
                if (DataChanged != null) DataChanged(sender, e);
                if (Form.DataSpace != null)
                {
                    SetDataValue(_Data);
                }
            }
        }
        /// <summary>
        /// DataChanged listeners are notified and write-back runs even though the value did not
        /// change.
        /// </summary>
        public void TriggerDataChanged()
        {
            OnDataChanged(this, new EventArgs());
        }

        public event IAXObjectChangedHandler DataPropertyChanged;
        protected virtual void OnDataPropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            var o = DataPropertyChanged;
            if (o != null)
            {
                o(sender, e);
            }
        }

        IAXDataSource _DataSource;
        internal void LoadDatasourceIfNeeded()
        {
            if (_DataSource != null) _DataSource.LoadIfNeeded();
        }

        [SerializableByName()]
        public IAXDataSource DataSource
        {
            // Every read of DataSource may trigger the source's lazy load.
            get
            {
                LoadDatasourceIfNeeded();
                return _DataSource;
            }
            // Assigning the same instance does nothing. All three handlers move from the old
            // source to the new one before OnDataSourceChanged runs, and that reloads the value
            // through UpdateClassInfo once data has loaded.
            set
            {
                if (value == _DataSource) return;
                if (_DataSource != null)
                {
                    _DataSource.ObjectChanged -= _DataSource_PropertyChanged;
                    _DataSource.DataChanged -= _Data_DataSourceChanged;
                    _DataSource.DataPropertyChanged -= _DataSource_DataPropertyChanged;
                }

                _DataSource = value;

                if (_DataSource != null)
                {
                    _DataSource.ObjectChanged += _DataSource_PropertyChanged;
                    _DataSource.DataChanged += _Data_DataSourceChanged;
                    _DataSource.DataPropertyChanged += _DataSource_DataPropertyChanged;
                }
                OnDataSourceChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Changes are ignored without a DataSpace, while a workflow runs, without a source, or
        /// while hidden. An exact FieldName match takes NewValue directly, with write-back
        /// suppressed. A substring match reloads through the path: for example, property "Customer"
        /// with FieldName "Customer.Name" calls GetDataValue.
        /// </summary>
        private void _DataSource_DataPropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (Form.DataSpace != null && !Form.DataSpace.WorkFlowRunning && DataSource != null && Visible)
            {
                if (e.Reason == IAXObjectChangedReasonEnum.Reset)
                {
                    GetDataValue();
                }
                else if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
                {
                    if (e.PropertyName == FieldName || (e.PropertyName != null && FieldName?.Contains(e.PropertyName) == true))
                    {
                        if (e.PropertyName == FieldName)
                        {
                            settingDataFromDatasource = true;
                            Data = e.NewValue;
                            settingDataFromDatasource = false;
                        }
                        else GetDataValue();
                    }
                    else if (ForceGetValueWheneverDSChanged) GetDataValue();
                }
            }
        }

        /// <summary>
        /// Member info is refreshed when the source's class info changes or resets, and the
        /// source's Enabled state is mirrored onto this component.
        /// </summary>
        private void _DataSource_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(new string[] { "DataSourceClassInfo" })) UpdateClassInfo();
            if (e.IsPropertyChanged("Enabled")) Enabled = DataSource.Enabled;
        }

        /// <summary>
        /// The value is loaded before the base handler runs, and only when the form allows data
        /// loading.
        /// </summary>
        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            if (Form.DataLoadingEnabled) GetDataValue();
            base.OnAfterLoaded(sender, e);
        }
        bool dataloaded = false;
        /// <summary>
        /// The value is reloaded first, then ReadOnly is re-announced, because edit rights depend
        /// on the new object: whether it is null and its IsNew state.
        /// </summary>
        private void _Data_DataSourceChanged(object sender, EventArgs e)
        {
            GetDataValue();
            TriggerReadOnlyChanged();
        }
        public virtual void OnDataSourceDataChanged()
        {

        }

        bool _IsPevnaVazba = false;
        public bool IsPevnaVazba
        {
            get { return GetMemberValue(ref _IsPevnaVazba); }
            set { SetMemberValue(value, ref _IsPevnaVazba); }
        }
        #endregion Zobrazení
        #region Databázové hodnoty

        /// <summary>
        /// This is null when the component has no form.
        /// </summary>
        public AXSpace DataSpace
        {
            get
            {
                if (Form != null) return Form.DataSpace;
                return null;
            }
        }
        bool IsDisposing = false;
        /// <summary>
        /// IsDisposing is set after base disposal. Clearing DataSource and then Data unsubscribes
        /// from both the source and the bound object without firing the change handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                IsDisposing = true;
                DataSource = null;
                Data = null;
            }
        }

        /// <summary>
        /// Typ datového objektu (Ten je převzat z odkazovaných datových komponent v případě tohoto prvku
        /// </summary>
        Type _DataType;
        /// <summary>
        /// Member info from metadata wins. The type given to SetDataType is used only when no
        /// member info exists.
        /// </summary>
        public Type DataType
        {
            get
            {
                if (DataMemberInfo != null) return DataMemberInfo.MemberType;
                return _DataType;
            }
        }

        public void SetDataType(Type dataType)
        {
            _DataType = dataType;
        }
        /// <summary>
        /// A null DataType fails IsAssignableFrom, so null is returned rather than looking up class
        /// info.
        /// </summary>
        public XPClassInfo TryGetXPClassInfo()
        {
            if (typeof(XPBaseObject).IsAssignableFrom(DataType)) return Form.DataSpace.GetXPClassInfo(DataType);
            return null;
        }

        AXMemberInfo _DataMemberInfo = null;
        public AXMemberInfo DataMemberInfo
        {
            get { return GetMemberValue(ref _DataMemberInfo); }
            set { SetMemberValue(value, ref _DataMemberInfo); }
        }

        /// <summary>
        /// Práva na editaci
        /// </summary>
        public virtual bool GetEditRight()
        {
            if (FieldName?.Contains(".") == true) return false;
            if (DataSource != null && DataSource.Data is IAXPersistentObject)
            {
                var o = (IAXPersistentObject)DataSource.Data;
                if (o.IsNew) return GetRight(RightEnum.New);
                return GetRight(RightEnum.Edit);
            }
            if (!CreateIfNull)
            {
                return (DataSource?.Data != null);
            }
            return GetRight(RightEnum.New);
        }
        /// <summary>
        /// Rights are checked first against the root metadata, path and object from the component
        /// chain. If that root has no rights object, the check falls back to this source's
        /// metadata, where missing rights mean allowed. Without a source, the answer is true.
        /// </summary>
        public bool GetRight(RightEnum forRightType)
        {
            var data = FullDataSourceMetadataWithPath;
            if (data?.Item1 != null)
            {
                var rights = DataSpace?.GetIAXObjectRights(data.Item1.DataType);
                if (rights != null) return (bool)rights.HasDataRight(forRightType, data.Item2, data.Item3);
            }

            if (DataSource != null && DataSourceMetadata != null)
            {
                var rights = DataSpace?.GetIAXObjectRights(DataSourceMetadata.DataType);
                return rights == null || (bool)rights.HasDataRight(forRightType, FieldName, DataSource.Data);
            }
            return true;
        }

        /// <summary>
        /// The criteria come from DataSpace for DataType, and are null when the type is unknown.
        /// </summary>
        public CriteriaOperator GetRightCriteria()
        {
            if (DataType != null) return DataSpace.GetTypeCriteria(DataType);
            return null;
        }

        /// <summary>
        /// A component becoming visible reloads through OnShowing. A hidden one marks the shared
        /// source hidden only when no other visible component on the form uses that same source. A
        /// reset refreshes class info.
        /// </summary>
        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
            if (e.IsPropertyChanged("Visible"))
            {
                if (DataSource != null)
                {
                    if (Visible) OnShowing();
                    else
                    {
                        foreach (var c in Form.Components)
                        {
                            if (c is AXDataComponent)
                            {
                                AXDataComponent adc = (AXDataComponent)c;
                                if (adc.DataSource == DataSource && adc.Visible)
                                {
                                    return;
                                }
                            }
                        }
                        DataSource.Visible = false;
                    }
                };
            }
            if (e.IsReset) UpdateClassInfo();
        }

        AXMetadata _MemberMetadata;
        AXMetadata _dataSourceMetadata;
        /// <summary>
        /// An explicitly assigned metadata object overrides the source's metadata.
        /// </summary>
        public virtual AXMetadata DataSourceMetadata
        {
            get
            {
                return _dataSourceMetadata ?? DataSource?.Metadata;
            }
            set { _dataSourceMetadata = value; }
        }
        /// <summary>
        /// Vrací požadovaný datový typ na úroveň výše (v případě přidělení přec zpozůstalosti DataSource a FieldName).
        /// Pokud je dalším objektem opět AXDataComnponent pak dochá opět k rekruzivnímu hledání a na konec je vrácen
        /// datový typ vzhledem k formuláři.
        /// </summary>
        public System.Tuple<AXMetadata, string, object> FullDataSourceMetadataWithPath => GetFullDataSourceMetadataWithPath(null);



        /// <summary>
        /// Vrací požadovaný datový typ na úroveň výše (v případě přidělení přec zpozůstalosti DataSource a FieldName).
        /// Pokud je dalším objektem opět AXDataComnponent pak dochá opět k rekruzivnímu hledání a na konec je vrácen
        /// datový typ vzhledem k formuláři.
        /// </summary>
        public System.Tuple<AXMetadata, string, object> GetFullDataSourceMetadataWithPath(string pathSoFar)
        {
            // The path is joined with a dot only when both parts are present. For example,
            // "Customer" and "Name" give "Customer.Name", while FieldName "Name" with no earlier
            // path stays "Name".
            var path = string.IsNullOrWhiteSpace(FieldName) || string.IsNullOrWhiteSpace(pathSoFar) ? FieldName + pathSoFar : FieldName + "." + pathSoFar;
            if (this is AXDataObjectDataSource)
            {
                var d = DataSource as AXDataObjectDataSource;
            }
            // For a control "Name" on a data source with FieldName "Customer" and a parent source
            // P, the path is built up to "Customer.Name" and P's metadata and data are returned.
            // The root adds pathSoFar, not its own FieldName.
            if (this is AXDataObjectDataSource && ((AXDataObjectDataSource)this).ParentDatasource != null)
            {
                return ((AXDataObjectDataSource)this).ParentDatasource?.GetFullDataSourceMetadataWithPath(path);
            }
            else if ((!(this is IAXDataSource) && DataSource is AXDataComponent))
            {
                return ((AXDataComponent)DataSource).GetFullDataSourceMetadataWithPath(path);
            }
            else
            {
                var d = Data;
                if (this is FocusedDataDataSource) d = ((FocusedDataDataSource)this).FocusedDataObject;
                return new System.Tuple<AXMetadata, string, object>(MemberMetadata, pathSoFar, d);
            }            
        }
        /// <summary>
        /// Without a FieldName, the source metadata is returned uncached. Otherwise the result is
        /// cached once it is non-null, and an AXDataObject type replaces the member lookup with
        /// that type's own metadata.
        /// </summary>
        public AXMetadata MemberMetadata
        {
            get
            {
                if (FieldName == null && DataSource != null) return DataSourceMetadata;
                if (_MemberMetadata == null)
                {
                    if (DataSourceMetadata != null)
                    {
                        _MemberMetadata = DataSourceMetadata.GetMemberMetadata(FieldName);
                    }
                    if (typeof(AXDataObject).IsAssignableFrom(DataType))
                    {
                        _MemberMetadata = SupervisorCore.GetMetadata(DataType);
                    }
                }
                return _MemberMetadata;
            }
        }
        /// <summary>
        /// Nothing happens before a source exists and the first value load has run. A null
        /// FieldName uses the source's own member info, and a path is resolved recursively. The
        /// value is then reloaded.
        /// </summary>
        public virtual void UpdateClassInfo()
        {
            if (DataSource == null) return;
            if (!dataloaded) return;
            if (DataSource.Metadata != null)
            {
                DataMemberInfo = FieldName == null ? DataSource.Metadata.ThisMemberInfo : DataSource.Metadata.GetMemberRecursive(FieldName);
            }
            GetDataValue();
        }

        /// <summary>
        /// This gives the runtime type of the current value, unlike the declared DataType, and is
        /// null while Data is null.
        /// </summary>
        public virtual Type GetDataType()
        {
            return Data?.GetType();
        }
        #endregion Databázové hodnoty
    }

    /// <summary>
    /// Links one data component to a menu entry and registers the entry on that component's form.
    /// </summary>
    public class AXDataFieldMenuItem
    {
        AXDataComponent _DataField = null;
        public AXDataComponent DataField
        {
            get { return _DataField; }
            // Re-assigning the same component does nothing. Each new component adds the entry to
            // that component's form list, and a null component fails when its Form is read.
            set 
            {
                if (_DataField == value) return;
                _DataField = value;
                value.Form.MenuDataFields.Add(this);
            }
        }
    }
}
