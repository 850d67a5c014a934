/*
 * Data-contract record of a data template with identifiers, a display string, a code, a name and a
 * FormSerializationName string. All members are serialized in the declared Order sequence, and it
 * has no references to other records.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxDataTemplate : AxDataObjectBase<IAxDataTemplate>, IAxDataTemplate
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

    [DataMember(Order = 6)]
    public string FormSerializationName { get; set; }
}
