/*
 * A lookup control keeps search settings (columns, looked-up class, sort order, delay, buffering,
 * result limit) and writes a chosen object back into its bound field. When LookupClassinfo is set
 * or reset, OnObjectChanged points DataMemberInfo at that class, and DataSourceMetadata then
 * reports metadata for that class. Lookup info and the context menu are both resolved through
 * AXBehaviour for this control. SetLookedUpValue wraps the write-back in
 * BeginPropertyChanged/EndPropertyChanged on the data source object. Init subscribes to the form's
 * SubscriptionRecieved, so objects sent back with this control as caller are re-fetched into Data
 * from this control's own session.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Torravio.Framework.Application
{


    [DisplayName("Hledáček")]

    public class AXLookUpControl : AXControl, IAXLookupControl, IAXLookupInfoProvider, IAXDataTypeProvider, IAXInteractive, IAXFocusedDataProvider
    {
        public AXLookUpControl(AXForm form, string name = null) : base(form, name)
        {
        }


        /// <summary>
        /// Maps a type to a form. It is created per instance, and LookUps has no setter, so callers
        /// change this same dictionary in place.
        /// </summary>
        Dictionary<System.Type, AXForm> _LookUps = new Dictionary<Type, AXForm>();

        public Dictionary<System.Type, AXForm> LookUps
        {
            get { return _LookUps; }
        }

        public string SearchedText { get; set; }
        public bool ComboMode { get; set; }

        public override AXMetadata DataSourceMetadata
        {
            get
            {
                // With no looked-up class this falls back to the base metadata; otherwise it asks
                // SupervisorCore for the metadata of the looked-up class type.
                return LookupClassinfo == null ? base.DataSourceMetadata :
           SupervisorCore.GetMetadata(LookupClassinfo.ClassType);
            }
        }

        string _Columns;
        [AXBindable]
        public string Columns
        {
            get { return GetMemberValue(nameof(Columns), ref _Columns); }
            set { SetMemberValue(nameof(Columns), value, ref _Columns); }
        }

        string _ImageFieldName;
        [AXBindable("ImageFieldName")]
        [AXSerializable]
        public string ImageFieldName
        {
            get
            {
                return GetMemberValue(nameof(ImageFieldName), ref _ImageFieldName);
            }
            set
            {
                SetMemberValue(nameof(ImageFieldName), value, ref _ImageFieldName);
            }
        }


        /// <summary>
        /// Value is a plain field and does not go through GetMemberValue/SetMemberValue as the
        /// bindable members do.
        /// </summary>
        object _Value;

        public object Value
        {
            get { return _Value; }

            set
            {
                _Value = value;
            }
        }


        AXLookupInfoBase _LookupInfo;

        [AXBindable("LookupInfo")]
        public AXLookupInfoBase LookupInfo
        {
            get { return GetMemberValue(nameof(LookupInfo), ref _LookupInfo); }
            set { SetMemberValue(nameof(LookupInfo), value, ref _LookupInfo); }
        }


        /// <summary>
        /// Delegates to AXBehaviour; SetLookedUpValue calls this with fast left at false.
        /// </summary>
        public AXLookupInfoBase GetLookupInfo(bool fast = false)
        {
            return AXBehaviour.GetLookupInfo(this, fast);
        }

        XPClassInfo _LookupClassinfo;
        [ClassInfoNastavitelnaProperty]
        [TypeConverter("DevExpress.Xpo.Design.ObjectClassInfoTypeConverter, DevExpress.Xpo.v26.1.Design")]
        public XPClassInfo LookupClassinfo
        {
            get
            {
                return GetMemberValue(nameof(LookupClassinfo), ref _LookupClassinfo);
            }
            set
            {
                SetMemberValue(nameof(LookupClassinfo), value, ref _LookupClassinfo);
            }
        }


        string _LookupSerializationName;
        [AXBindable("LookupSerializationName")]
        public string LookupSerializationName
        {
            get { return GetMemberValue(nameof(LookupSerializationName), ref _LookupSerializationName); }
            set { SetMemberValue(nameof(LookupSerializationName), value, ref _LookupSerializationName); }
        }

        CriteriaOperator _Criteria;
        public CriteriaOperator Criteria
        {
            get
            {
                // Each read with subscribers builds new args from the stored criteria and the
                // current Data. Handlers may replace e.Criteria, and the last assignment wins. The
                // result is returned but never stored, so _Criteria itself stays unchanged.
                if (CustomCriteria != null)
                {
                    CustomCriteriaEventArgs e = new CustomCriteriaEventArgs(_Criteria, Data);
                    CustomCriteria(this, e);
                    return e.Criteria;
                }
                return _Criteria;
            }
            set
            {
                _Criteria = value;
            }
        }

        private void hledacekbi_Clicked(object sender, EventArgs e)
        {
        }

        public event CustomCriteriaHandler CustomCriteria;



        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);

            // This runs on a reset as well as on a change of LookupClassinfo. A null class leaves
            // DataMemberInfo as it was.
            if (e.IsResetOrPropertyName(nameof(LookupClassinfo)))
            {
                if (LookupClassinfo != null)
                {
                    DataMemberInfo = (AXMemberInfo)LookupClassinfo.ClassType;
                }
            }

        }

        AXLookupInfoBase.LookupInfoSortingTypeEnum _SortOrder;

        [AXBindable("SortOrder")]
        [AXEnumSerializable]
        public AXLookupInfoBase.LookupInfoSortingTypeEnum SortOrder
        {
            get
            {
                return GetMemberValue(nameof(SortOrder), ref _SortOrder);
            }
            set
            {
                SetMemberValue(nameof(SortOrder), value, ref _SortOrder);
            }
        }

        int _TopFoundResults;

        [AXBindable("SearchingDelay")]
        [AXSerializable]
        public int SearchingDelay
        {
            get { return GetMemberValue(nameof(SearchingDelay), ref _SearchingDelay); }
            set { SetMemberValue(nameof(SearchingDelay), value, ref _SearchingDelay); }
        }

        [AXBindable("TopFoundResults")]
        [AXSerializable]
        public int TopFoundResults
        {
            get
            {
                return GetMemberValue(nameof(TopFoundResults), ref _TopFoundResults);
            }
            set
            {
                SetMemberValue(nameof(TopFoundResults), value, ref _TopFoundResults);
            }
        }

        /// <summary>
        /// Buffered searching is on unless it is turned off.
        /// </summary>
        bool _BufferdSearching = true;
        private int _SearchingDelay;

        [AXBindable("BufferedSearching")]
        [AXSerializable()]
        public bool BufferedSearching
        {
            get
            {
                return GetMemberValue(nameof(BufferedSearching), ref _BufferdSearching);
            }
            set
            {
                SetMemberValue(nameof(BufferedSearching), value, ref _BufferdSearching);
            }
        }

        public override AXMenu GetContextMenu()
        {
            // A fresh menu is built on every call; if AXBehaviour returns no info, the menu comes
            // back empty.
            AXMenu menu = new AXMenu(Form);

            AXContextMenuInfo info = AXBehaviour.GetContextMenuInfo(this);
            info?.SetMenu(menu);

            return menu;
        }

        public bool HasDetail
        {
            get
            {
                AXMenu menu = new AXMenu(Form);

                AXContextMenuInfo info = AXBehaviour.GetContextMenuInfo(this);
                // False whenever AXBehaviour supplies no context menu info for this control.
                return info != null && info.HasDetail;
            }
        }

        protected override void Init()
        {
            base.Init();
            // The handler only acts on messages whose caller is this control, so other controls on
            // the same form are unaffected.
            Form.SubscriptionRecieved += Form_SubscriptionRecieved;
        }

        private void Form_SubscriptionRecieved(object sender, SubscriptionArgs e)
        {
            // All three checks must pass: the caller is this very control, the value is a
            // persistent object, and its runtime type fits DataType. The object is then loaded
            // again by type and key from this control's DataSpace session, so Data holds an
            // instance from that session rather than the sender's.
            if (e.Caller == (object)this && e.Value is IAXPersistentObject persistent && DataType.IsAssignableFrom(e.Value.GetType()))
            {
                Data = DataSpace.Session.GetObjectByKey(persistent.GetType(), persistent.GetKey());
            }
        }

        /// <summary>
        /// Writes a picked value back. If the field already holds an object with the same key, that
        /// object is reloaded in place; otherwise lookup info turns the value into an object.
        /// Subscribers get the result through ValueLookedUp.
        /// </summary>
        public void SetLookedUpValue(object value)
        {
            // The data source and its Data may both be missing; each later use of dataObject is
            // null-conditional.
            AXDataObject dataObject = ((IAXDataComponent)DataSource)?.Data as AXDataObject;
            dataObject?.BeginPropertyChanged(FieldName, 0);

            bool reloaded = false;
            if (value is IAXDataDescription description)
            {
                object key = description.Key;
                if (dataObject != null)
                {
                    IAXObject current = dataObject.GetValue(FieldName) as IAXObject;
                    // Keys are compared as ints. For example, if the field holds key 42 and 42 is
                    // picked, the current object is reloaded and its change re-raised instead of
                    // being resolved again.
                    if (current != null && (int)((IAXDataDescription)current).Key == (int)key)
                    {
                        ((IAXPersistentObject)current).ReloadEx();
                        dataObject.TriggerPropertyChanged(FieldName);
                        value = current;
                        reloaded = true;
                    }
                }
            }
            if (!reloaded)
            {
                // Any value that is not a matching description, including one with no data object,
                // is handed as it stands to the lookup info to resolve.
                value = GetLookupInfo().GetLookedUpObject(value);
            }
            // Raised before EndPropertyChanged, so handlers still run inside the property change
            // bracket.
            ValueLookedUp?.Invoke(this, new FocusedObjectChangedEventArgs(value));
            dataObject?.EndPropertyChanged();
        }

        public event FocusedObjectChangedHandler ValueLookedUp;

        /// <summary>
        /// Re-raises the property change for FieldName without altering the value. It does nothing
        /// when there is no DataSource or its Data is not an AXDataObject.
        /// </summary>
        public void Validate()
        {
            if (DataSource != null && ((IAXDataComponent)DataSource).Data is AXDataObject dataObject)
            {
                dataObject.TriggerPropertyChanged(FieldName);
            }
        }
    }
}
