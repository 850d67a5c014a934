/*
 * Data-contract record of a center with numeric and GUID identifiers, a display string, a code and
 * a name, serialized in the declared member order.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxCenter : AxDataObjectBase<IAxCenter>, IAxCenter
{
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
}
