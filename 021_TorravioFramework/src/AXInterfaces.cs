/*
 * Declares the contracts that the framework's data objects and services implement: reading and
 * writing values by property name, change notification, loading and persistence state,
 * per-property value tracking, rules looked up by type and space, serialization metadata, users,
 * tasks, workflows and a cache for select results. IAXObject gathers the object-level interfaces
 * into one contract. IAXDataDescription describes data by type and key and resolves the object
 * through a Session.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System.Xml.Linq;

namespace Torravio.Framework;

public interface IAXValueProvider
{
    object GetValue(string propertyName);
}

public interface IAXBindableObject : IAXValueProvider
{
    void SetValue(string propertyName, object value);

    event IAXObjectChangedHandler ObjectChanged;
}

public interface IAXCustomPersistentMemberInfo
{
    string Name { get; }
    string Caption { get; }
    Type DataType { get; }
    string Mask { get; }
    XPClassInfo MemberClassInfo { get; }
}

public interface IAXDataDescription : IAXValueProvider
{
    object Key { get; }
    Type DataType { get; }
    IAXObject GetDataObject(Session session);
    /// <summary>
    /// In UrceniDat, GlobalKey looks the value up again on each read until GetGlobalKey has cached
    /// it.
    /// </summary>
    Guid? GlobalKey { get; }
    Guid? GetGlobalKey();
    /// <summary>
    /// In UrceniDat, defaultValue is returned whenever the value found is not a T, null included.
    /// loadIfNotFound lets it evaluate the property against the data store.
    /// </summary>
    T GetValue<T>(string propertyName, T defaultValue = default, bool loadIfNotFound = false);
}

public interface IAXDataSpaceProvider
{
    AXSpace Space { get; set; }
}

public interface IAXLoadable
{
    bool IsLoaded { get; }
    bool IsLoading { get; }
    void Load();

    event EventHandler AfterLoaded;
}

public interface IAXObject : IAXPersistentObject, IAXLoadable, IAXBindableObject, IAXValueProvider, IAXDataSpaceProvider, IAXValueInfosHolder, IAXDataDescription
{
    bool Fake { get; set; }
    IAXObjectChangedReasonEnum BindedReasons { get; }
    void ForceObjectValidation();
    int ValidationGroupIndex { get; set; }
    bool IsValid { get; }
    bool IsObjectToValidate();
}

public interface IAXPersistentObject : IAXLoadable
{
    void Save();
    void Delete();
    object GetKey();
    bool IsDeleted { get; }
    bool IsNew { get; }
    bool IsForcedValidation { get; set; }
    bool IsChanged { get; set; }
    bool CanBeReloaded { get; set; }
    bool ToBeDeleted { get; set; }
    bool HasChangedInDataStore { get; }
    void Reload();
    bool IsPropertyPersistent(string propertyName);
    string SavingGroupName { get; set; }
    SavingGroupOrderEnum SavingGroupOrder { get; set; }
    /// <summary>
    /// SavingStrategy uses XPO's LockingOption, while SavingGroupName and SavingGroupOrder place
    /// the object in a saving group.
    /// </summary>
    LockingOption SavingStrategy { get; set; }
    void ReloadEx();
}

public interface IAXProxyCollection
{
    void Add(Type type);
}

public interface IAXProxyRulesCollection
{
    U GetRule<U>(Type forType, AXSpace space, Type datatype = null) where U : IAXRule;
}

public interface IAXRule
{
    bool InstanceRule { get; set; }
    AXSpace DataSpace { get; }
    Type DataType { get; set; }
}

public interface IAXSerialization
{
    string Name { get; set; }
    XElement XmlSerialization { get; set; }
    IAXSerialization Parent { get; set; }
    Version Version { get; set; }
    bool Default { get; }
    int Order { get; }
}

public interface IAXTask
{
    string Name { get; set; }
    string Caption { get; set; }
    string Description { get; set; }
}

public interface IAXUser
{
    int Oid { get; set; }
    string Name { get; set; }
    string Password { get; set; }
    bool IsAdmin { get; }
}

public interface IAXValueInfo
{
    IAXBindableObject Data { get; set; }
    string PropertyName { get; set; }
    object Value { get; set; }
    object OriginalValue { get; set; }
    object StoreValue { get; }
    object ActualValue { get; }
    bool IsValid { get; }
    bool IsOriginalSet { get; }
    bool IsChanged { get; }
    bool IsPersistent { get; }
    string Error { get; set; }
}

public interface IAXValueInfosHolder
{
    AXValueInfosHolder Values { get; }
}

public interface IAXWorkflow
{
    void Run(AXDataObject data);
    bool CanPersist { get; }
}

public interface ICachedDataProvider
{
    /// <summary>
    /// GetCacheData answers a SelectStatement with rows in XPO's select-result shape; Clear
    /// receives a ModificationStatement.
    /// </summary>
    SelectStatementResultRow[] GetCacheData(SelectStatement select);
    void Clear(ModificationStatement statement);
    bool IsReady { get; }
}
