/*
 * Data-contract record that assigns a right value to a role for a task identified by name. The
 * role is held as RoleId plus an object property.
 */
using Torravio.Framework;
using System;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model;

[DataContract]
public class AxTaskRightDef : AxDataObjectBase<IAxTaskRightDef>, IAxTaskRightDef
{
    private AxRole _Role;

    [DataMember(Order = 1)]
    public int Oid { get; set; }

    [DataMember(Order = 2)]
    public Guid? Goid { get; set; }

    [DataMember(Order = 3)]
    public string ThisString { get; set; }

    [DataMember(Order = 4)]
    public PravoKUlozeEnum Right { get; set; }

    [DataMember(Order = 5)]
    public int? RoleId { get; set; }

    [DataMember(Order = 6)]
    public AxRole Role {
        get { return GetObject<AxRole>(_Role, RoleId); }
        set { _Role = value; }
    }

    IAxRole IAxTaskRightDef.Role {
        get { return Role; }
        set { _Role = CopyTo<AxRole, IAxRole>(Role, value, RoleId); }
    }

    /// <summary>
    /// The task is identified only by this string, not by an id or an object reference.
    /// </summary>
    [DataMember(Order = 7)]
    public string TaskName { get; set; }
}
