/*
 * Data-contract record of a warehouse group that carries a decimal Balance and a code, with no
 * name and no links to other records.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxWarehouseGroup : AxDataObjectBase<IAxWarehouseGroup>, IAxWarehouseGroup
{
    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public decimal Balance { get; set; }

    [DataMember(Order = 5)]
    public string Code { get; set; }
}
