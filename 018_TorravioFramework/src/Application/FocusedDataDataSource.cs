/*
 * Wraps a data source so that one object in its data can be marked as focused and published
 * through a child data source. The constructor creates the child through CreateFocusedData and
 * adds it to the form's data sources. The child's name, metadata and load state are then kept in
 * step with this source. Each change of FocusedObject passes that object's data description to the
 * child. New data clears the focus and can move it to the first item of the data.
 */
using System;
using System.Collections.Generic;

namespace Torravio.Framework.Application
{
    public class FocusedDataDataSource : AXDataSource, IAXFocusedDataProvider
    {
        bool _SetFocusedObjectFirstInList;
        public FocusedDataDataSource(AXForm form, string name = null) : base(form, name)
        {
            // FocusedData is assigned through its setter, so its event handlers are attached
            // before the child is registered on the form.
            FocusedData = CreateFocusedData();
            Form.DataSources.Add(FocusedData);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Data is IDisposable)
                    (Data as IDisposable).Dispose();
            }
        }

        protected virtual AXDataSource CreateFocusedData()
        {
            // By default the child is named after this source, so "Orders" gives
            // "Orders.FocusedData". It is excluded from serialization and points back here through
            // ParentDatasource. A subclass can supply a different child.
            return new AXDataObjectDataSource(Form, Name + ".FocusedData") { CanBeSerialized = false, CanBeDeserialized = false, CanBeCreatedFromSerialization = false, ParentDatasource = this };
        }

        protected override void OnNameChanged()
        {
            base.OnNameChanged();
            // A rename renames the child the same way; the null check covers a rename that happens
            // before the child exists.
            if (FocusedData != null)
                FocusedData.Name = Name + ".FocusedData";
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
        }



        public override void UpdateClassInfo()
        {
            base.UpdateClassInfo();
            // The child receives this source's Metadata both as its data source metadata and as
            // its own metadata, and then refreshes its class info. A child that is not an
            // AXDataSource is skipped.
            var ds = FocusedData as AXDataSource;
            if (ds != null)
            {
                ds.DataSourceMetadata = Metadata;
                ds.Metadata = Metadata;

                ds.UpdateClassInfo();
            }

        }

        public Type FocusedDataObjectType
        {
            get
            {
                // Returns null when no data member is bound. A single-object member gives its
                // member type; a list member gives its collection type.
                if (DataMemberInfo == null)
                    return null;
                if (!DataMemberInfo.IsList)
                    return DataMemberInfo.MemberType;
                else
                    return DataMemberInfo.CollectionType;
            }
        }

        protected override void OnDataChanged(object sender, EventArgs e)
        {
            // The old focus is cleared before the base handling, so it never refers to the
            // previous data. With the option on, the loop takes only the first item, and an empty
            // collection leaves the focus null.
            FocusedObject = null;
            base.OnDataChanged(sender, e);
            if (SetFocusedObjectFirstInList)
            {
                if (Data is System.Collections.IEnumerable)
                {
                    System.Collections.IEnumerable col = (System.Collections.IEnumerable)Data;
                    foreach (var item in col)
                    {
                        FocusedObject = item;
                        break;
                    }

                }
            }
        }
        [AXBindable("SetFocusedObjectFirstInList")]
        [AXSerializable]
        public bool SetFocusedObjectFirstInList
        {
            get => GetMemberValue(nameof(SetFocusedObjectFirstInList), ref _SetFocusedObjectFirstInList);
            set => SetMemberValue(nameof(SetFocusedObjectFirstInList), value, ref _SetFocusedObjectFirstInList);
        }
        object _FocusedObject;
        public object FocusedObject
        {
            get
            {
                return _FocusedObject;
            }
            set
            {
                // Objects are compared by reference, so setting the same instance again raises
                // nothing. A new value updates the child's data before FocusedObjectChanged fires.
                if (_FocusedObject == value)
                    return;
                _FocusedObject = value;
                IAXDataDescription adf = GetFocusedDataObject();
                FocusedData.Data = adf;

                FocusedObjectChanged?.Invoke(this, new EventArgs());

            }
        }

        public IAXDataDescription GetFocusedDataObject()
        {
            return GetAXDataDescription(FocusedObject);
        }

        IAXDataSource _FocusedData;
        public IAXDataSource FocusedData
        {
            get
            {
                return _FocusedData;
            }
            set
            {
                if (_FocusedData == value)
                    return;
                // The handlers move from the old child to the new one. FocusedDataChanged is
                // raised for every real replacement, including a change to null, and also whenever
                // the child's data changes.
                if (_FocusedData != null)
                {
                    _FocusedData.DataChanged -= FocusedData_DataChanged;
                    _FocusedData.ObjectChanged -= value_ObjectChanged;
                }
                _FocusedData = value;
                if (value != null)
                {
                    value.DataChanged += FocusedData_DataChanged;
                    value.ObjectChanged += value_ObjectChanged;
                }
                FocusedDataChanged?.Invoke(this, new EventArgs());
            }
        }



        private void value_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // When the child reports that it has loaded, this source loads too if it has not
            // loaded yet.
            if (e.Reason == IAXObjectChangedReasonEnum.Loaded)
            {
                if (IsLoaded == false)
                {
                    LoadIfNeeded();
                }
            }
        }

        private void FocusedData_DataChanged(object sender, EventArgs e)
        {
            FocusedDataChanged?.Invoke(this, new EventArgs());
        }

        public event EventHandler FocusedObjectChanged;
        public event EventHandler FocusedDataChanged;

        public IAXDataDescription FocusedDataObject => GetFocusedDataObject();
    }
    public class FocusedObjectChangedEventArgs : EventArgs
    {
        public Object Data;
        public FocusedObjectChangedEventArgs(Object data)
        {
            this.Data = data;
        }

    }
}
