/*
 * Base data source component that owns a named filter set, an optional categorization control and
 * the metadata resolved for its field. Init creates Filters and routes their FilterChanged event
 * to the overridable OnFiltersFilterChanged. UpdateClassInfo looks up FieldName in
 * DataSourceMetadata and stores the element or member type's metadata. It then pushes the data
 * type to the category control and to the filters, and loads the filters if needed. When a
 * category control is attached, it gets a system-filter slot under its Name, which its
 * CategorizationFilterChanged event keeps current. ReloadData refreshes XPO collections and views.
 */
using Torravio.Framework.Core;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Drawing.Design;

namespace Torravio.Framework.Application
{
    public class AXDataSource : AXDataComponent, IAXDataSource
    {
        private AXCategorizationControl _categoryControl;

        /// <summary>
        /// Backing field for Filters, assigned in Init before base initialization.
        /// </summary>
        private AXNamedFilters _filters;
        /// <summary>
        /// Set only when UpdateClassInfo resolves a member, otherwise it keeps its earlier value.
        /// </summary>
        public AXMetadata Metadata { get; internal set; }

        public AXDataSource(AXForm form, string name = null) : base(form, name)
        {
        }

        protected override void Init()
        {
            // Filters is created and subscribed before base.Init runs, and points back to this
            // source through DataSource.
            Filters = new AXNamedFilters(Form, "Filters") { DataSource = this, IsDefinedByProgram = true };
            Filters.FilterChanged += Filters_FilterChanged;
            base.Init();
        }

        public override void OnLoading()
        {
            base.OnLoading();
        }

        public override void GetDataValue()
        {
            base.GetDataValue();
        }

        protected override void OnBeforeSerialization(object sender, EventArgs e)
        {
            if (Filters != null)
            {
                foreach (AXNamedFilter item in Filters.UserFilters.Filters)
                {
                }
            }
            base.OnBeforeSerialization(sender, e);
        }

        /// <summary>
        /// Subclass hook that receives the combined Filters.Filter criteria after any filter
        /// change; the base does nothing.
        /// </summary>
        protected virtual void OnFiltersFilterChanged(DevExpress.Data.Filtering.CriteriaOperator filter)
        {
        }

        private void Filters_FilterChanged(object sender, EventArgs e)
        {
            OnFiltersFilterChanged(Filters.Filter);
        }

        public virtual void LoadData()
        {
        }

        /// <summary>
        /// A collection is reloaded through DataSpace rather than by the collection itself, and an
        /// XPView reloads itself. Any other Data type is left unchanged.
        /// </summary>
        public virtual void ReloadData()
        {
            if (Data is XPBaseCollection)
            {
                DataSpace.Reload();
            }
            else if (Data is XPView)
            {
                ((XPView)Data).Reload();
            }
        }

        /// <summary>
        /// Raises CustomFilter only when a handler is attached, otherwise it does nothing.
        /// </summary>
        public void ShowCustomFilter()
        {
            if (CustomFilter != null)
            {
                CustomFilter(this, new EventArgs());
            }
        }

        public event EventHandler CustomFilter;

        [AXSerializable]
        public AXNamedFilters Filters
        {
            get
            {
                return _filters;
            }
            set
            {
                _filters = value;
            }
        }

        /// <summary>
        /// A list type shows the list display name in angle brackets. For example, Name "Orders"
        /// with DisplayNameList "Items" gives "Orders - &lt;Items&gt;"; without metadata the base
        /// text is used.
        /// </summary>
        public override string ToString()
        {
            if (DataSourceMetadata != null)
            {
                if (DataType is IEnumerable)
                {
                    return String.Format("{0} - <{1}>", Name, DataSourceMetadata.DisplayNameList);
                }
                else
                {
                    return String.Format("{0} - {1}", Name, DataSourceMetadata.DisplayName);
                }
            }
            else
            {
                return base.ToString();
            }
        }

        /// <summary>
        /// After base disposal, only the disposing == false path releases _Data: it is disposed
        /// when IDisposable and then set to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
            {
                if (_Data != null)
                {
                    if (_Data is IDisposable)
                    {
                        ((IDisposable)_Data).Dispose();
                    }
                    _Data = null;
                }
            }
        }

        public override void UpdateClassInfo()
        {
            // Null when there is no DataSourceMetadata or FieldName is not found; in that case
            // Metadata keeps its previous value.
            var opType = DataSourceMetadata?.GetMemberRecursive(FieldName);
            if (opType != null)
            {
                // A list member resolves to its element type (CollectionType), any other member to
                // its MemberType.
                Metadata = SupervisorCore.GetMetadata(opType.IsList ? opType.CollectionType : opType.MemberType);
            }
            if (Metadata != null)
            {
                // The category control receives the type only when Metadata is known, and it is
                // refreshed right after.
                DataMemberInfo = Metadata.ThisMemberInfo;
                if (CategoryControl != null)
                {
                    CategoryControl.SetDataType(Metadata.DataType);
                    CategoryControl.Update();
                }
            }
            // The filters get the data type and load only once DataType is non-null.
            if (DataType != null)
            {
                if (Filters != null)
                {
                    Filters.DataType = DataType;
                    Filters.LoadIfNeeded();
                }
            }

            // Base runs last, so it sees the updated Metadata and DataMemberInfo.
            base.UpdateClassInfo();
        }
        
        public override void LoadIfNeeded()
        {
            // Prevents reloading and re-entry: loading runs only once initialized, and only while
            // neither loaded nor loading.
            if (IsInitialized && !IsLoaded && !IsLoading)
            {
                base.LoadIfNeeded();
                // The source's own data loads after the base loading step.
                LoadDatasourceIfNeeded();
            }
        }

        /// <summary>
        /// By default the data is returned as its own description, or null; subclasses can map it
        /// differently.
        /// </summary>
        public virtual IAXDataDescription GetAXDataDescription(object data)
        {
            return data as IAXDataDescription;
        }

        [AXBindable("CategoryControl")]
        [SerializableByName]
        public AXCategorizationControl CategoryControl
        {
            get
            {
                return GetMemberValue("CategoryControl", ref _categoryControl);
            }
            set
            {
                // The steps below run only when SetMemberValue reports a real change.
                if (SetMemberValue("CategoryControl", value, ref _categoryControl))
                {
                    if (_categoryControl != null)
                    {
                        _categoryControl.CategorizationFilterChanged += _CategoryControl_CategorizationFilterChanged;
                        // Reserves a system-filter entry keyed by the control's Name; the
                        // categorization handler fills it later.
                        Filters.SystemFilters.Add(CategoryControl.Name, null, true, null,true);
                        if (DataSourceMetadata != null)
                        {
                            _categoryControl.SetDataType(DataSourceMetadata.DataType);
                        }
                    }
                }
            }
        }

        private void _CategoryControl_CategorizationFilterChanged(object sender, EventArgs e)
        {
            if (CategoryControl != null)
            {
                // Replaces the entry under the control's Name with the control's current
                // categorization filter.
                Filters.SystemFilters[CategoryControl.Name] = CategoryControl.Info.Filter;
            }
        }
    }
}
