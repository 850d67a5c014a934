/*
 * Data source whose metadata can be set directly through the bindable ClassInfo property, and
 * which can ask the objects above it to create a missing value. A change to ClassInfo, or a reset,
 * copies the metadata's ThisMemberInfo into DataMemberInfo before the base change handling runs.
 * CreateIfNull walks up to two levels of the DataSource chain. At each level an AXDataObject is
 * asked to create the value for the relevant field name, and the source then re-reads its own
 * Data.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework.Core;
using System;
using DevExpress.Data.Filtering;

namespace Torravio.Framework.Application
{
    public class AXDataObjectDataSource : AXDataSource, IAXFocusedDataProvider
    {
        /// <summary>
        /// Backing field for ClassInfo, read and written only through GetMemberValue/SetMemberValue
        /// under the name "ClassInfo".
        /// </summary>
        private AXMetadata _ClassInfo;

        public AXDataObjectDataSource(AXForm form, string name = null) : base(form, name)
        {
        }

        public FocusedDataDataSource ParentDatasource { get; set; }

        protected override void OnDataSourceChanged(object sender, EventArgs e)
        {
            base.OnDataSourceChanged(sender, e);
        }

        public override void GetDataValue()
        {
            base.GetDataValue();
        }

        [AXBindableAttribute("ClassInfo")]
        public AXMetadata ClassInfo
        {
            get { return GetMemberValue("ClassInfo", ref _ClassInfo); }
            set { SetMemberValue("ClassInfo", value, ref _ClassInfo); }
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(new[] { "ClassInfo" }))
            {
                // A null ClassInfo clears DataMemberInfo to null.
                DataMemberInfo = ClassInfo?.ThisMemberInfo;
            }

            base.OnObjectChanged(sender, e);
        }
        
        /// <summary>
        /// Does nothing when this source already has Data or has no parent DataSource.
        /// </summary>
        internal void CreateIfNull()
        {
            if (Data == null && DataSource != null)
            {
                // The grandparent level runs first, so the parent's Data can exist by the time the
                // next check tests it.
                if (DataSource.Data == null
                    && DataSource.DataSource != null
                    && DataSource.DataSource.Data is AXDataObject)
                {
                    ((AXDataObject)DataSource.DataSource.Data).CreateIfNull(DataSource.FieldName);
                }

                if (DataSource.Data is AXDataObject)
                {
                    ((AXDataObject)DataSource.Data).CreateIfNull(FieldName);
                    // Re-reads Data so the newly created object becomes this source's value.
                    GetDataValue();
                }
            }
        }

        public IAXDataDescription FocusedDataObject
        {
            get
            {
                // Null when Data is not an IAXDataDescription.
                return Data as IAXDataDescription;
            }
        }

        protected override void OnDataChanged(object sender, EventArgs e)
        {
            base.OnDataChanged(sender, e);
        }
    }
}
