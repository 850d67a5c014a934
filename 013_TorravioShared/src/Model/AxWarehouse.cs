/*
 * Data-contract record of a warehouse with a code, a name and a link to its warehouse group. The
 * link is held as WarehouseGroupId plus an object property.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxWarehouse : AxDataObjectBase<IAxWarehouse>, IAxWarehouse
{
    private AxWarehouseGroup _WarehouseGroup;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public string Code { get; set; }

    [DataMember(Order = 5)]
    public string Name { get; set; }

    [DataMember(Order = 6)]
    public int? WarehouseGroupId { get; set; }

    [DataMember(Order = 7)]
    public AxWarehouseGroup WarehouseGroup {
        // The setter writes only the cached group, so WarehouseGroupId keeps its old value. Both
        // are serialized.
        get { return GetObject<AxWarehouseGroup>(_WarehouseGroup, WarehouseGroupId); }
        set { _WarehouseGroup = value; }
    }

    IAxWarehouseGroup IAxWarehouse.WarehouseGroup {
        get { return WarehouseGroup; }
        // The interface setter keeps the result of CopyTo.
        set { _WarehouseGroup = CopyTo<AxWarehouseGroup, IAxWarehouseGroup>(WarehouseGroup, value, WarehouseGroupId); }
    }
}
