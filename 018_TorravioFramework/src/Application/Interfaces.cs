/*
 * Declares the contracts that components and data sources implement. IAXComponent bundles
 * serialization, loading, form access and IComponent with visibility and enablement. The data
 * interfaces build on one another: a type provider gives DataType, a data provider adds metadata
 * and data, a data component adds binding and change events, and a data source adds loading,
 * reloading and named filters. Criteria providers expose user and base criteria.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Torravio.Framework.Application
{
    public interface IAXComponent : IAXSerializableComponent, IAXSerializable, IAXSerializableBase, IAXLoadable, IAXFormProvider, IComponent, IDisposable
    {
        bool Visible { get; set; }
        bool Enabled { get; set; }
        string ComponentName { get; }
    }

    public interface IAXCriteriaProvider
    {
        CriteriaOperator UserCriteria { get; set; }
        CriteriaOperator Criteria { get; set; }
        CriteriaOperator GetCriteria();
        /// <summary>
        /// This is declared separately from IAXDataTypeProvider; a class implementing both can
        /// satisfy them with one DataType property.
        /// </summary>
        Type DataType { get; }
    }

    public interface IAXCriteriaSessionProvider
    {
        Session CriteriaSession { get; }
    }

    public interface IAXDataComponent : IAXComponent, IAXDataProvider, IAXDataTypeProvider, IAXDataSourceProvider
    {
        AXMemberInfo DataMemberInfo { get; set; }
        /// <summary>
        /// This redeclares Data with a setter and hides the read-only Data of IAXDataProvider.
        /// </summary>
        object Data { get; set; }
        void LoadIfNeeded();
        event EventHandler DataSourceChanged;
        event IAXObjectChangedHandler ObjectChanged;
        event EventHandler DataChanged;
        event IAXObjectChangedHandler DataPropertyChanged;
        AXSpace DataSpace { get; }
    }

    public interface IAXDataProvider : IAXDataTypeProvider
    {
        AXMetadata DataSourceMetadata { get; }
        AXMetadata MemberMetadata { get; }
        /// <summary>
        /// Read-only here; callers holding only this interface cannot assign data.
        /// </summary>
        object Data { get; }
        string FieldName { get; }
    }

    public interface IAXDataSelectionProvider
    {
        ICollection<IAXDataDescription> SelectedDataObjects { get; }
        event EventHandler SelectedDataObjectsChanged;
    }

    public interface IAXDataSource : IAXDataComponent, IAXNamedFiltersProvider
    {
        AXMetadata Metadata { get; }
        void LoadData();
        void ReloadData();
        void TriggerDataChanged();
        event EventHandler CustomFilter;
        IAXDataDescription GetAXDataDescription(object data);
    }

    public interface IAXDataSourceProvider
    {
        IAXDataSource DataSource { get; }
    }

    public interface IAXDataTypeProvider
    {
        Type DataType { get; }
    }

    public interface IAXFocusedDataProvider
    {
        IAXDataDescription FocusedDataObject { get; }
    }

    public interface IAXFormProvider
    {
        AXForm Form { get; }
    }
}
